/*
 * Manages visitor registrations in VisitorInfo and their per-lot links in ParkVisitor, and pages
 * through visitors together with their vehicle visits. Add and Edit stamp LastUpdateTime and
 * HaveUpdate=1 on the model, then bind it through AddVisitorParameters, and Add wraps both kinds
 * of insert in one transaction. Both page queries use AddConditionParameters, which always binds
 * StartTime and EndTime and appends optional contains filters on phone, plate and name. No
 * exception is caught in this class except to roll back, so errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.WX;

namespace Common.Services.Park
{
    /// <summary>
    /// 访客服务：访客登记的查询、新增、修改，及访客车辆的进出记录
    /// </summary>
    public static class ParkVisitorServices
    {
        /// <summary>
        /// 新增访客及其车场关联（ParkVisitors），待上传
        /// </summary>
        public static bool Add(VisitorInfo model)
        {
            model.CreateTime = DateTime.Now;
            model.LastUpdateTime = DateTime.Now;
            // The model is stamped before anything runs, so it carries these values even if the
            // insert fails.
            model.HaveUpdate = 1;
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // The visitor row and its lot links commit or roll back together. If any
                // ParkVisitor insert fails, the VisitorInfo row is undone as well.
                dbOperator.BeginTransaction();
                try
                {
                    AddVisitorParameters(dbOperator, model);
                    // CreateTime is bound here because AddVisitorParameters leaves it out. The SQL
                    // writes HaveUpdate=1 and DataStatus=0 as literals rather than taking them
                    // from the model.
                    dbOperator.AddParameter("CreateTime", model.CreateTime);
                    dbOperator.ExecuteNonQuery(@"insert into VisitorInfo(RecordID,VID,VisitorNo,VisitorName,PlateNumber,CarModelID,VisitorCount,CertifNo,VisitorMobilePhone,Remark,BeginDate,EndDate,VisitorState,CreateTime,LastUpdateTime,HaveUpdate,DataStatus)
                                                 values(@RecordID,@VID,@VisitorNo,@VisitorName,@PlateNumber,@CarModelID,@VisitorCount,@CertifNo,@VisitorMobilePhone,@Remark,@BeginDate,@EndDate,@VisitorState,@CreateTime,@LastUpdateTime,1,0)");
                    // With a null ParkVisitors list, only the visitor row is inserted.
                    if (model.ParkVisitors != null)
                    {
                        foreach (ParkVisitor parkVisitor in model.ParkVisitors)
                        {
                            // Parameters from the previous statement are dropped so that each link
                            // row binds only its own values, under reused names such as RecordID
                            // and LastUpdateTime.
                            dbOperator.ClearParameters();
                            dbOperator.AddParameter("RecordID", parkVisitor.RecordID);
                            dbOperator.AddParameter("VisitorID", parkVisitor.VisitorID);
                            dbOperator.AddParameter("PKID", parkVisitor.PKID);
                            dbOperator.AddParameter("VID", parkVisitor.VID);
                            dbOperator.AddParameter("AlreadyVisitorCount", parkVisitor.AlreadyVisitorCount);
                            // Every link row gets the visitor's LastUpdateTime, not a time of its
                            // own.
                            dbOperator.AddParameter("LastUpdateTime", model.LastUpdateTime);
                            dbOperator.ExecuteNonQuery(@"insert into ParkVisitor(RecordID,VisitorID,PKID,VID,AlreadyVisitorCount,LastUpdateTime,HaveUpdate,DataStatus)
                                                         values(@RecordID,@VisitorID,@PKID,@VID,@AlreadyVisitorCount,@LastUpdateTime,1,0)");
                        }
                    }
                    dbOperator.CommitTransaction();
                    // The method either returns true or throws; it never returns false.
                    return true;
                }
                catch
                {
                    // The exception is rethrown after the rollback, so the caller sees the
                    // original error.
                    dbOperator.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// 修改访客登记（含状态；删除访客即置为 Deleted），待上传
        /// </summary>
        public static bool Edit(VisitorInfo model)
        {
            model.LastUpdateTime = DateTime.Now;
            model.HaveUpdate = 1;
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                AddVisitorParameters(dbOperator, model);
                // Returns false when no row has this RecordID. CreateTime and DataStatus are not
                // in the SET list and keep their stored values.
                return dbOperator.ExecuteNonQuery(@"update VisitorInfo set VID=@VID,VisitorNo=@VisitorNo,VisitorName=@VisitorName,PlateNumber=@PlateNumber,CarModelID=@CarModelID,
                                                    VisitorCount=@VisitorCount,CertifNo=@CertifNo,VisitorMobilePhone=@VisitorMobilePhone,Remark=@Remark,BeginDate=@BeginDate,EndDate=@EndDate,
                                                    VisitorState=@VisitorState,LastUpdateTime=@LastUpdateTime,HaveUpdate=1 where RecordID=@RecordID") > 0;
            }
        }

        /// <summary>
        /// 分页查询访客登记：来访时段与 [StartTime, EndTime) 有交叠的访客，电话、车牌、姓名按包含匹配，
        /// 状态小于 0 时不过滤（按开始时间倒序）。total 返回总条数。
        /// </summary>
        public static List<VisitorInfo> QueryPage(VisitorInfoCondition condition, int pageSize, int pageIndex, out int total)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // This is an overlap test. A visit from the 1st to the 5th matches the window
                // [4th, 10th), because its BeginDate is before the 10th and its EndDate is on or
                // after the 4th.
                StringBuilder where = new StringBuilder(" where v.DataStatus<2 and v.BeginDate<@EndTime and v.EndDate>=@StartTime");
                AddConditionParameters(dbOperator, where, condition);
                // A negative VisitorState such as -1 skips the state filter.
                if (condition.VisitorState >= 0)
                {
                    where.Append(" and v.VisitorState=@VisitorState");
                    dbOperator.AddParameter("VisitorState", condition.VisitorState);
                }
                // ServiceSql.Page receives the select list, the FROM-plus-WHERE text and the
                // ordering separately. The parameters already on the operator apply to them.
                return ServiceSql.Page<VisitorInfo>(dbOperator, "select v.*", " from VisitorInfo v" + where, "v.BeginDate desc", pageSize, pageIndex, out total);
            }
        }

        /// <summary>
        /// 分页查询访客车辆的进出：在 [StartTime, EndTime) 内、且在其来访时段内入场过的访客，
        /// 带出这些进出记录的订单金额合计（应收 Amount、实收 PayAmount、未收 UnPayAmount）。
        /// 电话、车牌、姓名按包含匹配，不按状态过滤。total 返回总条数。
        /// </summary>
        public static List<VisitorInfo> QueryPageInOut(VisitorInfoCondition condition, int pageSize, int pageIndex, out int total)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                StringBuilder where = new StringBuilder(" where v.DataStatus<2");
                AddConditionParameters(dbOperator, where, condition);
                // A visitor is matched to entry records by exact plate. An entry counts only if it
                // falls within [StartTime, EndTime) and also within BeginDate..EndDate, where both
                // ends are inclusive.
                string from = @" from VisitorInfo v inner join ParkIORecord r on r.PlateNumber=v.PlateNumber and r.DataStatus<2
                                 and r.EntranceTime>=@StartTime and r.EntranceTime<@EndTime and r.EntranceTime>=v.BeginDate and r.EntranceTime<=v.EndDate";
                // count(distinct v.ID) counts visitors, not visits, because a visitor with three
                // matching entries produces three joined rows.
                total = Convert.ToInt32(dbOperator.ExecuteScalar("select count(distinct v.ID)" + from + where));
                dbOperator.AddParameter("Offset", (pageIndex - 1) * pageSize);
                dbOperator.AddParameter("PageSize", pageSize);
                // Orders are left-joined, so visitors with no orders still appear, and ifnull
                // turns their sums into 0. Grouping by v.ID adds up the orders across all of a
                // visitor's matching entries: two visits with orders of 10 and 5 give an Amount of
                // 15. The count query leaves out this order join.
                return dbOperator.ExecuteList<VisitorInfo>("select v.*,ifnull(sum(o.Amount),0) Amount,ifnull(sum(o.PayAmount),0) PayAmount,ifnull(sum(o.UnPayAmount),0) UnPayAmount"
                    + from + " left join ParkOrder o on o.TagID=r.RecordID and o.DataStatus<2" + where + " group by v.ID order by v.BeginDate desc limit @Offset,@PageSize");
            }
        }

        /// <summary>
        /// 访客登记各列的参数
        /// </summary>
        private static void AddVisitorParameters(DbOperator dbOperator, VisitorInfo model)
        {
            dbOperator.AddParameter("RecordID", model.RecordID);
            dbOperator.AddParameter("VID", model.VID);
            dbOperator.AddParameter("VisitorNo", model.VisitorNo);
            dbOperator.AddParameter("VisitorName", model.VisitorName);
            dbOperator.AddParameter("PlateNumber", model.PlateNumber);
            dbOperator.AddParameter("CarModelID", model.CarModelID);
            dbOperator.AddParameter("VisitorCount", model.VisitorCount);
            dbOperator.AddParameter("CertifNo", model.CertifNo);
            dbOperator.AddParameter("VisitorMobilePhone", model.VisitorMobilePhone);
            dbOperator.AddParameter("Remark", model.Remark);
            dbOperator.AddParameter("BeginDate", model.BeginDate);
            dbOperator.AddParameter("EndDate", model.EndDate);
            dbOperator.AddParameter("VisitorState", model.VisitorState);
            dbOperator.AddParameter("LastUpdateTime", model.LastUpdateTime);
        }

        /// <summary>
        /// 时间段与电话、车牌、姓名条件
        /// </summary>
        private static void AddConditionParameters(DbOperator dbOperator, StringBuilder where, VisitorInfoCondition condition)
        {
            // Both times are bound every time because QueryPage uses them in its base WHERE and
            // QueryPageInOut uses them in its join.
            dbOperator.AddParameter("StartTime", condition.StartTime);
            dbOperator.AddParameter("EndTime", condition.EndTime);
            if (!condition.VisitorMobilePhone.IsEmpty())
            {
                where.Append(" and v.VisitorMobilePhone like @VisitorMobilePhone");
                // Surrounding the value with % makes this a contains match, the same as for plate
                // and name.
                dbOperator.AddParameter("VisitorMobilePhone", "%" + condition.VisitorMobilePhone + "%");
            }
            if (!condition.PlateNumber.IsEmpty())
            {
                where.Append(" and v.PlateNumber like @PlateNumber");
                dbOperator.AddParameter("PlateNumber", "%" + condition.PlateNumber + "%");
            }
            if (!condition.VisitorName.IsEmpty())
            {
                where.Append(" and v.VisitorName like @VisitorName");
                dbOperator.AddParameter("VisitorName", "%" + condition.VisitorName + "%");
            }
        }
    }
}
