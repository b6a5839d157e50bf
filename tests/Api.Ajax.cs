using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>AJAX request ([AjaxOnly]); parameters: query values (non-strings as JSON); body: an object sent as JSON, or HttpContent.</summary>
    public static HttpResponseMessage Call(HttpMethod method, string controllerAction, object parameters, object body = null)
    {
        var query = parameters == null ? "" : "?" + string.Join("&", parameters.GetType().GetProperties().Select(p =>
            p.Name + "=" + Uri.EscapeDataString(p.GetValue(parameters) is string s ? s : JsonConvert.SerializeObject(p.GetValue(parameters)))));
        var request = new HttpRequestMessage(method, BaseUrl + "/api/" + controllerAction + query);
        request.Headers.Add("X-Requested-With", "XMLHttpRequest");
        request.Content = body as HttpContent ?? (body == null ? null : new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json"));
        return client.Send(request);
    }

    /// <summary>Call, then assert HTTP 2xx and parse the JSON answer.</summary>
    public static JObject Ajax(HttpMethod method, string controllerAction, object parameters, object body = null)
    {
        var response = Call(method, controllerAction, parameters, body);
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, controllerAction + " -> " + (int)response.StatusCode + " " + text);
        return JObject.Parse(text);
    }

    /// <summary>A fresh account logged in on the web; returns its token and user id (MasterId).</summary>
    public static (string token, string userId) NewSession()
    {
        var data = Login(NewAccount())["data"];
        return ((string)data["token"], (string)data["userId"]);
    }
}
