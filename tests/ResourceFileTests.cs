/*
 * Drives the MyResourceFile endpoints end to end through the Api helper and checks their JSON
 * replies. Each test opens a new session, builds the same layout with Arrange, then runs listing,
 * tree, search, move, share or recycle-bin actions against it. Post, List and Names wrap the
 * calls: they add the controller prefix and pull out the "data" rows or the file names. The
 * exact-list assertions expect listings to be scoped by the session token, so each test sees only
 * the items its own session created.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public class ResourceFileTests
{
    /// <summary>
    /// Route prefix put in front of every action name used in this class.
    /// </summary>
    private const string C = "MyResourceFile/";

    /// <summary>
    /// uriParams goes into the query string and body is sent separately, so a call can put the
    /// token in either place.
    /// </summary>
    private static JObject Post(string action, object uriParams, object body = null) => Api.Ajax(HttpMethod.Post, C + action, uriParams, body);
    /// <summary>
    /// Casts "data" to an array, so an action that answers with an object or null makes the cast
    /// fail instead of the assertion.
    /// </summary>
    private static JArray List(string action, object query) => (JArray)Api.Get(C + action, query)["data"];
    private static string[] Names(JArray rows) => rows.Select(r => (string)r["FileName"]).ToArray();

    /// <summary>A folder "资料" holding 报告.docx, and 照片.png at the root; returns (folderId, docId, imageId).</summary>
    private static (string folder, string doc, string image) Arrange(string token)
    {
        // The folder is made first so its id can be read back from the tree, which must hold
        // exactly this one folder for Assert.Single to pass.
        Assert.Equal("操作成功。", (string)Post("SaveFolderForm", null, new { token, FolderName = "资料" })["info"]);
        string folder = (string)Assert.Single(List("GetTreeJson", new { token }))["id"];
        // An empty keyValue makes SaveFileForm create a new row, and FolderId places the document
        // inside the folder; the image below has no FolderId and stays at the root.
        Post("SaveFileForm", new { keyValue = "", token }, new { FolderId = folder, FileName = "报告.docx", FileExtensions = ".docx" });
        Post("SaveFileForm", new { keyValue = "", token }, new { FileName = "照片.png", FileExtensions = ".png" });
        // Takes the first search hit, which works because each name is unique within this session.
        string Id(string name) => (string)List("GetSearchListJson", new { token, keyword = name })[0]["FileId"];
        return (folder, Id("报告"), Id("照片"));
    }

    [Fact]
    public void A_user_creates_lists_searches_moves_and_reads_folders_and_files()
    {
        var (token, _) = Api.NewSession();
        var (folder, doc, image) = Arrange(token);
        Post("SaveFolderForm", null, new { token, FolderName = "子目录", ParentId = folder });

        var tree = List("GetTreeJson", new { token });
        // Sorting by length puts the root folder (parentId 0) before the subfolder; the root
        // folder reports hasChildren True only because the subfolder was just added under it.
        Assert.Equal(new[] { "资料:0:True", "子目录:" + folder + ":False" }, tree.Select(t => $"{t["text"]}:{t["parentId"]}:{t["hasChildren"]}").OrderBy(t => t.Length).ToArray());
        Assert.Equal(new[] { "资料", "照片.png" }, Names(List("GetListJson", new { token })));
        Assert.Equal(new[] { "子目录", "报告.docx" }, Names(List("GetListJson", new { token, folderId = folder })));
        // Documents and images are split by extension, so the .docx shows only here and the .png
        // only in the image list.
        Assert.Equal(new[] { "报告.docx" }, Names(List("GetDocumentListJson", new { token })));
        Assert.Equal(new[] { "照片.png" }, Names(List("GetImageListJson", new { token })));

        // A workflow row keyed by the document id must show up as ActivityName and IsFinish on
        // that file's listing row.
        Api.Scalar("insert into WFProcessInstanceEntity (ProcessId, KeyValue, ActivityName, IsFinish) values (uuid(), @doc, '审核', 0)", new { doc });
        var row = List("GetListJson", new { token, folderId = folder }).Single(r => (string)r["FileId"] == doc);
        Assert.Equal("审核:0", row["ActivityName"] + ":" + row["IsFinish"]);

        // After the image moves into the folder, the root listing holds only the folder.
        Assert.Equal("操作成功。", (string)Post("SaveMoveForm", new { keyValue = image, moveFolderId = folder, fileType = "file" })["info"]);
        Assert.Equal(folder, (string)Api.Ajax(HttpMethod.Get, C + "GetFileFormJson", new { keyValue = image })["data"]["FolderId"]);
        Assert.Equal("资料", (string)Api.Ajax(HttpMethod.Get, C + "GetFolderFormJson", new { keyValue = folder })["data"]["FolderName"]);
        Assert.Equal(new[] { "资料" }, Names(List("GetListJson", new { token })));
    }

    [Fact]
    public void Shared_items_are_seen_by_other_users_until_unshared()
    {
        var (token, _) = Api.NewSession();
        var (folder, doc, image) = Arrange(token);
        var (other, _) = Api.NewSession();

        Assert.Equal("共享成功。", (string)Post("ShareFile", new { keyValue = folder, IsShare = 1, fileType = "folder" })["info"]);
        Post("ShareFile", new { keyValue = doc, IsShare = 1, fileType = "file" });
        Assert.Equal(new[] { "资料", "报告.docx" }, Names(List("GetMyShareListJson", new { token })).OrderBy(n => n.Length).ToArray());
        Assert.Contains(Names(List("GetOthersShareListJson", new { token = other })), n => n == "报告.docx");
        Assert.DoesNotContain(List("GetOthersShareListJson", new { token }), r => (string)r["FileId"] == doc);

        Post("ShareFile", new { keyValue = doc, IsShare = 0, fileType = "file" });
        Assert.DoesNotContain(List("GetOthersShareListJson", new { token = other }), r => (string)r["FileId"] == doc);
    }

    [Fact]
    public void Recycle_bin_takes_restores_and_removes_for_good()
    {
        var (token, _) = Api.NewSession();
        var (folder, doc, image) = Arrange(token);
        Assert.Equal("删除成功。", (string)Post("RemoveForm", null, new { token, FileId = folder, FileType = "folder" })["info"]);
        Post("RemoveForm", null, new { token, FileId = image, FileType = "file" });
        // Both root items are gone, and the document inside the removed folder is not listed at
        // the root either.
        Assert.Empty(List("GetListJson", new { token }));
        // Only the two items removed directly show in the bin, not the document carried along
        // inside the folder.
        Assert.Equal(new[] { "资料", "照片.png" }, Names(List("GetRecycledListJson", new { token })).OrderBy(n => n.Length).ToArray());

        // RestoreFile reads its keys from one serialized JSON query value, and the type is written
        // "Folder" here, capitalized.
        string restore = JsonConvert.SerializeObject(new { token, FileId = folder, FileType = "Folder" });
        Assert.Equal("还原成功。", (string)Post("RestoreFile", new { queryJson = restore })["info"]);
        Assert.Equal("删除成功。", (string)Post("ThoroughRemoveForm", new { keyValue = image, fileType = "file" })["info"]);
        Assert.Empty(List("GetRecycledListJson", new { token }));
        Assert.Equal(new[] { "资料" }, Names(List("GetListJson", new { token })));
        // After a permanent removal the form lookup answers with null data, not with an error.
        Assert.Equal(JTokenType.Null, Api.Ajax(HttpMethod.Get, C + "GetFileFormJson", new { keyValue = image })["data"].Type);

        // Leaving out FileId is refused with the parameter-error message.
        Assert.Equal("参数错误！", (string)Post("RemoveForm", null, new { token, FileType = "file" })["info"]);
    }
}
