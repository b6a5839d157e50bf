/*
 * Checks the Role and T_Plan_ProjectGrade_Type controllers over HTTP. Each class logs in a new
 * account once in a static field, and all of that class's tests share the token. Raw builds its
 * own query string, sends no token and checks only for a success status before parsing the body.
 * The role test saves a role, looks it up, edits it and removes it under a random organization.
 * The grade-type tests cover SaveForm's body and query handling and SavePic's upload checks.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class RoleTests
{
    /// <summary>
    /// Static initializer: it runs once when the class is first used, so every test here uses the
    /// same logged-in account.
    /// </summary>
    private static readonly string token = (string)Api.Login(Api.NewAccount())["data"]["token"];

    private static JObject Raw(HttpMethod method, string actionAndQuery)
    {
        // Each call makes and disposes its own client and fails fast on a non-success status
        // before parsing.
        using var client = new HttpClient();
        var response = client.Send(new HttpRequestMessage(method, Api.BaseUrl + "/api/Role/" + actionAndQuery));
        Assert.True(response.IsSuccessStatusCode);
        return JObject.Parse(response.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void Role_is_saved_found_listed_edited_and_removed()
    {
        // A random organization and a code of "R" plus 8 hex characters keep list and page counts
        // limited to this one role.
        string org = Guid.NewGuid().ToString(), code = "R" + Guid.NewGuid().ToString("N").Substring(0, 8), name = "角色" + code;
        var saved = Api.PostBody("Role/SaveForm", null, Api.JsonBody(new { token, EnCode = code, FullName = name, Description = "财务人员角色", Category = 1, EnabledMark = 1, SortCode = "2", OrganizeId = org, CreateDate = "2016-01-12 22:51:52" }));
        string id = (string)saved["data"]["RoleId"];
        Assert.Equal(code, (string)saved["data"]["EnCode"]);

        // With an empty keyValue the code counts as taken; passing the role's own id excludes that
        // role, so the check answers false.
        Assert.True((bool)Raw(HttpMethod.Post, $"ExistEnCode?EnCode={code}&keyValue=")["data"]);
        Assert.False((bool)Raw(HttpMethod.Post, $"ExistEnCode?EnCode={code}&keyValue={id}")["data"]);
        Assert.True((bool)Raw(HttpMethod.Post, $"ExistFullName?FullName={Uri.EscapeDataString(name)}&keyValue=")["data"]);
        Assert.Equal(id, (string)Assert.Single((JArray)Raw(HttpMethod.Get, "GetListJson?organizeId=" + org)["data"])["RoleId"]);
        var page = (JObject)Api.Get("Role/GetPageListJson", new { token, organizeId = org, rows = 10 })["data"];
        Assert.Equal(1, (int)page["records"]);

        // The edit sends only RoleId and FullName; the form read below expects EnCode, SortCode
        // and CreateDate to be kept, with CreateDate returned to the minute.
        Api.PostBody("Role/SaveForm", null, Api.JsonBody(new { token, RoleId = id, FullName = name + "2" }));
        // This action's data is itself a JSON string, so it is parsed a second time.
        var form = JObject.Parse((string)Raw(HttpMethod.Get, "GetFormJson?keyValue=" + id)["data"]);
        Assert.Equal($"{name}2|{code}|2|2016-01-12 22:51", $"{form["FullName"]}|{form["EnCode"]}|{form["SortCode"]}|{form["CreateDate"]}");
        Assert.Equal(name + "2", (string)Assert.Single((JArray)Raw(HttpMethod.Get, "GetListJson?organizeId=" + org)["data"])["FullName"]);

        Assert.Equal("参数错误！", (string)Api.Send(HttpMethod.Post, "Role/RemoveForm", new { token })["info"]);
        Assert.Equal("删除成功。", (string)Api.Send(HttpMethod.Post, "Role/RemoveForm", new { token, roleId = id })["info"]);
        // After removal the code is free again and the organization's list is empty.
        Assert.False((bool)Raw(HttpMethod.Post, $"ExistEnCode?EnCode={code}&keyValue=")["data"]);
        Assert.Empty((JArray)Raw(HttpMethod.Get, "GetListJson?organizeId=" + org)["data"]);
    }
}

public class PlanGradeTypeTests
{
    private static readonly string token = (string)Api.Login(Api.NewAccount())["data"]["token"];
    private const string C = "T_Plan_ProjectGrade_Type/";

    [Fact]
    public void Grade_type_is_saved_with_its_body_text_read_edited_and_removed()
    {
        // A new GUID path makes the saved row easy to find in the shared list.
        string pic = "/upload/plan/Pic/" + Guid.NewGuid() + ".png";
        // An empty TextExplain in the body is refused, and the message comes back in data.
        Assert.Equal("文字说明不能为空!", (string)Api.PostBody(C + "SaveForm", new { token, PicUrl = pic }, Api.JsonBody(new { TextExplain = "" }))["data"]);
        // The body's TextExplain wins over the one in the query; the value read back is the
        // body's.
        Assert.Equal(1, (int)Api.PostBody(C + "SaveForm", new { token, PicUrl = pic, TextExplain = "ignored" }, Api.JsonBody(new { TextExplain = "一级说明" }))["code"]);
        var item = ((JArray)Api.Get(C + "GetListJson", new { token })["data"]).Single(t => (string)t["PicUrl"] == pic);
        string id = (string)item["Id"];
        Assert.Equal("一级说明", (string)item["TextExplain"]);

        // An edit by keyValue that sends only TextExplain keeps the stored PicUrl.
        Api.PostBody(C + "SaveForm", new { token, keyValue = id }, Api.JsonBody(new { TextExplain = "改" }));
        var entity = Api.Get(C + "GetEntityJson", new { token, keyValue = id })["data"];
        Assert.Equal("改|" + pic, $"{entity["TextExplain"]}|{entity["PicUrl"]}");
        // rows=1 caps the page at one row however many exist.
        Assert.Single((JArray)Api.Get(C + "GetPageListJson", new { token, rows = 1 })["data"]);

        Assert.Equal("删除成功。", (string)Api.Send(HttpMethod.Post, C + "RemoveForm", new { token, keyValue = id })["info"]);
        Assert.Equal(JTokenType.Null, Api.Get(C + "GetEntityJson", new { token, keyValue = id })["data"].Type);
        // Without keyValue the reply is a message in data rather than null.
        Assert.Equal("参数异常！", (string)Api.Get(C + "GetEntityJson", new { token })["data"]);
    }

    [Fact]
    public void SavePic_stores_images_and_refuses_other_files()
    {
        // Multipart form with field "file" and four fixed bytes; only the file name's extension
        // decides acceptance.
        MultipartFormDataContent File(string name) => new() { { new ByteArrayContent(new byte[] { 137, 80, 78, 71 }), "file", name } };
        string url = (string)Api.PostBody(C + "SavePic", new { token }, File("photo.PNG"))["info"];
        // The stored path comes back in info: a 36-character GUID name, with the extension's case
        // kept as uploaded.
        Assert.Matches(@"^/upload/plan/Pic/[0-9a-f-]{36}\.PNG$", url);
        // Goes four levels up from the test output folder and into src, so the upload must land
        // under the source tree.
        Assert.True(System.IO.File.Exists(Path.Combine(AppContext.BaseDirectory, "../../../../src" + url)));
        Assert.Equal("文件格式不符合！", (string)Api.PostBody(C + "SavePic", new { token }, File("notes.txt"))["info"]);
    }
}
