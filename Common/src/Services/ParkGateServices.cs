/*
 * Manages gates in ParkGate and the in/out time rules of each gate in ParkGateIOTime. Gate writes
 * go through ServiceSql.Write (logged, false on failure) and deletes are soft. IOTime rows follow
 * other rules: they are inserted without sync columns, removed with a real DELETE, and read
 * without a DataStatus filter. Replacing the rules of one type takes DelIOTimeByRuleType and then
 * AddIOTime, and the two run on separate connections.
 */
using System.Collections.Generic;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 通道服务，含通道的进出时间规则（ParkGateIOTime）
    /// </summary>
    public static class ParkGateServices
    {
        private static Logger logger = LogManager.GetLogger("通道服务");

        /// <summary>
        /// Names must match ParkGate properties. GateID is listed, so Update writes it back
        /// unchanged.
        /// </summary>
        private const string Columns = "GateID,GateNo,GateName,BoxID,IoState,IsTempInOut,IsEnterConfirm,OpenPlateBlurryMatch,Remark,IsNeedCapturePaper,TalkbackName,BlueIsInOut,YelowIsInOut";

        /// <summary>
        /// 添加通道；没有编号（GateID）时生成一个
        /// </summary>
        public static bool Add(ParkGate model)
        {
            // An existing GateID is kept; only an empty one gets a new GUID string.
            if (model.GateID.IsEmpty())
            {
                model.GateID = GuidGenerator.GetGuidString();
            }
            return ServiceSql.Write(logger, "添加通道失败", db => ServiceSql.Insert(db, "ParkGate", model, Columns) > 0);
        }

        /// <summary>
        /// 修改通道
        /// </summary>
        public static bool Update(ParkGate model)
        {
            return ServiceSql.Write(logger, "修改通道失败", db => ServiceSql.Update(db, "ParkGate", model, Columns, "GateID") > 0);
        }

        /// <summary>
        /// 删除通道
        /// </summary>
        public static bool Delete(string gateID)
        {
            // Soft delete. The gate's ParkGateIOTime rows are not touched here.
            return ServiceSql.Write(logger, "删除通道失败", db => ServiceSql.Delete(db, "ParkGate", "GateID", gateID) > 0);
        }

        /// <summary>
        /// 通道编号（GateNo）中最大的数字，用来给新通道编号
        /// </summary>
        public static int GetGateMaxId()
        {
            // Max of GateNo cast to a number over live gates; 0 when there are none. For gates
            // numbered 1, 2 and 7 it returns 7.
            return ServiceSql.MaxNo("ParkGate", "GateNo");
        }

        /// <summary>
        /// 岗亭的通道
        /// </summary>
        public static List<ParkGate> QueryByParkBoxRecordId(string boxID)
        {
            return ServiceSql.List<ParkGate>("select * from ParkGate where BoxID=@BoxID and DataStatus<2", "BoxID", boxID);
        }

        /// <summary>
        /// 车场的通道（经岗亭与区域）
        /// </summary>
        public static List<ParkGate> QueryByParkingId(string parkingId)
        {
            // A gate belongs to a car park only through its box and the box's area. If either the
            // box or the area is soft-deleted, the gate drops out even when it is live itself.
            return ServiceSql.List<ParkGate>(@"select g.* from ParkGate g join ParkBox b on b.BoxID=g.BoxID join ParkArea a on a.AreaID=b.AreaID
                where a.PKID=@PKID and a.DataStatus<2 and b.DataStatus<2 and g.DataStatus<2", "PKID", parkingId);
        }

        /// <summary>
        /// 按编号（GateID）查通道；没有时为 null
        /// </summary>
        public static ParkGate QueryByRecordId(string gateID)
        {
            return ServiceSql.First<ParkGate>("select * from ParkGate where GateID=@GateID and DataStatus<2", "GateID", gateID);
        }

        /// <summary>
        /// 通道的进出时间规则：ruleType 0 按星期，1 按日期
        /// </summary>
        public static List<ParkGateIOTime> QueryGateIOTimeByRuleType(string gateID, int ruleType)
        {
            // There is no DataStatus filter here, because these rows are deleted for real rather
            // than marked. Within one rule type the rows are ordered by WeekIndex and then
            // RuleDate.
            return ServiceSql.List<ParkGateIOTime>("select * from ParkGateIOTime where GateID=@GateID and RuleType=@RuleType order by WeekIndex,RuleDate", "GateID", gateID, "RuleType", ruleType);
        }

        /// <summary>
        /// 删除通道某类进出时间规则
        /// </summary>
        public static void DelIOTimeByRuleType(string gateID, int ruleType)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("GateID", gateID);
                dbOperator.AddParameter("RuleType", ruleType);
                // A physical DELETE with no HaveUpdate marking, so the removal is not flagged for
                // upload the way soft deletes are. Exceptions reach the caller.
                dbOperator.ExecuteNonQuery("delete from ParkGateIOTime where GateID=@GateID and RuleType=@RuleType");
            }
        }

        /// <summary>
        /// 保存进出时间规则（一并写入，失败时一条也不写）
        /// </summary>
        public static bool AddIOTime(List<ParkGateIOTime> timelist)
        {
            return ServiceSql.Write(logger, "保存通道进出规则失败", db =>
            {
                // All inserts share this transaction. An exception skips CommitTransaction, and
                // Write then logs it and returns false.
                db.BeginTransaction();
                foreach (ParkGateIOTime item in timelist)
                {
                    // synced is false, so only the listed columns are written and no HaveUpdate,
                    // LastUpdateTime or DataStatus columns are added.
                    ServiceSql.Insert(db, "ParkGateIOTime", item, "GateID,RuleType,WeekIndex,RuleDate,StartTime,EndTime,InOutState", false);
                }
                db.CommitTransaction();
                // An empty list still commits an empty transaction and returns true.
                return true;
            });
        }
    }
}
