/*
 * Two user-owned records: a message from SendUserId to ReceiveUserId keyed by a Guid, and a named
 * saved position keyed by a string.
 */
using System;

namespace Data_Class
{
    /// <summary>
    /// 消息：ReceiveUserId 接收人
    /// </summary>
    public class M_Base_Messages
    {
        public Guid MessageId { get; set; }
        public string SendUserId { get; set; }
        public string ReceiveUserId { get; set; }
        public string Content { get; set; }
        public DateTime? CreateDate { get; set; }
    }

    /// <summary>
    /// 收藏位置：UserId 收藏人，X、Y 坐标
    /// </summary>
    public class M_Base_Position
    {
        public string PositionId { get; set; }
        public string UserId { get; set; }
        public string PositionName { get; set; }
        /// <summary>
        /// X and Y are nullable decimals, so an unset coordinate stays null instead of becoming 0.
        /// </summary>
        public decimal? X { get; set; }
        public decimal? Y { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
