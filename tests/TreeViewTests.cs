/*
 * Builds a small road network of its own with SQL, once, shared lazily by every test, then walks
 * each TreeView endpoint level by level. All codes start with a random 8-hex tag. Query adds the
 * token, theme 3 and, by default, dqbh set to the tagged province, so the trees show only this
 * network. Level asks for one NodeJb, checks code 1 and that every node has that level and the
 * expected IsParent, then returns the nodes. Tests compare their ids, counts (Sl) and lengths (Lc)
 * with values worked out from the arranged rows.
 */
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>
/// A small road network of its own (one province P with cities C1, C2 and counties K11, K12, K21; units U1..U5a/U5b;
/// routes GA (G, two sections), XB and XC (X); one bridge, culvert, tunnel and ferry), walked through TreeView.
/// </summary>
public class TreeViewTests
{
    private sealed class Net
    {
        /// <summary>
        /// Generated codes and row guids of the arranged network, read by the tests through
        /// net.Value.
        /// </summary>
        public string P, C1, C2, K11, K12, K21, U1, U2, U3, U4a, U4b, U5a, U5b, GA, XB, XC, R1, R2, R3, R4, Ql, Hd, Sd, Dk, Town, Xzdm, Token;
    }

    /// <summary>
    /// Arrange runs on the first access to net.Value; Lazy's default thread-safe mode keeps it to a
    /// single run even if tests start in parallel.
    /// </summary>
    private static readonly Lazy<Net> net = new Lazy<Net>(Arrange);

    private static Net Arrange()
    {
        // Tag "t" plus 8 hex characters, used as the province code and as the prefix of every
        // other code.
        string p = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var n = new Net { P = p, C1 = p + "c1", C2 = p + "c2", K11 = p + "k11", K12 = p + "k12", K21 = p + "k21",
            U1 = p + "u1", U2 = p + "u2", U3 = p + "u3", U4a = p + "u4a", U4b = p + "u4b", U5a = p + "u5a", U5b = p + "u5b",
            GA = p + "GA", XB = p + "XB", XC = p + "XC", Xzdm = p + "001" };
        // Province at level 1 with no parent, cities at level 2 under it, counties at level 3;
        // each name is "区划" plus the code, which the assertions rebuild.
        foreach (var (x, jb, up) in new[] { (n.P, 1, (string)null), (n.C1, 2, n.P), (n.C2, 2, n.P), (n.K11, 3, n.C1), (n.K12, 3, n.C1), (n.K21, 3, n.C2) })
            Api.Scalar("insert into D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh) values (@x, concat('区划', @x), @jb, @up)", new { x, jb, up });
        // Five unit levels in a chain, splitting at level 4 into U4a and U4b, each with one
        // level-5 child; the insert has no column list, so it follows the table's column order.
        foreach (var (u, jb, up) in new[] { (n.U1, 1, (string)null), (n.U2, 2, n.U1), (n.U3, 3, n.U2), (n.U4a, 4, n.U3), (n.U4b, 4, n.U3), (n.U5a, 5, n.U4a), (n.U5b, 5, n.U4b) })
            Api.Scalar("insert into D_C_GYDW values (@u, concat('单位', @u), @jb, @up)", new { u, jb, up });
        // Inserts one section and sets Lc to zd minus qd; for example, R2 from 10 to 16 gives 6.
        string Road(string wz, string lxbm, string xzdj, string jsdj, string lmlx, string xzqh, string gydw, decimal qd, decimal zd)
        {
            string guid = Guid.NewGuid().ToString();
            Api.Scalar("insert into T_Road (Guid, Lxbm, Wzlxbm, Lxmc, Xzdj, Jsdj, Lmlx, Xzqh, Gydw, Qdzh, Zdzh, Lc) values (@guid, @lxbm, @wz, '测试路', @xzdj, @jsdj, @lmlx, @xzqh, @gydw, @qd, @zd, @lc)",
                new { guid, lxbm, wz, xzdj, jsdj, lmlx, xzqh, gydw, qd, zd, lc = zd - qd });
            return guid;
        }
        // GA has sections of 10 and 6 and X routes have 4 and 3, so G totals 16, X totals 7 and
        // the province totals 23 over 3 routes.
        n.R1 = Road(n.GA, "G9", "G", "10", "11", n.K11, n.U5a, 0, 10);
        n.R2 = Road(n.GA, "G9", "G", "21", "11", n.K12, n.U5a, 10, 16);
        n.R3 = Road(n.XB, "X1", "X", "23", "31", n.K11, n.U5b, 0, 4);
        n.R4 = Road(n.XC, "X2", "X", "24", "21", n.K21, n.U5b, 0, 3);
        string Facility(string table, string wz, string lxbm, string xzdj, string xzqh, string gydw)
        {
            string guid = Guid.NewGuid().ToString();
            // The table picks the column prefix, and anything other than the first three tables
            // falls to Dk, so the columns become for example Qlbm and Qlmc.
            string code = table switch { "T_Bridge" => "Ql", "T_Culvert" => "Hd", "T_Tunnel" => "Sd", _ => "Dk" };
            // Every facility shares bm 'B1' and Zxzh 1.5 and is named "设施" plus its guid.
            Api.Scalar("insert into " + table + " (Guid, " + code + "bm, " + code + "mc, Zxzh, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw) values (@guid, 'B1', concat('设施', @guid), 1.5, @lxbm, @wz, '测试路', @xzdj, @xzqh, @gydw)", new { guid, lxbm, wz, xzdj, xzqh, gydw });
            return guid;
        }
        // Bridge and culvert lie on GA in K11 and K12 under U5a; tunnel on XB in K11 and ferry on
        // XC in K21, both under U5b.
        n.Ql = Facility("T_Bridge", n.GA, "G9", "G", n.K11, n.U5a);
        n.Hd = Facility("T_Culvert", n.GA, "G9", "G", n.K12, n.U5a);
        n.Sd = Facility("T_Tunnel", n.XB, "X1", "X", n.K11, n.U5b);
        n.Dk = Facility("T_Ferry", n.XC, "X2", "X", n.K21, n.U5b);
        n.Town = Guid.NewGuid().ToString();
        // Town inserted without a column list, tied to county K11 and findable by guid or by Xzdm.
        Api.Scalar("insert into T_Town values (@Town, @Xzdm, '测试镇', @K11)", new { n.Town, n.Xzdm, n.K11 });
        n.Token = (string)Api.Login(Api.NewAccount())["data"]["token"];
        return n;
    }

