// Stand-in for the M2Mqtt client (uPLibrary.Networking.M2Mqtt.MqttClient), which no package registry
// serves. It offers only the members MqttClientServices (003) calls, in M2Mqtt's blocking style, and
// hands the real work on to MQTTnet: connect, subscribe, publish, received messages, connection loss.
using System;
using System.Buffers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// SSL/TLS 协议（只支持 None：明文 TCP）
    /// </summary>
    public enum MqttSslProtocols
    {
        /// <summary>
        /// 不加密
        /// </summary>
        None
    }

    /// <summary>
    /// MQTT 客户端：同步方法，内部交给 MQTTnet 的 IMqttClient。
    /// </summary>
    public class MqttClient
    {
        /// <summary>
        /// 收到发布消息的处理委托
        /// </summary>
        public delegate void MqttMsgPublishEventHandler(object sender, MqttMsgPublishEventArgs e);

        /// <summary>
        /// 收到订阅主题上的消息
        /// </summary>
        public event MqttMsgPublishEventHandler MqttMsgPublishReceived;

        /// <summary>
        /// 已建立的连接断开
        /// </summary>
        public event EventHandler ConnectionClosed;

        private readonly string _Host;
        private readonly int _Port;
        private readonly IMqttClient _Client;

        /// <summary>
        /// 创建到指定代理服务器的客户端（尚未连接）
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            // This stub refuses a secure connection, while M2Mqtt connects over TLS when secure is
            // true.
            if (secure)
            {
                throw new NotSupportedException("只支持明文 TCP 连接");
            }
            _Host = brokerHostName;
            _Port = brokerPort;
            _Client = new MqttClientFactory().CreateMqttClient();
            _Client.ApplicationMessageReceivedAsync += OnMessageReceived;
            _Client.DisconnectedAsync += OnDisconnected;
        }

        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return _Client.IsConnected; }
        }

        /// <summary>
        /// 连接代理服务器（清除会话，心跳 60 秒），返回 CONNACK 结果码（0 为接受）。网络不通时抛出异常。
        /// </summary>
        public byte Connect(string clientId, string username, string password)
        {
            MqttClientOptions options = new MqttClientOptionsBuilder()
                .WithTcpServer(_Host, _Port)
                .WithClientId(clientId)
                .WithCredentials(username, password)
                .WithCleanSession(true)
                .WithKeepAlivePeriod(TimeSpan.FromSeconds(60))
                .WithProtocolVersion(MQTTnet.Formatter.MqttProtocolVersion.V311)
                .Build();
            // A failed connection surfaces as MQTTnet's own exception, where M2Mqtt wraps it in
            // MqttConnectionException.
            MqttClientConnectResult result = _Client.ConnectAsync(options).GetAwaiter().GetResult();
            return (byte)result.ResultCode;
        }

        /// <summary>
        /// 订阅主题，qosLevels 与 topics 一一对应；返回报文标识。
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            MqttClientSubscribeOptionsBuilder builder = new MqttClientSubscribeOptionsBuilder();
            for (int i = 0; i < topics.Length; i++)
            {
                builder.WithTopicFilter(topics[i], (MqttQualityOfServiceLevel)qosLevels[i]);
            }
            MqttClientSubscribeResult result = _Client.SubscribeAsync(builder.Build()).GetAwaiter().GetResult();
            return result.PacketIdentifier;
        }

        /// <summary>
        /// 以 QoS 0、不保留的方式发布消息；返回报文标识（QoS 0 为 0）。
        /// </summary>
        public ushort Publish(string topic, byte[] message)
        {
            MqttApplicationMessage msg = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(message)
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtMostOnce)
                .WithRetainFlag(false)
                .Build();
            MqttClientPublishResult result = _Client.PublishAsync(msg).GetAwaiter().GetResult();
            return result.PacketIdentifier ?? 0;
        }

        private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs e)
        {
            MqttMsgPublishEventHandler handler = MqttMsgPublishReceived;
            if (handler != null)
            {
                // Only the payload is passed on here, while M2Mqtt's event arguments also carry
                // the topic, the QoS level and the retain and duplicate flags.
                handler(this, new MqttMsgPublishEventArgs(e.ApplicationMessage.Payload.ToArray()));
            }
            return Task.CompletedTask;
        }

        private Task OnDisconnected(MqttClientDisconnectedEventArgs e)
        {
            EventHandler handler = ConnectionClosed;
            if (e.ClientWasConnected && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return Task.CompletedTask;
        }
    }
}
