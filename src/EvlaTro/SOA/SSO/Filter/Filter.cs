/*
 * Replaces an action's response with the file that FileDownHelper.ExportCsv placed in the
 * request's Items. An action can therefore export by calling ExportCsv and returning anything.
 */
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http.Filters;
using EvlaTro.Util;

// 过滤器命名空间（控制器引用；特性见 EvlaTro.SOA.SSO）
namespace EvlaTro.SOA.SSO.Filter
{
    /// <summary>
    /// 导出：动作经 FileDownHelper.ExportCsv 放入当前请求的文件替换动作的响应（全局注册）
    /// </summary>
    public class ExportFileFilter : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext context)
        {
            if (context.Exception == null && HttpContext.Current?.Items[FileDownHelper.ExportKey] is HttpContent file)
                context.Response = new HttpResponseMessage(HttpStatusCode.OK) { Content = file };
        }
    }
}