    /// <summary>
    /// dqbh false leaves the division limit off, for endpoints that are not trees or for tests that
    /// set it themselves.
    /// </summary>
    private static JObject Query(object keys, bool dqbh = true)
    {
        var q = JObject.FromObject(keys);
        q["token"] = net.Value.Token;
        q["theme"] = "3";
        if (dqbh) q["dqbh"] = net.Value.P;
        return q;
    }

    /// <summary>The nodes of one level, checked to be that level's; returns them as "Id" or, for leaves, also checks IsParent false.</summary>
    private static JArray Level(string action, int jb, object keys, bool leaf = false)
    {
        var q = Query(keys);
        q["NodeJb"] = jb;
        var r = Api.Get("TreeView/" + action, q);
        Assert.Equal(1, (int)r["code"]);
        var nodes = (JArray)r["data"];
        // On the last level (leaf) every node must have IsParent false; on every other level,
        // true.
        Assert.All(nodes, x => { Assert.Equal(jb, (int)x["NodeJb"]); Assert.Equal(!leaf, (bool)x["IsParent"]); });
        return nodes;
    }

    private static string[] Ids(JArray nodes) => nodes.Select(x => (string)x["Id"]).ToArray();
    /// <summary>
    /// Ordinal sort for sets of generated codes whose order the expectation cannot fix by hand.
    /// </summary>
    private static string[] Sorted(params string[] ids) => ids.OrderBy(x => x, StringComparer.Ordinal).ToArray();

