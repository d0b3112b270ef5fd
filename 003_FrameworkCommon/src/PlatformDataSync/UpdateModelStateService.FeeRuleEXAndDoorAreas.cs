/*
 * Writes incoming batches of parking fee-rule areas, fee-rule time periods and sub-periods,
 * deduction QR codes, departments, door gates and door areas into local tables, one row at a time.
 * Every method follows the same path: open one DbOperator, and for each model look up an existing
 * row by its key column, close that reader, then run either an UPDATE or an INSERT whose
 * parameters are rebuilt from the model. A model is reported back as an UploadResult only when its
 * statement affects at least one row. Any exception is logged under the method's tag and rethrown,
 * so a failed batch returns no list.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Door;
using Common.Entities.Parking;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 上传下载新收费规则区域信息
        /// </summary>
        public List<UploadResult> UpdateParkAreaFeeRuleEX(List<ParkAreaFeeRuleEX> listmodel)
        {
            // Gets one entry per model whose UPDATE or INSERT affected rows; a model whose
            // statement affects zero rows is left out without any error. Example: three models
            // where the first exists, the second is new and the third's update affects 0 rows give
            // a two-entry list holding the first two, in input order.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                // One connection serves the whole batch: every select, update and insert below
                // reuses it, and the using block disposes it when the loop ends or an exception
                // leaves it. An empty listmodel still opens the connection and returns an empty
                // list.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // A null listmodel throws here, and the catch below logs and rethrows it.
                    // Duplicate RecordIDs in one batch are handled in order: the first inserts,
                    // later ones find that row and update it, and each gets its own result entry.
                    foreach (ParkAreaFeeRuleEX model in listmodel)
                    {
                        // Only whether a row exists matters: the selected ID is never read, and
                        // the UploadResult takes its ID from the model instead.
                        string sqlStr = "select ID from ParkAreaFeeRuleEX where RecordID=@RecordID ";
                        // Parameters live on the shared db object and are cleared before every
                        // statement, so the previous statement's values are not carried into this
                        // lookup.
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            // Read() returning true means at least one row has this RecordID; if
                            // several do, the UPDATE changes all of them, the count is still above
                            // zero, and the model still yields one result entry.
                            if (DbDataReader.Read())
                            {
                                // The reader is closed before the next command because it holds
                                // the same connection, and an open data reader generally blocks
                                // further commands on that connection.
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // RecordID is the match key and not one of the SET columns, so an
                                // existing row's key never changes; LastUpdateTime, HaveUpdate and
                                // DataStatus are copied from the incoming model as they are.
                                sb.Append("update ParkAreaFeeRuleEX set CarTypeFeeRuleID=@CarTypeFeeRuleID,PKAreaID=@PKAreaID,CrossTimePeriodFillTime=@CrossTimePeriodFillTime");
                                sb.Append(",FreeTime=@FreeTime,MaxFee=@MaxFee,LastUpdateTime=@LastUpdateTime,CrossPhaseRegionalRule=@CrossPhaseRegionalRule,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus");
                                sb.Append(",AreaTimeReriodDes=@AreaTimeReriodDes,AreaTimeReriodToString=@AreaTimeReriodToString where RecordID=@RecordID");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("CarTypeFeeRuleID", model.CarTypeFeeRuleID);
                                db.AddParameter("PKAreaID", model.PKAreaID);
                                db.AddParameter("CrossTimePeriodFillTime", model.CrossTimePeriodFillTime);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("MaxFee", model.MaxFee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("CrossPhaseRegionalRule", model.CrossPhaseRegionalRule);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("AreaTimeReriodDes", model.AreaTimeReriodDes);
                                db.AddParameter("AreaTimeReriodToString", model.AreaTimeReriodToString);
                                // ExecuteNonQuery returns the affected-row count, and only a
                                // positive count marks the model as written.
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    // RecordID and ID are echoed from the input model, not read
                                    // back from the table.
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // The INSERT writes the same fields as the UPDATE plus RecordID
                                // and names no ID column, so any ID the table assigns is not read
                                // back or reported.
                                sb.Append("insert into ParkAreaFeeRuleEX(RecordID,CarTypeFeeRuleID,PKAreaID,CrossTimePeriodFillTime,FreeTime,MaxFee,LastUpdateTime,CrossPhaseRegionalRule,HaveUpdate,DataStatus");
                                sb.Append(",AreaTimeReriodDes,AreaTimeReriodToString)");
                                sb.Append(" values(@RecordID,@CarTypeFeeRuleID,@PKAreaID,@CrossTimePeriodFillTime,@FreeTime,@MaxFee,@LastUpdateTime,@CrossPhaseRegionalRule,@HaveUpdate,@DataStatus");
                                sb.Append(",@AreaTimeReriodDes,@AreaTimeReriodToString)");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("CarTypeFeeRuleID", model.CarTypeFeeRuleID);
                                db.AddParameter("PKAreaID", model.PKAreaID);
                                db.AddParameter("CrossTimePeriodFillTime", model.CrossTimePeriodFillTime);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("MaxFee", model.MaxFee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("CrossPhaseRegionalRule", model.CrossPhaseRegionalRule);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("AreaTimeReriodDes", model.AreaTimeReriodDes);
                                db.AddParameter("AreaTimeReriodToString", model.AreaTimeReriodToString);
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    // The reported ID is the model's own ID, not an ID produced by
                                    // this insert.
                                    listresult.Add(new UploadResult()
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
                // The logged text holds the tag UploadParkAreaFeeRuleEX() and ex.Message only, so
                // search logs by that tag; the stack trace is not part of the message.
                logger.Fatal("上传下载新收费规则区域信息异常：UploadParkAreaFeeRuleEX()" + ex.Message + "\r\n");
                // Because the exception leaves the method, the caller gets no list for the batch,
                // even though statements for earlier models in the loop have already been
                // executed.
                throw ex;
            }
            // Reached only when every model was processed without an exception.
            return listresult;
        }

        /// <summary>
        /// Writes fee-rule time periods keyed by RecordID, using the same
        /// select-then-update-or-insert flow as UpdateParkAreaFeeRuleEX, and returns one
        /// UploadResult per model whose statement changed a row.
        /// </summary>
        public List<UploadResult> UpdateParkFeeRuleEXTimePeriod(List<ParkFeeRuleEXTimePeriod> listmodel)
        {
            // Holds results in input order; models whose write affects no rows are left out.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                // One connection is shared by every command in the batch and disposed when the
                // block exits, normally or by exception.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkFeeRuleEXTimePeriod model in listmodel)
                    {
                        // Existence check by RecordID only; the ID column it returns is not used.
                        string sqlStr = "select ID from ParkFeeRuleEXTimePeriod where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        // The reader must be closed in both branches before the write runs on the
                        // same db object.
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // The update rewrites every column of the period, including its
                                // parent ParkAreaFeeRuleID, StartTime and EndTime, with the
                                // incoming values; nothing is merged with the stored row.
                                sb.Append("update ParkFeeRuleEXTimePeriod set ParkAreaFeeRuleID=@ParkAreaFeeRuleID,TimePeriodName=@TimePeriodName,AvailableRange=@AvailableRange,StartTime=@StartTime");
                                sb.Append(",EndTime=@EndTime,FreeTime=@FreeTime,MaxFee=@MaxFee,UnitTimePeriod=@UnitTimePeriod,UnitFee=@UnitFee,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate");
                                sb.Append(",DataStatus=@DataStatus where RecordID=@RecordID");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("ParkAreaFeeRuleID", model.ParkAreaFeeRuleID);
                                db.AddParameter("TimePeriodName", model.TimePeriodName);
                                db.AddParameter("AvailableRange", model.AvailableRange);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("MaxFee", model.MaxFee);
                                db.AddParameter("UnitTimePeriod", model.UnitTimePeriod);
                                db.AddParameter("UnitFee", model.UnitFee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                // DataStatus is cast to int here, so this parameter carries an
                                // int.
                                db.AddParameter("DataStatus", (int)model.DataStatus);
                                // Only a positive affected-row count adds the model to the
                                // results.
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // Each column in the INSERT list pairs with the placeholder at the
                                // same position in VALUES, so adding a column means editing both
                                // lists and adding its parameter.
                                sb.Append("insert into ParkFeeRuleEXTimePeriod(RecordID,ParkAreaFeeRuleID,TimePeriodName,AvailableRange,StartTime,EndTime,FreeTime,MaxFee,UnitTimePeriod,UnitFee,LastUpdateTime,HaveUpdate,DataStatus)");
                                sb.Append(" values(@RecordID,@ParkAreaFeeRuleID,@TimePeriodName,@AvailableRange,@StartTime,@EndTime,@FreeTime,@MaxFee,@UnitTimePeriod,@UnitFee,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("ParkAreaFeeRuleID", model.ParkAreaFeeRuleID);
                                db.AddParameter("TimePeriodName", model.TimePeriodName);
                                db.AddParameter("AvailableRange", model.AvailableRange);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("MaxFee", model.MaxFee);
                                db.AddParameter("UnitTimePeriod", model.UnitTimePeriod);
                                db.AddParameter("UnitFee", model.UnitFee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    // The result echoes the model's RecordID and ID, not values
                                    // read from the table.
                                    listresult.Add(new UploadResult()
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
                // The log tag reads UploadParkFeeRuleEXTimePeriod(), so logs for this method are
                // found under that text.
                logger.Fatal("上传下载新收费规则时段信息：UploadParkFeeRuleEXTimePeriod()" + ex.Message + "\r\n");
                // Rethrowing discards the partial result list; statements already executed for
                // earlier models are not undone here.
                throw ex;
            }
            return listresult;
        }

        /// <summary>
        /// Writes fee-rule sub-periods keyed by RecordID with the same select-then-write flow; each
        /// row holds its parent AreaTimePeriodID, a TimePeriod, a Fee and the sync columns
        /// LastUpdateTime, HaveUpdate and DataStatus.
        /// </summary>
        public List<UploadResult> UpdateParkFeeRuleEXSubTimePeriod(List<ParkFeeRuleEXSubTimePeriod> listmodel)
        {
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                // The single connection is reused for every lookup and write in the batch.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkFeeRuleEXSubTimePeriod model in listmodel)
                    {
                        // Only the existence of a row with this RecordID is checked; the selected
                        // ID is not read.
                        string sqlStr = "select ID from ParkFeeRuleEXSubTimePeriod where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                // Closing the reader first frees the connection for the UPDATE
                                // that follows.
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // AreaTimePeriodID is overwritten too, so a sub-period follows
                                // whatever parent the incoming model names.
                                sb.Append("update ParkFeeRuleEXSubTimePeriod set AreaTimePeriodID=@AreaTimePeriodID,TimePeriod=@TimePeriod,Fee=@Fee,LastUpdateTime=@LastUpdateTime");
                                sb.Append(",HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("AreaTimePeriodID", model.AreaTimePeriodID);
                                db.AddParameter("TimePeriod", model.TimePeriod);
                                db.AddParameter("Fee", model.Fee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // A zero count, for example when no row matches at write time,
                                // leaves this model out of the results without raising an error.
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // The INSERT names no ID column; RecordID is the key later batches
                                // will match on.
                                sb.Append("insert into ParkFeeRuleEXSubTimePeriod(RecordID,AreaTimePeriodID,TimePeriod,Fee,LastUpdateTime,HaveUpdate,DataStatus)");
                                sb.Append(" values(@RecordID,@AreaTimePeriodID,@TimePeriod,@Fee,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("AreaTimePeriodID", model.AreaTimePeriodID);
                                db.AddParameter("TimePeriod", model.TimePeriod);
                                db.AddParameter("Fee", model.Fee);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                // DataStatus is cast to int here, so this parameter carries an
                                // int.
                                db.AddParameter("DataStatus", (int)model.DataStatus);
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    listresult.Add(new UploadResult()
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
                // The log tag reads UploadParkFeeRuleEXSubTimePeriod(), which is the text to
                // search for in logs.
                logger.Fatal("上传下载新收费规则子时段信息异常：UploadParkFeeRuleEXSubTimePeriod()" + ex.Message + "\r\n");
                throw ex;
            }
            return listresult;
        }

        /// <summary>
        /// 上传下载ParkDerateQRcode信息
        /// </summary>
        public List<UploadResult> UpdateParkDerateQRcode(List<ParkDerateQRcode> listmodel)
        {
            // Collects entries only for QR code models whose statement affected rows.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkDerateQRcode model in listmodel)
                    {
                        // QR code rows are matched by RecordID; the selected ID is not used.
                        string sqlStr = "select ID from ParkDerateQRcode where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // The usage counters AlreadyUseTimes and CanUseTimes are
                                // overwritten with the incoming values, so the last synced model
                                // wins; nothing here adds to or compares against the counts
                                // already stored.
                                sb.Append("update ParkDerateQRcode set AlreadyUseTimes=@AlreadyUseTimes,CanUseTimes=@CanUseTimes,CreateTime=@CreateTime,DataSource=@DataSource");
                                sb.Append(",DayUpToTime=@DayUpToTime,DerateID=@DerateID,DerateQRcodeType=@DerateQRcodeType,DerateValue=@DerateValue");
                                sb.Append(",EndTime=@EndTime,OperatorId=@OperatorId,PKID=@PKID,Remark=@Remark");
                                sb.Append(",StartTime=@StartTime,LastUpdateTime=@LastUpdateTime");
                                sb.Append(",HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("AlreadyUseTimes", model.AlreadyUseTimes);
                                db.AddParameter("CanUseTimes", model.CanUseTimes);
                                // CreateTime is also replaced from the model on every update
                                // rather than kept from the stored row.
                                db.AddParameter("CreateTime", model.CreateTime);
                                db.AddParameter("DataSource", model.DataSource);
                                db.AddParameter("DayUpToTime", model.DayUpToTime);
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("DerateQRcodeType", model.DerateQRcodeType);
                                db.AddParameter("DerateValue", model.DerateValue);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("OperatorId", model.OperatorId);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // A positive affected-row count is the only condition for
                                // reporting the model back.
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                StringBuilder sb = new StringBuilder();
                                // The column list and the VALUES list are built in matching pieces
                                // across three appends each; keep their order aligned when
                                // editing.
                                sb.Append("insert into ParkDerateQRcode(RecordID,AlreadyUseTimes,CanUseTimes,CreateTime,DataSource,DayUpToTime,DerateID");
                                sb.Append(",DerateQRcodeType,DerateValue,EndTime,OperatorId,PKID,Remark,StartTime");
                                sb.Append(",LastUpdateTime,HaveUpdate,DataStatus)");
                                sb.Append(" values(@RecordID,@AlreadyUseTimes,@CanUseTimes,@CreateTime,@DataSource,@DayUpToTime,@DerateID");
                                sb.Append(",@DerateQRcodeType,@DerateValue,@EndTime,@OperatorId,@PKID,@Remark,@StartTime");
                                sb.Append(",@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("AlreadyUseTimes", model.AlreadyUseTimes);
                                db.AddParameter("CanUseTimes", model.CanUseTimes);
                                db.AddParameter("CreateTime", model.CreateTime);
                                db.AddParameter("DataSource", model.DataSource);
                                db.AddParameter("DayUpToTime", model.DayUpToTime);
                                db.AddParameter("DerateID", model.DerateID);
                                db.AddParameter("DerateQRcodeType", model.DerateQRcodeType);
                                db.AddParameter("DerateValue", model.DerateValue);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("OperatorId", model.OperatorId);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // As in the update branch, success is judged only by the
                                // affected-row count.
                                if (db.ExecuteNonQuery(sb.ToString()) > 0)
                                {
                                    listresult.Add(new UploadResult()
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
                // Logs the tag UpdateParkDerateQRcode() with the exception message, then rethrows
                // so the caller receives no list.
                logger.Fatal("上传下载UpdateParkDerateQRcode信息异常：UpdateParkDerateQRcode()" + ex.Message + "\r\n");
                throw ex;
            }
            return listresult;
        }

        /// <summary>
        /// 上传下载部门信息
        /// </summary>
        public List<UploadResult> UpdateBaseDept(List<BaseDept> listmodel)
        {
            // Results here carry DeptID in their RecordID field.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (BaseDept model in listmodel)
                    {
                        // Departments are matched by DeptID, not by a RecordID column.
                        string sqlStr = "select ID from BaseDept where DeptID=@DeptID ";
                        db.ClearParameters();
                        db.AddParameter("DeptID", model.DeptID);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                DbDataReader.Close();
                                // string.Format is given no arguments, so the text is used as
                                // written; adding literal braces to it would make it throw. The
                                // SET list includes DeptID=@DeptID, which rewrites the key with
                                // its own value.
                                sqlStr = string.Format(@"update BaseDept set Remark=@Remark,CPID=@CPID,DeptID=@DeptID,DeptName=@DeptName,DeptNo=@DeptNo,Fax=@Fax,MasterID=@MasterID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,Phone=@Phone  
                                                where DeptID=@DeptID ");
                                db.ClearParameters();
                                db.AddParameter("CPID", model.CPID);
                                db.AddParameter("DeptID", model.DeptID);
                                db.AddParameter("DeptName", model.DeptName);
                                db.AddParameter("DeptNo", model.DeptNo);
                                db.AddParameter("Fax", model.Fax);
                                db.AddParameter("MasterID", model.MasterID);
                                db.AddParameter("Phone", model.Phone);
                                db.AddParameter("Remark", model.Remark);
                                // LastUpdateTime is stamped with the local clock at write time,
                                // not taken from the model, unlike the fee-rule and QR code
                                // methods above.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // Only a positive affected-row count reports the department back.
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    // RecordID in the result is filled from DeptID because DeptID
                                    // is this table's match key.
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.DeptID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                // The INSERT names no ID column; DeptID is the value later batches
                                // will match on.
                                sqlStr = string.Format(@"insert into BaseDept(CPID,DeptID,DeptName,DeptNo,Fax,MasterID,Phone,Remark,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@CPID,@DeptID,@DeptName,@DeptNo,@Fax,@MasterID,@Phone,@Remark,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("CPID", model.CPID);
                                db.AddParameter("DeptID", model.DeptID);
                                db.AddParameter("DeptName", model.DeptName);
                                db.AddParameter("DeptNo", model.DeptNo);
                                db.AddParameter("Fax", model.Fax);
                                db.AddParameter("MasterID", model.MasterID);
                                db.AddParameter("Phone", model.Phone);
                                db.AddParameter("Remark", model.Remark);
                                // The insert also stamps the local clock rather than the model's
                                // LastUpdateTime.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.DeptID,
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
                // Logs under the tag UpdateBaseDept() and rethrows; departments already written
                // earlier in the loop are not undone here.
                logger.Fatal("上传下载部门信息异常：UpdateBaseDept()" + ex.Message + "\r\n");
                throw ex;
            }
            return listresult;
        }

        /// <summary>
        /// 上传下载DoorGate信息
        /// </summary>
        public List<UploadResult> UpdateDoorGate(List<DoorGate> listmodel)
        {
            // Results carry the model's RecordId in their RecordID field.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (DoorGate model in listmodel)
                    {
                        // The DoorGate key column and parameter are spelled RecordId, and the
                        // parameter name added below must match that placeholder exactly.
                        string sqlStr = "select ID from DoorGate where RecordId=@RecordId ";
                        db.ClearParameters();
                        db.AddParameter("RecordId", model.RecordId);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                DbDataReader.Close();
                                // The SET list leaves RecordId out, so an existing gate's key is
                                // never changed; LastUpdateTime is stamped with the local clock,
                                // not taken from the model.
                                sqlStr = string.Format(@"update DoorGate set AllowVisitor=@AllowVisitor,AreaID=@AreaID,GateName=@GateName,IOState=@IOState,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus  
                                                where RecordId=@RecordId ");
                                db.ClearParameters();
                                db.AddParameter("RecordId", model.RecordId);
                                db.AddParameter("AllowVisitor", model.AllowVisitor);
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("GateName", model.GateName);
                                db.AddParameter("IOState", model.IOState);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // A zero count leaves the gate out of the results without raising
                                // an error.
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordId,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                // RecordId is written explicitly on insert, and no ID column is
                                // named.
                                sqlStr = string.Format(@"insert into DoorGate(RecordId,AllowVisitor,AreaID,GateName,IOState,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordId,@AllowVisitor,@AreaID,@GateName,@IOState,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("RecordId", model.RecordId);
                                db.AddParameter("AllowVisitor", model.AllowVisitor);
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("GateName", model.GateName);
                                db.AddParameter("IOState", model.IOState);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // Only a positive affected-row count reports the new gate back.
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.RecordId,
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
                // Logs under UpdateDoorGate() and rethrows, so the caller gets no list for a
                // failed batch.
                logger.Fatal("上传下载DoorGate信息异常：UpdateDoorGate()" + ex.Message + "\r\n");
                throw ex;
            }
            return listresult;
        }

        /// <summary>
        /// 上传下载DoorArea信息
        /// </summary>
        public List<UploadResult> UpdateDoorArea(List<DoorArea> listmodel)
        {
            // Results carry the model's AreaID in their RecordID field.
            List<UploadResult> listresult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (DoorArea model in listmodel)
                    {
                        // Door areas are matched by AreaID; the selected ID is not read.
                        string sqlStr = "select ID from DoorArea where AreaID=@AreaID ";
                        db.ClearParameters();
                        db.AddParameter("AreaID", model.AreaID);
                        using (DbDataReader DbDataReader = db.ExecuteReader(sqlStr))
                        {
                            if (DbDataReader.Read())
                            {
                                DbDataReader.Close();
                                // AreaID is the match key and not one of the SET columns, so it
                                // stays fixed; LastUpdateTime is stamped with the local clock
                                // rather than taken from the model.
                                sqlStr = string.Format(@"update DoorArea set AreaName=@AreaName,AreaNo=@AreaNo,AreaType=@AreaType,MasterID=@MasterID,Remark=@Remark,VID=@VID,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where AreaID=@AreaID ");
                                db.ClearParameters();
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("AreaName", model.AreaName);
                                db.AddParameter("AreaNo", model.AreaNo);
                                db.AddParameter("AreaType", model.AreaType);
                                db.AddParameter("MasterID", model.MasterID);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("VID", model.VID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // Only a positive affected-row count marks the area as written.
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    // RecordID in the result is filled from AreaID, the key this
                                    // table is matched on.
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.AreaID,
                                        ID = model.ID
                                    });
                                }
                            }
                            else
                            {
                                DbDataReader.Close();
                                // The INSERT writes AreaID explicitly and names no ID column.
                                sqlStr = string.Format(@"insert into DoorArea(AreaID,AreaName,AreaNo,AreaType,MasterID,Remark,VID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@AreaID,@AreaName,@AreaNo,@AreaType,@MasterID,@Remark,@VID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("AreaName", model.AreaName);
                                db.AddParameter("AreaNo", model.AreaNo);
                                db.AddParameter("AreaType", model.AreaType);
                                db.AddParameter("MasterID", model.MasterID);
                                db.AddParameter("Remark", model.Remark);
                                db.AddParameter("VID", model.VID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                if (db.ExecuteNonQuery(sqlStr) > 0)
                                {
                                    listresult.Add(new UploadResult()
                                    {
                                        RecordID = model.AreaID,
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
                // Logs under UpdateDoorArea() with the exception message only, then rethrows.
                logger.Fatal("上传下载DoorArea信息异常：UpdateDoorArea()" + ex.Message + "\r\n");
                throw ex;
            }
            // Reached only when the whole batch ran without an exception; entries follow input
            // order.
            return listresult;
        }

    }
}
