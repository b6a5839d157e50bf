/*
 * Checks the bridge and road-section statistics, the reporting-unit tables, the tree item lists,
 * the item save actions and the Gateway endpoints against a road network inserted once with SQL.
 * Data adds the shared token and, unless scope is false, the province code as Dqbh, then requires
 * code 1 before returning the data part. Rows flattens results into key:column=value strings and
 * prints numbers with "0.##", so 10.00 reads as 10 and expected values can be written as text.
 * Some tests also add rows of their own under fresh prefixes or GUIDs, keeping them out of the
 * shared network's figures.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>
/// A road network of its own (province P, city C, counties K1, K2; managing units G1, G2; reporting units T > T2 > T3a, T3b):
/// sections R1 G/expressway/asphalt K1 G1 T3a 10 km, R2 S/grade 1/cement K1 G2 T3a 6 km, R3 X/grade 3/sand-gravel K2 G2 T3b 4 km
/// (all 2024), R4 C/sub-standard/brick K2 G1 T2 2 km (2023); bridges B1 G permanent class 1 extra-large K1 G1 T3a,
/// B2 G semi-permanent class 4 large K1 G2 T3a, B3 X temporary class 5 small K2 G2 T3b. Figures are checked against these by hand.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// Every code is built from the random prefix, and P is the province code that scopes the
    /// summaries.
    /// </summary>
    private sealed class Net { public string P, K1, K2, G1, G2, T, T2, T3a, T3b, Token; }

    /// <summary>
    /// The factory runs once, on first use of net.Value, and every test reads the same rows and
    /// token.
    /// </summary>
    private static readonly Lazy<Net> net = new Lazy<Net>(() =>
    {
        string p = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var n = new Net { P = p, K1 = p + "k1", K2 = p + "k2", G1 = p + "g1", G2 = p + "g2", T = p + "t", T2 = p + "t2", T3a = p + "t3a", T3b = p + "t3b" };
        // Province (level 1), city (level 2) and the two counties (level 3) point to their parents
        // through Sjxzqh, so a summary scoped to the province reaches both counties.
        foreach (var (x, jb, up) in new[] { (p, 1, (string)null), (p + "c", 2, p), (n.K1, 3, p + "c"), (n.K2, 3, p + "c") })
            Api.Scalar("insert into D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh) values (@x, concat('区划', @x), @jb, @up)", new { x, jb, up });
        // These inserts give values in column order without a column list, so they depend on the
        // table's column count and order.
        foreach (var g in new[] { n.G1, n.G2 }) Api.Scalar("insert into D_C_GYDW values (@g, concat('单位', @g), 5, null)", new { g });
        // The reporting units chain T > T2 > T3a and T3b through the parent column, and the rank
        // tests sum along that chain.
        foreach (var (t, jb, up) in new[] { (n.T, 1, (string)null), (n.T2, 2, n.T), (n.T3a, 3, n.T2), (n.T3b, 3, n.T2) })
            Api.Scalar("insert into D_C_TJDW values (@t, concat('统计', @t), @jb, @up)", new { t, jb, up });
        // Each tuple gives grade, technical grade, surface, county, managing unit, reporting unit,
        // length in km and year. The route code is grade+prefix, and each section runs from 0 to
        // its length, so Lc equals Zdzh.
        foreach (var (xzdj, jsdj, lmlx, xzqh, gydw, tjdw, lc, nd) in new[] { ("G", "10", "11", n.K1, n.G1, n.T3a, 10, 2024),
            ("S", "21", "12", n.K1, n.G2, n.T3a, 6, 2024), ("X", "23", "31", n.K2, n.G2, n.T3b, 4, 2024), ("C", "30", "34", n.K2, n.G1, n.T2, 2, 2023) })
            Api.Scalar("insert into T_Road (Guid, Lxbm, Wzlxbm, Xzdj, Jsdj, Lmlx, Xzqh, Gydw, Tjdw, Qdzh, Zdzh, Lc, Nd) values (uuid(), @lxbm, @lxbm, @xzdj, @jsdj, @lmlx, @xzqh, @gydw, @tjdw, 0, @lc, @lc, @nd)",
                new { lxbm = xzdj + p, xzdj, jsdj, lmlx, xzqh, gydw, tjdw, lc, nd });
        // Each tuple gives grade, service life, evaluation grade, span class, county, managing
        // unit and reporting unit. All three bridges share the code p, and each bridge gets its
        // own GUID for the evaluation row.
        foreach (var (xzdj, synx, pddj, kjfl, xzqh, gydw, tjdw) in new[] { ("G", "1", "1", "1", n.K1, n.G1, n.T3a), ("G", "2", "4", "2", n.K1, n.G2, n.T3a), ("X", "3", "5", "4", n.K2, n.G2, n.T3b) })
        {
            string guid = Guid.NewGuid().ToString();
            Api.Scalar("insert into T_Bridge (Guid, Qlbm, Xzdj, Synx, Kjfl, Xzqh, Gydw, Tjdw) values (@guid, @p, @xzdj, @synx, @kjfl, @xzqh, @gydw, @tjdw)",
                new { guid, p, xzdj, synx, kjfl, xzqh, gydw, tjdw });
            Api.Scalar("insert into T_BridgeEvaluate values (@guid, @pddj)", new { guid, pddj });
        }
        n.Token = Api.NewSession().token;
        return n;
    });

    private static JToken Data(string action, object keys = null, bool scope = true)
    {
        var q = keys == null ? new JObject() : JObject.FromObject(keys);
        q["token"] = net.Value.Token;
        // ??= keeps a Dqbh the caller supplied, so a test can scope to another region or reporting
        // unit.
        if (scope) q["Dqbh"] ??= net.Value.P;
        var r = Api.Get(action, q);
        // Putting the whole reply in the message shows the service's info text when a call fails.
        Assert.True((int)r["code"] == 1, r.ToString());
        return r["data"];
    }

    /// <summary>The rows as "key:column=value" pairs for the named columns, in order.</summary>
    private static string[] Rows(JToken rows, string key, params string[] columns) =>
        rows.Select(r => (string)r[key] + ":" + string.Join(",", columns.Select(c => c + "=" + decimal.Parse((string)r[c]).ToString("0.##")))).ToArray();

    [Fact]
    public void Bridge_summary_counts_each_class_and_its_share_of_the_total()
    {
        // Trace against the bridges: total 3, national 2, county 1. There is one permanent, one
        // semi-permanent and one temporary bridge. Grades 4 and 5 make 2 dangerous bridges, and
        // the size classes are 1 extra-large, 1 large, 0 medium and 1 small.
        var row = Assert.Single(Data("QL/GetQlSumList"));
        Assert.Equal(new[] { 3, 2, 0, 1, 1, 1, 1, 2, 1, 0, 0, 1, 1, 1, 1, 0, 1 },
            new[] { "zjz", "gdz", "sdz", "xdz", "yjz", "byjz", "lsz", "wqz", "ylz", "elz", "slz", "silz", "wlz", "tdz", "dqz", "zqz", "xqz" }.Select(c => (int)row[c]));
        // The shares are fractions of the 3 bridges: 2/3 = 66.67% and 1/3 = 33.33%.
        Assert.Equal("66.67%", (string)row["gdzzb"]);
        Assert.Equal("66.67%", (string)row["wqzzb"]);
        Assert.Equal("33.33%", (string)row["xqzzb"]);
        Assert.StartsWith("0", (string)row["sdzzb"]);
    }

    [Fact]
    public void Bridge_reports_group_by_managing_unit_division_and_reporting_unit()
    {
        var n = net.Value;
        // G1 has only B1. G2 has B2 and B3, both dangerous. K1 holds the two national bridges, one
        // of them extra-large.
        Assert.Equal(new[] { n.G1 + ":zjz=1,wqz=0,gdz=1", n.G2 + ":zjz=2,wqz=2,gdz=1" }, Rows(Data("QL/GetQlSumListGYDW"), "Gydw", "zjz", "wqz", "gdz"));
        Assert.Equal(new[] { n.K1 + ":zjz=2,gdz=2,tdz=1", n.K2 + ":zjz=1,gdz=0,tdz=0" }, Rows(Data("QL/GetQlSumListXZQH"), "Xzqh", "zjz", "gdz", "tdz"));
        // Only the two lowest reporting units carry bridges, so T and T2 get no rows.
        Assert.Equal(new[] { n.T3a + ":zjz=2", n.T3b + ":zjz=1" }, Rows(Data("QL/GetQl_TJDW_SumList"), "Tjdw", "zjz"));
        Assert.Equal(new[] { n.K1 + ":zjz=2", n.K2 + ":zjz=1" }, Rows(Data("QL/GetQl_XZQH_SumList"), "Xzqh", "zjz"));
        // The region name comes from concat('区划', code) in the setup insert.
        Assert.Equal("区划" + n.K1, (string)Data("QL/GetQl_XZQH_SumList")[0]["Xzqhmc"]);
    }

    [Fact]
    public void Section_summary_sums_mileage_by_grade_and_surface_with_shares_and_year()
    {
        // Total 22 = 10 + 6 + 4 + 2, and every grade, technical-grade and surface column takes one
        // section's length. The missing "none" key yields an empty key, which is why the expected
        // row starts with ":".
        var row = Assert.Single(Data("Ld/GetLDSumList"));
        Assert.Equal(new[] { ":Ldzlc=22,Gdlc=10,Sdlc=6,Xdlc=4,Cdlc=2,Gslc=10,Yijilc=6,Sanjilc=4,Dwailc=2,Lqinglc=10,Shnilc=6,Shshilc=4,Zhpulc=2,Wlumianlc=0" },
            Rows(new JArray(row), "none", "Ldzlc", "Gdlc", "Sdlc", "Xdlc", "Cdlc", "Gslc", "Yijilc", "Sanjilc", "Dwailc", "Lqinglc", "Shnilc", "Shshilc", "Zhpulc", "Wlumianlc"));
        // The shares divide by 22: 10/22 = 45.45% and 2/22 = 9.09%.
        Assert.Equal("45.45%", (string)row["Gdlczb"]);
        Assert.Equal("9.09%", (string)row["Zhpulczb"]);
        // Limiting to 2024 drops the 2 km 2023 section: 22 - 2 = 20.
        Assert.Equal(20m, (decimal)Data("Ld/GetLDSumList", new { Nd = 2024 })[0]["Ldzlc"]);
    }

    [Fact]
    public void Section_shares_stay_empty_for_a_zero_total_and_an_empty_range_answers_no_rows()
    {
        // A separate region whose only section has length 0 makes the total zero. The share
        // columns must then come back null rather than as a division result.
        string q = "z" + Guid.NewGuid().ToString("N").Substring(0, 8);
        foreach (var (x, jb, up) in new[] { (q, 1, (string)null), (q + "c", 2, q), (q + "k", 3, q + "c") })
            Api.Scalar("insert into D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh) values (@x, @x, @jb, @up)", new { x, jb, up });
        Api.Scalar("insert into T_Road (Guid, Lxbm, Wzlxbm, Xzdj, Xzqh, Tjdw, Qdzh, Zdzh, Lc, Nd) values (uuid(), @q, @q, 'G', @k, @q, 0, 0, 0, 2024)", new { q, k = q + "k" });
        Assert.Equal(JTokenType.Null, Data("Ld/GetLDSumList", new { Dqbh = q }).Single()["Gdlczb"].Type);
        Assert.Equal(JTokenType.Null, Data("Ld/GetLd_TJDW_SumList", new { Dqbh = q }).Single()["zb"].Type);
        // No section of the network is dated 2022, so the list is empty rather than holding zero
        // rows.
        Assert.Empty(Data("Ld/GetLd_TJDW_SumList", new { Nd = 2022 }));
    }

    [Fact]
    public void Section_reports_group_by_managing_unit_division_and_reporting_unit()
    {
        var n = net.Value;
        // G1 has R1 and R4, giving 10 + 2 = 12 with 10 national. G2 has R2 and R3, giving 6 + 4 =
        // 10. K1 has 10 + 6 = 16 including the 6 km cement section, and K2 has 4 + 2 = 6.
        Assert.Equal(new[] { n.G1 + ":Ldzlc=12,Gdlc=10", n.G2 + ":Ldzlc=10,Gdlc=0" }, Rows(Data("Ld/GetLDSumListGYDW"), "Gydw", "Ldzlc", "Gdlc"));
        Assert.Equal(new[] { n.K1 + ":Ldzlc=16,Shnilc=6", n.K2 + ":Ldzlc=6,Shnilc=0" }, Rows(Data("Ld/GetLDSumListXZQH"), "Xzqh", "Ldzlc", "Shnilc"));
        Assert.Equal(new[] { n.K1 + ":ldlc=16", n.K2 + ":ldlc=6" }, Rows(Data("Ld/GetLD_XZQH_SumList"), "Xzqh", "ldlc"));
        var tjdw = Data("Ld/GetLd_TJDW_SumList");
        // T2 holds only R4's 2 km directly. The shares are 2/22 = 9.09%, 16/22 = 72.73% and 4/22 =
        // 18.18%.
        Assert.Equal(new[] { n.T2 + ":ldlc=2", n.T3a + ":ldlc=16", n.T3b + ":ldlc=4" }, Rows(tjdw, "Tjdw", "ldlc"));
        Assert.Equal(new[] { "9.09%", "72.73%", "18.18%" }, tjdw.Select(r => (string)r["zb"]));
    }

    /// <summary>
    /// Rows are year/group=km in the order returned. The surface figures group by the first digit
    /// of Lmlx: 11 and 12 give 1 with 10 + 6 = 16, and 31 gives 3 with 4.
    /// </summary>
    [Theory]
    [InlineData("GetYearGLJSDJLCTotalList", "Jsdj", "2023/30=2 2024/10=10 2024/21=6 2024/23=4")]
    [InlineData("GetYearGLPZLXLCTotalList", "Pzlx", "2023/3=2 2024/1=16 2024/3=4")]
    [InlineData("GetYearGLXZDJLCTotalList", "Xzdj", "2023/C=2 2024/G=10 2024/S=6 2024/X=4")]
    public void Yearly_totals_sum_mileage_per_year_and_grade(string action, string grade, string expected)
    {
        var rows = Data("Ld/" + action).Select(r => (string)r["Nd"] + "/" + (string)r[grade] + "=" + decimal.Parse((string)r["Lc"]).ToString("0.##"));
        Assert.Equal(expected, string.Join(" ", rows));
    }

    [Fact]
    public void Section_detail_filters_on_given_columns_and_trunk_query_keeps_ordinary_national_and_provincial_roads()
    {
        // In K2, only R3 is from 2024, because R4 is from 2023. Without filters all four sections
        // come back, and of those only the S section is returned by the second query.
        Assert.Equal(new[] { "X" + net.Value.P }, Data("Ld/GetSelect_T_V_ALLLD_BY_LDMXCX", new { Xzqh = net.Value.K2, Nd = 2024 }).Select(r => (string)r["Lxbm"]));
        Assert.Equal(4, Data("Ld/GetSelect_T_V_ALLLD_BY_LDMXCX").Count());
        Assert.Equal(new[] { "S" + net.Value.P }, Data("Ld/GetSelectPtgx").Select(r => (string)r["Lxbm"]));
    }

    [Fact]
    public void Reporting_unit_table_sums_each_unit_with_its_lower_units()
    {
        var n = net.Value;
        // Rank1 sums everything below T: 22 km, 10 of them expressway.
        Assert.Equal(new[] { n.T + ":Ldzlc=22,Gslc=10" }, Rows(Data("L_C_TJDW/GetSelectTjdwRank1", new { Dqbh = n.T }), "Tjdw", "Ldzlc", "Gslc"));
        // T2's figure includes its own 2 km plus both lower units, 2 + 16 + 4 = 22. With Nd 2023
        // only R4 remains, so the lower units show 0.
        Assert.Equal(new[] { n.T2 + ":Ldzlc=22", n.T3a + ":Ldzlc=16", n.T3b + ":Ldzlc=4" }, Rows(Data("L_C_TJDW/GetSelectTjdwRank2_3", new { Dqbh = n.T }), "Tjdw", "Ldzlc"));
        Assert.Equal(new[] { n.T2 + ":Ldzlc=2", n.T3a + ":Ldzlc=0", n.T3b + ":Ldzlc=0" }, Rows(Data("L_C_TJDW/GetSelectTjdwRank2_3", new { Dqbh = n.T, Nd = 2023 }), "Tjdw", "Ldzlc"));
        Assert.Equal("统计" + n.T2, (string)Data("L_C_TJDW/GetSelectTJDWByDqbh", new { Dqbh = n.T2 })["Tjdwmc"]);
    }

    /// <summary>
    /// Each tree table takes a positional row (id, pid, name, 1). The new row must come back with
    /// pid "root", and scope is off, so no Dqbh is sent.
    /// </summary>
    [Theory]
    [InlineData("L_C_SHX_GS/GetSelectAllShxGs", "D_C_SHX_GS")]
    [InlineData("L_C_SHX_JJ/GetSelectAllShxJj", "D_C_SHX_JJ")]
    [InlineData("L_C_SHX_LH/GetSelectAllShxLh", "D_C_SHX_LH")]
    [InlineData("L_C_SHX_NCGL/GetSelectAllShxNCGL", "D_C_SHX_NCGL")]
    [InlineData("L_C_SHX_PT/GetSelectAllShxPt", "D_C_SHX_PT")]
    [InlineData("L_C_SHX_PTGX/GetSelectAllShxPtgx", "D_C_SHX_PTGX")]
    [InlineData("L_C_SHX_Ptgsgxglfwssmx/GetPtgsgxglfwssmxSHEXSelectAll", "D_C_SHX_Ptgsgxglfwssmx")]
    [InlineData("L_C_SHX_ZG/GetSelectAllShxZg", "D_C_SHX_ZG")]
    public void Tree_item_lists_return_their_table_rows(string action, string table)
    {
        string id = Guid.NewGuid().ToString();
        Api.Scalar("insert into " + table + " values (@id, 'root', concat('项', @id), 1)", new { id });
        var item = Data(action, scope: false).Single(r => (string)r["id"] == id);
        Assert.Equal("root", (string)item["pid"]);
    }

    [Fact]
    public void Bridges_and_tunnels_are_saved_from_strEntity_and_listed()
    {
        string code = Guid.NewGuid().ToString("N");
        // The entity travels as a JSON string in the strEntity form field. The saved row is then
        // paged back by its unique code.
        var saved = Api.Post("QL/SaveItemQl", new { token = net.Value.Token, strEntity = JsonConvert.SerializeObject(new { Qlbm = code, Qlmc = "新桥", Kjfl = "3" }) });
        Assert.Equal("操作成功。", (string)saved["info"]);
        var page = Data("QL/GetItemQl", new { Qlbm = code, rows = 5, page = 1 }, false);
        Assert.Equal(("3", 1), ((string)Assert.Single(page["rows"])["Kjfl"], (int)page["records"]));
        Api.Post("SD/SaveItemSD", new { token = net.Value.Token, strEntity = JsonConvert.SerializeObject(new { Sdbm = code, Sdmc = "新隧" }) });
        Assert.Equal("新隧", (string)Assert.Single(Data("SD/GetItemSD", new { Sdbm = code }, false)["rows"])["Sdmc"]);
        // An unknown token is refused with code -3 before the entity is read.
        Assert.Equal(-3, (int)Api.Post("QL/SaveItemQl", new { token = "none", strEntity = "{}" })["code"]);
    }

    [Theory]
    [InlineData("HD", "Hdbm", "Hdmc")]
    [InlineData("DK", "Dkbm", "Dkmc")]
    [InlineData("Road", "Wzlxbm", "Lxmc")]
    public void Culverts_ferries_and_sections_are_saved_paged_read_updated_and_removed(string controller, string codeColumn, string nameColumn)
    {
        string code = Guid.NewGuid().ToString("N");
        // Road has no Zxzh column in this body, so that key is removed for it. The save returns
        // the new row's Form_id.
        var body = new JObject { ["token"] = net.Value.Token, [codeColumn] = code, [nameColumn] = "一", ["Lxbm"] = "Y1", ["Zxzh"] = 1.5 };
        if (controller == "Road") body.Remove("Zxzh");
        string id = (string)Api.Post(controller + "/SaveForm", body)["data"]["Form_id"];
        Assert.Equal("一", (string)Data(controller + "/GetListJson", new JObject { [codeColumn] = code }, false).Single()[nameColumn]);
        // The paged list is only checked for the culvert and ferry controllers, with the filter
        // passed as a queryJson string.
        if (controller != "Road")
        {
            var page = Api.Ajax(HttpMethod.Get, controller + "/GetPageListJson", new { queryJson = "{\"" + codeColumn + "\":\"" + code + "\"}", rows = 10, page = 1 })["data"];
            Assert.Equal(1, (int)page["records"]);
            Assert.Equal(id, (string)page["rows"][0]["Form_id"]);
        }
        // An update that sends only Form_id and the name must leave the code and Lxbm as saved,
        // which the read-back checks.
        Api.Post(controller + "/SaveForm", new JObject { ["token"] = net.Value.Token, ["Form_id"] = id, [nameColumn] = "二" });
        var read = Api.Ajax(HttpMethod.Get, controller + "/GetFormJson", new { keyValue = id })["data"];
        Assert.Equal(new[] { code, "二", "Y1" }, new[] { (string)read[codeColumn], (string)read[nameColumn], (string)read["Lxbm"] });
        Assert.Equal("删除成功。", (string)Api.Ajax(HttpMethod.Post, controller + "/RemoveForm", new { keyValue = id })["info"]);
        // After removal, GetFormJson answers null data rather than an error.
        Assert.Equal(JTokenType.Null, Api.Ajax(HttpMethod.Get, controller + "/GetFormJson", new { keyValue = id })["data"].Type);
        // Saving the same body twice without Form_id inserts two new rows with the same code. The
        // deleted first row is gone, so exactly 2 remain.
        Api.Post(controller + "/SaveForm", body); Api.Post(controller + "/SaveForm", body);
        Assert.Equal(2, Data(controller + "/GetListJson", new JObject { [codeColumn] = code }, false).Count());
    }

    [Fact]
    public void Gateway_unit_and_region_statistics_answer_without_a_token_and_without_shares()
    {
        var n = net.Value;
        // Dqbh is passed directly with no token, and these replies carry no share columns at all,
        // so the indexer returns null.
        var q = new { Dqbh = n.P };
        var ql = Assert.Single(Api.Get("Gateway/GetQlSumList", q)["data"]);
        Assert.Equal(3, (int)ql["zjz"]);
        Assert.Null(ql["gdzzb"]);
        Assert.Equal(new[] { n.T3a + ":zjz=2", n.T3b + ":zjz=1" }, Rows(Api.Get("Gateway/GetQl_TJDW_SumList", q)["data"], "Tjdw", "zjz"));
        Assert.Equal(new[] { n.K1 + ":zjz=2", n.K2 + ":zjz=1" }, Rows(Api.Get("Gateway/GetQl_XZQH_SumList", q)["data"], "Xzqh", "zjz"));
        var ld = Api.Get("Gateway/GetLd_TJDW_SumList", q)["data"];
        Assert.Equal(new[] { n.T2 + ":ldlc=2", n.T3a + ":ldlc=16", n.T3b + ":ldlc=4" }, Rows(ld, "Tjdw", "ldlc"));
        Assert.Null(ld[0]["zb"]);
        Assert.Equal(new[] { n.K1 + ":ldlc=16", n.K2 + ":ldlc=6" }, Rows(Api.Get("Gateway/GetLD_XZQH_SumList", q)["data"], "Xzqh", "ldlc"));
    }

    [Fact]
    public void Gateway_charts_count_projects_processes_and_users()
    {
        // kind tags this test's rows. top is unfinished with the largest investment, one project
        // is finished today, and one is unfinished with investment 1. That gives 3 projects: 1
        // finished and 2 unfinished.
        string kind = "t" + Guid.NewGuid().ToString("N").Substring(0, 12), top = Guid.NewGuid().ToString();
        foreach (var (id, wcrq, jhtz) in new[] { (top, (DateTime?)null, 99999999999999.99m), (Guid.NewGuid().ToString(), DateTime.Today, 99999999999999.99m), (Guid.NewGuid().ToString(), null, 1m) })
            Api.Scalar("insert into ProjEntity (ProjId, ProjType, ProjName, Jhtz, Wcrq) values (@id, @kind, @kind, @jhtz, @wcrq)", new { id, kind, jhtz, wcrq });
        // One unfinished and one finished process instance guarantee at least one of each. The
        // total must equal their sum.
        foreach (int finished in new[] { 0, 1 }) Api.Scalar("insert into WFProcessInstanceEntity (ProcessId, KeyValue, IsFinish) values (uuid(), @kind, @finished)", new { kind, finished });
        string org = kind;
        Api.Scalar("insert into OrganizeEntity (OrganizeId, FullName) values (@org, @org)", new { org });
        // Two users are saved into the new organization, which the per-organization count expects.
        foreach (int i in new[] { 1, 2 }) UserTests.SaveUser("", UserTests.Unique("g"), org, "", "", "");
        try
        {
            var q = new { token = net.Value.Token };
            var chart = Api.Get("Gateway/GetProjectManageChart", q)["data"];
            var mine = Assert.Single(chart["dtsummary"], r => (string)r["ProjType"] == kind);
            Assert.Equal(new[] { 3, 1, 2 }, new[] { (int)mine["Xmsl"], (int)mine["Wgsl"], (int)mine["Wwgsl"] });
            Assert.Contains(chart["dtTop3"], r => (string)r["ProjId"] == top);
            Assert.InRange(chart["dtTop3"].Count(), 1, 3);
            // Every top-3 row is unfinished, so the finished project can appear in none of them.
            Assert.All(chart["dtTop3"], r => Assert.Equal(JTokenType.Null, r["Wcrq"].Type));
            var process = Assert.Single(Api.Get("Gateway/GetPreProcessNum", q)["data"]);
            Assert.True((int)process["Wjs"] >= 1 && (int)process["Yjs"] >= 1);
            Assert.Equal((int)process["Zs"], (int)process["Wjs"] + (int)process["Yjs"]);
            var users = Api.Get("Gateway/GetUserNum", q)["data"];
            Assert.True((int)users["dtlist"][0]["UserNum"] >= 2);
            Assert.Equal(2, (int)users["organizelist"].Single(r => (string)r["OrganizeId"] == org)["UserNum"]);
            Assert.Equal(-3, (int)Api.Get("Gateway/GetUserNum", new { token = "none" })["code"]);
        }
        finally { Api.Scalar("delete from ProjEntity where ProjType = @kind", new { kind }); }
    }

    [Fact]
    public void Statistics_refuse_an_unknown_token()
    {
        // Each statistics or list action answers code -3 for an unknown token instead of returning
        // data.
        foreach (var action in new[] { "QL/GetQlSumList", "Ld/GetLDSumList", "L_C_TJDW/GetSelectTjdwRank1", "HD/GetListJson" })
            Assert.Equal(-3, (int)Api.Get(action, new { token = "none" })["code"]);
    }
}
