using System.Net.Sockets;

namespace Framework.Common.Model
{
    #region 车场脱机控制器消息模型
    /// <summary>
    ///发送模型
    /// 
    /// \"cmd\":3,\"deviceid\":1001,\"encrym\":0,\"index\":0,\"result\":0,\"content\":{}} 
    /// </summary>
    public class SendMessageModel
    {
        /// <summary>
        /// 发送命令
        /// 7是设置存储模式 8是删除黑名单用户离线全部删除 
        /// 11是弹出记录的标志命令     配置设备参数
        /// </summary>
        public int cmd { get; set; }


        /// <summary>
        /// 顺序号
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public int deviceid { get; set; }

        /// <summary>
        /// {}  内容
        /// </summary>
        public object content { get; set; }

        /// <summary>
        /// 加密方式
        /// </summary>
        public int encrymod { get; set; }

        /// <summary>
        /// 发送返回结果
        /// </summary>
        public string result { get; set; }
    }

    /// <summary>
    ///返回模型
    /// 
    /// \"cmd\":3,\"deviceid\":1001,\"encrym\":0,\"index\":0,\"result\":0} 
    /// </summary>
    public class GetMessageModel
    {
        /// <summary>
        /// 发送命令
        /// 下载参数3， 下载用户7， 下载记录9
        /// </summary>
        public int cmd { get; set; }

        /// <summary>
        /// 加密方式
        /// </summary>
        public int encrymod { get; set; }

        /// <summary>
        /// 顺序号
        /// 
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public int deviceid { get; set; }

        /// <summary>
        /// {} 内容
        /// </summary>
        public object content { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public int result { get; set; }

    }

    #endregion
}
