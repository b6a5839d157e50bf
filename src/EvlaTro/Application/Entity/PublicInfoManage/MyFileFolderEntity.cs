/*
 * Folder row for the personal file store, forming a tree through ParentId. Nullable share and
 * delete flags and creator fields record its state and ownership.
 */
using System;

namespace EvlaTro.Application.Entity.PublicInfoManage
{
    /// <summary>
    /// 文件夹：ParentId 为 "0" 的是根目录；DeleteMark 1 表示在回收站，IsShare 1 表示已共享
    /// </summary>
    public class MyFileFolderEntity
    {
        public string FolderId { get; set; }
        public string ParentId { get; set; }
        public string FolderName { get; set; }
        public string FolderType { get; set; }
        public int? IsShare { get; set; }
        public int? DeleteMark { get; set; }
        public string CreateUserId { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
