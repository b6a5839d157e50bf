/*
 * Two rows of system data: an operation log entry recording who acted, when, in which module and
 * with what result; and a database link that maps a key to a connection-string name.
 */
using System;

namespace EvlaTro.Application.Entity.SystemManage
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public class LogEntity
    {
        public string LogId { get; set; }
        public int? CategoryId { get; set; }
        public string OperateTypeId { get; set; }
        public string OperateType { get; set; }
        public string OperateAccount { get; set; }
        public string OperateUserId { get; set; }
        public DateTime? OperateTime { get; set; }
        public string Module { get; set; }
        public int? ExecuteResult { get; set; }
        public string ExecuteResultJson { get; set; }
    }

    /// <summary>
    /// 数据库连接：DbConnection 为 Web.config 连接字符串名称
    /// </summary>
    public class DataBaseLinkEntity
    {
        /// <summary>
        /// The key that DataBaseLinkService.GetDbConnection looks up by theme.
        /// </summary>
        public string DatabaseLinkId { get; set; }
        public string DbConnection { get; set; }
    }
}
