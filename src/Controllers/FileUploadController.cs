/*
 * Saves the first uploaded file under a per-type, per-user, per-day folder with a GUID file name
 * and returns its virtual path. It also streams a server file back for download. The upload
 * rejects empty requests and names flagged by FileDownHelper.IsServerScript. It then checks that
 * the resolved path still lies inside the upload root before creating folders and writing.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using EvlaTro.Application.Code;
using EvlaTro.Util;
using EvlaTro.Util.Extension;

namespace EvlaTro.SOA.SSO.Controllers
{
    /// <summary>
    /// 上传文件
    /// </summary>
    public class FileUploadController : ApiControllerBase
    {
        #region 上传图片、文件

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [HttpPost]
        public HttpResponseMessage UploadifyFile(string type)
        {
            try
            {
                HttpFileCollection files = HttpContext.Current.Request.Files;
                // Every upload waits half a second before the files are checked.
                System.Threading.Thread.Sleep(500);
                // Only files[0] is examined and saved; any further files in the request are
                // ignored.
                if (files.Count == 0 || files[0] == null || string.IsNullOrEmpty(files[0].FileName) || files[0].ContentLength == 0)
                {
                    return Error("没有上传文件！");
                }
                if (FileDownHelper.IsServerScript(files[0].FileName))
                {
                    return Error("文件格式不符合！");
                }
                string userId = OperatorProvider.Provider.Current().UserId;//用户Id（文件按登录用户Id存在不同文件夹）
                string guid = Guid.NewGuid().ToString();
                string fileExtension = Path.GetExtension(files[0].FileName);
                string uploadDate = DateTime.Now.ToString("yyyyMMdd");
                // type becomes a folder segment. For example, type "img", user u1 and a .png file
                // give ~/Resource/UploadFile/img/u1/<yyyyMMdd>/<guid>.png.
                string virtualPath = string.Format("~/Resource/UploadFile/" + type + "/{0}/{1}/{2}{3}", userId, uploadDate, guid, fileExtension);//虚拟路径
                string fullFileName = Path.GetFullPath(HttpContext.Current.Server.MapPath(virtualPath));//存储地址
                string uploadRoot = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/Resource/UploadFile/"));
                // The trailing separator makes the prefix test exact, so a sibling folder whose
                // name merely begins with UploadFile does not pass.
                if (!uploadRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    uploadRoot += Path.DirectorySeparatorChar;
                }
                // GetFullPath has already resolved any ".." segments in type, so a path that
                // climbs out of the upload root fails this test.
                if (!fullFileName.StartsWith(uploadRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return Error("参数错误！");
                }
                Directory.CreateDirectory(Path.GetDirectoryName(fullFileName));
                if (!File.Exists(fullFileName))
                {
                    files[0].SaveAs(fullFileName);
                }
                return Success(virtualPath);
            }
            catch (Exception ex)
            {
                return Error("请求失败！", ex.Message);
            }
        }

        #endregion

        #region 下载文件
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filepath">文件地址</param>
        /// <returns></returns>
        [HttpPost]
        [HandlerAuthorize(PermissionMode.Enforce)]
        public void DownloadFile(string filepath)
        {
            // When the mapped file does not exist, this method sends nothing.
            string fullpath = HttpContext.Current.Server.MapPath(filepath);
            if (FileDownHelper.FileExists(fullpath))
            {
                FileDownHelper.DownLoadold(fullpath, "");
            }
        }
        #endregion
    }


}
