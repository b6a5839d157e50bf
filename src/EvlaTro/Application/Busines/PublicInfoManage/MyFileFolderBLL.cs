/*
 * Manages a user's folders in MyFileFolderEntity: list, fetch, save, sharing, and a recycle bin
 * driven by DeleteMark. Remove, restore and share each call Update with a new entity holding only
 * the key and one flag value. Only ThoroughRemoveForm deletes the row.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.PublicInfoManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.PublicInfoManage
{
    /// <summary>
    /// 我的文件夹
    /// </summary>
    public class MyFileFolderBLL
    {
        /// <summary>
        /// Built without a connection argument, unlike the report-form repositories.
        /// </summary>
        private readonly Repository<MyFileFolderEntity> repository = new RepositoryFactory<MyFileFolderEntity>().BaseRepository();

        /// <summary>
        /// 用户未删除的文件夹
        /// </summary>
        public IEnumerable<MyFileFolderEntity> GetList(string userId)
        {
            // Lists only rows with DeleteMark 0, so folders in the bin are hidden. Ordered by
            // name.
            return repository.FindList("select * from MyFileFolderEntity where CreateUserId = @userId and DeleteMark = 0 order by FolderName", new { userId });
        }

        public MyFileFolderEntity GetEntity(string keyValue)
        {
            // No DeleteMark test, so a folder in the bin can still be fetched by id.
            return repository.FindEntity("select * from MyFileFolderEntity where FolderId = @keyValue", new { keyValue });
        }

        /// <summary>
        /// 从回收站还原
        /// </summary>
        public void RestoreFile(string keyValue) => repository.Update(new MyFileFolderEntity { FolderId = keyValue, DeleteMark = 0 }, "FolderId");

        /// <summary>
        /// 删除到回收站
        /// </summary>
        public void RemoveForm(string keyValue) => repository.Update(new MyFileFolderEntity { FolderId = keyValue, DeleteMark = 1 }, "FolderId");

        /// <summary>
        /// 彻底删除
        /// </summary>
        public void ThoroughRemoveForm(string keyValue) => repository.Delete("FolderId", keyValue);

        /// <summary>
        /// 保存：keyValue 为空时新建（属当前用户，默认在根目录 "0"），否则修改有值的字段
        /// </summary>
        public void SaveForm(string keyValue, MyFileFolderEntity entity)
        {
            // IsEmpty on keyValue chooses between insert and update.
            if (keyValue.IsEmpty())
            {
                entity.FolderId = Guid.NewGuid().ToString();
                // An empty ParentId means root, stored as "0", the same value
                // MyFileInfoBLL.GetList uses when no folderId is given.
                entity.ParentId = entity.ParentId.IsEmpty() ? "0" : entity.ParentId;
                // New folders start unshared and not deleted, whatever the caller set.
                entity.IsShare = 0;
                entity.DeleteMark = 0;
                // Ownership goes to the current operator, or null when there is none.
                entity.CreateUserId = OperatorProvider.Provider.Current()?.UserId;
                entity.CreateDate = DateTime.Now;
                repository.Insert(entity);
            }
            else
            {
                // keyValue overwrites any FolderId in entity, so the caller's key decides the row.
                entity.FolderId = keyValue;
                repository.Update(entity, "FolderId");
            }
        }

        /// <summary>
        /// 共享（isShare 1）或取消共享（0）
        /// </summary>
        public void ShareFolder(string keyValue, int isShare) => repository.Update(new MyFileFolderEntity { FolderId = keyValue, IsShare = isShare }, "FolderId");
    }
}
