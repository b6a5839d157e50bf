/*
 * Exposes user management over HTTP GET and POST actions: trees of organizations, departments and
 * users, user lists and pages, single-record lookups, account checks, saving and password changes,
 * enabling, disabling and deleting accounts. The tree actions read whole organization, department
 * and user lists from caches and turn each record into a TreeEntity linked to its parent by
 * parentId. The JSON-driven actions first pass the raw query text to CheckQueryParams and go on
 * only when it returns an empty response. They then read named keys from the parsed JObject and
 * forward the values to UserBLL, wrapping results with Success or Error.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.AuthorizeManage;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Busines.ProjBaseManage;
using EvlaTro.Application.Cache;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.AuthorizeManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Application.Entity.ProjBaseManage;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 接口控制器类（用户管理）
    /// </summary>
    public class UserController : ApiControllerBase
    {
        /// <summary>
        /// ASP.NET Web API creates a new controller for each request, so these business and cache
        /// helpers are also created once per request and never shared between requests.
        /// </summary>
        private UserBLL userBLL = new UserBLL();
        private UserCache userCache = new UserCache();
        private OrganizeBLL organizeBLL = new OrganizeBLL();
        private OrganizeCache organizeCache = new OrganizeCache();
        private DepartmentBLL departmentBLL = new DepartmentBLL();
        private DepartmentCache departmentCache = new DepartmentCache();
        private ModuleFormInstanceBLL moduleFormInstanceBll = new ModuleFormInstanceBLL();
        private ProjectAUZBLL projectAUZBLL = new ProjectAUZBLL();
        private PermissionBLL permissionBLL = new PermissionBLL();

        #region 获取数据
        /// <summary>
        /// 获取树形数据
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <returns>返回Json</returns>
        [HttpGet]
        public HttpResponseMessage GetTreeJson(string keyword)
        {
            // All three lists are read from caches, not through the BLL objects, so the tree
            // reflects whatever the caches currently hold.
            IEnumerable<OrganizeEntity> organizeData = organizeCache.GetList();
            IEnumerable<DepartmentEntity> departmentData = departmentCache.GetList();
            IEnumerable<UserEntity> userData = userCache.GetList();
            List<TreeEntity> treeList = new List<TreeEntity>();
            foreach (OrganizeEntity item in organizeData)
            {
                TreeEntity tree = new TreeEntity();
                // An organization is kept if it has a child organization, or failing that at least
                // one department; for example an organization with no sub-organizations and no
                // departments is skipped and never appears in the tree.
                bool hasChildren = organizeData.Count(t => t.ParentId == item.OrganizeId) == 0 ? false : true;
                if (!hasChildren)
                {
                    hasChildren = departmentData.Count(t => t.OrganizeId == item.OrganizeId) == 0 ? false : true;
                    if (!hasChildren) continue;
                }
                // The organization's own ParentId is used unchanged, so top-level organizations
                // hang under whatever root value the organization data stores.
                tree.id = item.OrganizeId;
                tree.text = item.FullName;
                tree.value = item.OrganizeId;
                tree.parentId = item.ParentId;
                tree.isexpand = true;
                tree.complete = true;
                tree.hasChildren = hasChildren;
                // Attribute and AttributeValue tag each node with its kind (Organize, Department,
                // User), which lets a client tell the three kinds of node apart.
                tree.Attribute = "Sort";
                tree.AttributeValue = "Organize";
                treeList.Add(tree);
            }
            foreach (DepartmentEntity item in departmentData)
            {
                TreeEntity tree = new TreeEntity();
                tree.id = item.DepartmentId;
                tree.text = item.FullName;
                tree.value = item.DepartmentId;
                // A department whose ParentId is "0" is top-level within its organization, so it
                // is attached to the organization node instead; for example department D1 with
                // ParentId "0" and OrganizeId O1 becomes a child of node O1, while a department
                // with ParentId D1 nests under D1.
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
                // Departments are always marked as having children, even when no user or
                // sub-department points at them.
                tree.hasChildren = true;
                tree.Attribute = "Sort";
                tree.AttributeValue = "Department";
                treeList.Add(tree);
            }
            // Users are leaves parented on their DepartmentId; unlike organizations and
            // departments, their value is the account name, not the id.
            foreach (UserEntity item in userData)
            {
                TreeEntity tree = new TreeEntity();
                tree.id = item.UserId;
                tree.text = item.RealName;
                tree.value = item.Account;
                tree.parentId = item.DepartmentId;
                // The title shows the real name followed by the account in full-width brackets,
                // for example a real name Li and account li01 give "Li（li01）".
                tree.title = item.RealName + "（" + item.Account + "）";
                tree.isexpand = true;
                tree.complete = true;
                tree.hasChildren = false;
                tree.Attribute = "Sort";
                tree.AttributeValue = "User";
                tree.img = "fa fa-user";
                treeList.Add(tree);
            }
            // With a non-empty keyword the list is narrowed by matching node text with
            // string.Contains, which is an ordinal, case-sensitive match; the id and parentId
            // property names are passed so TreeWhere can relate nodes to their parents.
            if (!string.IsNullOrEmpty(keyword))
            {
                treeList = QueryTree.TreeWhere(treeList, t => t.text.Contains(keyword), "id", "parentId");
            }
            // TreeToJson receives "0" as the root id, the same value that marks a top-level
            // department's ParentId.
            return Success("请求成功！", TreeJson.TreeToJson(treeList, "0"));
        }
        /// <summary>
        /// 获取tree数据
        /// </summary>
        /// <returns>返回Json</returns>
        [HttpGet]
        public HttpResponseMessage GetTreeData(string queryJson)
        {
            #region 条线新增需求

            // Builds the same organization, department and user nodes as GetTreeJson, but returns
            // the flat list unfiltered and without converting it to tree JSON, so the client must
            // link nodes through parentId itself.
            IEnumerable<OrganizeEntity> organizeData = organizeCache.GetList();
            IEnumerable<DepartmentEntity> departmentData = departmentCache.GetList();
            IEnumerable<UserEntity> userData = userCache.GetList();
            List<TreeEntity> treeList = new List<TreeEntity>();
            foreach (OrganizeEntity item in organizeData)
            {
                TreeEntity tree = new TreeEntity();
                bool hasChildren = organizeData.Count(t => t.ParentId == item.OrganizeId) == 0 ? false : true;
                if (!hasChildren)
                {
                    hasChildren = departmentData.Count(t => t.OrganizeId == item.OrganizeId) == 0 ? false : true;
                    if (!hasChildren) continue;
                }
                tree.id = item.OrganizeId;
                tree.text = item.FullName;
                tree.value = item.OrganizeId;
                tree.parentId = item.ParentId;
                tree.isexpand = true;
                tree.complete = true;
                tree.hasChildren = hasChildren;
                tree.Attribute = "Sort";
                tree.AttributeValue = "Organize";
                treeList.Add(tree);
            }
            foreach (DepartmentEntity item in departmentData)
            {
                TreeEntity tree = new TreeEntity();
                tree.id = item.DepartmentId;
                tree.text = item.FullName;
                tree.value = item.DepartmentId;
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
                tree.hasChildren = true;
                tree.Attribute = "Sort";
                tree.AttributeValue = "Department";
                treeList.Add(tree);
            }
            foreach (UserEntity item in userData)
            {
                TreeEntity tree = new TreeEntity();
                tree.id = item.UserId;
                tree.text = item.RealName;
                tree.value = item.Account;
                tree.parentId = item.DepartmentId;
                tree.title = item.RealName + "（" + item.Account + "）";
                tree.isexpand = true;
                tree.complete = true;
                tree.hasChildren = false;
                tree.Attribute = "Sort";
                tree.AttributeValue = "User";
                tree.img = "fa fa-user";
                treeList.Add(tree);
            }

            return Success("请求成功！", treeList);

            #endregion
        }
        /// <summary>
        /// Returns a flat tree of organizations, their departments and users taken from the HR user
        /// table.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetHR_UserInfoTreeAllJson(string queryJson)
        {
            IEnumerable<OrganizeEntity> organizeData = organizeCache.GetList();
            IEnumerable<DepartmentEntity> departmentData = departmentCache.GetList();
            List<TreeEntity> treeList = new List<TreeEntity>();
            foreach (OrganizeEntity item in organizeData)
            {
                TreeEntity tree = new TreeEntity();
                // hasChildren starts false, so child organizations are not counted here: an
                // organization is kept only when it has at least one department.
                bool hasChildren = false;
                if (!hasChildren)
                {
                    hasChildren = departmentData.Count(t => t.OrganizeId == item.OrganizeId) == 0 ? false : true;
                    if (!hasChildren) continue;

                }
                tree.id = item.OrganizeId;
                tree.text = item.FullName;
                tree.value = item.OrganizeId;
                // Every kept organization is forced to the root "0", flattening any organization
                // hierarchy into a single level.
                tree.parentId = "0";
                tree.isexpand = true;
                tree.complete = true;
                tree.hasChildren = hasChildren;
                tree.Attribute = "Sort";
                tree.AttributeValue = "Organize";
                treeList.Add(tree);
            }

            foreach (DepartmentEntity item in departmentData)
            {
                TreeEntity tree = new TreeEntity();
                tree.id = item.DepartmentId;
                tree.text = item.FullName;
                tree.value = item.DepartmentId;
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
                tree.hasChildren = true;
                tree.Attribute = "Sort";
                tree.AttributeValue = "Department";
                treeList.Add(tree);
            }

            // Users come from a DataTable rather than the user cache, so the column names
            // departmentid, userid and realname must match that table.
            DataTable dt = userCache.GetUserDpetOrgInfoHR_UserInfo();
            foreach (DataRow dr in dt.Rows)
            {
                // Rows with an empty department id are skipped, since they would have no parent
                // node to attach to.
                if (dr["departmentid"].ToString() != "")
                {
                    TreeEntity tree = new TreeEntity();
                    tree.id = dr["userid"].ToString();
                    tree.text = dr["realname"].ToString();
                    // Here the node value is the user id, not the account as in the other tree
                    // actions, and these user nodes carry no Attribute tag.
                    tree.value = dr["userid"].ToString();
                    tree.isexpand = true;
                    tree.complete = true;
                    tree.hasChildren = false;
                    tree.parentId = dr["departmentid"].ToString();
                    treeList.Add(tree);
                }
            }
            return Success("请求成功！", treeList);
        }
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns>返回Json</returns>
        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            // Any exception, including one from parsing bad JSON, is turned into a 请求失败 error
            // whose detail is the exception message.
            try
            {
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(queryJson);
                // CheckQueryParams signals success by returning an empty response; a non-empty one
                // is returned to the caller unchanged.
                if (response.IsEmpty())
                {
                    // If the DepartmentID key is missing, the indexer returns null and ToString
                    // throws, which the catch below reports as a failed request; the key is
                    // case-sensitive.
                    string departmentId = queryJson.ToJObject()["DepartmentID"].ToString();
                    var data = userCache.GetList(departmentId);
                    return Success("请求成功！", data);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="queryJson">请求参数</param>
        /// <returns>返回分页列表Json</returns>
        [HttpGet]
        public HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // GetQueryPagination reads the paging settings from the same query text that
                    // is then also passed to the BLL as the filter.
                    Pagination p = GetQueryPagination(queryJson);
                    // Anonymous object members are evaluated in order, so rows runs the paged
                    // query before total, page and records are read from the same Pagination
                    // object.
                    var data = new
                    {
                        rows = userBLL.GetPageListByOrganizeId(p, queryJson),
                        total = p.total,
                        page = p.page,
                        records = p.records
                    };
                    return Success("请求成功！", data);
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 读取实体
        /// </summary>
        /// <param name="queryJson">id</param>
        /// <returns>返回实体Json</returns>
        [HttpGet]
        public HttpResponseMessage GetFormJson(string queryJson)
        {
            try
            {
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // JObject lookups are case-sensitive, so the client must send exactly
                    // "UserId"; a missing key gives a null token, which is treated as empty and
                    // yields the argument error.
                    var id = JObject.Parse(queryJson)["UserId"];
                    if (!id.IsEmpty())
                    {
                        var data = userBLL.GetEntity(id.ToString());
                        return Success("请求成功！", data);
                    }
                    else
                    {
                        return Error("参数错误！", ResultType.arguments);
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 获取当前用户实体
        /// </summary>
        /// <returns>返回实体Json</returns>
        [HttpGet]
        public HttpResponseMessage GetCurrentUser()
        {
            // Looks up the full user record for the id of the signed-in operator, so the result
            // follows whatever the operator provider currently reports.
            var data = userBLL.GetEntity(OperatorProvider.Provider.Current().UserId);
            return Success("请求成功！", data);
        }
        /// <summary>
        /// 获取当前用户（ObjectId，UserId）
        /// </summary>
        /// <returns>返回实体Json</returns>
        [HttpGet]
        public HttpResponseMessage GetCurrentProviderUser()
        {
            Operator OperatorObject = OperatorProvider.Provider.Current();
            // Using an ExpandoObject through IDictionary lets the two keys be serialized as plain
            // properties ObjectId and UserId.
            IDictionary<string, object> data = new System.Dynamic.ExpandoObject();
            data.Add("ObjectId", OperatorObject.ObjectId);
            data.Add("UserId", OperatorObject.UserId);
            return Success("请求成功！", data);
        }
        /// <summary>
        /// 用户账户重复（true已存在， false不存在）
        /// </summary>
        /// <param name="Account">账户名</param>
        /// <param name="keyValue">主键</param>
        /// <returns>返回Json</returns>
        [HttpGet]
        public HttpResponseMessage ExistAccount(string Account, string keyValue)
        {
            // keyValue is passed along with the account so the check can treat the record being
            // edited differently from other records; the result is sent as text through ToString.
            var data = userBLL.ExistAccount(Account, keyValue);
            return Success("请求成功！", data.ToString());
        }
        #endregion

        #region 提交数据
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="queryJson">id</param>
        /// <returns>返回Json</returns>
        [HttpGet]
        [AjaxOnly]
        public HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // This action reads "userId" with a lower-case u, unlike GetFormJson's
                    // "UserId"; because JObject keys are case-sensitive, a request using the other
                    // spelling gets the argument error.
                    var id = JObject.Parse(queryJson)["userId"];
                    if (!id.IsEmpty())
                    {
                        // The System account is refused by throwing, which the catch turns into a
                        // failed-request response carrying the message 当前账户不能删除.
                        if (id.ToString() == "System")
                            throw new Exception("当前账户不能删除");
                        userBLL.RemoveForm(id.ToString());
                        return Success("请求成功！");
                    }
                    else
                    {
                        return Error("参数错误！", ResultType.arguments);
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        /// <summary>
        /// 保存表单（新增、修改）
        /// </summary>
        /// <param name="obj">保存数据对象</param>
        /// <returns>返回Json</returns>
        [HttpPost]
        [AjaxOnly]
        public HttpResponseMessage SaveForm( User obj)
        {
            try
            {
                // The bound User object is serialized back to JSON so it can go through the same
                // CheckQueryParams check as the query-string actions.
                var data = JsonHelper.GetJson(obj);
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(data);
                if (response.IsEmpty())
                {
                    EntityModel model = new EntityModel();
                    // The JSON is mapped into a UserEntity, which is then updated and echoed back
                    // in the response.
                    UserEntity entity = model.QueryJsonToUserEntity(data);
                    userBLL.UpdateEntity(entity);
                    return Success("请求成功！", entity);
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// Saves a user together with its form instance, project grants and permission memberships,
        /// in that order; there is no try/catch, so any failure propagates out of the action.
        /// </summary>
        [HttpPost]
        [AjaxOnly]
        public HttpResponseMessage SaveForm(string keyValue, string strUserEntity, string FormInstanceId, string strModuleFormInstanceEntity, string projects)
        {
            UserEntity userEntity = strUserEntity.ToObject<UserEntity>();
            ModuleFormInstanceEntity moduleFormInstanceEntity = strModuleFormInstanceEntity.ToObject<ModuleFormInstanceEntity>();
            // With no projects string the array stays empty, so the loop below adds nothing; a
            // string such as "p1,p2" gives two ids, and "p1,,p2" would also give an empty id in
            // between.
            string[] projectIds = new string[] { };
            if (!string.IsNullOrEmpty(projects))
            {
                projectIds = projects.Split(',');
            }
            // The user is saved first because its returned key (new for an insert) is needed by
            // every step below.
            string newkeyValue = userBLL.SaveForm(keyValue, userEntity);
            moduleFormInstanceEntity.ObjectId = newkeyValue;
            // The form instance is linked to the user through ObjectId before saving it under
            // FormInstanceId.
            moduleFormInstanceBll.SaveEntity(FormInstanceId, moduleFormInstanceEntity);
            // Existing project grants for the user are removed first, so after the loop the grants
            // equal exactly the posted project list; an empty list therefore clears them all.
            projectAUZBLL.RemoveForm(newkeyValue);
            ProjectAUZEntity projectAUZEntity = null;
            foreach (string item in projectIds)
            {
                if (projectAUZEntity == null)
                    projectAUZEntity = new ProjectAUZEntity();
                projectAUZEntity.UserId = newkeyValue;
                projectAUZEntity.ProjectManageID = item;
                // The empty string is passed as the key for each project grant saved here.
                projectAUZBLL.SaveForm("", projectAUZEntity);
            }
            // Each membership is written only when its id is non-empty, so a blank duty, post,
            // role or department leaves that kind of membership untouched by this call.
            if (!string.IsNullOrEmpty(userEntity.DutyId))
                permissionBLL.SaveMember(AuthorizeTypeEnum.Duty, userEntity.DutyId, newkeyValue);
            if (!string.IsNullOrEmpty(userEntity.PostId))
                permissionBLL.SaveMember(AuthorizeTypeEnum.Post, userEntity.PostId, newkeyValue);
            if (!string.IsNullOrEmpty(userEntity.RoleId))
                permissionBLL.SaveMember(AuthorizeTypeEnum.Role, userEntity.RoleId, newkeyValue);
            if (!string.IsNullOrEmpty(userEntity.DepartmentId))
                permissionBLL.SaveMember(AuthorizeTypeEnum.Department, userEntity.DepartmentId, newkeyValue);
            return Success("操作成功。");
        }
        /// <summary>
        /// 保存表单（修改密码）
        /// </summary>
        /// <param name="obj">保存数据对象</param>
        /// <returns>返回Json</returns>
        [HttpPost]
        [AjaxOnly]
        public HttpResponseMessage SaveRevisePassword( User obj)
        {
            try
            {
                // The bound object is turned into JSON and then checked and parsed, the same
                // pattern as the first SaveForm.
                var data = JsonHelper.GetJson(obj);
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(data);
                if (response.IsEmpty())
                {
                    JObject jObject = JObject.Parse(data);
                    var id = jObject["UserId"];
                    var password = jObject["Password"];
                    // Both UserId and Password must be present and non-empty, otherwise a 参数错误
                    // error is returned before anything is saved.
                    if (id.IsEmpty() || password.IsEmpty())
                    {
                        return Error("参数错误！");
                    }

                    // The System account check comes before the owner check, so even an operator
                    // whose id is System gets the refusal.
                    if (id.ToString() == "System")
                        return Error("当前账户不能重置密码！");
                    // A password can be changed only for the signed-in operator's own account; any
                    // other UserId is refused.
                    if (id.ToString() != OperatorProvider.Provider.Current().UserId)
                        return Error("只能修改当前账户的密码！");
                    userBLL.SaveRevisePassword(id.ToString(), password.ToString());
                    return Success("操作成功。");
                }
                return response;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 禁用账户
        /// </summary>
        /// <param name="keyValue">主键值</param>
        /// <returns>返回Json</returns>
        [HttpPost]
        [AjaxOnly]
        [HandlerAuthorize(PermissionMode.Enforce)]
        public HttpResponseMessage DisabledAccount(string keyValue)
        {
            // Disabling System throws; with no try/catch in this action the exception leaves the
            // method rather than becoming an Error response.
            if (keyValue == "System")
                throw new Exception("当前账户不禁用");
            // State 0 marks the account disabled and EnabledAccount sets 1; both actions also
            // carry the HandlerAuthorize attribute in Enforce mode.
            userBLL.UpdateState(keyValue, 0);
            return Success("账户禁用成功。");
        }
        /// <summary>
        /// 启用账户
        /// </summary>
        /// <param name="keyValue">主键值</param>
        /// <returns>返回Json</returns>
        [HttpPost]
        [AjaxOnly]
        [HandlerAuthorize(PermissionMode.Enforce)]
        public HttpResponseMessage EnabledAccount(string keyValue)
        {
            userBLL.UpdateState(keyValue, 1);
            return Success("账户启用成功。");
        }
        /// <summary>
        /// 导出用户列表。
        /// </summary>
        /// <returns>返回Json</returns>
        [HttpGet]
        public HttpResponseMessage ExportUserList()
        {
            // The return value of GetExportList is not used, and the response is the same fixed
            // 导出成功 message.
            userBLL.GetExportList();
            return Success("导出成功。");
        }

        /// <summary>
        /// 根据公司、部门、角色获取用户
        /// </summary>
        /// <param name="queryJson">公司ID 部门ID 角色ID</param>
        /// <returns>返回Json</returns>
        [HttpGet]
        [AjaxOnly]
        public HttpResponseMessage GetCompanyAndDepartment(string queryJson)
        {
            try
            {
                // 效验参数
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    JObject userObj = JObject.Parse(queryJson);
                    var OrganizeId = userObj["OrganizeId"]; // 公司ID
                    var DepartmentId = userObj["DepartmentId"];//部门ID
                    var RoleId = userObj["RoleId"];// 角色ID
                    // All three ids are required; if any is missing or empty the request gets the
                    // argument error instead of a partial lookup.
                    if (!OrganizeId.IsEmpty() && !DepartmentId.IsEmpty() && !RoleId.IsEmpty())
                    {
                        // The BLL returns the matching user id or ids as a single string, which is
                        // sent back as is.
                        string userId = userBLL.GetCompanyAndDepartment(OrganizeId.ToString(), DepartmentId.ToString(), RoleId.ToString());
                        return Success("请求成功！", userId);
                    }
                    else
                    {
                        return Error("参数错误！", ResultType.arguments);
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
