/*
 * Builds tree nodes for departments and organizations, and a flat department list for one
 * organization. Each action first runs CheckQueryParams and passes a non-empty response back
 * unchanged. The combined organization tree joins both kinds of record in one list by pointing
 * top-level departments at their organization's id. Each node's hasChildren flag comes from
 * counting matching ParentId values in the same list.
 */
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Entity.BaseManage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 部门
    /// </summary>
    public class DepartmentController : ApiControllerBase
    {
        /// <summary>
        /// Shared by all actions of one controller instance. GetTreeJson reads departments from
        /// departmentCache, while the other two actions read them through departmentBLL.
        /// </summary>
        OrganizeCache organizeCache = new OrganizeCache();
        DepartmentBLL departmentBLL = new DepartmentBLL();
        DepartmentCache departmentCache = new DepartmentCache();

        #region 获取数据
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetTreeJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    //查询条件
                    var organizeId = queryJson.ToJObject()["OrganizeId"].ToString();
                    //数据库查询
                    var data = departmentCache.GetList(organizeId).ToList();
                    //数据格式处理
                    var TreeList = new List<TreeEntity>();
                    // If OrganizeId is missing from queryJson, the indexer above yields null and
                    // ToString throws, which ends in the catch block. Each Count inside this loop
                    // scans the whole list, so building the tree takes one pass per department.
                    foreach (DepartmentEntity item in data)
                    {
                        TreeEntity tree = new TreeEntity();
                        // True when any department in this list names this one as ParentId. For
                        // example, A (id 1) and B (ParentId 1) give A true and B false.
                        bool hasChildren = data.Count(t => t.ParentId == item.DepartmentId) == 0 ? false : true;
                        tree.id = item.DepartmentId;
                        tree.text = item.FullName;
                        tree.value = item.DepartmentId;
                        // Every node is sent expanded and marked complete, and the whole list goes
                        // out in one response.
                        tree.isexpand = true;
                        tree.complete = true;
                        tree.hasChildren = hasChildren;
                        tree.parentId = item.ParentId;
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
        /// 获取组织树json
        /// </summary>
        /// <returns></returns>
        public HttpResponseMessage GetOrganizeTreeJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    //数据库查询
                    var organizeData = organizeCache.GetList();
                    var departmentData = departmentBLL.GetList();
                    //数据格式处理
                    var TreeList = new List<TreeEntity>();
                    foreach (OrganizeEntity item in organizeData)
                    {
                        TreeEntity tree = new TreeEntity();
                        // An organization has children if another organization has it as ParentId.
                        // Failing that, it has children if any department carries its OrganizeId,
                        // so an organization with only departments still gets true.
                        bool hasChildren = organizeData.Count(t => t.ParentId == item.OrganizeId) == 0 ? false : true;
                        if (hasChildren == false)
                        {
                            hasChildren = departmentData.Count(t => t.OrganizeId == item.OrganizeId) == 0 ? false : true;
                        }
                        tree.id = item.OrganizeId;
                        tree.text = item.FullName;
                        tree.value = item.OrganizeId;
                        tree.parentId = item.ParentId;
                        tree.isexpand = true;
                        tree.complete = true;
                        tree.hasChildren = hasChildren;
                        // Attribute "Sort" with the value "Organize" or "Department" tells the two
                        // record kinds apart, since they share the same id and parentId fields.
                        tree.Attribute = "Sort";
                        tree.AttributeValue = "Organize";
                        TreeList.Add(tree);
                    }
                    foreach (DepartmentEntity item in departmentData)
                    {
                        TreeEntity tree = new TreeEntity();
                        // Department nodes count only child departments.
                        bool hasChildren = departmentData.Count(t => t.ParentId == item.DepartmentId) == 0 ? false : true;
                        tree.id = item.DepartmentId;
                        tree.text = item.FullName;
                        tree.value = item.DepartmentId;
                        // A ParentId of "0" marks a top-level department, which is hung under its
                        // organization's id. For example, department D with ParentId "0" and
                        // OrganizeId O gets parentId O.
                        if (item.ParentId == "0")
                        {
                            tree.parentId = item.OrganizeId;
                        }
                        else
                        {
                            tree.parentId = item.ParentId;
                        }
                        tree.isexpand = true;
                        tree.complete = true;
                        tree.hasChildren = hasChildren;
                        tree.Attribute = "Sort";
                        tree.AttributeValue = "Department";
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
        /// 获取部门列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetDepartmentList(string queryJson)
        {
            try
            {
                HttpResponseMessage response = this.CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // A present but empty OrganizeId fails IsEmpty and gets a parameter error,
                    // while a missing key throws and lands in the catch block.
                    object organizeId = queryJson.ToJObject()["OrganizeId"].ToString();
                    if (!organizeId.IsEmpty())
                    {
                        IEnumerable<DepartmentEntity> data = departmentBLL.GetDepartmentList(organizeId.ToString());
                        return Success("请求成功！", data);
                    }
                    else
                    {
                        return Error("参数错误！");
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion
    }
}
