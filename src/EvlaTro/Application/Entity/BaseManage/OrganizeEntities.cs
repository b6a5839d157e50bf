/*
 * Data shapes for organizations, departments and role menu links. Organizations and departments
 * each form trees through ParentId, and departments are also tied to an organization by
 * OrganizeId.
 */
namespace EvlaTro.Application.Entity.BaseManage
{
    /// <summary>
    /// 组织机构（ParentId 为 "0" 表示顶级）
    /// </summary>
    public class OrganizeEntity
    {
        public string OrganizeId { get; set; }
        public string ParentId { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// 部门（ParentId 为 "0" 表示机构下的顶级部门）
    /// </summary>
    public class DepartmentEntity
    {
        public string DepartmentId { get; set; }
        public string OrganizeId { get; set; }
        /// <summary>
        /// Tree walks must stop at the string "0", not at null.
        /// </summary>
        public string ParentId { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// 请求菜单（按角色）
    /// </summary>
    public class Base_MenuManageEntity
    {
        public string Base_MenuManage_id { get; set; }
        /// <summary>
        /// Links a menu record to a role by RoleId only.
        /// </summary>
        public string RoleId { get; set; }
    }
}
