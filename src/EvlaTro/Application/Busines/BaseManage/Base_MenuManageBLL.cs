/*
 * Lists, reads, deletes and saves menu entries keyed by Base_MenuManage_id. Listing is filtered to
 * one role and paged.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Busines.BaseManage
{
    /// <summary>
    /// 请求菜单
    /// </summary>
    public class Base_MenuManageBLL
    {
        private readonly Repository<Base_MenuManageEntity> repository = new RepositoryFactory<Base_MenuManageEntity>().BaseRepository();

        /// <summary>
        /// 角色的菜单分页（queryJson 的 RoleId）
        /// </summary>
        public IEnumerable<Base_MenuManageEntity> GetList(Pagination pagination, string queryJson)
        {
            // Casting the JToken to string gives null when RoleId is absent. RoleId = NULL matches
            // no row, so the page then comes back empty.
            string roleId = (string)queryJson.ToJObject()["RoleId"];
            return repository.FindList("select * from Base_MenuManageEntity where RoleId = @roleId", new { roleId }, pagination);
        }

        public Base_MenuManageEntity GetEntity(string keyValue) => repository.FindEntity("select * from Base_MenuManageEntity where Base_MenuManage_id = @keyValue", new { keyValue });

        public void RemoveForm(string keyValue) => repository.Delete("Base_MenuManage_id", keyValue);

        /// <summary>
        /// 保存：keyValue 为空时新增
        /// </summary>
        public void SaveForm(string keyValue, Base_MenuManageEntity entity)
        {
            // A non-empty keyValue overwrites any id already on the entity, and the update below
            // is keyed on that column.
            if (string.IsNullOrEmpty(keyValue))
            {
                entity.Base_MenuManage_id = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else
            {
                entity.Base_MenuManage_id = keyValue;
                repository.Update(entity, "Base_MenuManage_id");
            }
        }
    }
}
