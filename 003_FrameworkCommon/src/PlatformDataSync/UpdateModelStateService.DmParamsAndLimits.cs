/*
 * Upserts three kinds of device records (DmDevParam, DmPeriod and DmTempLmt3) into tables of the
 * same names, keyed on RecordID. Each public method opens one connection and loops over the
 * incoming models. For each model it runs a select on RecordID, closes that reader, then runs
 * either an update of every column or an insert, all on the same DbOperator. Each write that
 * affects a row adds an UploadResult with the model's RecordID and ID. The methods share nothing
 * but the logger, and any exception is logged at Fatal level and rethrown, so the caller gets no
 * partial result list.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Common.Entities;
using Common.DataAccess;
using Common.Core;
using Common.Entities.BaseData;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {   

        /// <summary>
        /// Writes each DmDevParam to the DmDevParam table and returns one UploadResult per model
        /// whose update or insert reported at least one affected row. An empty list opens and
        /// closes the connection and returns an empty list. A null list throws inside the try, so
        /// it is logged and rethrown like any other failure.
        /// </summary>
        public List<UploadResult> UpdateDmDevParam(List<DmDevParam> listmodel)
        {   
            // Collects results across the whole batch. Because the catch rethrows, this list is
            // only seen by the caller when every model was processed without an exception.
            List<UploadResult> res = new List<UploadResult>();
            // The try wraps the connection and the loop, so a failure on any model stops the rest
            // of the batch. Writes already made for earlier models are not undone by this code.
            try
            {
                // One DbOperator serves the select, update and insert for every model, and the
                // using block disposes it once after the whole list has been handled.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Models are handled strictly in list order. If two models share a RecordID,
                    // the first may insert, and the second then finds that row and updates it, so
                    // both appear in the results.
                    foreach (DmDevParam model in listmodel)
                    {
                        
                        // Only row existence matters here. The selected ID is never read, and the
                        // result later takes ID from the model instead.
                        string sql = "select ID from DmDevParam where RecordID=@RecordID ";
                        // Parameters must be cleared before each statement because the same
                        // DbOperator is reused, and without this step values from the previous
                        // model's update or insert would still be attached.
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        // The reader is opened only to test whether a row with this RecordID
                        // exists. That test decides between the update branch and the insert
                        // branch.
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(sql))
                        {
                            // Read returning true means at least one row carries this RecordID. If
                            // several rows match, the update below rewrites all of them and the
                            // affected count is greater than one.
                            if (dr.Read())
                            {
                                // The reader is closed before the next command runs on the same
                                // connection, which frees the connection for the write. The
                                // enclosing using then disposes a reader that is already closed.
                                dr.Close();
                                // Sets every column from the model, including RecordID to its own
                                // value, and stamps LastUpdateTime. No format arguments are
                                // passed, so the string stays the literal SQL text.
                                sql = string.Format(@"update DmDevParam set AdminID1=@AdminID1,AdminID2=@AdminID2,AdminType1=@AdminType1,AdminType2=@AdminType2,AlarmDelay=@AlarmDelay,ChildID=@ChildID,
CtrlParam1=@CtrlParam1,CtrlParam2=@CtrlParam2,CtrlParam3=@CtrlParam3,CtrlParam4=@CtrlParam4,DeviceID=@DeviceID,DoorSwitch=@DoorSwitch,DoubleRelay=@DoubleRelay,FingerMode=@FingerMode,IrSureDelay=@IrSureDelay,
LeaveDelay=@LeaveDelay,OpenDelay=@OpenDelay,PwdTime1=@PwdTime1,PwdTime2=@PwdTime2,ReaderIo=@ReaderIo,RecordID=@RecordID,RelayDelay=@RelayDelay,RepeatDelay=@RepeatDelay,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");

                                // Drops the RecordID parameter left over from the select, then
                                // adds the full set of values needed by the update statement.
                                db.ClearParameters();
                                db.AddParameter("AdminID1", model.AdminID1);
                                db.AddParameter("AdminID2", model.AdminID2);
                                db.AddParameter("AdminType1", model.AdminType1);
                                db.AddParameter("AdminType2", model.AdminType2);
                                db.AddParameter("AlarmDelay", model.AlarmDelay);
                                db.AddParameter("ChildID", model.ChildID);
                                db.AddParameter("CtrlParam1", model.CtrlParam1);
                                db.AddParameter("CtrlParam2", model.CtrlParam2);
                                db.AddParameter("CtrlParam3", model.CtrlParam3);
                                db.AddParameter("CtrlParam4", model.CtrlParam4);
                                db.AddParameter("DeviceID", model.DeviceID);
                                db.AddParameter("DoorSwitch", model.DoorSwitch);
                                db.AddParameter("DoubleRelay", model.DoubleRelay);
                                db.AddParameter("FingerMode", model.FingerMode);
                                db.AddParameter("IrSureDelay", model.IrSureDelay);
                                db.AddParameter("LeaveDelay", model.LeaveDelay);
                                db.AddParameter("OpenDelay", model.OpenDelay);
                                db.AddParameter("PwdTime1", model.PwdTime1);
                                db.AddParameter("PwdTime2", model.PwdTime2);
                                db.AddParameter("ReaderIo", model.ReaderIo);
                                // RecordID is needed both in the SET list and to find the row.
                                // Supplying it once serves both placeholders.
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("RelayDelay", model.RelayDelay);
                                db.AddParameter("RepeatDelay", model.RepeatDelay);
                                // LastUpdateTime is the local clock at the moment this statement's
                                // parameters are built, not a value from the model. Each record in
                                // a batch therefore gets its own slightly different timestamp.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                // HaveUpdate and DataStatus are copied as given, with no change
                                // made here, so the caller decides the sync flags stored with the
                                // row.
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                    // A result is recorded only when the update changed at least
                                    // one row. A zero count, for example if the row was deleted
                                    // after the select, leaves this model out of the results
                                    // without raising any error.
                                    if (db.ExecuteNonQuery(sql) > 0)
                                    {
                                        // The reported ID is the model's own ID, not the database
                                        // ID read by the select.
                                        res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                    }
                                

                            }
                            else
                            {
                                // The reader is closed here too, before the insert runs on the
                                // same connection.
                                dr.Close();
                                // Inserts the same 26 columns that the update sets. There is no ID
                                // column in the list, so the row's ID is left to the database.
                                sql = string.Format(@"insert into DmDevParam(AdminID1,AdminID2,AdminType1,AdminType2,AlarmDelay,ChildID,CtrlParam1,CtrlParam2,CtrlParam3,CtrlParam4,DeviceID,DoorSwitch,DoubleRelay,FingerMode,IrSureDelay,LeaveDelay,OpenDelay,PwdTime1,PwdTime2,ReaderIo,RecordID,RelayDelay,RepeatDelay,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@AdminID1,@AdminID2,@AdminType1,@AdminType2,@AlarmDelay,@ChildID,@CtrlParam1,@CtrlParam2,@CtrlParam3,@CtrlParam4,@DeviceID,@DoorSwitch,@DoubleRelay,@FingerMode,@IrSureDelay,@LeaveDelay,@OpenDelay,@PwdTime1,@PwdTime2,@ReaderIo,@RecordID,@RelayDelay,@RepeatDelay,@LastUpdateTime,@HaveUpdate,@DataStatus)");

                                // Same parameter set as the update branch. Any column added to the
                                // table needs a matching change in the update SQL, the insert SQL
                                // and both parameter blocks.
                                db.ClearParameters();
                                db.AddParameter("AdminID1", model.AdminID1);
                                db.AddParameter("AdminID2", model.AdminID2);
                                db.AddParameter("AdminType1", model.AdminType1);
                                db.AddParameter("AdminType2", model.AdminType2);
                                db.AddParameter("AlarmDelay", model.AlarmDelay);
                                db.AddParameter("ChildID", model.ChildID);
                                db.AddParameter("CtrlParam1", model.CtrlParam1);
                                db.AddParameter("CtrlParam2", model.CtrlParam2);
                                db.AddParameter("CtrlParam3", model.CtrlParam3);
                                db.AddParameter("CtrlParam4", model.CtrlParam4);
                                db.AddParameter("DeviceID", model.DeviceID);
                                db.AddParameter("DoorSwitch", model.DoorSwitch);
                                db.AddParameter("DoubleRelay", model.DoubleRelay);
                                db.AddParameter("FingerMode", model.FingerMode);
                                db.AddParameter("IrSureDelay", model.IrSureDelay);
                                db.AddParameter("LeaveDelay", model.LeaveDelay);
                                db.AddParameter("OpenDelay", model.OpenDelay);
                                db.AddParameter("PwdTime1", model.PwdTime1);
                                db.AddParameter("PwdTime2", model.PwdTime2);
                                db.AddParameter("ReaderIo", model.ReaderIo);
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("RelayDelay", model.RelayDelay);
                                db.AddParameter("RepeatDelay", model.RepeatDelay);
                                // The insert is stamped with the current local time, just as the
                                // update is.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);

                                // An insert that reports no affected rows adds nothing to the
                                // results.
                                if (db.ExecuteNonQuery(sql) > 0)
                                {
                                    // For both new and updated rows the result echoes the input
                                    // identifiers, so a caller cannot tell from it which branch
                                    // ran.
                                    res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the method name and the exception message only, without the stack trace, at
                // Fatal level.
                this.logger.Fatal("上传下载信息异常：UpdateDmDevParam()" + ex.Message + "\r\n");
                // Rethrowing means the caller sees the failure and receives nothing from this
                // call, even for models that were already written.
                throw ex;
            }
            
            // Reached only when every model went through without an exception. Models whose write
            // affected no rows are simply missing from the list.
            return res;
        }
        /// <summary>
        /// Upserts DmPeriod records by RecordID, following the same select-then-update-or-insert
        /// loop as UpdateDmDevParam. It writes a device ID, period ID and name, and six StartTime
        /// and EndTime pairs per record.
        /// </summary>
        public List<UploadResult> UpdateDmPeriod(List<DmPeriod> listmodel)
        {
            // Holds one entry per model whose write affected at least one row. The list is lost to
            // the caller if any model throws.
            List<UploadResult> res = new List<UploadResult>();
            try
            {
                // A single connection serves the whole batch of periods, so statements for
                // different models run one after another on it.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Duplicates in the input are not merged. Each model triggers its own select
                    // and write, in list order.
                    foreach (DmPeriod model in listmodel)
                    {

                        // This query only tests whether the RecordID is present, and the ID column
                        // it selects is never read.
                        string sql = "select ID from DmPeriod where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        // The reader must be opened and checked before any write, because its
                        // answer picks between update and insert.
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(sql))
                        {
                            if (dr.Read())
                            {
                                // The reader is closed before the update runs on the same
                                // connection.
                                dr.Close();
                                // Rewrites all six start and end time slots, so a slot left empty
                                // in the model overwrites whatever the table held for it.
                                sql = string.Format(@"update DmPeriod set DeviceID=@DeviceID,EndTime1=@EndTime1,EndTime2=@EndTime2,EndTime3=@EndTime3,EndTime4=@EndTime4,EndTime5=@EndTime5,
EndTime6=@EndTime6,PeriodID=@PeriodID,PeriodName=@PeriodName,StartTime1=@StartTime1,StartTime2=@StartTime2,StartTime3=@StartTime3,StartTime4=@StartTime4,StartTime5=@StartTime5,
StartTime6=@StartTime6,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");

                                // Clearing removes the lone RecordID parameter from the select
                                // before the update's parameters are added.
                                db.ClearParameters();
                                db.AddParameter("DeviceID", model.DeviceID);
                                db.AddParameter("EndTime1", model.EndTime1);
                                db.AddParameter("EndTime2", model.EndTime2);
                                db.AddParameter("EndTime3", model.EndTime3);
                                db.AddParameter("EndTime4", model.EndTime4);
                                db.AddParameter("EndTime5", model.EndTime5);
                                db.AddParameter("EndTime6", model.EndTime6);
                                db.AddParameter("PeriodID", model.PeriodID);
                                // PeriodName is a column that can be changed on update. The row is
                                // matched only by RecordID, never by PeriodID or name.
                                db.AddParameter("PeriodName", model.PeriodName);
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("StartTime1", model.StartTime1);
                                db.AddParameter("StartTime2", model.StartTime2);
                                db.AddParameter("StartTime3", model.StartTime3);
                                db.AddParameter("StartTime4", model.StartTime4);
                                db.AddParameter("StartTime5", model.StartTime5);
                                db.AddParameter("StartTime6", model.StartTime6);
                                // The update time comes from the local clock, so the stored value
                                // reflects when the sync ran, not any time carried by the model.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                    // Only a positive affected-row count produces a result entry
                                    // for this period.
                                    if (db.ExecuteNonQuery(sql) > 0)
                                    {
                                        res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                    }
                                

                            }
                            else
                            {
                                // The reader is closed first so the insert can run on the shared
                                // connection.
                                dr.Close();
                                // Inserts the same 19 columns the update sets. ID is not among
                                // them, so it is assigned outside this code.
                                sql = string.Format(@"insert into DmPeriod(DeviceID,EndTime1,EndTime2,EndTime3,EndTime4,EndTime5,EndTime6,PeriodID,PeriodName,RecordID,StartTime1,StartTime2,StartTime3,StartTime4,StartTime5,StartTime6,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@DeviceID,@EndTime1,@EndTime2,@EndTime3,@EndTime4,@EndTime5,@EndTime6,@PeriodID,@PeriodName,@RecordID,@StartTime1,@StartTime2,@StartTime3,@StartTime4,@StartTime5,@StartTime6,@LastUpdateTime,@HaveUpdate,@DataStatus)");

                                // The parameter list mirrors the update branch. The two branches
                                // must be kept in step when a column changes.
                                db.ClearParameters();
                                db.AddParameter("DeviceID", model.DeviceID);
                                db.AddParameter("EndTime1", model.EndTime1);
                                db.AddParameter("EndTime2", model.EndTime2);
                                db.AddParameter("EndTime3", model.EndTime3);
                                db.AddParameter("EndTime4", model.EndTime4);
                                db.AddParameter("EndTime5", model.EndTime5);
                                db.AddParameter("EndTime6", model.EndTime6);
                                db.AddParameter("PeriodID", model.PeriodID);
                                db.AddParameter("PeriodName", model.PeriodName);
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("StartTime1", model.StartTime1);
                                db.AddParameter("StartTime2", model.StartTime2);
                                db.AddParameter("StartTime3", model.StartTime3);
                                db.AddParameter("StartTime4", model.StartTime4);
                                db.AddParameter("StartTime5", model.StartTime5);
                                db.AddParameter("StartTime6", model.StartTime6);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                // DataStatus and HaveUpdate are stored exactly as the model
                                // supplies them.
                                db.AddParameter("DataStatus", model.DataStatus);
                                // A zero count from the insert leaves this period out of the
                                // returned results.
                                if (db.ExecuteNonQuery(sql) > 0)
                                {
                                    res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log text names UpdateDmPeriod, so a failure can be traced to this table from
                // the log alone.
                this.logger.Fatal("上传下载信息异常：UpdateDmPeriod()" + ex.Message + "\r\n");
                throw ex;
            }
            // Returns results in input order for the periods whose writes succeeded.
            return res;
        }
        /// <summary>
        /// Upserts DmTempLmt3 records by RecordID, using the same loop and branch logic as the
        /// other two methods. It writes forty LmtIndex columns plus RecDate, RecDay and RecMonth
        /// per record.
        /// </summary>
        public List<UploadResult> UpdateDmTempLmt3(List<DmTempLmt3> listmodel)
        {
            List<UploadResult> res = new List<UploadResult>();
            try
            {
                // The using block releases the shared connection after the last record, or as the
                // exception passes out.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (DmTempLmt3 model in listmodel)
                    {

                        // The check is on RecordID alone, so ChildID, DeviceID and the date fields
                        // play no part in matching a row.
                        string sql = "select ID from DmTempLmt3 where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", model.RecordID);
                        using (System.Data.Common.DbDataReader dr = db.ExecuteReader(sql))
                        {
                            if (dr.Read())
                            {
                                // The reader is closed before the update reuses the connection.
                                dr.Close();
                                // Updates all forty LmtIndex columns at once. Supplying only some
                                // values is not possible, so unset model properties overwrite the
                                // stored ones.
                                sql = string.Format(@"update DmTempLmt3 set ChildID=@ChildID,DeviceID=@DeviceID,LmtIndex1=@LmtIndex1,LmtIndex2=@LmtIndex2,LmtIndex3=@LmtIndex3,LmtIndex4=@LmtIndex4,
LmtIndex5=@LmtIndex5,LmtIndex6=@LmtIndex6,LmtIndex7=@LmtIndex7,LmtIndex8=@LmtIndex8,LmtIndex9=@LmtIndex9,LmtIndex10=@LmtIndex10,LmtIndex11=@LmtIndex11,LmtIndex12=@LmtIndex12,LmtIndex13=@LmtIndex13,LmtIndex14=@LmtIndex14,LmtIndex15=@LmtIndex15,LmtIndex16=@LmtIndex16,
LmtIndex17=@LmtIndex17,LmtIndex18=@LmtIndex18,LmtIndex19=@LmtIndex19,LmtIndex20=@LmtIndex20,LmtIndex21=@LmtIndex21,LmtIndex22=@LmtIndex22,LmtIndex23=@LmtIndex23,LmtIndex24=@LmtIndex24,LmtIndex25=@LmtIndex25,LmtIndex26=@LmtIndex26,LmtIndex27=@LmtIndex27,LmtIndex28=@LmtIndex28,LmtIndex29=@LmtIndex29,
LmtIndex30=@LmtIndex30,LmtIndex31=@LmtIndex31,LmtIndex32=@LmtIndex32,LmtIndex33=@LmtIndex33,LmtIndex34=@LmtIndex34,LmtIndex35=@LmtIndex35,LmtIndex36=@LmtIndex36,LmtIndex37=@LmtIndex37,LmtIndex38=@LmtIndex38,LmtIndex39=@LmtIndex39,LmtIndex40=@LmtIndex40,
RecDate=@RecDate,RecDay=@RecDay,RecMonth=@RecMonth,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");

                                // Clearing here keeps the select's RecordID parameter from being
                                // added a second time alongside the full update set.
                                db.ClearParameters();
                                db.AddParameter("ChildID", model.ChildID);
                                db.AddParameter("DeviceID", model.DeviceID);
                                // The forty LmtIndex parameters map one to one onto LmtIndex1
                                // through LmtIndex40 in both the update and insert text. A missing
                                // or misspelt one leaves its placeholder without a value.
                                db.AddParameter("LmtIndex1", model.LmtIndex1);
                                db.AddParameter("LmtIndex2", model.LmtIndex2);
                                db.AddParameter("LmtIndex3", model.LmtIndex3);
                                db.AddParameter("LmtIndex4", model.LmtIndex4);
                                db.AddParameter("LmtIndex5", model.LmtIndex5);
                                db.AddParameter("LmtIndex6", model.LmtIndex6);
                                db.AddParameter("LmtIndex7", model.LmtIndex7);
                                db.AddParameter("LmtIndex8", model.LmtIndex8);
                                db.AddParameter("LmtIndex9", model.LmtIndex9);
                                db.AddParameter("LmtIndex10", model.LmtIndex10);
                                db.AddParameter("LmtIndex11", model.LmtIndex11);
                                db.AddParameter("LmtIndex12", model.LmtIndex12);
                                db.AddParameter("LmtIndex13", model.LmtIndex13);
                                db.AddParameter("LmtIndex14", model.LmtIndex14);
                                db.AddParameter("LmtIndex15", model.LmtIndex15);
                                db.AddParameter("LmtIndex16", model.LmtIndex16);
                                db.AddParameter("LmtIndex17", model.LmtIndex17);
                                db.AddParameter("LmtIndex18", model.LmtIndex18);
                                db.AddParameter("LmtIndex19", model.LmtIndex19);
                                db.AddParameter("LmtIndex20", model.LmtIndex20);
                                db.AddParameter("LmtIndex21", model.LmtIndex21);
                                db.AddParameter("LmtIndex22", model.LmtIndex22);
                                db.AddParameter("LmtIndex23", model.LmtIndex23);
                                db.AddParameter("LmtIndex24", model.LmtIndex24);
                                db.AddParameter("LmtIndex25", model.LmtIndex25);
                                db.AddParameter("LmtIndex26", model.LmtIndex26);
                                db.AddParameter("LmtIndex27", model.LmtIndex27);
                                db.AddParameter("LmtIndex28", model.LmtIndex28);
                                db.AddParameter("LmtIndex29", model.LmtIndex29);
                                db.AddParameter("LmtIndex30", model.LmtIndex30);
                                db.AddParameter("LmtIndex31", model.LmtIndex31);
                                db.AddParameter("LmtIndex32", model.LmtIndex32);
                                db.AddParameter("LmtIndex33", model.LmtIndex33);
                                db.AddParameter("LmtIndex34", model.LmtIndex34);
                                db.AddParameter("LmtIndex35", model.LmtIndex35);
                                db.AddParameter("LmtIndex36", model.LmtIndex36);
                                db.AddParameter("LmtIndex37", model.LmtIndex37);
                                db.AddParameter("LmtIndex38", model.LmtIndex38);
                                db.AddParameter("LmtIndex39", model.LmtIndex39);
                                db.AddParameter("LmtIndex40", model.LmtIndex40);
                                // RecDate, RecDay and RecMonth are stored as supplied, with no
                                // check here that they agree with each other.
                                db.AddParameter("RecDate", model.RecDate);
                                db.AddParameter("RecDay", model.RecDay);
                                db.AddParameter("RecMonth", model.RecMonth);
                                db.AddParameter("RecordID", model.RecordID);
                                // LastUpdateTime is the local time of this write, as in the other
                                // two tables.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate",model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                
                                // A result is added only when the update touched at least one row.
                                if (db.ExecuteNonQuery(sql) > 0)
                                {
                                    res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }


                            }
                            else
                            {
                                // The reader is closed before the insert uses the same connection.
                                dr.Close();
                                // The insert column list has 49 entries, matching the update's SET
                                // list. ID is left for the database to fill.
                                sql = string.Format(@"insert into DmTempLmt3(ChildID,DeviceID,LmtIndex1,LmtIndex2,LmtIndex3,LmtIndex4,LmtIndex5,LmtIndex6,LmtIndex7,LmtIndex8,LmtIndex9,LmtIndex10,LmtIndex11,LmtIndex12,LmtIndex13,LmtIndex14,LmtIndex15,LmtIndex16,LmtIndex17,LmtIndex18,LmtIndex19,
LmtIndex20,LmtIndex21,LmtIndex22,LmtIndex23,LmtIndex24,LmtIndex25,LmtIndex26,LmtIndex27,LmtIndex28,LmtIndex29,LmtIndex30,LmtIndex31,LmtIndex32,LmtIndex33,LmtIndex34,LmtIndex35,LmtIndex36,LmtIndex37,LmtIndex38,LmtIndex39,LmtIndex40,RecDate,RecDay,RecMonth,RecordID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@ChildID,@DeviceID,@LmtIndex1,@LmtIndex2,@LmtIndex3,@LmtIndex4,@LmtIndex5,@LmtIndex6,@LmtIndex7,@LmtIndex8,@LmtIndex9,@LmtIndex10,@LmtIndex11,@LmtIndex12,@LmtIndex13,@LmtIndex14,@LmtIndex15,@LmtIndex16,@LmtIndex17,@LmtIndex18,@LmtIndex19,
@LmtIndex20,@LmtIndex21,@LmtIndex22,@LmtIndex23,@LmtIndex24,@LmtIndex25,@LmtIndex26,@LmtIndex27,@LmtIndex28,@LmtIndex29,@LmtIndex30,@LmtIndex31,@LmtIndex32,@LmtIndex33,@LmtIndex34,@LmtIndex35,@LmtIndex36,@LmtIndex37,@LmtIndex38,@LmtIndex39,@LmtIndex40,@RecDate,@RecDay,@RecMonth,@RecordID,@LastUpdateTime,@HaveUpdate,@DataStatus)");

                                // Both branches build identical parameter sets, so a change to one
                                // must be made to the other.
                                db.ClearParameters();
                                db.AddParameter("ChildID", model.ChildID);
                                db.AddParameter("DeviceID", model.DeviceID);
                                db.AddParameter("LmtIndex1", model.LmtIndex1);
                                db.AddParameter("LmtIndex2", model.LmtIndex2);
                                db.AddParameter("LmtIndex3", model.LmtIndex3);
                                db.AddParameter("LmtIndex4", model.LmtIndex4);
                                db.AddParameter("LmtIndex5", model.LmtIndex5);
                                db.AddParameter("LmtIndex6", model.LmtIndex6);
                                db.AddParameter("LmtIndex7", model.LmtIndex7);
                                db.AddParameter("LmtIndex8", model.LmtIndex8);
                                db.AddParameter("LmtIndex9", model.LmtIndex9);
                                db.AddParameter("LmtIndex10", model.LmtIndex10);
                                db.AddParameter("LmtIndex11", model.LmtIndex11);
                                db.AddParameter("LmtIndex12", model.LmtIndex12);
                                db.AddParameter("LmtIndex13", model.LmtIndex13);
                                db.AddParameter("LmtIndex14", model.LmtIndex14);
                                db.AddParameter("LmtIndex15", model.LmtIndex15);
                                db.AddParameter("LmtIndex16", model.LmtIndex16);
                                db.AddParameter("LmtIndex17", model.LmtIndex17);
                                db.AddParameter("LmtIndex18", model.LmtIndex18);
                                db.AddParameter("LmtIndex19", model.LmtIndex19);
                                db.AddParameter("LmtIndex20", model.LmtIndex20);
                                db.AddParameter("LmtIndex21", model.LmtIndex21);
                                db.AddParameter("LmtIndex22", model.LmtIndex22);
                                db.AddParameter("LmtIndex23", model.LmtIndex23);
                                db.AddParameter("LmtIndex24", model.LmtIndex24);
                                db.AddParameter("LmtIndex25", model.LmtIndex25);
                                db.AddParameter("LmtIndex26", model.LmtIndex26);
                                db.AddParameter("LmtIndex27", model.LmtIndex27);
                                db.AddParameter("LmtIndex28", model.LmtIndex28);
                                db.AddParameter("LmtIndex29", model.LmtIndex29);
                                db.AddParameter("LmtIndex30", model.LmtIndex30);
                                db.AddParameter("LmtIndex31", model.LmtIndex31);
                                db.AddParameter("LmtIndex32", model.LmtIndex32);
                                db.AddParameter("LmtIndex33", model.LmtIndex33);
                                db.AddParameter("LmtIndex34", model.LmtIndex34);
                                db.AddParameter("LmtIndex35", model.LmtIndex35);
                                db.AddParameter("LmtIndex36", model.LmtIndex36);
                                db.AddParameter("LmtIndex37", model.LmtIndex37);
                                db.AddParameter("LmtIndex38", model.LmtIndex38);
                                db.AddParameter("LmtIndex39", model.LmtIndex39);
                                db.AddParameter("LmtIndex40", model.LmtIndex40);
                                db.AddParameter("RecDate", model.RecDate);
                                db.AddParameter("RecDay", model.RecDay);
                                db.AddParameter("RecMonth", model.RecMonth);
                                db.AddParameter("RecordID", model.RecordID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // A positive count from the insert adds a result entry, and zero
                                // adds nothing.
                                if (db.ExecuteNonQuery(sql) > 0)
                                {
                                    res.Add(new UploadResult { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure with this method's name before rethrowing, so every table's
                // errors show up separately in the log.
                this.logger.Fatal("上传下载信息异常：UpdateDmTempLmt3()" + ex.Message + "\r\n");
                throw ex;
            }
            // Holds only models whose update or insert reported affected rows, in the order they
            // were given.
            return res;
        }
        
        
    }
}
