/*
 * Tests the annual report-form endpoints, which store and read rows per reporting unit and year.
 * xUnit builds a new instance for every test, so the constructor creates and logs in a fresh
 * account each time. Get merges the token with any extra query fields and fails unless code is 1.
 * Post sends an entity serialized as a JSON string in one named field, together with the token and
 * a theme. ListForm runs the shared round trip for list-style forms: null rejected, insert, read
 * back, then update in place.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>
/// The annual report forms (L_M_*): each test logs in as a fresh reporting unit (dqbh), so its rows are its own.
/// </summary>
public class ReportFormTests
{
    /// <summary>
    /// "u" plus 12 hex characters, short and different for every test instance.
    /// </summary>
    private readonly string dqbh = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
    private readonly string token;

    public ReportFormTests() => token = (string)Api.Login(Api.NewAccount(dqbh: dqbh))["data"]["token"];

    private JToken Get(string action, object extra = null)
    {
        var query = JObject.FromObject(new { token });
        // The extra fields are merged into the same query object as the token.
        if (extra != null) query.Merge(JObject.FromObject(extra));
        var r = Api.Get(action, query);
        // The message carries the action and the whole response, so a failure shows the server's
        // reply.
        Assert.True(1 == (int)r["code"], action + ": " + r);
        return r["data"];
    }

    /// <summary>
    /// The entity travels as a JSON string inside the field, not as nested JSON; a null value sends
    /// JSON null, which the forms answer with their parameter error.
    /// </summary>
    private JObject Post(string action, string field, object value, string theme = "3") =>
        Api.Post(action, new JObject { ["token"] = token, ["theme"] = theme, [field] = value == null ? null : JsonConvert.SerializeObject(value) });

    private void Posted(string action, string field, object value) => Assert.Equal("操作成功。", (string)Post(action, field, value)["info"]);

    /// <summary>
    /// Category lists name their column mc or zbmc, so the first item is read through either one.
    /// </summary>
    private static void Items(JToken items, string first) => Assert.Equal(first, (string)items[0]["mc"] ?? (string)items[0]["zbmc"]);

    /// <summary>A list form: rows posted are stored for the unit, read back, and updated in place when posted again with their id.</summary>
    private JToken ListForm(string update, string select, object extra, object[] rows, string key, object changed)
    {
        Assert.Equal("参数错误！", (string)Post(update, "strChildEntitys", null)["info"]);
        Posted(update, "strChildEntitys", rows);
        var stored = (JArray)Get(select, extra);
        Assert.Equal(rows.Length, stored.Count);
        Assert.All(stored, r => Assert.Equal(dqbh, (string)r["dqbh"]));
        // The first stored row, with its server-assigned id, is modified and posted alone; the
        // unchanged row count afterwards proves the post updated instead of inserting.
        var first = (JObject)stored[0];
        first[key] = JToken.FromObject(changed);
        Posted(update, "strChildEntitys", new[] { first });
        var again = (JArray)Get(select, extra);
        Assert.Equal(rows.Length, again.Count);
        // Both sides are compared as strings, so a value stored as 7 still matches a posted 7
        // whatever JSON type comes back.
        Assert.Equal(first[key].ToString(), again.Single(r => (string)r["id"] == (string)first["id"])[key].ToString());
        return again;
    }

    [Fact]
    public void GLMDJTDQK_totals_the_units_rows()
    {
        // Before any rows exist the total is JSON null, not zeros.
        Assert.Equal(JTokenType.Null, Get("L_M_GLMDJTDQK/GetSelectGlmdjtdqkByDqbh_Tjhj").Type);
        // Totals expected below: gllc 120.5+79.5=200 over mj 1000+1000, xzs 10+6=16, tdxzs 8+6=14;
        // glmd 10 is derived by the server from these sums.
        foreach (var (lc, mj, xz, td) in new[] { (120.5m, 1000m, 10, 8), (79.5m, 1000m, 6, 6) })
            Api.Scalar("insert into D_M_GLMDJTDQK (id, dqbh, dwnd, gllc, mj, xzs, tdxzs) values (uuid(), @dqbh, 2024, @lc, @mj, @xz, @td)", new { dqbh, lc, mj, xz, td });
        var total = Get("L_M_GLMDJTDQK/GetSelectGlmdjtdqkByDqbh_Tjhj", new { dwnd = 2024, theme = "no-such-link" }); // unknown theme: default database
        Assert.Equal(200m, (decimal)total["gllc"]);
        Assert.Equal(10m, (decimal)total["glmd"]);
        Assert.Equal(16, (int)total["xzs"]);
        Assert.Equal(14, (int)total["tdxzs"]);
    }

    [Fact]
    public void GLYJWZJJY_stores_and_updates_rows_and_lists_categories()
    {
        Items(Get("L_M_GLYJWZJJY/GetSelectAll_Yhjjlb"), "装载机");
        // The empty ids make the first post insert both rows.
        var rows = ListForm("L_M_GLYJWZJJY/Update", "L_M_GLYJWZJJY/GetSelectGLYJWZJJYByDqbh", new { dwnd = 2024 },
            new object[] { new { id = "", dwnd = 2024, lbid = "yhjj01", sl = 3 }, new { id = "", dwnd = 2024, lbid = "yhjj02", sl = 1 } }, "sl", 7);
        Assert.Equal(new[] { "yhjj01", "yhjj02" }, rows.Select(r => (string)r["lbid"]).OrderBy(x => x));
    }

    [Fact]
    public void GLLHQK_stores_and_updates_rows_and_lists_categories()
    {
        Items(Get("L_M_GLLHQK/GetSelectAllLhlb"), "乔木");
        // Rows are read back with no year filter at all.
        ListForm("L_M_GLLHQK/Update", "L_M_GLLHQK/GetSelectAllGllhqkByDqbh", null,
            new object[] { new { dwnd = 2024, lbid = "lh01", sl = 12.5 } }, "sl", 20);
        // Rows of 2024 do not appear under dwnd 2023.
        Assert.Empty(Get("L_M_GLLHQK/GetSelectAllGllhqkByDqbh", new { dwnd = 2023 }));
    }

    [Fact]
    public void GSGLYHGC_saves_one_record_and_reports_it_as_input()
    {
        string objid = Guid.NewGuid().ToString();
        // Before anything is saved, the record is not reported as input.
        Assert.False((bool)Get("L_M_GSGLYHGC/GetIsInputGSGLYHGC", new { objid }));
        Assert.Equal("参数错误！", (string)Post("L_M_GSGLYHGC/Save", "strEntity", null)["info"]);
        Posted("L_M_GSGLYHGC/Save", "strEntity", new { id = "", objid, xmjbid = "x1", bssj = "2024-06-30", bdqy = "银行", dyxfx_fz = "80" });
        Assert.True((bool)Get("L_M_GSGLYHGC/GetIsInputGSGLYHGC", new { objid }));
        var one = Get("L_M_GSGLYHGC/GetSelectGsglyhgc", new { objid });
        Assert.Equal("银行", (string)one["bdqy"]);
        one["dyxfx_fz"] = "90";
        // Posting back the read record, id included, updates it; the single row below confirms
        // nothing new was inserted.
        Posted("L_M_GSGLYHGC/Save", "strEntity", one);
        Assert.Equal("90", (string)Assert.Single(Get("L_M_GSGLYHGC/GetSelectAllGsglyhgcByDqbh"))["dyxfx_fz"]);
        Assert.Single(Get("L_M_GSGLYHGC/GetSelectAllGsglyhgcByDqbh_bssj", new { bssj = "2024-06-30" }));
        Assert.Empty(Get("L_M_GSGLYHGC/GetSelectAllGsglyhgcByDqbh_bssj", new { bssj = "2023-06-30" }));
    }

    [Fact]
    public void GYJGZG_reads_this_and_last_year_and_counts_input()
    {
        Assert.Equal(0, (int)Get("L_M_GYJGZG/GetIsInputGxFgx", new { pjqx = 2024 }));
        ListForm("L_M_GYJGZG/Update", "L_M_GYJGZG/GetSelectGyjgzg_By_Dqbh", new { pjqx = 2024 },
            new object[] { new { pjqx = 2024, c1 = "指标甲", c6 = "0.4", TYLB = "1" }, new { pjqx = 2024, c1 = "指标乙", c6 = "0.6", TYLB = "2" } }, "c7", "88");
        // A row for the previous year, 2023, is added so that the input count and the "SN" read
        // can be told apart.
        Posted("L_M_GYJGZG/Update", "strChildEntitys", new[] { new { pjqx = 2023, c1 = "指标甲", TYLB = "1" } });
        // The count for 2024 stays 2, so only rows of that year are counted.
        Assert.Equal(2, (int)Get("L_M_GYJGZG/GetIsInputGxFgx", new { pjqx = 2024 }));
        // The SN action for pjqx 2024 returns the 2023 row.
        Assert.Equal(2023, (int)Assert.Single(Get("L_M_GYJGZG/GetSelectGyjgzg_By_DqbhSN", new { pjqx = 2024 }))["pjqx"]);
    }

    [Fact]
    public void PTGLJSZK_stores_and_updates_rows_and_lists_items()
    {
        Items(Get("L_M_PTGLJSZK/GetSelectAllPtgljszklbList"), "优");
        ListForm("L_M_PTGLJSZK/Update", "L_M_PTGLJSZK/GetSelectPtgljszk", new { pjqx = 2024 },
            new object[] { new { pjqx = 2024, xmflid = "jszk01", kkmc = "G1 养护段", bssj = "2024-12-01" } }, "jsqfzhd", "JS-2024-01");
    }

    [Fact]
    public void PTGLYHGC_stores_and_updates_rows_and_lists_items()
    {
        Items(Get("L_M_PTGLYHGC/GetSelectAllPtglyhgclb"), "大修");
        ListForm("L_M_PTGLYHGC/Update", "L_M_PTGLYHGC/GetSelectAllPtglyhgcByDqbh", new { pjqx = 2024 },
            new object[] { new { pjqx = 2024, gsid = "yhgc01", gsmc = "甲公司" }, new { pjqx = 2024, gsid = "yhgc02", gsmc = "乙公司" } }, "gsmc", "丙公司");
    }

    [Fact]
    public void PTGSGXGLFWSSMX_saves_reads_by_guid_and_removes()
    {
        string objid = Guid.NewGuid().ToString();
        Assert.Equal("参数错误！", (string)Post("L_M_PTGSGXGLFWSSMX/Save", "strEntity", null)["info"]);
        // The row is read back below by objid.
        Posted("L_M_PTGSGXGLFWSSMX/Save", "strEntity", new { objid, ndz = 2024, dz = 12, FWSSMC = "服务区", blmj = 350.5 });
        var row = Assert.Single(Get("L_M_PTGSGXGLFWSSMX/GetSelectPtgsgxglfwssmxByGuid", new { objid }));
        Assert.Equal(350.5m, (decimal)row["blmj"]);
        row["zkr"] = "张三";
        Posted("L_M_PTGSGXGLFWSSMX/Save", "strEntity", row);
        Assert.Equal("张三", (string)Assert.Single(Get("L_M_PTGSGXGLFWSSMX/GetSelectPtgsgxglfwssmx", new { ndz = 2024 }))["zkr"]);
        Assert.Equal("参数错误！", (string)Post("L_M_PTGSGXGLFWSSMX/Remove", "strEntity", null)["info"]);
        // Removal takes the row's id together with its objid.
        Posted("L_M_PTGSGXGLFWSSMX/Remove", "strEntity", new { id = (string)row["id"], objid });
        Assert.Empty(Get("L_M_PTGSGXGLFWSSMX/GetSelectPtgsgxglfwssmxByGuid", new { objid }));
    }

    [Fact]
    public void PTGXYHGC_saves_one_record_and_reports_it_as_input()
    {
        Assert.False((bool)Get("L_M_PTGXYHGC/GetIsInputPTGXYHGC", new { pjqx = 2024 }));
        Assert.Equal("参数错误！", (string)Post("L_M_PTGXYHGC/Save", "strEntity", null)["info"]);
        Posted("L_M_PTGXYHGC/Save", "strEntity", new { id = "", pjqx = 2024, bssj = "2024-12-01", HDFXM = "风险甲", dqz = "5" });
        Assert.True((bool)Get("L_M_PTGXYHGC/GetIsInputPTGXYHGC", new { pjqx = 2024 }));
        // The read-back record includes its id, so posting it again updates it.
        var one = Get("L_M_PTGXYHGC/GetSelectPtgxyghc", new { pjqx = 2024 });
        one["dqz"] = "6";
        Posted("L_M_PTGXYHGC/Save", "strEntity", one);
        Assert.Equal("6", (string)Assert.Single(Get("L_M_PTGXYHGC/GetSelectPtgxyhgc"))["dqz"]);
        // Filtering by bssj finds the row saved with that date.
        Assert.Equal("风险甲", (string)Assert.Single(Get("L_M_PTGXYHGC/GetSelectPtgxyhgc_bssj", new { bssj = "2024-12-01" }))["HDFXM"]);
    }

    [Fact]
    public void ZHSSHJTQK_stores_and_updates_rows_and_lists_indicators()
    {
        Items(Get("L_M_ZHSSHJTQK/GetSelectAllZhsshqtqklb"), "公路受损里程");
        // The posted indicator name matches the first item of the indicator list checked just
        // above.
        ListForm("L_M_ZHSSHJTQK/Update", "L_M_ZHSSHJTQK/GetSelectZhsshjtqk", new { dwnd = 2024 },
            new object[] { new { dwnd = 2024, wdbh = "zhss01", zbmc = "公路受损里程", dw = "公里", sjz = 12.3 } }, "sjz", 15.5);
    }
}
