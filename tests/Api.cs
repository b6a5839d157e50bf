/*
 * Shared test helpers that call the running service over HTTP and read or write its MariaDB
 * database directly. Every query object travels as a single JSON queryJson URL parameter. Send,
 * Upload and PostBody assert a 2xx status before parsing the reply as JSON. Addresses and the
 * connection string come from environment variables, with local defaults. Parallel test execution
 * is switched off for the assembly, so tests use the shared server and database one at a time.
 */
using System.Net.Http;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvlaTro.SOA.SSO.Tests;

/// <summary>
/// Calls the running service over HTTP; arranges in MariaDB only what the API cannot create.
/// </summary>
public static partial class Api
{
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("EVLATRO_BASE_URL") ?? "http://127.0.0.1:8080";
    public static readonly string PushUrl = Environment.GetEnvironmentVariable("EVLATRO_PUSH_URL") ?? "http://127.0.0.1:8089";
    public static readonly string Db = Environment.GetEnvironmentVariable("EVLATRO_DB") ?? "Server=127.0.0.1;Port=3307;Database=evlatro;Uid=evlatro;Pwd=evlatro;CharSet=utf8mb4";
    /// <summary>Stored form of the password "123456" (the seed account's).</summary>
    public const string Password123456 = "08ecaac347b4e36f527f223287b92550";
    /// <summary>
    /// One client serves every helper, and each request may take up to 120 seconds.
    /// </summary>
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(120) };

    public static JObject Get(string controllerAction, object query) => Send(HttpMethod.Get, controllerAction, query);

    public static JObject Send(HttpMethod method, string controllerAction, object query)
    {
        string url = Url(controllerAction, query);
        var response = client.Send(new HttpRequestMessage(method, url));
        string body = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, url + " -> " + (int)response.StatusCode + " " + body);
        return JObject.Parse(body);
    }

    /// <summary>
    /// The query object is serialized and escaped into one parameter. For example, new { token =
    /// "x" } becomes ?queryJson=%7B%22token%22%3A%22x%22%7D.
    /// </summary>
    private static string Url(string controllerAction, object query) =>
        BaseUrl + "/api/" + controllerAction + (query == null ? "" : "?queryJson=" + Uri.EscapeDataString(JsonConvert.SerializeObject(query)));

    /// <summary>GETs an export: asserts a CSV attachment and returns its lines, the column names first.</summary>
    public static string[] Csv(string controllerAction, object query)
    {
        var response = client.Send(new HttpRequestMessage(HttpMethod.Get, Url(controllerAction, query)));
        // Checks the disposition and the media type together, so a failure shows both values.
        Assert.Equal(("attachment", "text/csv"), (response.Content.Headers.ContentDisposition?.DispositionType, response.Content.Headers.ContentType?.MediaType));
        // A leading byte-order mark is dropped and empty lines are removed, so element 0 is the
        // header row.
        return response.Content.ReadAsStringAsync().Result.TrimStart('\uFEFF').Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Fetches, as a JSON array, what the push service holds for target.
    /// </summary>
    public static JArray Pushes(string target) => JArray.Parse(client.GetStringAsync(PushUrl + "/pushes?target=" + Uri.EscapeDataString(target)).Result);

    /// <summary>
    /// Runs SQL and returns the first column of the first row. Each property of args becomes an
    /// @-named parameter.
    /// </summary>
    public static object Scalar(string sql, object args = null)
    {
        using var db = new MySqlConnection(Db);
        db.Open();
        using var command = new MySqlCommand(sql, db);
        if (args != null)
            foreach (var p in args.GetType().GetProperties()) command.Parameters.AddWithValue("@" + p.Name, p.GetValue(args));
        return command.ExecuteScalar();
    }

    /// <summary>
    /// Admin token kept between calls and sent back on each login.
    /// </summary>
    private static string adminToken;

    /// <summary>A fresh account with password 123456, made by the seed admin through Rule/InsertMaster; returns its login name.</summary>
    public static string NewAccount(int enabled = 1, string dqbh = "230000")
    {
        // Logs the seed admin in on every call, passing the previous token. The reply's token
        // replaces the cached one.
        adminToken = (string)Get("Login/CheckLogin", new { username = "admin", password = "123456", macadd = "m", token = adminToken })["data"]["token"];
        // "t" plus 12 hex characters gives each call a distinct login name.
        string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
        var r = Send(HttpMethod.Post, "Rule/InsertMaster", new { token = adminToken, LoginName = name, PassWord = "123456", MasterName = name, Dept = "测试科", WhetherToEnable = enabled, Dqbh = dqbh });
        // The insert action answers data 1 on success.
        Assert.Equal(1, (int)r["data"]);
        return name;
    }

    /// <summary>
    /// mobile chooses the mobile login action. Every account made here has password 123456.
    /// </summary>
    public static JObject Login(string user, string mac = "AA:BB:CC:00:11:22", bool mobile = false) =>
        Get(mobile ? "Login/CheckLoginMobile" : "Login/CheckLogin", new { username = user, password = "123456", macadd = mac });
}
