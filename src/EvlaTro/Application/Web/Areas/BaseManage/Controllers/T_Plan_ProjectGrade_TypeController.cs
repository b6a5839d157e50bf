/*
 * Exposes HTTP API actions to page, list, fetch, delete and save project-grade type records, plus
 * an action that stores an uploaded picture. Every action first passes queryJson to
 * CheckQueryParams and continues only when that returns an empty response; otherwise it returns
 * that response unchanged. Data work goes through one business-layer object held in a field. Each
 * action catches any exception and returns an Error response carrying the exception message.
 * SaveForm takes most fields from queryJson but TextExplain from the raw request body, so clients
 * must send both.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.SOA.SSO;
using EvlaTro.Util;
using EvlaTro.Util.Extension;
using EvlaTro.Util.WebControl;

namespace EvlaTro.Application.Web.Areas.BaseManage.Controllers
{
    public class T_Plan_ProjectGrade_TypeController : ApiControllerBase
    {
        /// <summary>
        /// Created once per controller instance and shared by all of its actions.
        /// </summary>
        private T_Plan_ProjectGrade_TypeBLL t_plan_projectgrade_typebll = new T_Plan_ProjectGrade_TypeBLL();

        [HttpGet]
        public System.Net.Http.HttpResponseMessage GetPageListJson(string queryJson)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                // An empty response means the query parameters passed the check; a non-empty one
                // is the rejection returned in the else branch.
                if (response.IsEmpty())
                {

                    // The paging settings come from the same queryJson, which is also passed whole
                    // to GetPageList.
                    Pagination pagination = GetQueryPagination(queryJson);
                    IEnumerable<T_Plan_ProjectGrade_TypeEntity> data = t_plan_projectgrade_typebll.GetPageList(pagination, queryJson);
                    return Success("请求成功！", data);
                }
                else
                {
                    return response;
                }
            }
            catch (System.Exception ex)
            {
                // The exception message is sent back to the caller inside the error response.
                return Error("请求失败！", ex.Message);
            }
        }

        [HttpGet]
        public System.Net.Http.HttpResponseMessage GetListJson(string queryJson)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    IEnumerable<T_Plan_ProjectGrade_TypeEntity> list = t_plan_projectgrade_typebll.GetList(queryJson);
                    return Success("请求成功！", list);
                }
                else
                {
                    return response;
                }
            }
            catch (System.Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        [HttpGet]
        public System.Net.Http.HttpResponseMessage GetEntityJson(string queryJson)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    JObject JsonData = queryJson.ToJObject();
                    // A missing or empty keyValue throws here; the catch below turns it into a
                    // "请求失败！" error carrying this message.
                    if (JsonData["keyValue"].IsEmpty())
                    {
                        throw (new Exception("参数异常！"));
                    }
                    T_Plan_ProjectGrade_TypeEntity data = t_plan_projectgrade_typebll.GetEntity(JsonData["keyValue"].ToString());
                    return Success("请求成功！", data);
                }
                else
                {
                    return response;
                }
            }
            catch (System.Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }


        [HttpPost]
        public System.Net.Http.HttpResponseMessage RemoveForm(string queryJson)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {

                    JObject JsonData = queryJson.ToJObject();
                    // Same keyValue rule as GetEntityJson: deletion never runs without a key.
                    if (JsonData["keyValue"].IsEmpty())
                    {
                        throw (new Exception("参数异常！"));
                    }
                    t_plan_projectgrade_typebll.RemoveForm(JsonData["keyValue"].ToString());
                    return Success("删除成功。");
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

        [HttpPost]
        public System.Net.Http.HttpResponseMessage SaveForm(string queryJson)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    JObject JsonData = queryJson.ToJObject();

                    System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
                    // The buffer is sized to the whole request body, which is then decoded as
                    // UTF-8 and parsed as JSON; only its TextExplain field is used.
                    Byte[] bodyBytes = new Byte[request.InputStream.Length];
                    request.InputStream.Read(bodyBytes, 0, bodyBytes.Length);
                    string text = Encoding.UTF8.GetString(bodyBytes);
                    JObject bodyJson = text.ToJObject();
                    // An absent or empty TextExplain aborts the save before the entity is built.
                    if (bodyJson["TextExplain"].IsEmpty())
                    {
                        throw (new Exception("文字说明不能为空!"));
                    }
                    else
                    {
                        // The text variable is reused to hold just the TextExplain value.
                        text = bodyJson["TextExplain"].ToString();
                    }
                    // All other entity fields come from queryJson. Any TextExplain there is
                    // overwritten by the body value on the next line.
                    T_Plan_ProjectGrade_TypeEntity entity = queryJson.ToObject<T_Plan_ProjectGrade_TypeEntity>();
                    entity.TextExplain = text;

                    // An absent keyValue is passed as an empty string rather than null, so
                    // SaveForm always receives a string.
                    t_plan_projectgrade_typebll.SaveForm(JsonData["keyValue"]?.ToString() ?? "", entity);
                    return Success("请求成功！");
                }
                else
                {
                    return response;
                }
            }
            catch (System.Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        [HttpPost]
        public System.Net.Http.HttpResponseMessage SavePic(string queryJson)
        {

            try
            {
                System.Net.Http.HttpResponseMessage response = CheckQueryParams(queryJson);
                if (response.IsEmpty())
                {
                    // 获取
                    HttpPostedFile file = HttpContext.Current.Request.Files["file"];

                    // 控制上传类型
                    if (!".png,.jpg,.jpeg,.gif,.bmp".Split(',').Contains(Path.GetExtension(file.FileName.ToLower())))
                    {
                        // The file name is lowercased before its extension is read, so "photo.JPG"
                        // yields ".jpg" and is accepted.
                        return Error("文件格式不符合！");
                    }
                    //文件名称
                    string fileGuid = Guid.NewGuid().ToString();
                    //保存路径
                    string fileName = fileGuid + Path.GetExtension(file.FileName);
                    // The stored name keeps the original extension case. For example, "a.PNG" is
                    // saved as "/upload/plan/Pic/<new guid>.PNG".
                    string fileurl = string.Format("/upload/plan/{0}/{1}", "Pic", fileName);
                    // MapPath turns the site-relative URL into a physical path on the server.
                    string serverPath = HttpContext.Current.Server.MapPath(fileurl); // 文件所在服务器位置
                    string dir = Path.GetDirectoryName(serverPath);
                    // 创建目录
                    Directory.CreateDirectory(dir);
                    // An existing file is never overwritten; the fresh GUID name makes a clash
                    // unlikely, but a clash returns an error.
                    if (!File.Exists(serverPath))
                    {
                        file.SaveAs(serverPath);

                        // On success the site-relative URL, not the physical path, is returned to
                        // the client.
                        return Success(fileurl);
                    }
                    else
                    {
                        return Error("文件上传失败！");
                    }
                }
                else
                {
                    return response;
                }

            }
            catch (System.Exception ex)
            {
                // Any failure, including a request with no "file" part, ends here with the
                // exception message.
                return Error("文件上传失败！", ex.Message);
            }
        }
    }
}
