/*
 * Tests the collect-type, thematic-table and collect-item controllers end to end, with one fresh
 * session shared by the class. Each test makes its own unique code, name or type id, so filters
 * return only its rows. It then saves, lists, reads and deletes those rows through the API.
 */
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class CollectTests
{
    /// <summary>
    /// Built once for the class; token is taken from it for every query.
    /// </summary>
    private static readonly (string token, string userId) session = Api.NewSession();
    private static readonly string token = session.token;
    /// <summary>
    /// Returns only the data member of the parsed reply.
    /// </summary>
    private static JToken Data(string controllerAction, object query) => Api.Get(controllerAction, query)["data"];

    [Fact]
    public void Collect_types_are_saved_listed_read_and_deleted()
    {
        string code = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // Without a TypeId, SaveForm creates a type and returns its new id.
        string crack = (string)Data("CollectType/SaveForm", new { token, CodeType = code, OptionName = "裂缝" });
        string pit = (string)Data("CollectType/SaveForm", new { token, CodeType = code, OptionName = "坑" });
        // Passing TypeId updates that type instead, and returns the same id.
        Assert.Equal(pit, (string)Data("CollectType/SaveForm", new { token, TypeId = pit, OptionName = "坑槽" }));

        Assert.Equal(new[] { "坑槽", "裂缝" }, Data("CollectType/GetOptionNameList", new { token, CodeType = code }).Select(t => (string)t["OptionName"]).ToArray());
        // Both options share the code, so a page of 10 holds exactly 2.
        Assert.Equal(2, ((JArray)Data("CollectType/GetPageListJson", new { token, CodeType = code, rows = 10, page = 1 })).Count);
        Assert.Contains(Data("CollectType/GetCodeTypeListJson", new { token }), t => (string)t["CodeType"] == code);
        Assert.Equal(code, (string)Assert.Single(Data("CollectType/GetEntityJson", new { token, TypeId = crack }))["CodeType"]);

        Assert.Equal("删除成功！", (string)Api.Get("CollectType/RemoveForm", new { token, TypeId = crack })["info"]);
        // After removal, GetEntityJson answers an empty array.
        Assert.Empty(Data("CollectType/GetEntityJson", new { token, TypeId = crack }));
    }

    [Fact]
    public void Thematic_tables_are_saved_listed_read_and_deleted()
    {
        string name = "统计" + Guid.NewGuid().ToString("N");
        // Xh behaves like TypeId: absent, it creates a table; present, it updates that table.
        string xh = (string)Data("CollectTable/SaveForm", new { token, TableName = name, CodeType = "lmbh" });
        // The update sends only the new TableName, yet the stored CodeType stays lmbh, as checked
        // below.
        Assert.Equal(xh, (string)Data("CollectTable/SaveForm", new { token, Xh = xh, TableName = name + "表" }));

        Assert.Equal(name + "表", (string)Assert.Single(Data("CollectTable/GetListJson", new { token, TableName = name }))["TableName"]);
        Assert.Single(Data("CollectTable/GetPageListJson", new { token, TableName = name, rows = 5, page = 1 }));
        Assert.Equal("lmbh", (string)Assert.Single(Data("CollectTable/GetEntityJson", new { token, Xh = xh }))["CodeType"]);

        Assert.Equal("删除成功！", (string)Api.Get("CollectTable/RemoveForm", new { token, Xh = xh })["info"]);
        Assert.Empty(Data("CollectTable/GetEntityJson", new { token, Xh = xh }));
    }

    [Fact]
    public void Items_are_saved_and_a_repeated_collection_turns_the_earlier_one_old()
    {
        string type = Guid.NewGuid().ToString();
        string Save(string wkt) => (string)Api.Send(HttpMethod.Post, "CollectItem/SaveFormCollect", new { token, TypeId = type, GeomFromText = wkt })["data"];
        // first and second share one point; elsewhere lies apart.
        string first = Save("POINT(126.6 45.7)"), elsewhere = Save("POINT(127 46)"), second = Save("POINT(126.6 45.7)");

        // Only second is checked before the states are read.
        Assert.Equal("请求成功！", (string)Api.Get("CollectItem/CheckItemEntity", new { token, ID = second })["info"]);
        var states = ((JArray)Data("CollectItem/GetPageListJson", new { token, TypeId = type, rows = 10, page = 1 })).ToDictionary(i => (string)i["ID"], i => (int)i["State"]);
        // first turns to state 0 once the same point is collected again, while elsewhere and
        // second stay at 1.
        Assert.Equal(new[] { 0, 1, 1 }, new[] { states[first], states[elsewhere], states[second] });

        var entity = Data("CollectItem/GetEntityJson", new { token, ID = first });
        Assert.Equal("POINT(126.6 45.7)", (string)entity["GeomFromText"]);
        // CreateUserId is the session's user id.
        Assert.Equal(session.userId, (string)entity["CreateUserId"]);
    }
}
