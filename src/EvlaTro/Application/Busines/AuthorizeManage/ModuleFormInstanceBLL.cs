/*
 * Saves a form instance, either inserting it under a fresh GUID or updating the existing row by
 * FormInstanceId.
 */
using System;
using EvlaTro.Application.Entity.AuthorizeManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.AuthorizeManage
{
    /// <summary>
    /// 表单实例
    /// </summary>
    public class ModuleFormInstanceBLL
    {
        /// <summary>
        /// 保存：formInstanceId 为空时新增
        /// </summary>
        public void SaveEntity(string formInstanceId, ModuleFormInstanceEntity entity)
        {
            var repository = new RepositoryFactory<ModuleFormInstanceEntity>().BaseRepository();
            if (string.IsNullOrEmpty(formInstanceId))
            {
                entity.FormInstanceId = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else
            {
                // The caller's formInstanceId replaces any id already on the entity, so the update
                // targets the row the caller named.
                entity.FormInstanceId = formInstanceId;
                repository.Update(entity, "FormInstanceId");
            }
        }
    }
}
