/*
 * Plain data holders for inspection staff, their inspection trips, the cases they upload and
 * per-week summaries, with no behaviour of their own.
 */
using System;

namespace EvlaTro.Application.Entity.MessageManage
{
    /// <summary>
    /// 巡查人员（表 T_Inspection_Master）；Xcts 起前的字段为 GetMaster 的汇总列
    /// </summary>
    public class InspectionMasterEntity
    {
        /// <summary>
        /// Typed as Guid rather than text. Dapper reads and writes it through the globally
        /// registered GuidTypeHandler, which parses stored text and writes it back as 36-character
        /// text.
        /// </summary>
        public Guid ID { get; set; }
        public string MasterID { get; set; }
        public string MasterName { get; set; }
        public string Telephone { get; set; }
        public string Company { get; set; }
        public string CompanyCode { get; set; }
        /// <summary>
        /// Text value with the same name and type as the field on record, case and weekly rows.
        /// </summary>
        public string InspectionMasterID { get; set; }
        /// <summary>
        /// These summary values are nullable, so a column that a query returns as null stays null
        /// here instead of becoming 0.
        /// </summary>
        public int? Xcts { get; set; }
        public int? Ajsl { get; set; }
        public int? Xczsc { get; set; }
        public decimal? Xczlc { get; set; }
        public int? Drzc { get; set; }
        public DateTime? Drzcrq { get; set; }
    }

    /// <summary>
    /// 巡查记录（表 T_Inspection_Record）；Company 起为关联的人员与维护单位
    /// </summary>
    public class InspectionRecordEntity
    {
        /// <summary>
        /// Guid key, read and written through GuidTypeHandler like InspectionMasterEntity.ID.
        /// </summary>
        public Guid ID { get; set; }
        public string InspectionMasterID { get; set; }
        /// <summary>
        /// The date and the begin and end times are nullable, so a trip can be held before it has
        /// ended.
        /// </summary>
        public DateTime? InspectionDate { get; set; }
        public DateTime? InspectionBegin { get; set; }
        public DateTime? InspectionEnd { get; set; }
        public string InspectionRoute { get; set; }
        public decimal? InspectionMileage { get; set; }
        public int? CaseNumber { get; set; }
        public int? IsCheck { get; set; }
        public string Leadership { get; set; }
        public string GeomFromText { get; set; }
        public string Company { get; set; }
        public string MasterName { get; set; }
        public string Tbdw2 { get; set; }
        public string Tbdw3 { get; set; }
    }

    /// <summary>
    /// 巡查案件（表 T_Inspection_Case），PictureUrls 为以 ; 分隔的照片路径
    /// </summary>
    public class InspectionCaseEntity
    {
        /// <summary>
        /// Here the key is plain text, unlike the Guid keys above, so no Guid parsing applies to
        /// it.
        /// </summary>
        public string ID { get; set; }
        public string InspectionID { get; set; }
        public string InspectionMasterID { get; set; }
        public DateTime? UploadDate { get; set; }
        public string PictureUrls { get; set; }
    }

    /// <summary>
    /// 巡查人员某一周（周一至周日）的巡查：次数、是否上传、里程、案件数
    /// </summary>
    public class InspectionWeekEntity
    {
        /// <summary>
        /// Non-nullable: an unset week boundary reads as DateTime.MinValue.
        /// </summary>
        public DateTime WeekBegin { get; set; }
        public DateTime WeekEnd { get; set; }
        public string InspectionMasterID { get; set; }
        public string MasterName { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// The counts and totals are non-nullable, so a value that is never set reads as 0 rather
        /// than null.
        /// </summary>
        public int InsFreq { get; set; }
        public int UpState { get; set; }
        public decimal InspectionMileage { get; set; }
        public int CaseNumber { get; set; }
    }
}
