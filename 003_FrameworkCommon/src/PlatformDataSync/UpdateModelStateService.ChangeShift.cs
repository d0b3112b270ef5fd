/*
 * Writes a batch of shift-change statistics records into the Statistics_ChangeShift table,
 * matching each incoming record to a stored row by ChangeShiftID. For every record the method
 * first runs a lookup query. If a row comes back it overwrites that row's columns, otherwise it
 * inserts a new row; both paths send the same values, except that the insert also writes
 * ChangeShiftID as a column. All commands for the batch run one after another on a single database
 * operator, whose parameter list is cleared before each command. The caller gets back one
 * UploadResult per record whose write reported at least one affected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Common.Core;
using Common.Entities.BaseData;
using Common.Entities;
using Common.Services;
using Common.DataAccess;
using System.Data.Common;
using Common.Entities.Query;
using Common.Entities.Statistics;
namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 上传状态已保存的当班统计信息，
        /// </summary>
        /// <param name="listmodel">数据集合</param>
        /// <returns></returns>
        public List<UploadResult> UpdateChangeShift(List<Statistics_ChangeShift> listmodel)
        {
            // Only records whose update or insert reports at least one affected row are added
            // here, so a caller can compare this list with its input to see which records were not
            // written. An empty input list returns an empty list.
            List<UploadResult> results = new List<UploadResult>();

            // Any failure, including a null listmodel reaching the foreach, is logged and
            // rethrown, so the caller gets an exception instead of a partial result list.
            try
            {

               
                // One operator from CreateReadConnection serves every select, update and insert in
                // the batch. The using block disposes it after the last record, or when an
                // exception escapes.
                using (DbOperator op = ConnectionManager.CreateReadConnection())
                {
                    // Records are handled in list order, each with its own lookup and write. A
                    // ChangeShiftID that appears twice in the list is inserted on its first
                    // occurrence, then found and updated on its second, so the later record's
                    // values are the ones left in the table.
                    foreach (Statistics_ChangeShift model in listmodel)
                    {
                        // Only whether a row exists matters here; the returned ID value itself is
                        // never read.
                        string sql = "select ID from Statistics_ChangeShift where ChangeShiftID=@ChangeShiftID ";
                        // The operator keeps its parameters between commands, so they are cleared
                        // before each statement. Without this, the previous record's parameters
                        // would carry over into this query.
                        op.ClearParameters();
                        op.AddParameter("ChangeShiftID", model.ChangeShiftID);
                        using (DbDataReader reader = op.ExecuteReader(sql))
                        {
                            // Read returns true when at least one stored row has this
                            // ChangeShiftID, which selects the update path; false selects the
                            // insert path.
                            if (reader.Read())
                            {
                                // The reader is closed before the next command runs on the same
                                // operator, since many ADO.NET providers reject a new command
                                // while a reader is still open on that connection. The enclosing
                                // using then disposes the already closed reader.
                                reader.Close();

                                // The update matches by ChangeShiftID, so if several stored rows
                                // share that value, all of them receive the same values. ParkingID
                                // through OnLineDiscount_Count and HaveUpdate come straight from
                                // the record, while LastUpdateTime gets the current time.
                                sql = string.Format(@"update Statistics_ChangeShift set ParkingID=@ParkingID,BoxID=@BoxID,AdminID=@AdminID,StartWorkTime=@StartWorkTime,EndWorkTime=@EndWorkTime
                                ,Receivable_Amount=@Receivable_Amount,Real_Amount=@Real_Amount,Diff_Amount=@Diff_Amount,Cash_Amount=@Cash_Amount,Cash_Count=@Cash_Count,Temp_Amount=@Temp_Amount,
                                Temp_Count=@Temp_Count,OnLineTemp_Amount=@OnLineTemp_Amount,OnLineTemp_Count=@OnLineTemp_Count,StordCard_Amount=@StordCard_Amount,StordCard_Count=@StordCard_Count,
                                OnLine_Amount=@OnLine_Amount,OnLine_Count=@OnLine_Count,Discount_Amount=@Discount_Amount,Discount_Count=@Discount_Count,ReleaseType_Normal=@ReleaseType_Normal,
                                ReleaseType_Charge=@ReleaseType_Charge,ReleaseType_Free=@ReleaseType_Free,ReleaseType_Catch=@ReleaseType_Catch,VIPExtend_Count=@VIPExtend_Count,Entrance_Count=@Entrance_Count,
                                Exit_Count=@Exit_Count,VIPCard=@VIPCard,StordCard=@StordCard,MonthCard=@MonthCard,JobCard=@JobCard,TempCard=@TempCard,OnLineMonthCardExtend_Count=@OnLineMonthCardExtend_Count,
                                OnLineMonthCardExtend_Amount=@OnLineMonthCardExtend_Amount,MonthCardExtend_Count=@MonthCardExtend_Count,MonthCardExtend_Amount=@MonthCardExtend_Amount,OnLineStordCard_Count=@OnLineStordCard_Count,
                                OnLineStordCard_Amount=@OnLineStordCard_Amount,StordCardRecharge_Count=@StordCardRecharge_Count,StordCardRecharge_Amount=@StordCardRecharge_Amount,CashDiscount_Amount=@CashDiscount_Amount,
                                CashDiscount_Count=@CashDiscount_Count,OnLineDiscount_Amount=@OnLineDiscount_Amount,OnLineDiscount_Count=@OnLineDiscount_Count,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime where ChangeShiftID=@ChangeShiftID ");

                                // Clears the lookup's ChangeShiftID parameter, which is added
                                // again at the end of this list for the where clause.
                                op.ClearParameters ();
                                op.AddParameter ("ParkingID",model.ParkingID);
                                op.AddParameter ("BoxID",model.BoxID);
                                op.AddParameter ("AdminID",model.AdminID);
                                // default(DateTime) equals DateTime.MinValue, so a start time the
                                // record never set is written as NULL rather than as year 0001,
                                // which some database date types cannot hold.
                                if (model.StartWorkTime == DateTime.MinValue)
                                {
                                    op.AddParameter("StartWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    op.AddParameter("StartWorkTime", model.StartWorkTime);
                                }
                                // The end time follows the same rule: an unset value becomes NULL,
                                // and any other value is stored as given.
                                if (model.EndWorkTime == DateTime.MinValue)
                                {
                                    op.AddParameter("EndWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    op.AddParameter("EndWorkTime", model.EndWorkTime);
                                }
                                // Amounts and counts are passed through unchanged; this method
                                // neither checks nor recomputes them, so Diff_Amount is stored as
                                // sent rather than derived from the other amounts.
                                op.AddParameter ("Receivable_Amount",model.Receivable_Amount);
                            op.AddParameter ("Real_Amount",model.Real_Amount);
                            op.AddParameter ("Diff_Amount",model.Diff_Amount);
                            op.AddParameter ("Cash_Amount",model.Cash_Amount);
                            op.AddParameter ("Cash_Count",model.Cash_Count);
                            op.AddParameter ("Temp_Amount",model.Temp_Amount);
                            op.AddParameter ("Temp_Count",model.Temp_Count);
                            op.AddParameter ("OnLineTemp_Amount",model.OnLineTemp_Amount);
                            op.AddParameter ("OnLineTemp_Count",model.OnLineTemp_Count);
                            op.AddParameter ("StordCard_Amount",model.StordCard_Amount);
                            op.AddParameter ("StordCard_Count",model.StordCard_Count);
                            op.AddParameter ("OnLine_Amount",model.OnLine_Amount);
                            op.AddParameter ("OnLine_Count",model.OnLine_Count);
                            op.AddParameter ("Discount_Amount",model.Discount_Amount);
                            op.AddParameter ("Discount_Count",model.Discount_Count);
                            op.AddParameter ("ReleaseType_Normal",model.ReleaseType_Normal);
                            op.AddParameter ("ReleaseType_Charge",model.ReleaseType_Charge);
                            op.AddParameter ("ReleaseType_Free",model.ReleaseType_Free);
                            op.AddParameter ("ReleaseType_Catch",model.ReleaseType_Catch);
                            op.AddParameter ("VIPExtend_Count",model.VIPExtend_Count);
                            op.AddParameter ("Entrance_Count",model.Entrance_Count);
                            op.AddParameter ("Exit_Count",model.Exit_Count);
                            op.AddParameter ("VIPCard",model.VIPCard);
                            op.AddParameter ("StordCard",model.StordCard);
                            op.AddParameter ("MonthCard",model.MonthCard);
                            op.AddParameter ("JobCard",model.JobCard);
                            op.AddParameter ("TempCard",model.TempCard);
                            op.AddParameter ("OnLineMonthCardExtend_Count",model.OnLineMonthCardExtend_Count);
                            op.AddParameter ("OnLineMonthCardExtend_Amount",model.OnLineMonthCardExtend_Amount);
                            op.AddParameter ("MonthCardExtend_Count",model.MonthCardExtend_Count);
                            op.AddParameter ("MonthCardExtend_Amount",model.MonthCardExtend_Amount);
                            op.AddParameter ("OnLineStordCard_Count",model.OnLineStordCard_Count);
                            op.AddParameter ("OnLineStordCard_Amount",model.OnLineStordCard_Amount);
                            op.AddParameter ("StordCardRecharge_Count",model.StordCardRecharge_Count);
                            op.AddParameter ("StordCardRecharge_Amount",model.StordCardRecharge_Amount);
                            op.AddParameter ("CashDiscount_Amount",model.CashDiscount_Amount);
                            op.AddParameter ("CashDiscount_Count",model.CashDiscount_Count);
                            op.AddParameter ("OnLineDiscount_Amount",model.OnLineDiscount_Amount);
                            op.AddParameter ("OnLineDiscount_Count",model.OnLineDiscount_Count);
                            op.AddParameter ("HaveUpdate",model.HaveUpdate);
                            // LastUpdateTime is taken from the local clock of the machine running
                            // this code at the moment of writing, not from any time carried in the
                            // record.
                            op.AddParameter ("LastUpdateTime",DateTime.Now);
                            // ChangeShiftID is bound last for the where clause. It is not in the
                            // set list, so the key of an existing row never changes.
                            op.AddParameter ("ChangeShiftID",model.ChangeShiftID);
                                // A return of zero, for example if the row was removed after the
                                // lookup, adds no result. The record is then simply missing from
                                // the returned list, and no exception is raised.
                                if (op.ExecuteNonQuery(sql) > 0)
                                    results.Add(new UploadResult() { RecordID = model.ChangeShiftID, ID = model.ID });
                            }
                            else
                            {
                                // Closed here too, before the insert runs on the same operator.
                                reader.Close();
                                // ChangeShiftID is written explicitly alongside the other columns.
                                // ID is not among the written columns.
                                sql = string.Format(@"insert into Statistics_ChangeShift(ChangeShiftID, ParkingID,BoxID,AdminID,StartWorkTime,EndWorkTime
                                ,Receivable_Amount,Real_Amount,Diff_Amount,Cash_Amount,Cash_Count,Temp_Amount,
                                Temp_Count,OnLineTemp_Amount,OnLineTemp_Count,StordCard_Amount,StordCard_Count,
                                OnLine_Amount,OnLine_Count,Discount_Amount,Discount_Count,ReleaseType_Normal,
                                ReleaseType_Charge,ReleaseType_Free,ReleaseType_Catch,VIPExtend_Count,Entrance_Count,
                                Exit_Count,VIPCard,StordCard,MonthCard,JobCard,TempCard,OnLineMonthCardExtend_Count,
                                OnLineMonthCardExtend_Amount,MonthCardExtend_Count,MonthCardExtend_Amount,OnLineStordCard_Count,
                                OnLineStordCard_Amount,StordCardRecharge_Count,StordCardRecharge_Amount,CashDiscount_Amount,
                                CashDiscount_Count,OnLineDiscount_Amount,OnLineDiscount_Count,HaveUpdate,LastUpdateTime)
                                                                values(@ChangeShiftID, @ParkingID,@BoxID,@AdminID,@StartWorkTime,@EndWorkTime
                                ,@Receivable_Amount,@Real_Amount,@Diff_Amount,@Cash_Amount,@Cash_Count,@Temp_Amount,
                                @Temp_Count,@OnLineTemp_Amount,@OnLineTemp_Count,@StordCard_Amount,@StordCard_Count,
                                @OnLine_Amount,@OnLine_Count,@Discount_Amount,@Discount_Count,@ReleaseType_Normal,
                                @ReleaseType_Charge,@ReleaseType_Free,@ReleaseType_Catch,@VIPExtend_Count,@Entrance_Count,
                                @Exit_Count,@VIPCard,@StordCard,@MonthCard,@JobCard,@TempCard,@OnLineMonthCardExtend_Count,
                                @OnLineMonthCardExtend_Amount,@MonthCardExtend_Count,@MonthCardExtend_Amount,@OnLineStordCard_Count,
                                @OnLineStordCard_Amount,@StordCardRecharge_Count,@StordCardRecharge_Amount,@CashDiscount_Amount,
                                @CashDiscount_Count,@OnLineDiscount_Amount,@OnLineDiscount_Count,@HaveUpdate,@LastUpdateTime)");

                                // The order of additions differs from the update path; the SQL
                                // refers to each value by its @ name.
                                op.ClearParameters();
                                op.AddParameter("ParkingID", model.ParkingID);
                                op.AddParameter("BoxID", model.BoxID);
                                op.AddParameter("ChangeShiftID", model.ChangeShiftID);
                                op.AddParameter("AdminID", model.AdminID);
                                // Same MinValue-to-NULL rule as the update path, so a record saves
                                // the same start and end times whether it is inserted or updated.
                                if (model.StartWorkTime == DateTime.MinValue)
                                {
                                    op.AddParameter("StartWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    op.AddParameter("StartWorkTime", model.StartWorkTime);
                                }
                                if (model.EndWorkTime == DateTime.MinValue)
                                {
                                    op.AddParameter("EndWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    op.AddParameter("EndWorkTime", model.EndWorkTime);
                                }
                                op.AddParameter("Receivable_Amount", model.Receivable_Amount);
                                op.AddParameter("Real_Amount", model.Real_Amount);
                                op.AddParameter("Diff_Amount", model.Diff_Amount);
                                op.AddParameter("Cash_Amount", model.Cash_Amount);
                                op.AddParameter("Cash_Count", model.Cash_Count);
                                op.AddParameter("Temp_Amount", model.Temp_Amount);
                                op.AddParameter("Temp_Count", model.Temp_Count);
                                op.AddParameter("OnLineTemp_Amount", model.OnLineTemp_Amount);
                                op.AddParameter("OnLineTemp_Count", model.OnLineTemp_Count);
                                op.AddParameter("StordCard_Amount", model.StordCard_Amount);
                                op.AddParameter("StordCard_Count", model.StordCard_Count);
                                op.AddParameter("OnLine_Amount", model.OnLine_Amount);
                                op.AddParameter("OnLine_Count", model.OnLine_Count);
                                op.AddParameter("Discount_Amount", model.Discount_Amount);
                                op.AddParameter("Discount_Count", model.Discount_Count);
                                op.AddParameter("ReleaseType_Normal", model.ReleaseType_Normal);
                                op.AddParameter("ReleaseType_Charge", model.ReleaseType_Charge);
                                op.AddParameter("ReleaseType_Free", model.ReleaseType_Free);
                                op.AddParameter("ReleaseType_Catch", model.ReleaseType_Catch);
                                op.AddParameter("VIPExtend_Count", model.VIPExtend_Count);
                                op.AddParameter("Entrance_Count", model.Entrance_Count);
                                op.AddParameter("Exit_Count", model.Exit_Count);
                                op.AddParameter("VIPCard", model.VIPCard);
                                op.AddParameter("StordCard", model.StordCard);
                                op.AddParameter("MonthCard", model.MonthCard);
                                op.AddParameter("JobCard", model.JobCard);
                                op.AddParameter("TempCard", model.TempCard);
                                op.AddParameter("OnLineMonthCardExtend_Count", model.OnLineMonthCardExtend_Count);
                                op.AddParameter("OnLineMonthCardExtend_Amount", model.OnLineMonthCardExtend_Amount);
                                op.AddParameter("MonthCardExtend_Count", model.MonthCardExtend_Count);
                                op.AddParameter("MonthCardExtend_Amount", model.MonthCardExtend_Amount);
                                op.AddParameter("OnLineStordCard_Count", model.OnLineStordCard_Count);
                                op.AddParameter("OnLineStordCard_Amount", model.OnLineStordCard_Amount);
                                op.AddParameter("StordCardRecharge_Count", model.StordCardRecharge_Count);
                                op.AddParameter("StordCardRecharge_Amount", model.StordCardRecharge_Amount);
                                op.AddParameter("CashDiscount_Amount", model.CashDiscount_Amount);
                                op.AddParameter("CashDiscount_Count", model.CashDiscount_Count);
                                op.AddParameter("OnLineDiscount_Amount", model.OnLineDiscount_Amount);
                                op.AddParameter("OnLineDiscount_Count", model.OnLineDiscount_Count);
                                // HaveUpdate is written from the record on both paths rather than
                                // being set by this method.
                                op.AddParameter("HaveUpdate", model.HaveUpdate);
                                op.AddParameter("LastUpdateTime", DateTime.Now);
                                // As on the update path, only a positive affected-row count adds
                                // the record to the results.
                                if (op.ExecuteNonQuery(sql) > 0)
                                    results.Add(new UploadResult() { RecordID = model.ChangeShiftID, ID = model.ID });
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace or which record was
                // being written.
                logger.Fatal("上传下载当班统计信息异常：UploadChangeShift()" + ex.Message + "\r\n");
                // Rethrowing means the result list built so far never reaches the caller. Writes
                // already made for earlier records are not undone by this method.
                throw ex;
            }
            // Reached only when every record was processed without an exception.
            return results;
        }
    }
}
