/*
 * Stores and reads parking grants together with the owner and plate they belong to, renews a grant
 * or changes a plate's stored balance, and sets gate rights per car type. Writes go through
 * ServiceSql.Write with the class logger and a failure message. The multi-table writes open one
 * transaction on the db handle, so their rows are committed together. Every select keeps only rows
 * with DataStatus below 2. Two reads catch exceptions and pass the message back to the caller; the
 * others let them propagate.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;

namespace Common.Services.Park
{
    /// <summary>
    /// 车辆授权服务：车主、车牌与授权（ParkGrant），续期与储值充值，通道权限
    /// </summary>
    public static class ParkGrantServices
    {
        /// <summary>
        /// Handed to each ServiceSql.Write call together with that call's failure message.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("车辆授权服务");

        /// <summary>
        /// Only these columns are passed to ServiceSql.Save in Add, so other ParkGrant columns,
        /// such as DataStatus, are not written from the model.
        /// </summary>
        private const string GrantColumns = "GID,PKID,BeginDate,EndDate,CarTypeID,CarModelID,PKLot,PlateID,AreaIDS,GateID,PKLotNum,DeptID,UserDisplay";

        /// <summary>
        /// 保存车主、车牌与授权（新的添加，已有的修改），一并写入；授权归于该车牌，没有编号（GID）时生成一个
        /// </summary>
        public static bool Add(BaseEmployee employee, EmployeePlate plate, ParkGrant model)
        {
            // A GID the caller supplies is kept, so saving the same model again targets the same
            // row by its GID key.
            if (model.GID.IsEmpty())
            {
                model.GID = GuidGenerator.GetGuidString();
            }
            // The plate's PlateID must already be set, since it is copied here before any save
            // runs; whatever PlateID the model carried is overwritten.
            model.PlateID = plate.PlateID;
            return ServiceSql.Write(logger, "保存车辆授权失败", db =>
            {
                // The owner is saved first, then the plate that refers to it by EmployeeID, then
                // the grant that refers to the plate, and all three are committed by the one
                // CommitTransaction.
                db.BeginTransaction();
                ServiceSql.Save(db, "BaseEmployee", employee, "EmployeeID,EmployeeName,CertifNo,MobilePhone,FamilyAddr,RegTime,EmployeeType,Remark,DeptID,VID", "EmployeeID");
                ServiceSql.Save(db, "EmployeePlate", plate, "PlateID,EmployeeID,PlateNo,Color,CarColor,Balance", "PlateID");
                ServiceSql.Save(db, "ParkGrant", model, GrantColumns, "GID");
                db.CommitTransaction();
                return true;
            });
        }

        /// <summary>
        /// 车牌的授权；没有时为 null，出错时为 null 并由 error 带回错误信息
        /// </summary>
        public static ParkGrant GetCardgrant(string plateID, ref string error)
        {
            // Only an exception sets error. No match also returns null and leaves error as the
            // caller passed it, so the caller has to use error to tell the two cases apart.
            try
            {
                // A plate with several live grants yields the one with the lowest ID.
                return ServiceSql.First<ParkGrant>("select * from ParkGrant where PlateID=@PlateID and DataStatus<2 order by ID", "PlateID", plateID);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 车场中同一车位组（PKLot）的授权，带车牌号码；出错时为空列表并由 err 带回错误信息
        /// </summary>
        public static List<ParkGrant> GetCardgrantsByLot(string parkingID, string lot, out string err)
        {
            // Cleared first, so an empty err after the call means the query ran, even when it
            // found nothing.
            err = "";
            try
            {
                // The left join keeps grants whose plate is missing or retired; for those grants
                // PlateNo comes back null.
                return ServiceSql.List<ParkGrant>(@"select g.*,p.PlateNo from ParkGrant g left join EmployeePlate p on p.PlateID=g.PlateID and p.DataStatus<2
                    where g.PKID=@PKID and g.PKLot=@PKLot and g.DataStatus<2", "PKID", parkingID, "PKLot", lot);
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return new List<ParkGrant>();
            }
        }

        /// <summary>
        /// 把某车类全部授权的通道权限设为 gateIDs（逗号分隔的通道编号，空为全部通道）
        /// </summary>
        public static bool ModifyGatePurviews(string carTypeID, string gateIDs)
        {
            return ServiceSql.Write(logger, "修改通道权限失败", db =>
            {
                db.AddParameter("CarTypeID", carTypeID);
                db.AddParameter("GateID", gateIDs);
                // This is a single statement with no transaction. Every live grant of the car type
                // gets the same GateID text and HaveUpdate 1, and LastUpdateTime comes from the
                // database clock through now().
                db.ExecuteNonQuery("update ParkGrant set GateID=@GateID,HaveUpdate=1,LastUpdateTime=now() where CarTypeID=@CarTypeID and DataStatus<2");
                return true;
            });
        }

        /// <summary>
        /// 车场中某车牌号码的授权；没有时为 null
        /// </summary>
        public static ParkGrant QueryByParkingAndPlateNumber(string parkingID, string plateNumber)
        {
            // The inner join drops grants without a live plate. PlateNo must match exactly, and
            // among several matches the lowest grant ID wins.
            return ServiceSql.First<ParkGrant>(@"select g.*,p.PlateNo from ParkGrant g join EmployeePlate p on p.PlateID=g.PlateID
                where g.PKID=@PKID and p.PlateNo=@PlateNo and g.DataStatus<2 and p.DataStatus<2 order by g.ID", "PKID", parkingID, "PlateNo", plateNumber);
        }

        /// <summary>
        /// 车场的车位组
        /// </summary>
        public static List<ParkCarBitGroup> QueryCarBitGroupByParkingId(string parkingID)
        {
            return ServiceSql.List<ParkCarBitGroup>("select * from ParkCarBitGroup where PKID=@PKID and DataStatus<2 order by CarBitName", "PKID", parkingID);
        }

        /// <summary>
        /// 续期（monthNum 大于 0：授权有效期改为 beginDate 至 endDate）或储值充值（monthNum 为 0：
        /// 车牌余额加 amount，负数为退款），并记一笔收费订单（操作员 operatorID）
        /// </summary>
        public static bool RenewalsOrRecharge(string gid, int monthNum, decimal amount, string operatorID, DateTime beginDate, DateTime endDate)
        {
            return ServiceSql.Write(logger, "续期或充值失败", db =>
            {
                db.AddParameter("GID", gid);
                // The grant is read before the transaction begins, so an unknown or retired GID
                // returns false with nothing written and no order recorded.
                List<ParkGrant> grants = db.ExecuteList<ParkGrant>("select * from ParkGrant where GID=@GID and DataStatus<2");
                if (grants.Count == 0)
                {
                    return false;
                }
                ParkGrant grant = grants[0];
                DateTime oldBegin = grant.BeginDate;
                DateTime oldEnd = grant.EndDate;
                decimal oldMoney = 0m;
                db.BeginTransaction();
                // Only monthNum picks the branch: above 0 renews, and 0 or less recharges. The new
                // dates are taken as given; monthNum does not compute them.
                if (monthNum > 0)
                {
                    grant.BeginDate = beginDate;
                    grant.EndDate = endDate;
                    ServiceSql.Update(db, "ParkGrant", grant, "BeginDate,EndDate", "GID");
                }
                else
                {
                    // Drops the @GID parameter bound earlier, before @PlateID is bound for the
                    // plate query.
                    db.ClearParameters();
                    db.AddParameter("PlateID", grant.PlateID);
                    List<EmployeePlate> plates = db.ExecuteList<EmployeePlate>("select * from EmployeePlate where PlateID=@PlateID and DataStatus<2");
                    if (plates.Count == 0)
                    {
                        // The transaction is already open, so it is rolled back before returning
                        // false.
                        db.RollbackTransaction();
                        return false;
                    }
                    EmployeePlate plate = plates[0];
                    oldMoney = plate.Balance;
                    // The amount is added as given. For example, a balance of 50 with amount -20
                    // becomes 30, and the order then records OldMoney 50 and NewMoney 30.
                    plate.Balance += amount;
                    ServiceSql.Update(db, "EmployeePlate", plate, "Balance", "PlateID");
                }
                DateTime now = DateTime.Now;
                // Fields the branch did not touch get fixed values: a recharge order carries
                // DateTime.MinValue for all four dates, and a renewal carries 0 for both money
                // fields. With monthNum 3 the remark is 月卡续期3个月.
                var order = new
                {
                    RecordID = GuidGenerator.GetGuidString(),
                    OrderNo = GuidGenerator.GetGuidString(),
                    TagID = gid,
                    OrderType = monthNum > 0 ? OrderType.MonthCardExtend : OrderType.StoredRecharge,
                    PayWay = OrderPayWay.Cash,
                    OrderSource = OrderSource.CSManualv2,
                    Amount = amount,
                    PayAmount = amount,
                    Status = 1,
                    OrderTime = now,
                    PayTime = now,
                    OldUserBegin = monthNum > 0 ? oldBegin : DateTime.MinValue,
                    OldUserulDate = monthNum > 0 ? oldEnd : DateTime.MinValue,
                    NewUserBegin = monthNum > 0 ? beginDate : DateTime.MinValue,
                    NewUsefulDate = monthNum > 0 ? endDate : DateTime.MinValue,
                    OldMoney = oldMoney,
                    NewMoney = monthNum > 0 ? 0m : oldMoney + amount,
                    PKID = grant.PKID,
                    UserID = operatorID,
                    Remark = monthNum > 0 ? "月卡续期" + monthNum + "个月" : (amount < 0 ? "储值退款" : "储值充值")
                };
                // Inserted inside the same transaction as the grant or balance update, so both are
                // committed by the same CommitTransaction.
                ServiceSql.Insert(db, "ParkOrder", order, "RecordID,OrderNo,TagID,OrderType,PayWay,OrderSource,Amount,PayAmount,Status,OrderTime,PayTime,"
                    + "OldUserBegin,OldUserulDate,NewUserBegin,NewUsefulDate,OldMoney,NewMoney,PKID,UserID,Remark");
                db.CommitTransaction();
                return true;
            });
        }

        /// <summary>
        /// 批量续期：把各授权（按 GID）的有效期结束日改为其 EndDate，一并写入；不记收费订单
        /// </summary>
        public static bool UpdateEndTime(List<ParkGrant> parklist)
        {
            return ServiceSql.Write(logger, "批量续期失败", db =>
            {
                // An empty list still begins and commits a transaction and returns true.
                db.BeginTransaction();
                foreach (ParkGrant grant in parklist)
                {
                    // Only EndDate is written, matched on GID; the other values in each item are
                    // ignored, and no DataStatus check is made.
                    ServiceSql.Update(db, "ParkGrant", grant, "EndDate", "GID");
                }
                db.CommitTransaction();
                return true;
            });
        }

        /// <summary>
        /// 车场的授权列表（车辆管理页）：带车牌、车主、车类及其基础类型与余额；车牌号码与车主姓名
        /// 为空时不筛选，否则按包含匹配
        /// </summary>
        public static List<ParkGrantView> QueryParkGrantView(string parkingId, string plateNumber, string employeeName)
        {
            // Null filters become empty strings, which the ='' tests treat as no filter. Otherwise
            // the text is matched anywhere in the value, so B12 finds 粤B12345. A non-empty filter
            // also drops grants with no live plate or owner, because their left-joined values are
            // null.
            return ServiceSql.List<ParkGrantView>(@"select g.*,p.PlateNo,p.Balance,e.EmployeeName,t.BaseTypeID as BaseCarType
                from ParkGrant g left join EmployeePlate p on p.PlateID=g.PlateID and p.DataStatus<2
                left join BaseEmployee e on e.EmployeeID=p.EmployeeID and e.DataStatus<2
                left join ParkCarType t on t.CarTypeID=g.CarTypeID and t.DataStatus<2
                where g.PKID=@PKID and g.DataStatus<2
                and (@PlateNo='' or p.PlateNo like concat('%',@PlateNo,'%'))
                and (@EmployeeName='' or e.EmployeeName like concat('%',@EmployeeName,'%'))
                order by p.PlateNo", "PKID", parkingId, "PlateNo", plateNumber ?? "", "EmployeeName", employeeName ?? "");
        }
    }
}
