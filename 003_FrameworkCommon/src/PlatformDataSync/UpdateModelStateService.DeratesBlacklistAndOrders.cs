/*
 * Writes batches of synced records into four tables: derate rules, derate time intervals, vehicle
 * blacklist entries and parking orders. Each public method opens one DbOperator for the whole
 * batch. For every model it looks up an existing row by the record's business key, then runs a
 * parameterised update or insert. It returns an UploadResult pairing that key with the model's ID
 * for each statement that reported at least one affected row. Order uploads also use the shared
 * conOrderDic cache of RecordIDs and their first-seen times, pruned of entries older than ten
 * seconds at the start of each UpdateParkOrder call, so a RecordID with no row yet is inserted at
 * most once while its cache entry lives. Any exception is logged and rethrown, so the caller gets
 * either the full result list or an exception, never a partial list.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Parking;
using Common.Utilities.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        #region 优免规则管理

        /// <summary>
        /// 修改ParkDerate数据表
        /// </summary>
        public List<UploadResult> UpdateParkDerate(List<ParkDerate> listmodel)
        {
            // Holds one entry per model whose update or insert affected a row. A model absent from
            // the returned list was not written, either because its statement affected zero rows
            // or because an exception ended the batch.
            List<UploadResult> result = new List<UploadResult>();
            try
            {
                // One operator serves the lookup and the write for every model in the batch. The
                // using block disposes it whether the loop finishes or an exception escapes.
                using (DbOperator dbo = ConnectionManager.CreateReadConnection())
                {
                    // An empty list runs no SQL and returns an empty result. A null list throws
                    // inside the try, so it is logged as Fatal and rethrown.
                    foreach (ParkDerate model in listmodel)
                    {
                        // Whether a row exists is decided by DerateID, the record's business key,
                        // not by the local ID column. The selected ID value itself is never read;
                        // only the presence of a row matters.
                        string sql = "select ID from ParkDerate where DerateID=@DerateID ";
                        // The operator's parameter collection is reused across statements, so it
                        // must be cleared before each one. Otherwise values left from the previous
                        // model's insert or update would still be attached.
                        dbo.ClearParameters();
                        dbo.AddParameter("DerateID", model.DerateID);
                        using (var rdr = dbo.ExecuteReader(sql))
                        {
                            // Exactly one of the two branches runs per model: update when any row
                            // matches DerateID, insert when none does.
                            if (rdr.Read())
                            {
                                // The reader is closed before the next statement runs on the same
                                // operator, because the using block around it has not ended yet.
                                rdr.Close();
                                // String.Format has no arguments here, so the SQL passes through
                                // unchanged. Adding a literal brace to this text would make it
                                // throw FormatException.
                                sql = String.Format(@"update ParkDerate set SellerID=@SellerID,Name=@Name,DerateSwparate=@DerateSwparate,DerateType=@DerateType,DerateMoney=@DerateMoney,
                                FreeTime=@FreeTime,StartTime=@StartTime,EndTime=@EndTime,FeeRuleID=@FeeRuleID,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,DataStatus=@DataStatus
                                ,MaxTimesCycle=@MaxTimesCycle,MaxTimes=@MaxTimes,ValidityTime=@ValidityTime,DerateNum=@DerateNum where DerateID=@DerateID ");
                                // Clearing removes the lookup's DerateID parameter; DerateID is
                                // added again further down for the WHERE clause.
                                dbo.ClearParameters();
                                dbo.AddParameter("SellerID", model.SellerID);
                                dbo.AddParameter("Name", model.Name);
                                dbo.AddParameter("DerateSwparate", model.DerateSwparate);
                                dbo.AddParameter("DerateType", model.DerateType);
                                dbo.AddParameter("DerateMoney", model.DerateMoney);
                                dbo.AddParameter("FreeTime", model.FreeTime);
                                // DateTime.MinValue is the model's marker for an unset time and is
                                // stored as SQL NULL. For example, a ParkDerate whose StartTime
                                // was never assigned holds default(DateTime), which equals
                                // MinValue, so the column is written as NULL.
                                if (model.StartTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("StartTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("StartTime", model.StartTime);
                                }
                                if (model.EndTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("EndTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("EndTime", model.EndTime);
                                }
                                dbo.AddParameter("FeeRuleID", model.FeeRuleID);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                // LastUpdateTime is always this machine's local time at the moment
                                // of the write; the model carries no value for it here.
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("DerateID", model.DerateID);
                                dbo.AddParameter("MaxTimesCycle", model.MaxTimesCycle);
                                dbo.AddParameter("MaxTimes", model.MaxTimes);
                                dbo.AddParameter("ValidityTime", model.ValidityTime);
                                dbo.AddParameter("DerateNum", model.DerateNum);
                                // An update can match zero rows if the row vanished after the
                                // lookup. That case adds nothing to the result and raises no
                                // exception.
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    // The sender's own ID is echoed back beside the business key
                                    // so the caller can tell which of its records were stored.
                                    result.Add(new UploadResult { RecordID = model.DerateID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // No row carries this DerateID yet, so a new row is inserted with
                                // the same fields plus DerateID itself. The ID column is not part
                                // of the insert.
                                rdr.Close();
                                sql = String.Format(@"insert into ParkDerate( DerateID,SellerID,Name,DerateSwparate,DerateType,DerateMoney,
                                                                FreeTime,StartTime,EndTime,FeeRuleID,HaveUpdate,LastUpdateTime,DataStatus,MaxTimesCycle,MaxTimes,ValidityTime,DerateNum )
                                                                values(@DerateID,@SellerID,@Name,@DerateSwparate,@DerateType,@DerateMoney,
                                                                @FreeTime,@StartTime,@EndTime,@FeeRuleID,@HaveUpdate,@LastUpdateTime,@DataStatus,@MaxTimesCycle,@MaxTimes,@ValidityTime,@DerateNum)");
                                dbo.ClearParameters();
                                dbo.AddParameter("DerateID", model.DerateID);
                                dbo.AddParameter("SellerID", model.SellerID);
                                dbo.AddParameter("Name", model.Name);
                                dbo.AddParameter("DerateSwparate", model.DerateSwparate);
                                dbo.AddParameter("DerateType", model.DerateType);
                                dbo.AddParameter("DerateMoney", model.DerateMoney);
                                dbo.AddParameter("FreeTime", model.FreeTime);
                                // The same MinValue-to-NULL rule as the update branch, so both
                                // paths store an unset time identically.
                                if (model.StartTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("StartTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("StartTime", model.StartTime);
                                }
                                if (model.EndTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("EndTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("EndTime", model.EndTime);
                                }
                                dbo.AddParameter("FeeRuleID", model.FeeRuleID);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("MaxTimesCycle", model.MaxTimesCycle);
                                dbo.AddParameter("MaxTimes", model.MaxTimes);
                                dbo.AddParameter("ValidityTime", model.ValidityTime);
                                dbo.AddParameter("DerateNum", model.DerateNum);
                                // As with the update, only a positive affected-row count counts as
                                // success.
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.DerateID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // Only the exception message is logged, not the stack trace. The message text
                // names the operation for searching logs.
                logger.Fatal("上传下载下载商家优免信息异常：UploadParkDerate()" + es.Message + "\r\n");
                // Rethrowing discards the result list built so far; statements already executed
                // for earlier models are not undone by this method.
                throw es;
            }
            return result;
        }

        /// <summary>
        /// 修改ParkDerateIntervar数据表
        /// </summary>
        public List<UploadResult> UpdateParkDerateIntervar(List<ParkDerateIntervar> listmodel)
        {
            // Same upsert pattern as UpdateParkDerate, applied to the interval rows that belong to
            // a derate rule.
            List<UploadResult> result = new List<UploadResult>();
            try
            {
                using (DbOperator dbo = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkDerateIntervar model in listmodel)
                    {
                        // Intervals are matched by DerateIntervarID. DerateID is only a column
                        // that gets overwritten, so an interval can move to another rule on
                        // update.
                        string sql = "select ID from ParkDerateIntervar where DerateIntervarID=@DerateIntervarID ";
                        dbo.ClearParameters();
                        dbo.AddParameter("DerateIntervarID", model.DerateIntervarID);
                        using (var rdr = dbo.ExecuteReader(sql))
                        {
                            if (rdr.Read())
                            {
                                rdr.Close();
                                // No model date fields are written here, so no MinValue handling
                                // is needed; only LastUpdateTime is set, from the local clock.
                                sql = String.Format(@"update ParkDerateIntervar set DerateID=@DerateID,FreeTime=@FreeTime,Monetry=@Monetry,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,
                                DataStatus=@DataStatus where DerateIntervarID=@DerateIntervarID ");
                                dbo.ClearParameters();
                                dbo.AddParameter("DerateID", model.DerateID);
                                dbo.AddParameter("FreeTime", model.FreeTime);
                                dbo.AddParameter("Monetry", model.Monetry);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                // The key is added last because it is needed only by the WHERE
                                // clause, after the lookup's parameter was cleared.
                                dbo.AddParameter("DerateIntervarID", model.DerateIntervarID);
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.DerateIntervarID, ID = model.ID });
                                }
                            }
                            else
                            {
                                rdr.Close();
                                // Insert branch for a DerateIntervarID with no existing row; it
                                // writes the same fields as the update plus the key.
                                sql = String.Format(@"insert into ParkDerateIntervar( DerateIntervarID,DerateID,FreeTime,Monetry,HaveUpdate,LastUpdateTime,DataStatus )
                                                                values( @DerateIntervarID,@DerateID,@FreeTime,@Monetry,@HaveUpdate,@LastUpdateTime,@DataStatus )");
                                dbo.ClearParameters();
                                dbo.AddParameter("DerateIntervarID", model.DerateIntervarID);
                                dbo.AddParameter("DerateID", model.DerateID);
                                dbo.AddParameter("FreeTime", model.FreeTime);
                                dbo.AddParameter("Monetry", model.Monetry);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                // Zero affected rows leaves the model out of the result without an
                                // error.
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.DerateIntervarID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // Logged at Fatal with the message only, then rethrown so the caller sees the
                // failure.
                logger.Fatal("上传下载优免时段异常：UploadParkDerateIntervar()" + es.Message + "\r\n");
                throw es;
            }
            return result;
        }

        #endregion 优免规则管理

        #region 车辆黑名单

        /// <summary>
        /// 修改ParkBlacklist数据表
        /// </summary>
        public List<UploadResult> UpdateParkBlacklist(List<ParkBlacklist> listmodel)
        {
            // Blacklist entries use the same lookup-then-write pattern, keyed by RecordID.
            List<UploadResult> result = new List<UploadResult>();
            try
            {
                using (DbOperator dbo = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkBlacklist model in listmodel)
                    {
                        // Matching is by RecordID alone. PKID and PlateNumber are overwritten on
                        // update, so the same RecordID can be moved to another plate or PKID
                        // value.
                        string sql = "select ID from ParkBlacklist where RecordID=@RecordID ";
                        dbo.ClearParameters();
                        dbo.AddParameter("RecordID", model.RecordID);
                        using (var rdr = dbo.ExecuteReader(sql))
                        {
                            if (rdr.Read())
                            {
                                rdr.Close();
                                // Every column except RecordID is replaced from the model,
                                // including Status; no existing value is kept.
                                sql = String.Format(@"update ParkBlacklist set PKID=@PKID,PlateNumber=@PlateNumber,Remark=@Remark,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,
                                DataStatus=@DataStatus,Status=@Status where RecordID=@RecordID ");
                                dbo.ClearParameters();
                                dbo.AddParameter("PKID", model.PKID);
                                dbo.AddParameter("PlateNumber", model.PlateNumber);
                                dbo.AddParameter("Remark", model.Remark);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("RecordID", model.RecordID);
                                // Status is added after the key; the text names it after
                                // DataStatus.
                                dbo.AddParameter("Status", model.Status);
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                rdr.Close();
                                // New blacklist row for an unseen RecordID, carrying the same
                                // eight columns as the update, including the key.
                                sql = String.Format(@"insert into ParkBlacklist(RecordID,PKID,PlateNumber,Remark,LastUpdateTime,HaveUpdate,DataStatus,Status )
                                                                values(@RecordID,@PKID,@PlateNumber,@Remark,@LastUpdateTime,@HaveUpdate,@DataStatus,@Status)");
                                dbo.ClearParameters();
                                dbo.AddParameter("RecordID", model.RecordID);
                                dbo.AddParameter("PKID", model.PKID);
                                dbo.AddParameter("PlateNumber", model.PlateNumber);
                                dbo.AddParameter("Remark", model.Remark);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("Status", model.Status);
                                // A positive count records the entry as uploaded; otherwise it is
                                // silently left out.
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // Logged with the message only, then rethrown so the whole batch call fails.
                logger.Fatal("上传下载黑名单异常：UploadParkBlacklist()" + es.Message + "\r\n");
                throw es;
            }
            return result;
        }

        #endregion 车辆黑名单

        #region 订单管理

        /// <summary>
        /// 修改ParkOrder数据表
        /// </summary>
        public List<UploadResult> UpdateParkOrder(List<ParkOrder> ListOrder)
        {
            // Pruning runs before the try block. If it throws, this method's catch does not log
            // the batch; RemoveOrderDic logs its own error and rethrows, and no order in the batch
            // is processed.
            RemoveOrderDic();
            List<UploadResult> result = new List<UploadResult>();
            try
            {
                // One operator is shared by the lookup, the write and, where needed, the cache
                // cleanup for every order.
                using (DbOperator dbo = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkOrder model in ListOrder)
                    {
                        // The existence check uses RecordID only, so an order that is already
                        // stored always takes the update path and never touches the cache.
                        string sql = "select ID from ParkOrder where RecordID=@RecordID ";
                        dbo.ClearParameters();
                        dbo.AddParameter("RecordID", model.RecordID);
                        using (var rdr = dbo.ExecuteReader(sql))
                        {
                            if (rdr.Read())
                            {
                                rdr.Close();
                                // All listed order fields are overwritten from the model. Money
                                // fields and IDs are written as given, with no recalculation here.
                                sql = String.Format(@"update ParkOrder set OrderNo=@OrderNo,TagID=@TagID,OrderType=@OrderType,PayWay=@PayWay,Amount=@Amount,UnPayAmount=@UnPayAmount,PayAmount=@PayAmount,DiscountAmount=@DiscountAmount,CarderateID=@CarderateID,
                                                Status=@Status ,OrderSource=@OrderSource,OrderTime=@OrderTime,PayTime=@PayTime,OldUserBegin=@OldUserBegin,OldUserulDate=@OldUserulDate,NewUsefulDate=@NewUsefulDate,NewUserBegin=@NewUserBegin,OldMoney=@OldMoney,
                                                 NewMoney=@NewMoney,PKID=@PKID,UserID=@UserID,OnlineUserID=@OnlineUserID,OnlineOrderNo=@OnlineOrderNo,Remark=@Remark,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,CashTime=@CashTime,CashMoney=@CashMoney,FeeRuleID=@FeeRuleID  
                                                where RecordID=@RecordID ");
                                dbo.ClearParameters();
                                dbo.AddParameter("OrderNo", model.OrderNo);
                                dbo.AddParameter("TagID", model.TagID);
                                dbo.AddParameter("OrderType", model.OrderType);
                                dbo.AddParameter("PayWay", model.PayWay);
                                dbo.AddParameter("Amount", model.Amount);
                                dbo.AddParameter("UnPayAmount", model.UnPayAmount);
                                dbo.AddParameter("PayAmount", model.PayAmount);
                                dbo.AddParameter("DiscountAmount", model.DiscountAmount);
                                dbo.AddParameter("CarderateID", model.CarderateID);
                                dbo.AddParameter("Status", model.Status);
                                dbo.AddParameter("OrderSource", model.OrderSource);
                                // Seven date fields follow the MinValue-to-NULL rule: OrderTime,
                                // PayTime, OldUserulDate, NewUsefulDate, OldUserBegin,
                                // NewUserBegin and CashTime.
                                if (model.OrderTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OrderTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OrderTime", model.OrderTime);
                                }
                                if (model.PayTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("PayTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("PayTime", model.PayTime);
                                }
                                if (model.OldUserulDate == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OldUserulDate", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OldUserulDate", model.OldUserulDate);
                                }
                                if (model.NewUsefulDate == DateTime.MinValue)
                                {
                                    dbo.AddParameter("NewUsefulDate", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("NewUsefulDate", model.NewUsefulDate);
                                }
                                dbo.AddParameter("OldMoney", model.OldMoney);
                                dbo.AddParameter("NewMoney", model.NewMoney);
                                dbo.AddParameter("PKID", model.PKID);
                                dbo.AddParameter("UserID", model.UserID);
                                dbo.AddParameter("OnlineUserID", model.OnlineUserID);
                                dbo.AddParameter("OnlineOrderNo", model.OnlineOrderNo);
                                dbo.AddParameter("Remark", model.Remark);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("RecordID", model.RecordID);
                                // The two begin dates and CashTime are added after the key, but
                                // they still feed the same update statement.
                                if (model.OldUserBegin == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OldUserBegin", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OldUserBegin", model.OldUserBegin);
                                }
                                if (model.NewUserBegin == DateTime.MinValue)
                                {
                                    dbo.AddParameter("NewUserBegin", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("NewUserBegin", model.NewUserBegin);
                                }
                                if (model.CashTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("CashTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("CashTime", model.CashTime);
                                }
                                dbo.AddParameter("CashMoney", model.CashMoney);
                                dbo.AddParameter("FeeRuleID", model.FeeRuleID);
                                // An update that affects no rows adds nothing to the result; the
                                // cache is not involved on this path.
                                if (dbo.ExecuteNonQuery(sql) > 0)
                                {
                                    result.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                rdr.Close();
                                // Reached only when the database has no row for this RecordID. A
                                // RecordID already in the cache is reported as uploaded without
                                // inserting, so an order sent again within the window (for example
                                // before the first insert is visible) is not stored twice. A new
                                // RecordID is added to the cache here, before the insert runs, and
                                // is taken out again if the insert does not store it.
                                if (IsRepeatOrder(model.RecordID))
                                {
                                    result.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                    // continue leaves the using block, so the closed reader is
                                    // disposed and the loop moves to the next order without
                                    // running any insert.
                                    continue;
                                }
                                // This insert runs only for a RecordID that is neither in the
                                // table nor in the cache. The cache entry was added by
                                // IsRepeatOrder just before.
                                sql = String.Format(@"insert into ParkOrder(RecordID,OrderNo,TagID,OrderType,PayWay,Amount,UnPayAmount,PayAmount,DiscountAmount,
                                                                CarderateID,Status,OrderSource,OrderTime,PayTime,OldUserulDate,NewUsefulDate,OldMoney,NewMoney,PKID,
                                                                UserID,OnlineUserID,OnlineOrderNo,Remark,LastUpdateTime,HaveUpdate,DataStatus,OldUserBegin,NewUserBegin,CashTime,CashMoney,FeeRuleID)
                                                                values(@RecordID,@OrderNo,@TagID,@OrderType,@PayWay,@Amount,@UnPayAmount,@PayAmount,@DiscountAmount,
                                                                @CarderateID,@Status,@OrderSource,@OrderTime,@PayTime,@OldUserulDate,@NewUsefulDate,@OldMoney,@NewMoney,@PKID,
                                                                @UserID,@OnlineUserID,@OnlineOrderNo,@Remark,@LastUpdateTime,@HaveUpdate,@DataStatus,@OldUserBegin,@NewUserBegin,@CashTime,@CashMoney,@FeeRuleID)");
                                // Parameters are rebuilt from scratch, so the lookup's RecordID
                                // parameter is replaced by the one added below.
                                dbo.ClearParameters();
                                dbo.AddParameter("OrderNo", model.OrderNo);
                                dbo.AddParameter("TagID", model.TagID);
                                dbo.AddParameter("OrderType", model.OrderType);
                                dbo.AddParameter("PayWay", model.PayWay);
                                dbo.AddParameter("Amount", model.Amount);
                                dbo.AddParameter("UnPayAmount", model.UnPayAmount);
                                dbo.AddParameter("PayAmount", model.PayAmount);
                                dbo.AddParameter("DiscountAmount", model.DiscountAmount);
                                dbo.AddParameter("CarderateID", model.CarderateID);
                                dbo.AddParameter("Status", model.Status);
                                dbo.AddParameter("OrderSource", model.OrderSource);
                                if (model.OrderTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OrderTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OrderTime", model.OrderTime);
                                }
                                if (model.PayTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("PayTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("PayTime", model.PayTime);
                                }
                                if (model.OldUserulDate == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OldUserulDate", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OldUserulDate", model.OldUserulDate);
                                }
                                if (model.NewUsefulDate == DateTime.MinValue)
                                {
                                    dbo.AddParameter("NewUsefulDate", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("NewUsefulDate", model.NewUsefulDate);
                                }
                                dbo.AddParameter("OldMoney", model.OldMoney);
                                dbo.AddParameter("NewMoney", model.NewMoney);
                                dbo.AddParameter("PKID", model.PKID);
                                dbo.AddParameter("UserID", model.UserID);
                                dbo.AddParameter("OnlineUserID", model.OnlineUserID);
                                dbo.AddParameter("OnlineOrderNo", model.OnlineOrderNo);
                                dbo.AddParameter("Remark", model.Remark);
                                dbo.AddParameter("LastUpdateTime", DateTime.Now);
                                dbo.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbo.AddParameter("DataStatus", model.DataStatus);
                                dbo.AddParameter("RecordID", model.RecordID);
                                if (model.OldUserBegin == DateTime.MinValue)
                                {
                                    dbo.AddParameter("OldUserBegin", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("OldUserBegin", model.OldUserBegin);
                                }
                                if (model.NewUserBegin == DateTime.MinValue)
                                {
                                    dbo.AddParameter("NewUserBegin", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("NewUserBegin", model.NewUserBegin);
                                }
                                if (model.CashTime == DateTime.MinValue)
                                {
                                    dbo.AddParameter("CashTime", DBNull.Value);
                                }
                                else
                                {
                                    dbo.AddParameter("CashTime", model.CashTime);
                                }
                                dbo.AddParameter("CashMoney", model.CashMoney);
                                dbo.AddParameter("FeeRuleID", model.FeeRuleID);
                                // The flag starts false so that if ExecuteNonQuery throws, the
                                // finally block still sees false. It then removes the cache entry
                                // before the exception reaches the outer catch.
                                bool inserted = false;
                                try
                                {
                                    // Success means at least one affected row; a count of zero is
                                    // handled the same way as a failure for the cache.
                                    inserted = dbo.ExecuteNonQuery(sql) > 0;
                                }
                                finally
                                {
                                    // Removing the entry lets a later resend of this RecordID be
                                    // tried again instead of being reported as a duplicate. For
                                    // example, an insert that throws leaves no cache entry behind,
                                    // so the next upload inserts it normally.
                                    if (!inserted)
                                    {
                                        DateTime cachedTime;
                                        // The removed time is not needed. If the key is already
                                        // gone, TryRemove returns false and nothing else happens.
                                        conOrderDic.TryRemove(model.RecordID, out cachedTime);
                                    }
                                }
                                // Only a stored order is reported; a zero-row insert is dropped
                                // from the result after its cache entry is cleared.
                                if (inserted)
                                {
                                    result.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // The whole input batch is serialised to JSON into this log line, so its size
                // grows with the batch. The exception is then rethrown and the partial result is
                // lost.
                logger.Fatal("上传下载订单信息异常：UploadParkOrder()" + es.Message +  JsonHelper.GetJsonString(ListOrder) + "\r\n");
                throw es;
            }
            return result;
        }

        /// <summary>
        /// 判断是否为已缓存的订单
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsRepeatOrder(string value)
        {
            // Checks a RecordID and marks it in one call, so calling it has a side effect. The
            // first call for a key records the current time and returns false, and later calls
            // return true until the entry is pruned or removed. Example: "A" at 0 s returns false;
            // "A" again at 4 s returns true. After a later UpdateParkOrder prunes entries older
            // than 10 s, "A" counts as new again.
            try
            {
                //如果未缓存则存放入缓存中
                if (!conOrderDic.ContainsKey(value))
                {
                    // The stored time is what RemoveOrderDic compares against its ten-second
                    // cutoff.
                    var time = DateTime.Now;
                    // The return value of TryAdd is ignored; the method reports false whenever the
                    // key was not found by ContainsKey.
                    conOrderDic.TryAdd(value, time);
                    return false;
                }
                // Duplicates are logged at Info with the RecordID, and the caller reports them as
                // uploaded without writing.
                logger.Info(string.Format("订单重复，订单记录号：{0}", value));
                return true;
            }
            catch (Exception e)
            {
                // Any exception from the cache is logged and yields false, so the order is treated
                // as new and the insert goes ahead.
                logger.Error("判断是否为重复上传订单失败！IsRepeatOrder()", e);
                return false;
            }
        }

        /// <summary>
        /// 移除判断是否为重复订单缓存
        /// </summary>
        private void RemoveOrderDic()
        {
            // Entries are pruned only when this runs at the start of UpdateParkOrder. Without
            // upload calls, entries stay in the cache past ten seconds.
            try
            {
                // Where is lazy, so the filter runs during the foreach, and DateTime.Now is read
                // again for each entry checked. Example: an entry added at 12:00:00 is removed by
                // a call at 12:00:15, since the cutoff is 12:00:05. A call at 12:00:08 has a
                // cutoff of 11:59:58 and keeps it.
                var keyList = conOrderDic.Where(p => p.Value < DateTime.Now.AddSeconds(-10));
                foreach (var item in keyList)
                {
                    DateTime time;
                    // Entries are removed one at a time while the filter is still being
                    // enumerated.
                    var result = conOrderDic.TryRemove(item.Key, out time);
                    if (!result)
                    {
                        // TryRemove returning false means another caller removed or replaced the
                        // key between enumeration and removal. That entry is simply skipped.
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // The log includes the cache's current entry count. The rethrow then aborts the
                // UpdateParkOrder call that invoked this method before any order is processed.
                logger.Error(string.Format("移除判断是否为重复订单缓存异常！RemoveOrderDic(),缓存总数据量：{0}", conOrderDic.Count), e);
                throw e;
            }
        }
        #endregion 订单管理
    }
}
