/*
 * Workflow instance and scheme shapes. An instance points at the business record through KeyValue
 * and lists its pending handlers in MakerList.
 */
using System;

namespace EvlaTro.Application.Entity.FlowManage
{
    /// <summary>
    /// 流程实例：KeyValue 为所办业务的主键，MakerList 为当前环节待办人（逗号分隔的用户主键），IsFinish 1 为已结束
    /// </summary>
    public class WFProcessInstanceEntity
    {
        public string ProcessId { get; set; }
        public string KeyValue { get; set; }
        public string CustomName { get; set; }
        public string ActivityName { get; set; }
        /// <summary>
        /// Example: "u1,u2" means both users have this step pending. Membership should be tested by
        /// splitting on commas, since a substring test would match "u1" inside "u10".
        /// </summary>
        public string MakerList { get; set; }
        public int? IsFinish { get; set; }
        public string CreateUserName { get; set; }
        public DateTime? CreateDate { get; set; }
    }

    /// <summary>
    /// 流程模板
    /// </summary>
    public class WFProcessSchemeEntity
    {
    }
}
