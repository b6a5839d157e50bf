/*
 * Maps a theme key to a connection-string name by reading Base_DatabaseLink through the generic
 * repository on the default connection.
 */
using EvlaTro.Application.Entity.SystemManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Service.SystemManage
{
    /// <summary>
    /// 数据库连接（表 Base_DatabaseLink）
    /// </summary>
    public class DataBaseLinkService
    {
        /// <summary>
        /// Returns null when no row matches, because FindEntity takes the first row or the default.
        /// GetDbConnection relies on this null to fall back to EvlaTroDb.
        /// </summary>
        public DataBaseLinkEntity GetEntity(string keyValue)
        {
            return new RepositoryFactory<DataBaseLinkEntity>().BaseRepository().FindEntity("select * from Base_DatabaseLink where DatabaseLinkId = @keyValue", new { keyValue });
        }

        /// <summary>
        /// theme 所指连接字符串名称；theme 为空或无此连接时为默认连接 EvlaTroDb
        /// </summary>
        public string GetDbConnection(string theme) => (string.IsNullOrEmpty(theme) ? null : GetEntity(theme)?.DbConnection) ?? "EvlaTroDb";
    }
}
