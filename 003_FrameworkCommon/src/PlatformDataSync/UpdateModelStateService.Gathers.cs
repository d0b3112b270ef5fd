/*
 * Copies batches of parking statistics records into two local tables, Statistics_Gather and
 * Statistics_GatherLongTime, as an insert-or-update keyed on ParkingID plus GatherTime. Each
 * method walks its input list on one DbOperator. For each model it first selects any row with the
 * same ParkingID and GatherTime, then either updates that row through the key the row already
 * holds or inserts a new row under the key the model carries. Only models whose statement reports
 * at least one affected row come back as UploadResult entries, each pairing the model's record key
 * with its ID. Both methods use the class's logger and ConnectionManager, and each opens and
 * disposes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DataAccess;
using Common.Entities.Statistics;
using Common.Core;
using System.Data.Common;
using Common.Entities.BaseData;
namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 更新数据采集表状态
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateGather(List<Statistics_Gather> listmodel)
        {
            //需要更新为已上传的上传记录ID集
            List<UploadResult> listGatherIds = new List<UploadResult>();
            // Any exception is logged and then rethrown, so the caller gets no result list at all;
            // this includes the NullReferenceException that a null list raises in the foreach.
            // This method opens no transaction around the loop, so statements already run for
            // earlier models are not undone here.
            try
            {
                // A single operator serves both the lookup and the write for every model. Its
                // parameters and its open reader must therefore be reset between statements, as
                // the steps below do. It is disposed when the loop ends or throws.
                using (DbOperator dbReader = ConnectionManager.CreateReadConnection())
                {
                    // An empty list skips the loop and returns an empty list. Models are handled
                    // one at a time in list order. A later model with the same ParkingID and
                    // GatherTime as an earlier one finds the row the earlier one inserted on this
                    // same connection, and updates it.
                    foreach (Statistics_Gather model in listmodel)
                    {
                        // The <=> operator is MySQL's null-safe equality, so a NULL GatherTime
                        // parameter matches rows whose GatherTime is NULL, where plain = would
                        // match nothing. The match is on ParkingID and GatherTime, never on
                        // StatisticsGatherID.
                        string strSql1 = "select ID,StatisticsGatherID from Statistics_Gather where ParkingID=@ParkingID and GatherTime<=>@GatherTime ";

                        // Parameters from the previous model's write are still on the operator, so
                        // they are cleared before each lookup.
                        dbReader.ClearParameters();
                        dbReader.AddParameter("ParkingID", model.ParkingID);
                        // DateTime.MinValue is sent as DBNull. For example, a model whose
                        // GatherTime was left at its default looks up, and later writes, rows with
                        // a NULL GatherTime. The update and insert branches repeat the same
                        // mapping, so the stored value equals what the lookup compared.
                        dbReader.AddParameter("GatherTime", model.GatherTime == DateTime.MinValue ? (object)DBNull.Value : model.GatherTime);
                        using (DbDataReader reader = dbReader.ExecuteReader(strSql1))
                        {

                            // Only the first matching row is read. If several rows share the
                            // ParkingID and GatherTime, only that first row's StatisticsGatherID
                            // is used and the others stay unchanged.
                            if (reader.Read())
                            {
                                // The update targets the stored row's own StatisticsGatherID, not
                                // the model's. A model whose key differs from the stored one
                                // therefore still overwrites that row, and the stored key stays as
                                // it was.
                                string recordId = reader["StatisticsGatherID"].ToString();
                                // The reader is closed before the next statement runs on the same
                                // operator, because a connection generally cannot run another
                                // command while a reader on it is still open.
                                reader.Close();
                                // string.Format gets no arguments here, so the SQL text passes
                                // through unchanged and every value is sent as a named parameter.
                                // Every column except StatisticsGatherID is overwritten, including
                                // ParkingID and GatherTime, which receive the same values the
                                // lookup matched on.
                                strSql1 = string.Format(@"update Statistics_Gather set ParkingID=@ParkingID,ParkingName=@ParkingName,GatherTime=@GatherTime,Receivable_Amount=@Receivable_Amount,
                                  Real_Amount=@Real_Amount,Diff_Amount=@Diff_Amount,Cash_Amount=@Cash_Amount,Cash_Count=@Cash_Count,Temp_Amount=@Temp_Amount,Temp_Count=@Temp_Count,OnLineTemp_Amount=@OnLineTemp_Amount,
                                 OnLineTemp_Count=@OnLineTemp_Count,StordCard_Amount=@StordCard_Amount,StordCard_Count=@StordCard_Count,OnLine_Amount=@OnLine_Amount,OnLine_Count=@OnLine_Count,Discount_Amount=@Discount_Amount,
                                  Discount_Count=@Discount_Count,ReleaseType_Normal=@ReleaseType_Normal,ReleaseType_Charge=@ReleaseType_Charge,ReleaseType_Free=@ReleaseType_Free,ReleaseType_Catch=@ReleaseType_Catch,
                                  VIPExtend_Count=@VIPExtend_Count,Entrance_Count=@Entrance_Count,Exit_Count=@Exit_Count,VIPCard=@VIPCard,StordCard=@StordCard,MonthCard=@MonthCard,JobCard=@JobCard,TempCard=@TempCard,
                                 OnLineMonthCardExtend_Count=@OnLineMonthCardExtend_Count,OnLineMonthCardExtend_Amount=@OnLineMonthCardExtend_Amount,MonthCardExtend_Count=@MonthCardExtend_Count,MonthCardExtend_Amount=@MonthCardExtend_Amount,
                               OnLineStordCard_Count=@OnLineStordCard_Count,OnLineStordCard_Amount=@OnLineStordCard_Amount,StordCardRecharge_Count=@StordCardRecharge_Count,StordCardRecharge_Amount=@StordCardRecharge_Amount,CashDiscount_Amount=@CashDiscount_Amount,
                               CashDiscount_Count=@CashDiscount_Count,OnLineDiscount_Amount=@OnLineDiscount_Amount,OnLineDiscount_Count=@OnLineDiscount_Count,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime where StatisticsGatherID=@StatisticsGatherID ");
                                
                                // Clearing removes the lookup's ParkingID and GatherTime, so they
                                // are not added a second time next to the update's own parameters.
                                dbReader.ClearParameters();
                                dbReader.AddParameter("ParkingID", model.ParkingID);
                                dbReader.AddParameter("ParkingName", model.ParkingName);
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbReader.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbReader.AddParameter("GatherTime", model.GatherTime);
                                }
                                dbReader.AddParameter("Receivable_Amount", model.Receivable_Amount);
                                dbReader.AddParameter("Real_Amount", model.Real_Amount);
                                dbReader.AddParameter("Diff_Amount", model.Diff_Amount);
                                dbReader.AddParameter("Cash_Amount", model.Cash_Amount);
                                dbReader.AddParameter("Cash_Count", model.Cash_Count);
                                dbReader.AddParameter("Temp_Amount", model.Temp_Amount);
                                dbReader.AddParameter("Temp_Count", model.Temp_Count);
                                dbReader.AddParameter("OnLineTemp_Amount", model.OnLineTemp_Amount);
                                dbReader.AddParameter("OnLineTemp_Count", model.OnLineTemp_Count);
                                dbReader.AddParameter("StordCard_Amount", model.StordCard_Amount);
                                dbReader.AddParameter("StordCard_Count", model.StordCard_Count);

                                dbReader.AddParameter("OnLine_Amount", model.OnLine_Amount);
                                dbReader.AddParameter("OnLine_Count", model.OnLine_Count);
                                dbReader.AddParameter("Discount_Amount", model.Discount_Amount);
                                dbReader.AddParameter("Discount_Count", model.Discount_Count);
                                dbReader.AddParameter("ReleaseType_Normal", model.ReleaseType_Normal);
                                dbReader.AddParameter("ReleaseType_Charge", model.ReleaseType_Charge);
                                dbReader.AddParameter("ReleaseType_Free", model.ReleaseType_Free);
                                dbReader.AddParameter("ReleaseType_Catch", model.ReleaseType_Catch);
                                dbReader.AddParameter("VIPExtend_Count", model.VIPExtend_Count);
                                dbReader.AddParameter("Entrance_Count", model.Entrance_Count);
                                dbReader.AddParameter("Exit_Count", model.Exit_Count);
                                dbReader.AddParameter("VIPCard", model.VIPCard);
                                dbReader.AddParameter("StordCard", model.StordCard);
                                dbReader.AddParameter("MonthCard", model.MonthCard);
                                dbReader.AddParameter("JobCard", model.JobCard);
                                dbReader.AddParameter("TempCard", model.TempCard);
                                dbReader.AddParameter("OnLineMonthCardExtend_Count", model.OnLineMonthCardExtend_Count);
                                dbReader.AddParameter("OnLineMonthCardExtend_Amount", model.OnLineMonthCardExtend_Amount);
                                dbReader.AddParameter("MonthCardExtend_Count", model.MonthCardExtend_Count);
                                dbReader.AddParameter("MonthCardExtend_Amount", model.MonthCardExtend_Amount);
                                dbReader.AddParameter("OnLineStordCard_Count", model.OnLineStordCard_Count);
                                dbReader.AddParameter("OnLineStordCard_Amount", model.OnLineStordCard_Amount);
                                dbReader.AddParameter("StordCardRecharge_Count", model.StordCardRecharge_Count);
                                dbReader.AddParameter("StordCardRecharge_Amount", model.StordCardRecharge_Amount);
                                dbReader.AddParameter("CashDiscount_Amount", model.CashDiscount_Amount);
                                dbReader.AddParameter("CashDiscount_Count", model.CashDiscount_Count);
                                dbReader.AddParameter("OnLineDiscount_Amount", model.OnLineDiscount_Amount);
                                dbReader.AddParameter("OnLineDiscount_Count", model.OnLineDiscount_Count);
                                // HaveUpdate is stored exactly as the model carries it, so the
                                // table keeps whatever flag the caller passes.
                                dbReader.AddParameter("HaveUpdate", model.HaveUpdate);               
                                // recordId comes from the lookup row and feeds the WHERE clause.
                                // The model's own StatisticsGatherID is not sent in this branch.
                                dbReader.AddParameter("StatisticsGatherID", recordId);
                                // LastUpdateTime is the local clock at write time, not a value
                                // taken from the model, so each write stamps the row anew.
                                dbReader.AddParameter("LastUpdateTime", DateTime.Now);

                                // A model counts as written only when the statement reports at
                                // least one affected row. A model whose update reports zero rows
                                // is left out of the result list and is not reported any other
                                // way.
                                if (dbReader.ExecuteNonQuery(strSql1) > 0)
                                {
                                    // The entry pairs the model's StatisticsGatherID and ID, even
                                    // though the row was located by recordId, so the caller sees
                                    // the key it sent.
                                    listGatherIds.Add(new UploadResult() { RecordID = model.StatisticsGatherID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // As in the update branch, the reader, here empty, must be closed
                                // before the insert runs on this operator.
                                reader.Close();
                                // New rows take their StatisticsGatherID from the model, so the
                                // key in this table matches the one the caller supplied. When a
                                // column is added, the column list and the values list must keep
                                // the same order.
                                strSql1 = string.Format(@"insert into Statistics_Gather(StatisticsGatherID,ParkingID,ParkingName,GatherTime,Receivable_Amount,
                                  Real_Amount,Diff_Amount,Cash_Amount,Cash_Count,Temp_Amount,Temp_Count,OnLineTemp_Amount,
                                 OnLineTemp_Count,StordCard_Amount,StordCard_Count,OnLine_Amount,OnLine_Count,Discount_Amount,
                                  Discount_Count,ReleaseType_Normal,ReleaseType_Charge,ReleaseType_Free,ReleaseType_Catch,
                                  VIPExtend_Count,Entrance_Count,Exit_Count,VIPCard,StordCard,MonthCard,JobCard,TempCard,
                                 OnLineMonthCardExtend_Count,OnLineMonthCardExtend_Amount,MonthCardExtend_Count,MonthCardExtend_Amount,
                               OnLineStordCard_Count,OnLineStordCard_Amount,StordCardRecharge_Count,StordCardRecharge_Amount,CashDiscount_Amount,
                               CashDiscount_Count,OnLineDiscount_Amount,OnLineDiscount_Count,HaveUpdate,LastUpdateTime)
                                                                values(@StatisticsGatherID,@ParkingID,@ParkingName,@GatherTime,@Receivable_Amount,
                                  @Real_Amount,@Diff_Amount,@Cash_Amount,@Cash_Count,@Temp_Amount,@Temp_Count,@OnLineTemp_Amount,
                                 @OnLineTemp_Count,@StordCard_Amount,@StordCard_Count,@OnLine_Amount,@OnLine_Count,@Discount_Amount,
                                  @Discount_Count,@ReleaseType_Normal,@ReleaseType_Charge,@ReleaseType_Free,@ReleaseType_Catch,
                                  @VIPExtend_Count,@Entrance_Count,@Exit_Count,@VIPCard,@StordCard,@MonthCard,@JobCard,@TempCard,
                                 @OnLineMonthCardExtend_Count,@OnLineMonthCardExtend_Amount,@MonthCardExtend_Count,@MonthCardExtend_Amount,
                               @OnLineStordCard_Count,@OnLineStordCard_Amount,@StordCardRecharge_Count,@StordCardRecharge_Amount,@CashDiscount_Amount,
                               @CashDiscount_Count,@OnLineDiscount_Amount,@OnLineDiscount_Count,@HaveUpdate,@LastUpdateTime)");

                                // This parameter set mirrors the update branch, except that the
                                // key is the model's StatisticsGatherID instead of the looked-up
                                // one.
                                dbReader.ClearParameters();
                                dbReader.AddParameter("ParkingID", model.ParkingID);
                                dbReader.AddParameter("ParkingName", model.ParkingName);
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbReader.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbReader.AddParameter("GatherTime", model.GatherTime);
                                }
                                dbReader.AddParameter("Receivable_Amount", model.Receivable_Amount);
                                dbReader.AddParameter("Real_Amount", model.Real_Amount);
                                dbReader.AddParameter("Diff_Amount", model.Diff_Amount);
                                dbReader.AddParameter("Cash_Amount", model.Cash_Amount);
                                dbReader.AddParameter("Cash_Count", model.Cash_Count);
                                dbReader.AddParameter("Temp_Amount", model.Temp_Amount);
                                dbReader.AddParameter("Temp_Count", model.Temp_Count);
                                dbReader.AddParameter("OnLineTemp_Amount", model.OnLineTemp_Amount);
                                dbReader.AddParameter("OnLineTemp_Count", model.OnLineTemp_Count);
                                dbReader.AddParameter("StordCard_Amount", model.StordCard_Amount);
                                dbReader.AddParameter("StordCard_Count", model.StordCard_Count);

                                dbReader.AddParameter("OnLine_Amount", model.OnLine_Amount);
                                dbReader.AddParameter("OnLine_Count", model.OnLine_Count);
                                dbReader.AddParameter("Discount_Amount", model.Discount_Amount);
                                dbReader.AddParameter("Discount_Count", model.Discount_Count);
                                dbReader.AddParameter("ReleaseType_Normal", model.ReleaseType_Normal);
                                dbReader.AddParameter("ReleaseType_Charge", model.ReleaseType_Charge);
                                dbReader.AddParameter("ReleaseType_Free", model.ReleaseType_Free);
                                dbReader.AddParameter("ReleaseType_Catch", model.ReleaseType_Catch);
                                dbReader.AddParameter("VIPExtend_Count", model.VIPExtend_Count);
                                dbReader.AddParameter("Entrance_Count", model.Entrance_Count);
                                dbReader.AddParameter("Exit_Count", model.Exit_Count);
                                dbReader.AddParameter("VIPCard", model.VIPCard);
                                dbReader.AddParameter("StordCard", model.StordCard);
                                dbReader.AddParameter("MonthCard", model.MonthCard);
                                dbReader.AddParameter("JobCard", model.JobCard);
                                dbReader.AddParameter("TempCard", model.TempCard);
                                dbReader.AddParameter("OnLineMonthCardExtend_Count", model.OnLineMonthCardExtend_Count);
                                dbReader.AddParameter("OnLineMonthCardExtend_Amount", model.OnLineMonthCardExtend_Amount);
                                dbReader.AddParameter("MonthCardExtend_Count", model.MonthCardExtend_Count);
                                dbReader.AddParameter("MonthCardExtend_Amount", model.MonthCardExtend_Amount);
                                dbReader.AddParameter("OnLineStordCard_Count", model.OnLineStordCard_Count);
                                dbReader.AddParameter("OnLineStordCard_Amount", model.OnLineStordCard_Amount);
                                dbReader.AddParameter("StordCardRecharge_Count", model.StordCardRecharge_Count);
                                dbReader.AddParameter("StordCardRecharge_Amount", model.StordCardRecharge_Amount);
                                dbReader.AddParameter("CashDiscount_Amount", model.CashDiscount_Amount);
                                dbReader.AddParameter("CashDiscount_Count", model.CashDiscount_Count);
                                dbReader.AddParameter("OnLineDiscount_Amount", model.OnLineDiscount_Amount);
                                dbReader.AddParameter("OnLineDiscount_Count", model.OnLineDiscount_Count);
                                dbReader.AddParameter("HaveUpdate", model.HaveUpdate);                                
                               
                                dbReader.AddParameter("LastUpdateTime", DateTime.Now);
                                dbReader.AddParameter("StatisticsGatherID", model.StatisticsGatherID);
                                // As with the update, only an insert that reports an affected row
                                // adds the model to the result, with the same RecordID and ID
                                // pairing.
                                if (dbReader.ExecuteNonQuery(strSql1) > 0)
                                {
                                    listGatherIds.Add(new UploadResult() { RecordID = model.StatisticsGatherID, ID = model.ID });
                                }                               
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message goes to the log; the exception itself then goes back to the
                // caller.
                logger.Fatal("上传下载实时统计异常：UploadGather()" + ex.Message + "\r\n");
                throw ex;
            }
            // The list holds one entry per model written, in input order. It can be shorter than
            // the input when a write reports no affected rows.
            return listGatherIds;
        }
        /// <summary>
        /// 更新数据采集长时间统计表状态
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateGatherLongTime(List<Statistics_GatherLongTime> listmodel)
        {
            //需要更新为已上传的上传记录ID集
            List<UploadResult> listGatherIds = new List<UploadResult>();
            // Error handling matches UpdateGather: log, rethrow, and any rows already written for
            // earlier models stay in place.
            try
            {
                // One operator handles every lookup and write for this batch, so parameters and
                // readers are reset between statements, as above.
                using (DbOperator dbReader = ConnectionManager.CreateReadConnection())
                {
                    foreach (Statistics_GatherLongTime model in listmodel)
                    {
                        // This is the same null-safe ParkingID and GatherTime lookup as in
                        // UpdateGather, here on Statistics_GatherLongTime, whose key column is
                        // RecordID.
                        string strSql1 = "select ID,RecordID from Statistics_GatherLongTime where ParkingID=@ParkingID and GatherTime<=>@GatherTime ";
                        dbReader.ClearParameters();
                        dbReader.AddParameter("ParkingID", model.ParkingID);
                        // MinValue again becomes DBNull, so a model whose GatherTime was left at
                        // its default matches, and later stores, a NULL GatherTime.
                        dbReader.AddParameter("GatherTime", model.GatherTime == DateTime.MinValue ? (object)DBNull.Value : model.GatherTime);
                        using (DbDataReader reader = dbReader.ExecuteReader(strSql1))
                        {

                            // Only the first match is used; any further rows with the same
                            // ParkingID and GatherTime are left untouched.
                            if (reader.Read())
                            {
                                // The stored row's RecordID picks the row to update. In this
                                // branch the model's RecordID is used only for the result entry.
                                string recordId = reader["RecordID"].ToString();
                                // The reader is closed before the operator runs the update.
                                reader.Close();
                                // Only ParkingID, GatherTime, LTime, Times, HaveUpdate and
                                // LastUpdateTime are written; RecordID keeps its stored value.
                                strSql1 = string.Format(@"update Statistics_GatherLongTime set ParkingID=@ParkingID,GatherTime=@GatherTime,LTime=@LTime,Times=@Times,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime  where RecordID=@RecordID ");
                                // Clearing drops the lookup's two parameters before the update's
                                // seven are added.
                                dbReader.ClearParameters();
                                dbReader.AddParameter("ParkingID", model.ParkingID);
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbReader.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbReader.AddParameter("GatherTime", model.GatherTime);
                                }
                                // LTime and Times pass through from the model unchanged.
                                dbReader.AddParameter("LTime", model.LTime);
                                dbReader.AddParameter("Times", model.Times);
                                dbReader.AddParameter("HaveUpdate", model.HaveUpdate);                              
                                dbReader.AddParameter("LastUpdateTime", DateTime.Now);
                                dbReader.AddParameter("RecordID", recordId);
                                // Zero affected rows means no result entry. The reported RecordID
                                // is the model's, not recordId.
                                if (dbReader.ExecuteNonQuery(strSql1) > 0)
                                {
                                    listGatherIds.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // The empty reader is closed before the insert for the same
                                // reason.
                                reader.Close();
                                // Inserted rows take the model's RecordID as their key, together
                                // with the same six values the update writes.
                                strSql1 = string.Format(@"insert into Statistics_GatherLongTime(RecordID,ParkingID,GatherTime,LTime,Times,HaveUpdate,LastUpdateTime)
                                                                values(@RecordID,@ParkingID,@GatherTime,@LTime,@Times,@HaveUpdate,@LastUpdateTime)");

                                dbReader.ClearParameters();
                                dbReader.AddParameter("ParkingID", model.ParkingID);
                                if (model.GatherTime == DateTime.MinValue)
                                {
                                    dbReader.AddParameter("GatherTime", DBNull.Value);
                                }
                                else
                                {
                                    dbReader.AddParameter("GatherTime", model.GatherTime);
                                }
                                dbReader.AddParameter("LTime", model.LTime);
                                dbReader.AddParameter("Times", model.Times);
                                dbReader.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbReader.AddParameter("LastUpdateTime", DateTime.Now);
                                dbReader.AddParameter("RecordID", model.RecordID);
                                // An entry is added only when the insert reports an affected row.
                                if (dbReader.ExecuteNonQuery(strSql1) > 0)
                                {
                                    listGatherIds.Add(new UploadResult() {RecordID = model.RecordID,ID=model.ID });
                                }                               
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is logged before the exception is rethrown.
                logger.Fatal("上传下载统计时长异常：UploadGatherLongTime()" + ex.Message + "\r\n");
                throw ex;
            }
            // Entries appear in input order, one per model whose statement affected a row.
            return listGatherIds;
        }

    }
}
