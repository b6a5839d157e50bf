/*
 * Checks the Rule controller's accounts (masters), groups, actions and the links between them,
 * plus field rules and managing-unit codes. Login/CheckLogin and CheckLoginMobile confirm that
 * account changes take effect. One static token serves all tests, and U() makes unique names so
 * rows from other tests in the shared database do not interfere. NewMaster and NewGroup create an
 * item through the API and read back its id by name. NewAction writes straight to the table with
 * SQL.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class RuleTests
{
    private static readonly string token = (string)Api.Login(Api.NewAccount())["data"]["token"];
    /// <summary>
    /// "u" followed by 10 hex characters, for 11 characters in all.
    /// </summary>
    private static string U() => "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
    private static JObject Get(string action, object q) => Api.Get("Rule/" + action, q);
    private static JObject Post(string action, object q) => Api.Send(HttpMethod.Post, "Rule/" + action, q);
    /// <summary>
    /// Sorts the picked column so comparisons do not depend on the order the server returns rows
    /// in.
    /// </summary>
    private static string[] Col(JObject r, string name) => ((JArray)r["data"]).Select(t => (string)t[name]).OrderBy(s => s).ToArray();

    private static string NewMaster(string login, string pwd = "pw1", string name = null)
    {
        // InsertMaster answers with the affected-row count; the id is then taken from the first
        // row found by login name.
        Assert.Equal(1, (int)Post("InsertMaster", new { token, MasterName = name ?? login, LoginName = login, PassWord = pwd, WhetherToEnable = 1 })["data"]);
        return (string)Get("GetSelectAllMasterByLoginName", new { token, loginName = login })["data"][0]["MasterId"];
    }

    private static string NewGroup()
    {
        string name = U();
        Assert.Equal(1, (int)Post("InsertGroup", new { token, GroupName = name })["data"]);
        return (string)Get("GetSelectGroupManagerByName", new { token, groupName = name })["data"]["GroupId"];
    }

    private static string NewAction(int type)
    {
        string id = U();
        // Actions are inserted with SQL, with ActionName equal to the id, and carry the given
        // ActionTypeid.
        Api.Scalar("insert into M_T_Rule_Action (ActionId, ActionName, ActionTypeid) values (@id, @id, @type)", new { id, type });
        return id;
    }

    /// <summary>
    /// Web login takes no token and uses a fixed device value unless one is given.
    /// </summary>
    private static JObject WebLogin(string user, string pwd, string mac = "m") => Api.Get("Login/CheckLogin", new { username = user, password = pwd, macadd = mac });

    [Fact]
    public void Inserted_account_logs_in_and_changes_its_password()
    {
        string login = U();
        NewMaster(login, "old-pw");
        Assert.Equal("登录成功", (string)WebLogin(login, "old-pw")["info"]);

        // A wrong old password is refused, and the account's password stays unchanged.
        Assert.Equal("账户验证失败或者参数提交错误！", (string)Post("UpdateUserPassword", new { token, LoginName = login, OldPassWord = "wrong", PassWord = "new-pw" })["info"]);
        Assert.Equal(1, (int)Post("UpdateUserPassword", new { token, LoginName = login, OldPassWord = "old-pw", PassWord = "new-pw" })["data"]);
        Assert.Equal("登录成功", (string)WebLogin(login, "new-pw")["info"]);
        // Once the password is changed, the old one no longer logs in.
        Assert.Equal("账户验证失败或者参数提交错误！", (string)WebLogin(login, "old-pw")["info"]);
    }

    [Fact]
    public void InsertMaster_without_login_name_is_refused()
    {
        // Without LoginName the insert is refused with the message in data.
        var r = Post("InsertMaster", new { token, MasterName = "x", PassWord = "p", WhetherToEnable = 1 });
        Assert.Equal("参数异常！", (string)r["data"]);
        // The same message comes back when the action-link update gets an empty insert list and no
        // delete list.
        Assert.Equal("参数异常！", (string)Post("UpdateActionMasterByMasterId", new { token, masterId = "x", insertActionId = "" })["data"]);
    }

    [Fact]
    public void GetSelectAllMaster_pages_by_keyword()
    {
        string key = U();
        // Three masters named key+a, key+b and key+c, each with a random login.
        foreach (var n in new[] { "a", "b", "c" }) NewMaster(U(), name: key + n);
        // With 3 matches, 2 rows per page and descending names, page 1 holds c and b, so page 2 of
        // 2 holds only a.
        var r = (JObject)Get("GetSelectAllMaster", new { token, keyword = key, rows = 2, page = 2, sidx = "MasterName", sord = "desc" })["data"];
        Assert.Equal(new[] { 3, 2, 2 }, new[] { (int)r["records"], (int)r["total"], (int)r["page"] });
        Assert.Equal(key + "a", (string)Assert.Single((JArray)r["rows"])["MasterName"]);
    }

    [Fact]
    public void UpdateMaster_MacAdd_reset_state_and_delete_act_on_the_account()
    {
        string login = U(), id = NewMaster(login, "pw");
        // UpdateMaster also replaces the password; the stored Dqbh is expected to come back with
        // its name in Dqbhmc.
        Assert.Equal(1, (int)Post("UpdateMaster", new { token, MasterId = id, Telephone = "13900000001", PassWord = "neu-1", Dqbh = "230102" })["data"]);
        var master = Get("GetSelectAllMasterByMasterId", new { token, masterId = id })["data"][0];
        Assert.Equal(("13900000001", "230102", "道里区"), ((string)master["Telephone"], (string)master["Dqbh"], (string)master["Dqbhmc"]));
        Assert.Equal(("账户验证失败或者参数提交错误！", "登录成功"), ((string)WebLogin(login, "pw")["info"], (string)WebLogin(login, "neu-1")["info"]));

        var mobile = new { username = login, password = "neu-1", macadd = "11-11" };
        // A mobile login from device 11-11 succeeds, after which a different device value is
        // refused until GetUpdateMasterMacAdd is called for the account.
        var data = Api.Get("Login/CheckLoginMobile", mobile)["data"];
        Assert.Equal(("230102", "道里区"), ((string)data["Dqbh"], (string)data["Dqbhmc"]));
        Assert.Equal("您登录的账号与该设备不匹配！", (string)Api.Get("Login/CheckLoginMobile", mobile with { macadd = "22-22" })["info"]);
        Assert.Equal(1, (int)Get("GetUpdateMasterMacAdd", new { token, MasterId = id })["data"]);
        Assert.Equal(1, (int)Api.Get("Login/CheckLoginMobile", mobile with { macadd = "22-22" })["code"]);

        // With WhetherToEnable 0, web login answers "not authorized" even with the right password.
        Assert.Equal(1, (int)Get("GetUpdateMasterSate", new { token, masterId = id, WhetherToEnable = 0 })["code"]);
        Assert.Equal("账户未授权！请联系管理员。", (string)WebLogin(login, "neu-1")["info"]);

        string group = NewGroup();
        // A group link is added first so the delete below can be seen to drop the master's links
        // as well.
        Post("UpdateMasterGroupByMasterId", new { token, masterId = id, createMasterId = id, insertGroupId = group, deleteGroupId = "" });
        // Delete answers with "1" as a string.
        Assert.Equal("1", (string)Get("GetDeleteMasterByMasterId", new { token, masterId = id })["data"]);
        Assert.Empty((JArray)Get("GetSelectAllMasterByMasterId", new { token, masterId = id })["data"]);
        Assert.DoesNotContain(id, Col(Get("GetSelectAllMasterGroup", new { token }), "MasterId"));
    }

    [Fact]
    public void Groups_are_inserted_renamed_listed_and_deleted_with_their_links()
    {
        string group = NewGroup(), name = U(), action = NewAction(1006);
        Assert.Equal(1, (int)Post("UpdateGroup", new { token, GroupId = group, GroupName = name })["data"]);
        Assert.Equal(name, (string)Get("GetSelectAllGroupManagerByGroupId", new { token, groupId = group })["data"][0]["GroupName"]);
        Assert.True(((JArray)Get("GetSelectAllGroupManager", new { token, rows = 1 })["data"]).Count == 1);

        // A group with an action link is deleted, and the group's action links must go with it.
        Post("UpdateActionGroupByGroupId", new { token, groupId = group, insertActionId = action, deleteActionId = "" });
        Assert.Equal("1", (string)Get("GetDeleteGroupByGroupId", new { token, groupId = group })["data"]);
        Assert.Empty((JArray)Get("GetSelectAllGroupManagerByGroupId", new { token, groupId = group })["data"]);
        Assert.Empty((JArray)Get("GetSelectAllActionGroupByGroupId", new { token, groupId = group })["data"]);
    }

    [Fact]
    public void Master_group_links_follow_the_add_and_remove_lists()
    {
        string m1 = NewMaster(U()), m2 = NewMaster(U()), g1 = NewGroup(), g2 = NewGroup();
        // The insert list can be an array; the unknown group id is not counted, so the reply is
        // "2" for the two real groups.
        Assert.Equal("2", (string)Post("UpdateMasterGroupByMasterId", new { token, masterId = m1, createMasterId = m2, insertGroupId = new[] { g1, g2, "no-such-group" }, deleteGroupId = new string[0] })["data"]);
        // Ids can also come as a string; removing g1 leaves only g2, recorded with m2 as its
        // creator.
        Post("UpdateMasterGroupByMasterId", new { token, masterId = m1, createMasterId = m2, insertGroupId = "", deleteGroupId = g1 });
        var byMaster = Get("GetSelectAllMasterGroupByMasterId", new { token, masterId = m1 });
        Assert.Equal(new[] { g2 }, Col(byMaster, "GroupId"));
        Assert.Equal(m2, (string)byMaster["data"][0]["CreateMasterId"]);

        // The JSON-body form of the by-group update takes comma-separated ids, and a trailing
        // comma is accepted.
        var body = Api.JsonBody(new { token, groupId = g2, createMasterId = m1, insertMasterId = m2, deleteMasterId = m1 + "," });
        Assert.Equal("2", (string)Api.PostBody("Rule/UpdateMasterGroupByGroupId", null, body)["data"]);
        Assert.Equal(new[] { m2 }, Col(Get("GetSelectAllMasterGroupByGroupId", new { token, groupId = g2 }), "MasterId"));
        Assert.Contains(m2, Col(Get("GetSelectAllMasterGroup", new { token }), "MasterId"));
    }

    [Fact]
    public void Actions_of_a_master_are_its_own_and_its_groups()
    {
        // own and removed have ActionTypeid 1006; viaGroup has 1001.
        string m = NewMaster(U()), g = NewGroup(), own = NewAction(1006), viaGroup = NewAction(1001), removed = NewAction(1006);
        Post("UpdateMasterGroupByMasterId", new { token, masterId = m, createMasterId = m, insertGroupId = g, deleteGroupId = "" });
        Post("UpdateActionGroupByGroupId", new { token, groupId = g, insertActionId = new[] { viaGroup, removed }, deleteActionId = "" });
        // Removing a link through deleteActionId leaves only viaGroup on the group.
        Post("UpdateActionGroupByGroupId", new { token, groupId = g, insertActionId = "", deleteActionId = new[] { removed } });
        Post("UpdateActionMasterByMasterId", new { token, masterId = m, insertActionId = own, deleteActionId = "" });

        Assert.Equal(new[] { viaGroup }, Col(Get("GetSelectAllActionGroupByGroupId", new { token, groupId = g }), "ActionId"));
        Assert.Equal(new[] { own }, Col(Get("GetSelectAllActionMasterByMasterId", new { token, masterId = m }), "ActionId"));
        var all = Get("GetSelectAllActionByMasterId", new { token, masterId = m });
        // The master's full action list joins its direct action with its group's action, and the
        // removed one is absent.
        Assert.Equal(new[] { own, viaGroup }.OrderBy(s => s), Col(all, "ActionId"));
        Assert.Equal(1001, (int)all["data"].First(t => (string)t["ActionId"] == viaGroup)["ActionTypeid"]);
        // Removing a link does not delete the action itself.
        Assert.Contains(removed, Col(Get("GetSelectAllAction", new { token }), "ActionId"));
        Assert.Contains(viaGroup, Col(Get("GetSelectAllActionGroup", new { token }), "ActionId"));
        Assert.Contains(own, Col(Get("GetSelectAllActionMaster", new { token }), "ActionId"));
    }

    [Fact]
    public void Field_rules_are_saved_once_per_page_and_field()
    {
        string page = U();
        Post("SaveFormRuleIndex", new { token, theme = 3, IndexName = page, PropertyType = "Qlmc", EnabledStatus = "2" });
        // A second save for the same page and field replaces the first, so one Qlmc row remains,
        // with status 1.
        Post("SaveFormRuleIndex", new { token, theme = 3, IndexName = page, PropertyType = "Qlmc", EnabledStatus = "1" });
        Post("SaveFormRuleIndex", new { token, IndexName = page, PropertyType = "Qldm", EnabledStatus = "3" }); // no theme: default database
        var rules = ((JArray)Get("GetRuleIndexType", new { token, IndexName = page })["data"]).Select(t => $"{t["PropertyType"]}:{t["EnabledStatus"]}").OrderBy(s => s);
        Assert.Equal(new[] { "Qldm:3", "Qlmc:1" }, rules);
    }

    [Fact]
    public void Managing_unit_codes_of_a_master_are_replaced_as_a_whole()
    {
        string m = NewMaster(U());
        // Codes are accepted as an array here and as a comma string below; each save replaces the
        // whole set, so G1 is gone afterwards.
        Assert.Equal(1, (int)Api.PostBody("Rule/SaveFormGydwbmWithMasterId", null, Api.JsonBody(new { token, masterId = m, gydwbm = new[] { "G1", "G2" } }))["code"]);
        Api.PostBody("Rule/SaveFormGydwbmWithMasterId", null, Api.JsonBody(new { token, masterId = m, gydwbm = "G2,G3" }));
        Assert.Equal(new[] { "G2", "G3" }, Col(Get("GetGydwbmByMasterId", new { token, masterId = m }), "Gydwbm"));
    }
}
