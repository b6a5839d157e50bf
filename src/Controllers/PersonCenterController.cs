/*
 * Handles the signed-in user's own profile: uploading a head-icon image and checking or changing
 * the password. Each action runs CheckQueryParams on queryJson first and returns that response
 * when it is not empty. The current user comes from OperatorProvider.Provider.Current(), whose
 * UserId, Secretkey and Password drive the file name, the hash comparison and the password update.
 * Exceptions become Error responses carrying the message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using EvlaTro.Application.Busines.BaseManage;
using EvlaTro.Application.Code;
using EvlaTro.Application.Entity.BaseManage;
using EvlaTro.Util.Extension;
using EvlaTro.SOA.SSO.Filter;
using EvlaTro.SOA.SSO.Models;
using EvlaTro.Util;
using EvlaTro.Util.WebControl;

namespace EvlaTro.SOA.SSO.Controllers
{
    public class PersonCenterController : ApiControllerBase
    {
        private UserBLL userBLL = new UserBLL();
        #region webapi方法
        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UploadFile(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    // The image comes from the raw request files, not from queryJson, which only
                    // has to pass the parameter check; only the first file is used.
                    HttpFileCollection files = HttpContext.Current.Request.Files;
                    // The checks run left to right, so files[0] is touched only once Count is
                    // above zero; no file, no name or zero length all give a warning.
                    if (files.Count == 0 || files[0] == null || string.IsNullOrEmpty(files[0].FileName) || files[0].ContentLength == 0)
                    {
                        return Error("没有上传文件！", ResultType.warning);
                    }
                    string extension = Path.GetExtension(files[0].FileName);
                    // The extension is lowercased before the list match, so "photo.JPG" gives
                    // ".jpg" and passes, while a name with no extension gives "" and is refused.
                    if (!".png,.jpg,.jpeg,.gif,.bmp".Split(',').Contains(extension.ToLower()))
                    {
                        return Error("文件格式不符合！");
                    }
                    var userId = OperatorProvider.Provider.Current().UserId;
                    // The name is the user id plus the extension, so user "u1" sending a .png gets
                    // /Resource/PhotoFile/u1.png, and a later upload with the same extension
                    // overwrites it.
                    var virtualPath = string.Format("/Resource/PhotoFile/{0}{1}", userId,extension);
                    var fullPath = HttpContext.Current.Server.MapPath(virtualPath);
                    Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                    files[0].SaveAs(fullPath);
                    // A fresh entity carrying only UserId and HeadIcon is saved under the user's
                    // id; the virtual path, not the disk path, is stored and returned.
                    var userEntity = new UserEntity();
                    userEntity.UserId = userId;
                    userEntity.HeadIcon = virtualPath;
                    userBLL.SaveForm(userEntity.UserId, userEntity);
                    return Success("上传成功。", virtualPath);
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 验证原始密码
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage ValidationOldPassword(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    var OldPassword = JObject.Parse(queryJson)["OldPassword"];
                    // The typed password is MD5-hashed (32, lowercase), DES-encrypted with the
                    // session Secretkey, lowercased and MD5-hashed again, then compared with the
                    // session Password; a missing OldPassword gets the same error as a wrong one.
                    if (!OldPassword.IsEmpty())
                    {
                        //验证旧密码是否正确
                        if (Md5Helper.MD5(DESEncrypt.Encrypt(Md5Helper.MD5(OldPassword.ToString(), 32).ToLower(), OperatorProvider.Provider.Current().Secretkey).ToLower(), 32).ToLower() != OperatorProvider.Provider.Current().Password)
                        {
                            return Error("原密码错误，请重新输入");
                        }
                        return Success("通过信息验证");
                    }
                    return Error("原密码错误，请重新输入");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        /// <summary>
        /// 提交修改密码
        /// </summary>
        /// <param name="queryJson"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage SubmitResetPassword(string queryJson)
        {
            try
            {
                HttpResponseMessage result = CheckQueryParams(queryJson);
                if (result.IsEmpty())
                {
                    JObject jo_queryJson = JObject.Parse(queryJson);
                    var password = jo_queryJson["password"];
                    var oldPassword = jo_queryJson["oldPassword"];
                    if (!password.IsEmpty() && !oldPassword.IsEmpty())
                    {
                        // Here oldPassword is DES-encrypted without a first MD5 step, so it
                        // matches the session Password only when the client sends it already as
                        // the lowercase 32-character MD5 hex.
                        string str_password = password.ToString();
                        //验证旧密码是否正确
                        if (Md5Helper.MD5(DESEncrypt.Encrypt(oldPassword.ToString(), OperatorProvider.Provider.Current().Secretkey).ToLower(), 32).ToLower() != OperatorProvider.Provider.Current().Password)
                        {
                            return Error("原密码错误，请重新输入");
                        }
                        // The new password is lowercased before RevisePassword, so case
                        // differences in it are not kept.
                        userBLL.RevisePassword(OperatorProvider.Provider.Current().UserId, str_password.ToLower());
                        return Success("密码修改成功，请牢记新密码。\r 将会自动安全退出。");
                    }
                    return Error("请求失败！", "参数错误！");
                }
                return result;
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }
        #endregion
    }
}
