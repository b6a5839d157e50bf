/*
 * Tests the map service's read, list, statistics, export and save actions against a small set of
 * assets that is inserted once and shared by every test. The lazily built Net keeps a random
 * prefix, a county code, two route codes, the second section's GUID, one GUID per asset type and a
 * session token. Q adds that token and theme "1" to each query, and Data returns the reply's data
 * part. The rows live in their own county, on their own route and grade, so counts and sums can be
 * checked exactly even though other data shares the tables.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>A network of its own in a new county K: one asset of each kind (two road sections, two toll stations), a grade-4 bridge, photos.</summary>
public class MapTests
{
    /// <summary>
    /// Each entry gives the type key the service takes, the table name without its T_ prefix, and
    /// the column stem. Rows use stem+"bm" and stem+"mc", so Sfz gives the columns Sfzbm and Sfzmc.
    /// </summary>
    private static readonly (string type, string table, string col)[] facilities = { ("pjdk", "Crossing", "Pjdk"), ("sfz", "TollStation", "Sfz"),
        ("jyz", "GasStation", "Jyz"), ("jdz", "IntermodulationStation", "Jdz"), ("yhgq", "ConservationCenter", "Yhgq"), ("fwq", "ServiceArea", "Fwq"),
        ("zd", "RoadRamp", "Zd"), ("cxjcz", "OverrunDetectionStation", "Cxjcz"), ("lmj", "DoorFrame", "Lmj"), ("bzbp", "Signage", "Bzbp") };

    /// <summary>
    /// The fields are filled from the prefix: K is prefix+"k", Lxbm is prefix+"G" and Wz is
    /// prefix+"GA". Ids holds only the first GUID inserted for each type.
    /// </summary>
    private sealed class Net { public string P, K, Lxbm, Wz, R2, Token; public Dictionary<string, string> Ids = new(); }

    /// <summary>
    /// The factory runs once, on first use of N, and Lazy keeps it to one run even when tests run
    /// in parallel. A test that changed these rows would shift the counts the other tests check.
    /// </summary>
    private static readonly Lazy<Net> net = new(() =>
    {
        // Eight hex digits of a new GUID keep codes unique between runs. For example, "t3fa9c0b1"
        // gives the county "t3fa9c0b1k".
        string p = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var n = new Net { P = p, K = p + "k", Lxbm = p + "G", Wz = p + "GA" };
        Api.Insert("D_C_XZQH", new { Xzqh = n.K, Xzqhmc = "区" + p, Jb = 3, Sjxzqh = "230100", Sjxzqhmc = "哈尔滨市" });
        Api.Insert("D_C_GYDW", new { Gydw = p + "u", Gydwmc = "单位" + p, Jb = 1 });
        // Add stamps each row with a new GUID and the county, then inserts it. The GUID is
        // recorded under its type only the first time, so the second toll station and the untyped
        // second section stay out of Ids.
        string Add(string type, string table, Row row)
        {
            string guid = Guid.NewGuid().ToString();
            row["Guid"] = guid; row["Xzqh"] = n.K;
            Api.Insert(table, row);
            if (type != null && !n.Ids.ContainsKey(type)) n.Ids[type] = guid;
            return guid;
        }
        // Road builds a section from chainage qd to zd with Lc = zd - qd. The sections 0–10 and
        // 10–16 therefore give one route 16 km over two rows.
        Row Road(decimal qd, decimal zd) => new() { ["Lxbm"] = n.Lxbm, ["Wzlxbm"] = n.Wz, ["Lxmc"] = "路" + p, ["Xzdj"] = p, ["Qdzh"] = qd, ["Zdzh"] = zd, ["Lc"] = zd - qd };
        // On builds a point asset at chainage 1.5. Its code is stem+prefix and its name is
        // stem+"名"+prefix, which the entity and export tests match on.
        Row On(string col) => new() { [col + "bm"] = col + p, [col + "mc"] = col + "名" + p, ["Zxzh"] = 1.5m, ["Lxbm"] = n.Lxbm, ["Wzlxbm"] = n.Wz, ["Xzdj"] = p };
        Add("gl", "T_Road", Road(0, 10));
        n.R2 = Add(null, "T_Road", Road(10, 16));
        // Bridges, culverts, tunnels and ferries come first, then every facility, then a second
        // toll station, so sfz has two rows in the county.
        foreach (var (type, table, col) in new[] { ("ql", "Bridge", "Ql"), ("hd", "Culvert", "Hd"), ("sd", "Tunnel", "Sd"), ("dk", "Ferry", "Dk") }.Concat(facilities).Append(("sfz", "TollStation", "Sfz")))
            Add(type, "T_" + table, On(col));
        // Town, village and natural village are linked by nested codes (01, 0101, 010101), and the
        // maintenance station belongs to the same town.
        Add("xz", "T_Town", new() { ["Xzdm"] = p + "01", ["Xzmc"] = "镇" + p });
        Add("jzc", "T_Village", new() { ["Jzcdm"] = p + "0101", ["Jzcmc"] = "村" + p, ["Xzdm"] = p + "01" });
        Add("zrc", "T_NaturalVillage", new() { ["Zrcdm"] = p + "010101", ["Zrcmc"] = "屯" + p, ["Jzcdm"] = p + "0101" });
        Add("xzyh", "T_TownMaintenance", new() { ["Yhzbm"] = p + "y", ["Yhzmc"] = "养护站" + p, ["Xzdm"] = p + "01" });
        // The bridge's grade-4 evaluation makes it the county's only dangerous bridge, which the
        // statistics count as Wqsl = 1.
        Api.Insert("T_BridgeEvaluate", new { Guid = n.Ids["ql"], Pddj = "4" });
        // The road gets photo 1 and the bridge gets photos 2 and 1, in that order, so the bridge
        // photos must come back sorted by Number.
        foreach (var (lx, number) in new[] { ("gl", 1), ("ql", 2), ("ql", 1) })
            Api.Insert("T_Photo", new { Id = Guid.NewGuid().ToString(), Lx = lx, Guid = n.Ids[lx], Number = number, Url = Photo(n.Ids[lx], number) });
        n.Token = Api.NewSession().token;
        return n;
    });

    private static Net N => net.Value;
    private static string Photo(string guid, int number) => "/upload/photo/" + guid + "-" + number + ".jpg";

    private static JObject Q(object keys) { var q = JObject.FromObject(keys); q["token"] = N.Token; q["theme"] = "1"; return q; }

    private static JToken Data(string action, object keys) => Api.Get("MapManager/" + action, Q(keys))["data"];

    [Fact]
    public void Code_area_and_department_lists_answer_from_their_tables()
    {
        // Every code row for dmbs 102 must carry Dmbs 102, and Distinct collapses them to one
        // value.
        Assert.Equal(new[] { "102" }, Data("GetMapCodeListJson", new { dmbs = 102 }).Select(c => (string)c["Dmbs"]).Distinct());
        Assert.Contains(Api.Get("MapManager/GetMapAreaListJson", null)["data"], a => (string)a["Xzqh"] == N.K);
        // The town is the only level-4 area under the county, so Single also proves nothing else
        // is listed there.
        var town = Assert.Single(Data("GetMapAreaListJsonJB4", new { xzqh = N.K }));
        Assert.Equal((N.P + "01", "4"), ((string)town["Xzqh"], (string)town["Jb"]));
        Assert.Contains("单位" + N.P, (string)Api.Get("MapManager/GetMapDeptListJson", null)["data"]);
    }

    [Fact]
    public void Single_assets_are_read_by_their_keys()
    {
        Assert.Equal(N.Lxbm, (string)Data("GetRoadJson", new { ldGuid = N.Ids["gl"] })["Lxbm"]);
        // Without ldGuid the road read answers a parameter error instead of data.
        Assert.Equal("参数错误！", (string)Api.Get("MapManager/GetRoadJson", Q(new { }))["info"]);
        // The other section on the same route, R2, is the only sibling of the first section.
        Assert.Equal(N.R2, (string)Assert.Single(Data("GetRoadBrotherJson", new { ldGuid = N.Ids["gl"] }))["Guid"]);
        // The route's mileage is the sum of both sections: 10 + 6 = 16.
        Assert.Equal(16m, (decimal)Api.Ajax(HttpMethod.Get, "MapManager/GetRoadNameJson", new { lxbm = N.Lxbm })["data"]["Lc"]);
        foreach (var (action, key, type) in new[] { ("GetXZJson", "xzGuid", "xz"), ("GetJZCJson", "jzcGuid", "jzc"), ("GetBridgeJson", "glqlGuid", "ql"),
            ("GetCulvertJson", "hdGuid", "hd"), ("GetFerryJson", "dkGuid", "dk"), ("GetTunnelJson", "glsdGuid", "sd") })
            Assert.Equal(N.Ids[type], (string)Data(action, new JObject { [key] = N.Ids[type] })["Guid"]);
        Assert.Contains(Api.Get("MapManager/GetDangerousBridgeJson", null)["data"], b => (string)b["Guid"] == N.Ids["ql"]);
    }

    [Fact]
    public void Every_asset_kind_is_listed_with_paging_totals()
    {
        // With one row per page, the total page count must equal the record count. A page larger
        // than all the records must then contain the asset inserted for that type.
        foreach (var (type, guid) in N.Ids)
        {
            var first = Data("GetListJson", new { type, rows = 1, page = 1 });
            int records = (int)first["records"];
            Assert.True(records >= 1 && (int)first["total"] == records && first["rows"].Count() == 1, type);
            Assert.Contains(Data("GetListJson", new { type, rows = records + 1000 })["rows"], r => (string)r["Guid"] == guid);
        }
    }

    [Fact]
    public void Facility_entities_are_read_by_guid()
    {
        foreach (var (type, _, col) in facilities)
            Assert.Equal(col + "名" + N.P, (string)Assert.Single(Data("GetEntity", new { type, guid = N.Ids[type] }))[col + "mc"]);
    }

    [Fact]
    public void Statistics_count_the_arranged_rows()
    {
        // Stat fails unless exactly one statistics row has the given value in the given column.
        JToken Stat(string type, string col, string value) => Assert.Single(Data("GetStatJson", new { type }), r => (string)r[col] == value);
        // Tunnels and natural villages are left out of this check. Road sections and toll stations
        // each have two rows in the county, and every other checked type has one.
        foreach (string type in N.Ids.Keys.Where(t => t != "sd" && t != "zrc"))
            Assert.Equal(type == "gl" || type == "sfz" ? 2 : 1, (int)Stat(type, "Xzqh", N.K)["Sl"]);
        Assert.Equal(16m, (decimal)Stat("gl", "Xzqh", N.K)["Lc"]);
        Assert.Equal(1, (int)Stat("ql", "Xzqh", N.K)["Wqsl"]);
        // The route row counts 2 sections and 16 km. The grade row counts 1 route and 2 sections,
        // because both sections share the route and the grade.
        var (route, grade) = (Stat("lx", "Wzlxbm", N.Wz), Stat("lxhj", "Xzdj", N.P));
        Assert.Equal((2, 16m, 1, 2), ((int)route["Sl"], (decimal)route["Lc"], (int)grade["Lxsl"], (int)grade["Sl"]));
    }

    [Fact]
    public void Photos_come_from_the_asset_photos()
    {
        Assert.Equal(Photo(N.Ids["gl"], 1), (string)Assert.Single(Data("GetPhotoJson", new { type = "gl", ldGuid = N.Ids["gl"] }))["Zp"]);
        Assert.Equal(new[] { 1, 2 }, Data("GetPhotoJson", new { type = "ql", glqlGuid = N.Ids["ql"] }).Select(p => (int)p["Number"]));
        Assert.Equal(Photo(N.Ids["ql"], 2), (string)Assert.Single(Data("GetPicJson", new { lx = "ql", user = N.Ids["ql"], number = 2 }))["Url"]);
    }

    [Fact]
    public void A_field_rule_hides_its_field()
    {
        // Rule posts a field rule on the sign's code column, Bzbpbm, with the given enabled
        // status.
        void Rule(string status) => Api.Send(HttpMethod.Post, "Rule/SaveFormRuleIndex", Q(new { theme = "3", IndexName = "标志标牌", PropertyType = "Bzbpbm", EnabledStatus = status }));
        JToken Sign() => Assert.Single(Data("GetEntity", new { type = "bzbp", guid = N.Ids["bzbp"] }));
        string Status(string action) => (string)Data(action, new { lx = "bzbp" }).FirstOrDefault(r => (string)r["PropertyType"] == "Bzbpbm")?["EnabledStatus"];
        (string, string, string) Statuses() => (Status("GetSelectAllActionIndex"), Status("GetSelectAllActionIndexDisable"), Status("GetSelectAllActionIndexType"));
        // Status 2 nulls the code column on the entity but keeps the name, and the rule appears in
        // all three lists. Status 1 shows the code again and drops the rule from the disabled
        // list. The finally block deletes the rule so the sign reads normally for other tests.
        try
        {
            Rule("2");
            var sign = Sign();
            Assert.Equal((JTokenType.Null, "Bzbp名" + N.P), (sign["Bzbpbm"].Type, (string)sign["Bzbpmc"]));
            Assert.Equal(("2", "2", "2"), Statuses());
            Rule("1");
            Assert.Equal("Bzbp" + N.P, (string)Sign()["Bzbpbm"]);
            Assert.Equal(("1", null, "1"), Statuses());
        }
        finally { Api.Scalar("delete from M_T_Rule_Index where IndexName = '标志标牌' and PropertyType = 'Bzbpbm'"); }
    }

    [Fact]
    public void Exports_answer_the_rows_as_csv_files()
    {
        // Export joins the CSV lines so that a whole row can be matched as one substring. The
        // route row starts with route code, road code and name, followed by its 2 sections.
        string Export(string type) => string.Join("\n", Api.Csv("MapManager/GetExportTJCXList", Q(new { type })));
        Assert.Contains("Sfz名" + N.P, Export("sfz"));
        Assert.Contains(N.Wz + "," + N.Lxbm + ",路" + N.P + ",2,", Export("lx"));
        // Without type, the export answers a JSON parameter error instead of a file.
        Assert.Equal("参数错误！", (string)Api.Get("MapManager/GetExportTJCXList", Q(new { }))["info"]);
    }

    [Fact]
    public void Plan_projects_options_and_statistics_answer_from_the_data()
    {
        string rid = Guid.NewGuid().ToString();
        // The project sits on the test route and its Gjlx is the prefix. Its entity therefore
        // carries both of the route's sections, and its statistics row holds only this project: 1
        // project, investment 100.
        Api.Insert("T_PlanProject", new { RID = rid, Xmmc = "项目" + N.P, lx = N.Lxbm, Gjlx = N.P, Lc = 5m, Tz = 100m });
        Assert.Contains(Data("GetPlanProjectList", new { }), r => (string)r["RID"] == rid);
        var entity = Data("GetPlanProjectEntity", new { RID = rid });
        Assert.Equal((N.Lxbm, 2), ((string)entity["data"][0]["lx"], entity["dataRoad"].Count()));
        var stat = Assert.Single(Data("GetPlanProjectStata", new { }), r => (string)r["Gjlx"] == N.P);
        Assert.Equal((1, 100m), ((int)stat["Sl"], (decimal)stat["Tz"]));
        // The generic option list for Gjlx and the dedicated Gjlx list must produce identical
        // JSON.
        Assert.Equal(Data("GetPlanProjectOption", new { OptionType = "Gjlx" }).ToString(), Data("GetGJLXListJson", new { }).ToString());
        Assert.Contains(Data("GetLbListJson", new { }), o => (string)o["OptionText"] == "互通式立交");
    }

    [Fact]
    public void A_road_section_is_saved_and_read_back()
    {
        string guid = Guid.NewGuid().ToString();
        string Save(object road) => (string)Api.Send(HttpMethod.Post, "MapManager/SaveFormRoadAll", Q(road))["info"];
        // The first save inserts under the given Guid. The second save matches that Guid and
        // changes only the name, so Lc stays 3. A save with neither Guid nor codes fails.
        Assert.Equal("保存成功！", Save(new { Guid = guid, Lxbm = N.Lxbm + "x", Wzlxbm = N.Wz + "x", Lxmc = "新路", Qdzh = 0, Zdzh = 3, Lc = 3 }));
        Assert.Equal("保存成功！", Save(new { Guid = guid, Lxmc = "改名路" }));
        var road = Data("GetRoadJson", new { ldGuid = guid });
        Assert.Equal(("改名路", 3m), ((string)road["Lxmc"], (decimal)road["Lc"]));
        Assert.Equal("保存失败！", Save(new { Lxmc = "无编码" }));
    }

    [Fact]
    public void A_project_location_is_saved_and_read_back()
    {
        string project = Guid.NewGuid().ToString();
        // A save without LocationId creates the project's location, and its id is then read back
        // by project. Saving with that id and only X changes X and leaves Y at 45.7.
        Assert.Equal("操作成功!", (string)Api.Post("MapManager/SaveForm", new { ProjectManageId = project, X = 126.5m, Y = 45.7m })["info"]);
        string id = (string)Api.Ajax(HttpMethod.Get, "MapManager/GetProjectManageLocationJson", new { projectManageId = project })["data"]["LocationId"];
        Api.Post("MapManager/SaveForm", new { LocationId = id, X = 127.1m });
        var mark = Api.Ajax(HttpMethod.Get, "MapManager/GetFormJson", new { keyValue = id })["data"];
        Assert.Equal((127.1m, 45.7m, project), ((decimal)mark["X"], (decimal)mark["Y"], (string)mark["ProjectManageId"]));
    }
}
