/*
 * Keeps menu records per role: lists them by the RoleId in the JSON filter, and reads, deletes and
 * saves them by MenuManage_id.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Entity.ItemManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;

namespace EvlaTro.Application.Busines.ItemManage
{
    /// <summary>
    /// 菜单管理
    /// </summary>
    public class MenuManageBLL
    {
        private readonly Repository<MenuManageEntity> repository = new RepositoryFactory<MenuManageEntity>().BaseRepository();

        /// <summary>
        /// 角色的菜单（queryJson 的 RoleId）
        /// </summary>
        public IEnumerable<MenuManageEntity> GetList(string queryJson)
        {
            // queryJson must parse as a JSON object carrying RoleId.
            string roleId = (string)queryJson.ToJObject()["RoleId"];
            return repository.FindList("select * from MenuManageEntity where RoleId = @roleId", new { roleId });
        }

        public MenuManageEntity GetEntity(string keyValue) => repository.FindEntity("select * from MenuManageEntity where MenuManage_id = @keyValue", new { keyValue });

        public void RemoveForm(string keyValue) => repository.Delete("MenuManage_id", keyValue);

        /// <summary>
        /// 保存：keyValue 为空时新增
        /// </summary>
        public void SaveForm(string keyValue, MenuManageEntity entity)
        {
            // Only a null or empty key counts as new; any other key, even blank spaces, leads to
            // an update of that id.
            if (string.IsNullOrEmpty(keyValue))
            {
                entity.MenuManage_id = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else
            {
                // The key argument overrides any MenuManage_id on the entity, so the update
                // targets the row the caller named.
                entity.MenuManage_id = keyValue;
                repository.Update(entity, "MenuManage_id");
            }
        }
    }
}
