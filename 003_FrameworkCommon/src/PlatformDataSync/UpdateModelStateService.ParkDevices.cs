/*
 * Copies batches of parking configuration records into local tables as upserts, one record at a
 * time. Each of the six methods opens one DbOperator, then for every item looks up its business
 * key, closes the lookup reader, and runs either a full-row UPDATE or an INSERT on the same
 * operator. LastUpdateTime is always taken from the local clock at write time, never from the
 * incoming model. Each method returns an UploadResult only for items whose write reported at least
 * one affected row. Any exception is logged through the shared logger and rethrown, so the caller
 * gets no partial result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using Common.Core;
using Common.DataAccess;
using Common.Utilities;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Parking;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// Upserts park areas keyed on AreaID and returns one UploadResult per area whose UPDATE or
        /// INSERT affected a row. An empty list returns an empty list without running any SQL. A
        /// null list makes the foreach throw, and the catch below logs and rethrows that exception.
        /// </summary>
        public List<UploadResult> UpdateParkArea(List<ParkArea> listmodel)
        {
            // Filled in input order. An item whose write affects zero rows is left out, so the
            // caller can compare counts with the input to find items that were not applied.
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                // One operator serves the whole batch. The same object runs the SELECT and then
                // the UPDATE or INSERT for every item, which is why parameters are cleared before
                // each statement.
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    // Items are handled strictly in order, and each item's write finishes before
                    // the next lookup. If AreaID appears twice in the list, the first occurrence
                    // may insert the row. The second then finds that row and updates it, and both
                    // occurrences add a result.
                    foreach (ParkArea parkarea in listmodel)
                    {
                        // The lookup only tests whether a row exists. The ID column it selects is
                        // never read, and the returned ID comes from the incoming model instead.
                        string sql = "select ID from ParkArea where AreaID=@AreaID ";
                        // Clearing here drops the previous item's write parameters, which are
                        // still on the shared operator, so the lookup runs with only AreaID bound.
                        cmd.ClearParameters();
                        cmd.AddParameter("AreaID", parkarea.AreaID);
                        // The using block disposes the reader even when the write below throws.
                        // The explicit Close calls inside it still matter, because they release
                        // the connection before the second statement runs.
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            // The branch depends only on whether at least one row came back. If
                            // several rows share the AreaID, the UPDATE below rewrites all of them
                            // and ExecuteNonQuery returns their total count.
                            if (reader.Read())
                            {
                                // An open data reader keeps its connection busy in ADO.NET. It has
                                // to be closed before ExecuteNonQuery is issued on the same
                                // operator.
                                reader.Close();
                                // This string has no placeholders, so string.Format returns it
                                // unchanged. Every value reaches the database through named
                                // parameters, and AreaID is used only in the WHERE clause, so the
                                // key itself is never changed.
                                sql = string.Format(@"update ParkArea set AreaName=@AreaName,MasterID=@MasterID,PKID=@PKID,CarbitNum=@CarbitNum,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,
                                NeedToll=@NeedToll,CameraWaitTime=@CameraWaitTime,TwoCameraWait=@TwoCameraWait,Remark=@Remark,DataStatus=@DataStatus
                                where AreaID=@AreaID ");

                                // The lookup's AreaID parameter is dropped and then added again at
                                // the end of the list. Parameters are matched to the SQL by their
                                // @ names, so the order in which they are added does not have to
                                // follow the column order.
                                cmd.ClearParameters();
                                cmd.AddParameter("AreaName", parkarea.AreaName);
                                cmd.AddParameter("MasterID", parkarea.MasterID);
                                cmd.AddParameter("PKID", parkarea.PKID);
                                cmd.AddParameter("CarbitNum", parkarea.CarbitNum);
                                // The update time is stamped from this machine's clock at the
                                // moment of writing. Any LastUpdateTime carried by the incoming
                                // ParkArea is ignored.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("HaveUpdate", parkarea.HaveUpdate);
                                cmd.AddParameter("NeedToll", parkarea.NeedToll);
                                cmd.AddParameter("CameraWaitTime", parkarea.CameraWaitTime);
                                cmd.AddParameter("TwoCameraWait", parkarea.TwoCameraWait);
                                cmd.AddParameter("Remark", parkarea.Remark);
                                cmd.AddParameter("DataStatus", parkarea.DataStatus);
                                cmd.AddParameter("AreaID", parkarea.AreaID);
                                // ExecuteNonQuery returns the affected row count. A value of 0 can
                                // happen if the row disappears between the lookup and the update,
                                // and then no result is recorded for this item.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    // RecordID carries the business key and ID carries the
                                    // sender's own identifier. Neither value is read back from the
                                    // local table.
                                    results.Add(new UploadResult { RecordID = parkarea.AreaID, ID = parkarea.ID });
                                }
                            }
                            else
                            {
                                // The reader is closed here for the same reason as in the update
                                // branch: the operator has to be free before the INSERT runs.
                                reader.Close();
                                // The INSERT supplies the same columns as the UPDATE plus AreaID.
                                // The ID column is not listed, so its value comes from the
                                // database rather than from the model.
                                sql = string.Format(@"insert into ParkArea(AreaID,AreaName,MasterID,PKID,CarbitNum,LastUpdateTime,HaveUpdate,
                                                                NeedToll,CameraWaitTime,TwoCameraWait,Remark,DataStatus)
                                                                values(@AreaID,@AreaName,@MasterID,@PKID,@CarbitNum,@LastUpdateTime,@HaveUpdate,
                                                                @NeedToll,@CameraWaitTime,@TwoCameraWait,@Remark,@DataStatus)");
                                cmd.ClearParameters();
                                cmd.AddParameter("AreaID", parkarea.AreaID);
                                cmd.AddParameter("AreaName", parkarea.AreaName);
                                cmd.AddParameter("MasterID", parkarea.MasterID);
                                cmd.AddParameter("PKID", parkarea.PKID);
                                cmd.AddParameter("CarbitNum", parkarea.CarbitNum);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("HaveUpdate", parkarea.HaveUpdate);
                                cmd.AddParameter("NeedToll", parkarea.NeedToll);
                                cmd.AddParameter("CameraWaitTime", parkarea.CameraWaitTime);
                                cmd.AddParameter("TwoCameraWait", parkarea.TwoCameraWait);
                                cmd.AddParameter("Remark", parkarea.Remark);
                                cmd.AddParameter("DataStatus", parkarea.DataStatus);
                                // If the insert succeeds, the area is reported with the same key
                                // pair as an updated one. The caller cannot tell from the result
                                // whether the row was inserted or updated.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = parkarea.AreaID, ID = parkarea.ID });
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The failure is logged with the exception message only. Results gathered before
                // the failure are discarded along with this method's return value.
                logger.Fatal("上传下载车场区域异常：UploadParkArea()" + ex.Message + "\r\n");
                // The exception is rethrown, so the caller always sees the failure. The message
                // text names UploadParkArea, which is the string to search for in the logs.
                throw ex;
            }
            // This point is reached only when every item was processed without an exception. The
            // count may still be lower than the input count when some writes affected no rows.
            return results;
        }
        /// <summary>
        /// Upserts guard boxes keyed on BoxID, following the same lookup, close, then write
        /// sequence as UpdateParkArea. Each written box is reported as BoxID plus the sender's ID.
        /// </summary>
        public List<UploadResult> UpdateParkBox(List<ParkBox> listmodel)
        {
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                // A single operator again handles every box. A failure on any box stops the loop,
                // and later boxes are never attempted.
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkBox parkbox in listmodel)
                    {
                        // Only the existence of a row with this BoxID decides between UPDATE and
                        // INSERT. The selected ID value itself is not used.
                        string sql = "select ID from ParkBox where BoxID=@BoxID ";
                        cmd.ClearParameters();
                        cmd.AddParameter("BoxID", parkbox.BoxID);
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The reader must be released before the UPDATE can run on the
                                // same operator.
                                reader.Close();
                                // BoxID appears only in the WHERE clause, so an existing box keeps
                                // its key. AreaID, however, is overwritten with the incoming
                                // value, which can move the box to another area.
                                sql = string.Format(@"update ParkBox set BoxNo=@BoxNo,BoxName=@BoxName,ComputerIP=@ComputerIP,AreaID=@AreaID,Remark=@Remark,DataStatus=@DataStatus,
                                HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,IsOnLine=@IsOnLine,ProxyNo=@ProxyNo,IsProxyClient=@IsProxyClient  
                                where BoxID=@BoxID ");
                                cmd.ClearParameters();
                                cmd.AddParameter("BoxNo", parkbox.BoxNo);
                                cmd.AddParameter("BoxName", parkbox.BoxName);
                                cmd.AddParameter("ComputerIP", parkbox.ComputerIP);
                                cmd.AddParameter("AreaID", parkbox.AreaID);
                                cmd.AddParameter("Remark", parkbox.Remark);
                                cmd.AddParameter("DataStatus", parkbox.DataStatus);
                                cmd.AddParameter("HaveUpdate", parkbox.HaveUpdate);
                                // As in every method here, the local clock supplies LastUpdateTime
                                // rather than the model.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("BoxID", parkbox.BoxID);
                                cmd.AddParameter("IsOnLine", parkbox.IsOnLine);
                                cmd.AddParameter("ProxyNo", parkbox.ProxyNo);
                                cmd.AddParameter("IsProxyClient", parkbox.IsProxyClient);
                                // Only a positive affected-row count puts this box in the results.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = parkbox.BoxID, ID = parkbox.ID });
                                }

                            }
                            else
                            {
                                // The reader is closed before the INSERT reuses the operator.
                                reader.Close();
                                // The INSERT writes the same twelve columns that the UPDATE sets,
                                // with BoxID as one of the values. The table's own ID is not
                                // supplied.
                                sql = string.Format(@"insert into ParkBox(BoxID,BoxNo,BoxName,ComputerIP,AreaID,Remark,DataStatus,
                                                                HaveUpdate,LastUpdateTime,IsOnLine,ProxyNo,IsProxyClient)
                                                                values(@BoxID,@BoxNo,@BoxName,@ComputerIP,@AreaID,@Remark,@DataStatus,
                                                                @HaveUpdate,@LastUpdateTime,@IsOnLine,@ProxyNo,@IsProxyClient)");
                                cmd.ClearParameters();
                                cmd.AddParameter("BoxID", parkbox.BoxID);
                                cmd.AddParameter("BoxNo", parkbox.BoxNo);
                                cmd.AddParameter("BoxName", parkbox.BoxName);
                                cmd.AddParameter("ComputerIP", parkbox.ComputerIP);
                                cmd.AddParameter("AreaID", parkbox.AreaID);
                                cmd.AddParameter("Remark", parkbox.Remark);
                                cmd.AddParameter("DataStatus", parkbox.DataStatus);
                                cmd.AddParameter("HaveUpdate", parkbox.HaveUpdate);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("IsOnLine", parkbox.IsOnLine);
                                cmd.AddParameter("ProxyNo", parkbox.ProxyNo);
                                cmd.AddParameter("IsProxyClient", parkbox.IsProxyClient);
                                // A successful insert is reported exactly like an update, as BoxID
                                // plus the model's ID.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = parkbox.BoxID, ID = parkbox.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged under the UploadParkBox label and then rethrown, so no
                // partial list is returned.
                logger.Fatal("上传下载车场岗亭异常：UploadParkBox()" + ex.Message + "\r\n");
                throw ex;
            }
            return results;

        }
        /// <summary>
        /// Upserts gates keyed on GateID. The flow is the same as for areas and boxes, and BoxID is
        /// overwritten like any other column, which can reassign the gate to another box.
        /// </summary>
        public List<UploadResult> UpdateParkGate(List<ParkGate> listmodel)
        {
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkGate parkgate in listmodel)
                    {

                        // This lookup uses GateID, so matching relies on the sender's GateID
                        // values and not on the local ID column.
                        string sql = "select ID from ParkGate where GateID=@GateID ";
                        cmd.ClearParameters();
                        cmd.AddParameter("GateID", parkgate.GateID);
                        // The reader's scope covers both branches, but each branch closes it
                        // explicitly before issuing its write.
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The reader is closed first so that the UPDATE can execute on the
                                // same connection.
                                reader.Close();
                                // The fourteen parameters below are matched to this text by their
                                // @ names. Each placeholder needs a parameter with exactly that
                                // name, such as PlateNumberAndCard.
                                sql = string.Format(@"update ParkGate set GateNo=@GateNo,GateName=@GateName,BoxID=@BoxID,IoState=@IoState,IsTempInOut=@IsTempInOut,IsEnterConfirm=@IsEnterConfirm,
                                OpenPlateBlurryMatch=@OpenPlateBlurryMatch,Remark=@Remark,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,IsNeedCapturePaper=@IsNeedCapturePaper,PlateNumberAndCard=@PlateNumberAndCard  
                                where GateID=@GateID ");

                                // Clearing removes the lookup's GateID binding before all the
                                // update values are bound. GateID is added again further down for
                                // the WHERE clause.
                                cmd.ClearParameters();
                                cmd.AddParameter("GateNo", parkgate.GateNo);
                                cmd.AddParameter("GateName", parkgate.GateName);
                                cmd.AddParameter("BoxID", parkgate.BoxID);
                                cmd.AddParameter("IoState", parkgate.IoState);
                                cmd.AddParameter("IsTempInOut", parkgate.IsTempInOut);
                                cmd.AddParameter("IsEnterConfirm", parkgate.IsEnterConfirm);
                                cmd.AddParameter("OpenPlateBlurryMatch", parkgate.OpenPlateBlurryMatch);
                                cmd.AddParameter("Remark", parkgate.Remark);
                                cmd.AddParameter("DataStatus", parkgate.DataStatus);
                                cmd.AddParameter("HaveUpdate", parkgate.HaveUpdate);
                                // The update time is the local time at write, not a value taken
                                // from the model.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("GateID", parkgate.GateID);
                                cmd.AddParameter("IsNeedCapturePaper", parkgate.IsNeedCapturePaper);
                                cmd.AddParameter("PlateNumberAndCard", parkgate.PlateNumberAndCard);
                                // A gate is reported only when the UPDATE touched at least one
                                // row.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = parkgate.GateID, ID = parkgate.ID });
                                }
                            }
                            else
                            {
                                // The reader is released before the INSERT is sent.
                                reader.Close();
                                // The INSERT lists the same columns as the UPDATE, with GateID
                                // included as a value, and the local ID is left for the database
                                // to supply.
                                sql = string.Format(@"insert into ParkGate(GateID,GateNo,GateName,BoxID,IoState,IsTempInOut,IsEnterConfirm,
                                                                OpenPlateBlurryMatch,Remark,DataStatus,LastUpdateTime,HaveUpdate,IsNeedCapturePaper,PlateNumberAndCard)
                                                                values(@GateID,@GateNo,@GateName,@BoxID,@IoState,@IsTempInOut,@IsEnterConfirm,
                                                                @OpenPlateBlurryMatch,@Remark,@DataStatus,@LastUpdateTime,@HaveUpdate,@IsNeedCapturePaper,@PlateNumberAndCard)");
                                cmd.ClearParameters();
                                cmd.AddParameter("GateID", parkgate.GateID);
                                cmd.AddParameter("GateNo", parkgate.GateNo);
                                cmd.AddParameter("GateName", parkgate.GateName);
                                cmd.AddParameter("BoxID", parkgate.BoxID);
                                cmd.AddParameter("IoState", parkgate.IoState);
                                cmd.AddParameter("IsTempInOut", parkgate.IsTempInOut);
                                cmd.AddParameter("IsEnterConfirm", parkgate.IsEnterConfirm);
                                cmd.AddParameter("OpenPlateBlurryMatch", parkgate.OpenPlateBlurryMatch);
                                cmd.AddParameter("Remark", parkgate.Remark);
                                cmd.AddParameter("DataStatus", parkgate.DataStatus);
                                cmd.AddParameter("HaveUpdate", parkgate.HaveUpdate);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("IsNeedCapturePaper", parkgate.IsNeedCapturePaper);
                                cmd.AddParameter("PlateNumberAndCard", parkgate.PlateNumberAndCard);
                                // On success the gate is reported by GateID and the sender's ID.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = parkgate.GateID, ID = parkgate.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the exception message and rethrown, which ends the
                // batch.
                logger.Fatal("上传下载通道信息异常：UploadParkGate()" + ex.Message + "\r\n");
                throw ex;
            }
            return results;

        }
        /// <summary>
        /// Upserts gate devices keyed on DeviceID, writing all the connection and feature fields
        /// from the model. UserPwd is written as given, and the value is never logged here.
        /// </summary>
        public List<UploadResult> UpdateParkDevice(List<ParkDevice> listmodel)
        {
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                // One operator covers the whole device batch, with the same clear, bind, execute
                // cycle repeated for each device.
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkDevice model in listmodel)
                    {

                        // Only whether a matching DeviceID row exists is used to choose between
                        // UPDATE and INSERT.
                        string sql = "select ID from ParkDevice where DeviceID=@DeviceID ";
                        cmd.ClearParameters();
                        cmd.AddParameter("DeviceID", model.DeviceID);
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The lookup reader must be closed before the UPDATE runs on this
                                // operator.
                                reader.Close();
                                // The UPDATE sets 23 columns, and DeviceID is used only as the
                                // WHERE key. Because GateID is overwritten, a device can be moved
                                // to another gate through this path.
                                sql = string.Format(@"update ParkDevice set GateID=@GateID,DeviceType=@DeviceType,PortType=@PortType,Baudrate=@Baudrate,SerialPort=@SerialPort,IpAddr=@IpAddr,
                                IpPort=@IpPort,UserName=@UserName,UserPwd=@UserPwd,NetID=@NetID,LedNum=@LedNum,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate
                                ,DeviceNo=@DeviceNo,OfflinePort=@OfflinePort,IsCapture=@IsCapture,IsSVoice=@IsSVoice,IsCarBit=@IsCarBit,ControllerType=@ControllerType,IsContestDev=@IsContestDev,DisplayMode=@DisplayMode,IsMonitor=@IsMonitor 
                                where DeviceID=@DeviceID ");

                                // Each of the 24 parameters below, DeviceID included, is matched
                                // by its @ name. Leaving one out would leave a placeholder in the
                                // SQL with no value.
                                cmd.ClearParameters();
                                cmd.AddParameter("GateID", model.GateID);
                                cmd.AddParameter("DeviceType", model.DeviceType);
                                cmd.AddParameter("PortType", model.PortType);
                                cmd.AddParameter("Baudrate", model.Baudrate);
                                cmd.AddParameter("SerialPort", model.SerialPort);
                                cmd.AddParameter("IpAddr", model.IpAddr);
                                cmd.AddParameter("IpPort", model.IpPort);
                                cmd.AddParameter("UserName", model.UserName);
                                cmd.AddParameter("UserPwd", model.UserPwd);
                                cmd.AddParameter("NetID", model.NetID);
                                cmd.AddParameter("LedNum", model.LedNum);
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                // LastUpdateTime is stamped from the local clock at write time.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("DeviceNo", model.DeviceNo);
                                cmd.AddParameter("OfflinePort", model.OfflinePort);
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("IsCapture", model.IsCapture);
                                cmd.AddParameter("IsSVoice", model.IsSVoice);
                                cmd.AddParameter("IsCarBit", model.IsCarBit);
                                cmd.AddParameter("ControllerType", model.ControllerType);
                                cmd.AddParameter("IsContestDev", model.IsContestDev);
                                cmd.AddParameter("DisplayMode", model.DisplayMode);
                                cmd.AddParameter("IsMonitor", model.IsMonitor);
                                // A device is reported only if the UPDATE affected at least one
                                // row.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // The reader is closed so the INSERT can execute on the same
                                // connection.
                                reader.Close();
                                // The INSERT supplies DeviceID plus the 23 columns the UPDATE
                                // sets, 24 values in all. The local ID is not part of the list.
                                sql = string.Format(@"insert into ParkDevice(DeviceID,GateID,DeviceType,PortType,Baudrate,SerialPort,IpAddr,
                                                                IpPort,UserName,UserPwd,NetID,LedNum,DataStatus,LastUpdateTime,HaveUpdate,DeviceNo,OfflinePort,IsCapture,IsSVoice,IsCarBit,ControllerType,IsContestDev,DisplayMode,IsMonitor)
                                                                values(@DeviceID,@GateID,@DeviceType,@PortType,@Baudrate,@SerialPort,@IpAddr,
                                                                @IpPort,@UserName,@UserPwd,@NetID,@LedNum,@DataStatus,@LastUpdateTime,@HaveUpdate,@DeviceNo,@OfflinePort,@IsCapture,@IsSVoice,@IsCarBit,@ControllerType,@IsContestDev,@DisplayMode,@IsMonitor)");
                                cmd.ClearParameters();
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("GateID", model.GateID);
                                cmd.AddParameter("DeviceType", model.DeviceType);
                                cmd.AddParameter("PortType", model.PortType);
                                cmd.AddParameter("Baudrate", model.Baudrate);
                                cmd.AddParameter("SerialPort", model.SerialPort);
                                cmd.AddParameter("IpAddr", model.IpAddr);
                                cmd.AddParameter("IpPort", model.IpPort);
                                cmd.AddParameter("UserName", model.UserName);
                                cmd.AddParameter("UserPwd", model.UserPwd);
                                cmd.AddParameter("NetID", model.NetID);
                                cmd.AddParameter("LedNum", model.LedNum);
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("DeviceNo", model.DeviceNo);
                                cmd.AddParameter("OfflinePort", model.OfflinePort);
                                cmd.AddParameter("IsCapture", model.IsCapture);
                                cmd.AddParameter("IsSVoice", model.IsSVoice);
                                cmd.AddParameter("IsCarBit", model.IsCarBit);
                                cmd.AddParameter("ControllerType", model.ControllerType);
                                cmd.AddParameter("IsContestDev", model.IsContestDev);
                                cmd.AddParameter("DisplayMode", model.DisplayMode);
                                cmd.AddParameter("IsMonitor", model.IsMonitor);
                                // A successful insert adds a result with the same shape as an
                                // update, DeviceID plus the sender's ID.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged under the UploadParkDevice label and rethrown.
                logger.Fatal("上传下载通道设备信息异常：UploadParkDevice()" + ex.Message + "\r\n");
                throw ex;
            }
            return results;

        }
        /// <summary>
        /// Upserts device parameter sets keyed on RecordID. Each returned result carries the
        /// parameter set's DeviceID as its RecordID, not the RecordID that was used to find the
        /// row.
        /// </summary>
        public List<UploadResult> UpdateParkDeviceParam(List<ParkDeviceParam> listmodel)
        {
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkDeviceParam model in listmodel)
                    {
                        // The lookup and the WHERE clause both use RecordID. DeviceID is only an
                        // ordinary column here and can change on update.
                        string sql = "select ID from ParkDeviceParam where RecordID=@RecordID ";
                        cmd.ClearParameters();
                        cmd.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The reader is closed first so the UPDATE can run on the same
                                // operator.
                                reader.Close();
                                // All 21 non-key columns are overwritten from the model in a
                                // single statement. Column names such as PloicFree and
                                // UnKonwCardType must match the parameter names exactly.
                                sql = string.Format(@"update ParkDeviceParam set DeviceID=@DeviceID,VipMode=@VipMode,TempMode=@TempMode,NetOffMode=@NetOffMode,VipDevMultIn=@VipDevMultIn,PloicFree=@PloicFree,
                                VipDutyDay=@VipDutyDay,OverDutyYorN=@OverDutyYorN,OverDutyDay=@OverDutyDay,SysID=@SysID,DevID=@DevID,SysInDev=@SysInDev,SysOutDev=@SysOutDev,SysParkNumber=@SysParkNumber
                                ,DevInorOut=@DevInorOut,SwipeInterval=@SwipeInterval,UnKonwCardType=@UnKonwCardType,LEDNumber=@LEDNumber,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate where RecordID=@RecordID ");

                                // The parameters are added in a different order from the SET list.
                                // Binding by name makes that order irrelevant.
                                cmd.ClearParameters();
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("VipMode", model.VipMode);
                                cmd.AddParameter("TempMode", model.TempMode);
                                cmd.AddParameter("NetOffMode", model.NetOffMode);
                                cmd.AddParameter("VipDevMultIn", model.VipDevMultIn);
                                cmd.AddParameter("PloicFree", model.PloicFree);
                                cmd.AddParameter("VipDutyDay", model.VipDutyDay);
                                cmd.AddParameter("OverDutyYorN", model.OverDutyYorN);
                                cmd.AddParameter("OverDutyDay", model.OverDutyDay);
                                cmd.AddParameter("SysID", model.SysID);
                                cmd.AddParameter("DevID", model.DevID);
                                cmd.AddParameter("SysInDev", model.SysInDev);
                                cmd.AddParameter("SysOutDev", model.SysOutDev);
                                // The write time comes from the local clock, not from the model.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("SysParkNumber", model.SysParkNumber);
                                cmd.AddParameter("DevInorOut", model.DevInorOut);
                                cmd.AddParameter("SwipeInterval", model.SwipeInterval);
                                cmd.AddParameter("UnKonwCardType", model.UnKonwCardType);
                                cmd.AddParameter("LEDNumber", model.LEDNumber);
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                cmd.AddParameter("RecordID", model.RecordID);
                                // A positive affected-row count is needed before this item appears
                                // in the results.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    // RecordID here is set from model.DeviceID. Two parameter sets
                                    // that belong to the same device therefore produce results
                                    // with the same RecordID and can only be told apart by ID.
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // The reader is released before the INSERT uses the connection.
                                reader.Close();
                                // The INSERT has 22 columns, including RecordID. It is bound below
                                // with the same names as the update, and RecordID is added last.
                                sql = string.Format(@"insert into ParkDeviceParam(RecordID,DeviceID,VipMode,TempMode,NetOffMode,VipDevMultIn,PloicFree,
                                VipDutyDay,OverDutyYorN,OverDutyDay,SysID,DevID,SysInDev,SysOutDev,SysParkNumber
                                ,DevInorOut,SwipeInterval,UnKonwCardType,LEDNumber,DataStatus,LastUpdateTime,HaveUpdate)
                                                                values(@RecordID,@DeviceID,@VipMode,@TempMode,@NetOffMode,@VipDevMultIn,@PloicFree,
                                @VipDutyDay,@OverDutyYorN,@OverDutyDay,@SysID,@DevID,@SysInDev,@SysOutDev,@SysParkNumber
                                ,@DevInorOut,@SwipeInterval,@UnKonwCardType,@LEDNumber,@DataStatus,@LastUpdateTime,@HaveUpdate)");
                                cmd.ClearParameters();
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("VipMode", model.VipMode);
                                cmd.AddParameter("TempMode", model.TempMode);
                                cmd.AddParameter("NetOffMode", model.NetOffMode);
                                cmd.AddParameter("VipDevMultIn", model.VipDevMultIn);
                                cmd.AddParameter("PloicFree", model.PloicFree);
                                cmd.AddParameter("VipDutyDay", model.VipDutyDay);
                                cmd.AddParameter("OverDutyYorN", model.OverDutyYorN);
                                cmd.AddParameter("OverDutyDay", model.OverDutyDay);
                                cmd.AddParameter("SysID", model.SysID);
                                cmd.AddParameter("DevID", model.DevID);
                                cmd.AddParameter("SysInDev", model.SysInDev);
                                cmd.AddParameter("SysOutDev", model.SysOutDev);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("SysParkNumber", model.SysParkNumber);
                                cmd.AddParameter("DevInorOut", model.DevInorOut);
                                cmd.AddParameter("SwipeInterval", model.SwipeInterval);
                                cmd.AddParameter("UnKonwCardType", model.UnKonwCardType);
                                cmd.AddParameter("LEDNumber", model.LEDNumber);
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                cmd.AddParameter("RecordID", model.RecordID);
                                // Successful inserts are reported with DeviceID and the model's
                                // ID, just like updates.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown. The message label matches the one used by
                // UpdateParkDevice, so log entries from the two methods share that label.
                logger.Fatal("上传下载通道设备参数信息异常：UploadParkDevice()" + ex.Message + "\r\n");
                throw ex;
            }
            return results;

        }

        /// <summary>
        /// Upserts device connection-state records keyed on RecordID. An unset DisconnectTime is
        /// written as NULL, and each result carries the record's DeviceID as its RecordID.
        /// </summary>
        public List<UploadResult> UpdateParkDeviceDetection(List<ParkDeviceDetection> listmodel)
        {
            List<UploadResult> results = new List<UploadResult>();
            try
            {
                using (DbOperator cmd = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkDeviceDetection model in listmodel)
                    {
                        // The lookup matches on RecordID, and the selected ID is not read.
                        string sql = "select ID from ParkDeviceDetection where RecordID=@RecordID ";
                        cmd.ClearParameters();
                        cmd.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = cmd.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The reader is closed before the UPDATE is issued on the same
                                // operator.
                                reader.Close();
                                // Seven columns are updated, and RecordID stays the key in the
                                // WHERE clause.
                                sql = string.Format(@"update ParkDeviceDetection set DeviceID=@DeviceID,ConnectionState=@ConnectionState,DisconnectTime=@DisconnectTime,
                                    DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,PKID=@PKID
                                where RecordID=@RecordID ");
                                cmd.ClearParameters();
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("ConnectionState", model.ConnectionState);
                                // DateTime.MinValue is the default of an unset DateTime, so a
                                // record that never had a disconnect time is stored as a database
                                // NULL rather than as year 0001. For example, a freshly
                                // constructed model with ConnectionState set and DisconnectTime
                                // left at its default writes NULL here.
                                if (model.DisconnectTime == DateTime.MinValue)
                                {
                                    cmd.AddParameter("DisconnectTime", DBNull.Value);
                                }
                                else
                                {
                                    // Any other value, even one that only just passes MinValue, is
                                    // written exactly as given.
                                    cmd.AddParameter("DisconnectTime", model.DisconnectTime);
                                }
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("PKID", model.PKID);
                                // The local clock supplies LastUpdateTime, as in every other
                                // method here.
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                cmd.AddParameter("RecordID", model.RecordID);
                                // An item is reported only when the UPDATE touched a row.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    // The result is keyed on DeviceID, the same way
                                    // UpdateParkDeviceParam reports its items.
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // The reader is released before the INSERT runs.
                                reader.Close();
                                // The INSERT writes eight columns, including RecordID and the
                                // nullable DisconnectTime.
                                sql = string.Format(@"insert into ParkDeviceDetection(RecordID,DeviceID,ConnectionState,DisconnectTime,
                                    DataStatus,LastUpdateTime,HaveUpdate,PKID)values(@RecordID,@DeviceID,@ConnectionState,@DisconnectTime,
                                    @DataStatus,@LastUpdateTime,@HaveUpdate,@PKID)");
                                cmd.ClearParameters();
                                cmd.AddParameter("DeviceID", model.DeviceID);
                                cmd.AddParameter("ConnectionState", model.ConnectionState);
                                // The same MinValue-to-NULL rule applies on insert, so new and
                                // updated rows store an unset disconnect time the same way.
                                if (model.DisconnectTime == DateTime.MinValue)
                                {
                                    cmd.AddParameter("DisconnectTime", DBNull.Value);
                                }
                                else
                                {
                                    cmd.AddParameter("DisconnectTime", model.DisconnectTime);
                                }
                                cmd.AddParameter("PKID", model.PKID);
                                cmd.AddParameter("DataStatus", model.DataStatus);
                                cmd.AddParameter("LastUpdateTime", DateTime.Now);
                                cmd.AddParameter("HaveUpdate", model.HaveUpdate);
                                cmd.AddParameter("RecordID", model.RecordID);
                                // A successful insert is reported as DeviceID plus the sender's
                                // ID.
                                if (cmd.ExecuteNonQuery(sql) > 0)
                                {
                                    results.Add(new UploadResult { RecordID = model.DeviceID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged under the UploadParkDeviceDetection label and then
                // rethrown.
                logger.Fatal("上传设备实时检测信息异常：UploadParkDeviceDetection()" + ex.Message + "\r\n");
                throw ex;
            }
            // This returns only after every detection record was processed. Items whose write
            // affected no rows are absent from the list.
            return results;

        }
    }
}
