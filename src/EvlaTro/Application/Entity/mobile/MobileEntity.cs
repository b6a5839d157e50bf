/*
 * Holds one online session row per login, and the body returned after a successful login.
 * ApiControllerBase.CheckQueryParams accepts a cached token only while a MobileEntity of that user
 * still carries the same Token. Removing or replacing this row therefore ends that token's use.
 */
using System;

namespace EvlaTro.Application.Entity.mobile
{
    /// <summary>
    /// 在线会话（单点登录）
    /// </summary>
    public class MobileEntity
    {
        public string MobileId { get; set; }
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public string Token { get; set; }
        public DateTime? Time { get; set; }
        public string Ip { get; set; }
        public string LoginType { get; set; }
    }

    /// <summary>
    /// 登录返回信息
    /// </summary>
    public class LoginResp
    {
        public string token { get; set; }
        public string userId { get; set; }
        public string companyId { get; set; }
        public string departmentId { get; set; }
        public string account { get; set; }
        public string username { get; set; }
        public string companyName { get; set; }
        public string department { get; set; }
        public string mobile { get; set; }
        public string Dqbh { get; set; }
        public string Dqbhmc { get; set; }
        /// <summary>
        /// Non-nullable, so an unset log time is DateTime.MinValue.
        /// </summary>
        public DateTime LogTime { get; set; }
    }
}
