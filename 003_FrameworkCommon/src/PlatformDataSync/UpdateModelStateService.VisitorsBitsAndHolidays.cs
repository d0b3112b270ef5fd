/*
 * Writes batches of synced records into local tables, one table per public method, and reports
 * which records were stored. Each method opens one connection through
 * ConnectionManager.CreateReadConnection and reuses that single DbOperator for every record. For
 * each record it looks up the RecordID, runs an update if a row exists and an insert if not,
 * clearing the bound parameters before each statement. Each record whose statement affects at
 * least one row is reported as an UploadResult carrying its RecordID and incoming ID. The methods
 * share only the logger and do not call each other, so they can run in any order. On failure each
 * method logs at Fatal level; UpdateParkVisitor then returns what it has collected so far, while
 * the other six rethrow.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Order;
using Common.Entities.Parking;
using System;
using System.Collections.Generic;
using System.Data.Common;
namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        #region 平台中心数据上传服务
        /// <summary>
        /// 访客车辆上传下载
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkVisitor(List<ParkVisitor> listmodel)
        {
            // Gets one entry per record whose update or insert affected at least one row. A record
            // whose statement affects nothing is silently left out, so the list can be shorter
            // than listmodel.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            // Unlike the other methods here, this catch does not rethrow. If the third of five
            // records throws, the caller receives the two entries already collected and a normal
            // return.
            try
            {
                // The single DbOperator serves the lookup, update and insert for every record in
                // the batch. The using block disposes it when the loop ends or when an exception
                // leaves the block.
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    // An empty list runs no statements and returns an empty result. A null list
                    // throws inside the try, so it is logged and an empty list is returned. If the
                    // same RecordID appears twice, the first occurrence inserts, the second finds
                    // that row and updates it, and both are reported.
                    foreach (var model in listmodel)
                    {
                        // Only whether a row with this RecordID exists matters here. It decides
                        // between the update branch and the insert branch; the selected ID value
                        // is never read.
                        string strSqlSel = "select ID from ParkVisitor where RecordID=@RecordID ";
                        // Clearing is required because the same DbOperator carries the previous
                        // record's update or insert parameters into this iteration. Without it,
                        // those would stay bound alongside the new RecordID.
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            // A true Read means at least one row already has this RecordID. If
                            // several rows share it, the update below rewrites all of them, and
                            // ExecuteNonQuery then returns more than 1.
                            if (reader.Read())
                            {
                                // The reader is closed before the next command runs on the same
                                // DbOperator, since an open reader keeps its connection busy. The
                                // using block would otherwise close it only after the update.
                                reader.Close();
                                // The update overwrites every listed column with the incoming
                                // values. The local ID column is not in the SET list, so the
                                // existing row keeps its own key.
                                strSqlSel = string.Format("update ParkVisitor set VisitorID=@VisitorID,PKID=@PKID,VID=@VID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,AlreadyVisitorCount=@AlreadyVisitorCount where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("VisitorID", model.VisitorID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("VID", model.VID);
                                // The row is stamped with this machine's clock at write time, not
                                // with any time sent on the model. UpdateParkHolidayDate and
                                // UpdateParkCarTypeFeeRuleEX instead copy model.LastUpdateTime.
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("AlreadyVisitorCount", model.AlreadyVisitorCount);
                                // If the row disappears between the lookup and this update, zero
                                // rows are affected. In that case the record is not reported, even
                                // though it was neither updated nor inserted.
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    // ID is the incoming model's ID, echoed back unchanged, not
                                    // the ID column read by the lookup.
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // ID is absent from the column list, so model.ID is never written
                                // to the table and only appears in the returned result.
                                strSqlSel = string.Format(@"insert into ParkVisitor(VisitorID,PKID,VID,LastUpdateTime,HaveUpdate,DataStatus,AlreadyVisitorCount,RecordID)
                                                                values(@VisitorID,@PKID,@VID,@LastUpdateTime,@HaveUpdate,@DataStatus,@AlreadyVisitorCount,@RecordID)");
                                // This clears the RecordID parameter still bound from the lookup.
                                // The full set for the insert is then rebound, RecordID included.
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("VisitorID", model.VisitorID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("VID", model.VID);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("AlreadyVisitorCount", model.AlreadyVisitorCount);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged. Because nothing is rethrown, the caller cannot tell a
                // failed batch from one where records simply affected no rows.
                logger.Fatal("上传下载访客车辆信息异常：UploadParkVisitor()" + ex.Message + "\r\n");
            }
            // Either the full set of stored records or, after an exception, those stored before
            // it.
            return listUploadResult;
        }

        /// <summary>
        /// 车位预定信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkReserveBit(List<ParkReserveBit> listmodel)
        {
            // This method follows the same lookup-then-update-or-insert flow as UpdateParkVisitor,
            // but its catch rethrows, so a failure gives the caller an exception instead of a
            // partial list.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        // RecordID is the only match key. Two incoming records with the same
                        // RecordID end with the second one's values in the table.
                        string strSqlSel = "select ID from ParkReserveBit where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // The statement sets 17 columns and filters on RecordID, so it
                                // needs 18 parameters. These are bound below in two groups whose
                                // order differs from the SQL text.
                                strSqlSel = string.Format("update ParkReserveBit set CarModelID=@CarModelID,OrderNumber=@OrderNumber, EnterTime=@EnterTime,ExitTime=@ExitTime,IORecordId=@IORecordId,AccountID=@AccountID,PKID=@PKID,BitNo=@BitNo,PlateNumber=@PlateNumber,StartTime=@StartTime,EndTime=@EndTime,CreateTime=@CreateTime,Remark=@Remark,Status=@Status,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                dbRead.ClearParameters();

                                // Every placeholder in the statement has a matching AddParameter
                                // call. A column added to this SQL needs a matching call here and
                                // a matching column, placeholder and call in the insert branch.
                                dbRead.AddParameter("AccountID", model.AccountID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("BitNo", model.BitNo);
                                dbRead.AddParameter("PlateNumber", model.PlateNumber);
                                dbRead.AddParameter("StartTime", model.StartTime);
                                dbRead.AddParameter("EndTime", model.EndTime);
                                // CreateTime is taken from the incoming model, so an update
                                // replaces the stored creation time with whatever the sender
                                // holds.
                                dbRead.AddParameter("CreateTime", model.CreateTime);
                                dbRead.AddParameter("Remark", model.Remark);
                                dbRead.AddParameter("Status", model.Status);
                                // LastUpdateTime is the local write time, as in UpdateParkVisitor,
                                // and ignores any value on the model.
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("RecordID", model.RecordID);

                                // This second group binds the entry, exit, IO record, car model
                                // and order number columns. They are set in both branches, so an
                                // update can also clear them if the model carries empty values.
                                dbRead.AddParameter("EnterTime", model.EnterTime);
                                dbRead.AddParameter("ExitTime", model.ExitTime);
                                dbRead.AddParameter("IORecordId", model.IORecordId);
                                dbRead.AddParameter("CarModelID", model.CarModelID);
                                dbRead.AddParameter("OrderNumber", model.OrderNumber);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert lists the same 18 columns as the update's SET list
                                // plus RecordID. This keeps a row written by either branch equal
                                // for the same model.
                                strSqlSel = string.Format(@"insert into ParkReserveBit(AccountID,PKID,BitNo,PlateNumber,StartTime,EndTime,CreateTime,Remark,Status,LastUpdateTime,HaveUpdate,DataStatus,RecordID,EnterTime,ExitTime,IORecordId,CarModelID,OrderNumber)
                                                                values(@AccountID,@PKID,@BitNo,@PlateNumber,@StartTime,@EndTime,@CreateTime,@Remark,@Status,@LastUpdateTime,@HaveUpdate,@DataStatus,@RecordID,@EnterTime,@ExitTime,@IORecordId,@CarModelID,@OrderNumber)");
                                // This removes the lookup's RecordID before the full parameter set
                                // is bound again.
                                dbRead.ClearParameters();

                                dbRead.AddParameter("AccountID", model.AccountID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("BitNo", model.BitNo);
                                dbRead.AddParameter("PlateNumber", model.PlateNumber);
                                dbRead.AddParameter("StartTime", model.StartTime);
                                dbRead.AddParameter("EndTime", model.EndTime);
                                dbRead.AddParameter("CreateTime", model.CreateTime);
                                dbRead.AddParameter("Remark", model.Remark);
                                dbRead.AddParameter("Status", model.Status);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("RecordID", model.RecordID);

                                dbRead.AddParameter("EnterTime", model.EnterTime);
                                dbRead.AddParameter("ExitTime", model.ExitTime);
                                dbRead.AddParameter("IORecordId", model.IORecordId);
                                dbRead.AddParameter("CarModelID", model.CarModelID);
                                dbRead.AddParameter("OrderNumber", model.OrderNumber);
                                // A true result adds the record to the returned list. An insert
                                // that affects no rows without throwing leaves the record
                                // unreported.
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry holds only the message text. The rethrow below means the results
                // collected so far are never returned.
                logger.Fatal("上传下载车位预定信息异常：UploadParkReserveBit()" + ex.Message + "\r\n");
                // The exception leaves the method after the using block has disposed the
                // connection.
                throw ex;
            }
            return listUploadResult;
        }

        /// <summary>
        /// 车位组信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkCarBitGroup(List<ParkCarBitGroup> listmodel)
        {
            // Only name, count and PKID are synced for each record here, plus the common
            // LastUpdateTime, HaveUpdate and DataStatus columns.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        // RecordID is the match key, as in every method in this class.
                        string strSqlSel = "select ID from ParkCarBitGroup where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Six columns are overwritten. LastUpdateTime is again local time,
                                // set through DateTime.Now below.
                                strSqlSel = string.Format("update ParkCarBitGroup set CarBitName=@CarBitName,CarBitNum=@CarBitNum,PKID=@PKID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("CarBitName", model.CarBitName);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("CarBitNum", model.CarBitNum);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert writes RecordID plus the same six columns as the
                                // update. That is seven columns matched by seven placeholders.
                                strSqlSel = string.Format(@"insert into ParkCarBitGroup(RecordID,CarBitName,CarBitNum,PKID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordID,@CarBitName,@CarBitNum,@PKID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("CarBitName", model.CarBitName);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("CarBitNum", model.CarBitNum);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                // The record is reported only when the insert affects a row.
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, the exception propagates, and any results gathered before it are
                // dropped.
                logger.Fatal("上传下载车位组信息异常：UploadParkCarBitGroup()" + ex.Message + "\r\n");
                throw ex;
            }
            return listUploadResult;
        }

        /// <summary>
        /// 中央服务器与受控板连接状态
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkBoxDetection(List<ParkBoxDetection> listmodel)
        {
            // The flow matches the methods above: lookup by RecordID, then update or insert, then
            // report rows that changed.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        string strSqlSel = "select ID from ParkBoxDetection where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // ConnectionState and DisconnectTime are copied from the model as
                                // sent, with no check of one against the other.
                                strSqlSel = string.Format("update ParkBoxDetection set BoxID=@BoxID,PKID=@PKID,ConnectionState=@ConnectionState,DisconnectTime=@DisconnectTime,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("BoxID", model.BoxID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("ConnectionState", model.ConnectionState);
                                // DisconnectTime is bound directly from the model, so whatever
                                // value the model holds, including a default, is written as is.
                                dbRead.AddParameter("DisconnectTime", model.DisconnectTime);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // There are eight columns and eight placeholders, including
                                // RecordID, which the update uses only in its WHERE clause.
                                strSqlSel = string.Format(@"insert into ParkBoxDetection(RecordID,BoxID,PKID,ConnectionState,DisconnectTime,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordID,@BoxID,@PKID,@ConnectionState,@DisconnectTime,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("BoxID", model.BoxID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("ConnectionState", model.ConnectionState);
                                dbRead.AddParameter("DisconnectTime", model.DisconnectTime);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message text is logged and the exception is rethrown to the caller.
                logger.Fatal("上传下载车位组信息异常：UploadParkCarBitGroup()" + ex.Message + "\r\n");
                throw ex;
            }
            return listUploadResult;
        }

        /// <summary>
        /// 刷新网络通知支付订单
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateOnlineNoticeFailOrder(List<OnlineNoticeFailOrder> listmodel)
        {
            // Payment notice records go through the same lookup, update or insert, and report flow
            // as the other methods.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        string strSqlSel = "select ID from OnlineNoticeFailOrder where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Nine columns are overwritten, with RecordID used in the WHERE
                                // clause. Status is taken from the model, so the sender's status
                                // replaces the local one.
                                strSqlSel = string.Format("update OnlineNoticeFailOrder set OrderID=@OrderID,PKID=@PKID,Amount=@Amount,PayWay=@PayWay,PayDetailID=@PayDetailID,Status=@Status,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("OrderID", model.OrderID);
                                dbRead.AddParameter("PKID", model.PKID);
                                // Amount is bound as the model holds it. Unlike MaxFee in
                                // UpdateParkCarTypeFeeRuleEX, it is not cast before binding.
                                dbRead.AddParameter("Amount", model.Amount);
                                dbRead.AddParameter("PayWay", model.PayWay);
                                dbRead.AddParameter("PayDetailID", model.PayDetailID);
                                dbRead.AddParameter("Status", model.Status);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert carries RecordID plus the same nine columns as the
                                // update, making ten columns and ten placeholders.
                                strSqlSel = string.Format(@"insert into OnlineNoticeFailOrder(RecordID,OrderID,PKID,Amount,PayWay,PayDetailID,Status,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordID,@OrderID,@PKID,@Amount,@PayWay,@PayDetailID,@Status,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("OrderID", model.OrderID);
                                dbRead.AddParameter("PKID", model.PKID);
                                dbRead.AddParameter("Amount", model.Amount);
                                dbRead.AddParameter("PayWay", model.PayWay);
                                dbRead.AddParameter("PayDetailID", model.PayDetailID);
                                dbRead.AddParameter("Status", model.Status);
                                dbRead.AddParameter("LastUpdateTime", DateTime.Now);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                if (dbRead.ExecuteNonQuery(strSqlSel) > 0)
                                {
                                    // Only records whose insert affected a row reach the result
                                    // list.
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message text is logged and the exception is rethrown to the caller.
                logger.Fatal("上传下载车位组信息异常：UploadParkCarBitGroup()" + ex.Message + "\r\n");
                throw ex;
            }
            return listUploadResult;
        }

        /// <summary>
        /// 车场节假日配置
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkHolidayDate(List<ParkHolidayDate> listmodel)
        {
            // listmodel.Count is read before the try. A null list therefore throws
            // NullReferenceException straight to the caller without reaching the catch below. An
            // empty list still writes this line, with a count of 0.
            logger.Fatal("下载车场节假日信息：UploadParkHolidayDate.count" + listmodel.Count + "\r\n");
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                // One DbOperator serves the whole batch and is disposed when the using block ends.
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        // The existence check by RecordID decides between the update and insert
                        // branches built below.
                        string strSqlSel = "select ID from ParkHolidayDate where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // The statement is built from three fragments. The second and
                                // third start with a comma or a space because the fragment before
                                // each one ends without one; for example, ...ContainSaturday joins
                                // ,ContainSunday to form a valid SET list.
                                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                                sbSql.Append("update ParkHolidayDate set ParkingID=@ParkingID,HolidayDate=@HolidayDate,ContainSaturday=@ContainSaturday");
                                sbSql.Append(",ContainSunday=@ContainSunday,ExcludeDate=@ExcludeDate,DataStatus=@DataStatus,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime");
                                // The WHERE clause is appended at the end of the last fragment, so
                                // it always follows the full SET list.
                                sbSql.Append(",IsSystemDefault=@IsSystemDefault,IsDefaultConfig=@IsDefaultConfig where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("ParkingID", model.ParkingID);
                                dbRead.AddParameter("HolidayDate", model.HolidayDate);
                                dbRead.AddParameter("ContainSaturday", model.ContainSaturday);
                                dbRead.AddParameter("ContainSunday", model.ContainSunday);
                                dbRead.AddParameter("ExcludeDate", model.ExcludeDate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                // Here LastUpdateTime is copied from the model rather than set to
                                // DateTime.Now. The local row keeps the sender's timestamp, unlike
                                // the first five methods.
                                dbRead.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbRead.AddParameter("IsSystemDefault", model.IsSystemDefault);
                                dbRead.AddParameter("IsDefaultConfig", model.IsDefaultConfig);
                                // ExecuteNonQuery receives the built text. Adding a column means
                                // changing the fragment and adding a parameter.
                                if (dbRead.ExecuteNonQuery(sbSql.ToString()) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                                sbSql.Append("insert into ParkHolidayDate(RecordID,ParkingID,HolidayDate,ContainSaturday,ContainSunday,ExcludeDate,DataStatus,HaveUpdate,LastUpdateTime");
                                // The closing parenthesis of the column list lives in this second
                                // fragment. The values clause below begins with a space so the two
                                // pieces do not run together.
                                sbSql.Append(",IsSystemDefault,IsDefaultConfig)");
                                // There are 11 placeholders, matching the 11 columns, with
                                // RecordID first.
                                sbSql.Append(" values(@RecordID,@ParkingID,@HolidayDate,@ContainSaturday,@ContainSunday,@ExcludeDate,@DataStatus,@HaveUpdate,@LastUpdateTime");
                                sbSql.Append(",@IsSystemDefault,@IsDefaultConfig)");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("ParkingID", model.ParkingID);
                                dbRead.AddParameter("HolidayDate", model.HolidayDate);
                                dbRead.AddParameter("ContainSaturday", model.ContainSaturday);
                                dbRead.AddParameter("ContainSunday", model.ContainSunday);
                                dbRead.AddParameter("ExcludeDate", model.ExcludeDate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbRead.AddParameter("IsSystemDefault", model.IsSystemDefault);
                                dbRead.AddParameter("IsDefaultConfig", model.IsDefaultConfig);
                                // The record is reported only when the insert affects a row.
                                if (dbRead.ExecuteNonQuery(sbSql.ToString()) > 0)
                                {
                                    listUploadResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message text is logged and the exception is rethrown.
                logger.Fatal("上传下载节假日信息异常：UploadParkHolidayDate()" + ex.Message + "\r\n");
                throw ex;
            }
            return listUploadResult;
        }

        /// <summary>
        /// 新收费规则车类信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkCarTypeFeeRuleEX(List<ParkCarTypeFeeRuleEX> listmodel)
        {
            // Fee rule records go through the same lookup, update or insert, and report flow, with
            // SQL built in fragments as in UpdateParkHolidayDate.
            List<UploadResult> listUploadResult = new List<UploadResult>();
            try
            {
                using (DbOperator dbRead = ConnectionManager.CreateReadConnection())
                {
                    foreach (var model in listmodel)
                    {
                        // RecordID is the only match key, so two rules sharing it end with the
                        // later values.
                        string strSqlSel = "select ID from ParkCarTypeFeeRuleEX where RecordID=@RecordID ";
                        dbRead.ClearParameters();
                        dbRead.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = dbRead.ExecuteReader(strSqlSel))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                                // The three fragments set 13 columns and end with the RecordID
                                // filter. Each later fragment starts with a comma to continue the
                                // SET list.
                                sbSql.Append("update ParkCarTypeFeeRuleEX set FeeRuleDes=@FeeRuleDes,CrossRegionalRule=@CrossRegionalRule,CrossUnitDayRule=@CrossUnitDayRule");
                                sbSql.Append(",CrossUnitDayFillTime=@CrossUnitDayFillTime,FreeTime=@FreeTime,MaxFee=@MaxFee,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus");
                                sbSql.Append(",CarModelId=@CarModelId,CarTypeId=@CarTypeId,ParkingID=@ParkingID,CrossUnitDayPattern=@CrossUnitDayPattern where RecordID=@RecordID");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("FeeRuleDes", model.FeeRuleDes);
                                dbRead.AddParameter("CrossRegionalRule", model.CrossRegionalRule);
                                dbRead.AddParameter("CrossUnitDayRule", model.CrossUnitDayRule);
                                dbRead.AddParameter("CrossUnitDayFillTime", model.CrossUnitDayFillTime);
                                dbRead.AddParameter("FreeTime", model.FreeTime);
                                // The cast to int drops any fraction if MaxFee is a decimal or
                                // floating type; 12.9 would be stored as 12. The same cast appears
                                // in the insert branch, so both paths store the same value.
                                dbRead.AddParameter("MaxFee", (int)model.MaxFee);
                                // As in UpdateParkHolidayDate, the sender's LastUpdateTime is kept
                                // instead of the local clock.
                                dbRead.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("CarModelId", model.CarModelId);
                                dbRead.AddParameter("CarTypeId", model.CarTypeId);
                                dbRead.AddParameter("ParkingID", model.ParkingID);
                                dbRead.AddParameter("CrossUnitDayPattern", model.CrossUnitDayPattern);
                                if (dbRead.ExecuteNonQuery(sbSql.ToString()) > 0)
                                {
                                    // The result entry has the same shape as in the other methods:
                                    // incoming RecordID and ID.
                                    listUploadResult.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
                                // The insert lists RecordID plus the 13 columns the update sets,
                                // and the values fragment below supplies 14 placeholders in the
                                // same order.
                                sbSql.Append("insert into ParkCarTypeFeeRuleEX(RecordID,FeeRuleDes,CrossRegionalRule,CrossUnitDayRule,CrossUnitDayFillTime,FreeTime,MaxFee,LastUpdateTime,HaveUpdate,DataStatus,CarModelId,CarTypeId,ParkingID,CrossUnitDayPattern)");
                                sbSql.Append(" values(@RecordID,@FeeRuleDes,@CrossRegionalRule,@CrossUnitDayRule,@CrossUnitDayFillTime,@FreeTime,@MaxFee,@LastUpdateTime,@HaveUpdate,@DataStatus,@CarModelId,@CarTypeId,@ParkingID,@CrossUnitDayPattern)");
                                dbRead.ClearParameters();
                                dbRead.AddParameter("RecordID", model.RecordID);
                                dbRead.AddParameter("FeeRuleDes", model.FeeRuleDes);
                                dbRead.AddParameter("CrossRegionalRule", model.CrossRegionalRule);
                                dbRead.AddParameter("CrossUnitDayRule", model.CrossUnitDayRule);
                                dbRead.AddParameter("CrossUnitDayFillTime", model.CrossUnitDayFillTime);
                                dbRead.AddParameter("FreeTime", model.FreeTime);
                                // The same int cast as the update branch, so MaxFee is truncated
                                // identically on insert.
                                dbRead.AddParameter("MaxFee", (int)model.MaxFee);
                                dbRead.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                dbRead.AddParameter("HaveUpdate", model.HaveUpdate);
                                dbRead.AddParameter("DataStatus", model.DataStatus);
                                dbRead.AddParameter("CarModelId", model.CarModelId);
                                dbRead.AddParameter("CarTypeId", model.CarTypeId);
                                dbRead.AddParameter("ParkingID", model.ParkingID);
                                dbRead.AddParameter("CrossUnitDayPattern", model.CrossUnitDayPattern);
                                if (dbRead.ExecuteNonQuery(sbSql.ToString()) > 0)
                                {
                                    listUploadResult.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message text is logged, then the exception is rethrown and the partial
                // result list is discarded.
                logger.Fatal("上传下载新收费规则车类信息异常：UploadParkCarTypeFeeRuleEX()" + ex.Message + "\r\n");
                throw ex;
            }
            // The list holds one entry per fee rule whose update or insert affected at least one
            // row.
            return listUploadResult;
        }
        #endregion

    }
}
