/*
 * Maintains booths in ParkBox. Writes go through ServiceSql.Write with a check that at least one
 * row was affected and are keyed on BoxID, while reads leave out rows with a DataStatus of 2 or
 * more.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 岗亭服务
    /// </summary>
    public static class ParkBoxServices
    {
        private static Logger logger = LogManager.GetLogger("岗亭服务");

        private const string Columns = "BoxID,BoxNo,BoxName,ComputerIP,AreaID,Remark,IsProxyClient,IsCenterPayment,IsTalkback,TalkbackIP,TalkbackUser,Talkbackpwd";

        /// <summary>
        /// 添加岗亭；没有编号（BoxID）时生成一个
        /// </summary>
        public static bool Add(ParkBox model)
        {
            // A BoxID supplied by the caller is kept. An empty one gets a new GUID string, which
            // the model keeps afterwards.
            if (model.BoxID.IsEmpty())
            {
                model.BoxID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加岗亭失败", db => ServiceSql.Insert(db, "ParkBox", model, Columns) > 0);
        }

        /// <summary>
        /// 修改岗亭
        /// </summary>
        public static bool Update(ParkBox model)
        {
            return ServiceSql.Write(logger, "修改岗亭失败", db => ServiceSql.Update(db, "ParkBox", model, Columns, "BoxID") > 0);
        }

        /// <summary>
        /// 删除岗亭
        /// </summary>
        public static bool Delete(string boxID)
        {
            return ServiceSql.Write(logger, "删除岗亭失败", db => ServiceSql.Delete(db, "ParkBox", "BoxID", boxID) > 0);
        }

        /// <summary>
        /// 岗亭编号（BoxNo）中最大的数字，用来给新岗亭编号
        /// </summary>
        public static int GetBoxMaxId()
        {
            return ServiceSql.MaxNo("ParkBox", "BoxNo");
        }

        /// <summary>
        /// 区域的岗亭
        /// </summary>
        public static List<ParkBox> QueryByParkAreaId(string areaID)
        {
            return ServiceSql.List<ParkBox>("select * from ParkBox where AreaID=@AreaID and DataStatus<2", "AreaID", areaID);
        }

        /// <summary>
        /// 车场的岗亭（经所在区域）
        /// </summary>
        public static List<ParkBox> QueryByParkingID(string parkingId)
        {
            // A booth is listed only if its area belongs to this lot and the area itself is not
            // excluded by DataStatus. Booths whose AreaID matches no area are left out.
            return ServiceSql.List<ParkBox>("select b.* from ParkBox b join ParkArea a on a.AreaID=b.AreaID where a.PKID=@PKID and a.DataStatus<2 and b.DataStatus<2", "PKID", parkingId);
        }

        /// <summary>
        /// 代理服务岗亭（IsProxyClient=1）；没有时为 null
        /// </summary>
        public static ParkBox QueryProxyServiceBox()
        {
            // If more than one booth has the flag, one of them is returned, with no defined order.
            return ServiceSql.First<ParkBox>("select * from ParkBox where IsProxyClient=1 and DataStatus<2");
        }
    }
}
