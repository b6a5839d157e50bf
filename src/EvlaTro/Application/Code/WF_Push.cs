/*
 * Sends an Android push notification by POSTing a JSON body of target, title, content and type to
 * the URL in the PushUrl setting, and reports the outcome as a bool.
 */
using System;
using System.Net;
using System.Text;
using EvlaTro.Util;

namespace EvlaTro.Application.Code
{
    /// <summary>
    /// 安卓推送：把通知 POST 到 Web.config 的 PushUrl
    /// </summary>
    public static class WF_Push
    {
        /// <summary>
        /// target 为推送别名（会话令牌）；推送失败不影响调用方，返回 false
        /// </summary>
        public static bool PushAndroid(string target, string title, string content, int type)
        {
            try
            {
                // The body is sent as UTF-8, matching the charset in the Content-Type header.
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                    client.UploadString(Config.GetValue("PushUrl"), new { target, title, content, type }.ToJson());
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
