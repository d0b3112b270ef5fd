/*
 * Groups one park gate entity and its client IP with the cameras at that gate, keyed by string.
 */
using System.Collections.Generic;
using Common.Entities;
using System.Xml.Serialization;

namespace Framework.Common.Model
{
    public class GateInfo
    {
        public int GateID { get; set; }  //该测试不实际使用
        public string ClientIP { get; set; } //客户端软件IP
        public ParkGate PKgate { get; set; } //出入口通道实体
        public Dictionary<string, CameraBase> CameraList { get; set; }  //该实体的所有相机对象。 处于未连接状态的对象将不会初始化（连接）
    }
}
