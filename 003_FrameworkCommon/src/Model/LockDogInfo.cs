/*
 * Holds licence-dongle data: a usage date window, an enable flag, a numeric channel type and a
 * sign GUID. ChannelTypeStr turns the channel type into a fixed label for display.
 */
using System;

namespace Framework.Common.Model
{
    public class LockDogInfo
    {
        /// <summary>
        /// 授权开始使用时间
        /// </summary>
        public DateTime UseDateStart { get; set; }

        /// <summary>
        /// 授权到期使用时间
        /// </summary>
        public DateTime UseDateEnd { get; set; }

        /// <summary>
        /// 授权使用时间是否起用
        /// </summary>
        public bool UseDateEnable { get; set; }

        /// <summary>
        /// 通道类型
        /// </summary>
        public int ChannelType { get; set; }

        /// <summary>
        /// 通道类型中文名字
        /// </summary>
        public string ChannelTypeStr
        {
            // Starts from the number's own text, so any value without a case still returns
            // something readable.
            get
            {
                string typeStr = ChannelType.ToString();
                // Codes 0 through 18 each map to a fixed label, and 0 means not set. Any other
                // value hits default and keeps the numeric string, so ChannelType 25 yields "25"
                // and -1 yields "-1".
                switch (ChannelType)
                {
                    case 0:
                        typeStr = "未设置";
                        break;
                    case 1:
                        typeStr = "BY";
                        break;
                    case 2:
                        typeStr = "ZD";
                        break;
                    case 3:
                        typeStr = "TA";
                        break;
                    case 4:
                        typeStr = "YZ";
                        break;
                    case 5:
                        typeStr = "WQH";
                        break;
                    case 6:
                        typeStr = "YHT";
                        break;
                    case 7:
                        typeStr = "YH";
                        break;
                    case 8:
                        typeStr = "PAS";
                        break;
                    case 9:
                        typeStr = "OBKJ";
                        break;

                    case 10:
                        typeStr = "SJ";
                        break;
                    case 11:
                        typeStr = "HPT";
                        break;
                    case 12:
                        typeStr = "BYEX";
                        break;
                    case 13:
                        typeStr = "CXEX";
                        break;
                    case 14:
                        typeStr = "ZDEX";
                        break;
                    case 15:
                        typeStr = "PASEX";
                        break;

                    case 16:
                        typeStr = "DKEX";
                        break;
                    case 17:
                        typeStr = "CLEX";
                        break;
                    case 18:
                        typeStr = "HFSEX";
                        break;
                    default: break;

                }
                // Never returns null, because every path leaves either a label or the number's
                // text in typeStr.
                return typeStr;

            }
        }

        /// <summary>
        /// Sign唯一标记
        /// </summary>
        public string SignGuid { get; set; }
    }
}
