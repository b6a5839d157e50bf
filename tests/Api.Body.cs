using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>POST with queryJson in the URL (none when query is null) and the given body (JSON text or multipart).</summary>
    public static JObject PostBody(string controllerAction, object query, HttpContent body)
    {
        string url = Url(controllerAction, query);
        var response = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = body });
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, url + " -> " + (int)response.StatusCode + " " + text);
        return JObject.Parse(text);
    }

    public static StringContent JsonBody(object body) => new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");

    /// <summary>POSTs body as JSON (a model bound from the request body); returns the parsed reply.</summary>
    public static JObject Post(string controllerAction, object body) => PostBody(controllerAction, null, JsonBody(body));
}
