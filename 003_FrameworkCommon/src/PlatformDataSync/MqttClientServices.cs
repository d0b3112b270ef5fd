/*
 * Keeps one MQTT link to the platform, subscribed to a topic named after the proxy number, and
 * raises incoming JSON as PlatformMqttReModel events. Start builds the client, wires the receive
 * and close handlers, connects and subscribes. If that throws, or the link later closes, a
 * background thread runs ReConnect, which rebuilds the client every 5 seconds until IsConnected is
 * true. Each connect or drop is reported through OnConnectStateChange_EventHandle. SendMessage
 * publishes on the shared _MqttClient under a lock, so Start must have run first.
 */
using Framework.Common.Model;
using Common.Core;
using Common.Utilities.Helpers;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using System;
using System.Text;

namespace Framework.Common.PlatformDataSync
{
    public class MqttClientServices
    {


        /// <summary>
        /// Set by Start to the proxy number; ReConnect reuses it both as the client ID and as the
        /// topic it subscribes to again.
        /// </summary>
        String ClientID = "";
        String UserName = "YOUR_MQTT_USERNAME";
        String PassWord = "YOUR_MQTT_PASSWORD";

        //Mqtt 连接状态变化 事件 
        public delegate void ConnectStateChangeEvent(bool connectState);
        public event ConnectStateChangeEvent OnConnectStateChange_EventHandle;

        //Mqtt 服务推送来的消息事件
        public delegate void MessageRecviedEvent(PlatformMqttReModel remodel);
        public event MessageRecviedEvent OnMessageRecvied;


        Logger logger = LogManager.GetLogger("Mqtt服务");

        MqttClient _MqttClient = null;
        private static MqttClientServices _Task = null;

        /// <summary>
        /// Written by Start, by ReConnect and by the close handler; ReConnect keeps looping while
        /// it is false.
        /// </summary>
        public bool IsConnected = false;
        private readonly object lockmsg = new object();

        private string _IP;
        private int _Port;
        /// <summary>
        /// Creates the shared instance on the first call and returns the same one afterwards; the
        /// public constructor still allows other instances.
        /// </summary>
        public static MqttClientServices GetInstance()
        {
            if (_Task == null)
            {
                _Task = new MqttClientServices();
            }
            return _Task;
        }
        public MqttClientServices()
        {

        }

        public bool Start(string ip, int port, string proxyNo)
        {
            string[] topicList = new string[] { proxyNo };
            byte[] qosLevelList = new byte[] { 1 };
            try
            {
                ClientID = proxyNo;
                _IP = ip;
                _Port = port;

                // Plain TCP with no TLS. The handlers are attached before Connect and Subscribe so
                // they are in place when messages for the topic start arriving.
                _MqttClient = new MqttClient(ip, port, false, null, null, MqttSslProtocols.None);
                _MqttClient.MqttMsgPublishReceived += new MqttClient.MqttMsgPublishEventHandler(messageReceive);
                _MqttClient.ConnectionClosed += Client_ConnectionClosed;
                _MqttClient.Connect(ClientID,UserName,PassWord);
                _MqttClient.Subscribe(topicList, qosLevelList);
                IsConnected = _MqttClient.IsConnected;
                OnconnectChanged(IsConnected);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("连接Mqtt服务失败:", ex);
                // A failed first connect is not retried inline; a background thread keeps trying,
                // so Start can return false at once.
                System.Threading.Thread t1 = new System.Threading.Thread(new System.Threading.ThreadStart(ReConnect));
                t1.IsBackground = true;
                t1.Start();
            }

            OnconnectChanged(false);
            return false;
        }
        private void OnconnectChanged(bool e)
        {
            if (OnConnectStateChange_EventHandle != null)
            {
                OnConnectStateChange_EventHandle(e);
            }
        }
        void Client_ConnectionClosed(object sender, EventArgs e)
        {
            IsConnected = false;
            OnconnectChanged(IsConnected);
            // The reconnect loop runs on its own background thread, so it does not block the close
            // notification and does not keep the process alive.
            System.Threading.Thread t1 = new System.Threading.Thread(new System.Threading.ThreadStart(ReConnect));
            t1.IsBackground = true;
            t1.Start();
        }

        private void ReConnect()
        {
            // Each attempt builds a fresh client and attaches the handlers to that new instance. A
            // failed attempt is logged, and the loop sleeps and tries again.
            while (!IsConnected)
            {
                System.Threading.Thread.Sleep(5000);
                try
                {
                    _MqttClient = new MqttClient(_IP, _Port, false, null, null, MqttSslProtocols.None);
                    string[] topicList = new string[] { ClientID };
                    // Resubscription here uses QoS 1, the same as Start.
                    byte[] qosLevelList = new byte[] { 1 };

                    _MqttClient.MqttMsgPublishReceived -= messageReceive;
                    _MqttClient.MqttMsgPublishReceived += new MqttClient.MqttMsgPublishEventHandler(messageReceive);
                    _MqttClient.ConnectionClosed -= Client_ConnectionClosed;
                    _MqttClient.ConnectionClosed += Client_ConnectionClosed;

                    _MqttClient.Connect(ClientID, UserName, PassWord);
                    _MqttClient.Subscribe(topicList, qosLevelList);
                    IsConnected = _MqttClient.IsConnected;
                    OnconnectChanged(IsConnected);
                }
                catch (Exception ex)
                {
                    logger.Warn("重连失败", ex);
                }
            }


        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="model"></param>
        public bool SendMessage(PlatformMqttReModel model)
        {
            try
            {
                lock (lockmsg)
                {
                    // The topic comes from the model, not from the subscription; a null topic
                    // returns false without touching the client.
                    if (model.serverTopic==null)
                    {
                        return false;
                    }
                    string str = JsonHelper.GetJsonString(model);
                    byte[] msgBytes = Encoding.UTF8.GetBytes(str);
                    // If Start never ran, _MqttClient is null, the exception is caught below, and
                    // the caller gets false.
                    _MqttClient.Publish(model.serverTopic, msgBytes);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("发送数据异常:", ex);
            }
            return false;
        }

        private void messageReceive(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                string msgStr = Encoding.UTF8.GetString(e.Message);
                // The payload is read as UTF-8 JSON; anything that does not turn into a model is
                // logged and dropped, and a parse exception is caught below.
                PlatformMqttReModel remodel = JsonHelper.GetJson<PlatformMqttReModel>(msgStr);
                if (remodel==null)
                {
                    logger.Info("接收Mqtt数据异常:" + msgStr);
                    return;
                }
                if (OnMessageRecvied!=null)
                {
                    // Exceptions thrown by subscribers are caught and logged here, so they never
                    // reach the MQTT client.
                    OnMessageRecvied(remodel);
                }
            }
            catch (Exception ex)
            {

                logger.Error("messageReceive数据异常:", ex);
            }
        }


    }
}
