using System.Net;

namespace FenbeLix
{
    /// <summary>
    /// Http请求参数
    /// </summary>
    public class HttpItem
    {
        /// <summary>
        /// 请求地址
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// 请求方式，默认GET
        /// </summary>
        public string Method { get; set; } = "GET";
        /// <summary>
        /// 来源地址
        /// </summary>
        public string Referer { get; set; }
        /// <summary>
        /// 请求Cookie
        /// </summary>
        public string Cookie { get; set; }
        /// <summary>
        /// 客户端标识
        /// </summary>
        public string UserAgent { get; set; }
        /// <summary>
        /// 超时时间（毫秒）
        /// </summary>
        public int Timeout { get; set; } = 100000;
        /// <summary>
        /// 请求头
        /// </summary>
        public WebHeaderCollection Header { get; set; } = new WebHeaderCollection();
        /// <summary>
        /// 返回类型，默认文本
        /// </summary>
        public ResultType ResultType { get; set; } = ResultType.String;
        /// <summary>
        /// 是否自动跳转
        /// </summary>
        public bool Allowautoredirect { get; set; }
        /// <summary>
        /// 代理地址，格式 host:port
        /// </summary>
        public string ProxyIp { get; set; }
        /// <summary>
        /// 内容类型
        /// </summary>
        public string ContentType { get; set; }
        /// <summary>
        /// 提交数据类型，默认文本
        /// </summary>
        public PostDataType PostDataType { get; set; } = PostDataType.String;
        /// <summary>
        /// 提交的文本
        /// </summary>
        public string Postdata { get; set; }
        /// <summary>
        /// 提交的字节集
        /// </summary>
        public byte[] PostdataByte { get; set; }
    }
}
