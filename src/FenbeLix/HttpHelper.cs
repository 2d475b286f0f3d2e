/*
 * Performs one synchronous HttpWebRequest described by an HttpItem and copies the status, headers,
 * cookies, redirect target and body into an HttpResult. A POST body is written before the response
 * is requested. Error statuses that still carry a response are read the same way as a success. Any
 * other exception ends up as its message in Html, with ResultByte left null.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace FenbeLix
{
    /// <summary>
    /// Http请求帮助类
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 发送请求并返回结果，没有响应时Html为错误信息、ResultByte为null
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public HttpResult GetHtml(HttpItem item)
        {
            HttpResult result = new HttpResult();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(item.URL);
                request.Method = item.Method;
                request.Timeout = item.Timeout;
                request.ReadWriteTimeout = item.Timeout;
                // The item's extra headers are added first, and the typed properties set after
                // them go through their own setters; a non-empty Cookie replaces any Cookie header
                // from the collection.
                request.Headers.Add(item.Header);
                request.Referer = item.Referer;
                request.UserAgent = item.UserAgent;
                request.ContentType = item.ContentType;
                if (!string.IsNullOrEmpty(item.Cookie))
                {
                    request.Headers[HttpRequestHeader.Cookie] = item.Cookie;
                }
                request.AllowAutoRedirect = item.Allowautoredirect;
                if (!string.IsNullOrEmpty(item.ProxyIp))
                {
                    request.Proxy = new WebProxy(item.ProxyIp);
                }
                if (string.Equals(item.Method, "POST", StringComparison.OrdinalIgnoreCase))
                {
                    // The POST body is the raw PostdataByte when PostDataType is Byte, otherwise
                    // Postdata encoded as UTF-8, with null text sent as an empty body.
                    byte[] data = item.PostDataType == PostDataType.Byte ? item.PostdataByte : Encoding.UTF8.GetBytes(item.Postdata ?? "");
                    request.ContentLength = data.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                HttpWebResponse response;
                try
                {
                    // A WebException without a response, such as a refused connection or a
                    // timeout, is not caught here and reaches the outer handler.
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    // 错误状态（404、500）也返回完整结果
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (MemoryStream ms = new MemoryStream())
                {
                    result.StatusCode = response.StatusCode;
                    result.StatusDescription = response.StatusDescription;
                    result.Header = response.Headers;
                    result.Cookie = response.Headers[HttpResponseHeader.SetCookie];
                    result.CookieCollection = response.Cookies;
                    result.Location = response.Headers[HttpResponseHeader.Location];
                    response.GetResponseStream().CopyTo(ms);
                    result.ResultByte = ms.ToArray();
                    if (item.ResultType == ResultType.String)
                    {
                        // The charset comes only from the Content-Type header, so "text/html;
                        // charset=\"gbk\"" yields gbk once the quotes are trimmed, and UTF-8 is
                        // used when there is none. An unknown name throws into the outer catch
                        // after ResultByte is already set.
                        Match charset = Regex.Match(response.ContentType ?? "", "charset=([^;\\s]+)", RegexOptions.IgnoreCase);
                        Encoding encoding = charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value.Trim('"')) : Encoding.UTF8;
                        result.Html = encoding.GetString(result.ResultByte);
                    }
                }
            }
            catch (Exception ex)
            {
                result.Html = ex.Message;
            }
            return result;
        }
    }
}
