/*
 * Tests the mobile App controller end to end. A fresh session and a random prefix p are built once
 * for the class. Route codes, names and the county code k derive from p, so each run's rows are
 * distinct. A road, a bridge, a petrol station and a bridge photo are inserted lazily on the first
 * Data call, so tests that never call Data do not create them. Q adds the session token and theme
 * 1 to every query.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>The mobile API over a road, a bridge with a photo and a petrol station of its own in a new county K.</summary>
public class AppTests
{
    /// <summary>
    /// Static, so one account serves every test of the class.
    /// </summary>
    private static readonly (string token, string userId) session = Api.NewSession();
    /// <summary>
    /// p is "a" plus 8 hex characters, and k appends "k". k is the county code of all fixture
    /// assets.
    /// </summary>
    private static readonly string p = "a" + Guid.NewGuid().ToString("N").Substring(0, 8), k = p + "k";
    private static readonly string road = Guid.NewGuid().ToString(), bridge = Guid.NewGuid().ToString(), station = Guid.NewGuid().ToString();
    /// <summary>
    /// Lazy runs the inserts only once, on first access, however many tests read it.
    /// </summary>
    private static readonly Lazy<bool> net = new(() =>
    {
        // Chainage 2 to 7 with length 5. GetStatJson must later report this 5 for county k.
        Api.Insert("T_Road", new { Guid = road, Lxbm = p + "S", Wzlxbm = p + "SA", Xzqh = k, Qdzh = 2m, Zdzh = 7m, Lc = 5m });
        Api.Insert("T_Bridge", new { Guid = bridge, Qlmc = "桥" + p, Lxbm = p + "S", Xzqh = k });
        Api.Insert("T_GasStation", new { Guid = station, Jyzmc = "加油站" + p, Lxbm = p + "S", Xzqh = k });
        // A photo of type ql, linked to the bridge through its Guid.
        Api.Insert("T_Photo", new { Id = Guid.NewGuid().ToString(), Lx = "ql", Guid = bridge, Number = 1, Url = "/upload/photo/" + bridge + ".jpg" });
        return true;
    });

    /// <summary>
    /// Copies keys into a JObject, then sets token (the session's unless one is given) and theme.
    /// </summary>
    private static JObject Q(object keys, string token = null) { var q = JObject.FromObject(keys); q["token"] = token ?? session.token; q["theme"] = "1"; return q; }

    /// <summary>
    /// Reading net.Value makes sure the assets exist before the request is sent.
    /// </summary>
    private static JToken Data(string action, object keys) { _ = net.Value; return Api.Get("App/" + action, Q(keys))["data"]; }

    [Fact]
    public void The_test_actions_answer_success_and_error()
    {
        // Success answers code 1 and Error answers code -3, the values of ResultType.success and
        // ResultType.arguments.
        Assert.Equal(1, (int)Api.Get("App/Success", null)["code"]);
        Assert.Equal(-3, (int)Api.Get("App/Error", null)["code"]);
    }

    [Fact]
    public void A_registered_account_logs_in_and_its_login_name_is_then_taken()
    {
        string name = "r" + Guid.NewGuid().ToString("N").Substring(0, 12);
        JObject Register(object fields) => Api.Send(HttpMethod.Post, "App/SignInMaster", fields);
        var account = new { LoginName = name, Telephone = "139", MasterName = "注册", PassWord = "123456", Dept = "科", MacAdd = "AA:BB" };
        // Registration needs no token and answers data 1.
        Assert.Equal(1, (int)Register(account)["data"]);
        // Logs in on the mobile action with the same MAC address given at registration.
        string token = (string)Api.Login(name, "AA:BB", mobile: true)["data"]["token"];
        Assert.Equal("注册", (string)Api.Get("User/GetCurrentUser", new { token })["data"]["RealName"]);
        // Registering the same login name again answers a message instead of 1.
        Assert.Equal("登录名已存在！", (string)Register(account)["data"]);
        // A body with only a login name answers a parameter error.
        Assert.Equal("参数异常！", (string)Register(new { LoginName = name + "x" })["data"]);
    }

    [Fact]
    public void The_function_list_holds_only_function_rights()
    {
        var (token, userId) = Api.NewSession();
        // One action of type 1006 and one of type 1001, both granted to the new user.
        foreach (var (id, type) in new[] { (p + "f", 1006), (p + "m", 1001) })
        {
            Api.Insert("M_T_Rule_Action", new { ActionId = id, ActionName = "功能" + id, ActionTypeid = type });
            Api.Insert("M_T_Rule_ActionMaster", new { MasterId = userId, ActionId = id });
        }
        // Only the type-1006 action is listed. The query carries the new session's token, not the
        // class session's.
        Assert.Equal(p + "f", (string)Assert.Single(Api.Get("App/GetSelectAllActionByMasterId", Q(new { masterId = userId }, token))["data"])["ActionId"]);
    }

    [Fact]
    public void Lists_statistics_forms_and_photos_answer_from_the_assets()
    {
        foreach (var (type, guid) in new[] { ("gl", road), ("jyz", station) })
        {
            // 100000 rows per page puts everything on one page. So total (pages) is 1, and the
            // inserted asset must be in the list.
            var page = Data("GetListJson", new { type, rows = 100000 });
            Assert.True((int)page["total"] == 1 && page["list"].Any(r => (string)r["Guid"] == guid), type);
        }
        // Statistics are grouped by Xzqh. County k holds only the one road, so the count is 1 and
        // the length is 5.
        var stat = Assert.Single(Data("GetStatJson", new { type = "gl" }), r => (string)r["Xzqh"] == k);
        Assert.Equal((1, 5m), ((int)stat["Sl"], (decimal)stat["Lc"]));
        // The road form is looked up by ldGuid, the station form by guid.
        Assert.Equal(p + "S", (string)Assert.Single(Data("GetFormJson", new { type = "gl", ldGuid = road }))["Lxbm"]);
        Assert.Equal("加油站" + p, (string)Assert.Single(Data("GetFormJson", new { type = "jyz", guid = station }))["Jyzmc"]);
        Assert.Equal("/upload/photo/" + bridge + ".jpg", (string)Assert.Single(Data("GetPhotoJson", new { type = "ql", glqlGuid = bridge }))["Url"]);
    }

    [Fact]
    public void The_gis_actions_return_what_the_map_service_computed()
    {
        // The expected coordinates and names come from the map service the server queries, not
        // from the database.
        var point = Data("GetRetrieveRoutePointGeometry", new { LXBM = "G1001", MValue = 15, layerIndex = 0, Lxfxdm = 1, Nd = 2019, f = "json" })["geometry"];
        Assert.Equal((126.6m, 45.75m), ((decimal)point["x"], (decimal)point["y"]));
        var found = Data("GetIdentifyByLXBM", new { LXBM = "G1001", mapX = 126.55, mapY = 45.70, resolution = 0.001, layerIndex = 0, Lxfxdm = 1, Nd = 2019, f = "json" })["results"];
        Assert.Equal(new[] { "阿什河大桥", "五公里涵洞" }, found.Select(r => (string)r["attributes"]["Mc"]));
        // Without the point and resolution fields, the action answers a parameter error in info.
        Assert.Equal("参数错误！", (string)Api.Get("App/GetIdentifyByLXBM", Q(new { LXBM = "G1001" }))["info"]);
        // reached under another host name, the service still asks the map service on its own address
        var request = new HttpRequestMessage(HttpMethod.Get, Api.BaseUrl + "/api/App/GetRetrieveRoutePointGeometry?queryJson=" + Uri.EscapeDataString(Q(new { LXBM = "G1001", MValue = 15, layerIndex = 0, Lxfxdm = 1, Nd = 2019, f = "json" }).ToString()));
        request.Headers.Host = "127.0.0.2:8080";
        // The shared client is private to Api, so a fresh HttpClient sends the request with the
        // altered Host header.
        Assert.Equal(126.6m, (decimal)JObject.Parse(new HttpClient().Send(request).Content.ReadAsStringAsync().Result)["data"]["geometry"]["x"]);
    }

    [Fact]
    public void A_collection_with_files_is_stored_listed_read_checked_and_deleted()
    {
        // A fresh TypeId and the code p+"c". The code names the folder under /upload/collect/.
        string type = Guid.NewGuid().ToString(), code = p + "c", wkt = "LINESTRING(126.5 45.7,126.6 45.7)";
        Api.Insert("T_Collect_Type", new { TypeId = type, CodeType = code, OptionName = "裂缝" });
        // The .txt file carries the geometry as WKT, and the .jpg becomes a photo. The reply's
        // data is the new item id.
        string id = (string)Api.Upload("App/SaveFormCollect", Q(new { TypeId = type }), ("line.txt", Encoding.UTF8.GetBytes(wkt)), ("a.jpg", new byte[] { 1, 2 }))["data"];
        var item = Data("GetItemEntityJson", new { ID = id });
        Assert.Equal(wkt, (string)item["GeomFromText"]);
        // PhotoUrls is separated by ";". Each URL must exist on disk under the src folder, four
        // levels above the test binaries.
        Assert.All(((string)item["PhotoUrls"]).Split(';'), u => Assert.True(u.StartsWith("/upload/collect/" + code + "/") && File.Exists(Path.Combine(AppContext.BaseDirectory, "../../../../src" + u))));
        Assert.Contains(Data("GetPageListJson", new { TypeId = type, rows = 10 }), i => (string)i["ID"] == id);
        Assert.Equal("请求成功！", (string)Api.Get("App/CheckItemEntity", Q(new { ID = id }))["info"]);
        Assert.Equal("请求成功！", (string)Api.Get("App/DeleteItemEntity", Q(new { ID = id }))["info"]);
        // After deletion, the item reads as JSON null.
        Assert.Equal(JTokenType.Null, Data("GetItemEntityJson", new { ID = id }).Type);
        // An .aspx upload is refused with a file-format message, even when a geometry is given.
        Assert.Equal("文件格式不符合！", (string)Api.Upload("App/SaveFormCollect", Q(new { TypeId = type, GeomFromText = wkt }), ("page.aspx", new byte[] { 1 }))["data"]);
    }

    [Fact]
    public void A_simple_collection_keeps_the_media_file_apart_from_the_photos()
    {
        // With MediaUrls set in the query, the .amr file lands in MediaUrls and the .jpg in
        // PhotoUrls.
        string id = (string)Api.Upload("App/SaveFormCollectSimple", Q(new { TypeId = Guid.NewGuid().ToString(), GeomFromText = "POINT(126 45)", MediaUrls = "1" }),
            ("voice.amr", new byte[] { 3 }), ("b.jpg", new byte[] { 4 }))["data"];
        var item = Data("GetItemEntityJson", new { ID = id });
        // Files are stored under the simple folder with a 32-hex-digit name and their original
        // extension.
        Assert.Matches(@"^/upload/collect/simple/[0-9a-f]{32}\.amr$", (string)item["MediaUrls"]);
        Assert.Matches(@"^/upload/collect/simple/[0-9a-f]{32}\.jpg$", (string)item["PhotoUrls"]);
        Assert.Equal("文件格式不符合！", (string)Api.Upload("App/SaveFormCollectSimple", Q(new { TypeId = Guid.NewGuid().ToString(), GeomFromText = "POINT(126 45)" }), ("page.aspx", new byte[] { 1 }))["data"]);
    }

    [Fact]
    public void A_saved_message_reaches_its_receiver()
    {
        var receiver = Api.NewSession();
        string content = "巡查通知" + p;
        // Sent as a JSON body with no token.
        Assert.Equal("请求成功！", (string)Api.Post("App/MessagesSaveForm", new { ReceiveUserId = receiver.userId, Content = content })["info"]);
        // The receiver's account is new, so its list holds exactly this one message.
        var message = Assert.Single(Api.Get("App/GetMessagesListJson", Q(new { }, receiver.token))["data"]);
        Assert.Equal(content, (string)message["Content"]);
        // Read through an AJAX request by keyValue.
        Assert.Equal(content, (string)Api.Ajax(HttpMethod.Get, "App/GetMessageJson", new { keyValue = (string)message["MessageId"] })["data"]["Content"]);
    }

    [Fact]
    public void Favourites_are_listed_read_and_removed()
    {
        string id = Guid.NewGuid().ToString();
        // Inserted directly; the API is only used to list, read and remove favourites.
        Api.Insert("M_Base_Position", new { PositionId = id, UserId = session.userId, PositionName = "收藏" + p, CreateDate = DateTime.Now });
        Assert.Contains(Data("GetPositionListJson", new { }), f => (string)f["PositionId"] == id);
        Assert.Equal("收藏" + p, (string)Api.Ajax(HttpMethod.Get, "App/GetPositionJson", new { keyValue = id })["data"]["PositionName"]);
        // Removing without a PositionId answers a parameter error.
        Assert.Equal("参数错误！", (string)Api.Send(HttpMethod.Post, "App/PositionRemoveForm", Q(new { }))["info"]);
        Assert.Equal("取消收藏成功。", (string)Api.Send(HttpMethod.Post, "App/PositionRemoveForm", Q(new { PositionId = id }))["info"]);
        Assert.DoesNotContain(Data("GetPositionListJson", new { }), f => (string)f["PositionId"] == id);
    }
}
