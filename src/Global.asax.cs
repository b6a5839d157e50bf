/*
 * Configures Web API at start-up. Requests route as api/controller/action with an optional id, the
 * export-file filter is added to every action, and any Pagination parameter is bound from the URL
 * before other binding rules are tried.
 */
using System.Web;
using System.Web.Http;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
                config.Filters.Add(new Filter.ExportFileFilter());
                config.ParameterBindingRules.Insert(0, p => p.ParameterType == typeof(Pagination) ? new FromUriAttribute().GetBinding(p) : null);
            });
        }
    }
}
