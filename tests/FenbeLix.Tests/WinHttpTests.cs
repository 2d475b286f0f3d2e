/*
 * Drives WinHttp against an in-process HttpListener and checks both what the server received and
 * what WinHttp returned. The checks cover request headers, cookie formatting, page charset
 * decoding, text and byte POST bodies, error statuses, unreachable servers and the program entry
 * point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FenbeLix;
using Xunit;

namespace FenbeLix.Tests
{
    public class WinHttpTests
    {
        /// <summary>
        /// 测试用的本机 HttpListener，每个请求交给 handle 处理
        /// </summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Listens on loopback on a port chosen by FreePort, and records every request so that
            /// tests can inspect headers and methods after Send returns.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
            public readonly List<HttpListenerRequest> Requests = new List<HttpListenerRequest>();

            public LocalServer(Action<HttpListenerContext> handle)
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        // Serves requests one at a time until Dispose closes the listener;
                        // GetContext then throws, and the empty catch ends the thread.
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            lock (Requests) Requests.Add(context.Request);
                            handle(context);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public static int FreePort()
            {
                // Binding port 0 makes the system pick a free port, which is read back and then
                // released for the listener to use.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        /// <summary>
        /// Every reply is labelled text/html with no charset, so the client cannot take the
        /// decoding from the header.
        /// </summary>
        private static void Reply(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/html";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void GetDecodesThePageCharsetAndFormatsCookies()
        {
            using (LocalServer server = new LocalServer(context =>
            {
                if (context.Request.Url.AbsolutePath == "/gbk")
                {
                    context.Response.Headers.Add(HttpResponseHeader.SetCookie, "a=1; path=/");
                    context.Response.Headers.Add(HttpResponseHeader.SetCookie, "b=2; expires=Wed, 21 Oct 2037 07:28:00 GMT; HttpOnly");
                    // The page is GBK-encoded and names its charset only in a meta tag, so the
                    // Html check depends on WinHttp decoding it as GBK from the page itself.
                    Reply(context, 200, Encoding.GetEncoding("gbk").GetBytes("<html><head><meta charset=\"gbk\"></head><body>中文</body></html>"));
                }
                else
                {
                    Reply(context, 200, Encoding.UTF8.GetBytes("<p>中文</p>"));
                }
            }))
            {
                WinHttp http = new WinHttp { Url = server.Url + "gbk", Referer = "http://example.test/", Cookie = "x=9" };
                http.Send();
                Assert.Equal(HttpStatusCode.OK, http.Result.StatusCode);
                Assert.Contains("<body>中文</body>", http.Result.Html);
                // Both Set-Cookie headers reduce to name=value pairs: path, expires with its date,
                // and HttpOnly are removed.
                Assert.Equal("a=1;b=2", http.Result.Cookie);
                HttpListenerRequest first = server.Requests[0];
                Assert.Equal(http.UserAgent, first.UserAgent);
                Assert.Equal("http://example.test/", first.Headers["Referer"]);
                Assert.Equal("x=9", first.Headers["Cookie"]);
                // Besides the given Referer and Cookie, WinHttp is expected to send its own
                // UserAgent and Cache-Control: no-cache.
                Assert.Equal("no-cache", first.Headers["Cache-Control"]);

                http.Url = server.Url + "utf8";
                // Feeding the formatted result back in as the request cookie carries the session
                // on to the next page.
                http.Cookie = http.Result.Cookie;
                http.Send();
                Assert.Equal("<p>中文</p>", http.Result.Html);
                Assert.Equal("a=1;b=2", server.Requests[1].Headers["Cookie"]);
            }
        }

        [Fact]
        public void PostTextArrivesWithItsContentType()
        {
            using (LocalServer server = new LocalServer(context =>
                Reply(context, 200, Encoding.UTF8.GetBytes(context.Request.ContentType + "|" + Encoding.UTF8.GetString(ReadBody(context.Request))))))
            {
                WinHttp http = new WinHttp { Url = server.Url };
                http.Send("a=1&b=2");
                // Sending text makes a POST with a form-urlencoded content type unless ContentType
                // is set, and the echo shows both the type and the body.
                Assert.Equal("application/x-www-form-urlencoded|a=1&b=2", http.Result.Html);
                Assert.Equal("POST", server.Requests[0].HttpMethod);
                http.ContentType = "text/plain";
                http.Send("中文");
                // The server decodes the body as UTF-8, so this checks that WinHttp encodes posted
                // text that way.
                Assert.Equal("text/plain|中文", http.Result.Html);
            }
        }

        [Fact]
        public void PostBytesArriveUnchanged()
        {
            byte[] sent = { 0, 1, 2, 0x80, 0xFF, 10 };
            using (LocalServer server = new LocalServer(context => Reply(context, 200, ReadBody(context.Request))))
            {
                WinHttp http = new WinHttp { Url = server.Url };
                http.Send(sent);
                // Bytes including 0x00, 0x80 and 0xFF must arrive and come back unchanged, with no
                // text encoding applied.
                Assert.Equal(sent, http.Result.ResultByte);
            }
        }

        [Fact]
        public void NotFoundKeepsItsBodyAndNoResponseLeavesTheErrorInHtml()
        {
            using (LocalServer server = new LocalServer(context => Reply(context, 404, Encoding.UTF8.GetBytes("missing"))))
            {
                WinHttp http = new WinHttp { Url = server.Url };
                http.Send();
                Assert.Equal(HttpStatusCode.NotFound, http.Result.StatusCode);
                // A 404 still fills StatusCode, and Html is filled from the response body.
                Assert.Equal("missing", http.Result.Html);
                HttpResult found = http.Result;

                http.Url = "http://127.0.0.1:" + LocalServer.FreePort() + "/";
                http.Send();
                // A port with no listener causes a connection failure. Send must replace the
                // previous result, leave ResultByte null and put the error text in Html.
                Assert.NotSame(found, http.Result);
                Assert.Null(http.Result.ResultByte);
                Assert.False(string.IsNullOrEmpty(http.Result.Html));
            }
        }

        [Fact]
        public void StartFetchesTheGivenUrlTwice()
        {
            using (LocalServer server = new LocalServer(context => Reply(context, 200, Encoding.UTF8.GetBytes("ok"))))
            {
                // Runs the library assembly's entry point with the server URL as its only
                // argument, and that entry point is expected to request the URL twice.
                typeof(HttpItem).Assembly.EntryPoint.Invoke(null, new object[] { new[] { server.Url } });
                Assert.Equal(2, server.Requests.Count);
            }
        }
    }
}
