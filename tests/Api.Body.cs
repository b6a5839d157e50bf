using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>POSTs body as JSON (a model bound from the request body); returns the parsed reply.</summary>
    public static JObject Post(string controllerAction, object body)
    {
        var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        var response = client.PostAsync(BaseUrl + "/api/" + controllerAction, content).Result;
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, controllerAction + " -> " + (int)response.StatusCode + " " + text);
        return JObject.Parse(text);
    }
}
