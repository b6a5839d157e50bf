/*
 * Two Web API filters and the mode enum that one of them takes. AjaxOnlyAttribute answers 404
 * unless the request carries X-Requested-With: XMLHttpRequest. HandlerAuthorizeAttribute answers
 * 401 when enforcement is on and OperatorProvider has no current operator. Setting
 * actionContext.Response in either filter ends the request before the action runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using EvlaTro.Application.Code;

namespace EvlaTro.SOA.SSO
{
    /// <summary>
    /// [AjaxOnly]：仅接受 X-Requested-With: XMLHttpRequest 的请求；[AjaxOnly(false)]：不限
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class AjaxOnlyAttribute : ActionFilterAttribute
    {
        public bool Ignore { get; private set; }
        /// <summary>
        /// The flag is stored inverted: the default true means the check is made, and false
        /// switches it off.
        /// </summary>
        public AjaxOnlyAttribute(bool ajaxOnly = true) { Ignore = !ajaxOnly; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (Ignore) return;
            // Contains compares exactly and case-sensitively, so a header value of
            // "xmlhttprequest" is rejected.
            if (!actionContext.Request.Headers.TryGetValues("X-Requested-With", out var values) || !values.Contains("XMLHttpRequest"))
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.NotFound);
        }
    }

    public enum PermissionMode
    {
        /// <summary>执行权限验证</summary>
        Enforce,
        /// <summary>忽略</summary>
        Ignore
    }

    /// <summary>
    /// 权限验证：Enforce 时只接受有有效会话令牌的请求
    /// </summary>
    public class HandlerAuthorizeAttribute : AuthorizationFilterAttribute
    {
        public PermissionMode Mode { get; private set; }
        public HandlerAuthorizeAttribute(PermissionMode mode = PermissionMode.Enforce) { Mode = mode; }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            if (Mode == PermissionMode.Enforce && OperatorProvider.Provider.Current() == null)
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized);
        }
    }
}
