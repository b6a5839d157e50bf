using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>Calls an action with plain URI parameters (uriParams' properties), an optional JSON body and, with ajax, X-Requested-With.</summary>
    public static JObject Call(HttpMethod method, string controllerAction, object uriParams, object body = null, bool ajax = false)
    {
        var pairs = uriParams == null ? new string[0] : uriParams.GetType().GetProperties().Select(p => p.Name + "=" + Uri.EscapeDataString(p.GetValue(uriParams)?.ToString() ?? ""));
        var request = new HttpRequestMessage(method, BaseUrl + "/api/" + controllerAction + "?" + string.Join("&", pairs));
        if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        if (ajax) request.Headers.Add("X-Requested-With", "XMLHttpRequest");
        var response = client.Send(request);
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, request.RequestUri + " -> " + (int)response.StatusCode + " " + text);
        return JObject.Parse(text);
    }

    /// <summary>Token of a fresh logged-in account, and its user id.</summary>
    public static (string token, string userId) NewSession()
    {
        var data = Login(NewAccount())["data"];
        return ((string)data["token"], (string)data["userId"]);
    }
}
