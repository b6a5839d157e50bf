/*
 * Web API endpoints for a per-user store of folders and files: reads return a folder tree, file
 * lists by category and single records, and writes restore, remove, save, move and share items.
 * The query endpoints and three of the writes first pass their JSON to CheckQueryParams and
 * continue only when it returns an empty response. Those reads take the current user id from
 * OperatorProvider and hand it to the business objects. Writes that act on either kind of item
 * send "folder" to fileFolderBLL and any other type to fileInfoBLL. Exceptions inside try blocks
 * become Error responses carrying the exception message.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using EvlaTro.Application.Busines.PublicInfoManage;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.PublicInfoManage;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.SOA.SSO.Utils;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// Success, Error, CheckQueryParams and SetWFProcess are not declared here, so they come from
    /// ApiControllerBase.
    /// </summary>
    public class MyResourceFileController : ApiControllerBase
    {
        /// <summary>
        /// Both business objects are created with each controller instance and shared by all its
        /// actions.
        /// </summary>
        private MyFileFolderBLL fileFolderBLL = new MyFileFolderBLL();
        private MyFileInfoBLL fileInfoBLL = new MyFileInfoBLL();

        /// <summary>
        /// 获取文件夹树形数据
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpGet]
        public HttpResponseMessage GetTreeJson(string queryJson)
        {
            try
            {
                // An empty response means the query passed the check; any other response is a
                // ready-made rejection, returned unchanged in the else branch.
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // Only the current user's folders are loaded; queryJson is checked but not
                    // otherwise read.
                    string userId = OperatorProvider.Provider.Current().UserId;
                    IEnumerable<MyFileFolderEntity> data = fileFolderBLL.GetList(userId);
                    List<TreeEntity> treeEntityList = new List<TreeEntity>();
                    foreach (MyFileFolderEntity item in data)
                    {
                        TreeEntity tree = new TreeEntity();
                        // Children are found by scanning the whole list for items whose ParentId
                        // equals this FolderId, so building the tree costs n² comparisons for n
                        // folders; e.g. with A (parent "0") and B (parent A), A gets hasChildren
                        // true and B false.
                        bool hasChildren = data.Count(t => t.ParentId == item.FolderId) == 0 ? false : true;
                        tree.id = item.FolderId;
                        tree.text = item.FolderName;
                        tree.value = item.FolderId;
                        tree.parentId = item.ParentId;
                        tree.isexpand = true;
                        tree.complete = true;
                        tree.hasChildren = hasChildren;
                        // Only leaf folders get the "fa fa-folder" icon class; folders with
                        // children keep img unset.
                        if (!hasChildren)
                        {
                            tree.img = "fa fa-folder";
                        }
                        treeEntityList.Add(tree);
                    }
                    return Success("请求成功", treeEntityList);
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
        [HttpGet]
        public HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // JObject.Parse throws on malformed JSON, and JObject.Add throws if the query
                    // already has a "userId" property; both land in the catch as an Error
                    // response.
                    JObject queryData = JObject.Parse(queryJson);
                    string userId = OperatorProvider.Provider.Current().UserId;
                    queryData.Add(new JProperty("userId", userId));

                    // The user id travels inside the query JSON rather than as a separate
                    // argument.
                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetList(queryData.ToJson());

                    // The list is turned into a DataTable and passed, with "FileId" as the column
                    // name, through SetWFProcess; the resulting table is returned instead of the
                    // entity list.
                    DataTable resvalue = SetWFProcess("FileId", data.AsDataTable());
                    return Success("请求成功", resvalue);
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
        [HttpGet]
        public HttpResponseMessage GetSearchListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Same flow as GetListJson, including the "userId" property, but the entities
                    // are returned without the DataTable step.
                    JObject queryData = JObject.Parse(queryJson);
                    string userId = OperatorProvider.Provider.Current().UserId;
                    queryData.Add(new JProperty("userId", userId));

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetSearchList(queryData.ToJson());

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetDocumentListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Only the user id selects the rows; queryJson is checked but not read.
                    string userId = OperatorProvider.Provider.Current().UserId;

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetDocumentList(userId);

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetImageListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Like the document list, this uses only the user id.
                    string userId = OperatorProvider.Provider.Current().UserId;

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetImageList(userId);

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetRecycledListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Deleted items that can still be restored are served here; RestoreFile brings
                    // them back.
                    string userId = OperatorProvider.Provider.Current().UserId;

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetRecycledList(userId);

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetMyShareListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Lists what the current user has shared, keyed by user id alone.
                    string userId = OperatorProvider.Provider.Current().UserId;

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetMyShareList(userId);

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetOthersShareListJson(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                { 
                    // Lists items that others have shared, as seen by the current user.
                    string userId = OperatorProvider.Provider.Current().UserId;

                    IEnumerable<MyFileInfoEntity> data = fileInfoBLL.GetOthersShareList(userId);

                    return Success("请求成功", data);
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
        [HttpGet]
        public HttpResponseMessage GetFolderFormJson(string keyValue)
        {
            // No parameter check and no try block here, so a failure in GetEntity escapes this
            // action instead of becoming an Error response.
            MyFileFolderEntity data = fileFolderBLL.GetEntity(keyValue);
            return Success("请求成功", data);
        }
        [HttpGet]
        public HttpResponseMessage GetFileFormJson(string keyValue)
        {
            // Same as the folder form, for a single file record.
            MyFileInfoEntity data = fileInfoBLL.GetEntity(keyValue);
            return Success("请求成功", data);
        }

        [HttpPost, AjaxOnly]
        public HttpResponseMessage RestoreFile(string queryJson)
        {
            try
            {
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // An indexer miss on a JObject yields null, so a missing FileId or FileType
                    // reaches the IsEmpty test as null.
                    JObject queryData = JObject.Parse(queryJson);
                    object fId = queryData["FileId"];
                    object fType = queryData["FileType"];
                    if (!fId.IsEmpty() && !fType.IsEmpty())
                    {
                        // The type is lowercased first, so "Folder" and "FOLDER" also restore
                        // through the folder branch.
                        if ("folder".Equals(fType.ToString().ToLower()))
                        {
                            fileFolderBLL.RestoreFile(fId.ToString());
                        }
                        else
                        {
                            fileInfoBLL.RestoreFile(fId.ToString());
                        }
                        return Success("还原成功。");
                    }
                    else
                    {
                        // Returned when either the id or the type is empty, before any business
                        // call is made.
                        return Error("参数错误！", ResultType.error);
                    }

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
        [HttpPost, AjaxOnly]
        public HttpResponseMessage RemoveForm(MyFileFolder obj)
        {
            try
            {
                // The bound model is serialized back to JSON so it goes through the same
                // CheckQueryParams check and EntityModel conversion as the string-based actions.
                string queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    MyFileFolderEntity entity = entityModel.QueryJsonToMyFileFolderEntity(queryJson);

                    // FolderId carries the key for both kinds of item; when FolderType is not
                    // "folder" it is passed to fileInfoBLL as a file id.
                    object fId = entity.FolderId;
                    object fType = entity.FolderType;
                    if (!fId.IsEmpty() && !fType.IsEmpty())
                    {
                        // The type is lowercased before comparing, as in RestoreFile.
                        if ("folder".Equals(fType.ToString().ToLower()))
                        {
                            fileFolderBLL.RemoveForm(fId.ToString());
                        }
                        else
                        {
                            fileInfoBLL.RemoveForm(fId.ToString());
                        }
                        return Success("删除成功。");
                    }
                    else
                    {
                        return Error("参数错误！", ResultType.error);
                    }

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

        [AjaxOnly]
        [HttpPost]
        public HttpResponseMessage ThoroughRemoveForm(string keyValue, string fileType)
        {

            // Unlike RestoreFile and RemoveForm, this comparison is case-sensitive, so "Folder"
            // goes to fileInfoBLL; there is also no parameter check or try block.
            if (fileType == "folder")
            {
                fileFolderBLL.ThoroughRemoveForm(keyValue);
            }
            else
            {
                fileInfoBLL.ThoroughRemoveForm(keyValue);
            }
            return Success("删除成功。");
        }

        [AjaxOnly]
        [HttpPost]
        public HttpResponseMessage SaveFolderForm(MyFileFolder obj)
        {
            try
            {
                string queryJson = JsonHelper.GetJson(obj);
                HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    EntityModel entityModel = new EntityModel();
                    MyFileFolderEntity entity = entityModel.QueryJsonToMyFileFolderEntity(queryJson);
                    // A null or blank id is replaced by string.Empty, so SaveForm always gets a
                    // non-null key.
                    if (entity.FolderId.IsEmpty())
                    {
                        entity.FolderId = string.Empty;
                    }
                    // The same FolderId is passed both as the key and inside the entity.
                    fileFolderBLL.SaveForm(entity.FolderId, entity);
                    return Success("操作成功。");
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

        [AjaxOnly]
        [HttpPost]
        public HttpResponseMessage SaveFileForm(string keyValue, MyFileInfoEntity fileInfoEntity)
        {
            // keyValue and the bound entity pass straight to the business layer without the query
            // check or a try block.
            fileInfoBLL.SaveForm(keyValue, fileInfoEntity);
            return Success("操作成功。");
        }
        [AjaxOnly]
        [HttpPost]
        public HttpResponseMessage SaveMoveForm(string keyValue, string moveFolderId, string fileType)
        {
            // Case-sensitive match on "folder", as in ThoroughRemoveForm.
            if (fileType == "folder")
            {
                // A new entity carrying only the id and the new parent is saved, so every other
                // field reaches SaveForm at its default value.
                MyFileFolderEntity entity = new MyFileFolderEntity();
                entity.FolderId = keyValue;
                entity.ParentId = moveFolderId;
                fileFolderBLL.SaveForm(keyValue, entity);
            }
            else
            {
                // For files the target folder goes into FolderId, while for folders it goes into
                // ParentId.
                MyFileInfoEntity fileInfoEntity = new MyFileInfoEntity();
                fileInfoEntity.FileId = keyValue;
                fileInfoEntity.FolderId = moveFolderId;
                fileInfoBLL.SaveForm(keyValue, fileInfoEntity);
            }
            return Success("操作成功。");
        }
        [AjaxOnly]
        [HttpPost]
        public HttpResponseMessage ShareFile(string keyValue, int IsShare, string fileType)
        {
            // IsShare is passed through unchanged, and the same success message is returned
            // whatever its value.
            if (fileType == "folder")
            {
                fileFolderBLL.ShareFolder(keyValue, IsShare);
            }
            else
            {
                fileInfoBLL.ShareFile(keyValue, IsShare);
            }

            return Success("共享成功。");
        }
    }
}
