/*
 * Writes a system log row. WriteLog always replaces LogId with a new GUID string, discarding any
 * caller value, then inserts the entity through the default repository.
 */
using System;
using EvlaTro.Application.Entity.SystemManage;
using EvlaTro.Data.Repository;

namespace EvlaTro.Application.Busines.SystemManage
{
    public class LogBLL
    {
        /// <summary>
        /// 写系统日志
        /// </summary>
        public static void WriteLog(LogEntity logEntity)
        {
            logEntity.LogId = Guid.NewGuid().ToString();
            new RepositoryFactory<LogEntity>().BaseRepository().Insert(logEntity);
        }
    }
}
