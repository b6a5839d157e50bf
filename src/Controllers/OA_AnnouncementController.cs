/*
 * Declares an announcement controller on ApiControllerBase with no members of its own, so it adds
 * no actions here.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.ItemManage;
using EvlaTro.Util.Extension;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class OA_AnnouncementController : ApiControllerBase
    {
    }
}
