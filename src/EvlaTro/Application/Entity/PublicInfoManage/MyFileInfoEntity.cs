/*
 * File row in the personal file store, placed in a folder through FolderId, with nullable share
 * and delete flags and creator fields.
 */
using System;

namespace EvlaTro.Application.Entity.PublicInfoManage
{
    /// <summary>
    /// 文件：FolderId 为所在文件夹（"0" 为根目录）；列表中的文件夹行 FileType 为 "folder"
    /// </summary>
    public class MyFileInfoEntity
    {
        public string FileId { get; set; }
        public string FolderId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// The size is held as text, not as a number, so sorting or summing sizes needs a
        /// conversion first.
        /// </summary>
        public string FileSize { get; set; }
        public string FileExtensions { get; set; }
        public string FileType { get; set; }
        public int? IsShare { get; set; }
        public int? DeleteMark { get; set; }
        public string CreateUserId { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
