/*
 * Flat node record for building a tree: Pid refers to the parent node's Id, and the nullable Sl
 * and Lc may be left empty.
 */
namespace Data_Class
{
    /// <summary>
    /// 树节点：Id 为节点编码（展开下一层时作为对应键发送），NodeJb 为本节点所在层，Sl 为其下路线数或设施数，Lc 为其下路段里程
    /// </summary>
    public class D_TreeNode
    {
        public string Id { get; set; }
        public string Pid { get; set; }
        public string Name { get; set; }
        public int NodeJb { get; set; }
        public bool IsParent { get; set; }
        public int? Sl { get; set; }
        public decimal? Lc { get; set; }
    }
}
