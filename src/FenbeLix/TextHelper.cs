/*
 * Provides helpers for building HTTP requests and a holder for their responses. UrlHelper keeps
 * query-style key/value pairs that it parses from an "&"-joined string or a JSON object, and
 * writes them back as "&key=value" text or as JSON with unescaped values. WinHttp keeps request
 * settings in public fields. Each Send overload copies these settings into an HttpItem and passes
 * it to Exec, which runs the request through HttpHelper and stores the response in Result. Exec
 * then decodes the body using a charset read from a meta tag and reformats the response cookie.
 */
namespace FenbeLix {
  using System;
  using System.Collections.Generic;
  using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json.Linq;

  public class UrlHelper {
    public Map<string, string> infos = new Map<string, string>();
    public UrlHelper() {
    }

    public UrlHelper(string url) {
      // Each "&"-separated entry becomes one pair, and entries whose key comes back empty are
      // skipped. The value length is the entry length minus the key and one separator character,
      // so "a=1" with key "a" takes 3-1-1=1 character from the right, giving "1".
      string[] list = StringHelper.Split(url, "&");
      for (int i = 0; i < list.Length; i++) {
        string key = StringHelper.Left(list[i], "=");
        if (key == "")continue;
        string val = StringHelper.Right(list[i], list[i].Length - key.Length - 1);
        infos.Add(key, val);
      }

    }

    public UrlHelper(JObject obj) {
      foreach (var item in obj)
        infos.Add(item.Key, item.Value.ToString());
    }

    public string GetValue(string key) {
      return infos.GetValue(key);
    }

    public bool SetValue(string key, string value) {
      // Null values are stored as empty strings, here and in Add, so later concatenation and JSON
      // export see "" instead of null.
      if (value == null) value = "";
      return infos.SetValue(key, value);
    }

    /// <summary>
    /// Orders pairs by key with string.CompareTo, which is culture-sensitive, and prefixes every
    /// pair with "&amp;": {b=2, a=1} gives "&amp;a=1&amp;b=2", and an empty map gives "".
    /// </summary>
    public string Sort() {
      List<KeyValuePair<string, string>> list = infos.ToList();
      list.Sort(delegate(KeyValuePair<string, string> l, KeyValuePair<string, string> r) {
        return l.Key.CompareTo(r.Key);
      });
      string s = "";
      foreach (KeyValuePair<string, string> item in list)
        s = s + "&" + item.Key + "=" + item.Value;
      return s;
    }

    /// <summary>
    /// Uses the same format as Sort but keeps the map's own enumeration order.
    /// </summary>
    public override string ToString() {
      string s = "";
      foreach (KeyValuePair<string, string> item in infos.ToList())
        s = s + "&" + item.Key + "=" + item.Value;
      return s;
    }

    public void Add(string key, string value) {
      if (value == null) value = "";
      infos.Add(key, value);
    }

    public void Add(JObject obj) {
      foreach (var item in obj)
        infos.Add(item.Key, item.Value.ToString());
    }

    public bool Remove(string key) {
      return infos.Remove(key);
    }

    /// <summary>
    /// Values are URL-unescaped, so "a%20b" becomes "a b". Keys are written through the indexer, so
    /// a repeated key keeps its last value.
    /// </summary>
    public JObject ToJson() {
      JObject ret = new JObject();
      foreach (KeyValuePair<string, string> item in infos.ToList())
        ret[item.Key] = Uri.UnescapeDataString( item.Value);
      return ret;
    }
  }

 /// <summary>
 /// Set the fields before calling a Send overload; Result holds the response from the most recent
 /// call that returned one.
 /// </summary>
 public class WinHttp
    {
        public string Url = "";
        public string Method = "GET";
        public string Cookie = "";
        public string UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/57.0.2987.98 Safari/537.36 LBBROWSER";
 
        public string Referer = "";
        public string ContentType = "";
        public int TimeOut = 60000;
        public HttpResult Result;
        public bool AutoRedirect;
        public string ProxyIP;

        /// <summary>
        /// Sends with the configured Method. Of the three overloads, only this one applies TimeOut
        /// and the no-cache header.
        /// </summary>
        public void Send()
        {
            var http = new HttpItem();
            http.URL = Url;
            http.Method = Method;
            http.Referer = Referer;
            http.Cookie = Cookie;
            http.UserAgent = UserAgent;
            http.Timeout = TimeOut;
 
            http.Header.Add("Cache-Control: no-cache");
            http.ResultType = ResultType.Byte;
            http.Allowautoredirect = AutoRedirect;
            // The proxy is applied only when ProxyIP is set; a null value leaves the HttpItem
            // proxy untouched.
            if (ProxyIP != null)
            {
                http.ProxyIp = ProxyIP;
            }
            Exec(http);

        }

