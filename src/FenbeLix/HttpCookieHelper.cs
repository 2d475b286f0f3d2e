/*
 * Reduces Set-Cookie header text to a request Cookie value: fragments without a name=value pair
 * are dropped, as are the path, domain, expires and max-age attributes, and the rest are joined
 * with ';'.
 */
using System;
using System.Collections.Generic;

namespace FenbeLix
{
    /// <summary>
    /// Cookie帮助类
    /// </summary>
    public class HttpCookieHelper
    {
        /// <summary>
        /// Cookie属性名，不作为Cookie发送
        /// </summary>
        private static readonly string[] Attributes = { "path", "domain", "expires", "max-age" };

        /// <summary>
        /// 把Set-Cookie文本整理为 name=value;name2=value2
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public string CookieFormat(string cookie)
        {
            if (string.IsNullOrEmpty(cookie))
            {
                return "";
            }
            List<string> list = new List<string>();
            // Splitting on ',' as well separates several Set-Cookie values joined into one header.
            // For "a=1; path=/, b=2; expires=Wed, 21 Oct 2037 07:28:00 GMT" only a=1 and b=2 are
            // kept, giving "a=1;b=2".
            foreach (string part in cookie.Split(';', ','))
            {
                string item = part.Trim();
                int index = item.IndexOf('=');
                // 没有等号的片段（secure、httponly、expires 中逗号后的日期）跳过
                if (index <= 0 || Array.IndexOf(Attributes, item.Substring(0, index).Trim().ToLower()) >= 0)
                {
                    continue;
                }
                list.Add(item);
            }
            return string.Join(";", list);
        }
    }
}
