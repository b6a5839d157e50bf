namespace EvlaTro.Application.Entity.PublicInfoManage
{
    /// <summary>
    /// 文件夹
    /// </summary>
    public class MyFileFolderEntity
    {
        public string FolderId { get; set; }
        public string ParentId { get; set; }
        public string FolderName { get; set; }
        public string FolderType { get; set; }
    }
}
