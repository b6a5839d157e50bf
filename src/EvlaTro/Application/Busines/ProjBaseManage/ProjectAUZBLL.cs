/*
 * Saves and deletes per-user project authorisation rows in ProjectAUZEntity, inserting or updating
 * by the ProjectAUZId key depending on whether the caller supplies one.
 */
using System;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.ProjBaseManage
{
    /// <summary>
    /// 项目授权
    /// </summary>
    public class ProjectAUZBLL
    {
        private readonly Repository<ProjectAUZEntity> repository = new RepositoryFactory<ProjectAUZEntity>().BaseRepository();

        /// <summary>
        /// 删除用户的全部项目授权
        /// </summary>
        public void RemoveForm(string userId) => repository.Delete("UserId", userId);

        /// <summary>
        /// 保存：keyValue 为空时以新主键新增
        /// </summary>
        public void SaveForm(string keyValue, ProjectAUZEntity entity)
        {
            // Null and empty both count as new.
            if (string.IsNullOrEmpty(keyValue))
            {
                // A fresh GUID string becomes the key.
                entity.ProjectAUZId = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else
            {
                // keyValue overwrites any id already in entity, so the row updated is the one the
                // caller names.
                entity.ProjectAUZId = keyValue;
                repository.Update(entity, "ProjectAUZId");
            }
        }
    }
}
