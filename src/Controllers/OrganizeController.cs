/*
 * Builds an organization tree rooted at a chosen organization, and returns the plain organization
 * list. The tree action takes OrganizeId from queryJson or, when that is missing or empty, from
 * the current operator's CompanyId. It then reshapes the cached list so the chosen organization
 * becomes a top-level node.
 */
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.BaseManage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.SystemManage;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 请求组织机构管理
    /// </summary>
    public class OrganizeController : ApiControllerBase
    {
        OrganizeBLL organizeBLL = new OrganizeBLL();
        OrganizeCache organizeCache = new OrganizeCache();

        #region 获取数据
        /// <summary>
        /// 根据用户组织Id获取树json
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetTreeJsonAsOrganizeId(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    var queryData = queryJson.ToJObject();
                    // The null-conditional keeps a missing key from throwing, so the fallback
                    // below covers both absent and empty values.
                    string OrganizeId = queryData["OrganizeId"]?.ToString();
                    if (String.IsNullOrEmpty(OrganizeId))
                    {
                        OrganizeId = OperatorProvider.Provider.Current().CompanyId;
                    }
                    //数据库查询
                    var data = organizeCache.GetList().ToList();
                    //移出当前机构的上级机构
                    if (data.Count() > 0)
                    {
                        // Only the chosen organization's direct parent is removed. For example,
                        // with R above A and A above A1, choosing A drops R, A is given parentId
                        // "0" below, and A1 stays under A. All other organizations stay in the
                        // list.
                        OrganizeEntity org = data.Where(t => t.OrganizeId == OrganizeId).FirstOrDefault();
                        // If the chosen id matches no organization, or its parent is not in the
                        // list, nothing is removed.
                        if (org != null && data.Where(t => t.OrganizeId == org.ParentId).Any())
                        {
                            data.RemoveAll(t => t.OrganizeId == org.ParentId);
                        }
                    }
                    //数据格式处理
                    var TreeList = new List<TreeEntity>();
                    // Declared outside the loop but reassigned for every item, so no value carries
                    // over between nodes.
                    bool hasChildren = false;
                    foreach (OrganizeEntity item in data)
                    {
                        TreeEntity tree = new TreeEntity();
                        hasChildren = data.Count(t => t.ParentId == item.OrganizeId) == 0 ? false : true;
                        tree.id = item.OrganizeId;
                        tree.text = item.FullName;
                        tree.value = item.OrganizeId;
                        tree.isexpand = true;
                        tree.complete = true;
                        tree.hasChildren = hasChildren;
                        // Forcing parentId "0" makes the chosen organization a root, even though
                        // its stored ParentId still names the removed parent.
                        if (item.OrganizeId == OrganizeId)
                        {
                            tree.parentId = "0";
                        }
                        else
                        {
                            tree.parentId = item.ParentId;
                        }
                        TreeList.Add(tree);
                    }
                    //返回请求结果
                    return Success(
                            "请求成功！",
                            TreeList);
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 获取组织机构数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetOrganizeList()
        {
            try
            {
                // There is no CheckQueryParams or filtering here; the business layer's list is
                // returned as it comes.
                IEnumerable<OrganizeEntity> data = organizeBLL.GetOrganizeList();
                return Success(
                            "请求成功！",
                            data);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
    }
}
