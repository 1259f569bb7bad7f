using System;
using System.IO;
using System.Net;
using System.Text;

namespace TianMaoTaoBao_WholePage.common
{
    /// <summary>
    /// 网络请求。MarinConfig.ini 的 SiteBaseUrl（如 http://127.0.0.1:8090）不为空时，替换地址的协议和主机，
    /// 为空时用原地址
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 带店铺 Cookie 和来源页 POST JSON，返回回复文本
        /// </summary>
        public static string HttpPost88(string url, string postData, string param3, string cookie, string referer, string param6)
        {
            // The cookie is sent as a raw header, so no CookieContainer is involved.
            return Post(url, postData, "application/json;charset=UTF-8", cookie, referer);
        }

        /// <summary>
        /// 同 HttpPost88
        /// </summary>
        public static string HttpPost89(string url, string postData, string param3, string cookie, string referer, string param6)
        {
            return Post(url, postData, "application/json;charset=UTF-8", cookie, referer);
        }

        /// <summary>
        /// POST 数据，返回回复文本（服务器返回错误状态时也返回其内容）
        /// </summary>
        public static string Post(string url, string postData, string contentType, string cookie, string referer)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MapUrl(url));
            request.Method = "POST";
            request.ContentType = contentType;
            // The timeout is 30000 ms (30 s). Timeouts and failures that carry no response still
            // throw.
            request.Timeout = 30000;
            if (!string.IsNullOrEmpty(cookie))
            {
                request.Headers[HttpRequestHeader.Cookie] = cookie;
            }
            if (!string.IsNullOrEmpty(referer))
            {
                request.Referer = referer;
            }
            // A null postData sends an empty body.
            byte[] body = Encoding.UTF8.GetBytes(postData ?? "");
            using (Stream s = request.GetRequestStream())
            {
                s.Write(body, 0, body.Length);
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    return Read(response);
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (WebResponse response = ex.Response)
                {
                    return Read(response);
                }
            }
        }

        /// <summary>
        /// 按 SiteBaseUrl 替换地址的协议和主机
        /// </summary>
        public static string MapUrl(string url)
        {
            string baseUrl = INIhelp.GetValue("SiteBaseUrl", INIhelp.IniFile);
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                return url;
            }
            // The url is parsed only when a base URL is set, so it must then be absolute.
            Uri uri = new Uri(url);
            return baseUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        private static string Read(WebResponse response)
        {
            // The body is always decoded as UTF-8, whatever charset the response declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
