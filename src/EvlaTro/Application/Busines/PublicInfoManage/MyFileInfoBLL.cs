/*
 * Manages a user's files. Folder listings and bin or share views read V_MyFile, while type filters
 * and single lookups read MyFileInfoEntity directly. Deletion first sets DeleteMark to 1 and can
 * be undone. ThoroughRemoveForm removes the row. New files get a key, root folder, flags and owner
 * in SaveForm.
 */
using System;
using System.Collections.Generic;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.PublicInfoManage;
using EvlaTro.Data.Repository;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.Application.Busines.PublicInfoManage
{
    /// <summary>
    /// 我的文件：列表读视图 V_MyFile（文件夹与文件合一，文件夹行 FileType 为 "folder"）
    /// </summary>
    public class MyFileInfoBLL
    {
        /// <summary>
        /// Built without a connection argument.
        /// </summary>
        private readonly Repository<MyFileInfoEntity> repository = new RepositoryFactory<MyFileInfoEntity>().BaseRepository();
        /// <summary>
        /// Compared with lower(FileExtensions), so entries must be lower case and include the
        /// leading dot.
        /// </summary>
        private static readonly string[] Documents = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".pdf", ".txt" };
        private static readonly string[] Images = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// 文件夹 folderId（空为根目录）下用户的文件夹与文件
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetList(string queryJson)
        {
            // A missing folderId lists the root "0". The boolean sort key is false for folder
            // rows, so folders come before files, then by name. ifnull makes a null FileType count
            // as a file.
            return repository.FindList("select * from V_MyFile where CreateUserId = @userId and DeleteMark = 0 and FolderId = ifnull(@folderId, '0') order by ifnull(FileType, '') <> 'folder', FileName", queryJson.ToParams("userId", "folderId"));
        }

        /// <summary>
        /// 按名称包含 keyword 搜索用户的文件夹与文件
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetSearchList(string queryJson)
        {
            // Not limited to one folder. A null keyword returns every non-deleted entry of the
            // user. Ordering is the same as GetList.
            return repository.FindList("select * from V_MyFile where CreateUserId = @userId and DeleteMark = 0 and (@keyword is null or FileName like concat('%', @keyword, '%')) order by ifnull(FileType, '') <> 'folder', FileName", queryJson.ToParams("userId", "keyword"));
        }

        /// <summary>
        /// Extension sets are the fixed arrays above.
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetDocumentList(string userId) => ByExtension(userId, Documents);
        public IEnumerable<MyFileInfoEntity> GetImageList(string userId) => ByExtension(userId, Images);

        private IEnumerable<MyFileInfoEntity> ByExtension(string userId, string[] extensions)
        {
            // Reads the base table, not the view, so only files appear, newest first.
            return repository.FindList("select * from MyFileInfoEntity where CreateUserId = @userId and DeleteMark = 0 and lower(FileExtensions) in @extensions order by CreateDate desc", new { userId, extensions });
        }

        /// <summary>
        /// 回收站
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetRecycledList(string userId) => View("CreateUserId = @userId and DeleteMark = 1", userId);

        /// <summary>
        /// 我的共享
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetMyShareList(string userId) => View("CreateUserId = @userId and IsShare = 1 and DeleteMark = 0", userId);

        /// <summary>
        /// 他人共享给我
        /// </summary>
        public IEnumerable<MyFileInfoEntity> GetOthersShareList(string userId) => View("CreateUserId <> @userId and IsShare = 1 and DeleteMark = 0", userId);

        private IEnumerable<MyFileInfoEntity> View(string where, string userId) => repository.FindList("select * from V_MyFile where " + where + " order by CreateDate desc", new { userId });

        public MyFileInfoEntity GetEntity(string keyValue)
        {
            // No DeleteMark test, so a file in the bin can still be fetched by id.
            return repository.FindEntity("select * from MyFileInfoEntity where FileId = @keyValue", new { keyValue });
        }

        /// <summary>
        /// Restore and remove only change DeleteMark. Only ThoroughRemoveForm deletes the row.
        /// </summary>
        public void RestoreFile(string keyValue) => repository.Update(new MyFileInfoEntity { FileId = keyValue, DeleteMark = 0 }, "FileId");
        public void RemoveForm(string keyValue) => repository.Update(new MyFileInfoEntity { FileId = keyValue, DeleteMark = 1 }, "FileId");
        public void ThoroughRemoveForm(string keyValue) => repository.Delete("FileId", keyValue);

        /// <summary>
        /// 保存：keyValue 为空时新建（属当前用户，默认在根目录 "0"），否则修改有值的字段
        /// </summary>
        public void SaveForm(string keyValue, MyFileInfoEntity entity)
        {
            // IsEmpty on keyValue chooses between insert and update.
            if (keyValue.IsEmpty())
            {
                entity.FileId = Guid.NewGuid().ToString();
                // An empty FolderId means root "0", which GetList matches when no folderId is
                // given.
                entity.FolderId = entity.FolderId.IsEmpty() ? "0" : entity.FolderId;
                // New files start unshared and not deleted, whatever the caller set.
                entity.IsShare = 0;
                entity.DeleteMark = 0;
                // Ownership goes to the current operator, or null when there is none.
                entity.CreateUserId = OperatorProvider.Provider.Current()?.UserId;
                entity.CreateDate = DateTime.Now;
                repository.Insert(entity);
            }
            else
            {
                // keyValue overwrites any FileId in entity, so the caller's key decides the row.
                entity.FileId = keyValue;
                repository.Update(entity, "FileId");
            }
        }

        /// <summary>
        /// Sets IsShare on one file. A value of 1 makes it appear in the share lists, which test
        /// IsShare = 1.
        /// </summary>
        public void ShareFile(string keyValue, int isShare) => repository.Update(new MyFileInfoEntity { FileId = keyValue, IsShare = isShare }, "FileId");
    }
}