    [Fact]
    public void Route_tree_by_division_walks_province_city_county_grade_route_section()
    {
        var n = net.Value;
        var l1 = Assert.Single(Level("SelectTreeLxXzqh", 1, new { }));
        // Sl counts the three routes GA, XB and XC; Lc sums 10+6+4+3 = 23.
        Assert.Equal((n.P, "区划" + n.P, 3, 23m), ((string)l1["Id"], (string)l1["Name"], (int)l1["Sl"], (decimal)l1["Lc"]));
        Assert.Equal(new[] { n.C1, n.C2 }, Ids(Level("SelectTreeLxXzqh", 2, new { Xzqh1 = n.P })));
        var counties = Level("SelectTreeLxXzqh", 3, new { Xzqh2 = n.C1 });
        Assert.Equal(new[] { n.K11, n.K12 }, Ids(counties));
        Assert.Equal(n.C1, (string)counties[0]["Pid"]);
        // K11 has R1 on a G route and R3 on an X route.
        Assert.Equal(new[] { "G", "X" }, Ids(Level("SelectTreeLxXzqh", 4, new { Xzqh3 = n.K11 })));
        var route = Assert.Single(Level("SelectTreeLxXzqh", 5, new { Xzqh3 = n.K11, Xzdj = "G" }));
        // Name is Lxbm, a space and Lxmc; Lc 10 counts only GA's section inside K11.
        Assert.Equal((n.GA, "G9 测试路", 10m), ((string)route["Id"], (string)route["Name"], (decimal)route["Lc"]));
        var section = Assert.Single(Level("SelectTreeLxXzqh", 6, new { Xzqh3 = n.K11, Xzdj = "G", Wzlxbm = n.GA }, leaf: true));
        // Section name shows start and end stake with three decimals.
        Assert.Equal((n.R1, "G9 K0.000-K10.000"), ((string)section["Id"], (string)section["Name"]));
    }

    [Fact]
    public void Route_tree_by_admin_grade()
    {
        var n = net.Value;
        var l1 = Level("SelectTreeLxXzdj", 1, new { });
        // G has one route with 10+6 = 16; X has two routes with 4+3 = 7.
        Assert.Equal(new[] { "G:国道:1:16", "X:县道:2:7" }, l1.Select(x => $"{x["Id"]}:{x["Name"]}:{x["Sl"]}:{(decimal)x["Lc"]:0}").ToArray());
        Assert.Equal(Sorted(n.XB, n.XC), Ids(Level("SelectTreeLxXzdj", 2, new { Xzdj = "X" })));
        Assert.Equal(new[] { n.R3 }, Ids(Level("SelectTreeLxXzdj", 3, new { Xzdj = "X", bmmc = n.XB }, leaf: true)));
    }

    [Fact]
    public void Route_tree_by_technical_grade()
    {
        var n = net.Value;
        Assert.Equal(new[] { "10", "21", "23", "24" }, Ids(Level("SelectTreeLxJsdj", 1, new { })));
        Assert.Equal(new[] { "G" }, Ids(Level("SelectTreeLxJsdj", 2, new { Jsdj = "21" })));
        var route = Assert.Single(Level("SelectTreeLxJsdj", 3, new { Jsdj = "21", xzdj = "G" }));
        // Under technical grade 21 only R2 belongs to GA, so its length is 6.
        Assert.Equal((n.GA, 6m), ((string)route["Id"], (decimal)route["Lc"]));
        Assert.Equal(new[] { n.R2 }, Ids(Level("SelectTreeLxJsdj", 4, new { Jsdj = "21", xzdj = "G", bmmc = n.GA }, leaf: true)));
    }

    [Fact]
    public void Route_tree_by_surface_starts_at_pavement_class()
    {
        var n = net.Value;
        // Level 1 lists three fixed pavement classes, whatever the data holds.
        Assert.Equal(new[] { "1:有铺装", "2:简易铺装", "3:未铺装" }, Level("SelectTreeLxLmlx", 1, new { }).Select(x => $"{x["Id"]}:{x["Name"]}").ToArray());
        Assert.Equal(new[] { "11" }, Ids(Level("SelectTreeLxLmlx", 2, new { pzlx = "1" })));
        Assert.Equal(new[] { "G" }, Ids(Level("SelectTreeLxLmlx", 3, new { Lmlx = "11" })));
        // Both GA sections share Lmlx 11, so 10 + 6 = 16.
        Assert.Equal(16m, (decimal)Assert.Single(Level("SelectTreeLxLmlx", 4, new { Lmlx = "11", xzdj = "G" }))["Lc"]);
        Assert.Equal(Sorted(n.R1, n.R2), Ids(Level("SelectTreeLxLmlx", 5, new { Lmlx = "11", xzdj = "G", bmmc = n.GA }, leaf: true)));
    }

