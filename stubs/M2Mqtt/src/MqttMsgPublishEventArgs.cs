// Stand-in for M2Mqtt's uPLibrary.Networking.M2Mqtt.Messages.MqttMsgPublishEventArgs (no registry
// serves M2Mqtt): the received message as the stand-in MqttClient hands it on from MQTTnet.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    /// <summary>
    /// 收到的发布消息
    /// </summary>
    public class MqttMsgPublishEventArgs : EventArgs
    {
        /// <summary>
        /// 创建消息参数
        /// </summary>
        public MqttMsgPublishEventArgs(byte[] message)
        {
            Message = message;
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public byte[] Message { get; private set; }
    }
}
