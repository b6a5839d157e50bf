namespace Data_Class
{
    /// <summary>
    /// 首页显示规则：IndexName 页面，PropertyType 字段（属性名），EnabledStatus 为 2、3 时不显示
    /// </summary>
    public class M_T_Rule_Index
    {
        public string IndexName { get; set; }
        public string PropertyType { get; set; }
        public string EnabledStatus { get; set; }
    }
}
