/*
 * Data shapes for users and roles. A user refers to its organization, department, role, duty and
 * post through single id strings, so each user holds at most one of each. A role belongs to an
 * organization and carries creation and modification fields.
 */
namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 用户
    /// </summary>
    public class UserEntity
    {
        public string UserId { get; set; }
        public string Account { get; set; }
        public string RealName { get; set; }
        public string Password { get; set; }
        public string Signature { get; set; }
        public string HeadIcon { get; set; }
        public string OrganizeId { get; set; }
        public string DepartmentId { get; set; }
        public string RoleId { get; set; }
        public string DutyId { get; set; }
        public string PostId { get; set; }
        /// <summary>
        /// Nullable int, so code testing it must also handle null.
        /// </summary>
        public int? State { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    public class RoleEntity
    {
        public string RoleId { get; set; }
        public string OrganizeId { get; set; }
        /// <summary>
        /// Category, EnabledMark and SortCode are all nullable ints, so sorting or filtering on
        /// them meets nulls.
        /// </summary>
        public int? Category { get; set; }
        public string EnCode { get; set; }
        public string FullName { get; set; }
        public int? EnabledMark { get; set; }
        public int? SortCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Held as one plain string on the role.
        /// </summary>
        public string DataAuthorize { get; set; }
        public System.DateTime? CreateDate { get; set; }
        public string CreateUserId { get; set; }
        public string CreateUserName { get; set; }
        public System.DateTime? ModifyDate { get; set; }
        public string ModifyUserId { get; set; }
        public string ModifyUserName { get; set; }
    }
}
