namespace Framework.Common.Model
{
    /// <summary>
    /// Envelope for messages exchanged with the platform; biz_content carries the payload as a
    /// string, and the receiver deserializes it by type and method.
    /// </summary>
    public class PlatformMqttReModel
    {
        /// <summary>
        /// 消息唯一编码
        /// </summary>
        public string uuid { get; set; }
        /// <summary>
        /// 服务器回复Topic
        /// </summary>
        public string serverTopic { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string biz_content { get; set; }

        /// <summary>
        /// 消息请求方法
        /// </summary>
        public string method { get; set; }

        /// <summary>
        /// Both flags below are public fields, not properties, so serializers that only handle
        /// properties skip them.
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// 服务器是否需要消息回复
        /// </summary>
        public bool needAnswer = false;

        /// <summary>
        /// 是否需要广播
        /// </summary>
        public bool needbroadCast = false;
    }
}
