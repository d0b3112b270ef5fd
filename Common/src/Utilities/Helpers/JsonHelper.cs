using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Common.Utilities.Helpers
{
    /// <summary>
    /// JSON 序列化帮助类（属性名按原样输出，公共字段也一并序列化）
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 对象转 JSON 字符串
        /// </summary>
        public static string GetJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 对象转 JSON 字符串，时间格式为 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string GetJsonStringFormartTime(object obj)
        {
            return JsonConvert.SerializeObject(obj, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" });
        }

        /// <summary>
        /// JSON 字符串转对象
        /// </summary>
        public static T GetJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
