using System;
using System.Net;
using System.Net.Http;

namespace Common.Utilities.Helpers
{
    /// <summary>
    /// HTTP 帮助类
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// GET 请求，返回响应正文；超时或失败时抛出异常。
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="timeout">超时（毫秒）</param>
        public static string Get(string url, int timeout)
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                using (HttpResponseMessage res = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    res.EnsureSuccessStatusCode();
                    return res.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// URL 编码（表单格式，空格为 +）
        /// </summary>
        public static string UrlEncode(string str)
        {
            return WebUtility.UrlEncode(str);
        }
    }
}
