namespace EvlaTro.Util.WebControl
{
    /// <summary>
    /// 树节点
    /// </summary>
    public class TreeEntity
    {
        public string id { get; set; }
        public string text { get; set; }
        public string value { get; set; }
        public string parentId { get; set; }
        public string img { get; set; }
        public bool isexpand { get; set; }
        public bool complete { get; set; }
        public bool hasChildren { get; set; }
    }
}
