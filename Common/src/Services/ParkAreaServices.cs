/*
 * Maintains parking areas in ParkArea. Add, Update and Delete pass ServiceSql.Write a log message
 * and a lambda, and the lambda reports success only when at least one row is affected. The reads
 * leave out rows whose DataStatus is 2 or more and look areas up by lot, by parent, by key or by
 * gate.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 车场区域服务
    /// </summary>
    public static class ParkAreaServices
    {
        private static Logger logger = LogManager.GetLogger("区域服务");

        /// <summary>
        /// AreaID is both a written column and the key that Update matches on.
        /// </summary>
        private const string Columns = "AreaID,AreaName,AreaNo,MasterID,PKID,CarbitNum,NeedToll,Remark";

        /// <summary>
        /// 添加区域；没有编号（AreaID）时生成一个
        /// </summary>
        public static bool Add(ParkArea model)
        {
            // An AreaID supplied by the caller is kept. An empty one is replaced with a new GUID
            // string that stays on the model.
            if (model.AreaID.IsEmpty())
            {
                model.AreaID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加区域失败", db => ServiceSql.Insert(db, "ParkArea", model, Columns) > 0);
        }

        /// <summary>
        /// 修改区域
        /// </summary>
        public static bool Update(ParkArea model)
        {
            return ServiceSql.Write(logger, "修改区域失败", db => ServiceSql.Update(db, "ParkArea", model, Columns, "AreaID") > 0);
        }

        /// <summary>
        /// 删除区域
        /// </summary>
        public static bool Delete(string areaID)
        {
            return ServiceSql.Write(logger, "删除区域失败", db => ServiceSql.Delete(db, "ParkArea", "AreaID", areaID) > 0);
        }

        /// <summary>
        /// 区域编号（AreaNo）中最大的数字，用来给新区域编号
        /// </summary>
        public static int GetAreaMaxId()
        {
            return ServiceSql.MaxNo("ParkArea", "AreaNo");
        }

        /// <summary>
        /// 下级区域
        /// </summary>
        public static List<ParkArea> GetParkAreaByMasterId(string areaID)
        {
            // Only direct children are returned. Deeper levels need another call with each child's
            // AreaID.
            return ServiceSql.List<ParkArea>("select * from ParkArea where MasterID=@MasterID and DataStatus<2", "MasterID", areaID);
        }

        /// <summary>
        /// 通道所在的区域（通道→岗亭→区域）；没有时为 null
        /// </summary>
        public static ParkArea GetParkAreaByParkGateRecordId(string gateID)
        {
            // The join walks from gate to booth to area. If the gate, its booth or the area has a
            // DataStatus of 2 or more, the result is null.
            return ServiceSql.First<ParkArea>(@"select a.* from ParkArea a join ParkBox b on b.AreaID=a.AreaID join ParkGate g on g.BoxID=b.BoxID
                where g.GateID=@GateID and a.DataStatus<2 and b.DataStatus<2 and g.DataStatus<2", "GateID", gateID);
        }

        /// <summary>
        /// 车场的区域
        /// </summary>
        public static List<ParkArea> GetParkAreaByParkingId(string parkingId)
        {
            // Areas at every level are included, because MasterID is not filtered here.
            return ServiceSql.List<ParkArea>("select * from ParkArea where PKID=@PKID and DataStatus<2", "PKID", parkingId);
        }

        /// <summary>
        /// 按编号（AreaID）查区域；没有时为 null
        /// </summary>
        public static ParkArea QueryByRecordId(string areaID)
        {
            return ServiceSql.First<ParkArea>("select * from ParkArea where AreaID=@AreaID and DataStatus<2", "AreaID", areaID);
        }
    }
}
