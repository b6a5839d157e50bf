/*
 * Extends the inspection record entity with a children collection of InspectionCaseEntity items,
 * so one record can be passed along with its cases.
 */
using System.Collections.Generic;
using System.Web;
using EvlaTro.Application.Entity.MessageManage;
using EvlaTro.Application.Entity.BaseManage;

namespace EvlaTro.SOA.SSO.Models.InspectionManage
{
    /// <summary>
    /// 描 述：检查记录表（第一步）
    /// </summary>
    public class InspectionRecordViewEntity: InspectionRecordEntity
    {
        public IEnumerable<InspectionCaseEntity> children { get; set; }
    }
}
