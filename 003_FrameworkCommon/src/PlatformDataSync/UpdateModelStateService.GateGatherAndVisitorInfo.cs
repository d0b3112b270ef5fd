/*
 * Saves batches of uploaded records into two tables, inserting each record that is not stored yet
 * and overwriting the stored row when it is. Hourly gate statistics are matched on the pair of
 * gate and gather time, while visitor records are matched on their RecordID. Both methods open one
 * connection for the whole batch and run a lookup, then an update or insert, for each record in
 * turn, clearing parameters between statements. Each method returns one UploadResult per record
 * whose write touched at least one row. Any exception is logged and rethrown, so the caller gets
 * either the full result list or an exception.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities.BaseData;
using Common.Entities.Statistics;
using Common.Entities.WX;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 更新通道每小时统计数据
        /// </summary>
        public List<UploadResult> UpdateGatherGate(List<Statistics_GatherGate> listmodel)
        {
            // Collects only the records whose update or insert affected at least one row. Each
            // entry pairs the incoming model's StatisticsGatherID with its ID, so the caller can
            // tell which uploaded items were saved.
            List<UploadResult> returnList = new List<UploadResult>();
            // No transaction wraps the loop. If record three of five throws, records one and two
            // stay written, but the caller gets the exception and never sees their results.
            try
            {
                // A single connection serves every lookup, update and insert in the batch. Each
                // statement therefore starts by clearing the parameters left on it by the
                // statement before.
                using (var dbAccess = ConnectionManager.CreateReadConnection())
                {
                    // Records are handled one at a time and independently. An empty list opens the
                    // connection and returns an empty result. A null list throws at the foreach,
                    // and that exception is logged and rethrown by the catch below.
                    foreach (var model in listmodel)
                    {
                        // The row is found by GateID plus GatherTime, not by StatisticsGatherID.
                        // For example, two uploads for the same gate and hour that carry different
                        // StatisticsGatherID values both land on the same stored row.
                        var strSql = "select ID,StatisticsGatherID from Statistics_GatherGate where GateID=@GateID and GatherTime<=>@GatherTime ";

                        // Clears whatever the previous iteration's update or insert left bound.
                        // Without this, those parameters would still be attached to the lookup.
                        dbAccess.ClearParameters();
                        dbAccess.AddParameter("GateID", model.GateID);
                        // The cast to object gives both branches of the conditional one type, so
                        // DBNull and DateTime can share it.
                        dbAccess.AddParameter("GatherTime", model.GatherTime == DateTime.MinValue ? (object)DBNull.Value : model.GatherTime);
                        using (DbDataReader dataReader = dbAccess.ExecuteReader(strSql))
                        {
                            // Only the first matching row is read. If several rows share the gate
                            // and time, the StatisticsGatherID of whichever row comes first
                            // decides which rows the update touches.
                            if (dataReader.Read())
                            {
                                // The stored key is kept and used as the update's target. This
                                // means an existing row keeps its own StatisticsGatherID, and the
                                // model's StatisticsGatherID is not written on this path.
                                var StatisticsGatherID = dataReader["StatisticsGatherID"].ToString();

                                // The reader must be closed before the next command runs on the
                                // same connection, because ADO.NET providers commonly allow only
                                // one open reader per connection. The enclosing using disposes it
                                // again later, which does no harm once it is closed.
                                dataReader.Close();
                                // string.Format is called with no arguments, so it returns the
                                // text unchanged. Putting a brace into this SQL would make it
                                // throw FormatException. Every column is overwritten from the
                                // model, GateID and GatherTime included. Those two equal the
                                // values just matched, so they stay the same.
                                strSql = string.Format(@"update Statistics_GatherGate set ParkingID=@ParkingID,ParkingName=@ParkingName,BoxID=@BoxID,BoxName=@BoxName,
                               GateID=@GateID,GateName=@GateName,GatherTime=@GatherTime,Receivable_Amount=@Receivable_Amount,Real_Amount=@Real_Amount,Diff_Amount=@Diff_Amount,
                               Cash_Amount=@Cash_Amount,Cash_Count=@Cash_Count,Temp_Amount=@Temp_Amount,Temp_Count=@Temp_Count,OnLineTemp_Amount=@OnLineTemp_Amount, 
                                OnLineTemp_Count=@OnLineTemp_Count,StordCard_Amount=@StordCard_Amount,StordCard_Count=@StordCard_Count,OnLine_Amount=@OnLine_Amount,
                               OnLine_Count=@OnLine_Count,Discount_Amount=@Discount_Amount,Discount_Count=@Discount_Count,ReleaseType_Normal=@ReleaseType_Normal,
                               ReleaseType_Charge=@ReleaseType_Charge,ReleaseType_Free=@ReleaseType_Free,ReleaseType_Catch=@ReleaseType_Catch,VIPExtend_Count=@VIPExtend_Count,
                               Entrance_Count=@Entrance_Count,Exit_Count=@Exit_Count,VIPCard=@VIPCard,StordCard=@StordCard,MonthCard=@MonthCard,JobCard=@JobCard,TempCard=@TempCard,
                               OnLineMonthCardExtend_Count=@OnLineMonthCardExtend_Count,OnLineMonthCardExtend_Amount=@OnLineMonthCardExtend_Amount,MonthCardExtend_Count=@MonthCardExtend_Count,
                               MonthCardExtend_Amount=@MonthCardExtend_Amount,OnLineStordCard_Count=@OnLineStordCard_Count,OnLineStordCard_Amount=@OnLineStordCard_Amount,StordCardRecharge_Count=@StordCardRecharge_Count,
                               StordCardRecharge_Amount=@StordCardRecharge_Amount,CashDiscount_Amount=@CashDiscount_Amount,CashDiscount_Count=@CashDiscount_Count,OnLineDiscount_Amount=@OnLineDiscount_Amount,
                              OnLineDiscount_Count=@OnLineDiscount_Count, HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime where StatisticsGatherID=@StatisticsGatherID ");
                                // Drops the lookup's GateID and GatherTime parameters. Both are
                                // bound again below, together with all the columns of the update.
                                dbAccess.ClearParameters();
                                dbAccess.AddParameter("ParkingID", model.ParkingID);
                                dbAccess.AddParameter("ParkingName", model.ParkingName);
                                dbAccess.AddParameter("BoxID", model.BoxID);
                                dbAccess.AddParameter("BoxName", model.BoxName);
                                dbAccess.AddParameter("GateID", model.GateID);
                                dbAccess.AddParameter("GateName", model.GateName);
                                // DateTime.MinValue stands for "no time given" and is written as
                                // SQL NULL. Many database date types cannot hold year 1. The
                                // lookup above compares with the null-safe <=>, so such a record
                                // matches rows whose GatherTime is NULL.
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbAccess.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbAccess.AddParameter("GatherTime", model.GatherTime);
                                }
                                dbAccess.AddParameter("Receivable_Amount", model.Receivable_Amount);
                                dbAccess.AddParameter("Real_Amount", model.Real_Amount);
                                dbAccess.AddParameter("Diff_Amount", model.Diff_Amount);
                                dbAccess.AddParameter("Cash_Amount", model.Cash_Amount);
                                dbAccess.AddParameter("Cash_Count", model.Cash_Count);
                                dbAccess.AddParameter("Temp_Amount", model.Temp_Amount);
                                dbAccess.AddParameter("Temp_Count", model.Temp_Count);
                                dbAccess.AddParameter("OnLineTemp_Amount", model.OnLineTemp_Amount);
                                dbAccess.AddParameter("OnLineTemp_Count", model.OnLineTemp_Count);
                                dbAccess.AddParameter("StordCard_Amount", model.StordCard_Amount);
                                dbAccess.AddParameter("StordCard_Count", model.StordCard_Count);
                                dbAccess.AddParameter("OnLine_Amount", model.OnLine_Amount);
                                dbAccess.AddParameter("OnLine_Count", model.OnLine_Count);
                                dbAccess.AddParameter("Discount_Amount", model.Discount_Amount);
                                dbAccess.AddParameter("Discount_Count", model.Discount_Count);
                                dbAccess.AddParameter("ReleaseType_Normal", model.ReleaseType_Normal);
                                dbAccess.AddParameter("ReleaseType_Charge", model.ReleaseType_Charge);
                                dbAccess.AddParameter("ReleaseType_Free", model.ReleaseType_Free);
                                dbAccess.AddParameter("ReleaseType_Catch", model.ReleaseType_Catch);
                                dbAccess.AddParameter("VIPExtend_Count", model.VIPExtend_Count);
                                dbAccess.AddParameter("Entrance_Count", model.Entrance_Count);
                                dbAccess.AddParameter("Exit_Count", model.Exit_Count);
                                dbAccess.AddParameter("VIPCard", model.VIPCard);
                                dbAccess.AddParameter("StordCard", model.StordCard);
                                dbAccess.AddParameter("MonthCard", model.MonthCard);
                                dbAccess.AddParameter("JobCard", model.JobCard);
                                dbAccess.AddParameter("TempCard", model.TempCard);
                                dbAccess.AddParameter("OnLineMonthCardExtend_Count", model.OnLineMonthCardExtend_Count);
                                dbAccess.AddParameter("OnLineMonthCardExtend_Amount", model.OnLineMonthCardExtend_Amount);
                                dbAccess.AddParameter("MonthCardExtend_Count", model.MonthCardExtend_Count);
                                dbAccess.AddParameter("MonthCardExtend_Amount", model.MonthCardExtend_Amount);
                                dbAccess.AddParameter("OnLineStordCard_Count", model.OnLineStordCard_Count);
                                dbAccess.AddParameter("OnLineStordCard_Amount", model.OnLineStordCard_Amount);
                                dbAccess.AddParameter("StordCardRecharge_Count", model.StordCardRecharge_Count);
                                dbAccess.AddParameter("StordCardRecharge_Amount", model.StordCardRecharge_Amount);
                                dbAccess.AddParameter("CashDiscount_Amount", model.CashDiscount_Amount);
                                dbAccess.AddParameter("CashDiscount_Count", model.CashDiscount_Count);
                                dbAccess.AddParameter("OnLineDiscount_Amount", model.OnLineDiscount_Amount);
                                dbAccess.AddParameter("OnLineDiscount_Count", model.OnLineDiscount_Count);
                                dbAccess.AddParameter("HaveUpdate", model.HaveUpdate);
                                // The timestamp is this server's local clock at the moment of
                                // writing, not a value taken from the uploaded model. Records in
                                // one batch therefore get slightly different times.
                                dbAccess.AddParameter("LastUpdateTime", DateTime.Now);
                                // Binds the key read from the stored row, so the update hits
                                // exactly the row or rows found by the lookup.
                                dbAccess.AddParameter("StatisticsGatherID", StatisticsGatherID);

                                // Returns the number of affected rows. If the row was removed
                                // between the lookup and this update, the count is zero and the
                                // record is left out of the result.
                                int count = dbAccess.ExecuteNonQuery(strSql);
                                if (count > 0)
                                {
                                    // RecordID reports the model's StatisticsGatherID even though
                                    // the update targeted the stored key. The two can differ when
                                    // the stored row was created by an earlier upload.
                                    returnList.Add(new UploadResult
                                    {
                                        RecordID = model.StatisticsGatherID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                // Closed for the same one-open-reader reason as in the update
                                // branch, before the insert runs on this connection.
                                dataReader.Close();
                                // The insert lists the same columns as the update plus
                                // StatisticsGatherID. Here the new row's key comes from the model.
                                // Again string.Format has no arguments and passes the text
                                // through.
                                strSql = string.Format(@"insert into Statistics_GatherGate( StatisticsGatherID,ParkingID,ParkingName,BoxID,BoxName,
                               GateID,GateName,GatherTime,Receivable_Amount,Real_Amount,Diff_Amount,
                               Cash_Amount,Cash_Count,Temp_Amount,Temp_Count,OnLineTemp_Amount, 
                                OnLineTemp_Count,StordCard_Amount,StordCard_Count,OnLine_Amount,
                               OnLine_Count,Discount_Amount,Discount_Count,ReleaseType_Normal,
                               ReleaseType_Charge,ReleaseType_Free,ReleaseType_Catch,VIPExtend_Count,
                               Entrance_Count,Exit_Count,VIPCard,StordCard,MonthCard,JobCard,TempCard,
                               OnLineMonthCardExtend_Count,OnLineMonthCardExtend_Amount,MonthCardExtend_Count,
                               MonthCardExtend_Amount,OnLineStordCard_Count,OnLineStordCard_Amount,StordCardRecharge_Count,
                               StordCardRecharge_Amount,CashDiscount_Amount,CashDiscount_Count,OnLineDiscount_Amount,
                              OnLineDiscount_Count, HaveUpdate,LastUpdateTime)
                                                                values(@StatisticsGatherID,@ParkingID,@ParkingName,@BoxID,@BoxName,
                               @GateID,@GateName,@GatherTime,@Receivable_Amount,@Real_Amount,@Diff_Amount,
                               @Cash_Amount,@Cash_Count,@Temp_Amount,@Temp_Count,@OnLineTemp_Amount, 
                                @OnLineTemp_Count,@StordCard_Amount,@StordCard_Count,@OnLine_Amount,
                               @OnLine_Count,@Discount_Amount,@Discount_Count,@ReleaseType_Normal,
                               @ReleaseType_Charge,@ReleaseType_Free,@ReleaseType_Catch,@VIPExtend_Count,
                               @Entrance_Count,@Exit_Count,@VIPCard,@StordCard,@MonthCard,@JobCard,@TempCard,
                               @OnLineMonthCardExtend_Count,@OnLineMonthCardExtend_Amount,@MonthCardExtend_Count,
                               @MonthCardExtend_Amount,@OnLineStordCard_Count,@OnLineStordCard_Amount,@StordCardRecharge_Count,
                               @StordCardRecharge_Amount,@CashDiscount_Amount,@CashDiscount_Count,@OnLineDiscount_Amount,
                              @OnLineDiscount_Count, @HaveUpdate,@LastUpdateTime)");
                                // This parameter list mirrors the update branch. A new column has
                                // to be added to both SQL texts and both lists, or one path will
                                // fail on an unbound parameter.
                                dbAccess.ClearParameters();
                                dbAccess.AddParameter("ParkingID", model.ParkingID);
                                dbAccess.AddParameter("ParkingName", model.ParkingName);
                                dbAccess.AddParameter("BoxID", model.BoxID);
                                dbAccess.AddParameter("BoxName", model.BoxName);
                                dbAccess.AddParameter("GateID", model.GateID);
                                dbAccess.AddParameter("GateName", model.GateName);
                                // MinValue is stored as NULL here as well. A later upload for the
                                // same gate with MinValue then finds this row through the
                                // null-safe comparison in the lookup.
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbAccess.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbAccess.AddParameter("GatherTime", model.GatherTime);
                                }
                                dbAccess.AddParameter("Receivable_Amount", model.Receivable_Amount);
                                dbAccess.AddParameter("Real_Amount", model.Real_Amount);
                                dbAccess.AddParameter("Diff_Amount", model.Diff_Amount);
                                dbAccess.AddParameter("Cash_Amount", model.Cash_Amount);
                                dbAccess.AddParameter("Cash_Count", model.Cash_Count);
                                dbAccess.AddParameter("Temp_Amount", model.Temp_Amount);
                                dbAccess.AddParameter("Temp_Count", model.Temp_Count);
                                dbAccess.AddParameter("OnLineTemp_Amount", model.OnLineTemp_Amount);
                                dbAccess.AddParameter("OnLineTemp_Count", model.OnLineTemp_Count);
                                dbAccess.AddParameter("StordCard_Amount", model.StordCard_Amount);
                                dbAccess.AddParameter("StordCard_Count", model.StordCard_Count);
                                dbAccess.AddParameter("OnLine_Amount", model.OnLine_Amount);
                                dbAccess.AddParameter("OnLine_Count", model.OnLine_Count);
                                dbAccess.AddParameter("Discount_Amount", model.Discount_Amount);
                                dbAccess.AddParameter("Discount_Count", model.Discount_Count);
                                dbAccess.AddParameter("ReleaseType_Normal", model.ReleaseType_Normal);
                                dbAccess.AddParameter("ReleaseType_Charge", model.ReleaseType_Charge);
                                dbAccess.AddParameter("ReleaseType_Free", model.ReleaseType_Free);
                                dbAccess.AddParameter("ReleaseType_Catch", model.ReleaseType_Catch);
                                dbAccess.AddParameter("VIPExtend_Count", model.VIPExtend_Count);
                                dbAccess.AddParameter("Entrance_Count", model.Entrance_Count);
                                dbAccess.AddParameter("Exit_Count", model.Exit_Count);
                                dbAccess.AddParameter("VIPCard", model.VIPCard);
                                dbAccess.AddParameter("StordCard", model.StordCard);
                                dbAccess.AddParameter("MonthCard", model.MonthCard);
                                dbAccess.AddParameter("JobCard", model.JobCard);
                                dbAccess.AddParameter("TempCard", model.TempCard);
                                dbAccess.AddParameter("OnLineMonthCardExtend_Count", model.OnLineMonthCardExtend_Count);
                                dbAccess.AddParameter("OnLineMonthCardExtend_Amount", model.OnLineMonthCardExtend_Amount);
                                dbAccess.AddParameter("MonthCardExtend_Count", model.MonthCardExtend_Count);
                                dbAccess.AddParameter("MonthCardExtend_Amount", model.MonthCardExtend_Amount);
                                dbAccess.AddParameter("OnLineStordCard_Count", model.OnLineStordCard_Count);
                                dbAccess.AddParameter("OnLineStordCard_Amount", model.OnLineStordCard_Amount);
                                dbAccess.AddParameter("StordCardRecharge_Count", model.StordCardRecharge_Count);
                                dbAccess.AddParameter("StordCardRecharge_Amount", model.StordCardRecharge_Amount);
                                dbAccess.AddParameter("CashDiscount_Amount", model.CashDiscount_Amount);
                                dbAccess.AddParameter("CashDiscount_Count", model.CashDiscount_Count);
                                dbAccess.AddParameter("OnLineDiscount_Amount", model.OnLineDiscount_Amount);
                                dbAccess.AddParameter("OnLineDiscount_Count", model.OnLineDiscount_Count);
                                dbAccess.AddParameter("HaveUpdate", model.HaveUpdate);
                                // Stamped with the local clock at insert time, the same as the
                                // update path.
                                dbAccess.AddParameter("LastUpdateTime", DateTime.Now);
                                // Only the insert binds the model's own StatisticsGatherID. It
                                // becomes the key that later updates of this gate and hour target.
                                dbAccess.AddParameter("StatisticsGatherID", model.StatisticsGatherID);
                                // A successful single-row insert returns 1. That adds the record
                                // to the result with the same RecordID and ID pairing as the
                                // update branch.
                                int count = dbAccess.ExecuteNonQuery(strSql);
                                if (count > 0)
                                {
                                    returnList.Add(new UploadResult
                                    {
                                        RecordID = model.StatisticsGatherID,
                                        ID = model.ID
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message goes into the log text. The exception object itself is passed on
                // by the next line.
                this.logger.Fatal("上传下载通道每小时统计数据异常：UploadGatherGate()" + ex.Message + "\r\n");
                // Rethrowing means returnList is discarded. Rows written earlier in the batch
                // remain in the table.
                throw ex;
            }
            // Reached only when every record was processed without an exception. The list may
            // still be shorter than the input if some writes affected no rows.
            return returnList;
        }

        /// <summary>
        /// 更新来访信息
        /// </summary>
        public List<UploadResult> UpdateVisitorInfo(List<VisitorInfo> listmodel)
        {
            // Holds one entry per visitor record whose update or insert affected rows. Here
            // RecordID is the very key used for the lookup.
            List<UploadResult> returnList = new List<UploadResult>();
            try
            {
                // One connection carries every statement of the batch, as in the gate method, so
                // parameters are cleared before each statement.
                using (var dbAccess = ConnectionManager.CreateReadConnection())
                {
                    // Each visitor is saved independently. An empty list returns an empty result,
                    // and a null list throws into the catch below.
                    foreach (var model in listmodel)
                    {
                        // Existence is decided by RecordID alone. The selected ID value is never
                        // read, because only whether a row came back matters.
                        var strSql = "select ID from VisitorInfo where RecordID=@RecordID ";

                        dbAccess.ClearParameters();
                        dbAccess.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader dataReader = dbAccess.ExecuteReader(strSql))
                        {
                            // A returned row means the visitor already exists. The update then
                            // applies to every row carrying this RecordID, not only to the first
                            // one read.
                            if (dataReader.Read())
                            {
                                // Closed before the update so the connection has no open reader
                                // when the next command runs.
                                dataReader.Close();
                                StringBuilder sbSql = new StringBuilder();
                                // Every column is overwritten from the model, including
                                // CreateTime. A re-upload therefore replaces the stored creation
                                // time with the incoming value. RecordID is left as it is, because
                                // it is the match key.
                                sbSql.Append("update VisitorInfo set PlateNumber=@PlateNumber,VisitorMobilePhone=@VisitorMobilePhone,VisitorCount=@VisitorCount,BeginDate=@BeginDate,EndDate=@EndDate,AccountID=@AccountID,CreateTime=@CreateTime,VisitorState=@VisitorState,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate");
                                sbSql.Append(" ,DataStatus=@DataStatus,VID=@VID,LookSate=@LookSate,IsExamine=@IsExamine,VisitorName=@VisitorName,VisitorSex=@VisitorSex,Birthday=@Birthday,CertifType=@CertifType,");
                                sbSql.Append(" CertifNo=@CertifNo,CertifAddr=@CertifAddr,EmployeeID=@EmployeeID,CardNo=@CardNo,OperatorID=@OperatorID,VisitorCompany=@VisitorCompany,VistorPhoto=@VistorPhoto,CertifPhoto=@CertifPhoto,VisitorSource=@VisitorSource,Remark=@Remark,CarModelID=@CarModelID,");
                                sbSql.Append("VisitorNo=@VisitorNo,ToDeptID=@ToDeptID,ToEmpID=@ToEmpID,CertifRegDept=@CertifRegDept,CertifLmtBegin=@CertifLmtBegin,CertifLmtEnd=@CertifLmtEnd,FamilyAddr=@FamilyAddr,TakeGoods=@TakeGoods,Sex=@Sex,Email=@Email,FromDeptName=@FromDeptName,PassStatus=@PassStatus,HandleUser=@HandleUser,ResourceInfoID=@ResourceInfoID ");
                                sbSql.Append(" where RecordID=@RecordID");
                                // Removes the lookup's RecordID binding. RecordID is bound again
                                // on the next line for the WHERE clause.
                                dbAccess.ClearParameters();
                                dbAccess.AddParameter("RecordID", model.RecordID);
                                dbAccess.AddParameter("PlateNumber", model.PlateNumber);
                                dbAccess.AddParameter("VisitorMobilePhone", model.VisitorMobilePhone);
                                dbAccess.AddParameter("VisitorCount", model.VisitorCount);
                                // Dates are passed through unchanged. Unlike in the gate method,
                                // there is no DateTime.MinValue-to-NULL conversion, so a default
                                // date reaches the database as is.
                                dbAccess.AddParameter("BeginDate", model.BeginDate);
                                dbAccess.AddParameter("EndDate", model.EndDate);
                                dbAccess.AddParameter("AccountID", model.AccountID);
                                dbAccess.AddParameter("CreateTime", model.CreateTime);
                                dbAccess.AddParameter("VisitorState", model.VisitorState);
                                // LastUpdateTime comes from the model here. The gate method stamps
                                // DateTime.Now instead, so this stored time reflects the value the
                                // uploader sent.
                                dbAccess.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbAccess.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbAccess.AddParameter("DataStatus", model.DataStatus);
                                dbAccess.AddParameter("VID", model.VID);
                                dbAccess.AddParameter("LookSate", model.LookSate);
                                dbAccess.AddParameter("IsExamine", model.IsExamine);
                                dbAccess.AddParameter("VisitorName", model.VisitorName);
                                dbAccess.AddParameter("VisitorSex", model.VisitorSex);
                                dbAccess.AddParameter("Birthday", model.Birthday);
                                dbAccess.AddParameter("CertifType", model.CertifType);
                                dbAccess.AddParameter("CertifNo", model.CertifNo);
                                dbAccess.AddParameter("CertifAddr", model.CertifAddr);
                                dbAccess.AddParameter("EmployeeID", model.EmployeeID);
                                dbAccess.AddParameter("CardNo", model.CardNo);
                                dbAccess.AddParameter("OperatorID", model.OperatorID);
                                dbAccess.AddParameter("VisitorCompany", model.VisitorCompany);
                                dbAccess.AddParameter("VistorPhoto", model.VistorPhoto);
                                dbAccess.AddParameter("CertifPhoto", model.CertifPhoto);
                                dbAccess.AddParameter("VisitorSource", model.VisitorSource);
                                dbAccess.AddParameter("Remark", model.Remark);
                                dbAccess.AddParameter("CarModelID", model.CarModelID);
                                dbAccess.AddParameter("VisitorNo", model.VisitorNo);
                                dbAccess.AddParameter("ToDeptID", model.ToDeptID);
                                dbAccess.AddParameter("ToEmpID", model.ToEmpID);
                                dbAccess.AddParameter("CertifRegDept", model.CertifRegDept);
                                dbAccess.AddParameter("CertifLmtBegin", model.CertifLmtBegin);
                                dbAccess.AddParameter("CertifLmtEnd", model.CertifLmtEnd);
                                dbAccess.AddParameter("FamilyAddr", model.FamilyAddr);
                                dbAccess.AddParameter("TakeGoods", model.TakeGoods);
                                dbAccess.AddParameter("Sex", model.Sex);
                                dbAccess.AddParameter("Email", model.Email);
                                dbAccess.AddParameter("FromDeptName", model.FromDeptName);
                                dbAccess.AddParameter("PassStatus", model.PassStatus);
                                dbAccess.AddParameter("HandleUser", model.HandleUser);
                                dbAccess.AddParameter("ResourceInfoID", model.ResourceInfoID);
                                // The SQL is assembled from several Append calls. The leading
                                // spaces and commas in each piece keep the column list valid, and
                                // dropping one would join two tokens together.
                                int count = dbAccess.ExecuteNonQuery(sbSql.ToString());
                                if (count > 0)
                                {
                                    // RecordID and ID are both echoed from the model. The caller
                                    // can match them directly against what it sent.
                                    returnList.Add(new UploadResult
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                // Closed before the insert for the same reason as in the update
                                // branch.
                                dataReader.Close();
                                StringBuilder sbSql = new StringBuilder();
                                // The insert adds RecordID as a column, together with the same set
                                // of columns the update writes. Both column lists and both
                                // parameter lists must be kept in step.
                                sbSql.Append("insert into VisitorInfo(RecordID,PlateNumber,VisitorMobilePhone,VisitorCount,BeginDate,EndDate,AccountID,CreateTime,VisitorState,LastUpdateTime,HaveUpdate");
                                sbSql.Append(" ,DataStatus,VID,LookSate,IsExamine,VisitorName,VisitorSex,Birthday,CertifType,CertifNo,CertifAddr,EmployeeID,CardNo,OperatorID,VisitorCompany,VistorPhoto,CertifPhoto,VisitorSource,Remark,CarModelID,");
                                sbSql.Append("VisitorNo,ToDeptID,ToEmpID,CertifRegDept,CertifLmtBegin,CertifLmtEnd,FamilyAddr,TakeGoods,Sex,Email,FromDeptName,PassStatus,HandleUser,ResourceInfoID)");
                                sbSql.Append(" values(@RecordID,@PlateNumber,@VisitorMobilePhone,@VisitorCount,@BeginDate,@EndDate,@AccountID,@CreateTime,@VisitorState,@LastUpdateTime,@HaveUpdate");
                                sbSql.Append(" ,@DataStatus,@VID,@LookSate,@IsExamine,@VisitorName,@VisitorSex,@Birthday,@CertifType,@CertifNo,@CertifAddr,@EmployeeID,@CardNo,@OperatorID,@VisitorCompany,@VistorPhoto,@CertifPhoto,@VisitorSource,@Remark,@CarModelID,");
                                sbSql.Append("@VisitorNo,@ToDeptID,@ToEmpID,@CertifRegDept,@CertifLmtBegin,@CertifLmtEnd,@FamilyAddr,@TakeGoods,@Sex,@Email,@FromDeptName,@PassStatus,@HandleUser,@ResourceInfoID)");
                                dbAccess.ClearParameters();
                                // Parameters are bound by the names used in the SQL, so the order
                                // of these calls does not have to follow the order of the columns.
                                dbAccess.AddParameter("RecordID", model.RecordID);
                                dbAccess.AddParameter("PlateNumber", model.PlateNumber);
                                dbAccess.AddParameter("VisitorMobilePhone", model.VisitorMobilePhone);
                                dbAccess.AddParameter("VisitorCount", model.VisitorCount);
                                dbAccess.AddParameter("BeginDate", model.BeginDate);
                                dbAccess.AddParameter("EndDate", model.EndDate);
                                dbAccess.AddParameter("AccountID", model.AccountID);
                                dbAccess.AddParameter("CreateTime", model.CreateTime);
                                dbAccess.AddParameter("VisitorState", model.VisitorState);
                                dbAccess.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbAccess.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbAccess.AddParameter("DataStatus", model.DataStatus);
                                dbAccess.AddParameter("VID", model.VID);
                                dbAccess.AddParameter("LookSate", model.LookSate);
                                dbAccess.AddParameter("IsExamine", model.IsExamine);
                                dbAccess.AddParameter("VisitorName", model.VisitorName);
                                dbAccess.AddParameter("VisitorSex", model.VisitorSex);
                                dbAccess.AddParameter("Birthday", model.Birthday);
                                dbAccess.AddParameter("CertifType", model.CertifType);
                                dbAccess.AddParameter("CertifNo", model.CertifNo);
                                dbAccess.AddParameter("CertifAddr", model.CertifAddr);
                                dbAccess.AddParameter("EmployeeID", model.EmployeeID);
                                dbAccess.AddParameter("CardNo", model.CardNo);
                                dbAccess.AddParameter("OperatorID", model.OperatorID);
                                dbAccess.AddParameter("VisitorCompany", model.VisitorCompany);
                                dbAccess.AddParameter("VistorPhoto", model.VistorPhoto);
                                dbAccess.AddParameter("CertifPhoto", model.CertifPhoto);
                                dbAccess.AddParameter("VisitorSource", model.VisitorSource);
                                dbAccess.AddParameter("Remark", model.Remark);
                                dbAccess.AddParameter("CarModelID", model.CarModelID);
                                dbAccess.AddParameter("VisitorNo", model.VisitorNo);
                                dbAccess.AddParameter("ToDeptID", model.ToDeptID);
                                dbAccess.AddParameter("ToEmpID", model.ToEmpID);
                                dbAccess.AddParameter("CertifRegDept", model.CertifRegDept);
                                dbAccess.AddParameter("CertifLmtBegin", model.CertifLmtBegin);
                                dbAccess.AddParameter("CertifLmtEnd", model.CertifLmtEnd);
                                dbAccess.AddParameter("FamilyAddr", model.FamilyAddr);
                                dbAccess.AddParameter("TakeGoods", model.TakeGoods);
                                dbAccess.AddParameter("Sex", model.Sex);
                                dbAccess.AddParameter("Email", model.Email);
                                dbAccess.AddParameter("FromDeptName", model.FromDeptName);
                                dbAccess.AddParameter("PassStatus", model.PassStatus);
                                dbAccess.AddParameter("HandleUser", model.HandleUser);
                                dbAccess.AddParameter("ResourceInfoID", model.ResourceInfoID);
                                // A successful insert affects one row. A zero count leaves the
                                // record out of the result without raising an error.
                                int count = dbAccess.ExecuteNonQuery(sbSql.ToString());
                                if (count > 0)
                                {
                                    // Uses the same result shape as the update branch. The caller
                                    // cannot tell from the entry whether the visitor was inserted
                                    // or updated.
                                    returnList.Add(new UploadResult
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs only the message text before rethrowing. Visitor records already written
                // stay in the table.
                this.logger.Fatal("上传下载来访信息异常：UploadVisitorInfo()" + ex.Message + "\r\n");
                // The caller receives the exception instead of the partial list.
                throw ex;
            }
            // Returned only after the whole batch ran without an exception.
            return returnList;
        }
    }
}
