/*
 * Maps the user table and its view. The view class inherits every table column and adds the region
 * name and a login-type flag.
 */
using System;

namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 用户表
    /// </summary>
    public class M_T_Rule_Master
    {
        public string MasterId { get; set; }
        public string LoginName { get; set; }
        public string PassWord { get; set; }
        public string MasterName { get; set; }
        public string Telephone { get; set; }
        public string Dept { get; set; }
        public string MacAdd { get; set; }
        /// <summary>
        /// Nullable int, so code testing it must also handle null, which is neither enabled nor
        /// disabled by any value.
        /// </summary>
        public int? WhetherToEnable { get; set; }
        public DateTime? UpdateDate { get; set; }
        /// <summary>
        /// Region code stored as a string; Dqbhmc in the view carries its name.
        /// </summary>
        public string Dqbh { get; set; }
    }

    /// <summary>
    /// 用户视图（含地区名称 Dqbhmc）
    /// </summary>
    public class M_P_V_Rule_Master : M_T_Rule_Master
    {
        public string Dqbhmc { get; set; }
        /// <summary>登录方式：0 网页，1 移动端（不存库）</summary>
        public string LoginType { get; set; }
    }
}
