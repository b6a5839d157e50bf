/*
 * Posts a JSON query in the URL and files as a multipart body. It asserts a 2xx answer and returns
 * the parsed JSON reply.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaTro.SOA.SSO.Tests;

public static partial class Api
{
    /// <summary>POSTs queryJson in the URL and the files as a multipart body (name, content).</summary>
    public static JObject Upload(string controllerAction, object query, params (string fileName, byte[] content)[] files)
    {
        // A null query is sent as the JSON text null, whereas Url omits the parameter entirely.
        string url = BaseUrl + "/api/" + controllerAction + "?queryJson=" + Uri.EscapeDataString(JsonConvert.SerializeObject(query));
        var body = new MultipartFormDataContent();
        // Files go in parts named file0, file1 and so on, in argument order, each keeping its own
        // file name.
        for (int i = 0; i < files.Length; i++) body.Add(new ByteArrayContent(files[i].content), "file" + i, files[i].fileName);
        var response = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = body });
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, url + " -> " + (int)response.StatusCode + " " + text);
        return JObject.Parse(text);
    }
}
