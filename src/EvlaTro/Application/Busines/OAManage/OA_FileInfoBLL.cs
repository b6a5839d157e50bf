/*
 * Reads the attachment rows linked to one record through RecordId, for the mobile client, using a
 * repository built on each call.
 */
using System.Collections.Generic;
using EvlaTro.Application.Entity.OAManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.OAManage
{
    /// <summary>
    /// 附件
    /// </summary>
    public class OA_FileInfoBLL
    {
        /// <summary>
        /// 记录的附件（移动端）
        /// </summary>
        public IEnumerable<OA_FileInfoEntity> GetMobileList(string keyValue)
        {
            return new RepositoryFactory<OA_FileInfoEntity>().BaseRepository().FindList("select * from OA_FileInfoEntity where RecordId = @keyValue", new { keyValue });
        }
    }
}
