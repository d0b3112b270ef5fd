/*
 * Carries the code, message, sub-code, sub-message, success flag and data of a service response,
 * all as strings.
 */
using ParkSetting.Common;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    public class GetUrlInfo
    {

        public string datas { get; set; }
        public string code { get; set; }
        public string msg { get; set; }
   
        public string subCode { get; set; }
        public string subMsg { get; set; }

        public string success { get; set; }
    }
}
