/*
 * Holds one attachment's name and storage path, with the key of the record it belongs to, all as
 * text.
 */
namespace EvlaTro.Application.Entity.OAManage
{
    /// <summary>
    /// 附件：RecordId 为所属记录主键
    /// </summary>
    public class OA_FileInfoEntity
    {
        public string FileId { get; set; }
        public string RecordId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
