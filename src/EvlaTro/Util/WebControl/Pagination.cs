namespace EvlaTro.Util.WebControl
{
    /// <summary>
    /// 分页参数：rows 每页行数，page 当前页，sidx 排序列，sord 排序方向；records 总记录数，total 总页数
    /// </summary>
    public class Pagination
    {
        public int rows { get; set; }
        public int page { get; set; }
        public string sidx { get; set; }
        public string sord { get; set; }
        public int records { get; set; }
        public int total => rows > 0 ? (records + rows - 1) / rows : 0;
    }

    /// <summary>
    /// 返回状态码
    /// </summary>
    public enum ResultType
    {
        success = 1,
        warning = 0,
        error = -1,
        arguments = -3
    }
}
