/*
 * Applies lists of records downloaded from the platform to the local database, with one upsert
 * method per table: parking grants, grant suspension plans, employees, employee plates, sellers
 * and seller discount vouchers. Each method opens one DbOperator for the whole batch. For every
 * record it looks the row up by its business key, closes the reader, then runs either an UPDATE
 * keyed on that value or an INSERT, clearing and rebuilding the shared parameter collection before
 * each statement. Only records whose statement changed at least one row come back as UploadResult
 * entries pairing the business key with the record's ID. DateTime.MinValue is stored as NULL,
 * LastUpdateTime is stamped with the local clock, and any exception is logged and rethrown, which
 * ends the batch.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Parking;
using Common.Utilities;
using Common.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// 更新从平台下载的数据状态
    /// </summary>
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 上传车场授权信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkGrant(List<ParkGrant> listmodel)
        {
            // Gets one entry for each record the database reported as changed, so its count can be
            // smaller than listmodel's when records are skipped or a statement affects zero rows.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                // One connection serves every record in the batch, and its parameter collection is
                // reused by every command, which is why each lookup, update and insert starts with
                // ClearParameters.
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // A null listmodel makes this foreach throw inside the try, so it is logged
                    // and rethrown like a database error. An empty list opens the connection, runs
                    // nothing and returns an empty result.
                    foreach (ParkGrant ParkGrant in listmodel)
                    {
                        // Records without a GID are skipped silently and produce no UploadResult,
                        // because GID is the key for the lookup, the update and the result.
                        if (ParkGrant.GID != null)
                        {
                            // The stored dates are read along with ID because the update branch
                            // compares the stored end date with the downloaded one before choosing
                            // which validity period to keep.
                            StringBuilder sql = new StringBuilder(@"select ID,BeginDate,EndDate from ParkGrant where GID=@GID ");
                            // Parameters from the previous record's statements are still on the
                            // operator and must be dropped before binding this lookup.
                            dbOperator.ClearParameters();
                            dbOperator.AddParameter("GID", ParkGrant.GID);
                            using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                            {
                                // A row with this GID means update, otherwise insert. Only the
                                // first matching row is read, but the UPDATE below filters on GID
                                // alone, so it would change every row sharing that GID.
                                if (rd.Read())
                                {
                                    // Maps the current row into a model that carries the stored
                                    // BeginDate and EndDate. This must happen before the reader is
                                    // closed on the next line.
                                    ParkGrant m = DataReaderToModel<ParkGrant>.ToModel(rd);

                                    // The reader is closed before another command runs on the same
                                    // operator, because an ADO.NET connection normally cannot
                                    // execute a command while a reader is still open on it. The
                                    // using block disposes it again afterwards.
                                    rd.Close();
                                    // Every listed column is overwritten from the download, except
                                    // BeginDate and EndDate, which may keep their stored values
                                    // depending on the comparison below.
                                    sql = new StringBuilder(string.Format(@"update ParkGrant set PKID=@PKID,BeginDate=@BeginDate,EndDate=@EndDate,CarTypeID=@CarTypeID,
                                CarModelID=@CarModelID,PKLot=@PKLot,PlateID=@PlateID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,ComdState=@ComdState,
                                AreaIDS=@AreaIDS,GateID=@GateID,State=@State,DataStatus=@DataStatus,PKLotNum=@PKLotNum  
                                where GID=@GID "));
                                    // Removes the GID bound for the lookup. GID is added again
                                    // further down for the WHERE clause.
                                    dbOperator.ClearParameters();
                                    dbOperator.AddParameter("PKID", ParkGrant.PKID);
                                    // The later end date wins. If the stored end is ten days
                                    // before the downloaded one, or equal to it, both downloaded
                                    // dates are written. If the stored end is ten days after it,
                                    // the stored begin and end are kept. Begin dates are never
                                    // compared; they follow whichever end date won.
                                    if (m.EndDate <= ParkGrant.EndDate)//下载授权的有效时间服务器大，则按照下载的授权更新服务器授权
                                    {
                                        // DateTime.MinValue marks an unset date in the model and
                                        // is written as NULL rather than as that literal value.
                                        if (ParkGrant.BeginDate == System.DateTime.MinValue)
                                        {
                                            dbOperator.AddParameter("BeginDate", DBNull.Value);
                                        }
                                        else
                                        {
                                            dbOperator.AddParameter("BeginDate", ParkGrant.BeginDate);
                                        }
                                        // Same rule for the end date: an unset downloaded EndDate
                                        // becomes NULL, so a record with no end replaces any
                                        // stored end.
                                        if (ParkGrant.EndDate == System.DateTime.MinValue)
                                        {
                                            dbOperator.AddParameter("EndDate", DBNull.Value);
                                        }
                                        else
                                        {
                                            dbOperator.AddParameter("EndDate", ParkGrant.EndDate);
                                        }
                                    }
                                    else
                                    {
                                        // Keeps the stored period. A stored BeginDate that came
                                        // back as DateTime.MinValue is written as NULL. The cast
                                        // to object is required because DBNull and DateTime share
                                        // no common type for the conditional operator.
                                        dbOperator.AddParameter("BeginDate", m.BeginDate == System.DateTime.MinValue ? (object)DBNull.Value : m.BeginDate);
                                        // The stored EndDate is passed back unchanged, with no
                                        // MinValue mapping on this path.
                                        dbOperator.AddParameter("EndDate", m.EndDate);
                                    }
                                    dbOperator.AddParameter("CarTypeID", ParkGrant.CarTypeID);
                                    dbOperator.AddParameter("CarModelID", ParkGrant.CarModelID);
                                    dbOperator.AddParameter("PKLot", ParkGrant.PKLot);
                                    dbOperator.AddParameter("PlateID", ParkGrant.PlateID);
                                    // LastUpdateTime always comes from the local clock at write
                                    // time, never from the downloaded record, in both branches and
                                    // in every method below.
                                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                    dbOperator.AddParameter("HaveUpdate", ParkGrant.HaveUpdate);
                                    dbOperator.AddParameter("ComdState", ParkGrant.ComdState);
                                    dbOperator.AddParameter("AreaIDS", ParkGrant.AreaIDS);
                                    dbOperator.AddParameter("GateID", ParkGrant.GateID);
                                    dbOperator.AddParameter("State", ParkGrant.State);
                                    dbOperator.AddParameter("DataStatus", ParkGrant.DataStatus);
                                    // GID is bound last, for the WHERE clause; PKLotNum follows it
                                    // but is still a SET column.
                                    dbOperator.AddParameter("GID", ParkGrant.GID);
                                    dbOperator.AddParameter("PKLotNum", ParkGrant.PKLotNum);
                                    // A positive affected-row count is the only condition for
                                    // reporting success. The ID in the result comes from the
                                    // downloaded model, not from the local row read above.
                                    if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                    {
                                        list.Add(new UploadResult() { RecordID = ParkGrant.GID, ID = ParkGrant.ID });
                                    }
                                }
                                else
                                {
                                    // No local row has this GID, so the downloaded record is
                                    // inserted with its own dates, without any end-date
                                    // comparison.
                                    rd.Close();
                                    // The insert lists the same columns the update sets, plus GID,
                                    // so a later download of the same GID takes the update path.
                                    sql = new StringBuilder(string.Format(@"insert into ParkGrant(GID,PKID,BeginDate,EndDate,CarTypeID,
                                                                CarModelID,PKLot,PlateID,LastUpdateTime,HaveUpdate,ComdState,AreaIDS,GateID,State,DataStatus,PKLotNum )
                                                                values(@GID,@PKID,@BeginDate,@EndDate,@CarTypeID,
                                                                @CarModelID,@PKLot,@PlateID,@LastUpdateTime,@HaveUpdate,@ComdState,@AreaIDS,@GateID,@State,@DataStatus,@PKLotNum)"));
                                    dbOperator.ClearParameters();
                                    // GID must be bound again because ClearParameters removed the
                                    // lookup's value.
                                    dbOperator.AddParameter("GID", ParkGrant.GID);
                                    dbOperator.AddParameter("PKID", ParkGrant.PKID);
                                    // Unset begin and end dates become NULL, exactly as in the
                                    // update branch when the download wins.
                                    if (ParkGrant.BeginDate == System.DateTime.MinValue)
                                    {
                                        dbOperator.AddParameter("BeginDate", DBNull.Value);
                                    }
                                    else
                                    {
                                        dbOperator.AddParameter("BeginDate", ParkGrant.BeginDate);
                                    }
                                    if (ParkGrant.EndDate == System.DateTime.MinValue)
                                    {
                                        dbOperator.AddParameter("EndDate", DBNull.Value);
                                    }
                                    else
                                    {
                                        dbOperator.AddParameter("EndDate", ParkGrant.EndDate);
                                    }
                                    dbOperator.AddParameter("CarTypeID", ParkGrant.CarTypeID);
                                    dbOperator.AddParameter("CarModelID", ParkGrant.CarModelID);
                                    dbOperator.AddParameter("PKLot", ParkGrant.PKLot);
                                    dbOperator.AddParameter("PlateID", ParkGrant.PlateID);
                                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                    dbOperator.AddParameter("HaveUpdate", ParkGrant.HaveUpdate);
                                    dbOperator.AddParameter("ComdState", ParkGrant.ComdState);
                                    dbOperator.AddParameter("AreaIDS", ParkGrant.AreaIDS);
                                    dbOperator.AddParameter("GateID", ParkGrant.GateID);
                                    dbOperator.AddParameter("State", ParkGrant.State);
                                    dbOperator.AddParameter("DataStatus", ParkGrant.DataStatus);
                                    dbOperator.AddParameter("PKLotNum", ParkGrant.PKLotNum);
                                    // The inserted record is reported only if the insert affected
                                    // a row; the database-generated ID is not read back.
                                    if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                    {
                                        list.Add(new UploadResult() { RecordID = ParkGrant.GID, ID = ParkGrant.ID });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch logs both the stack trace and the whole
                // input list as JSON, so the batch that failed can be rebuilt from the log.
                logger.Fatal("上传下载车场授权信息异常：UploadParkGrant()" + ex.StackTrace + "\r\n");
                logger.Fatal("上传下载车场授权信息异常：UploadParkGrant()" + JsonHelper.GetJsonString(listmodel) + "\r\n");
                // Rethrowing ends the batch. Records after the failing one are not processed, and
                // the partial result list is not returned. Rows already written stay written,
                // since this method opens no transaction and does no rollback.
                throw ex;
            }
            // Reached only when every record was processed without an exception.
            return list;
        }
        /// <summary>
        /// 上传下载车场授权暂停信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkCardSuspendPlan(List<ParkCardSuspendPlan> listmodel)
        {
            // Result entries follow the same rule as UpdateParkGrant: one per record whose
            // statement changed at least one row.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // There is no null check on the key here, so every record in the list goes
                    // through the lookup.
                    foreach (ParkCardSuspendPlan ParkCardSuspendPlan in listmodel)
                    {
                        // RecordId is the key shared with the platform; the local ID column is
                        // selected only to test whether a row exists.
                        StringBuilder sql = new StringBuilder(@"select ID from ParkCardSuspendPlan where RecordId=@RecordId ");
                        dbOperator.ClearParameters();
                        dbOperator.AddParameter("RecordId", ParkCardSuspendPlan.RecordId);
                        using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                        {
                            // An existing row has all downloaded fields written over it, with no
                            // date comparison as there is for grants.
                            if (rd.Read())
                            {
                                // The reader is closed before the update runs on the same
                                // connection.
                                rd.Close();
                                // RecordId is the match key and is not in the SET list; every
                                // other column, including CreateTime, is replaced by the download.
                                sql = new StringBuilder(string.Format(@"update ParkCardSuspendPlan set GrantID=@GrantID,StartDate=@StartDate,EndDate=@EndDate,HaveUpdate=@HaveUpdate,LastUpdateTime=@LastUpdateTime,
                                DataStatus=@DataStatus,CreateTime=@CreateTime where RecordId=@RecordId "));
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("GrantID", ParkCardSuspendPlan.GrantID);
                                // StartDate, EndDate and CreateTime each map DateTime.MinValue to
                                // NULL, in both the update and the insert branch.
                                if (ParkCardSuspendPlan.StartDate == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("StartDate", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("StartDate", ParkCardSuspendPlan.StartDate);
                                }
                                if (ParkCardSuspendPlan.EndDate == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("EndDate", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("EndDate", ParkCardSuspendPlan.EndDate);
                                }
                                dbOperator.AddParameter("HaveUpdate", ParkCardSuspendPlan.HaveUpdate);
                                // LastUpdateTime is stamped locally rather than copied from the
                                // plan.
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("DataStatus", ParkCardSuspendPlan.DataStatus);
                                if (ParkCardSuspendPlan.CreateTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("CreateTime", ParkCardSuspendPlan.CreateTime);
                                }
                                // RecordId is bound last, for the WHERE clause of the update.
                                dbOperator.AddParameter("RecordId", ParkCardSuspendPlan.RecordId);
                                // RecordID in the result is the shared key, and ID is whatever the
                                // downloaded plan carried.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = ParkCardSuspendPlan.RecordId, ID = ParkCardSuspendPlan.Id });
                                }
                            }
                            else
                            {
                                // No local row has this RecordId, so a new one is inserted
                                // carrying the downloaded key.
                                rd.Close();
                                sql = new StringBuilder(string.Format(@"insert into ParkCardSuspendPlan(RecordId,GrantID,StartDate,EndDate,HaveUpdate,LastUpdateTime, DataStatus,CreateTime )
                                                                values(@RecordId,@GrantID,@StartDate,@EndDate,@HaveUpdate,@LastUpdateTime, @DataStatus,@CreateTime )"));
                                dbOperator.ClearParameters();
                                // RecordId is bound again because the lookup's parameter was
                                // cleared.
                                dbOperator.AddParameter("RecordId", ParkCardSuspendPlan.RecordId);
                                dbOperator.AddParameter("GrantID", ParkCardSuspendPlan.GrantID);
                                if (ParkCardSuspendPlan.StartDate == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("StartDate", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("StartDate", ParkCardSuspendPlan.StartDate);
                                }
                                if (ParkCardSuspendPlan.EndDate == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("EndDate", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("EndDate", ParkCardSuspendPlan.EndDate);
                                }
                                dbOperator.AddParameter("HaveUpdate", ParkCardSuspendPlan.HaveUpdate);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("DataStatus", ParkCardSuspendPlan.DataStatus);
                                if (ParkCardSuspendPlan.CreateTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("CreateTime", ParkCardSuspendPlan.CreateTime);
                                }
                                // The insert is reported only when it affected a row.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = ParkCardSuspendPlan.RecordId, ID = ParkCardSuspendPlan.Id });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, without the stack trace or the input
                // list.
                logger.Fatal("上传下载车场授权暂停信息异常：UploadParkCardSuspendPlan()" + ex.Message + "\r\n");
                // As in every method here, the rethrow abandons the rest of the list and discards
                // the partial results.
                throw ex;
            }
            return list;
        }
        /// <summary>
        /// 上传下载人员信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateBaseEmployee(List<BaseEmployee> listmodel)
        {
            // Holds one entry per employee whose update or insert changed a row.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    foreach (BaseEmployee BaseEmployee in listmodel)
                    {
                        // Employees are matched on EmployeeID, the platform's key, not on the
                        // local ID column.
                        StringBuilder sql = new StringBuilder(@"select ID from BaseEmployee where EmployeeID=@EmployeeID ");
                        dbOperator.ClearParameters();
                        dbOperator.AddParameter("EmployeeID", BaseEmployee.EmployeeID);
                        using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                        {
                            // Existing employee: overwrite the stored fields. Missing employee:
                            // insert a new row.
                            if (rd.Read())
                            {
                                // The reader must be closed before the update can run on the same
                                // connection.
                                rd.Close();
                                // Every column except EmployeeID is replaced from the download;
                                // EmployeeID stays as the match key.
                                sql = new StringBuilder(string.Format(@"update BaseEmployee set EmployeeName=@EmployeeName,Sex=@Sex,CertifType=@CertifType,CertifNo=@CertifNo,MobilePhone=@MobilePhone,
                                HomePhone=@HomePhone,Email=@Email,FamilyAddr=@FamilyAddr,RegTime=@RegTime,EmployeeType=@EmployeeType,Remark=@Remark,
                                LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,AreaName=@AreaName, DeptID=@DeptID,VID=@VID
                                where EmployeeID=@EmployeeID "));
                                // Clears the lookup's EmployeeID parameter; it is bound again
                                // last, for the WHERE clause.
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("EmployeeName", BaseEmployee.EmployeeName);
                                dbOperator.AddParameter("Sex", BaseEmployee.Sex);
                                dbOperator.AddParameter("CertifType", BaseEmployee.CertifType);
                                dbOperator.AddParameter("CertifNo", BaseEmployee.CertifNo);
                                dbOperator.AddParameter("MobilePhone", BaseEmployee.MobilePhone);
                                dbOperator.AddParameter("HomePhone", BaseEmployee.HomePhone);
                                dbOperator.AddParameter("Email", BaseEmployee.Email);
                                dbOperator.AddParameter("FamilyAddr", BaseEmployee.FamilyAddr);
                                // RegTime is the only date field on an employee; DateTime.MinValue
                                // becomes NULL.
                                if (BaseEmployee.RegTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("RegTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("RegTime", BaseEmployee.RegTime);
                                }
                                dbOperator.AddParameter("EmployeeType", BaseEmployee.EmployeeType);
                                dbOperator.AddParameter("Remark", BaseEmployee.Remark);
                                // The local clock, not the download, sets LastUpdateTime.
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", BaseEmployee.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", BaseEmployee.DataStatus);
                                dbOperator.AddParameter("AreaName", BaseEmployee.AreaName);
                                dbOperator.AddParameter("DeptID", BaseEmployee.DeptID);
                                dbOperator.AddParameter("VID", BaseEmployee.VID);
                                dbOperator.AddParameter("EmployeeID", BaseEmployee.EmployeeID);
                                // A result is added only if the update touched at least one row.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    // RecordID is the EmployeeID key; ID is copied from the
                                    // downloaded model.
                                    list.Add(new UploadResult() { RecordID = BaseEmployee.EmployeeID, ID = BaseEmployee.ID });
                                }
                            }
                            else
                            {
                                // No employee with this EmployeeID exists, so the record is
                                // inserted.
                                rd.Close();
                                // The column list matches the update's SET list plus EmployeeID,
                                // so a later download of the same employee updates this row.
                                sql = new StringBuilder(string.Format(@"insert into BaseEmployee(EmployeeID,EmployeeName,Sex,CertifType,CertifNo,MobilePhone,
                                                                HomePhone,Email,FamilyAddr,RegTime,EmployeeType,Remark,LastUpdateTime,HaveUpdate,DataStatus,AreaName, DeptID,VID )
                                                                values(@EmployeeID,@EmployeeName,@Sex,@CertifType,@CertifNo,@MobilePhone,
                                                                @HomePhone,@Email,@FamilyAddr,@RegTime,@EmployeeType,@Remark,@LastUpdateTime,@HaveUpdate,@DataStatus,@AreaName, @DeptID,@VID)"));
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("EmployeeID", BaseEmployee.EmployeeID);
                                dbOperator.AddParameter("EmployeeName", BaseEmployee.EmployeeName);
                                dbOperator.AddParameter("Sex", BaseEmployee.Sex);
                                dbOperator.AddParameter("CertifType", BaseEmployee.CertifType);
                                dbOperator.AddParameter("CertifNo", BaseEmployee.CertifNo);
                                dbOperator.AddParameter("MobilePhone", BaseEmployee.MobilePhone);
                                dbOperator.AddParameter("HomePhone", BaseEmployee.HomePhone);
                                dbOperator.AddParameter("Email", BaseEmployee.Email);
                                dbOperator.AddParameter("FamilyAddr", BaseEmployee.FamilyAddr);
                                // RegTime gets the same MinValue-to-NULL mapping as in the update
                                // branch.
                                if (BaseEmployee.RegTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("RegTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("RegTime", BaseEmployee.RegTime);
                                }
                                dbOperator.AddParameter("EmployeeType", BaseEmployee.EmployeeType);
                                dbOperator.AddParameter("Remark", BaseEmployee.Remark);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", BaseEmployee.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", BaseEmployee.DataStatus);
                                dbOperator.AddParameter("AreaName", BaseEmployee.AreaName);
                                dbOperator.AddParameter("DeptID", BaseEmployee.DeptID);
                                dbOperator.AddParameter("VID", BaseEmployee.VID);
                                // The inserted employee is reported only when the insert affected
                                // a row.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = BaseEmployee.EmployeeID, ID = BaseEmployee.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs only the message and then rethrows, so no partial result reaches the
                // caller.
                logger.Fatal("上传下载人员信息异常：UploadBaseEmployee()" + ex.Message + "\r\n");
                throw ex;
            }
            return list;
        }
        /// <summary>
        /// 上传下载人员车牌信息
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateEmployeePlate(List<EmployeePlate> listmodel)
        {
            // Holds one entry per plate record that changed a row.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    foreach (EmployeePlate EmployeePlate in listmodel)
                    {
                        // Plates are matched on PlateID, not PlateNo. A download with an existing
                        // PlateID and a new PlateNo therefore rewrites the plate number in place
                        // instead of adding a row.
                        StringBuilder sql = new StringBuilder(@"select ID from EmployeePlate where PlateID=@PlateID ");
                        dbOperator.ClearParameters();
                        dbOperator.AddParameter("PlateID", EmployeePlate.PlateID);
                        using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                        {
                            // A found row is updated, otherwise a new plate row is inserted.
                            if (rd.Read())
                            {
                                // The reader is closed before the update uses the connection.
                                rd.Close();
                                // EmployeeID is a SET column, so a download can move an existing
                                // plate to a different employee.
                                sql = new StringBuilder(string.Format(@"update EmployeePlate set EmployeeID=@EmployeeID,PlateNo=@PlateNo,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,
                                Color=@Color,CarBrand=@CarBrand,Balance=@Balance where PlateID=@PlateID "));
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("EmployeeID", EmployeePlate.EmployeeID);
                                dbOperator.AddParameter("PlateNo", EmployeePlate.PlateNo);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", EmployeePlate.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", EmployeePlate.DataStatus);
                                dbOperator.AddParameter("Color", EmployeePlate.Color);
                                dbOperator.AddParameter("CarBrand", EmployeePlate.CarBrand);
                                // PlateID is bound for the WHERE clause. Balance is bound after it
                                // but is still a SET column.
                                dbOperator.AddParameter("PlateID", EmployeePlate.PlateID);
                                dbOperator.AddParameter("Balance", EmployeePlate.Balance);
                                // Success requires a positive affected-row count.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    // RecordID is the PlateID key, and ID is taken from the
                                    // downloaded plate.
                                    list.Add(new UploadResult() { RecordID = EmployeePlate.PlateID, ID = EmployeePlate.ID });
                                }
                            }
                            else
                            {
                                // No plate with this PlateID exists, so one is inserted.
                                rd.Close();
                                sql = new StringBuilder(string.Format(@"insert into EmployeePlate(PlateID, EmployeeID,PlateNo,LastUpdateTime,HaveUpdate,DataStatus,Color,CarBrand,Balance)
                                                                values(@PlateID, @EmployeeID,@PlateNo,@LastUpdateTime,@HaveUpdate,@DataStatus,@Color,@CarBrand,@Balance)"));
                                dbOperator.ClearParameters();
                                // PlateID is bound again, since ClearParameters removed the
                                // lookup's value.
                                dbOperator.AddParameter("PlateID", EmployeePlate.PlateID);
                                dbOperator.AddParameter("EmployeeID", EmployeePlate.EmployeeID);
                                dbOperator.AddParameter("PlateNo", EmployeePlate.PlateNo);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", EmployeePlate.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", EmployeePlate.DataStatus);
                                dbOperator.AddParameter("Color", EmployeePlate.Color);
                                dbOperator.AddParameter("CarBrand", EmployeePlate.CarBrand);
                                dbOperator.AddParameter("Balance", EmployeePlate.Balance);
                                // The inserted plate is reported only when a row was affected.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = EmployeePlate.PlateID, ID = EmployeePlate.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged before the rethrow ends the batch.
                logger.Fatal("上传下载人员车牌信息异常：UploadEmployeePlate()" + ex.Message + "\r\n");
                throw ex;
            }
            return list;
        }
        /// <summary>
        /// 商家
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkSeller(List<ParkSeller> listmodel)
        {
            // Holds one entry per seller whose update or insert changed a row.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    foreach (ParkSeller ParkSeller in listmodel)
                    {
                        // Sellers are matched on SellerID, the platform's key.
                        StringBuilder sql = new StringBuilder(@"select ID from ParkSeller where SellerID=@SellerID ");
                        dbOperator.ClearParameters();
                        dbOperator.AddParameter("SellerID", ParkSeller.SellerID);
                        using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                        {
                            // Existing seller: overwrite it. Otherwise insert a new row.
                            if (rd.Read())
                            {
                                // The reader is closed so the update can run on the same
                                // connection.
                                rd.Close();
                                // All listed seller fields, including Balance and Creditline, are
                                // replaced by the downloaded values rather than adjusted.
                                sql = new StringBuilder(string.Format(@"update ParkSeller set SellerNo=@SellerNo,SellerName=@SellerName,PWD=@PWD,VID=@VID,Addr=@Addr,
                                LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,Creditline=@Creditline,Balance=@Balance,PKID=@PKID,PPSellerID=@PPSellerID,IsSystemSeller=@IsSystemSeller where SellerID=@SellerID "));
                                // Clears the lookup's SellerID; it is bound again for the WHERE
                                // clause below.
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("SellerNo", ParkSeller.SellerNo);
                                dbOperator.AddParameter("SellerName", ParkSeller.SellerName);
                                dbOperator.AddParameter("PWD", ParkSeller.PWD);
                                // A null VID is stored as an empty string, not NULL, in both
                                // branches.
                                dbOperator.AddParameter("VID", ParkSeller.VID == null ? "" : ParkSeller.VID);
                                dbOperator.AddParameter("Addr", ParkSeller.Addr);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", ParkSeller.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", ParkSeller.DataStatus);
                                dbOperator.AddParameter("Creditline", ParkSeller.Creditline);
                                dbOperator.AddParameter("Balance", ParkSeller.Balance);
                                // SellerID is bound for the WHERE clause, between SET values.
                                dbOperator.AddParameter("SellerID", ParkSeller.SellerID);
                                dbOperator.AddParameter("PPSellerID", ParkSeller.PPSellerID);
                                dbOperator.AddParameter("PKID", ParkSeller.PKID);
                                dbOperator.AddParameter("IsSystemSeller", ParkSeller.IsSystemSeller);
                                // A result is added only if the update affected a row.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    // RecordID is SellerID, and ID is copied from the downloaded
                                    // seller.
                                    list.Add(new UploadResult() { RecordID = ParkSeller.SellerID, ID = ParkSeller.ID });
                                }
                            }
                            else
                            {
                                // No seller with this SellerID exists, so one is inserted.
                                rd.Close();
                                sql = new StringBuilder(string.Format(@"insert into ParkSeller(SellerID,SellerNo,SellerName,PWD,VID,Addr,
                                                                LastUpdateTime,HaveUpdate,DataStatus,Creditline,Balance,PKID,PPSellerID,IsSystemSeller )
                                                                values(@SellerID,@SellerNo,@SellerName,@PWD,@VID,@Addr,
                                                                @LastUpdateTime,@HaveUpdate,@DataStatus,@Creditline,@Balance,@PKID,@PPSellerID,@IsSystemSeller )"));
                                dbOperator.ClearParameters();
                                // SellerID is bound again because the lookup's parameter was
                                // cleared.
                                dbOperator.AddParameter("SellerID", ParkSeller.SellerID);
                                dbOperator.AddParameter("SellerNo", ParkSeller.SellerNo);
                                dbOperator.AddParameter("SellerName", ParkSeller.SellerName);
                                dbOperator.AddParameter("PWD", ParkSeller.PWD);
                                // Same null-to-empty rule for VID as in the update branch.
                                dbOperator.AddParameter("VID", ParkSeller.VID == null ? "" : ParkSeller.VID);
                                dbOperator.AddParameter("Addr", ParkSeller.Addr);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("HaveUpdate", ParkSeller.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", ParkSeller.DataStatus);
                                dbOperator.AddParameter("Creditline", ParkSeller.Creditline);
                                dbOperator.AddParameter("Balance", ParkSeller.Balance);
                                dbOperator.AddParameter("PPSellerID", ParkSeller.PPSellerID);
                                dbOperator.AddParameter("PKID", ParkSeller.PKID);
                                dbOperator.AddParameter("IsSystemSeller", ParkSeller.IsSystemSeller);
                                // The inserted seller is reported only when a row was affected.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = ParkSeller.SellerID, ID = ParkSeller.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, then the exception is rethrown.
                logger.Fatal("上传下载商家信息异常：UploadParkSeller()" + ex.Message + "\r\n");
                throw ex;
            }
            return list;
        }
        /// <summary>
        /// 商家优免券
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateParkCarDerate(List<ParkCarDerate> listmodel)
        {
            // Holds one entry per voucher whose update or insert changed a row.
            List<UploadResult> list = new List<UploadResult>();
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // Each downloaded voucher is handled in turn; m here is the downloaded record,
                    // not a model read from the database as in UpdateParkGrant.
                    foreach (ParkCarDerate m in listmodel)
                    {
                        // Vouchers are matched on CarDerateID; the selected ID is used only to
                        // test for existence.
                        StringBuilder sql = new StringBuilder(@"select ID from ParkCarDerate where CarDerateID=@CarDerateID ");
                        dbOperator.ClearParameters();
                        dbOperator.AddParameter("CarDerateID", m.CarDerateID);
                        using (System.Data.Common.DbDataReader rd = dbOperator.ExecuteReader(sql.ToString()))
                        {
                            // Existing voucher: overwrite it, including its status and
                            // cancellation fields. Otherwise insert.
                            if (rd.Read())
                            {
                                // The reader is closed before the update uses the connection.
                                rd.Close();
                                // CarDerateID is the only column not in the SET list, so status,
                                // expiry and cancellation details all follow the download.
                                sql = new StringBuilder(string.Format(@"update ParkCarDerate set CarDerateNo=@CarDerateNo,DerateID=@DerateID,FreeTime=@FreeTime,FreeMoney=@FreeMoney,PlateNumber=@PlateNumber,Remark=@Remark,
                                CardNo=@CardNo,IORecordID=@IORecordID,Status=@Status,CreateTime=@CreateTime,ExpiryTime=@ExpiryTime,PKID=@PKID,AreaID=@AreaID,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,DerateQRCodeID=@DerateQRCodeID,CancelOperatorId=@CancelOperatorId,CancelTime=@CancelTime,CancelRemark=@CancelRemark
                                where CarDerateID=@CarDerateID "));
                                // Clears the lookup's CarDerateID; it is bound again further down
                                // for the WHERE clause.
                                dbOperator.ClearParameters();
                                dbOperator.AddParameter("CarDerateNo", m.CarDerateNo);
                                dbOperator.AddParameter("DerateID", m.DerateID);
                                dbOperator.AddParameter("FreeTime", m.FreeTime);
                                dbOperator.AddParameter("FreeMoney", m.FreeMoney);
                                // A null PlateNumber is stored as an empty string, in both
                                // branches.
                                dbOperator.AddParameter("PlateNumber", m.PlateNumber == null ? "" : m.PlateNumber);
                                dbOperator.AddParameter("CardNo", m.CardNo);
                                dbOperator.AddParameter("IORecordID", m.IORecordID);
                                dbOperator.AddParameter("Status", m.Status);
                                // CreateTime and ExpiryTime map DateTime.MinValue to NULL, in both
                                // branches.
                                if (m.CreateTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("CreateTime", m.CreateTime);
                                }
                                if (m.ExpiryTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("ExpiryTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("ExpiryTime", m.ExpiryTime);
                                }
                                dbOperator.AddParameter("PKID", m.PKID);
                                // A null AreaID is stored as an empty string rather than NULL, in
                                // both branches.
                                dbOperator.AddParameter("AreaID", m.AreaID == null ? "" : m.AreaID);
                                dbOperator.AddParameter("HaveUpdate", m.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", m.DataStatus);
                                dbOperator.AddParameter("Remark", m.Remark);
                                dbOperator.AddParameter("DerateQRCodeID",m.DerateQRCodeID);
                                // LastUpdateTime is stamped with the local clock.
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                // CarDerateID is bound for the WHERE clause; the cancellation
                                // parameters that follow are SET columns.
                                dbOperator.AddParameter("CarDerateID", m.CarDerateID);
                                dbOperator.AddParameter("CancelOperatorId", m.CancelOperatorId);
                                // CancelTime has no MinValue check, so it is passed to the
                                // database exactly as held in the model, in both branches.
                                dbOperator.AddParameter("CancelTime", m.CancelTime);
                                dbOperator.AddParameter("CancelRemark", m.CancelRemark);
                                // A result is added only if the update affected a row.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    // RecordID is the CarDerateID key; ID comes from the
                                    // downloaded voucher.
                                    list.Add(new UploadResult() { RecordID = m.CarDerateID, ID = m.ID });
                                }
                            }
                            else
                            {
                                // No voucher with this CarDerateID exists, so one is inserted.
                                rd.Close();
                                // The column list matches the update's SET list plus CarDerateID,
                                // so a later download of the same voucher updates this row.
                                sql = new StringBuilder(string.Format(@"insert into ParkCarDerate( CarDerateID,CarDerateNo,DerateID,FreeTime,FreeMoney,PlateNumber,
                                                                CardNo,IORecordID,Status,CreateTime,ExpiryTime,PKID,AreaID,HaveUpdate,DataStatus,LastUpdateTime,Remark,DerateQRCodeID,CancelOperatorId,CancelTime,CancelRemark)
                                                                values(@CarDerateID,@CarDerateNo,@DerateID,@FreeTime,@FreeMoney,@PlateNumber,
                                                                @CardNo,@IORecordID,@Status,@CreateTime,@ExpiryTime,@PKID,@AreaID,@HaveUpdate,@DataStatus,@LastUpdateTime,@Remark,@DerateQRCodeID,@CancelOperatorId,@CancelTime,@CancelRemark)"));
                                dbOperator.ClearParameters();
                                // CarDerateID is bound again, since the lookup's parameter was
                                // cleared.
                                dbOperator.AddParameter("CarDerateID", m.CarDerateID);
                                dbOperator.AddParameter("CarDerateNo", m.CarDerateNo);
                                dbOperator.AddParameter("DerateID", m.DerateID);
                                dbOperator.AddParameter("FreeTime", m.FreeTime);
                                dbOperator.AddParameter("FreeMoney", m.FreeMoney);
                                dbOperator.AddParameter("PlateNumber", m.PlateNumber == null ? "" : m.PlateNumber);
                                dbOperator.AddParameter("CardNo", m.CardNo);
                                dbOperator.AddParameter("IORecordID", m.IORecordID);
                                dbOperator.AddParameter("Status", m.Status);
                                // Same date mapping as the update branch: an unset CreateTime or
                                // ExpiryTime becomes NULL.
                                if (m.CreateTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("CreateTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("CreateTime", m.CreateTime);
                                }
                                if (m.ExpiryTime == System.DateTime.MinValue)
                                {
                                    dbOperator.AddParameter("ExpiryTime", DBNull.Value);
                                }
                                else
                                {
                                    dbOperator.AddParameter("ExpiryTime", m.ExpiryTime);
                                }
                                dbOperator.AddParameter("PKID", m.PKID);
                                dbOperator.AddParameter("AreaID", m.AreaID == null? "":m.AreaID);
                                dbOperator.AddParameter("HaveUpdate", m.HaveUpdate);
                                dbOperator.AddParameter("DataStatus", m.DataStatus);
                                dbOperator.AddParameter("Remark", m.Remark);
                                dbOperator.AddParameter("DerateQRCodeID", m.DerateQRCodeID);
                                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                dbOperator.AddParameter("CancelOperatorId", m.CancelOperatorId);
                                dbOperator.AddParameter("CancelTime", m.CancelTime);
                                dbOperator.AddParameter("CancelRemark", m.CancelRemark);
                                // The inserted voucher is reported only when a row was affected.
                                if (dbOperator.ExecuteNonQuery(sql.ToString()) > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = m.CarDerateID, ID = m.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged before the rethrow ends processing of the remaining
                // vouchers.
                logger.Fatal("上传下载商家优免券异常：UploadParkCarDerate()" + ex.Message + "\r\n");
                throw ex;
            }
            // Returned only when every voucher in the list was processed without an exception.
            return list;
        }
    }
}
