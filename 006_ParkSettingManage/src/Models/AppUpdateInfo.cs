using System;
using System.Collections.Generic;
#if !NOXML
#endif

namespace ParkSettingManage.Models
{
    public class AppUpdateInfo
    {
        public bool ForceUpdate
        {
            get;
            set;
        }
        public String Version
        {
            get;
            set;
        }
        public List<String> UpdateDetails = new List<string>();
        public String Updatetime
        {
            get;
            set;
        }
        public string DownloadUrl
        {
            get;
            set;
        }
    }
}
