/*
 * Role reads and writes over one RoleEntity repository, plus duplicate checks on EnCode and
 * FullName that exclude the role being edited. Those checks turn a null keyValue into an empty
 * string, because RoleId <> NULL is never true in SQL and would hide every match. With the empty
 * string, a new role is checked against all existing roles. After each write, the entry under
 * cacheKey is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Cache.Factory;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 角色（保存、删除时清除 RoleCache 的缓存）
    /// </summary>
    public class RoleBLL
    {
        /// <summary>
        /// Public, so code that reads or fills the role cache uses the same key that the write
        /// methods remove.
        /// </summary>
        public const string cacheKey = "roleCache";
        private readonly Repository<RoleEntity> repository = new RepositoryFactory<RoleEntity>().BaseRepository();

        public IEnumerable<RoleEntity> GetList() => repository.FindList("select * from RoleEntity order by SortCode");

        /// <summary>
        /// 角色分页：键 organizeId 可选
        /// </summary>
        public IEnumerable<RoleEntity> GetPageList(Pagination pagination, string queryJson)
        {
            // A missing or empty organizeId makes the ifnull test true and returns all roles;
            // otherwise only roles with that OrganizeId are paged.
            return repository.FindList("select * from RoleEntity where ifnull(@organizeId, '') = '' or OrganizeId = @organizeId", new { organizeId = queryJson.ToJObject()["organizeId"]?.ToString() }, pagination);
        }

        public RoleEntity GetEntity(string keyValue) => repository.FindEntity("select * from RoleEntity where RoleId = @keyValue", new { keyValue });

        /// <summary>
        /// 编号是否已被其他角色（主键不为 keyValue）使用
        /// </summary>
        public bool ExistEnCode(string enCode, string keyValue) => repository.FindList("select * from RoleEntity where EnCode = @enCode and RoleId <> @keyValue", new { enCode, keyValue = keyValue ?? "" }).Any();

        /// <summary>
        /// 名称是否已被其他角色（主键不为 keyValue）使用
        /// </summary>
        public bool ExistFullName(string fullName, string keyValue) => repository.FindList("select * from RoleEntity where FullName = @fullName and RoleId <> @keyValue", new { fullName, keyValue = keyValue ?? "" }).Any();

        public void RemoveForm(string keyValue)
        {
            repository.Delete("RoleId", keyValue);
            // The cache entry is dropped only after the delete returns, so a delete that throws
            // leaves the cache untouched.
            CacheFactory.Cache().RemoveCache(cacheKey);
        }

        /// <summary>
        /// keyValue 为空则新增（新主键写回 entity），否则修改有值的字段
        /// </summary>
        public void SaveForm(string keyValue, RoleEntity entity)
        {
            // The keyValue argument, not entity.RoleId, decides between insert and update, and it
            // overwrites entity.RoleId in both branches.
            if (keyValue.IsEmpty())
            {
                entity.RoleId = Guid.NewGuid().ToString();
                // A CreateDate already on the entity is kept and only a null one gets the current
                // time; ModifyDate is handled the same way on update.
                entity.CreateDate = entity.CreateDate ?? DateTime.Now;
                repository.Insert(entity);
            }
            else
            {
                entity.RoleId = keyValue;
                entity.ModifyDate = entity.ModifyDate ?? DateTime.Now;
                repository.Update(entity, "RoleId");
            }
            // Runs after either branch, so the cache is cleared after both inserts and updates.
            CacheFactory.Cache().RemoveCache(cacheKey);
        }
    }
}
