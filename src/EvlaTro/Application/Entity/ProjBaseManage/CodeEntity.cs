namespace EvlaTro.Application.Entity.ProjBaseManage
{
    /// <summary>
    /// 代码表：Dmbs 代码标识（代码集），Dm 代码，Dmmc 代码名称
    /// </summary>
    public class CodeEntity
    {
        public string Dmbs { get; set; }
        public string Dm { get; set; }
        public string Dmmc { get; set; }
    }
}
