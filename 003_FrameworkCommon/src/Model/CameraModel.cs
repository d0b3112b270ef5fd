/*
 * Plain data holders for camera and vehicle information. They cover camera login details, a
 * card-and-plate flag, a car-entry notice with weights and account fields, and a recognised
 * vehicle type with colour and confidence.
 */
using System.Collections.Concurrent;
using Common.Entities.Validation;
using Common.Services;
using Common.Core;
using System.Xml.Serialization;
using Common.Entities;
using Common.Entities.Query;

namespace Framework.Common.Model
{
    //相机
    public class CameraInfo
    {
        //相机的IP地址
        public string IP { get; set; }
        //相机客户端使用的端口
        public int Port { get; set; }

        //设备登陆卡口相机用户名
        public string UserName { get; set; }

        //设备登陆卡口相机用户密码
        public string Password { get; set; }
    }

    /// <summary>
    /// 是否读到打折卡和是否识别出车牌
    /// </summary>
    public class CardPlateInfo
    {
        /// <summary>
        /// True or false is set by whoever builds the object; the class itself computes nothing.
        /// </summary>
        public bool IsCardAndPlate { get; set; }
    }

    public class CarEnterNotify
    {
        public string carid { get; set; }

        public string systype { get; set; }

        /// <summary>
        /// Weights use decimal, unlike the text fields around them, so fractional values keep exact
        /// precision.
        /// </summary>
        public decimal g_weight { get; set; }

        public decimal car_weight { get; set; }

        public string bunk { get; set; }

        public string name { get; set; }

        public string account { get; set; }

        public string time { get; set; }

        public string type { get; set; }

        public string totalc { get; set; }
    }

    /// <summary>
    /// 识别出的车型和车的照片
    /// </summary>
    public class CarTypeResult
    {
        public string IP { get; set; }

        public string PlateNumber { get; set; }

        public string VehicleType { get; set; }

        /// <summary>
        /// Confidence is kept as text, so consumers must parse it before comparing values.
        /// </summary>
        public string Confidence { get; set; }

        public string CarColor { get; set; }
    }
}
