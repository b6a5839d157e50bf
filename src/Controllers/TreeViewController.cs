/*
 * Serves HTTP GET endpoints that return tree-node lists and lookup lists, each driven by one JSON
 * string named queryJson. Each data endpoint first calls CheckQueryParams and goes on only when
 * IsEmpty says that result is empty; otherwise that response is returned unchanged. The tree
 * endpoints parse queryJson with Newtonsoft, require NodeJb, theme and dqbh, and choose one
 * TreeViewManageBLL query by the NodeJb level, passing more keys the deeper the level. The list
 * endpoints pass the raw queryJson to the BLL without parsing it here. Any exception, whether from
 * parsing, a missing key or the BLL, is caught and returned as an Error response with its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;

using EvlaTro.Util.Extension;

using EvlaTro.Application.Busines.TreeViewManage;

using System.Net.Http;
using Data_Class;
using Newtonsoft.Json.Linq;


namespace EvlaTro.SOA.SSO.Controllers

{
    /// <summary>
    /// A Web API controller whose actions all carry HttpGet. Its only field is the BLL instance, so
    /// the actions share nothing but that object.
    /// </summary>
    public class TreeViewController : ApiControllerBase
    {
        /// <summary>
        /// A new TreeViewManageBLL is created with each controller instance and used by every
        /// action of that instance. All data queries go through it.
        /// </summary>
        private TreeViewManageBLL treeViewManageBLL = new TreeViewManageBLL();

        /// <summary>
        /// Connectivity check: it reads no input and returns a success response with a fixed
        /// message and no data.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage Success()
        {
            return Success("测试通过！");
        }

        /// <summary>
        /// Counterpart check that always takes the Error path with the same fixed message, so a
        /// client can see what an error reply looks like.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage Error()
        {
            return Error("测试通过！");
        }

        /// <summary>
        /// Returns one level of a tree chosen by NodeJb, from 1 to 6. Level 1 needs only theme and
        /// dqbh, levels 2 and 3 add Xzqh1 or Xzqh2, and levels 4 to 6 all pass Xzqh3, then add Xzdj
        /// and Wzlxbm in turn. For example,
        /// {"NodeJb":"5","theme":"t","dqbh":"d","Xzqh3":"x","Xzdj":"z"} calls SelectTreeLxXzqhNode5
        /// with t, d, x and z.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeLxXzqh(string queryJson)
        {
            try
            {
                // CheckQueryParams comes from the base controller. Its result acts as a gate: a
                // non-empty result skips all parsing and becomes the reply in the else branch.
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    // JObject.Parse throws on text that is not a JSON object. The catch below
                    // turns that into an Error response carrying the parser's message.
                    JObject jo = JObject.Parse(queryJson);
                    // The JObject indexer returns null for an absent key and is case-sensitive, so
                    // these three names must match the client's keys exactly.
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    // Because the list starts empty, a NodeJb outside 1 to 6, or a missing NodeJb,
                    // theme or dqbh, still produces a success reply with zero nodes rather than an
                    // error.
                    List<D_TreeNode> res = new List<D_TreeNode>();
                    // The branches below read theme and dqbh again from jo, so these locals serve
                    // only this presence test.
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        // JToken.ToString on a JValue gives the bare value, so both "NodeJb":1 and
                        // "NodeJb":"1" match this comparison.
                        if (NodeJb.ToString() == "1")
                        {
                            // Level 1 is the root layer and takes no parent key.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // If Xzqh1 is absent, jo["Xzqh1"] is null and calling ToString on it
                            // throws NullReferenceException. The request then ends as an Error
                            // response instead of an empty list.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode2(jo["theme"].ToString(), jo["dqbh"].ToString(),jo["Xzqh1"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // Each level reads only its own parent key, here Xzqh2 and not Xzqh1,
                            // so the client must send the key that belongs to the level it
                            // requests.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh2"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // Level 4 is the last level that reads a new region key. Levels 5 and
                            // 6 keep passing Xzqh3.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString());
                        }
                        else if (NodeJb.ToString() == "5")
                        {
                            // From level 5 on, Xzdj is added after the region key.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode5(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString(), jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "6")
                        {
                            // The deepest level adds Wzlxbm as the fifth argument. Any NodeJb
                            // above 6 falls through every branch and leaves res empty.
                            res = treeViewManageBLL.SelectTreeLxXzqhNode6(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString(), jo["Xzdj"].ToString(), jo["Wzlxbm"].ToString());
                        }
                    }
                   


                    // The same success message is sent whether res holds nodes or is empty.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the caller; the exception type and stack trace are not
                // included in the reply.
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Three levels that accumulate keys: level 1 takes theme and dqbh, level 2 adds Xzdj, and
        /// level 3 keeps Xzdj and adds lowercase bmmc. Unlike the region tree, each deeper level
        /// repeats every key of the level above.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeLxXzdj(string queryJson)
        {
            try
            {
                // This is the same gate as in the other tree endpoints: a non-empty check result
                // is returned as is.
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    // Any NodeJb other than 1, 2 or 3 leaves this list empty, and it is still
                    // returned as a success.
                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeLxXzdjNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Xzdj is capitalised here. Because the lookup is case-sensitive, a
                            // client that sends xzdj to this endpoint gets a null token, ToString
                            // throws, and the reply is an Error.
                            res = treeViewManageBLL.SelectTreeLxXzdjNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // bmmc is read in lowercase here, while several other tree endpoints
                            // read Bmmc.
                            res = treeViewManageBLL.SelectTreeLxXzdjNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzdj"].ToString(), jo["bmmc"].ToString());
                        }
                    }
                    // An empty res here means either no matching NodeJb or a missing required key;
                    // the reply does not distinguish the two.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Four accumulating levels: theme and dqbh, then Jsdj, then lowercase xzdj, then lowercase
        /// bmmc. For example, NodeJb 3 with Jsdj "a" and xzdj "b" calls
        /// SelectTreeLxJsdjNode3(theme, dqbh, "a", "b").
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeLxJsdj(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    // If any of the three required keys is absent or empty, the whole branch is
                    // skipped and the empty list goes back as a success.
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeLxJsdjNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Jsdj is the parent key that every deeper level of this tree also
                            // carries.
                            res = treeViewManageBLL.SelectTreeLxJsdjNode2(jo["theme"].ToString(), jo["dqbh"].ToString(),jo["Jsdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // This endpoint expects xzdj in lowercase, while SelectTreeLxXzdj
                            // reads Xzdj. The keys are not interchangeable between the two.
                            res = treeViewManageBLL.SelectTreeLxJsdjNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Jsdj"].ToString(), jo["xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // The fifth argument is lowercase bmmc; a capitalised Bmmc would not
                            // be found and would lead to an Error reply.
                            res = treeViewManageBLL.SelectTreeLxJsdjNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Jsdj"].ToString(), jo["xzdj"].ToString(), jo["bmmc"].ToString());
                        }
                    }
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Five levels. Level 2 is keyed by pzlx, but level 3 switches to Lmlx and no longer reads
        /// pzlx. Levels 4 and 5 extend Lmlx with lowercase xzdj and then lowercase bmmc.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeLxLmlx(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeLxLmlxNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // pzlx is read only at this level; no deeper level uses it.
                            res = treeViewManageBLL.SelectTreeLxLmlxNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["pzlx"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // From this level down, Lmlx replaces pzlx as the parent key, so a
                            // request for level 3 needs Lmlx even if pzlx is present.
                            res = treeViewManageBLL.SelectTreeLxLmlxNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Lmlx"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // xzdj is lowercase here, as in SelectTreeLxJsdj.
                            res = treeViewManageBLL.SelectTreeLxLmlxNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Lmlx"].ToString(), jo["xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "5")
                        {
                            // At the deepest level all three of Lmlx, xzdj and bmmc must be
                            // present, or ToString on a null token throws.
                            res = treeViewManageBLL.SelectTreeLxLmlxNode5(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Lmlx"].ToString(), jo["xzdj"].ToString(), jo["bmmc"].ToString());
                        }
                    }
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Eight levels. At levels 2 to 6 the single parent key is Gydw followed by one less than
        /// NodeJb, for example NodeJb 4 reads Gydw3 only. Levels 7 and 8 keep Gydw5 and add Xzdj,
        /// then Bmmc.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeLxGydw(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeLxGydwNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Only Gydw1 is read; the parent chain above it is not sent.
                            res = treeViewManageBLL.SelectTreeLxGydwNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw1"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // At this level Gydw1 is no longer read, only Gydw2.
                            res = treeViewManageBLL.SelectTreeLxGydwNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw2"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            res = treeViewManageBLL.SelectTreeLxGydwNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw3"].ToString());
                        }
                        else if (NodeJb.ToString() == "5")
                        {
                            res = treeViewManageBLL.SelectTreeLxGydwNode5(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw4"].ToString());
                        }
                        else if (NodeJb.ToString() == "6")
                        {
                            // Level 6 is the last level with a single key. Its key Gydw5 is reused
                            // unchanged by levels 7 and 8.
                            res = treeViewManageBLL.SelectTreeLxGydwNode6(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString());
                        } else if (NodeJb.ToString() == "7")
                        {
                            // Xzdj is capitalised in this tree.
                            res = treeViewManageBLL.SelectTreeLxGydwNode7(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString(), jo["Xzdj"].ToString());
                        } else if (NodeJb.ToString() == "8")
                        {
                            // Bmmc is capitalised in this tree, unlike the lowercase bmmc read by
                            // the Xzdj, Jsdj and Lmlx trees.
                            res = treeViewManageBLL.SelectTreeLxGydwNode8(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString());
                        }
                    }
                    // A NodeJb above 8 returns the empty list as a success.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Seven levels. Levels 1 to 5 follow the same key pattern as SelectTreeLxXzqh. Level 6
        /// adds Bmmc where the Lx version adds Wzlxbm, and level 7 keeps all of these and adds
        /// Ssbs, six arguments in all.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeSsXzqh(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeSsXzqhNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Levels 2 to 4 each read one region key, Xzqh1 to Xzqh3, just as the
                            // road-side region tree does.
                            res = treeViewManageBLL.SelectTreeSsXzqhNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh1"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            res = treeViewManageBLL.SelectTreeSsXzqhNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh2"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            res = treeViewManageBLL.SelectTreeSsXzqhNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString());
                        }
                        else if (NodeJb.ToString() == "5")
                        {
                            // Xzqh3 stays the region key from level 4 down; level 5 adds Xzdj to
                            // it.
                            res = treeViewManageBLL.SelectTreeSsXzqhNode5(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString(), jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "6")
                        {
                            // Level 6 passes Bmmc as its fifth argument.
                            res = treeViewManageBLL.SelectTreeSsXzqhNode6(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString());
                        } else if (NodeJb.ToString() == "7")
                        {
                            // Ssbs is the last key in this tree, appended after Bmmc.
                            res = treeViewManageBLL.SelectTreeSsXzqhNode7(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzqh3"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString(), jo["Ssbs"].ToString());
                        }
                    }                 
                    // NodeJb values above 7 fall through every branch and return no nodes.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Four accumulating levels: theme and dqbh, then Xzdj, then Ssbs, then Bmmc. For example,
        /// NodeJb 3 with Xzdj "a" and Ssbs "b" calls SelectTreeSsXzdjNode3(theme, dqbh, "a", "b").
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeSsXzdj(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeSsXzdjNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Xzdj is the first key added below the root and is passed at every
                            // deeper level.
                            res = treeViewManageBLL.SelectTreeSsXzdjNode2(jo["theme"].ToString(), jo["dqbh"].ToString(),jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // Ssbs comes before Bmmc in this tree, whereas in SelectTreeSsXzqh it
                            // comes last.
                            res = treeViewManageBLL.SelectTreeSsXzdjNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzdj"].ToString(), jo["Ssbs"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // All of Xzdj, Ssbs and Bmmc must be present at this level, or the
                            // null ToString path produces an Error.
                            res = treeViewManageBLL.SelectTreeSsXzdjNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Xzdj"].ToString(), jo["Ssbs"].ToString(), jo["Bmmc"].ToString());
                        }
                    }                  
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Nine levels: the SelectTreeLxGydw key pattern through level 8, plus level 9, which
        /// appends Ssbs after Bmmc.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeSsGydw(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Levels 2 to 6 each read a single key from Gydw1 to Gydw5, so a
                            // client moving down the tree must switch key names at each step.
                            res = treeViewManageBLL.SelectTreeSsGydwNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw1"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw2"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw3"].ToString());
                        }
                        else if (NodeJb.ToString() == "5")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode5(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw4"].ToString());
                        }
                        else if (NodeJb.ToString() == "6")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode6(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString());
                        }
                        else if (NodeJb.ToString() == "7")
                        {
                            // From level 7, Gydw5 is combined with Xzdj; no Gydw6 is ever read.
                            res = treeViewManageBLL.SelectTreeSsGydwNode7(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString(), jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "8")
                        {
                            res = treeViewManageBLL.SelectTreeSsGydwNode8(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString());
                        } else if (NodeJb.ToString() == "9")
                        {
                            // Level 9 passes six arguments, the most of any branch in this tree.
                            res = treeViewManageBLL.SelectTreeSsGydwNode9(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw5"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString(), jo["Ssbs"].ToString());
                        }
                    }
                    // A NodeJb above 9 returns the empty list as a success.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Four accumulating levels rooted on Ssbs: theme and dqbh, then Ssbs, then Xzdj, then
        /// Bmmc.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeSsSsfl(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeSsSsflNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Ssbs is the first key below the root here and stays in every deeper
                            // call.
                            res = treeViewManageBLL.SelectTreeSsSsflNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Ssbs"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            // Xzdj follows Ssbs, which is the reverse of neither tree above but
                            // matches SelectTreeSsXzdj only in its final Bmmc step.
                            res = treeViewManageBLL.SelectTreeSsSsflNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Ssbs"].ToString(), jo["Xzdj"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // All three of Ssbs, Xzdj and Bmmc must be present at this level.
                            res = treeViewManageBLL.SelectTreeSsSsflNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Ssbs"].ToString(), jo["Xzdj"].ToString(), jo["Bmmc"].ToString());
                        }
                    }                 
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// Returns D_C_XZQH records rather than tree nodes. It loads every region for the theme
        /// through SelectAllXzqh and filters them in memory by jb: 1 or 2 give all records with
        /// that Jb, an empty jb gives the record whose Xzqh equals sjxzqh, and any other jb gives
        /// the records whose Sjxzqh equals sjxzqh.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage GetXZQHListForTreeByXzqhJb(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    // Only the presence of jb is checked below, not whether it is empty, so an
                    // empty string is a valid selector with its own branch.
                    var jb = jo["jb"];
                    var theme = jo["theme"];
                    // sjxzqh is used only by the empty-jb branch and the final else branch; jb 1
                    // and jb 2 ignore it.
                    var sjxzqh = jo["sjxzqh"].IsEmpty()?"":jo["sjxzqh"].ToString();

                    List<D_C_XZQH> res = new List<D_C_XZQH>();
                    // jb is tested with != null instead of IsEmpty, so a jb that is present but
                    // empty passes this test and reaches the second branch.
                    if (jb != null && !theme.IsEmpty())
                    {
                        if (jb.ToString() == "1")
                        {
                            // SelectAllXzqh returns the full region list for the theme, and the Jb
                            // filter runs on it here in memory.
                            res = treeViewManageBLL.SelectAllXzqh(theme.ToString()).Where(t => t.Jb == "1").ToList();
                        }
                        else if (jb.ToString() == "")
                        {
                            // Matching on Xzqh selects the region itself, not its children. If
                            // several records share the code, all are returned, but only the first
                            // gets its parent's name.
                            res = treeViewManageBLL.SelectAllXzqh(theme.ToString()).Where(t => t.Xzqh == sjxzqh).ToList();

                            // When the region found is not top level, its parent is looked up by
                            // Sjxzqh so that the parent's name can be filled into Sjxzqhmc. If no
                            // region matches sjxzqh, the list stays empty.
                            if (res.Count > 0 && res[0].Jb != "1")
                            {
                                //返回区划名称
                                List<D_C_XZQH> tmp = treeViewManageBLL.SelectAllXzqh(theme.ToString()).Where(t => t.Xzqh == res[0].Sjxzqh).ToList();
                                // If no region has the parent code, tmp is empty and tmp[0] throws
                                // ArgumentOutOfRangeException. The request then ends in the catch
                                // as an Error response.
                                res[0].Sjxzqhmc = tmp[0].Xzqhmc;
                            }

                        }
                        else if (jb.ToString() == "2")
                        {
                            // Works like the jb 1 branch but keeps records whose Jb is "2"; sjxzqh
                            // plays no part.
                            res = treeViewManageBLL.SelectAllXzqh(theme.ToString()).Where(t => t.Jb == "2").ToList();
                        }
                        else
                        {
                            // Any other jb, for example "3", returns the records whose parent code
                            // Sjxzqh equals sjxzqh. jb itself is not compared with the records' Jb
                            // here.
                            res = treeViewManageBLL.SelectAllXzqh(theme.ToString()).Where(t => t.Sjxzqh == sjxzqh).ToList();
                        }
                    }
                    // With jb absent or theme empty, res stays empty and is still sent as a
                    // success.
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Four levels, each with a single key: level 1 uses theme and dqbh only, and levels 2 to 4
        /// read Gydw1, Gydw2 and Gydw3. This is the key pattern of the first four levels of
        /// SelectTreeLxGydw, but it calls separate BLL queries.
        /// </summary>
        [HttpGet]
        [AjaxOnly(false)]
        public HttpResponseMessage SelectTreeGydw(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {

                    JObject jo = JObject.Parse(queryJson);
                    var NodeJb = jo["NodeJb"];
                    var theme = jo["theme"];
                    var dqbh = jo["dqbh"];

                    List<D_TreeNode> res = new List<D_TreeNode>();
                    if (!NodeJb.IsEmpty() && !theme.IsEmpty() && !dqbh.IsEmpty())
                    {
                        if (NodeJb.ToString() == "1")
                        {
                            res = treeViewManageBLL.SelectTreeGydwNode1(jo["theme"].ToString(), jo["dqbh"].ToString());
                        }
                        else if (NodeJb.ToString() == "2")
                        {
                            // Each level reads only the key for that level, so Gydw1 is used here
                            // and at no deeper level.
                            res = treeViewManageBLL.SelectTreeGydwNode2(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw1"].ToString());
                        }
                        else if (NodeJb.ToString() == "3")
                        {
                            res = treeViewManageBLL.SelectTreeGydwNode3(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw2"].ToString());
                        }
                        else if (NodeJb.ToString() == "4")
                        {
                            // Level 4 is the deepest level handled; NodeJb 5 or more returns the
                            // empty list.
                            res = treeViewManageBLL.SelectTreeGydwNode4(jo["theme"].ToString(), jo["dqbh"].ToString(), jo["Gydw3"].ToString());
                        }
                    }
                    return Success("请求成功！", res);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }




        /// <summary>
        /// These list methods carry only HttpGet, without the AjaxOnly(false) attribute used on the
        /// tree methods. queryJson goes to the BLL unparsed, so the BLL decides which keys it reads
        /// and how it filters.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllld(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    // The list from SelectAllld is returned as is, and any exception it throws is
                    // caught below like any other.
                    List<D_V_ALLLD> list = treeViewManageBLL.SelectAllld(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Same pass-through pattern as GetSelectAllld, returning D_V_QL records from SelectQl.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectQl(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    // Nothing here inspects or reshapes the list before it is sent.
                    List<D_V_QL> list = treeViewManageBLL.SelectQl(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectHd, returning D_V_HD records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectHd(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_V_HD> list = treeViewManageBLL.SelectHd(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectSd, returning D_V_SD records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectSd(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_V_SD> list = treeViewManageBLL.SelectSd(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// Pass-through to SelectDk, returning D_V_DK records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectDk(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_V_DK> list = treeViewManageBLL.SelectDk(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// This method and GetSelectXzByXzdm both return D_V_XZ lists. They differ only in which
        /// BLL query receives queryJson.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectXzByGuid(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    // Any lookup key must be inside queryJson, since this method passes the string
                    // on without reading it.
                    List<D_V_XZ> list = treeViewManageBLL.SelectXzByGuid(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// Pass-through to SelectXzByXzdm, with the same gate and error handling as
        /// GetSelectXzByGuid.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectXzByXzdm(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_V_XZ> list = treeViewManageBLL.SelectXzByXzdm(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectAllXzcssdx, returning D_C_XZCSSDX records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllXzcssdx(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_XZCSSDX> list = treeViewManageBLL.SelectAllXzcssdx(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// Pass-through to SelectAllXzbsytglyy, returning D_C_XZBSYTGLYY records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllXzbsytglyy(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_XZBSYTGLYY> list = treeViewManageBLL.SelectAllXzbsytglyy(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectAllTdxz, returning D_C_TDXZ records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllTdxz(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_TDXZ> list = treeViewManageBLL.SelectAllTdxz(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectAllXztdwz, returning D_C_XZTDWZ records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllXztdwz(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_XZTDWZ> list = treeViewManageBLL.SelectAllXztdwz(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        /// <summary>
        /// Pass-through to SelectAllLxxzdj, returning D_C_LXXZDJ records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllLxxzdj(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_LXXZDJ> list = treeViewManageBLL.SelectAllLxxzdj(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// Pass-through to SelectAllTdfx, returning D_C_TDFX records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllTdfx(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_TDFX> list = treeViewManageBLL.SelectAllTdfx(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// Pass-through to SelectAllTjdw, returning D_C_TJDW records.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectAllTjdw(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_TJDW> list = treeViewManageBLL.SelectAllTjdw(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// GetXZQHListForTreeByXzqhJb filters SelectAllXzqh in memory here. This method instead
        /// hands the whole queryJson to SelectXzqh and returns its D_C_XZQH list unchanged.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetSelectXzqh(string queryJson)
        {
            try
            {
                HttpResponseMessage rm = CheckQueryParams(queryJson);
                if (rm.IsEmpty())
                {
                    List<D_C_XZQH> list = treeViewManageBLL.SelectXzqh(queryJson);

                    return Success("请求成功！", list);
                }
                else
                {
                    return rm;
                }
            }
            catch (Exception ex)
            {
                // As in every endpoint, the message of any exception from the gate or the BLL
                // becomes the data of the Error reply.
                return Error("请求失败！", ex.Message);
            }
        }

    }
}