    [Fact]
    public void Route_tree_by_managing_unit_walks_five_unit_levels()
    {
        var n = net.Value;
        Assert.Equal(new[] { n.U1 }, Ids(Level("SelectTreeLxGydw", 1, new { })));
        Assert.Equal(new[] { n.U2 }, Ids(Level("SelectTreeLxGydw", 2, new { Gydw1 = n.U1 })));
        Assert.Equal(new[] { n.U3 }, Ids(Level("SelectTreeLxGydw", 3, new { Gydw2 = n.U2 })));
        Assert.Equal(new[] { n.U4a, n.U4b }, Ids(Level("SelectTreeLxGydw", 4, new { Gydw3 = n.U3 })));
        // Only U5b sits under U4b, and it manages only X routes.
        Assert.Equal(new[] { n.U5b }, Ids(Level("SelectTreeLxGydw", 5, new { Gydw4 = n.U4b })));
        Assert.Equal(new[] { "X" }, Ids(Level("SelectTreeLxGydw", 6, new { Gydw5 = n.U5b })));
        Assert.Equal(Sorted(n.XB, n.XC), Ids(Level("SelectTreeLxGydw", 7, new { Gydw5 = n.U5b, Xzdj = "X" })));
        Assert.Equal(new[] { n.R4 }, Ids(Level("SelectTreeLxGydw", 8, new { Gydw5 = n.U5b, Xzdj = "X", Bmmc = n.XC }, leaf: true)));
    }

    [Fact]
    public void Unit_tree_stops_at_level_four()
    {
        var n = net.Value;
        Assert.Equal(new[] { n.U1 }, Ids(Level("SelectTreeGydw", 1, new { })));
        Assert.Equal(new[] { n.U2 }, Ids(Level("SelectTreeGydw", 2, new { Gydw1 = n.U1 })));
        Assert.Equal(new[] { n.U3 }, Ids(Level("SelectTreeGydw", 3, new { Gydw2 = n.U2 })));
        // The unit tree ends at level 4, so those nodes are leaves here, while the route tree goes
        // on to level 5.
        Assert.Equal(new[] { n.U4a, n.U4b }, Ids(Level("SelectTreeGydw", 4, new { Gydw3 = n.U3 }, leaf: true)));
    }

    [Fact]
    public void Facility_tree_by_division_ends_with_the_facilities_of_a_kind()
    {
        var n = net.Value;
        // Sl counts the four arranged facilities.
        Assert.Equal(4, (int)Assert.Single(Level("SelectTreeSsXzqh", 1, new { }))["Sl"]);
        Assert.Equal(new[] { n.C1, n.C2 }, Ids(Level("SelectTreeSsXzqh", 2, new { Xzqh1 = n.P })));
        Assert.Equal(new[] { n.K11, n.K12 }, Ids(Level("SelectTreeSsXzqh", 3, new { Xzqh2 = n.C1 })));
        Assert.Equal(new[] { "G", "X" }, Ids(Level("SelectTreeSsXzqh", 4, new { Xzqh3 = n.K11 })));
        Assert.Equal(new[] { n.GA }, Ids(Level("SelectTreeSsXzqh", 5, new { Xzqh3 = n.K11, Xzdj = "G" })));
        // Within K11 on GA there is only the bridge; the culvert is in K12.
        Assert.Equal(new[] { "QL:桥梁" }, Level("SelectTreeSsXzqh", 6, new { Xzqh3 = n.K11, Xzdj = "G", Bmmc = n.GA }).Select(x => $"{x["Id"]}:{x["Name"]}").ToArray());
        var bridge = Assert.Single(Level("SelectTreeSsXzqh", 7, new { Xzqh3 = n.K11, Xzdj = "G", Bmmc = n.GA, Ssbs = "QL" }, leaf: true));
        Assert.Equal((n.Ql, "设施" + n.Ql), ((string)bridge["Id"], (string)bridge["Name"]));
    }

    [Fact]
    public void Facility_tree_by_admin_grade()
    {
        var n = net.Value;
        Assert.Equal(new[] { "G", "X" }, Ids(Level("SelectTreeSsXzdj", 1, new { })));
        // X routes carry the ferry and the tunnel, listed as DK then SD.
        Assert.Equal(new[] { "DK", "SD" }, Ids(Level("SelectTreeSsXzdj", 2, new { Xzdj = "X" })));
        Assert.Equal(new[] { n.XB }, Ids(Level("SelectTreeSsXzdj", 3, new { Xzdj = "X", Ssbs = "SD" })));
        Assert.Equal(new[] { n.Sd }, Ids(Level("SelectTreeSsXzdj", 4, new { Xzdj = "X", Ssbs = "SD", Bmmc = n.XB }, leaf: true)));
    }

