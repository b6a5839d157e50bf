/*
 * Checks project listing, per-region statistics, CSV export and summary tables against rows
 * written straight into ProjEntity. Arrange inserts the given projects under one random plan year
 * (Jhnd) and returns a session token, and every query filters on that year so tests do not see
 * each other's rows. Each theory case adds three projects of the kind under test plus one project
 * of another kind that must be left out.
 */
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class ProjectTests
{
    /// <summary>
    /// Random is not thread-safe and tests may run in parallel, so access is locked at the call
    /// site.
    /// </summary>
    private static readonly Random random = new Random();

    /// <summary>Projects of a year no other test uses: (kind, region, mileage, planned, done, completed).</summary>
    private static (string token, int year) Arrange(params (string kind, string dqbh, decimal lc, decimal jhtz, decimal wctz, bool done)[] projects)
    {
        int year;
        // Next's upper bound is exclusive, so years fall in 3000–99998.
        lock (random) year = random.Next(3000, 99999);
        // Wcrq gets a fixed date for completed projects and is NULL otherwise; the
        // completed/uncompleted counts below follow from it.
        foreach (var p in projects)
            Api.Scalar("insert into ProjEntity (ProjId, ProjType, ProjName, Dqbh, Jhnd, Lc, Jhtz, Wctz, Wcrq) values (uuid(), @kind, concat('项目', @dqbh), @dqbh, @year, @lc, @jhtz, @wctz, @wcrq)",
                new { p.kind, p.dqbh, year, p.lc, p.jhtz, p.wctz, wcrq = p.done ? (object)new DateTime(2024, 6, 1) : DBNull.Value });
        return (Api.NewSession().token, year);
    }

    [Theory]
    [InlineData("RoadTrans", "GetListJsonRoadTrans", "GetStatJsonRoadTrans")]
    [InlineData("RoadRepair", "GetListRoadRepair", "GetStatRoadRepair")]
    [InlineData("RoadCountry", "GetListRoadCountry", "GetStatRoadCountry")]
    [InlineData("Bridge", "GetListBridge", "GetStatBridge")]
    [InlineData("Protection", "GetListProtection", "GetStatProtection")]
    [InlineData("Disaster", "GetListDisaster", "GetStatDisaster")]
    public void Each_kind_is_listed_counted_by_region_and_exported(string kind, string list, string stat)
    {
        // The decoy is Bridge unless Bridge is under test, in which case it is Disaster; it sits
        // in 230100 and must not show up in that region's list or statistics.
        var (token, year) = Arrange((kind, "230100", 1.5m, 100, 40, false), (kind, "230100", 2, 50, 50, true), (kind, "230200", 3, 10, 0, false),
            (kind == "Bridge" ? "Disaster" : "Bridge", "230100", 9, 9, 9, false));

        // Querying 230000 returns the 230100 and 230200 projects alike, three in all.
        Assert.Equal(3, ((JArray)Api.Get("Proj/" + list, new { token, Jhnd = year, Dqbh = "230000" })["data"]).Count);
        var city = (JArray)Api.Get("Proj/" + list, new { token, Jhnd = year, Dqbh = "230100" })["data"];
        Assert.Equal(2, city.Count);
        Assert.All(city, p => Assert.Equal(kind, (string)p["ProjType"]));

        var rows = (JArray)Api.Get("Proj/" + stat, new { token, Jhnd = year })["data"];
        // Worked totals: 230100 has 2 projects, Lc 1.5+2=3.5, Jhtz 100+50=150, Wctz 40+50=90;
        // 230200 has 1 project, 3, 10, 0. The decoy is excluded and rows come in Dqbh order.
        Assert.Equal(new[] { "230100:2:3.5:150:90", "230200:1:3:10:0" }, rows.Select(r => $"{r["Dqbh"]}:{r["Xmsl"]}:{(decimal)r["Lc"]:0.##}:{(decimal)r["Jhtz"]:0.##}:{(decimal)r["Wctz"]:0.##}").ToArray());

        // The first CSV line is the header, so the ProjId column is found by its name.
        var export = Api.Csv("Proj/GetExportList" + kind, new { token, Jhnd = year });
        int id = Array.IndexOf(export[0].Split(','), "ProjId");
        var listed = ((JArray)Api.Get("Proj/" + list, new { token, Jhnd = year })["data"]).Select(p => (string)p["ProjId"]);
        // The export must contain exactly the listed projects of the year, compared without regard
        // to order.
        Assert.Equal(listed.OrderBy(x => x), export.Skip(1).Select(r => r.Split(',')[id]).OrderBy(x => x));
    }

    [Fact]
    public void Summary_tables_sum_investment_and_completion_by_region_and_kind()
    {
        // Mileage is zero because no summary here checks it.
        var (token, year) = Arrange(("Bridge", "230100", 0, 100, 40, false), ("Bridge", "230100", 0, 50, 50, true), ("RoadTrans", "230200", 0, 10, 5, true));
        JArray Table(string action) => (JArray)Api.Get("Project/" + action, new { token, Jhnd = year })["data"];
        string Row(JToken r, params string[] columns) => string.Join(":", columns.Select(c => ((decimal)r[c]).ToString("0.##")));

        // One overall row: 3 projects, Jhtz 100+50+10=160, Wctz 40+50+5=95.
        Assert.Equal("3:160:95", Row(Assert.Single(Table("GetSumTZGKList")), "Xmsl", "Jhtz", "Wctz"));
        Assert.Equal(new[] { "2:150:90", "1:10:5" }, Table("GetFDSTZGKList").Select(r => Row(r, "Xmsl", "Jhtz", "Wctz")).ToArray());
        // Wgsl counts projects with a completion date and Wwgsl those without; 230100 has one of
        // each.
        Assert.Equal(new[] { "230100:2:1:1:90", "230200:1:1:0:5" }, Table("GetFDSXMWGQKList").Select(r => r["Dqbh"] + ":" + Row(r, "Xmsl", "Wgsl", "Wwgsl", "Wctz")).ToArray());
        // Grouped by ProjType: the two Bridge projects give 2 projects, 1 completed, 150, 90.
        Assert.Equal(new[] { "Bridge:2:1:150:90", "RoadTrans:1:1:10:5" }, Table("GetSumJHLBWGQKList").Select(r => r["ProjType"] + ":" + Row(r, "Xmsl", "Wgsl", "Jhtz", "Wctz")).ToArray());
    }
}

