/*
 * Copies four kinds of parking data (in/out records, time series, lane events and shift hand-over
 * records) into the ParkIORecord, ParkTimeseries, ParkEvent and ParkChangeshiftrecord tables. Each
 * method is an upsert over a list. For every item it runs a select by key on one DbOperator from
 * ConnectionManager.CreateReadConnection, closes the reader, and then issues either an update or
 * an insert whose fields are bound as named parameters. Each method returns an UploadResult for
 * every item whose write affected at least one row. On any exception it logs a fatal message
 * through the class's logger and rethrows. The four methods share no state beyond the logger and
 * the connection factory, and nothing in them requires a particular call order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.Core;
using Common.Entities.Parking;
using Common.DataAccess;
using System.Data.OleDb;
using Common.Entities.BaseData;
using Common.Utilities;



namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {

        /// <summary>
        /// 更新停车进出纪录
        /// </summary>
        /// <param name="ListIORecord">停车进出纪录</param>
        /// <returns>是否上传成功</returns>
        public List<UploadResult> UpdateParkIORecord(List<ParkIORecord> ListIORecord)
        {
            // Gathers one entry per item whose update or insert reported affected rows. Items with
            // a zero count are simply absent, so a caller can compare this list with the input to
            // find unsynced records. An empty input gives an empty list. A null input throws at
            // the foreach and lands in the catch below.
            List<UploadResult> listResult = new List<UploadResult>();
            // The try spans the whole batch. An exception on any item abandons the remaining
            // items, and listResult is never returned, although the writes for earlier items have
            // already been executed.
            try
            {

                // A single DbOperator carries every select, update and insert of the batch. The
                // using disposes it when the loop finishes or an exception leaves the block.
                using (DbOperator Work = ConnectionManager.CreateReadConnection())
                {

                    // Items are processed one at a time in list order. If two items share a
                    // RecordID, the first finds no row and is inserted, and the second then finds
                    // that row and updates it. Example: RecordID "A" listed twice gives one
                    // insert, one update and two results for "A", with the second item's values
                    // winning.
                    foreach (var iorecord in ListIORecord)
                    {
                        // The existence test uses RecordID alone. Only whether a row comes back
                        // matters; the value read is never used.
                        string strSql = "select RecordID from ParkIORecord where RecordID=@RecordID ";

                        // The previous item's write left its parameters on Work, so they are
                        // cleared before binding the key for this select.
                        Work.ClearParameters();
                        Work.AddParameter("RecordID", iorecord.RecordID);

                        // The reader is scoped to one item so it is disposed even when the write
                        // inside throws.
                        using (DbDataReader Reader = Work.ExecuteReader(strSql))
                        {

                            // A returned row picks the update path, and no row picks the insert
                            // path. The check and the write are separate commands, so the choice
                            // reflects the table as it stood at the select.
                            if (Reader.Read())
                            {
                                // The reader is closed before the next command runs on the same
                                // Work, because an open data reader typically keeps its connection
                                // busy until it is released.
                                Reader.Close();

                                // Overwrites every listed column of the existing row with the
                                // item's values. Columns of ParkIORecord not named here keep what
                                // they already hold.
                                strSql = string.Format(@"update ParkIORecord set PlateNumber=@PlateNumber,EntranceTime=@EntranceTime,EntranceImage=@EntranceImage,EntranceGateID=@EntranceGateID,EntranceOperatorID=@EntranceOperatorID,ExitTime=@ExitTime,
                                                ExitImage=@ExitImage ,ExitGateID=@ExitGateID,ExitOperatorID=@ExitOperatorID,CarTypeID=@CarTypeID,CarModelID=@CarModelID,IsExit=@IsExit,AreaID=@AreaID,
                                                 ParkingID=@ParkingID,ReleaseType=@ReleaseType,EnterType=@EnterType,DataStatus=@DataStatus,MHOut=@MHOut,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,Remark=@Remark,IsScanCodeIn=@IsScanCodeIn,IsScanCodeOut=@IsScanCodeOut
                                                ,EntranceCertificateNo=@EntranceCertificateNo,ExitCertificateNo=@ExitCertificateNo,EntranceCertificateImage=@EntranceCertificateImage,ExitcertificateImage=@ExitcertificateImage,PlateColor=@PlateColor,EntranceIDCardPhoto=@EntranceIDCardPhoto,ExitIDCardPhoto=@ExitIDCardPhoto,ReserveBitID=@ReserveBitID, 
                                                EntranceCertName=@EntranceCertName,EntranceSex=@EntranceSex,EntranceNation=@EntranceNation,EntranceBirthDate=@EntranceBirthDate,EntranceAddress=@EntranceAddress,ExitCertName=@ExitCertName,ExitSex=@ExitSex,ExitNation=@ExitNation,ExitBirthDate=@ExitBirthDate,ExitAddress=@ExitAddress
                                                where RecordID=@RecordID ");
                                // Drops the select's RecordID binding. RecordID is bound again
                                // further down for the where clause.
                                Work.ClearParameters();

                                Work.AddParameter("PlateNumber", iorecord.PlateNumber);
                                // DateTime.MinValue is what an unset DateTime holds, so it is
                                // written as NULL rather than as a date. Any other value, even one
                                // tick later, is stored unchanged.
                                if (iorecord.EntranceTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EntranceTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EntranceTime", iorecord.EntranceTime);
                                }
                                Work.AddParameter("EntranceImage", iorecord.EntranceImage);
                                Work.AddParameter("EntranceGateID", iorecord.EntranceGateID);
                                Work.AddParameter("EntranceOperatorID", iorecord.EntranceOperatorID);
                                // ExitTime follows the same rule, so an item whose ExitTime was
                                // never set stores NULL in that column.
                                if (iorecord.ExitTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("ExitTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("ExitTime", iorecord.ExitTime);
                                }
                                Work.AddParameter("ExitImage", iorecord.ExitImage);
                                Work.AddParameter("ExitGateID", iorecord.ExitGateID);
                                Work.AddParameter("ExitOperatorID", iorecord.ExitOperatorID);
                                Work.AddParameter("CarTypeID", iorecord.CarTypeID);
                                Work.AddParameter("CarModelID", iorecord.CarModelID);
                                Work.AddParameter("IsExit", iorecord.IsExit);
                                Work.AddParameter("AreaID", iorecord.AreaID);
                                Work.AddParameter("ParkingID", iorecord.ParkingID);
                                Work.AddParameter("ReleaseType", iorecord.ReleaseType);
                                Work.AddParameter("EnterType", iorecord.EnterType);
                                Work.AddParameter("DataStatus", iorecord.DataStatus);
                                Work.AddParameter("MHOut", iorecord.MHOut);
                                // LastUpdateTime comes from this machine's local clock at the
                                // moment of the write, not from the incoming item. The insert path
                                // and the other three methods do the same.
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", iorecord.HaveUpdate);
                                Work.AddParameter("Remark", iorecord.Remark);
                                // Binds the key that the where clause matches on.
                                Work.AddParameter("RecordID", iorecord.RecordID);
                                Work.AddParameter("EntranceCertificateNo", iorecord.EntranceCertificateNo);
                                Work.AddParameter("ExitCertificateNo", iorecord.ExitCertificateNo);
                                Work.AddParameter("EntranceCertificateImage", iorecord.EntranceCertificateImage);
                                Work.AddParameter("ExitcertificateImage", iorecord.ExitcertificateImage);
                                Work.AddParameter("PlateColor", iorecord.PlateColor);
                                Work.AddParameter("EntranceIDCardPhoto", iorecord.EntranceIDCardPhoto);
                                Work.AddParameter("ExitIDCardPhoto", iorecord.ExitIDCardPhoto);
                                Work.AddParameter("IsScanCodeIn", iorecord.IsScanCodeIn);
                                Work.AddParameter("IsScanCodeOut", iorecord.IsScanCodeOut);
                                Work.AddParameter("ReserveBitID", iorecord.ReserveBitID);

                                // The identity-card fields below, the birth date included, are
                                // passed as they stand. Unlike EntranceTime and ExitTime, no unset
                                // value is turned into NULL.
                                Work.AddParameter("EntranceCertName", iorecord.EntranceCertName);
                                Work.AddParameter("EntranceSex", iorecord.EntranceSex);
                                Work.AddParameter("EntranceNation", iorecord.EntranceNation);
                                Work.AddParameter("EntranceBirthDate", iorecord.EntranceBirthDate);
                                Work.AddParameter("EntranceAddress", iorecord.EntranceAddress);
                                Work.AddParameter("ExitCertName", iorecord.ExitCertName);
                                Work.AddParameter("ExitSex", iorecord.ExitSex);
                                Work.AddParameter("ExitNation", iorecord.ExitNation);
                                Work.AddParameter("ExitBirthDate", iorecord.ExitBirthDate);
                                Work.AddParameter("ExitAddress", iorecord.ExitAddress);

                                // ExecuteNonQuery gives the affected row count. Only a positive
                                // count records a result, so an update that matches nothing, for
                                // instance because the row vanished after the select, leaves this
                                // item out without raising an error.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    // Pairs the table key RecordID with the item's own ID, which
                                    // lets the caller map each result back to the item it came
                                    // from.
                                    listResult.Add(new UploadResult { RecordID = iorecord.RecordID, ID = iorecord.ID });
                                }
                            }
                            else
                            {
                                // As on the update path, the reader is released before the insert
                                // is issued on this Work.
                                Reader.Close();

                                // Creates the row with the RecordID supplied by the item, so the
                                // key is decided by the sender and not generated here. The column
                                // list and the values list must stay parallel, with each of the 42
                                // columns matched to the parameter of the same name.
                                strSql = string.Format(@"insert into ParkIORecord( RecordID,PlateNumber,EntranceTime,EntranceImage,EntranceGateID,EntranceOperatorID,ExitTime,
                                                ExitImage,ExitGateID,ExitOperatorID,CarTypeID,CarModelID,IsExit,AreaID,
                                                 ParkingID,ReleaseType,EnterType,DataStatus,MHOut,LastUpdateTime,HaveUpdate,Remark,EntranceCertificateNo,ExitCertificateNo,EntranceCertificateImage,ExitcertificateImage,PlateColor,EntranceIDCardPhoto,ExitIDCardPhoto,IsScanCodeIn,IsScanCodeOut,ReserveBitID,
                                                    EntranceCertName,EntranceSex,EntranceNation,EntranceBirthDate,EntranceAddress,ExitCertName,ExitSex,ExitNation,ExitBirthDate,ExitAddress)
                                                                values(@RecordID,@PlateNumber,@EntranceTime,@EntranceImage,@EntranceGateID,@EntranceOperatorID,@ExitTime,
                                                @ExitImage ,@ExitGateID,@ExitOperatorID,@CarTypeID,@CarModelID,@IsExit,@AreaID,
                                                 @ParkingID,@ReleaseType,@EnterType,@DataStatus,@MHOut,@LastUpdateTime,@HaveUpdate,@Remark,@EntranceCertificateNo,@ExitCertificateNo,@EntranceCertificateImage,@ExitcertificateImage,@PlateColor,@EntranceIDCardPhoto,@ExitIDCardPhoto,@IsScanCodeIn,@IsScanCodeOut,@ReserveBitID,
                                                @EntranceCertName,@EntranceSex,@EntranceNation,@EntranceBirthDate,@EntranceAddress,@ExitCertName,@ExitSex,@ExitNation,@ExitBirthDate,@ExitAddress)");
                                // Binding mirrors the update path parameter for parameter,
                                // including the NULL rule for the two times. A column added to one
                                // path has to be added to the other, or inserted and updated rows
                                // will differ.
                                Work.ClearParameters();

                                // Same parameter set as the update path. The order here follows
                                // the update code, not the column order of the insert text.
                                Work.AddParameter("PlateNumber", iorecord.PlateNumber);
                                if (iorecord.EntranceTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EntranceTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EntranceTime", iorecord.EntranceTime);
                                }
                                Work.AddParameter("EntranceImage", iorecord.EntranceImage);
                                Work.AddParameter("EntranceGateID", iorecord.EntranceGateID);
                                Work.AddParameter("EntranceOperatorID", iorecord.EntranceOperatorID);
                                if (iorecord.ExitTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("ExitTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("ExitTime", iorecord.ExitTime);
                                }
                                Work.AddParameter("ExitImage", iorecord.ExitImage);
                                Work.AddParameter("ExitGateID", iorecord.ExitGateID);
                                Work.AddParameter("ExitOperatorID", iorecord.ExitOperatorID);
                                Work.AddParameter("CarTypeID", iorecord.CarTypeID);
                                Work.AddParameter("CarModelID", iorecord.CarModelID);
                                Work.AddParameter("IsExit", iorecord.IsExit);
                                Work.AddParameter("AreaID", iorecord.AreaID);
                                Work.AddParameter("ParkingID", iorecord.ParkingID);
                                Work.AddParameter("ReleaseType", iorecord.ReleaseType);
                                Work.AddParameter("EnterType", iorecord.EnterType);
                                Work.AddParameter("DataStatus", iorecord.DataStatus);
                                Work.AddParameter("MHOut", iorecord.MHOut);
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", iorecord.HaveUpdate);
                                Work.AddParameter("Remark", iorecord.Remark);
                                // Supplies the new row's key, the same RecordID that the select
                                // just found missing.
                                Work.AddParameter("RecordID", iorecord.RecordID);
                                Work.AddParameter("EntranceCertificateNo", iorecord.EntranceCertificateNo);
                                Work.AddParameter("ExitCertificateNo", iorecord.ExitCertificateNo);
                                Work.AddParameter("EntranceCertificateImage", iorecord.EntranceCertificateImage);
                                Work.AddParameter("ExitcertificateImage", iorecord.ExitcertificateImage);
                                Work.AddParameter("PlateColor", iorecord.PlateColor);
                                Work.AddParameter("EntranceIDCardPhoto", iorecord.EntranceIDCardPhoto);
                                Work.AddParameter("ExitIDCardPhoto", iorecord.ExitIDCardPhoto);
                                Work.AddParameter("IsScanCodeIn", iorecord.IsScanCodeIn);
                                Work.AddParameter("IsScanCodeOut", iorecord.IsScanCodeOut);
                                Work.AddParameter("ReserveBitID", iorecord.ReserveBitID);
                                Work.AddParameter("EntranceCertName", iorecord.EntranceCertName);
                                Work.AddParameter("EntranceSex", iorecord.EntranceSex);
                                Work.AddParameter("EntranceNation", iorecord.EntranceNation);
                                Work.AddParameter("EntranceBirthDate", iorecord.EntranceBirthDate);
                                Work.AddParameter("EntranceAddress", iorecord.EntranceAddress);
                                Work.AddParameter("ExitCertName", iorecord.ExitCertName);
                                Work.AddParameter("ExitSex", iorecord.ExitSex);
                                Work.AddParameter("ExitNation", iorecord.ExitNation);
                                Work.AddParameter("ExitBirthDate", iorecord.ExitBirthDate);
                                Work.AddParameter("ExitAddress", iorecord.ExitAddress);
                                // A zero count drops the item from the results here as well, with
                                // no exception.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = iorecord.RecordID, ID = iorecord.ID });
                                }
                            }
                        }

                    }
                }
                // Reached only when every item got through without an exception. Entries appear in
                // input order, and only for writes that affected rows.
                return listResult;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. Neither the failing item's key nor its
                // position in the list is written out.
                logger.Fatal("上传下载进出纪录异常：UploadParkIORecord()" + ex.Message + "\r\n");
                // Rethrowing hands the failure to the caller, and the results gathered so far are
                // lost with it.
                throw ex;
            }
        }


        /// <summary>
        /// 更新停车数据时序表，存放每辆停车费的进出纪录
        /// </summary>
        /// <param name="listTimeseries">停车时序表</param>
        /// <returns>是否上传成功</returns>
        public List<UploadResult> UpdateParkTimeseries(List<ParkTimeseries> listTimeseries)
        {
            // One entry per time-series item whose write affected rows. An empty list returns
            // empty, and a null list fails at the foreach and is logged and rethrown.
            List<UploadResult> listResult = new List<UploadResult>();
            // As in the method above, a failure on one item stops the batch after earlier writes
            // have already run, and no partial list is returned.
            try
            {

                // One DbOperator serves the whole batch and is disposed on exit or on an
                // exception.
                using (DbOperator Work = ConnectionManager.CreateReadConnection())
                {

                    // A TimeseriesID repeated in the list is inserted once and then updated by its
                    // later copies, each copy adding its own result.
                    foreach (var timeseries in listTimeseries)
                    {
                        // The row is looked up by TimeseriesID. RecordID is only the column named
                        // in the select, and nothing reads it; the branch depends solely on
                        // whether a row exists.
                        string strSql = "select RecordID from ParkTimeseries where TimeseriesID=@TimeseriesID ";

                        // Clears whatever the previous item's write left on Work before binding
                        // this key.
                        Work.ClearParameters();
                        Work.AddParameter("TimeseriesID", timeseries.TimeseriesID);
                        using (DbDataReader Reader = Work.ExecuteReader(strSql))
                        {

                            // Row found means update and no row means insert, decided from the
                            // table's state at this select.
                            if (Reader.Read())
                            {
                                // Releases the reader so the update can use the same Work.
                                Reader.Close();

                                // Rewrites all thirteen non-key columns of the matching row with
                                // the item's values. TimeseriesID is used only in the where
                                // clause.
                                strSql = string.Format(@"update ParkTimeseries set IORecordID=@IORecordID,EnterImage=@EnterImage,ExitImage=@ExitImage,ParkingID=@ParkingID,EnterTime=@EnterTime,
                                                ExitTime=@ExitTime,ExitGateID=@ExitGateID,EnterGateID=@EnterGateID,IsExit=@IsExit,
                                                LastUpdateTime=@LastUpdateTime ,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,ReleaseType=@ReleaseType where TimeseriesID=@TimeseriesID ");
                                // Removes the select's TimeseriesID binding, which is added back
                                // at the end for the where clause.
                                Work.ClearParameters();
                                Work.AddParameter("IORecordID", timeseries.IORecordID);
                                Work.AddParameter("EnterImage", timeseries.EnterImage);
                                Work.AddParameter("ExitImage", timeseries.ExitImage);
                                Work.AddParameter("ParkingID", timeseries.ParkingID);
                                // An unset EnterTime (DateTime.MinValue) becomes NULL, and every
                                // other value is stored as given.
                                if (timeseries.EnterTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EnterTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EnterTime", timeseries.EnterTime);
                                }
                                // ExitTime gets the same treatment. Example: an item with
                                // EnterTime set and ExitTime left at MinValue stores a real enter
                                // time and a NULL exit time.
                                if (timeseries.ExitTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("ExitTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("ExitTime", timeseries.ExitTime);
                                }

                                Work.AddParameter("ExitGateID", timeseries.ExitGateID);
                                Work.AddParameter("EnterGateID", timeseries.EnterGateID);
                                Work.AddParameter("IsExit", timeseries.IsExit);
                                // Stamped with the local time of this write, regardless of any
                                // time carried by the item.
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                // HaveUpdate and DataStatus are copied from the item as they are;
                                // nothing here changes them.
                                Work.AddParameter("HaveUpdate", timeseries.HaveUpdate);
                                Work.AddParameter("DataStatus", timeseries.DataStatus);
                                Work.AddParameter("ReleaseType", timeseries.ReleaseType);
                                // The where-clause key, bound last but matched by its parameter
                                // name in the text.
                                Work.AddParameter("TimeseriesID", timeseries.TimeseriesID);
                                // A positive affected-row count is the only thing that earns a
                                // result entry.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    // For this table the result's RecordID holds the TimeseriesID,
                                    // so the caller must read it as a time-series key.
                                    listResult.Add(new UploadResult { RecordID = timeseries.TimeseriesID, ID = timeseries.ID });
                                }
                            }
                            else
                            {
                                // Frees the reader before the insert runs on the shared Work.
                                Reader.Close();

                                // Inserts fourteen columns: the item's own TimeseriesID as key,
                                // the thirteen columns of the update path, and LastUpdateTime
                                // taken from the clock.
                                strSql = string.Format(@"insert into ParkTimeseries( TimeseriesID,IORecordID,EnterImage,ExitImage,ParkingID,EnterTime,
                                                ExitTime,ExitGateID,EnterGateID,IsExit,LastUpdateTime ,HaveUpdate,DataStatus,ReleaseType)
                                                                values(@TimeseriesID,@IORecordID,@EnterImage,@ExitImage,@ParkingID,@EnterTime,
                                                @ExitTime,@ExitGateID,@EnterGateID,@IsExit,@LastUpdateTime ,@HaveUpdate,@DataStatus,@ReleaseType)");
                                // Rebinds the same values as the update path. The two paths must
                                // be kept in step when columns change.
                                Work.ClearParameters();
                                Work.AddParameter("IORecordID", timeseries.IORecordID);
                                Work.AddParameter("EnterImage", timeseries.EnterImage);
                                Work.AddParameter("ExitImage", timeseries.ExitImage);
                                Work.AddParameter("ParkingID", timeseries.ParkingID);
                                // The NULL-for-MinValue rule is repeated for EnterTime on insert.
                                if (timeseries.EnterTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EnterTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EnterTime", timeseries.EnterTime);
                                }
                                // And for ExitTime, so a new row without an exit stores NULL
                                // there.
                                if (timeseries.ExitTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("ExitTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("ExitTime", timeseries.ExitTime);
                                }

                                Work.AddParameter("ExitGateID", timeseries.ExitGateID);
                                Work.AddParameter("EnterGateID", timeseries.EnterGateID);
                                Work.AddParameter("IsExit", timeseries.IsExit);
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", timeseries.HaveUpdate);
                                Work.AddParameter("DataStatus", timeseries.DataStatus);
                                Work.AddParameter("ReleaseType", timeseries.ReleaseType);
                                // Supplies the key for the new row, the value the select reported
                                // absent.
                                Work.AddParameter("TimeseriesID", timeseries.TimeseriesID);
                                // An insert that reports no affected rows leaves the item out of
                                // the results.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = timeseries.TimeseriesID, ID = timeseries.ID });
                                }
                            }
                        }
                    }
                }
                // Returned only after all items complete without an exception.
                return listResult;
            }
            catch (Exception ex)
            {
                // Logs the exception message alone, then the catch rethrows.
                logger.Fatal("上传下载进出时序表异常：UploadParkTimeseries()" + ex.Message + "\r\n");
                // The caller receives the exception, and the results collected for earlier items
                // are dropped.
                throw ex;
            }
        }
        /// <summary>
        /// 更新停车操作事件
        /// </summary>
        /// <param name="ListEvent">停车通道事件表信息</param>
        /// <returns>是否上传成功</returns>
        public List<UploadResult> UpdateParkEvent(List<ParkEvent> ListEvent)
        {
            // One result per lane-event item whose write took effect. Empty input returns empty,
            // and null input is logged and rethrown from the catch.
            List<UploadResult> listResult = new List<UploadResult>();
            // Any exception ends the batch, leaving earlier items written and their results
            // unreported.
            try
            {

                // All selects and writes for the events go through this one DbOperator.
                using (DbOperator Work = ConnectionManager.CreateReadConnection())
                {
                    // Events are keyed by RecordID, so a duplicate in the list is inserted once
                    // and then updated, and each copy gets a result.
                    foreach (var Event in ListEvent)
                    {
                        // Only the presence of a row with this RecordID matters to the branch that
                        // follows.
                        string strSql = "select RecordID from ParkEvent where RecordID=@RecordID ";

                        // Clears leftover parameters from the previous event's write before
                        // binding the lookup key.
                        Work.ClearParameters();
                        Work.AddParameter("RecordID", Event.RecordID);

                        // Disposed per event, including when the write inside fails.
                        using (DbDataReader Reader = Work.ExecuteReader(strSql))
                        {

                            // An existing row sends the event to the update, and a missing row
                            // sends it to the insert.
                            if (Reader.Read())
                            {
                                // Closes the reader so the same Work can execute the update.
                                Reader.Close();

                                // Replaces the 28 non-key columns of the event row, matched on
                                // RecordID.
                                strSql = string.Format(@"update ParkEvent set CardNo=@CardNo,CardNum=@CardNum,EmployeeName=@EmployeeName,PlateNumber=@PlateNumber,PlateColor=@PlateColor,CarTypeID=@CarTypeID,CarModelID=@CarModelID,RecTime=@RecTime,GateID=@GateID,
                                                OperatorID=@OperatorID ,PictureName=@PictureName,EventID=@EventID,IOState=@IOState,IORecordID=@IORecordID,ParkingID=@ParkingID,LastUpdateTime=@LastUpdateTime,
                                                 HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,Remark=@Remark,IsOffline=@IsOffline,IsScanCode=@IsScanCode,CertName=@CertName,CertNo=@CertNo,Sex=@Sex,Nation=@Nation,BirthDate=@BirthDate,Address=@Address,CertificateImage=@CertificateImage 
                                                 where RecordID=@RecordID ");
                                // Drops the lookup binding; RecordID is added again below for the
                                // where clause.
                                Work.ClearParameters();
                                Work.AddParameter("CardNo", Event.CardNo);
                                Work.AddParameter("CardNum", Event.CardNum);
                                Work.AddParameter("EmployeeName", Event.EmployeeName);
                                Work.AddParameter("PlateNumber", Event.PlateNumber);
                                Work.AddParameter("PlateColor", Event.PlateColor);
                                Work.AddParameter("CarTypeID", Event.CarTypeID);
                                Work.AddParameter("CarModelID", Event.CarModelID);
                                // RecTime is the only value in this method that becomes NULL when
                                // it is DateTime.MinValue.
                                if (Event.RecTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("RecTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("RecTime", Event.RecTime);
                                }
                                Work.AddParameter("GateID", Event.GateID);
                                Work.AddParameter("OperatorID", Event.OperatorID);
                                Work.AddParameter("PictureName", Event.PictureName);
                                Work.AddParameter("EventID", Event.EventID);
                                Work.AddParameter("IOState", Event.IOState);
                                Work.AddParameter("IORecordID", Event.IORecordID);
                                Work.AddParameter("ParkingID", Event.ParkingID);
                                // The write time is taken from the local clock, not from the
                                // event.
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", Event.HaveUpdate);
                                Work.AddParameter("DataStatus", Event.DataStatus);
                                Work.AddParameter("Remark", Event.Remark);
                                Work.AddParameter("IsOffline", Event.IsOffline);
                                // Key for the where clause.
                                Work.AddParameter("RecordID", Event.RecordID);
                                Work.AddParameter("IsScanCode", Event.IsScanCode);
                                Work.AddParameter("CertName", Event.CertName);
                                Work.AddParameter("CertNo", Event.CertNo);
                                Work.AddParameter("Sex", Event.Sex);
                                Work.AddParameter("Nation", Event.Nation);
                                // BirthDate is passed unchanged, with no NULL substitution, unlike
                                // RecTime.
                                Work.AddParameter("BirthDate", Event.BirthDate);
                                Work.AddParameter("Address", Event.Address);
                                Work.AddParameter("CertificateImage", Event.CertificateImage);
                                // A zero affected-row count means no result for this event.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    // Links the event's RecordID to its ID so the caller can tell
                                    // which item succeeded.
                                    listResult.Add(new UploadResult { RecordID = Event.RecordID, ID = Event.ID });
                                }
                            }
                            else
                            {
                                // The reader must be released before the insert runs on this Work.
                                Reader.Close();

                                // Adds the event with its own RecordID as key, 29 columns in all.
                                // The column list and the values list are kept in the same order.
                                strSql = string.Format(@"insert into ParkEvent(RecordID,CardNo,CardNum,EmployeeName,PlateNumber,PlateColor,CarTypeID,CarModelID,RecTime,GateID,
                                                OperatorID ,PictureName,EventID,IOState,IORecordID,ParkingID,LastUpdateTime,
                                                 HaveUpdate,DataStatus,Remark,IsOffline,IsScanCode,CertName,CertNo,Sex,Nation,BirthDate,Address,CertificateImage)
                                                                values(@RecordID,@CardNo,@CardNum,@EmployeeName,@PlateNumber,@PlateColor,@CarTypeID,@CarModelID,@RecTime,@GateID,
                                                @OperatorID ,@PictureName,@EventID,@IOState,@IORecordID,@ParkingID,@LastUpdateTime,
                                                 @HaveUpdate,@DataStatus,@Remark,@IsOffline,@IsScanCode,@CertName,@CertNo,@Sex,@Nation,@BirthDate,@Address,@CertificateImage)");

                                // Bindings match the update path one for one. A change to the
                                // columns must be made in both places.
                                Work.ClearParameters();
                                Work.AddParameter("CardNo", Event.CardNo);
                                Work.AddParameter("CardNum", Event.CardNum);
                                Work.AddParameter("EmployeeName", Event.EmployeeName);
                                Work.AddParameter("PlateNumber", Event.PlateNumber);
                                Work.AddParameter("PlateColor", Event.PlateColor);
                                Work.AddParameter("CarTypeID", Event.CarTypeID);
                                Work.AddParameter("CarModelID", Event.CarModelID);
                                // Insert path: an unset RecTime is again stored as NULL.
                                if (Event.RecTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("RecTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("RecTime", Event.RecTime);
                                }
                                Work.AddParameter("GateID", Event.GateID);
                                Work.AddParameter("OperatorID", Event.OperatorID);
                                Work.AddParameter("PictureName", Event.PictureName);
                                Work.AddParameter("EventID", Event.EventID);
                                Work.AddParameter("IOState", Event.IOState);
                                Work.AddParameter("IORecordID", Event.IORecordID);
                                Work.AddParameter("ParkingID", Event.ParkingID);
                                // LastUpdateTime reflects when this row was inserted here.
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", Event.HaveUpdate);
                                Work.AddParameter("DataStatus", Event.DataStatus);
                                Work.AddParameter("Remark", Event.Remark);
                                Work.AddParameter("IsOffline", Event.IsOffline);
                                // The new row's key, which the select just reported as missing.
                                Work.AddParameter("RecordID", Event.RecordID);
                                Work.AddParameter("IsScanCode", Event.IsScanCode);
                                Work.AddParameter("CertName", Event.CertName);
                                Work.AddParameter("CertNo", Event.CertNo);
                                Work.AddParameter("Sex", Event.Sex);
                                Work.AddParameter("Nation", Event.Nation);
                                Work.AddParameter("BirthDate", Event.BirthDate);
                                Work.AddParameter("Address", Event.Address);
                                Work.AddParameter("CertificateImage", Event.CertificateImage);
                                // The event is reported only if the insert affected a row.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = Event.RecordID, ID = Event.ID });
                                }
                            }
                        }
                    }
                }

                // Returned only when every event was handled without an exception.
                return listResult;
            }
            catch (Exception ex)
            {
                // The fatal log line contains just the exception message.
                logger.Fatal("上传下载通道事件异常：UploadParkEvent()" + ex.Message + "\r\n");
                // Propagates the failure to the caller, discarding the results collected so far.
                throw ex;
            }
        }

        /// <summary>
        /// 更新交接班信息
        /// </summary>
        /// <param name="listChangeshiftrecord">交接班实体</param>
        /// <returns>是否上传成功</returns>
        public List<UploadResult> UpdateParkChangeshiftrecord(List<ParkChangeshiftrecord> listChangeshiftrecord)
        {
            // One entry per shift record whose write affected rows. An empty list returns empty,
            // and a null list is logged and rethrown.
            List<UploadResult> listResult = new List<UploadResult>();
            // A failure on any shift record ends the batch after earlier writes have already run.
            try
            {

                // A single DbOperator handles every command for the batch.
                using (DbOperator Work = ConnectionManager.CreateReadConnection())
                {

                    // Shift records are keyed by RecordID, and a repeated RecordID is inserted
                    // once and then updated.
                    foreach (var changeshift in listChangeshiftrecord)
                    {
                        // The branch below depends only on whether a row with this RecordID
                        // exists.
                        string strSql = "select RecordID from ParkChangeshiftrecord where RecordID=@RecordID ";

                        // Clears parameters left over from the previous record's write.
                        Work.ClearParameters();
                        Work.AddParameter("RecordID", changeshift.RecordID);
                        // The reader is disposed per record, even when the write throws.
                        using (DbDataReader Reader = Work.ExecuteReader(strSql))
                        {

                            // A found row leads to the update and a missing row to the insert.
                            if (Reader.Read())
                            {
                                // Releases the reader before the update uses the same Work.
                                Reader.Close();

                                // Rewrites the eight non-key columns of the shift row, matched on
                                // RecordID.
                                strSql = string.Format(@"update ParkChangeshiftrecord set UserID=@UserID,StartWorkTime=@StartWorkTime,EndWorkTime=@EndWorkTime,
                                                    BoxID=@BoxID,PKID=@PKID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus
                                                where RecordID=@RecordID ");
                                // Removes the select's binding; RecordID is bound again last for
                                // the where clause.
                                Work.ClearParameters();
                                Work.AddParameter("UserID", changeshift.UserID);
                                // An unset StartWorkTime is stored as NULL. Example: a shift with
                                // StartWorkTime set and EndWorkTime still at MinValue stores a
                                // start time and a NULL end time.
                                if (changeshift.StartWorkTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("StartWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("StartWorkTime", changeshift.StartWorkTime);
                                }
                                // EndWorkTime follows the same MinValue-to-NULL rule.
                                if (changeshift.EndWorkTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EndWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EndWorkTime", changeshift.EndWorkTime);
                                }

                                Work.AddParameter("BoxID", changeshift.BoxID);
                                Work.AddParameter("PKID", changeshift.PKID);
                                // Stamped with local time at the moment of the write.
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                // HaveUpdate and DataStatus are copied from the item unchanged.
                                Work.AddParameter("HaveUpdate", changeshift.HaveUpdate);
                                Work.AddParameter("DataStatus", changeshift.DataStatus);
                                // Key for the where clause.
                                Work.AddParameter("RecordID", changeshift.RecordID);
                                // Only a positive affected-row count adds the record to the
                                // results.
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    // Reports the RecordID with the item's ID so the caller can
                                    // match the result to its source item.
                                    listResult.Add(new UploadResult { RecordID = changeshift.RecordID, ID = changeshift.ID });
                                }
                            }
                            else
                            {
                                // The reader is closed before the insert runs on the same Work.
                                Reader.Close();

                                // Inserts nine columns, with RecordID taken from the item as the
                                // key.
                                strSql = string.Format(@"insert into ParkChangeshiftrecord(RecordID,UserID,StartWorkTime,EndWorkTime,
                                                    BoxID,PKID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordID,@UserID,@StartWorkTime,@EndWorkTime,
                                                    @BoxID,@PKID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                // Same bindings as the update path. Both paths need the same edits
                                // when columns change.
                                Work.ClearParameters();
                                Work.AddParameter("UserID", changeshift.UserID);
                                // Insert path: StartWorkTime at MinValue is stored as NULL.
                                if (changeshift.StartWorkTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("StartWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("StartWorkTime", changeshift.StartWorkTime);
                                }
                                // And the same for EndWorkTime.
                                if (changeshift.EndWorkTime == DateTime.MinValue)
                                {
                                    Work.AddParameter("EndWorkTime", DBNull.Value);
                                }
                                else
                                {
                                    Work.AddParameter("EndWorkTime", changeshift.EndWorkTime);
                                }

                                Work.AddParameter("BoxID", changeshift.BoxID);
                                Work.AddParameter("PKID", changeshift.PKID);
                                Work.AddParameter("LastUpdateTime", System.DateTime.Now);
                                Work.AddParameter("HaveUpdate", changeshift.HaveUpdate);
                                Work.AddParameter("DataStatus", changeshift.DataStatus);
                                // Key for the new row, the RecordID the select found absent.
                                Work.AddParameter("RecordID", changeshift.RecordID);
                                if (Work.ExecuteNonQuery(strSql) > 0)
                                {
                                    // Recorded only when the insert affected a row.
                                    listResult.Add(new UploadResult { RecordID = changeshift.RecordID, ID = changeshift.ID });
                                }
                            }
                        }
                    }
                }
                // Returned only when every shift record went through without an exception.
                return listResult;
            }
            catch (Exception ex)
            {
                // Logs the exception message without the failing record's key.
                logger.Fatal("上传下载交接班信息异常：UploadParkChangeshiftrecord()" + ex.Message + "\r\n");
                // Rethrows to the caller, and the partial results are lost.
                throw ex;
            }
        }
    }
}
