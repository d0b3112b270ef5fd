/*
 * Stores batches of synced records into five local tables (JianHangConfig, BaseCompany,
 * BaseVillage, BaseParkinfo and BasePassRemark) as upserts. Each list method opens one DbOperator
 * for the whole batch. For each model it runs a SELECT on that table's key, closes the reader, and
 * then runs an UPDATE if a row came back or an INSERT if none did. A model appears in the returned
 * UploadResult list only when its write affected at least one row, so any model missing from the
 * result was not stored. The list methods log and rethrow failures, while UploadParkinfoCarBitNum
 * only updates three counters on one park and answers with a bool.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Utilities;
using Common.Services;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.Entities.YinHang;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 上传银行验签信息
        /// </summary>
        public List<UploadResult> UpdateJianHangConfig(List<JianHangConfig> listmodel)
        {
            // Upserts bank verification config rows keyed on RecordID. Unlike the other list
            // methods, it takes LastUpdateTime and CreateTime from the model instead of the clock,
            // so the stored timestamps mirror the sender's. An empty list returns an empty result.
            // A null list makes the foreach throw, and the catch logs and rethrows that error.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                // One operator carries the lookup and the write for every model in the batch, so
                // parameters are cleared before each command to keep values from leaking between
                // models.
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    // Models are processed in list order. If the same RecordID appears twice, the
                    // first pass inserts it and the second updates it, so two result entries come
                    // back for one key.
                    foreach (JianHangConfig model in listmodel)
                    {
                        // Only the existence of a row matters here; the ID column is never read.
                        // Any match, even several rows with the same RecordID, sends the model
                        // down the update path.
                        string sql = "select ID from JianHangConfig where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            // Read() returns true when at least one row has this RecordID, which
                            // picks the UPDATE branch; otherwise the INSERT branch runs.
                            if (reader.Read())
                            {
                                // The reader is closed before the next command runs on the same
                                // operator, because many ADO.NET providers refuse a second command
                                // while a data reader is still open on the connection.
                                reader.Close();
                                // string.Format is called with no arguments, so it returns this
                                // SQL unchanged only because the text holds no braces. A literal
                                // brace added here would make it throw a FormatException.
                                sql = string.Format(@"update JianHangConfig set VID=@VID,PublicKey=@PublicKey,MERCHANTID=@MERCHANTID,POSID=@POSID,BRANCHID=@BRANCHID,TXCODE=@TXCODE,RETURNTYPE=@RETURNTYPE,TIMEOUT=@TIMEOUT,Status=@Status,CreateTime=@CreateTime,  
                                              LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate  where RecordID=@RecordID ");
                                // The lookup's RecordID parameter is cleared and added again
                                // because the UPDATE needs a fresh set of all thirteen named
                                // values.
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("PublicKey", model.PublicKey);
                                oper.AddParameter("MERCHANTID", model.MERCHANTID);
                                oper.AddParameter("POSID", model.POSID);
                                oper.AddParameter("BRANCHID", model.BRANCHID);
                                oper.AddParameter("TXCODE", model.TXCODE);
                                oper.AddParameter("RETURNTYPE", model.RETURNTYPE);
                                oper.AddParameter("TIMEOUT", model.TIMEOUT);
                                oper.AddParameter("Status", model.Status);
                                oper.AddParameter("CreateTime", model.CreateTime);
                                oper.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                // An affected count of zero, for instance if the row was removed
                                // between the SELECT and this UPDATE, leaves the model out of the
                                // result without raising an error.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    // RecordID echoes the table key and ID echoes the caller's own
                                    // model.ID, not any database ID. The caller matches results to
                                    // its records through this pair.
                                    bl.Add(new UploadResult() {RecordID=model.RecordID,ID=model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert lists no ID column, so ID is left to the database. It
                                // writes the same thirteen values as the update, with RecordID as
                                // a stored column instead of a filter.
                                sql = string.Format(@"insert into JianHangConfig(RecordID,VID,PublicKey,MERCHANTID,POSID,BRANCHID,TXCODE,RETURNTYPE,TIMEOUT,Status,CreateTime,LastUpdateTime,HaveUpdate )
                                                                values(@RecordID,@VID,@PublicKey,@MERCHANTID,@POSID,@BRANCHID,@TXCODE,@RETURNTYPE,@TIMEOUT,@Status,@CreateTime,@LastUpdateTime,@HaveUpdate)");
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("PublicKey", model.PublicKey);
                                oper.AddParameter("MERCHANTID", model.MERCHANTID);
                                oper.AddParameter("POSID", model.POSID);
                                oper.AddParameter("BRANCHID", model.BRANCHID);
                                oper.AddParameter("TXCODE", model.TXCODE);
                                oper.AddParameter("RETURNTYPE", model.RETURNTYPE);
                                oper.AddParameter("TIMEOUT", model.TIMEOUT);
                                oper.AddParameter("Status", model.Status);
                                oper.AddParameter("CreateTime", model.CreateTime);
                                oper.AddParameter("LastUpdateTime", model.LastUpdateTime);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }                            
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, the exception is rethrown and the partial result list is dropped.
                // Rows written earlier in the batch stay written, since no transaction wraps the
                // loop.
                logger.Fatal("上传下载验签信息异常：UploadJianHangConfig()" + ex.Message + "\r\n");
                throw ex;
            }
            // The count of this list can be lower than listmodel's count; the missing models are
            // those whose write affected no rows.
            return bl;
        }
        /// <summary>
        /// Upserts companies keyed on CPID, using the same select, close and write sequence. Both
        /// paths stamp LastUpdateTime with the local DateTime.Now and ignore the model's own value.
        /// Each result pairs the CPID with the model's ID.
        /// </summary>
        public List<UploadResult> UpdateBaseCompany(List<BaseCompany> listmodel)
        {
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    // One model at a time: a duplicate CPID later in the list hits the update
                    // branch, because the earlier insert has already created the row.
                    foreach (BaseCompany model in listmodel)
                    {
                        // CPID is the match key here, so the RecordID reported back for a company
                        // is its CPID.
                        string sql = "select ID from BaseCompany where CPID=@CPID ";
                        oper.ClearParameters();
                        oper.AddParameter("CPID", model.CPID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Every column except CPID is overwritten with the model's value,
                                // including Secretkey and DataStatus. There is no partial update,
                                // so the caller must send complete models.
                                sql = string.Format(@"update BaseCompany set CPName=@CPName,CityID=@CityID,Address=@Address,LinkMan=@LinkMan,Mobile=@Mobile,MasterID=@MasterID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,Secretkey=@Secretkey  
                                                where CPID=@CPID ");
                                oper.ClearParameters();
                                oper.AddParameter("CPName", model.CPName);
                                oper.AddParameter("CityID", model.CityID);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("MasterID", model.MasterID);
                                // DateTime.Now is local server time, not UTC, and is evaluated
                                // separately for each model, so rows in one batch can carry
                                // slightly different stamps.
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);                          
                                oper.AddParameter("DataStatus", model.DataStatus);                        
                                // CPID is added after the other values although it is the WHERE
                                // key. The statement relies on the parameters binding by name
                                // rather than by position.
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.CPID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert writes the same eleven columns as the update, with
                                // CPID as a stored value and ID left to the database.
                                sql = string.Format(@"insert into BaseCompany(CPID,CPName,CityID,Address,LinkMan,Mobile,MasterID,LastUpdateTime,HaveUpdate,DataStatus,Secretkey )
                                                                values(@CPID,@CPName,@CityID,@Address,@LinkMan,@Mobile,@MasterID,@LastUpdateTime,@HaveUpdate,@DataStatus,@Secretkey)");
                                oper.ClearParameters();
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("CPName", model.CPName);
                                oper.AddParameter("CityID", model.CityID);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("MasterID", model.MasterID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.CPID, ID = model.ID });
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows like the other list methods. Rows already written for earlier
                // companies in the batch remain.
                logger.Fatal("上传下载公司信息异常：UploadBaseCompany()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// Upserts residential compounds keyed on VID with the usual select, close and write
        /// sequence. LastUpdateTime is again taken from DateTime.Now. CPID is stored as an ordinary
        /// column, and nothing here checks that a matching BaseCompany row exists.
        /// </summary>
        public List<UploadResult> UpdateBaseVillage(List<BaseVillage> listmodel)
        {
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (BaseVillage model in listmodel)
                    {
                        // VID is the lookup key, and it is also what comes back as RecordID in
                        // each result.
                        string sql = "select ID from BaseVillage where VID=@VID ";
                        oper.ClearParameters();
                        oper.AddParameter("VID", model.VID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Thirteen columns take the model's values, or the clock for
                                // LastUpdateTime. VID appears only in the WHERE clause, so an
                                // update never changes the key.
                                sql = string.Format(@"update BaseVillage set VNo=@VNo,VName=@VName,CPID=@CPID,LinkMan=@LinkMan,Mobile=@Mobile,Address=@Address,Coordinate=@Coordinate,ProxyNo=@ProxyNo,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus  
                                               ,IsBoxWatch=@IsBoxWatch,Secretkey=@Secretkey where VID=@VID ");
                                oper.ClearParameters();
                                oper.AddParameter("VNo", model.VNo);
                                oper.AddParameter("VName", model.VName);
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("Coordinate", model.Coordinate);
                                oper.AddParameter("ProxyNo", model.ProxyNo);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);         
                                // VID is added among the SET values even though it belongs to the
                                // WHERE clause. Binding by name makes the order irrelevant.
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("IsBoxWatch", model.IsBoxWatch);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.VID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert writes fourteen columns, the thirteen from the update
                                // plus VID.
                                sql = string.Format(@"insert into BaseVillage(VID,VNo,VName,CPID,LinkMan,Mobile,Address,Coordinate,ProxyNo,LastUpdateTime,HaveUpdate,DataStatus,IsBoxWatch,Secretkey  )
                                                                values(@VID,@VNo,@VName,@CPID,@LinkMan,@Mobile,@Address,@Coordinate,@ProxyNo,@LastUpdateTime,@HaveUpdate,@DataStatus,@IsBoxWatch,@Secretkey)");
                                oper.ClearParameters();
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("VNo", model.VNo);
                                oper.AddParameter("VName", model.VName);
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("Coordinate", model.Coordinate);
                                oper.AddParameter("ProxyNo", model.ProxyNo);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                oper.AddParameter("IsBoxWatch", model.IsBoxWatch);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.VID, ID = model.ID });
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows, dropping the partial result list for the caller.
                logger.Fatal("上传下载小区信息异常：UploadBaseVillage()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }
        /// <summary>
        /// Upserts parks keyed on PKID across more than forty columns. Three platform connection
        /// fields get fallbacks on both paths: a PlatformMqttPort of 0, or a PlatformMqttIP or
        /// PlatformIP that IsEmpty() reports as empty, is replaced by the matching CompanyServices
        /// value before it is stored. PlatformPort has no fallback and is stored as given.
        /// </summary>
        public List<UploadResult> UpdateBaseParkinfo(List<BaseParkinfo> listmodel)
        {
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (BaseParkinfo model in listmodel)
                    {
                        // PKID is the lookup key and is reported back as RecordID.
                        string sql = "select ID from BaseParkinfo where PKID=@PKID ";
                        oper.ClearParameters();
                        oper.AddParameter("PKID", model.PKID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Any column added to this SET list also needs its AddParameter
                                // call below and a matching entry in the insert. Otherwise one of
                                // the two commands refers to a parameter that was never added.
                                sql = string.Format(@"update BaseParkinfo set PKNo=@PKNo,PKName=@PKName,CarBitNum=@CarBitNum,CarBitNumLeft=@CarBitNumLeft,CarBitNumFixed=@CarBitNumFixed,SpaceBitNum=@SpaceBitNum,CenterTime=@CenterTime,AllowLoseDisplay=@AllowLoseDisplay,LinkMan=@LinkMan,
                                                Mobile=@Mobile ,Address=@Address,Coordinate=@Coordinate,MobilePay=@MobilePay,MobileLock=@MobileLock,IsParkingSpace=@IsParkingSpace,IsReverseSeekingVehicle=@IsReverseSeekingVehicle,
                                                 FeeRemark=@FeeRemark,OnLine=@OnLine,Remark=@Remark,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,CityID=@CityID,VID=@VID,DataStatus=@DataStatus,DataSaveDays=@DataSaveDays,
                                                PictureSaveDays=@PictureSaveDays,IsOnLineGathe=@IsOnLineGathe,IsLine=@IsLine,ExpiredAdvanceRemindDay=@ExpiredAdvanceRemindDay,PoliceFree=@PoliceFree,OnlineDiscount=@OnlineDiscount,IsOnlineDiscount=@IsOnlineDiscount,IsNoPlateConfirm=@IsNoPlateConfirm    
                                                ,OuterringCharge=@OuterringCharge,MonthCarTurnTempEnterType=@MonthCarTurnTempEnterType,EncryptionModel=@EncryptionModel,Secretkey=@Secretkey,CalculationFee=@CalculationFee,NewFeeUnit=@NewFeeUnit,ReserveBitNum=@ReserveBitNum,
                                               PlatformMqttIP=@PlatformMqttIP,PlatformIP=@PlatformIP,PlatformPort=@PlatformPort,PlatformMqttPort=@PlatformMqttPort where PKID=@PKID ");
                                oper.ClearParameters();
                                oper.AddParameter("PKNo", model.PKNo);
                                oper.AddParameter("PKName", model.PKName);
                                oper.AddParameter("CarBitNum", model.CarBitNum);
                                oper.AddParameter("CarBitNumLeft", model.CarBitNumLeft);
                                oper.AddParameter("CarBitNumFixed", model.CarBitNumFixed);
                                oper.AddParameter("SpaceBitNum", model.SpaceBitNum);
                                oper.AddParameter("CenterTime", model.CenterTime);
                                oper.AddParameter("AllowLoseDisplay", model.AllowLoseDisplay);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("Coordinate", model.Coordinate);
                                oper.AddParameter("MobilePay", model.MobilePay);
                                oper.AddParameter("MobileLock", model.MobileLock);
                                oper.AddParameter("IsParkingSpace", model.IsParkingSpace);
                                oper.AddParameter("IsReverseSeekingVehicle", model.IsReverseSeekingVehicle);
                                oper.AddParameter("FeeRemark", model.FeeRemark);
                                oper.AddParameter("OnLine", model.OnLine);
                                oper.AddParameter("Remark", model.Remark);
                                // LastUpdateTime comes from the local clock here too, so the
                                // model's own timestamp never reaches BaseParkinfo.
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("CityID", model.CityID);
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                oper.AddParameter("DataSaveDays", model.DataSaveDays);
                                oper.AddParameter("PictureSaveDays", model.PictureSaveDays);
                                oper.AddParameter("IsOnLineGathe", model.IsOnLineGathe);
                                oper.AddParameter("IsLine", model.IsLine);
                                // PKID is added in the middle of the list although it is the WHERE
                                // key; the command relies on binding by name.
                                oper.AddParameter("PKID", model.PKID);
                                oper.AddParameter("ExpiredAdvanceRemindDay", model.ExpiredAdvanceRemindDay);
                                oper.AddParameter("PoliceFree", model.PoliceFree);
                                oper.AddParameter("OnlineDiscount", model.OnlineDiscount);
                                oper.AddParameter("IsOnlineDiscount", model.IsOnlineDiscount);
                                oper.AddParameter("IsNoPlateConfirm", model.IsNoPlateConfirm);
                                oper.AddParameter("OuterringCharge", model.OuterringCharge);
                                oper.AddParameter("MonthCarTurnTempEnterType", model.MonthCarTurnTempEnterType);
                                oper.AddParameter("EncryptionModel", model.EncryptionModel);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                oper.AddParameter("CalculationFee", model.CalculationFee);
                                oper.AddParameter("NewFeeUnit", model.NewFeeUnit);
                                oper.AddParameter("ReserveBitNum", model.ReserveBitNum);
                                // Zero counts as not set. For example, a model with
                                // PlatformMqttPort 0 stores CompanyServices.PlatformMqttPort,
                                // while one with 1883 stores 1883. A port of 0 therefore can never
                                // be stored through this path.
                                oper.AddParameter("PlatformMqttPort", model.PlatformMqttPort == 0 ? CompanyServices.PlatformMqttPort : model.PlatformMqttPort);
                                // The two addresses use the same pattern but test with IsEmpty()
                                // instead of a zero check, and any value IsEmpty() does not flag
                                // wins over the CompanyServices default.
                                oper.AddParameter("PlatformMqttIP", model.PlatformMqttIP.IsEmpty() ? CompanyServices.PlatformMqttIP : model.PlatformMqttIP);
                                oper.AddParameter("PlatformIP", model.PlatformIP.IsEmpty() ? CompanyServices.PlatformIP : model.PlatformIP);
                                // PlatformPort is passed through untouched, so a 0 here is stored
                                // as 0, unlike PlatformMqttPort.
                                oper.AddParameter("PlatformPort", model.PlatformPort);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.PKID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert repeats every column from the update and adds PKID as
                                // a stored value. The column list and the values list must stay in
                                // the same order, because they are matched by position.
                                sql = string.Format(@"insert into BaseParkinfo(PKID,PKNo,PKName,CarBitNum,CarBitNumLeft,CarBitNumFixed,SpaceBitNum,CenterTime,AllowLoseDisplay,LinkMan,
                                                                Mobile ,Address,Coordinate,MobilePay,MobileLock,IsParkingSpace,IsReverseSeekingVehicle,
                                                                FeeRemark,OnLine,Remark,LastUpdateTime,HaveUpdate,CityID,VID,DataStatus,DataSaveDays,
                                                                PictureSaveDays,IsOnLineGathe,IsLine,ExpiredAdvanceRemindDay,PoliceFree,OnlineDiscount,IsOnlineDiscount,IsNoPlateConfirm,OuterringCharge,MonthCarTurnTempEnterType,EncryptionModel,Secretkey,CalculationFee,NewFeeUnit,ReserveBitNum,PlatformMqttPort,PlatformMqttIP,PlatformIP,PlatformPort)
                                                                values(@PKID,@PKNo,@PKName,@CarBitNum,@CarBitNumLeft,@CarBitNumFixed,@SpaceBitNum,@CenterTime,@AllowLoseDisplay,@LinkMan,
                                                                @Mobile ,@Address,@Coordinate,@MobilePay,@MobileLock,@IsParkingSpace,@IsReverseSeekingVehicle,
                                                                @FeeRemark,@OnLine,@Remark,@LastUpdateTime,@HaveUpdate,@CityID,@VID,@DataStatus,@DataSaveDays,
                                                                @PictureSaveDays,@IsOnLineGathe,@IsLine,@ExpiredAdvanceRemindDay,@PoliceFree,@OnlineDiscount,@IsOnlineDiscount,@IsNoPlateConfirm,@OuterringCharge,@MonthCarTurnTempEnterType,@EncryptionModel,@Secretkey,@CalculationFee,@NewFeeUnit,@ReserveBitNum,@PlatformMqttPort,@PlatformMqttIP,@PlatformIP,@PlatformPort)");
                                oper.ClearParameters();
                                oper.AddParameter("PKID", model.PKID);
                                oper.AddParameter("PKNo", model.PKNo);
                                oper.AddParameter("PKName", model.PKName);
                                oper.AddParameter("CarBitNum", model.CarBitNum);
                                oper.AddParameter("CarBitNumLeft", model.CarBitNumLeft);
                                oper.AddParameter("CarBitNumFixed", model.CarBitNumFixed);
                                oper.AddParameter("SpaceBitNum", model.SpaceBitNum);
                                oper.AddParameter("CenterTime", model.CenterTime);
                                oper.AddParameter("AllowLoseDisplay", model.AllowLoseDisplay);
                                oper.AddParameter("LinkMan", model.LinkMan);
                                oper.AddParameter("Mobile", model.Mobile);
                                oper.AddParameter("Address", model.Address);
                                oper.AddParameter("Coordinate", model.Coordinate);
                                oper.AddParameter("MobilePay", model.MobilePay);
                                oper.AddParameter("MobileLock", model.MobileLock);
                                oper.AddParameter("IsParkingSpace", model.IsParkingSpace);
                                oper.AddParameter("IsReverseSeekingVehicle", model.IsReverseSeekingVehicle);
                                oper.AddParameter("FeeRemark", model.FeeRemark);
                                oper.AddParameter("OnLine", model.OnLine);
                                oper.AddParameter("Remark", model.Remark);
                                // The insert path also stamps LastUpdateTime with DateTime.Now, so
                                // a new park and an updated park get timestamps the same way.
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("CityID", model.CityID);
                                oper.AddParameter("VID", model.VID);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                oper.AddParameter("DataSaveDays", model.DataSaveDays);
                                oper.AddParameter("PictureSaveDays", model.PictureSaveDays);
                                oper.AddParameter("IsOnLineGathe", model.IsOnLineGathe);
                                oper.AddParameter("IsLine", model.IsLine);
                                oper.AddParameter("ExpiredAdvanceRemindDay", model.ExpiredAdvanceRemindDay);
                                oper.AddParameter("PoliceFree", model.PoliceFree);
                                oper.AddParameter("OnlineDiscount", model.OnlineDiscount);
                                oper.AddParameter("IsOnlineDiscount", model.IsOnlineDiscount);
                                oper.AddParameter("IsNoPlateConfirm", model.IsNoPlateConfirm);
                                oper.AddParameter("OuterringCharge", model.OuterringCharge);
                                oper.AddParameter("MonthCarTurnTempEnterType", model.MonthCarTurnTempEnterType);
                                oper.AddParameter("EncryptionModel", model.EncryptionModel);
                                oper.AddParameter("Secretkey", model.Secretkey);
                                oper.AddParameter("CalculationFee", model.CalculationFee);
                                oper.AddParameter("NewFeeUnit", model.NewFeeUnit);
                                oper.AddParameter("ReserveBitNum", model.ReserveBitNum);
                                // These fallbacks repeat the update path's, so a newly inserted
                                // park gets the same platform defaults as an updated one.
                                oper.AddParameter("PlatformMqttPort", model.PlatformMqttPort == 0 ? CompanyServices.PlatformMqttPort : model.PlatformMqttPort);
                                oper.AddParameter("PlatformMqttIP", model.PlatformMqttIP.IsEmpty() ? CompanyServices.PlatformMqttIP : model.PlatformMqttIP);
                                oper.AddParameter("PlatformIP", model.PlatformIP.IsEmpty() ? CompanyServices.PlatformIP : model.PlatformIP);
                                oper.AddParameter("PlatformPort", model.PlatformPort);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.PKID, ID = model.ID });
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows; earlier parks in the batch remain written.
                logger.Fatal("上传下载车场信息异常：UploadBaseParkinfo()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// Updates only the three space counters of one park and leaves LastUpdateTime, HaveUpdate
        /// and every other column alone. It returns false when no row has that PKID or when any
        /// exception occurs. Unlike the list methods, it logs and swallows errors, so callers see
        /// only the bool.
        /// </summary>
        public bool UploadParkinfoCarBitNum(string PKID, int CarBitNumLeft, int CarBitNumFixed, int SpaceBitNum)
        {
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    // There is no existence check and no insert, so an unknown PKID affects zero
                    // rows and the row is never created.
                    string sql = @"update BaseParkinfo set CarBitNumLeft=@CarBitNumLeft,CarBitNumFixed=@CarBitNumFixed,SpaceBitNum=@SpaceBitNum where  PKID=@PKID";
                    oper.ClearParameters();
                    oper.AddParameter("PKID", PKID);
                    oper.AddParameter("CarBitNumLeft", CarBitNumLeft);
                    oper.AddParameter("CarBitNumFixed", CarBitNumFixed);
                    oper.AddParameter("SpaceBitNum", SpaceBitNum);
                    // Zero affected rows maps to false. Any positive count maps to true, including
                    // a count above one if several rows shared the PKID.
                    if (oper.ExecuteNonQuery(sql) <= 0)
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Returning false here makes a database failure look the same to the caller as a
                // missing park; only the log tells the two apart.
                logger.Fatal("上传车场车位信息异常：UploadParkinfoCarBitNum()" + ex.Message + "\r\n");
                return false;
            }
        }

        /// <summary>
        /// Upserts pass remark rows keyed on RecordID with the usual select, close and write
        /// sequence. PKID is stored as an ordinary column, and LastUpdateTime is stamped with
        /// DateTime.Now on both paths.
        /// </summary>
        public List<UploadResult> UpdateBasePassRemark(List<BasePassRemark> listmodel)
        {
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (BasePassRemark model in listmodel)
                    {
                        // RecordID is the lookup key, and the result echoes it alongside the
                        // model's own ID.
                        string sql = "select ID from BasePassRemark where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Six columns change, including PKID, so an update can move a
                                // remark to another park. RecordID stays as the WHERE key only.
                                sql = string.Format(@"update BasePassRemark set PassType=@PassType,Remark=@Remark,PKID=@PKID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus
                                where RecordID=@RecordID ");
                                oper.ClearParameters();
                                oper.AddParameter("PassType", model.PassType);
                                oper.AddParameter("Remark", model.Remark);
                                oper.AddParameter("PKID", model.PKID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // RecordID is added last even though the SQL names it last only in
                                // the WHERE clause; binding by name keeps this order harmless.
                                oper.AddParameter("RecordID", model.RecordID);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert writes seven columns, the six from the update plus
                                // RecordID, and leaves ID to the database.
                                sql = string.Format(@"insert into BasePassRemark(RecordID,PassType,Remark,PKID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@RecordID,@PassType,@Remark,@PKID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("PassType", model.PassType);
                                oper.AddParameter("Remark", model.Remark);
                                oper.AddParameter("PKID", model.PKID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows like the other list methods, so the caller gets the exception
                // and no partial result.
                logger.Fatal("上传下载车场放行描述异常：UploadBasePassRemark()" + ex.Message + "\r\n");
                throw ex;
            }
            // Holds only the remarks whose insert or update affected a row.
            return bl;
        }
    }
}
