/*
 * Reads, deletes and saves MobileEntity rows through one repository field that is created with
 * each MobileBLL instance. SaveForm chooses between insert and update based on whether keyValue is
 * empty.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Entity.mobile;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.SystemManage
{
    /// <summary>
    /// 在线会话
    /// </summary>
    public class MobileBLL
    {
        private readonly Repository<MobileEntity> repository = new RepositoryFactory<MobileEntity>().BaseRepository();

        public IEnumerable<MobileEntity> GetListByUserId(string userId)
        {
            // userId is bound as the named parameter @userId, not concatenated into the SQL, so an
            // unmatched id yields an empty sequence.
            return repository.FindList("select * from MobileEntity where UserId = @userId", new { userId });
        }

        public void RemoveForm(string keyValue)
        {
            // Deletes by the MobileId column equal to keyValue.
            repository.Delete("MobileId", keyValue);
        }

        /// <summary>
        /// 保存：keyValue 为空时新增
        /// </summary>
        public void SaveForm(string keyValue, MobileEntity entity)
        {
            // A null or empty keyValue creates a row with a fresh GUID. Otherwise keyValue
            // overwrites entity.MobileId, so the update targets that key whatever the entity held.
            if (string.IsNullOrEmpty(keyValue))
            {
                entity.MobileId = Guid.NewGuid().ToString();
                repository.Insert(entity);
            }
            else
            {
                entity.MobileId = keyValue;
                repository.Update(entity, "MobileId");
            }
        }
    }
}
