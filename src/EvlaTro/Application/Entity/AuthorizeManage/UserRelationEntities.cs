/*
 * Property-only records that link users to departments, roles, posts or duties, and link form
 * instances to their owner objects.
 */
namespace EvlaTro.Application.Entity.AuthorizeManage
{
    /// <summary>
    /// 用户关系：Category 为 AuthorizeTypeEnum（部门、角色、岗位、职位），ObjectId 为其主键
    /// </summary>
    public class UserRelationEntity
    {
        public string UserRelationId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Typed int? rather than the enum, so values arrive as the numbers 1–4 or as null.
        /// </summary>
        public int? Category { get; set; }
        public string ObjectId { get; set; }
    }

    /// <summary>
    /// 表单实例（ObjectId 为所属对象主键）
    /// </summary>
    public class ModuleFormInstanceEntity
    {
        public string FormInstanceId { get; set; }
        /// <summary>
        /// Links to the owner only by this id string; nothing here says which table that owner is
        /// in.
        /// </summary>
        public string ObjectId { get; set; }
    }
}
