/*
 * Exercises the user, organisation and department endpoints end to end through Api calls, and
 * reads the stored rows back with SQL through Api.Scalar. The shared helpers seed an organisation
 * and department (NewOrgDept), create or edit a user (SaveUser), and read a user's relations and
 * projects back as sorted comma lists. SaveUser returns the UserId only when the reply's info is
 * the success message, so a failed save shows up as null in later asserts. Unique names and fresh
 * GUIDs keep each test's rows apart in shared tables, while the last test relies on a fixed,
 * already seeded hierarchy.
 */
using System.Net.Http;
using static System.Net.Http.HttpMethod;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class UserTests
{
    /// <summary>
    /// The "N" format has no hyphens, so Unique("u") yields "u" plus 10 hex digits, 11 characters
    /// in all.
    /// </summary>
    internal static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

    /// <summary>New organisation (root) with one department.</summary>
    static (string org, string dept) NewOrgDept()
    {
        // Each id doubles as the FullName, which keeps names unique, and the ParentId '0' makes
        // each row a top-level node.
        string org = Guid.NewGuid().ToString(), dept = Guid.NewGuid().ToString();
        Api.Scalar("insert into OrganizeEntity (OrganizeId, ParentId, FullName) values (@org, '0', @org)", new { org });
        Api.Scalar("insert into DepartmentEntity (DepartmentId, OrganizeId, ParentId, FullName) values (@dept, @org, '0', @dept)", new { dept, org });
        return (org, dept);
    }

    /// <summary>Fresh account (with the user record that the account's creation makes), logged in.</summary>
    internal static (string token, string userId, string name) NewSessionWithUser()
    {
        // Logs the new account in and returns the token and userId from the reply's data.
        string name = Api.NewAccount();
        var data = Api.Login(name)["data"];
        return ((string)data["token"], (string)data["userId"], name);
    }

    /// <summary>
    /// An empty keyValue creates a user and an existing UserId edits that user; projects is a comma
    /// list. Leaving org, dept or role empty still saves.
    /// </summary>
    internal static string SaveUser(string keyValue, string account, string org, string dept, string role, string projects) =>
        (string)Api.Ajax(Post, "User/SaveForm", new
        {
            keyValue, FormInstanceId = "", projects, strModuleFormInstanceEntity = "{}",
            strUserEntity = new { Account = account, RealName = "R" + account, Password = "e14fcd72fc01736928c70c08a0328de5", OrganizeId = org, DepartmentId = dept, RoleId = role, PostId = "post1", DutyId = "duty1" }
        })["info"] == "操作成功。" ? Api.Scalar("select UserId from UserEntity where Account = @account", new { account }).ToString() : null;

    /// <summary>
    /// MySQL group_concat joins Category:ObjectId pairs in Category order, e.g.
    /// "1:dept,2:role,3:post1,4:duty1", and gives null when the user has no rows.
    /// </summary>
    static object Relations(string id) => Api.Scalar("select group_concat(concat(Category, ':', ObjectId) order by Category) from UserRelationEntity where UserId = @id", new { id });
    /// <summary>
    /// Sorting by ProjectManageID makes "p1,p2" stable whatever the insert order.
    /// </summary>
    static object Projects(string id) => Api.Scalar("select group_concat(ProjectManageID order by ProjectManageID) from ProjectAUZEntity where UserId = @id", new { id });

    [Fact]
    public void SaveForm_stores_the_user_with_memberships_projects_and_form_and_edits_replace_them()
    {
        var (org, dept) = NewOrgDept();
        // The session token is only needed by the endpoints that check it.
        string account = Unique("u"), role = Unique("r"), token = Api.NewSession().token;
        string id = SaveUser("", account, org, dept, role, "p1,p2");
        Assert.Equal(Api.Password123456, Api.Scalar("select Password from UserEntity where UserId = @id", new { id }));
        // Categories 1 to 4 come from DepartmentId, RoleId, PostId and DutyId in that order.
        Assert.Equal($"1:{dept},2:{role},3:post1,4:duty1", Relations(id));
        Assert.Equal("p1,p2", Projects(id));
        Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from ModuleFormInstanceEntity where ObjectId = @id", new { id })));
        // Looks up the user matching all three of org, department and role, and returns its id as
        // data.
        Assert.Equal(id, (string)Api.Ajax(Get, "User/GetCompanyAndDepartment", new { queryJson = new { token, OrganizeId = org, DepartmentId = dept, RoleId = role } })["data"]);

        string role2 = Unique("r");
        // An edit keeps the same UserId but replaces the role relation and the project list rather
        // than appending to them.
        Assert.Equal(id, SaveUser(id, account, org, dept, role2, "p3"));
        Assert.Equal($"1:{dept},2:{role2},3:post1,4:duty1", Relations(id));
        Assert.Equal("p3", Projects(id));
        // After the edit the old role no longer matches, so data is empty. Leaving RoleId out
        // altogether gives the parameter error instead.
        Assert.Equal("", (string)Api.Ajax(Get, "User/GetCompanyAndDepartment", new { queryJson = new { token, OrganizeId = org, DepartmentId = dept, RoleId = role } })["data"]);
        Assert.Equal("参数错误！", (string)Api.Ajax(Get, "User/GetCompanyAndDepartment", new { queryJson = new { token, OrganizeId = org, DepartmentId = dept } })["info"]);
    }

    [Fact]
    public void Users_are_listed_by_department_and_organisation_and_in_the_trees()
    {
        var (org, dept) = NewOrgDept();
        string a = Unique("a"), b = Unique("b"), token = Api.NewSession().token;
        // Both users share one department and have no role or projects.
        string idA = SaveUser("", a, org, dept, "", ""), idB = SaveUser("", b, org, dept, "", "");

        var list = (JArray)Api.Get("User/GetListJson", new { token, DepartmentID = dept })["data"];
        Assert.Equal(new[] { a, b }, list.Select(u => (string)u["Account"]).OrderBy(x => x));
        // Sorted by Account descending, "b…" comes before "a…", so with one row per page, page 2
        // holds a. There are 2 records over 2 pages.
        var page = Api.Get("User/GetPageListJson", new { token, OrganizeId = org, rows = 1, page = 2, sidx = "Account", sord = "desc" })["data"];
        Assert.Equal((2, 2, a), ((int)page["records"], (int)page["total"], (string)page["rows"].Single()["Account"]));

        var nodes = (JArray)Api.Get("User/GetTreeData", new { })["data"];
        // Each node's parentId steps up one level: org under "0", dept under org, user under dept.
        Assert.Equal("0|" + org + "|" + dept, string.Join("|", new[] { org, dept, idA }.Select(id => (string)nodes.Single(n => (string)n["id"] == id)["parentId"])));
        var hr = (JArray)Api.Get("User/GetHR_UserInfoTreeAllJson", new { })["data"];
        Assert.Equal(dept, (string)hr.Single(n => (string)n["id"] == idB)["parentId"]);

        // This endpoint returns its tree as a JSON string, so data is parsed a second time. The
        // keyword matches the real name "R"+a, which filters b out.
        var tree = JArray.Parse((string)Api.Ajax(Get, "User/GetTreeJson", new { keyword = "R" + a })["data"]);
        // The path runs org, then its only department, then the only matching user.
        var user = tree.Single(n => (string)n["id"] == org)["ChildNodes"].Single()["ChildNodes"].Single();
        // The title is the real name followed by the account in full-width brackets.
        Assert.Equal((idA, "R" + a + "（" + a + "）"), ((string)user["id"], (string)user["title"]));
        Assert.DoesNotContain(b, tree.ToString());
        // The first row is the header. Rows are filtered by org, and their first two columns are
        // the UserId and Account.
        var export = Api.Csv("User/ExportUserList", null);
        Assert.DoesNotContain("Password", export[0]);
        Assert.Equal(new[] { idA + "," + a, idB + "," + b }.OrderBy(r => r), export.Where(r => r.Contains(org)).Select(r => string.Join(",", r.Split(',').Take(2))).OrderBy(r => r));
    }

    [Fact]
    public void ExistAccount_GetFormJson_and_RemoveForm()
    {
        var (org, dept) = NewOrgDept();
        string account = Unique("e"), token = Api.NewSession().token, id = SaveUser("", account, org, dept, "", "");
        // With an empty keyValue a taken account reports True. Passing the owner's own id leaves
        // that user out of the check, so it reports False.
        Assert.Equal("True", (string)Api.Ajax(Get, "User/ExistAccount", new { Account = account, keyValue = "" })["data"]);
        Assert.Equal("False", (string)Api.Ajax(Get, "User/ExistAccount", new { Account = account, keyValue = id })["data"]);
        Assert.Equal(account, (string)Api.Get("User/GetFormJson", new { token, UserId = id })["data"]["Account"]);

        // The "System" account is refused. A code of 1 marks a removal, after which GetFormJson
        // returns null data.
        Assert.Equal("当前账户不能删除", (string)Api.Ajax(Get, "User/RemoveForm", new { queryJson = new { token, userId = "System" } })["data"]);
        Assert.Equal(1, (int)Api.Ajax(Get, "User/RemoveForm", new { queryJson = new { token, userId = id } })["code"]);
        Assert.Equal(JTokenType.Null, Api.Get("User/GetFormJson", new { token, UserId = id })["data"].Type);
    }

    [Fact]
    public void Accounts_are_disabled_and_enabled_by_a_logged_in_user_only()
    {
        var (org, dept) = NewOrgDept();
        string token = Api.NewSession().token, id = SaveUser("", Unique("s"), org, dept, "", "");
        // Disabling sets State to 0 and enabling sets it back to 1.
        Assert.Equal("账户禁用成功。", (string)Api.Ajax(Post, "User/DisabledAccount", new { keyValue = id, token })["info"]);
        Assert.Equal(0, (int)Api.Get("User/GetFormJson", new { token, UserId = id })["data"]["State"]);
        // Without a token, the call fails at the HTTP level with 401 rather than with an info
        // message.
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, Api.Call(Post, "User/EnabledAccount", new { keyValue = id }).StatusCode);
        Assert.Equal("账户启用成功。", (string)Api.Ajax(Post, "User/EnabledAccount", new { keyValue = id, token })["info"]);
        Assert.Equal(1, (int)Api.Get("User/GetFormJson", new { token, UserId = id })["data"]["State"]);
    }

    [Fact]
    public void Current_user_signature_and_password_reset_keep_the_login_account_in_step()
    {
        string role = Unique("r");
        var (_, id, name) = NewSessionWithUser();
        // Keeps the login's own UserId and gives it the role; the fresh login that follows
        // supplies the token for the later calls.
        SaveUser(id, name, "", "", role, "");
        string token = (string)Api.Login(name)["data"]["token"];

        Assert.Equal(name, (string)Api.Get("User/GetCurrentUser", new { token })["data"]["Account"]);
        var provider = Api.Get("User/GetCurrentProviderUser", new { token })["data"];
        // ObjectId is a comma list that must include the role.
        Assert.Equal((id, true), ((string)provider["UserId"], ((string)provider["ObjectId"]).Split(',').Contains(role)));

        // A save carrying only the Signature returns the stored record.
        Assert.Equal("签名", (string)Api.Ajax(Post, "User/SaveForm", null, new { token, UserId = id, Signature = "签名" })["data"]["Signature"]);
        Assert.Equal("签名", (string)Api.Get("User/GetFormJson", new { token, UserId = id })["data"]["Signature"]);
        // Resetting the "System" account is refused, and a different session cannot change this
        // user's password, which leaves the M_T_Rule_Master row as it was.
        Assert.Equal("当前账户不能重置密码！", (string)Api.Ajax(Post, "User/SaveRevisePassword", null, new { token, UserId = "System", Password = "x" })["info"]);
        Assert.Equal("只能修改当前账户的密码！", (string)Api.Ajax(Post, "User/SaveRevisePassword", null, new { token = Api.NewSession().token, UserId = id, Password = "c3a5d5e3db1f84500ea96e43e1d80fe1" })["info"]);
        Assert.Equal(Api.Password123456, Api.Scalar("select PassWord from M_T_Rule_Master where MasterId = @id", new { id }));
        // The owner's own session succeeds. CheckLogin then accepts the new password, and both
        // tables hold the same hash.
        Assert.Equal("操作成功。", (string)Api.Ajax(Post, "User/SaveRevisePassword", null, new { token, UserId = id, Password = "c3a5d5e3db1f84500ea96e43e1d80fe1" })["info"]);
        Assert.Equal("登录成功", (string)Api.Get("Login/CheckLogin", new { username = name, password = "654321", macadd = "m" })["info"]);
        Assert.Equal(1L, Convert.ToInt64(Api.Scalar("select count(*) from UserEntity u join M_T_Rule_Master m on m.MasterId = u.UserId and m.PassWord = u.Password where u.UserId = @id", new { id })));
    }

    [Fact]
    public void Organisation_and_department_trees_follow_the_seeded_hierarchy()
    {
        // Fixed ids of seeded rows; the root organisation uses its name as its id.
        const string root = "省公路局", harbin = "d0000000-0000-4000-8000-000000000002", qiqihar = "d0000000-0000-4000-8000-000000000003";
        const string office = "e0000000-0000-4000-8000-000000000001", road = "e0000000-0000-4000-8000-000000000003", patrol = "e0000000-0000-4000-8000-000000000004";
        string name = Api.NewAccount();
        // Points the login's Dept at the root, so calls with an empty OrganizeId fall back to that
        // organisation.
        Api.Scalar("update M_T_Rule_Master set Dept = @root where LoginName = @name", new { root, name });
        string token = (string)Api.Login(name)["data"]["token"];
        // Single throws when an id is missing or appears twice, so each lookup also asserts
        // uniqueness.
        Func<JToken, string, JToken> node = (data, id) => data.Single(n => (string)n["id"] == id);

        var orgs = (JArray)Api.Get("Organize/GetOrganizeList", null)["data"];
        Assert.Equal(root, (string)orgs.Single(o => (string)o["OrganizeId"] == harbin)["ParentId"]);
        // A subtree requested from harbin re-roots harbin at "0" and leaves the root out.
        var sub = Api.Get("Organize/GetTreeJsonAsOrganizeId", new { token, OrganizeId = harbin })["data"];
        Assert.Equal("0", (string)node(sub, harbin)["parentId"]);
        Assert.DoesNotContain(sub, n => (string)n["id"] == root);
        var own = Api.Get("Organize/GetTreeJsonAsOrganizeId", new { token, OrganizeId = "" })["data"];
        Assert.Equal(("0", true, root), ((string)node(own, root)["parentId"], (bool)node(own, root)["hasChildren"], (string)node(own, qiqihar)["parentId"]));

        // The department tree for harbin has road at the top with children, and patrol under road.
        var depts = Api.Get("Department/GetTreeJson", new { token, OrganizeId = harbin })["data"];
        Assert.Equal(("0", true, road), ((string)node(depts, road)["parentId"], (bool)node(depts, road)["hasChildren"], (string)node(depts, patrol)["parentId"]));
        var both = Api.Get("Department/GetOrganizeTreeJson", new { token })["data"];
        // The combined tree hangs departments under their organisation, tagged "Department".
        // Qiqihar has no children there.
        Assert.Equal((root, false, "Department"), ((string)node(both, office)["parentId"], (bool)node(both, qiqihar)["hasChildren"], (string)node(both, office)["AttributeValue"]));
        var list = (JArray)Api.Get("Department/GetDepartmentList", new { token, OrganizeId = root })["data"];
        // The root's departments come back in this order, and an empty OrganizeId gives the
        // parameter error.
        Assert.Equal(new[] { "办公室", "养护科" }, list.Select(d => (string)d["FullName"]));
        Assert.Equal("参数错误！", (string)Api.Get("Department/GetDepartmentList", new { token, OrganizeId = "" })["info"]);
    }
}
