/*
 * Drives the personal-centre, file upload/download, attachment and menu endpoints through the Api
 * helper, checking both the success results and the rejection messages. Each test opens its own
 * session with Api.NewSession or UserTests.NewSessionWithUser and then works only with what it
 * created. File and Download are shared helpers: the first wraps bytes as a one-part multipart
 * body, and the second fetches a stored path back so that content can be compared byte for byte
 * with what was uploaded.
 */
using System.Net.Http;
using static System.Net.Http.HttpMethod;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class PersonCenterTests
{
    /// <summary>
    /// The part is named "file" and carries the given file name; the tests below vary only that
    /// name's extension to reach the format check (.png and .txt accepted, .aspx rejected).
    /// </summary>
    static MultipartFormDataContent File(byte[] bytes, string fileName) =>
        new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", fileName } };

    /// <summary>
    /// Posts the path and token to FileUpload/DownloadFile and blocks on .Result to read the
    /// response body as raw bytes.
    /// </summary>
    static byte[] Download(string filepath, string token) =>
        Api.Call(Post, "FileUpload/DownloadFile", new { filepath, token }).Content.ReadAsByteArrayAsync().Result;

    [Fact]
    public void Head_icon_upload_stores_the_file_and_points_the_current_user_at_it()
    {
        var (token, userId, _) = UserTests.NewSessionWithUser();
        byte[] icon = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        // PersonCenter actions take the token nested inside queryJson, whereas FileUpload actions
        // take it at the top level.
        var r = Api.Ajax(Post, "PersonCenter/UploadFile", new { queryJson = new { token } }, File(icon, "me.png"));
        // The stored path is built from the user id and the upload's extension, e.g. me.png for
        // user U becomes /Resource/PhotoFile/U.png.
        Assert.Equal(("上传成功。", "/Resource/PhotoFile/" + userId + ".png"), ((string)r["info"], (string)r["data"]));
        // The upload also points the current user's HeadIcon at that same path.
        Assert.Equal("/Resource/PhotoFile/" + userId + ".png", (string)Api.Get("User/GetCurrentUser", new { token })["data"]["HeadIcon"]);
        Assert.Equal(icon, Download("/Resource/PhotoFile/" + userId + ".png", token));
        // An empty body counts as no file, even though a part with a name is present.
        Assert.Equal("没有上传文件！", (string)Api.Ajax(Post, "PersonCenter/UploadFile", new { queryJson = new { token } }, File(new byte[0], "none.png"))["info"]);
        Assert.Equal("文件格式不符合！", (string)Api.Ajax(Post, "PersonCenter/UploadFile", new { queryJson = new { token } }, File(icon, "me.aspx"))["info"]);
    }

    [Fact]
    public void Old_password_is_checked_and_the_reset_password_logs_in()
    {
        var (token, userId, name) = UserTests.NewSessionWithUser();
        // ValidationOldPassword compares the plain-text password; the new user's password is the
        // one accepted on the next line.
        Assert.Equal("原密码错误，请重新输入", (string)Api.Ajax(Post, "PersonCenter/ValidationOldPassword", new { queryJson = new { token, OldPassword = "654321" } })["info"]);
        Assert.Equal("通过信息验证", (string)Api.Ajax(Post, "PersonCenter/ValidationOldPassword", new { queryJson = new { token, OldPassword = "123456" } })["info"]);

        // SubmitResetPassword takes hash strings rather than plain text; md5Old is the value the
        // server accepts as the current password (the next call returns code 1), while md5New sent
        // as the old password is rejected.
        string md5Old = "e10adc3949ba59abbe56e057f20f883e", md5New = "C33367701511B4F6020EC61DED352059";
        Assert.Equal("原密码错误，请重新输入", (string)Api.Ajax(Post, "PersonCenter/SubmitResetPassword", new { queryJson = new { token, oldPassword = md5New, password = md5New } })["info"]);
        Assert.Equal(1, (int)Api.Ajax(Post, "PersonCenter/SubmitResetPassword", new { queryJson = new { token, oldPassword = md5Old, password = md5New } })["code"]);
        // After the reset, Api.Login with its default password fails.
        Assert.Equal("账户验证失败或者参数提交错误！", (string)Api.Login(name)["info"]);
        // The plain "654321" now logs in; macadd only needs some value.
        Assert.Equal("登录成功", (string)Api.Get("Login/CheckLogin", new { username = name, password = "654321", macadd = "m" })["info"]);
        // The reset must also copy the new hash into M_T_Rule_Master.PassWord, so exactly one
        // joined row matches.
        Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from UserEntity u join M_T_Rule_Master m on m.MasterId = u.UserId and m.PassWord = u.Password where u.UserId = @userId", new { userId })));
    }

    [Fact]
    public void Uploaded_file_is_stored_under_UploadFile_and_downloaded_back()
    {
        var (token, userId) = Api.NewSession();
        // The GUID makes the content unique, so a match on download cannot come from an earlier
        // run's file.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes("巡查记录 " + Guid.NewGuid());
        string path = (string)Api.Ajax(Post, "FileUpload/UploadifyFile", new { type = "OA", token }, File(bytes, "a.txt"))["info"];
        // Stored paths follow ~/Resource/UploadFile/{type}/{userId}/{yyyyMMdd}/ and then a
        // server-chosen name.
        Assert.StartsWith("~/Resource/UploadFile/OA/" + userId + "/" + DateTime.Now.ToString("yyyyMMdd") + "/", path);
        Assert.Equal(bytes, Download(path, token));
        // Without a token the download is refused with 401 instead of returning a body.
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, Api.Call(Post, "FileUpload/DownloadFile", new { filepath = path }).StatusCode);
        Assert.Equal("没有上传文件！", (string)Api.Ajax(Post, "FileUpload/UploadifyFile", new { type = "OA", token }, File(new byte[0], "none.txt"))["info"]);
        Assert.Equal("文件格式不符合！", (string)Api.Ajax(Post, "FileUpload/UploadifyFile", new { type = "OA", token }, File(bytes, "page.aspx"))["info"]);
    }

    [Fact]
    public void GetAttachment_lists_the_seeded_attachments_of_a_record()
    {
        string token = Api.NewSession().token;
        // Reads a record whose id and two attachments are expected to be already seeded.
        var files = (JArray)Api.Get("Mobile/GetAttachment", new { token, keyValue = "f2000000-0000-4000-8000-000000000001" })["data"];
        // Sorted ordinally so the check does not depend on the order the server returns.
        Assert.Equal(new[] { "养护通知.docx", "附表.xlsx" }, files.Select(f => (string)f["FileName"]).OrderBy(x => x, StringComparer.Ordinal));
        // A missing keyValue is reported in data, not in info.
        Assert.Equal("参数错误！", (string)Api.Get("Mobile/GetAttachment", new { token })["data"]);
    }

    [Fact]
    public void MenuManage_menus_are_saved_listed_read_and_removed()
    {
        // A unique role makes sure the role filter returns only this test's menu.
        string token = Api.NewSession().token, role = UserTests.Unique("r");
        // Here the entity, token included, is the request body and there is no query.
        string id = (string)Api.Ajax(Post, "MenuManage/SaveForm", null, new { token, RoleId = role })["data"]["MenuManage_id"];
        Assert.Equal(id, (string)((JArray)Api.Get("MenuManage/GetListJson", new { token, RoleId = role })["data"]).Single()["MenuManage_id"]);
        Assert.Equal("参数错误！", (string)Api.Get("MenuManage/GetListJson", new { token })["data"]);
        // GetFormJson is called without a token.
        Assert.Equal(role, (string)Api.Ajax(Get, "MenuManage/GetFormJson", new { keyValue = id })["data"]["RoleId"]);
        // Saving with an existing MenuManage_id keeps that id, so the call updates the row instead
        // of inserting a new one.
        Assert.Equal(id, (string)Api.Ajax(Post, "MenuManage/SaveForm", null, new { token, MenuManage_id = id })["data"]["MenuManage_id"]);
        Assert.Equal("删除成功。", (string)Api.Ajax(Post, "MenuManage/RemoveForm", new { queryJson = new { token, MenuManage_id = id } })["info"]);
        // After removal the record reads back as JSON null rather than an error.
        Assert.Equal(JTokenType.Null, Api.Ajax(Get, "MenuManage/GetFormJson", new { keyValue = id })["data"].Type);
    }

    [Fact]
    public void Base_MenuManage_menus_are_saved_paged_by_role_read_and_removed()
    {
        string token = Api.NewSession().token, role = UserTests.Unique("r"), role2 = UserTests.Unique("r");
        // An empty keyValue inserts; the second identical call creates a second row for the same
        // role so that paging can be tested.
        Api.Ajax(Post, "Base_MenuManage/SaveForm", new { keyValue = "" }, new { RoleId = role });
        Api.Ajax(Post, "Base_MenuManage/SaveForm", new { keyValue = "" }, new { RoleId = role });
        // With one row per page, page 2 holds exactly the second of the two rows.
        var rows = (JArray)Api.Get("Base_MenuManage/GetListJson", new { token, RoleId = role, rows = 1, page = 2 })["data"];
        string id = (string)rows.Single()["Base_MenuManage_id"];
        // Saving with keyValue=id moves that row to role2.
        Assert.Equal("操作成功。", (string)Api.Ajax(Post, "Base_MenuManage/SaveForm", new { keyValue = id }, new { RoleId = role2 })["info"]);
        Assert.Equal(role2, (string)Api.Ajax(Get, "Base_MenuManage/GetFormJson", new { keyValue = id })["data"]["RoleId"]);
        // Only the other row still belongs to the first role.
        Assert.Single((JArray)Api.Get("Base_MenuManage/GetListJson", new { token, RoleId = role })["data"]);
        Assert.Equal("删除成功。", (string)Api.Ajax(Post, "Base_MenuManage/RemoveForm", new { keyValue = id })["info"]);
        Assert.Equal(JTokenType.Null, Api.Ajax(Get, "Base_MenuManage/GetFormJson", new { keyValue = id })["data"].Type);
    }
}