    [Fact]
    public void Facility_tree_by_managing_unit()
    {
        var n = net.Value;
        Assert.Equal(new[] { n.U1 }, Ids(Level("SelectTreeSsGydw", 1, new { })));
        Assert.Equal(new[] { n.U2 }, Ids(Level("SelectTreeSsGydw", 2, new { Gydw1 = n.U1 })));
        Assert.Equal(new[] { n.U3 }, Ids(Level("SelectTreeSsGydw", 3, new { Gydw2 = n.U2 })));
        Assert.Equal(new[] { n.U4a, n.U4b }, Ids(Level("SelectTreeSsGydw", 4, new { Gydw3 = n.U3 })));
        Assert.Equal(new[] { n.U5a }, Ids(Level("SelectTreeSsGydw", 5, new { Gydw4 = n.U4a })));
        Assert.Equal(new[] { "G" }, Ids(Level("SelectTreeSsGydw", 6, new { Gydw5 = n.U5a })));
        Assert.Equal(new[] { n.GA }, Ids(Level("SelectTreeSsGydw", 7, new { Gydw5 = n.U5a, Xzdj = "G" })));
        // U5a manages both the culvert and the bridge on GA.
        Assert.Equal(new[] { "HD", "QL" }, Ids(Level("SelectTreeSsGydw", 8, new { Gydw5 = n.U5a, Xzdj = "G", Bmmc = n.GA })));
        Assert.Equal(new[] { n.Hd }, Ids(Level("SelectTreeSsGydw", 9, new { Gydw5 = n.U5a, Xzdj = "G", Bmmc = n.GA, Ssbs = "HD" }, leaf: true)));
    }

    [Fact]
    public void Facility_tree_by_class()
    {
        var n = net.Value;
        Assert.Equal(new[] { "DK", "HD", "QL", "SD" }, Ids(Level("SelectTreeSsSsfl", 1, new { })));
        Assert.Equal(new[] { "X" }, Ids(Level("SelectTreeSsSsfl", 2, new { Ssbs = "DK" })));
        Assert.Equal(new[] { n.XC }, Ids(Level("SelectTreeSsSsfl", 3, new { Ssbs = "DK", Xzdj = "X" })));
        Assert.Equal(new[] { n.Dk }, Ids(Level("SelectTreeSsSsfl", 4, new { Ssbs = "DK", Xzdj = "X", Bmmc = n.XC }, leaf: true)));
    }

    [Fact]
    public void Trees_keep_to_dqbh_and_answer_missing_keys_as_the_controller_says()
    {
        var n = net.Value;
        var q = Query(new { Xzqh1 = n.P }, dqbh: false);
        q["NodeJb"] = 2;
        q["dqbh"] = n.C2;
        // dqbh C2 narrows level 2 to that city, even though Xzqh1 names the whole province.
        Assert.Equal(new[] { n.C2 }, Ids((JArray)Api.Get("TreeView/SelectTreeLxXzqh", q)["data"]));
        q.Remove("dqbh");
        var r = Api.Get("TreeView/SelectTreeLxXzqh", q);
        Assert.Equal(1, (int)r["code"]);
        // Without dqbh the call still succeeds, but with no nodes.
        Assert.Empty((JArray)r["data"]);
        // A level past the last answers empty; Assert.All passes on an empty array.
        Assert.Empty(Level("SelectTreeSsSsfl", 5, new { }));
        var missing = Query(new { });
        missing["NodeJb"] = 2;
        // Level 2 without its Xzqh1 key fails with code -1.
        Assert.Equal((-1, "请求失败！"), ((int)Api.Get("TreeView/SelectTreeLxXzqh", missing)["code"], (string)Api.Get("TreeView/SelectTreeLxXzqh", missing)["info"]));
        Assert.Equal("令牌不能为空！", (string)Api.Get("TreeView/SelectTreeLxXzqh", new { theme = "3", dqbh = n.P, NodeJb = 1 })["info"]);
        // Success and Error are fixed replies that differ only in their code.
        Assert.Equal((1, "测试通过！"), ((int)Api.Get("TreeView/Success", null)["code"], (string)Api.Get("TreeView/Success", null)["info"]));
        Assert.Equal((-3, "测试通过！"), ((int)Api.Get("TreeView/Error", null)["code"], (string)Api.Get("TreeView/Error", null)["info"]));
    }