public class WorkflowTests
{
    [Fact]
    public void Waiting_and_done_lists_page_the_users_tasks_and_their_counts_agree()
    {
        var (token, me) = Api.NewSession();
        string other = Guid.NewGuid().ToString();
        // Inserts a process instance whose MakerList is a comma-separated list of user ids and
        // whose IsFinish flag marks it finished.
        void Process(string id, string makers, int finished) =>
            Api.Scalar("insert into WFProcessInstanceEntity (ProcessId, KeyValue, CustomName, ActivityName, MakerList, IsFinish) values (@id, uuid(), @id, '审批', @makers, @finished)", new { id, makers, finished });
        // The ids are sorted first, so ascending order by ProcessId is known in advance.
        string[] ids = Enumerable.Range(0, 5).Select(_ => Guid.NewGuid().ToString()).OrderBy(i => i).ToArray();
        Process(ids[0], other + "," + me, 0);
        Process(ids[1], me, 0);
        Process(ids[2], me, 1);
        Process(ids[3], other, 0);
        // ids[3] has two history rows, yet the done list below shows it once, so duplicates must
        // collapse.
        foreach (string id in new[] { ids[2], ids[3], ids[3] })
            Api.Scalar("insert into WFProcessOperationHistory (HistoryId, ProcessId, CreateUserId) values (uuid(), @id, @me)", new { id, me });

        // With the two waiting tasks at one per page, page 2 is ids[1]; records is 2 and total,
        // the page count, is 2.
        var waiting = Api.Get("FlowBeforeProcessing/GetPageListJson", new { token, rows = 1, page = 2, sidx = "ProcessId", sord = "asc" })["data"];
        Assert.Equal(ids[1], (string)Assert.Single((JArray)waiting["rows"])["ProcessId"]);
        Assert.Equal(2, (int)waiting["records"]);
        Assert.Equal(2, (int)waiting["total"]);
        Assert.Equal(2, (int)Api.Get("FlowBeforeProcessing/GetToMeBeforeListNumber", new { token })["data"]);

        // No sord is given, yet the rows are expected in ascending ProcessId order.
        var done = Api.Get("FlowAferProcessing/GetPageListJson", new { token, rows = 10, page = 1, sidx = "ProcessId" })["data"];
        Assert.Equal(new[] { ids[2], ids[3] }, ((JArray)done["rows"]).Select(r => (string)r["ProcessId"]).ToArray());
        Assert.Equal(2, (int)Api.Get("FlowAferProcessing/GetToMeAfterListNumber", new { token })["data"]);
    }
}
