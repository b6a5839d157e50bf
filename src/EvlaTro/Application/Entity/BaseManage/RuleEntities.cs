/*
 * Permission data shapes: user groups, actions, and views that join users to groups, actions to
 * groups and actions to users, plus a user's link to a maintenance-unit code. The join views
 * repeat both sides' ids and names, so each row stands alone without further lookups.
 */
using System;

namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 用户组表
    /// </summary>
    public class M_T_Rule_GroupManager
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
    }

    /// <summary>
    /// 用户组视图
    /// </summary>
    public class M_P_V_Rule_GroupManager : M_T_Rule_GroupManager
    {
    }

    /// <summary>
    /// 功能（事件）视图：ActionTypeid 1006 为功能权限
    /// </summary>
    public class M_T_V_Rule_Action
    {
        public string ActionId { get; set; }
        public string ActionName { get; set; }
        /// <summary>
        /// Plain int, not int?, so comparisons such as the one against 1006 need no null check.
        /// </summary>
        public int ActionTypeid { get; set; }
    }

    /// <summary>
    /// 用户-用户组视图
    /// </summary>
    public class M_T_V_Rule_MasterGroup
    {
        /// <summary>
        /// One row per user-group pairing: a user in three groups appears in three rows.
        /// </summary>
        public string MasterId { get; set; }
        public string MasterName { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string CreateMasterId { get; set; }
        /// <summary>
        /// Nullable, unlike the string ids around it, so a row may carry no date.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }

    /// <summary>
    /// 功能-用户组视图
    /// </summary>
    public class M_T_V_Rule_ActionGroup
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// One row per group-action pairing, with the action type copied from the action.
        /// </summary>
        public string ActionId { get; set; }
        public string ActionName { get; set; }
        public int ActionTypeid { get; set; }
    }

    /// <summary>
    /// 功能-用户视图
    /// </summary>
    public class M_T_V_Rule_ActionMaster
    {
        public string MasterId { get; set; }
        public string MasterName { get; set; }
        /// <summary>
        /// One row per user-action pairing, matching the group view's layout but keyed by MasterId.
        /// </summary>
        public string ActionId { get; set; }
        public string ActionName { get; set; }
        public int ActionTypeid { get; set; }
    }

    /// <summary>
    /// 用户-管养单位（工地班组）编码
    /// </summary>
    public class M_T_Rule_MasterGydwbm
    {
        public string MasterId { get; set; }
        /// <summary>
        /// One code per row, so a user with several units has several rows.
        /// </summary>
        public string Gydwbm { get; set; }
    }
}
