/*
 * Field-collection records: collection types with their options, collected points or lines that
 * name a type through TypeId, and statistics tables tied to a CodeType. The TypeId and CodeType
 * columns carry the same names across these classes.
 */
using System;

namespace Data_Class
{
    /// <summary>
    /// 专题统计表：Xh 序号（主键），CodeType 所统计的采集类型
    /// </summary>
    public class T_Collect_Table
    {
        public string Xh { get; set; }
        public string TableName { get; set; }
        public string CodeType { get; set; }
        public DateTime? CreateDate { get; set; }
    }

    /// <summary>
    /// 采集类型（数据字典）：CodeType 类型编码（亦为照片目录名），OptionName 该类型下的选项
    /// </summary>
    public class T_Collect_Type
    {
        public string TypeId { get; set; }
        public string CodeType { get; set; }
        public string OptionName { get; set; }
    }

    /// <summary>
    /// 采集项（点、线）：State 1 为最新，0 为被重复采集替代的旧信息
    /// </summary>
    public class T_Collect_Line_Point
    {
        public string ID { get; set; }
        public string TypeId { get; set; }
        /// <summary>
        /// Geometry is held as a single string, and PhotoUrls and MediaUrls are likewise single
        /// strings per item.
        /// </summary>
        public string GeomFromText { get; set; }
        public string PhotoUrls { get; set; }
        public string MediaUrls { get; set; }
        /// <summary>
        /// State is nullable, so a row with no State is neither the latest nor a replaced entry
        /// under the 1/0 rule.
        /// </summary>
        public int? State { get; set; }
        public string CreateUserId { get; set; }
        public DateTime? CollectDate { get; set; }
    }
}
