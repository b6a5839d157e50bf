using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace EvlaTro.Util
{
    /// <summary>
    /// 文件下载
    /// </summary>
    public static class FileDownHelper
    {
        public static bool FileExists(string fileName) => File.Exists(fileName);

        /// <summary>
        /// 以该文件作为当前请求的响应（附件名为空时取文件名）：抛出 HttpResponseException 结束 Web API 动作
        /// </summary>
        public static void DownLoadold(string filePath, string name)
        {
            var content = new StreamContent(File.OpenRead(filePath));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = HttpUtility.UrlEncode(string.IsNullOrEmpty(name) ? Path.GetFileName(filePath) : name) };
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.OK) { Content = content });
        }
    }
}
