using EvlaTro.Application.Entity.SystemManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Service.SystemManage
{
    /// <summary>
    /// 数据库连接（表 Base_DatabaseLink）
    /// </summary>
    public class DataBaseLinkService
    {
        public DataBaseLinkEntity GetEntity(string keyValue)
        {
            return new RepositoryFactory<DataBaseLinkEntity>().BaseRepository().FindEntity("select * from Base_DatabaseLink where DatabaseLinkId = @keyValue", new { keyValue });
        }
    }
}
