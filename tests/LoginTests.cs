/*
 * Exercises the login service over HTTP and checks each reply's code, info text and data fields
 * against exact values. Tokens issued by a login are fed back into TestToken, CheckToken,
 * OutLogin, getAuthority and a Rule action. Together the tests follow a session from creation,
 * through replacement by a later login of the same account, to logout. Most tests start from a new
 * account made by Api.NewAccount, so per-account checks such as the log count and the pushed
 * notices can expect exact numbers.
 */
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class LoginTests
{
    [Fact]
    public void Default_answers()
    {
        var r = Api.Get("Login/Default", null);
        Assert.Equal(1, (int)r["code"]);
        Assert.Equal("测试通过！", (string)r["info"]);
    }

    [Fact]
    public void Web_login_returns_a_token_the_token_checks_accept()
    {
        string user = Api.NewAccount();
        var r = Api.Login(user);
        Assert.Equal(1, (int)r["code"]);
        Assert.Equal("登录成功", (string)r["info"]);
        string token = (string)r["data"]["token"];
        Assert.Equal(user, (string)r["data"]["account"]);
        Assert.Equal("测试科", (string)r["data"]["department"]);

        // TestToken reports only a code, while CheckToken also returns the session's user, whose
        // UserId must equal the userId from the login reply.
        Assert.Equal(1, (int)Api.Get("Login/TestToken", new { token })["code"]);
        var check = Api.Get("Login/CheckToken", new { token });
        Assert.Equal("验证成功！", (string)check["info"]);
        Assert.Equal((string)r["data"]["userId"], (string)check["data"]["UserId"]);
        // A brand-new account has no earlier log rows, so exactly one successful row shows this
        // login was logged once.
        Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from LogEntity where OperateAccount = @user and ExecuteResult = 1", new { user })));
    }

    [Fact]
    public void Unknown_token_is_refused()
    {
        // A random GUID was never issued as a token, so both checks refuse it. A request with no
        // token at all gets the empty-token message instead of the failure message.
        string token = Guid.NewGuid().ToString();
        Assert.NotEqual(1, (int)Api.Get("Login/TestToken", new { token })["code"]);
        Assert.Equal("验证失败！", (string)Api.Get("Login/CheckToken", new { token })["info"]);
        Assert.Equal("令牌不能为空！", (string)Api.Get("Login/CheckToken", new { })["info"]);
    }

    [Fact]
    public void Second_web_login_pushes_logout_to_the_first_session_and_removes_it()
    {
        string user = Api.NewAccount();
        string first = (string)Api.Login(user)["data"]["token"];
        string second = (string)Api.Login(user)["data"]["token"];
        Assert.NotEqual(first, second);

        // The second web login pushes exactly one logout notice to the first token and invalidates
        // it. The second token keeps working, and the Rule action answers code 1 only for it.
        var push = Assert.Single(Api.Pushes(first));
        Assert.Equal("下线通知", (string)push["title"]);
        Assert.Contains("已被迫下线", (string)push["content"]);
        Assert.Equal("验证失败！", (string)Api.Get("Login/CheckToken", new { token = first })["info"]);
        Assert.Equal("验证成功！", (string)Api.Get("Login/CheckToken", new { token = second })["info"]);
        Assert.NotEqual(1, (int)Api.Get("Login/TestToken", new { token = first })["code"]);
        Assert.NotEqual(1, (int)Api.Get("Rule/GetSelectAllMasterByMasterId", new { token = first, masterId = "x" })["code"]);
        Assert.Equal(1, (int)Api.Get("Rule/GetSelectAllMasterByMasterId", new { token = second, masterId = "x" })["code"]);

        // a re-login that sends its own token keeps it
        Assert.Equal(second, (string)Api.Get("Login/CheckLogin", new { username = user, password = "123456", macadd = "m", token = second })["data"]["token"]);
        // The kept token must still pass, so a re-login that sends its own token does not end its
        // own session.
        Assert.Equal(1, (int)Api.Get("Login/TestToken", new { token = second })["code"]);
    }

    [Fact]
    public void Mobile_login_binds_the_device_on_first_use_and_refuses_another()
    {
        string user = Api.NewAccount();
        // The first mobile login stores the device address on the account's M_T_Rule_Master row.
        var first = Api.Login(user, "11-22-33-44-55-66", mobile: true);
        Assert.Equal(1, (int)first["code"]);
        Assert.Equal("黑龙江省", (string)first["data"]["Dqbhmc"]);
        Assert.NotNull(Api.Scalar("select MacAdd from M_T_Rule_Master where LoginName = @user", new { user }) as string);

        // Logging in again from the same device is allowed but still replaces the session, so the
        // first token gets one push and is refused. A different address is then refused as a
        // device mismatch.
        Assert.Equal(1, (int)Api.Login(user, "11-22-33-44-55-66", mobile: true)["code"]);
        Assert.Single(Api.Pushes((string)first["data"]["token"]));
        Assert.NotEqual(1, (int)Api.Get("Login/TestToken", new { token = (string)first["data"]["token"] })["code"]);
        Assert.Equal("您登录的账号与该设备不匹配！", (string)Api.Login(user, "99-99-99-99-99-99", mobile: true)["info"]);
    }

    [Fact]
    public void OutLogin_ends_the_session()
    {
        string token = (string)Api.Login(Api.NewAccount())["data"]["token"];
        Assert.Equal("退出成功！", (string)Api.Get("Login/OutLogin", new { token })["info"]);
        Assert.NotEqual(1, (int)Api.Get("Login/TestToken", new { token })["code"]);
        Assert.Equal("验证失败！", (string)Api.Get("Login/CheckToken", new { token })["info"]);
    }

    [Fact]
    public void GetAuthority_lists_granted_modules_with_their_add_and_report_buttons()
    {
        // admin must hold exactly these three modules in this order, read as
        // Name:Id:subAdd:subReport.
        var admin = Api.Login("admin")["data"];
        string userId = (string)admin["userId"], token = (string)admin["token"];
        var modules = (JArray)Api.Get("Login/getAuthority", new { userId, token })["data"];
        Assert.Equal(new[] { "人工台帐:0:1:1", "机械台班:1:1:0", "设备管理:7:0:0" },
            modules.Select(m => $"{m["Name"]}:{m["Id"]}:{m["subAdd"]}:{m["subReport"]}").ToArray());
        // An unknown userId yields an empty list rather than an error, and a missing token yields
        // the empty-token message. getModuleList answers 404.
        Assert.Empty((JArray)Api.Get("Login/getAuthority", new { userId = Guid.NewGuid().ToString(), token })["data"]);
        Assert.Equal("令牌不能为空！", (string)Api.Get("Login/getAuthority", new { userId })["info"]);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, Api.Call(HttpMethod.Get, "Login/getModuleList", new { userId }).StatusCode);
    }

    [Fact]
    public void Login_refuses_missing_fields_wrong_password_and_disabled_accounts()
    {
        // A missing account, device address or password each gets its own message. A disabled
        // account (enabled: 0) gets the not-authorized message, not the wrong-password one.
        Assert.Equal("账号不能为空！", (string)Api.Get("Login/CheckLogin", new { username = "", password = "1", macadd = "m" })["info"]);
        Assert.Equal("Mac地址不能为空！", (string)Api.Get("Login/CheckLoginMobile", new { username = "admin", password = "1" })["info"]);
        Assert.Equal("密码不能为空！", (string)Api.Get("Login/CheckLogin", new { username = "admin", macadd = "m" })["info"]);
        Assert.Equal("账户验证失败或者参数提交错误！", (string)Api.Get("Login/CheckLogin", new { username = "admin", password = "wrong", macadd = "m" })["info"]);
        Assert.Equal("账户未授权！请联系管理员。", (string)Api.Login(Api.NewAccount(enabled: 0))["info"]);
    }
}