        /// <summary>
        /// Always posts the string body, using form-urlencoded when ContentType is empty.
        /// </summary>
        public void Send(string str)
        {
            var http = new HttpItem();
            http.URL = Url;
            http.Method = "POST";
            if (ContentType == "")
            {
                http.ContentType = "application/x-www-form-urlencoded";
            }
            else
            {
                http.ContentType = ContentType;
            }
 
            http.PostDataType = PostDataType.String;
            http.Postdata = str;
            http.Referer = Referer;
            http.Cookie = Cookie;
            http.UserAgent = UserAgent;
            http.Allowautoredirect = AutoRedirect;
            http.ResultType = ResultType.Byte;
            if (ProxyIP != null)
            {
                http.ProxyIp = ProxyIP;
            }
            Exec(http); 
        }

        /// <summary>
        /// Posts raw bytes, with the same ContentType fallback as the string overload.
        /// </summary>
        public void Send(byte[] value)
        {
            var http = new HttpItem();
            http.URL = Url;
            http.Method = "POST";
            http.PostDataType = PostDataType.Byte;
            http.PostdataByte = value;
            if (ContentType == "")
            {
                http.ContentType = "application/x-www-form-urlencoded";
            }else{
                http.ContentType =  ContentType;
            }
            http.Referer = Referer;
            http.Cookie = Cookie;
            http.UserAgent = UserAgent;
            http.ResultType = ResultType.Byte;
            http.Allowautoredirect = AutoRedirect;
            if (ProxyIP != null)
            {
                http.ProxyIp = ProxyIP;
            }
            Exec(http);

        }

        private void Exec(HttpItem item)
        {
            var http = new HttpHelper();
            var result = http.GetHtml(item);
            // A null result leaves the Result from any earlier call in place.
            if (result == null)
                return;
            Result = result;
            // Result is already replaced at this point, so a response without bytes keeps the Html
            // and Cookie that HttpHelper set, unprocessed.
            if (Result.ResultByte == null)
                return;
            if (Result != null && Result.ResultByte.Length > 0)
            { 
                Result.Html = Result.ResultByte.ToStr();

                Encoding cl = null;
 
                // For <meta charset="gbk">, the greedy group 2 runs up to the last quote before a
                // "<", capturing "gbk with its leading quote; the quote is removed below.
                Match charSetMatch = Regex.Match(Encoding.Default.GetString(Result.ResultByte), "<meta([^<]*)charset=([^<]*)[\"']", RegexOptions.IgnoreCase);
                // When no meta charset is found, the name is empty and the else branch picks
                // UTF-8.
                string webCharSet = charSetMatch.Groups.Count > 1 ? charSetMatch.Groups[2].Value.ToLower().Trim() : string.Empty;
                if (webCharSet.Length > 2)
                {
                    try
                    {
                        // The name is cut at its first space and stripped of quotes and
                        // semicolons, and iso-8859-1 is mapped to gbk. An unknown name makes
                        // GetEncoding throw, which falls back to UTF-8.
                        if (webCharSet.IndexOf(" ",StringComparison.Ordinal) > 0)
                            webCharSet = webCharSet.Substring(0, webCharSet.IndexOf(" ",StringComparison.Ordinal));
 
                        cl = Encoding.GetEncoding(webCharSet.Replace("\"", "").Replace("'", "").Replace(";", "").Replace("iso-8859-1", "gbk").Trim());
 
                    }
                    catch
                    {
                        cl = Encoding.UTF8;
                    }
                }
                else
                {
                    cl = Encoding.UTF8;
                }
                // Replaces the default decode from above with one that uses the chosen encoding.
                Result.Html = Result.ResultByte.ToStr(cl);
 
                var helper = new HttpCookieHelper();
                Result.Cookie = helper.CookieFormat(Result.Cookie);

            }
        }
    }

    /// <summary>
    /// Holds the response fields filled by HttpHelper; Exec then overwrites Html and Cookie.
    /// </summary>
    public class HttpResult
    {
        public string Cookie { get; set; }
        public CookieCollection CookieCollection { get; set; }
 
        public string Html { get; set; }

        public byte[] ResultByte { get; set; }
 
        public System.Net.WebHeaderCollection Header { get; set; }
        public string StatusDescription { get; set; }
 
        public HttpStatusCode StatusCode { get; set; }

        public string Location { get; set; }
    }
}
