/*
 * Sends files back from Web API actions in two ways. DownLoadold throws HttpResponseException
 * carrying a stream of a disk file, which Web API turns into the response, so code after the call
 * never runs. ExportCsv builds a CSV in memory and leaves it in HttpContext.Current.Items under
 * ExportKey, for ExportFileFilter to swap in after the action returns. FileExists and
 * IsServerScript are checks on paths and names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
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
        /// 扩展名是否会被站点当作程序执行（上传文件不得以之存入站点目录）
        /// </summary>
        public static bool IsServerScript(string fileName) => ".aspx,.asmx,.ashx,.asax,.ascx,.master,.axd,.svc,.rem,.soap,.cshtml,.vbhtml,.config".Split(',').Contains(Path.GetExtension(fileName).ToLowerInvariant());

        /// <summary>
        /// 以该文件作为当前请求的响应（附件名为空时取文件名）：抛出 HttpResponseException 结束 Web API 动作
        /// </summary>
        public static void DownLoadold(string filePath, string name)
        {
            // The response content owns the file stream and disposes it after sending.
            var content = new StreamContent(File.OpenRead(filePath));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            // The name is URL-encoded so that non-ASCII names survive as %XX escapes in the
            // header.
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = HttpUtility.UrlEncode(string.IsNullOrEmpty(name) ? Path.GetFileName(filePath) : name) };
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.OK) { Content = content });
        }

        public const string ExportKey = "ExportFile";

        /// <summary>
        /// 导出 CSV（UTF-8 带 BOM，首行为列名）作为当前请求的附件：放入 HttpContext.Current.Items，ExportFileFilter 以之替换动作的响应
        /// </summary>
        public static void ExportCsv(DataTable table, string fileName)
        {
            var lines = new List<string> { string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Csv(c.ColumnName))) };
            // Convert.ToString turns DBNull into an empty string, so null cells become empty
            // fields.
            lines.AddRange(table.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray.Select(v => Csv(Convert.ToString(v))))));
            // GetPreamble supplies the UTF-8 byte order mark ahead of the text. Every line,
            // including the last, ends in CRLF.
            var content = new ByteArrayContent(new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(string.Join("\r\n", lines) + "\r\n")).ToArray());
            content.Headers.ContentType = new MediaTypeHeaderValue("text/csv") { CharSet = "utf-8" };
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = fileName };
            HttpContext.Current.Items[ExportKey] = content;
        }

        /// <summary>
        /// Quotes a field only when it holds a comma, a quote or a line break, doubling any inner
        /// quotes: a"b becomes "a""b", while plain abc stays abc.
        /// </summary>
        private static string Csv(string value) => value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
    }
}
