// Stand-in for the platform: the cloud server at BaseParkinfo.PlatformIP that Framework.Common's
// platform jobs (DownloadBasedataTask, DownloadNeedUpdateBasedataTask, UploadBasedataTask) talk to.
// It answers only the routes those jobs call, in the form they send and read, from the rows of a
// data folder; it holds no rows or answers of its own. Start: dotnet PlatformServer.dll <port> <data folder>
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace PlatformServer
{
    /// <summary>
    /// Listens on http://127.0.0.1:{port}/ and answers POST /api{Type}/{action} with a form body
    /// biz_content=&lt;json&gt;. The reply is a PlatformResultModel {subCode, subMsg, datas}; "1000" is success.
    /// </summary>
    public static class Program
    {
        private static readonly Regex RouteRegex = new Regex("^/api([A-Za-z_][A-Za-z0-9_]*)/([A-Za-z]+)$");

        /// <summary>
        /// args[0] is the port, args[1] the data folder (see PlatformData for its layout).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("用法: dotnet PlatformServer.dll <端口> <数据目录>");
                return 1;
            }
            PlatformData data = new PlatformData(Path.GetFullPath(args[1]));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", int.Parse(args[0])));
            listener.Start();
            Console.WriteLine("PlatformServer listening on http://127.0.0.1:{0}/ data {1}", args[0], data.Root);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, data);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    Reply(context.Response, 500, ex.Message);
                }
            }
        }

        /// <summary>
        /// Routes one request. A route that sends proxyNo (list, latest, whetherToExamine) reads that
        /// site's folder; upload and updateStatusByIds carry no proxyNo and are kept at the root.
        /// </summary>
        private static void Handle(HttpListenerContext context, PlatformData data)
        {
            Match route = RouteRegex.Match(context.Request.Url.AbsolutePath);
            if (context.Request.HttpMethod != "POST" || !route.Success)
            {
                Reply(context.Response, 404, "无此接口");
                return;
            }
            string type = route.Groups[1].Value;
            string action = route.Groups[2].Value;
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string bizContent = HttpUtility.ParseQueryString(body)["biz_content"];
            Console.WriteLine("{0} {1} biz_content={2}", type, action, bizContent);
            JsonNode content = JsonNode.Parse(bizContent ?? "null");

            JsonObject answer;
            switch (action)
            {
                case "listByProxyNo":
                case "listLatestByProxyNo":
                case "whetherToExamine":
                    string site = data.SiteFolder(content?["proxyNo"]?.GetValue<string>());
                    if (site == null)
                    {
                        Reply(context.Response, 404, "平台无此站点");
                        return;
                    }
                    answer = data.Answer(site, type, action);
                    if (answer == null && action == "whetherToExamine")
                    {
                        Reply(context.Response, 404, "平台未配置此站点的审核状态");
                        return;
                    }
                    if (answer == null)
                    {
                        answer = Success(action == "listByProxyNo" ? data.Rows(site, type) : data.LatestRows(site, type));
                    }
                    break;
                case "upload":
                case "updateStatusByIds":
                    answer = data.Answer(data.Root, type, action) ?? Success(null);
                    if ((string)answer["subCode"] == "1000")
                    {
                        data.Keep(action == "upload" ? "uploaded" : "confirmed", type, content.AsArray());
                    }
                    break;
                default:
                    Reply(context.Response, 404, "无此接口");
                    return;
            }
            Reply(context.Response, 200, answer.ToJsonString(PlatformData.JsonOptions));
        }

        /// <summary>
        /// A success answer carrying the rows in datas.
        /// </summary>
        private static JsonObject Success(JsonArray rows)
        {
            return new JsonObject { ["subCode"] = "1000", ["subMsg"] = "成功", ["datas"] = rows };
        }

        private static void Reply(HttpListenerResponse response, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