    [Fact]
    public void Division_list_for_tree_by_level()
    {
        var n = net.Value;
        // No dqbh here; jb and sjxzqh alone pick the rows.
        JArray List(object keys) => (JArray)Api.Get("TreeView/GetXZQHListForTreeByXzqhJb", Query(keys, dqbh: false))["data"];
        Assert.Contains(n.P, List(new { jb = "1" }).Select(x => (string)x["Xzqh"]));
        Assert.Contains(n.C2, List(new { jb = "2" }).Select(x => (string)x["Xzqh"]));
        Assert.Equal(new[] { n.K11, n.K12 }, List(new { jb = "3", sjxzqh = n.C1 }).Select(x => (string)x["Xzqh"]).ToArray());
        // Without jb nothing is returned, even with a parent code.
        Assert.Empty(List(new { sjxzqh = n.C1 }));
        // An empty jb with K11 as sjxzqh returns the county itself, along with the name of its
        // parent city.
        var county = Assert.Single(List(new { jb = "", sjxzqh = n.K11 }));
        Assert.Equal((n.K11, "区划" + n.C1), ((string)county["Xzqh"], (string)county["Sjxzqhmc"]));
    }

    [Fact]
    public void Asset_lists_return_the_arranged_rows()
    {
        var n = net.Value;
        string[] Guids(string action, object keys = null) => ((JArray)Api.Get("TreeView/" + action, Query(keys ?? new { }, dqbh: false))["data"]).Select(x => (string)x["Guid"]).ToArray();
        // The arranged sections must be among all rows, which may include others.
        Assert.Superset(new HashSet<string> { n.R1, n.R2, n.R3, n.R4 }, Guids("GetSelectAllld").ToHashSet());
        Assert.Contains(n.Ql, Guids("GetSelectQl"));
        Assert.Contains(n.Hd, Guids("GetSelectHd"));
        Assert.Contains(n.Sd, Guids("GetSelectSd"));
        Assert.Contains(n.Dk, Guids("GetSelectDk"));
        Assert.Equal(new[] { n.Town }, Guids("GetSelectXzByGuid", new { guid = n.Town }));
        Assert.Equal(new[] { n.Town }, Guids("GetSelectXzByXzdm", new { xzdm = n.Xzdm }));
    }

    [Fact]
    public void Code_table_lists_return_their_rows()
    {
        var n = net.Value;
        foreach (var (action, table) in new[] { ("GetSelectAllXzcssdx", "D_C_XZCSSDX"), ("GetSelectAllXzbsytglyy", "D_C_XZBSYTGLYY"), ("GetSelectAllTdxz", "D_C_TDXZ"),
            ("GetSelectAllXztdwz", "D_C_XZTDWZ"), ("GetSelectAllTdfx", "D_C_TDFX"), ("GetSelectAllTjdw", "D_C_TJDW") })
        {
            // Code column is the table name without "D_C_", and the name column adds "mc"; the
            // province tag serves as a unique code value.
            Api.Scalar("insert into " + table + " (" + table.Substring(4) + ", " + table.Substring(4) + "mc) values (@P, '测试')", new { n.P });
            var rows = (JArray)Api.Get("TreeView/" + action, Query(new { }, dqbh: false))["data"];
            // The JSON property capitalizes the first letter and lowercases the rest, so D_C_TDXZ
            // is read as Tdxz.
            Assert.Contains(rows, x => (string)x[char.ToUpper(table[4]) + table.Substring(5).ToLower()] == n.P);
        }
        // Relies on a G row named 国道 already present in the grade table.
        Assert.Contains((JArray)Api.Get("TreeView/GetSelectAllLxxzdj", Query(new { }, dqbh: false))["data"], x => (string)x["Lxxzdj"] == "G" && (string)x["Lxxzdjmc"] == "国道");
        // Jb comes back as the string "3" for the arranged county.
        Assert.Contains((JArray)Api.Get("TreeView/GetSelectXzqh", Query(new { }, dqbh: false))["data"], x => (string)x["Xzqh"] == n.K21 && (string)x["Jb"] == "3");
    }
}
