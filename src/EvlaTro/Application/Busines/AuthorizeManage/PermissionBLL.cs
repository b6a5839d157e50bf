/*
 * Stores user-to-object relations per category, and reads a user's related object keys back as one
 * comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.AuthorizeManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.AuthorizeManage
{
    /// <summary>
    /// 用户关系：每个用户在每个类别（部门、角色、岗位、职位）中属于一个对象
    /// </summary>
    public class PermissionBLL
    {
        private readonly Repository<UserRelationEntity> repository = new RepositoryFactory<UserRelationEntity>().BaseRepository();

        /// <summary>
        /// 把用户（userIds 逗号分隔）加入对象 objectId，替换其在该类别中原有的关系
        /// </summary>
        public void SaveMember(AuthorizeTypeEnum authorizeType, string objectId, string userIds)
        {
            // Empty entries from stray commas are skipped, but entries are not trimmed, so " u2"
            // keeps its leading space. A null userIds throws when Split is called.
            foreach (string userId in userIds.Split(',').Where(t => t != ""))
            {
                // Deleting before inserting leaves exactly one relation per user and category. If
                // an id appears twice in the list, its first row is deleted and reinserted on the
                // second pass, so one row still remains.
                repository.ExecuteBySql("delete from UserRelationEntity where UserId = @userId and Category = @category", new { userId, category = (int)authorizeType });
                repository.Insert(new UserRelationEntity { UserRelationId = Guid.NewGuid().ToString(), UserId = userId, Category = (int)authorizeType, ObjectId = objectId });
            }
        }

        /// <summary>
        /// 用户所属对象的主键（逗号分隔）
        /// </summary>
        public string GetObjectStr(string userId)
        {
            IEnumerable<UserRelationEntity> data = repository.FindList("select * from UserRelationEntity where UserId = @userId order by Category", new { userId });
            // Object keys are joined in Category order; a user with no relations gets an empty
            // string.
            return string.Join(",", data.Select(t => t.ObjectId));
        }
    }
}
