/*
 * Sends JSON commands over HTTP to a device at a configured IP and port: clock synchronization,
 * adding a person and deleting a person. Each command method fills a JLRequestModel envelope with
 * a request name, channel 255, the caller's session and the current Unix time. It then serializes
 * the envelope with JsonHelper and hands it to PostData. PostData returns the response text, or a
 * serialized error result instead of throwing.
 */
using Common.Entities.Face.JLRL;
using Common.Utilities.Helpers;
using System;
using System.Text;

namespace Framework.Common.JLSDK
{
    /// <summary>
    /// 佳林SDK
    /// </summary>
    public class JLSDK
    {
        public string _IP = "";
        /// <summary>
        /// This default is always overwritten by the constructor, which requires an explicit port.
        /// </summary>
        public int _Port = 8082;
        public string _Pwd = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="IP">ip</param>
        /// <param name="Port">端口 默认：8082</param>
        /// <param name="Pwd">密码 默认：无密码</param>
        public JLSDK(string IP, int Port,string Pwd)
        {
            _IP = IP;
            _Port = Port;
            _Pwd = Pwd;
        }
        /// <summary>
        /// 设备时间同步到本地
        /// </summary>
        /// <param name="session">会话字段</param>
        /// <returns></returns>
        public string MsetTime(string session)
        {
            // The timestamp and LocalTime come from two separate DateTime.Now reads, so they can
            // differ by a second near a boundary.
            int unixTime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel _MsetTime = new JLRequestModel()
            {
                Name = "timeSynchronizationRequest",
                ChannelNo = 255,
                Session = session,
                TimeStamp = unixTime,
                Data = new JLSyncTime()
                {
                    TimeMode = 1,//时间模式0-使用本地时间；1-设备时间，默认为0；
                    LocalTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),//本地时间，格式："yyyy-MM-dd HH:mm:ss"；
                }
            };
            string url = "http://" + _IP + ":" + _Port;
            string data = JsonHelper.GetJsonString(_MsetTime);
            return PostData(url, data);
        }
        /// <summary>
        /// 无证件人员删除
        /// </summary>
        /// <param name="personid"></param>
        /// <returns></returns>
        public string Mdelete(string session,string personid)
        {
            // Deletion sends person type 2 with the given id under the same request name used for
            // adding; the Action field selects the operation.
            int unixTime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel _Mdelete = new JLRequestModel()
            {
                Name = "personListRequest",
                ChannelNo = 255,
                Session = session,
                TimeStamp = unixTime,
                Data= new JLDeletePerson()
                {
                    Action= "deletePerson",
                    PersonType= 2,
                    Personid= personid,
                },
            };
            string url = "http://" + _IP + ":" + _Port;
            string data = JsonHelper.GetJsonString(_Mdelete);
            return PostData(url, data);
        }

        public int DateTimeToUnixTime(DateTime dateTime)
        {
            // The epoch is shifted into local time so that subtracting it from a local
            // DateTime.Now gives real Unix seconds. The int cast truncates fractional seconds and
            // limits the range to 32-bit values.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (int)(dateTime - start).TotalSeconds;
        }

          /// <summary>
        /// 无证件人员添加
        /// </summary>
        /// <param name="session"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public string Mcreate(string session, JLPersonInfo user)
        {
            // This replaces any extension the caller set on the passed object, so the caller's
            // instance is changed too.
            user.PersonExtension = new JLPersonExtension();
            int unixTime = DateTimeToUnixTime(DateTime.Now);
            JLRequestModel _Mcreate = new JLRequestModel()
            {
                Name = "personListRequest",
                ChannelNo = 255,
                Session = session,
                TimeStamp = unixTime,
                Data = new JLRequestData()
                {
                    Action = "addPerson",
                    PersonType = 2,
                    PersonInfo = user,
            },
            };
            string url = "http://" + _IP + ":" + _Port;
            string data = JsonHelper.GetJsonString(_Mcreate);
            return PostData(url, data);
        }
        /// <summary>
        /// 通用类型
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string PostData(string posturl, string data)
        {
            try
            {
                // The caller passes only the scheme, host and port; the endpoint path is added
                // here for every request.
                posturl = posturl + "/Request";
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.Headers.Add("Content-Type", "application/json;charset=UTF-8");
                byte[] postdatas = Encoding.UTF8.GetBytes(data);
                var response = wc.UploadData(posturl, "POST", postdatas);
                var responseString = Encoding.UTF8.GetString(response);
                return responseString;
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into a JSON string with Code 0 and the exception
                // text. Callers therefore must inspect the returned Code rather than catch
                // exceptions.
                LogerHelper.Loger.Error(ex);
                JLRequestResult result = new JLRequestResult();
                result.Code = 0;
                result.Message = ex.Message;
                return JsonHelper.GetJsonString(result);
            }
            
        }



    }
}
