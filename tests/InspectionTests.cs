/*
 * Tests the Inspection controller: inspectors (masters), their patrol records with uploaded track
 * files, the cases found on patrol, and weekly or monthly summaries. Call picks the HTTP verb from
 * the action name. Records are inserted over HTTP with a WKT track file, and their ids are then
 * read back from the database. Names, phones and department codes get random suffixes from U, so
 * each test sees only its own rows. T is one token, shared by the class, for an account in area
 * 230000.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class InspectionTests
{
    /// <summary>
    /// Created once for the class. TokenOf makes a new account in the given area and logs it in.
    /// </summary>
    static readonly string T = TokenOf("230000");
    static string TokenOf(string dqbh) => (string)Api.Login(Api.NewAccount(dqbh: dqbh))["data"]["token"];
    /// <summary>
    /// 10 hex characters of a new Guid.
    /// </summary>
    static string U() => Guid.NewGuid().ToString("N").Substring(0, 10);
    /// <summary>
    /// Get… actions go as GET, Delete… as DELETE and all others as POST. For example, DeleteCase is
    /// sent as DELETE and InsertCase as POST.
    /// </summary>
    static JObject Call(string action, object q) => action.StartsWith("Get") ? Api.Get("Inspection/" + action, q)
        : Api.Send(action.StartsWith("Delete") ? HttpMethod.Delete : HttpMethod.Post, "Inspection/" + action, q);
    /// <summary>
    /// The track every record uploads; GetRecord returns it as GeomFromText.
    /// </summary>
    static readonly byte[] Track = Encoding.UTF8.GetBytes("LINESTRING(126.6 45.7, 126.7 45.8)");

    /// <summary>
    /// Each inspector gets a new MasterID Guid. The reply's data.ID is the inspector's own id,
    /// which the other actions use.
    /// </summary>
    static string NewMaster(string name = null, string tel = null, string companyCode = null) =>
        (string)Call("InsertMaster", new { token = T, MasterName = name ?? "巡" + U(), Telephone = tel, MasterID = Guid.NewGuid().ToString(), Company = "测试段", CompanyCode = companyCode })["data"]["ID"];

    /// <summary>Inserts a record over HTTP (with its coordinate file) and returns its ID.</summary>
    static string NewRecord(string master, string day, int minutes = 30, decimal mileage = 1, int cases = 0, string route = "G1011")
    {
        // A patrol starts at 08:00 on day and lasts minutes.
        var begin = DateTime.Parse(day).AddHours(8);
        var r = Api.Upload("Inspection/InsertRecord", new { token = T, InspectionMasterID = master, InspectionDate = day, InspectionBegin = begin,
            InspectionEnd = begin.AddMinutes(minutes), InspectionRoute = route, InspectionMileage = mileage, CaseNumber = cases }, ("track.txt", Track));
        Assert.Equal("插入成功。", (string)r["info"]);
        // The id is read from the table by inspector and start time.
        return Api.Scalar("select ID from T_Inspection_Record where InspectionMasterID = @master and InspectionBegin = @begin", new { master, begin }).ToString();
    }

    /// <summary>A maintenance department (level-2 and level-3 units) for CompanyCode; returns (dept, tbdw2, tbdw3).</summary>
    static (string, string, string) NewDepart()
    {
        // Department code D…, level-2 unit A… and level-3 unit B…, each with a random suffix.
        var d = ("D" + U(), "A" + U(), "B" + U());
        // Scalar runs the insert, and its result is ignored.
        Api.Scalar("insert into T_Bas_MaintainDepart (Dqbh, Tbdw2, Tbdw3) values (@a, @b, @c)", new { a = d.Item1, b = d.Item2, c = d.Item3 });
        return d;
    }

    [Fact]
    public void Masters_are_inserted_and_listed_with_filters_and_paging()
    {
        string name = "巡" + U(), tel = U();
        // Three inspectors share one name; only the middle one has a telephone.
        NewMaster(name); string id = NewMaster(name, tel); NewMaster(name);
        var page1 = Call("GetMasterPageListJson", new { token = T, MasterName = name, rows = 2, page = 1 })["data"];
        // Three inspectors at two per page give 2 pages, the ceiling of 3/2, and page 1 holds 2
        // rows.
        Assert.Equal(3, (int)page1["records"]);
        Assert.Equal(2, (int)page1["total"]);
        Assert.Equal(2, page1["rows"].Count());
        // Page 2 holds the one remaining row.
        Assert.Single(Call("GetMasterPageListJson", new { token = T, MasterName = name, rows = 2, page = 2 })["data"]["rows"]);
        // Telephone narrows the list to the one inspector.
        var byTel = Call("GetMasterPageListJson", new { token = T, MasterName = name, Telephone = tel })["data"]["rows"];
        Assert.Equal(id, (string)byTel.Single()["ID"]);
    }

    [Fact]
    public void GetMaster_sums_the_masters_records()
    {
        string m = NewMaster();
        // this master's longest patrol lies on 2024-05-06 and again on 2024-05-12; another master's longer one is not his
        NewRecord(m, "2024-05-06", 600, 12.5m, 2);
        NewRecord(m, "2024-05-09", 60, 5m, 1);
        NewRecord(m, "2024-05-12", 600);
        NewRecord(NewMaster(), "2024-05-08", 900);
        var d = Call("GetMaster", new { token = T, ID = m })["data"];
        Assert.Equal(m, (string)d["ID"]);
        Assert.Equal(6, (int)d["Xcts"]);
        // Ajsl 3 = 2 + 1 + 0 cases.
        Assert.Equal(3, (int)d["Ajsl"]);
        // Xczsc 1260 = 600 + 60 + 600 minutes. The other inspector's 900 is excluded.
        Assert.Equal(1260, (int)d["Xczsc"]);
        // 18.5 = 12.5 + 5 + 1, the last being NewRecord's default mileage.
        Assert.Equal(18.5m, (decimal)d["Xczlc"]);
        // The longest single day is 600 minutes. Of the two days that tie, the earlier one is
        // reported in Drzcrq.
        Assert.Equal(600, (int)d["Drzc"]);
        Assert.StartsWith("2024-05-06", (string)d["Drzcrq"]);
        // Without an ID, the action answers a parameter error.
        Assert.Equal("参数错误！", (string)Call("GetMaster", new { token = T })["info"]);
    }

    [Fact]
    public void GetMaster_counts_day_and_minute_boundaries_as_the_given_sql_means()
    {
        string m = NewMaster();
        // Records are inserted with start and end given to the second, instead of NewRecord's
        // 08:00 start.
        foreach (var (begin, end) in new[] { ("2022-06-14 18:00:50", "2022-06-14 19:30:10"), ("2022-06-17 08:00:00", "2022-06-17 08:45:00") })
            Assert.Equal("插入成功。", (string)Api.Upload("Inspection/InsertRecord", new { token = T, InspectionMasterID = m, InspectionDate = begin, InspectionBegin = begin,
                InspectionEnd = end, InspectionRoute = "G1011", InspectionMileage = 1, CaseNumber = 0 }, ("track.txt", Track))["info"]);
        var d = Call("GetMaster", new { token = T, ID = m })["data"];
        // The first patrol lasts 89 minutes 20 seconds yet counts as 90, the minute marks from
        // 18:00 to 19:30. With 45 for the second patrol the total is 135, and 90 is the longest
        // day.
        Assert.Equal((3, 135, 90), ((int)d["Xcts"], (int)d["Xczsc"], (int)d["Drzc"]));
    }

    [Fact]
    public void GetMasterByMasterID_finds_the_account_or_answers_null()
    {
        string account = Guid.NewGuid().ToString();
        // InsertMaster's data holds the new inspector's ID.
        var inserted = Call("InsertMaster", new { token = T, MasterName = "巡" + U(), MasterID = account })["data"];
        var found = Call("GetMasterByMasterID", new { token = T, MasterID = account });
        Assert.Equal((string)inserted["ID"], (string)found["data"]["ID"]);
        var none = Call("GetMasterByMasterID", new { token = T, MasterID = Guid.NewGuid().ToString() });
        // An unknown MasterID still answers code 1, with null data.
        Assert.Equal(1, (int)none["code"]);
        Assert.Equal(JTokenType.Null, none["data"].Type);
    }

    [Fact]
    public void DelMaster_deletes_once()
    {
        string m = NewMaster();
        Assert.Equal("删除成功。", (string)Call("DelMaster", new { token = T, ID = m })["info"]);
        // A deleted inspector reads as the no-result message in data.
        Assert.Equal("查询无结果！", (string)Call("GetMaster", new { token = T, ID = m })["data"]);
        // Deleting the same id again answers failure.
        Assert.Equal("删除失败。", (string)Call("DelMaster", new { token = T, ID = m })["info"]);
    }

    [Fact]
    public void InsertRecord_stores_the_coordinate_file_and_needs_one()
    {
        string m = NewMaster(), id = NewRecord(m, "2024-05-07");
        var r = Call("GetRecord", new { token = T, ID = id })["data"];
        Assert.Equal("LINESTRING(126.6 45.7, 126.7 45.8)", (string)r["GeomFromText"]);
        // A new record starts unchecked.
        Assert.Equal(0, (int)r["IsCheck"]);
        // Without a file, data reports that no coordinate file was uploaded.
        Assert.Equal("未上传坐标文件", (string)Call("InsertRecord", new { token = T, InspectionMasterID = m })["data"]);
        // An unknown InspectionMasterID is refused even when a file is sent.
        Assert.Equal("用户标识传入错误！", (string)Api.Upload("Inspection/InsertRecord", new { token = T, InspectionMasterID = "x" }, ("t.txt", Track))["info"]);
        // An unknown record id gives the no-result message.
        Assert.Equal("查询无结果！", (string)Call("GetRecord", new { token = T, ID = Guid.NewGuid() })["data"]);
    }

    [Fact]
    public void GetRecordPageListJson_joins_master_and_department_and_filters()
    {
        // The inspector's CompanyCode is the department's Dqbh, which joins each record to that
        // department's Tbdw2.
        var (dept, tbdw2, _) = NewDepart();
        string m = NewMaster(companyCode: dept);
        NewRecord(m, "2024-05-07"); NewRecord(m, "2024-05-08");
        var rows = Call("GetRecordPageListJson", new { token = T, InspectionMasterID = m })["data"]["rows"];
        Assert.Equal(2, rows.Count());
        Assert.All(rows, r => Assert.Equal(tbdw2, (string)r["Tbdw2"]));
        // InspectionDate narrows the list to the record of one day.
        Assert.Single(Call("GetRecordPageListJson", new { token = T, InspectionMasterID = m, InspectionDate = "2024-05-08" })["data"]["rows"]);
        // CompanyCode with IsCheck 0 finds both unchecked records.
        Assert.Equal(2, (int)Call("GetRecordPageListJson", new { token = T, CompanyCode = dept, IsCheck = 0 })["data"]["records"]);
        // Neither record is checked yet, so IsCheck 1 finds nothing.
        Assert.Empty(Call("GetRecordPageListJson", new { token = T, InspectionMasterID = m, IsCheck = 1 })["data"]["rows"]);
    }

    [Fact]
    public void GetPageListJson_shows_only_the_users_unit_and_attaches_cases()
    {
        var (dept1, tbdw2, _) = NewDepart();
        var (dept2, _, tbdw3) = NewDepart();
        // A route code unique to this test keeps other tests' records out.
        string route = "G" + U(), m1 = NewMaster(companyCode: dept1), m2 = NewMaster(companyCode: dept2);
        string r1 = NewRecord(m1, "2024-05-07", route: route), r2 = NewRecord(m2, "2024-05-07", route: route);
        // One case on r1 only; it appears in that record's children.
        Call("InsertCase", new { token = T, InspectionID = r1, InspectionMasterID = m1 });

        var all = Call("GetPageListJson", new { token = T, XCLX = route, XCRQ = "2024-05-07" })["data"]["rows"];
        Assert.Equal(2, all.Count());
        Assert.Single(all.Single(r => (string)r["ID"] == r1)["children"]);
        // A user whose area is dept1's Tbdw2 sees only dept1's record.
        var own = Call("GetPageListJson", new { token = TokenOf(tbdw2), XCLX = route })["data"]["rows"];
        Assert.Equal(r1, (string)own.Single()["ID"]);
        // tbdw is a list of {level, bm}. Level 3 with dept2's Tbdw3 selects r2.
        var chosen = Call("GetPageListJson", new { token = T, XCLX = route, tbdw = new[] { new { level = "3", bm = tbdw3 } } })["data"]["rows"];
        Assert.Equal(r2, (string)chosen.Single()["ID"]);
    }

    [Fact]
    public void CheckRecord_checks_every_listed_record()
    {
        string m = NewMaster(), a = NewRecord(m, "2024-05-07"), b = NewRecord(m, "2024-05-08");
        // ID takes a comma-separated list. Each listed record gets IsCheck 1 and the leader's
        // name.
        Assert.Equal("审核成功。", (string)Call("CheckRecord", new { token = T, ID = a + "," + b, Leadership = "李审" })["info"]);
        foreach (var id in new[] { a, b })
        {
            var r = Call("GetRecord", new { token = T, ID = id })["data"];
            Assert.Equal(1, (int)r["IsCheck"]);
            Assert.Equal("李审", (string)r["Leadership"]);
        }
        // When the list holds one unknown id, the call answers failure.
        Assert.Equal("审核失败。", (string)Call("CheckRecord", new { token = T, ID = a + "," + Guid.NewGuid(), Leadership = "李审" })["info"]);
    }

    [Fact]
    public void SelectInspectionUpState_marks_who_uploaded_each_week()
    {
        string m = NewMaster(), idle = NewMaster();
        NewRecord(m, "2023-03-08");
        // Weeks run Monday to Sunday, the first from the Monday on or before beginDate. The range
        // covers two weeks, and the record falls in the first.
        var weeks = Call("SelectInspectionUpState", new { token = T, beginDate = "2023-03-08", endDate = "2023-03-15" })["data"];
        Assert.Equal(new[] { "2023-03-06", "2023-03-13" }, weeks.Select(w => ((string)w["WeekBegin"]).Substring(0, 10)));
        Assert.Equal("2023-03-12", ((string)weeks[0]["WeekEnd"]).Substring(0, 10));
        // UpState is 1 for an inspector with a record that week and 0 otherwise. idle never
        // uploads.
        Assert.Equal(1, (int)weeks[0]["rows"].Single(r => (string)r["InspectionMasterID"] == m)["UpState"]);
        Assert.Equal(0, (int)weeks[0]["rows"].Single(r => (string)r["InspectionMasterID"] == idle)["UpState"]);
        Assert.Equal(0, (int)weeks[1]["rows"].Single(r => (string)r["InspectionMasterID"] == m)["UpState"]);
    }

    [Fact]
    public void SelectInspectionMsg_counts_patrols_per_inspector_and_week()
    {
        string m = NewMaster();
        NewRecord(m, "2023-04-04"); NewRecord(m, "2023-04-09");
        // A single week from beginDate's Monday. The two records fall on its Tuesday and Sunday,
        // so InsFreq is 2.
        var week = Call("SelectInspectionMsg", new { token = T, beginDate = "2023-04-05" })["data"].Single();
        Assert.Equal(2, (int)week["rows"].Single(r => (string)r["InspectionMasterID"] == m)["InsFreq"]);
        // individual counts the inspectors listed, split into those with patrols and those
        // without. count sums their patrols.
        Assert.Equal((int)week["individual"], week["rows"].Count());
        Assert.Equal((int)week["individual"], (int)week["individualCount"] + (int)week["individualZeroCount"]);
        Assert.Equal((int)week["count"], week["rows"].Sum(r => (int)r["InsFreq"]));
    }

    [Fact]
    public void SelectInspectionReport_splits_the_month_into_weeks()
    {
        string m = NewMaster();
        NewRecord(m, "2024-02-05", mileage: 3.5m, cases: 2);
        var weeks = Call("SelectInspectionReport", new { token = T, reportMonth = "2024-02" })["data"];
        // The month splits at Mondays. The first week runs from the 1st up to the day before the
        // first Monday, and the last ends on the month's final day, the 29th here.
        Assert.Equal(new[] { "2024-02-01", "2024-02-05", "2024-02-12", "2024-02-19", "2024-02-26" }, weeks.Select(w => ((string)w["WeekBegin"]).Substring(0, 10)));
        Assert.Equal("2024-02-29", ((string)weeks[4]["WeekEnd"]).Substring(0, 10));
        var row = weeks[1]["rows"].Single(r => (string)r["InspectionMasterID"] == m);
        // The record on the first Monday counts in the second week, with its mileage and cases.
        Assert.Equal((1, 3.5m, 2), ((int)row["InsFreq"], (decimal)row["InspectionMileage"], (int)row["CaseNumber"]));
        Assert.Equal(0, (int)weeks[0]["rows"].Single(r => (string)r["InspectionMasterID"] == m)["InsFreq"]);
        // A missing reportMonth answers a message giving the yyyy-MM format.
        Assert.Equal("reportMonth不能为空，格式：yyyy-MM", (string)Call("SelectInspectionReport", new { token = T })["info"]);
    }

    /// <summary>
    /// The cases of one record, looked up by InspectionID.
    /// </summary>
    static JToken CasesOf(string record) => Call("GetCasePageListJson", new { token = T, InspectionID = record })["data"]["rows"];

    [Fact]
    public void InsertCase_saves_photos_and_refuses_other_files()
    {
        // No record exists with this InspectionID; InsertCase still accepts it.
        string record = Guid.NewGuid().ToString();
        var png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        // The same bytes are sent as a.png and b.jpg. Each stored URL keeps its file's own
        // extension.
        Assert.Equal("插入成功。", (string)Api.Upload("Inspection/InsertCase", new { token = T, InspectionID = record }, ("a.png", png), ("b.jpg", png))["info"]);
        var urls = ((string)CasesOf(record).Single()["PictureUrls"]).Split(';');
        Assert.Equal(2, urls.Length);
        Assert.All(urls, u => Assert.StartsWith("/upload/inspection/", u));
        Assert.EndsWith(".jpg", urls[1]);
        var bad = Api.Upload("Inspection/InsertCase", new { token = T, InspectionID = record }, ("a.txt", Track));
        // A .txt file is refused, and no second case is added.
        Assert.Equal("照片格式不正确", (string)bad["data"]);
        Assert.Single(CasesOf(record));
    }

    [Fact]
    public void GetCasePageListJson_filters_by_record_master_and_day()
    {
        string record = Guid.NewGuid().ToString(), m = Guid.NewGuid().ToString();
        // Only the first case names inspector m, and UploadDate filters by day.
        Call("InsertCase", new { token = T, InspectionID = record, InspectionMasterID = m, UploadDate = "2024-05-07 10:00" });
        Call("InsertCase", new { token = T, InspectionID = record, UploadDate = "2024-05-08 10:00" });
        Assert.Equal(2, CasesOf(record).Count());
        Assert.Single(Call("GetCasePageListJson", new { token = T, InspectionMasterID = m })["data"]["rows"]);
        Assert.Single(Call("GetCasePageListJson", new { token = T, InspectionID = record, UploadDate = "2024-05-08" })["data"]["rows"]);
    }

    [Fact]
    public void UpdateCase_changes_only_the_fields_sent()
    {
        string record = Guid.NewGuid().ToString();
        Call("InsertCase", new { token = T, InspectionID = record, PictureUrls = "/a.png" });
        string id = (string)CasesOf(record).Single()["ID"];
        // The update sends only ID and PictureUrls; InspectionID keeps its value.
        Assert.Equal("编辑成功。", (string)Call("UpdateCase", new { token = T, ID = id, PictureUrls = "/b.png" })["info"]);
        var c = Call("GetCase", new { token = T, ID = id })["data"];
        Assert.Equal(("/b.png", record), ((string)c["PictureUrls"], (string)c["InspectionID"]));
        var failed = Call("UpdateCase", new { token = T, ID = Guid.NewGuid() });
        // An unknown ID answers failure with code -3.
        Assert.Equal(("编辑失败。", -3), ((string)failed["info"], (int)failed["code"]));
    }

    [Fact]
    public void DeleteCase_removes_the_case()
    {
        string record = Guid.NewGuid().ToString();
        Call("InsertCase", new { token = T, InspectionID = record });
        string id = (string)CasesOf(record).Single()["ID"];
        Assert.Equal("删除成功。", (string)Call("DeleteCase", new { token = T, ID = id })["info"]);
        Assert.Empty(CasesOf(record));
        var again = Call("DeleteCase", new { token = T, ID = id });
        // A second delete fails with code -3.
        Assert.Equal(("删除失败。", -3), ((string)again["info"], (int)again["code"]));
        Assert.Equal("查询无结果！", (string)Call("GetCase", new { token = T, ID = id })["data"]);
    }

    [Fact]
    public void GetCodeListJson_answers_the_code_table_or_one_code_set()
    {
        // dmbs selects one code set; without it, every set is returned.
        var set = Call("GetCodeListJson", new { token = T, dmbs = 102 })["data"];
        Assert.All(set, c => Assert.Equal("102", (string)c["Dmbs"]));
        Assert.Contains(set, c => (string)c["Dmmc"] == "高速公路");
        var all = Call("GetCodeListJson", new { token = T })["data"];
        Assert.Contains(all, c => (string)c["Dmbs"] == "101");
        Assert.True(all.Count() > set.Count());
    }

    [Fact]
    public void GetRouteListJson_lists_a_countys_national_and_provincial_routes()
    {
        // A random county code starting with 9, and a unique route code.
        string county = "9" + new Random().Next(10000, 99999), lx = "G" + U();
        Api.Scalar("insert into D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh) values (@county, '测试县', 3, '230100')", new { county });
        // Route lx has pieces of grade 21, 22 and 10, and an X-route has grade 23. Only lx comes
        // back, spanning 0 to 25.5, so the grade-10 piece from 30 to 40 is left out.
        foreach (var (code, jsdj, qd, zd) in new[] { (lx, "21", 0m, 10m), (lx, "22", 10m, 25.5m), (lx, "10", 30m, 40m), ("X" + U(), "23", 0m, 5m) })
            Api.Scalar("insert into T_Road (Guid, Lxbm, Wzlxbm, Lxmc, Jsdj, Xzqh, Qdzh, Zdzh) values (uuid(), @code, @code, '测试线', @jsdj, @county, @qd, @zd)", new { code, jsdj, county, qd, zd });
        var route = Call("GetRouteListJson", new { token = T, Dqbh = county })["data"].Single();
        Assert.Equal((county, "测试县", lx, 0m, 25.5m), ((string)route["Dqbh"], (string)route["Dqbhmc"], (string)route["Wzlxbm"], (decimal)route["Qdzh"], (decimal)route["Zdzh"]));
        // A missing Dqbh answers a failure message in info.
        Assert.Equal("请求失败，地区编号不能为空！", (string)Call("GetRouteListJson", new { token = T })["info"]);
    }
}
