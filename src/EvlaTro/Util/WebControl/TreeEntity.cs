/*
 * Holds flat tree nodes and offers two operations on them. TreeJson nests the nodes into JSON,
 * starting from the children of a given parent; each node gets a ChildNodes array of the nodes
 * whose parentId equals its id. QueryTree filters a flat list of any item type down to the matches
 * plus all their ancestors. It reads the id and parent fields by reflection, by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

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
        public string title { get; set; }
        public string img { get; set; }
        public bool isexpand { get; set; }
        public bool complete { get; set; }
        public bool hasChildren { get; set; }
        public string Attribute { get; set; }
        public string AttributeValue { get; set; }
    }

    public static class TreeJson
    {
        /// <summary>
        /// 平铺节点转为嵌套的树 Json：parentId 的子节点，各节点的子节点在 ChildNodes 中
        /// </summary>
        public static string TreeToJson(List<TreeEntity> data, string parentId) => ToTree(data, parentId).ToJson();

        private static JArray ToTree(List<TreeEntity> data, string parentId)
        {
            var nodes = new JArray();
            // Each level scans the whole list, so n nodes cost about n² comparisons. The parent
            // links must contain no cycle, or the recursion never ends.
            foreach (TreeEntity item in data.Where(t => t.parentId == parentId))
            {
                JObject node = JObject.FromObject(item);
                node["ChildNodes"] = ToTree(data, item.id);
                nodes.Add(node);
            }
            return nodes;
        }
    }

    public static class QueryTree
    {
        /// <summary>
        /// 筛选树：符合条件的节点及其全部上级节点（保持原顺序）
        /// </summary>
        public static List<T> TreeWhere<T>(List<T> data, Predicate<T> condition, string idField, string parentIdField)
        {
            Func<T, object> id = t => typeof(T).GetProperty(idField).GetValue(t), parentId = t => typeof(T).GetProperty(parentIdField).GetValue(t);
            var result = data.FindAll(condition);
            // result grows inside the loop, so each added parent is itself visited and its own
            // parent is added. For example, a match C under B under A adds B, then A.
            for (int i = 0; i < result.Count; i++)
            {
                T parent = data.Find(t => Equals(id(t), parentId(result[i])));
                if (parent != null && !result.Contains(parent)) result.Add(parent);
            }
            // The output keeps data's order, not the order in which items were found.
            return data.Where(result.Contains).ToList();
        }
    }
}
