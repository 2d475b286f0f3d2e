/*
 * Entry point that requests one address twice: first through HttpHelper with any exception
 * ignored, then through WebClient.DownloadString, whose text is discarded and whose errors are not
 * caught.
 */
using System;

namespace FenbeLix
{
    internal static class Param
    {


        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string url = "https://www.kancloud.cn";
            // 第一个命令行参数可指定地址
            if (args.Length > 0)
            {
                url = args[0];
            }
            HttpItem httpItem = new HttpItem() { URL = url, Method = "GET" };
            HttpHelper helper = new HttpHelper();
            try
            {
                helper.GetHtml(httpItem);
            }
            catch (System.Exception)
            {
            }
            System.Net.WebClient webClient = new System.Net.WebClient();
            webClient.DownloadString(url);

        }
    }
}
