/*
 * Copies batches of door-access records into the local database, with one table per method:
 * devices, device grants, employees, employee follow-time entries, employee photos and time
 * periods. Every method works the same way. It opens one DbOperator, and for each incoming item it
 * queries the table by that item's key column, closes the reader, and runs either an UPDATE or an
 * INSERT. That write stores the item's listed fields plus a LastUpdateTime taken from the local
 * clock. The DbOperator holds one parameter collection, which is cleared before every command so
 * each statement binds only its own values. An item is reported in the returned UploadResult list
 * only when its write affected at least one row; any exception is logged at Fatal level and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Door;
using Common.Core;


namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// 链接到平台服务...............
    /// </summary>
    public partial class UpdateModelStateService
    {
        #region DoorDevice
        /// <summary>
        /// Upserts door devices keyed by DeviceID. Returns one UploadResult for each item whose
        /// write affected rows, pairing DeviceID with the item's own ID. An empty list opens the
        /// connection, runs no SQL and returns an empty list. A null list fails inside the try, so
        /// it is logged and rethrown like a database error.
        /// </summary>
        public List<UploadResult> UpdateDoorDevice(List<DoorDevice> listmodel)
        {
            // Results are added in input order. Items whose write affected zero rows are left out,
            // so the caller can compare returned IDs with its input to find items that were not
            // written.
            var list = new List<UploadResult>();
            try
            {
                // One connection serves the lookup and the write for every item in the batch.
                // Although it comes from CreateReadConnection, it also runs the UPDATE and INSERT
                // statements below. The using block disposes it whether the loop finishes or
                // throws.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Items are handled one at a time in list order. If the same DeviceID appears
                    // twice in a batch, the first pass inserts the row and the second finds that
                    // row and updates it, so both items are reported.
                    foreach (var item in listmodel)
                    {
                        // Only whether a row exists matters here. The selected ID value is not
                        // read, and the result later uses item.ID from the input rather than the
                        // database's ID.
                        string sqlform = "select ID from DoorDevice where DeviceID=@DeviceID ";
                        // Clearing drops the parameters bound by the previous item's write, which
                        // would otherwise still be attached when this query runs.
                        db.ClearParameters();
                        db.AddParameter("DeviceID", item.DeviceID);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // Read looks only at the first matching row, but the UPDATE below
                            // matches every row with this DeviceID. If two rows share the key,
                            // ExecuteNonQuery returns 2 and one result is still added.
                            if (reader.Read())//更新
                            {
                                // The reader must be closed before another command runs on the
                                // same connection, because an open ADO.NET data reader generally
                                // blocks further commands on it. The using block still disposes
                                // the reader afterwards.
                                reader.Close();
                                // The SQL has no format items, so string.Format returns it
                                // unchanged. Adding a literal brace to this text would make
                                // string.Format throw FormatException. DeviceID is written back to
                                // its own value, so this path never changes a device's key.
                                sqlform = string.Format(@"update DoorDevice set Baudrate=@Baudrate,ChildID=@ChildID,ClientIP=@ClientIP,DevClass=@DevClass,DeviceID=@DeviceID,DeviceNo=@DeviceNo,DevName=@DevName,DevPwd=@DevPwd,
                                                DevUser=@DevUser,Gateid=@Gateid,IoState=@IoState,IpAddr=@IpAddr,IpPort=@IpPort,IsAm=@IsAm,NetID=@NetID,PortType=@PortType,Remark=@Remark,SerialPort=@SerialPort,Timeouts=@Timeouts,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where DeviceID=@DeviceID ");
                                // Replaces the single lookup parameter with the full set the
                                // UPDATE needs. @DeviceID is bound once and used in both the SET
                                // list and the WHERE clause.
                                db.ClearParameters();

                                db.AddParameter("Baudrate", item.Baudrate);
                                db.AddParameter("ChildID", item.ChildID);
                                db.AddParameter("ClientIP", item.ClientIP);
                                db.AddParameter("DevClass", item.DevClass);
                                db.AddParameter("DeviceID", item.DeviceID);
                                db.AddParameter("DeviceNo", item.DeviceNo);
                                db.AddParameter("DevName", item.DevName);
                                db.AddParameter("DevPwd", item.DevPwd);
                                db.AddParameter("DevUser", item.DevUser);
                                db.AddParameter("Gateid", item.Gateid);
                                db.AddParameter("IoState", item.IoState);
                                db.AddParameter("IpAddr", item.IpAddr);
                                db.AddParameter("IpPort", item.IpPort);
                                db.AddParameter("IsAm", item.IsAm);
                                db.AddParameter("NetID", item.NetID);
                                db.AddParameter("PortType", item.PortType);
                                db.AddParameter("Remark", item.Remark);
                                db.AddParameter("SerialPort", item.SerialPort);
                                db.AddParameter("Timeouts", item.Timeouts);
                                // LastUpdateTime comes from this machine's clock at the moment of
                                // the write, not from the item, so items in one batch can carry
                                // slightly different times.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                // HaveUpdate and DataStatus are copied from the incoming item and
                                // are not set by this code.
                                db.AddParameter("DataStatus", item.DataStatus);

                                // The affected-row count decides the report: 0 leaves the item
                                // out, and any positive count adds exactly one entry.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // RecordID carries the device key and ID carries the caller's
                                    // item.ID, which lets the caller map each result back to the
                                    // record it sent.
                                    list.Add(new UploadResult() { RecordID = item.DeviceID, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                // Closed for the same reason as in the update branch, since the
                                // INSERT runs on the same connection.
                                reader.Close();
                                // The column list and VALUES list must stay aligned one to one.
                                // Both hold the same 22 names in the same order, and ID is not
                                // among them.
                                sqlform = string.Format(@"insert into DoorDevice(Baudrate,ChildID,ClientIP,DevClass,DeviceID,DeviceNo,DevName,DevPwd,DevUser,Gateid,IoState,IpAddr,IpPort,IsAm,NetID,PortType,Remark,SerialPort,Timeouts,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@Baudrate,@ChildID,@ClientIP,@DevClass,@DeviceID,@DeviceNo,@DevName,@DevPwd,@DevUser,@Gateid,@IoState,@IpAddr,@IpPort,@IsAm,@NetID,@PortType,@Remark,@SerialPort,@Timeouts,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("Baudrate", item.Baudrate);
                                db.AddParameter("ChildID", item.ChildID);
                                db.AddParameter("ClientIP", item.ClientIP);
                                db.AddParameter("DevClass", item.DevClass);
                                db.AddParameter("DeviceID", item.DeviceID);
                                db.AddParameter("DeviceNo", item.DeviceNo);
                                db.AddParameter("DevName", item.DevName);
                                db.AddParameter("DevPwd", item.DevPwd);
                                db.AddParameter("DevUser", item.DevUser);
                                db.AddParameter("Gateid", item.Gateid);
                                db.AddParameter("IoState", item.IoState);
                                db.AddParameter("IpAddr", item.IpAddr);
                                db.AddParameter("IpPort", item.IpPort);
                                db.AddParameter("IsAm", item.IsAm);
                                db.AddParameter("NetID", item.NetID);
                                db.AddParameter("PortType", item.PortType);
                                db.AddParameter("Remark", item.Remark);
                                db.AddParameter("SerialPort", item.SerialPort);
                                db.AddParameter("Timeouts", item.Timeouts);
                                // Parameters are added in a different order from the UPDATE's SET
                                // list, so each placeholder name must match its AddParameter name
                                // exactly.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // Both branches report the same pair, so the result does not
                                    // tell the caller whether the row was new or already present.
                                    list.Add(new UploadResult() { RecordID = item.DeviceID, ID = item.ID });
                                }
                            }
                        }

                    }
                }
                // Reached only when every item's lookup and write completed. The list can be
                // shorter than listmodel but never longer, because each item adds at most one
                // entry.
                return list;
            }
            catch (Exception ex)
            {
                // The log line holds the method name and exception message but not the key of the
                // item being written.
                logger.Fatal("上传下载DoorDevice信息异常：UpdateDoorDevice()" + ex.Message + Environment.NewLine);
                // Rethrowing discards the partial result list. Items whose statements already ran
                // before the failure are not reported to the caller.
                throw ex;
            }
        }
        #endregion

        #region DoorDevGrant
        /// <summary>
        /// Same upsert pattern as UpdateDoorDevice, applied to grant rows keyed by GrantID. Each
        /// row stores CardNo, DeviceID and EmpID exactly as given; nothing here checks that the
        /// referenced employee or device exists in the other tables.
        /// </summary>
        public List<UploadResult> UpdateDoorDevGrant(List<DoorDevGrant> listmodel)
        {
            // Holds one entry per grant written, in input order.
            var list = new List<UploadResult>();
            try
            {
                // A single connection is shared by the lookup and the write of every grant in the
                // batch.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (var item in listmodel)
                    {
                        // GrantID is the match key. The SET list below also rewrites it with the
                        // same value, so a grant's key never changes here.
                        string sqlform = "select ID from DoorDevGrant where GrantID=@GrantID ";
                        // Clearing removes the previous grant's write parameters before this
                        // lookup binds GrantID.
                        db.ClearParameters();
                        db.AddParameter("GrantID", item.GrantID);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // A matching row sends the grant to UPDATE; no match sends it to
                            // INSERT. Duplicate GrantIDs in one batch therefore insert once, then
                            // update.
                            if (reader.Read())//更新
                            {
                                // Must close before the write, because the write runs on the same
                                // connection.
                                reader.Close();
                                // Seventeen columns are set, including LimitBegin and LimitEnd.
                                // They are stored as given, and the code does not compare them
                                // with each other.
                                sqlform = string.Format(@"update DoorDevGrant set CardNo=@CardNo,DeviceID=@DeviceID,EmpID=@EmpID,
                                                FirstCard=@FirstCard,GrantID=@GrantID,GrantState=@GrantState,InOutNum=@InOutNum,LimitBegin=@LimitBegin,LimitEnd=@LimitEnd,PeriodID=@PeriodID,PolicyID=@PolicyID,StopState=@StopState,UserPwd=@UserPwd,UserType=@UserType,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where GrantID=@GrantID ");
                                db.ClearParameters();

                                db.AddParameter("CardNo", item.CardNo);
                                db.AddParameter("DeviceID", item.DeviceID);
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("FirstCard", item.FirstCard);
                                db.AddParameter("GrantID", item.GrantID);
                                db.AddParameter("GrantState", item.GrantState);
                                db.AddParameter("InOutNum", item.InOutNum);
                                db.AddParameter("LimitBegin", item.LimitBegin);
                                db.AddParameter("LimitEnd", item.LimitEnd);
                                db.AddParameter("PeriodID", item.PeriodID);
                                db.AddParameter("PolicyID", item.PolicyID);
                                db.AddParameter("StopState", item.StopState);
                                db.AddParameter("UserPwd", item.UserPwd);
                                db.AddParameter("UserType", item.UserType);
                                // The stored timestamp is the local time of this write, whatever
                                // the item carries.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                // A positive count adds one result; zero leaves this grant
                                // unreported.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // RecordID holds the GrantID here, so callers always read the
                                    // business key from RecordID, whatever the table's key column
                                    // is called.
                                    list.Add(new UploadResult() { RecordID = item.GrantID, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                reader.Close();
                                // Both lists hold the same 17 names in the same order. Adding a
                                // column means editing both lists and adding a matching parameter.
                                sqlform = string.Format(@"insert into DoorDevGrant(CardNo,DeviceID,EmpID,FirstCard,GrantID,GrantState,InOutNum,LimitBegin,LimitEnd,PeriodID,PolicyID,StopState,UserPwd,UserType,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@CardNo,@DeviceID,@EmpID,@FirstCard,@GrantID,@GrantState,@InOutNum,@LimitBegin,@LimitEnd,@PeriodID,@PolicyID,@StopState,@UserPwd,@UserType,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("CardNo", item.CardNo);
                                db.AddParameter("DeviceID", item.DeviceID);
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("FirstCard", item.FirstCard);
                                db.AddParameter("GrantID", item.GrantID);
                                db.AddParameter("GrantState", item.GrantState);
                                db.AddParameter("InOutNum", item.InOutNum);
                                db.AddParameter("LimitBegin", item.LimitBegin);
                                db.AddParameter("LimitEnd", item.LimitEnd);
                                db.AddParameter("PeriodID", item.PeriodID);
                                db.AddParameter("PolicyID", item.PolicyID);
                                db.AddParameter("StopState", item.StopState);
                                db.AddParameter("UserPwd", item.UserPwd);
                                db.AddParameter("UserType", item.UserType);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.GrantID, ID = item.ID });
                                }
                            }
                        }

                    }
                }
                // Returned only after every grant in the batch has been processed without an
                // exception.
                return list;
            }
            catch (Exception ex)
            {
                // This message omits the table name that the DoorDevice and DoorEmployee messages
                // include, so search logs by the method name.
                logger.Fatal("上传下载信息异常：UpdateDoorDevGrant()" + ex.Message + Environment.NewLine);
                // The caller receives no results for this batch, including grants already written.
                throw ex;
            }
        }
        #endregion

        #region DoorEmployee
        /// <summary>
        /// Upserts employee records keyed by EmpID, writing 24 personal and card fields plus the
        /// three bookkeeping columns. Items are processed and reported exactly as in the other
        /// methods of this class.
        /// </summary>
        public List<UploadResult> UpdateDoorEmployee(List<DoorEmployee> listmodel)
        {
            var list = new List<UploadResult>();
            try
            {
                // The connection is reused for every employee, so a failure on one item ends the
                // whole batch.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    foreach (var item in listmodel)
                    {
                        // EmpID is the match key. EmpNO is a separate column and is overwritten
                        // like any other field.
                        string sqlform = "select ID from DoorEmployee where EmpID=@EmpID ";
                        db.ClearParameters();
                        db.AddParameter("EmpID", item.EmpID);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // Found means update, missing means insert. Two items with the same
                            // EmpID in one batch leave the later item's values in the row.
                            if (reader.Read())//更新
                            {
                                // Closing here frees the connection for the UPDATE that follows.
                                reader.Close();
                                // Every listed column receives the item's value. There is no
                                // per-field merge, so a field left unset on the item replaces the
                                // stored value.
                                sqlform = string.Format(@"update DoorEmployee set Birthday=@Birthday,CardNo=@CardNo,CarType=@CarType,CertifAddr=@CertifAddr,CertifLmtBegin=@CertifLmtBegin,CertifLmtEnd=@CertifLmtEnd,CertifNo=@CertifNo,CertifRegDept=@CertifRegDept,
                                                DeptID=@DeptID,Duty=@Duty,Email=@Email,EmpID=@EmpID,EmpName=@EmpName,EmpNO=@EmpNO,EmpType=@EmpType,HomePhone=@HomePhone,InoutPermission=@InoutPermission,IsParents=@IsParents,Marriage=@Marriage,MobilePhone=@MobilePhone,Nationality=@Nationality,PassStatus=@PassStatus,Remark=@Remark,Sex=@Sex,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where EmpID=@EmpID ");
                                db.ClearParameters();

                                db.AddParameter("Birthday", item.Birthday);
                                db.AddParameter("CardNo", item.CardNo);
                                db.AddParameter("CarType", item.CarType);
                                db.AddParameter("CertifAddr", item.CertifAddr);
                                db.AddParameter("CertifLmtBegin", item.CertifLmtBegin);
                                db.AddParameter("CertifLmtEnd", item.CertifLmtEnd);
                                db.AddParameter("CertifNo", item.CertifNo);
                                db.AddParameter("CertifRegDept", item.CertifRegDept);
                                db.AddParameter("DeptID", item.DeptID);
                                db.AddParameter("Duty", item.Duty);
                                db.AddParameter("Email", item.Email);
                                // EmpID is bound once and serves both the SET list and the WHERE
                                // clause.
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("EmpName", item.EmpName);
                                db.AddParameter("EmpNO", item.EmpNO);
                                db.AddParameter("EmpType", item.EmpType);
                                db.AddParameter("HomePhone", item.HomePhone);
                                db.AddParameter("InoutPermission", item.InoutPermission);
                                db.AddParameter("IsParents", item.IsParents);
                                db.AddParameter("Marriage", item.Marriage);
                                db.AddParameter("MobilePhone", item.MobilePhone);
                                db.AddParameter("Nationality", item.Nationality);
                                db.AddParameter("PassStatus", item.PassStatus);
                                db.AddParameter("Remark", item.Remark);
                                db.AddParameter("Sex", item.Sex);
                                // The local time is stamped at the moment of the write rather than
                                // taken from the item.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                // One result per employee when the count is positive.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // The result pairs EmpID with the caller's item.ID.
                                    list.Add(new UploadResult() { RecordID = item.EmpID, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                // Released for the INSERT on the same connection.
                                reader.Close();
                                // The column list and VALUES list each have 27 names and must stay
                                // in the same order.
                                sqlform = string.Format(@"insert into DoorEmployee(Birthday,CardNo,CarType,CertifAddr,CertifLmtBegin,CertifLmtEnd,CertifNo,CertifRegDept,DeptID,Duty,Email,EmpID,EmpName,EmpNO,EmpType,HomePhone,InoutPermission,IsParents,Marriage,MobilePhone,Nationality,PassStatus,Remark,Sex,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@Birthday,@CardNo,@CarType,@CertifAddr,@CertifLmtBegin,@CertifLmtEnd,@CertifNo,@CertifRegDept,@DeptID,@Duty,@Email,@EmpID,@EmpName,@EmpNO,@EmpType,@HomePhone,@InoutPermission,@IsParents,@Marriage,@MobilePhone,@Nationality,@PassStatus,@Remark,@Sex,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("Birthday", item.Birthday);
                                db.AddParameter("CardNo", item.CardNo);
                                db.AddParameter("CarType", item.CarType);
                                db.AddParameter("CertifAddr", item.CertifAddr);
                                db.AddParameter("CertifLmtBegin", item.CertifLmtBegin);
                                db.AddParameter("CertifLmtEnd", item.CertifLmtEnd);
                                db.AddParameter("CertifNo", item.CertifNo);
                                db.AddParameter("CertifRegDept", item.CertifRegDept);
                                db.AddParameter("DeptID", item.DeptID);
                                db.AddParameter("Duty", item.Duty);
                                db.AddParameter("Email", item.Email);
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("EmpName", item.EmpName);
                                db.AddParameter("EmpNO", item.EmpNO);
                                db.AddParameter("EmpType", item.EmpType);
                                db.AddParameter("HomePhone", item.HomePhone);
                                db.AddParameter("InoutPermission", item.InoutPermission);
                                db.AddParameter("IsParents", item.IsParents);
                                db.AddParameter("Marriage", item.Marriage);
                                db.AddParameter("MobilePhone", item.MobilePhone);
                                db.AddParameter("Nationality", item.Nationality);
                                db.AddParameter("PassStatus", item.PassStatus);
                                db.AddParameter("Remark", item.Remark);
                                db.AddParameter("Sex", item.Sex);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.EmpID, ID = item.ID });
                                }
                            }
                        }

                    }
                }
                // At most one entry per input employee.
                return list;
            }
            catch (Exception ex)
            {
                // Logged with method name and message only.
                logger.Fatal("上传下载DoorEmployee信息异常：UpdateDoorEmployee()" + ex.Message + Environment.NewLine);
                // Earlier successful writes in this batch go unreported once this throws.
                throw ex;
            }
        }
        #endregion

        #region DoorEmployeeFollow
        /// <summary>
        /// Upserts follow-time entries keyed by RecordId. Each entry stores Days, FollowType and
        /// two start/end pairs for an EmpID, all as given, with no range or ordering checks.
        /// </summary>
        public List<UploadResult> UpdateDoorEmployeeFollow(List<DoorEmployeeFollow> listmodel)
        {
            var list = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Same per-item lookup-then-write loop as the other methods.
                    foreach (var item in listmodel)
                    {
                        // RecordId is spelled the same way in the SQL, the parameter name and the
                        // item property throughout this method.
                        string sqlform = "select ID from DoorEmployeeFollow where RecordId=@RecordId ";
                        db.ClearParameters();
                        db.AddParameter("RecordId", item.RecordId);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // An existing RecordId leads to UPDATE, otherwise INSERT.
                            if (reader.Read())//更新
                            {
                                // Closed before the UPDATE can run on this connection.
                                reader.Close();
                                // Nine values are set from the item and parameters, and
                                // LastUpdateTime is set from the clock. RecordId is rewritten with
                                // its own value.
                                sqlform = string.Format(@"update DoorEmployeeFollow set Days=@Days,EmpID=@EmpID,Endtime1=@Endtime1,Endtime2=@Endtime2,FollowType=@FollowType,Starttime1=@Starttime1,Starttime2=@Starttime2,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");
                                db.ClearParameters();

                                db.AddParameter("Days", item.Days);
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("Endtime1", item.Endtime1);
                                db.AddParameter("Endtime2", item.Endtime2);
                                db.AddParameter("FollowType", item.FollowType);
                                db.AddParameter("RecordId", item.RecordId);
                                db.AddParameter("Starttime1", item.Starttime1);
                                db.AddParameter("Starttime2", item.Starttime2);
                                // Local time of the write, not the item's time.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                // Zero affected rows drops this entry from the result.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // The result's RecordID property carries this item's RecordId.
                                    list.Add(new UploadResult() { RecordID = item.RecordId, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                // Released before the INSERT.
                                reader.Close();
                                // Eleven columns, matched in order by eleven placeholders.
                                sqlform = string.Format(@"insert into DoorEmployeeFollow(Days,EmpID,Endtime1,Endtime2,FollowType,RecordId,Starttime1,Starttime2,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@Days,@EmpID,@Endtime1,@Endtime2,@FollowType,@RecordId,@Starttime1,@Starttime2,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("Days", item.Days);
                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("Endtime1", item.Endtime1);
                                db.AddParameter("Endtime2", item.Endtime2);
                                db.AddParameter("FollowType", item.FollowType);
                                db.AddParameter("RecordId", item.RecordId);
                                db.AddParameter("Starttime1", item.Starttime1);
                                db.AddParameter("Starttime2", item.Starttime2);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.RecordId, ID = item.ID });
                                }
                            }
                        }

                    }
                }
                // Returned only when all entries were written without an exception.
                return list;
            }
            catch (Exception ex)
            {
                // The message names the method but not the failing RecordId.
                logger.Fatal("上传下载DoorEmployeeFollow信息异常：UpdateDoorEmployeeFollow()" + ex.Message + Environment.NewLine);
                throw ex;
            }
        }
        #endregion

        #region DoorEmployeePhoto
        /// <summary>
        /// Upserts employee photos keyed by RecordID, storing EmpID and PhotoData for each record.
        /// </summary>
        public List<UploadResult> UpdateDoorEmployeePhoto(List<DoorEmployeePhoto> listmodel)
        {
            var list = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Each photo is checked and written in its own pair of commands.
                    foreach (var item in listmodel)
                    {
                        // Only the existence of a row with this RecordID is tested.
                        string sqlform = "select ID from DoorEmployeePhoto where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", item.RecordID);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // A found row means the photo is replaced; otherwise it is inserted.
                            if (reader.Read())//更新
                            {
                                // Closed so the UPDATE can use the connection.
                                reader.Close();
                                // PhotoData is overwritten whole. There is no partial update of
                                // the image.
                                sqlform = string.Format(@"update DoorEmployeePhoto set EmpID=@EmpID,PhotoData=@PhotoData,RecordID=@RecordID,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");
                                db.ClearParameters();

                                db.AddParameter("EmpID", item.EmpID);
                                // Passed through as the item holds it, with no size check, so the
                                // whole image travels in this one command.
                                db.AddParameter("PhotoData", item.PhotoData);
                                db.AddParameter("RecordID", item.RecordID);
                                // The local clock sets the timestamp on each write.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                // A positive count reports this photo.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.RecordID, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                // Released before the INSERT runs.
                                reader.Close();
                                // Six columns and six placeholders, in matching order.
                                sqlform = string.Format(@"insert into DoorEmployeePhoto(EmpID,PhotoData,RecordID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@EmpID,@PhotoData,@RecordID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("EmpID", item.EmpID);
                                db.AddParameter("PhotoData", item.PhotoData);
                                db.AddParameter("RecordID", item.RecordID);
                                
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    // Pairs the photo's RecordID with the caller's item.ID.
                                    list.Add(new UploadResult() { RecordID = item.RecordID, ID = item.ID});
                                }
                            }
                        }

                    }
                }
                // At most one entry per photo sent.
                return list;
            }
            catch (Exception ex)
            {
                // The log carries no table name and no RecordID.
                logger.Fatal("上传下载信息异常：UpdateDoorEmployeePhoto()" + ex.Message + Environment.NewLine);
                // A failure on any photo discards the whole result list.
                throw ex;
            }
        }
        #endregion

        #region DoorTimePeriod
        /// <summary>
        /// Upserts time periods keyed by RecordID. Each period stores a name, three start/end pairs
        /// and VID, all copied from the item.
        /// </summary>
        public List<UploadResult> UpdateDoorTimePeriod(List<DoorTimePeriod> listmodel)
        {
            var list = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    // Same lookup-then-write loop, one item at a time.
                    foreach (var item in listmodel)
                    {
                        // RecordID decides between update and insert.
                        string sqlform = "select ID from DoorTimePeriod where RecordID=@RecordID ";
                        db.ClearParameters();
                        db.AddParameter("RecordID", item.RecordID);
                        using (DbDataReader reader = db.ExecuteReader(sqlform))
                        {
                            // An existing period is overwritten; a new one is inserted.
                            if (reader.Read())//更新
                            {
                                // Closed so the UPDATE can run on the shared connection.
                                reader.Close();
                                // Twelve columns are set. The three start/end pairs are stored as
                                // given, and the code does not check that a start precedes its
                                // end.
                                sqlform = string.Format(@"update DoorTimePeriod set EndTime1=@EndTime1,EndTime2=@EndTime2,EndTime3=@EndTime3,PeriodName=@PeriodName,RecordID=@RecordID,StartTime1=@StartTime1,
                                                StartTime2=@StartTime2,StartTime3=@StartTime3,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime,VID=@VID  
                                                where RecordId=@RecordId ");
                                db.ClearParameters();

                                db.AddParameter("EndTime1", item.EndTime1);
                                db.AddParameter("EndTime2", item.EndTime2);
                                db.AddParameter("EndTime3", item.EndTime3);
                                db.AddParameter("PeriodName", item.PeriodName);
                                db.AddParameter("RecordID", item.RecordID);
                                db.AddParameter("StartTime1", item.StartTime1);
                                db.AddParameter("StartTime2", item.StartTime2);
                                db.AddParameter("StartTime3", item.StartTime3);
                                // VID is written on both paths and appears only in this table's
                                // statements.
                                db.AddParameter("VID", item.VID);
                                // Stamped with local time at the moment of writing.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                // Only a positive count reports the period.
                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.RecordID, ID = item.ID });
                                }
                            }
                            else//插入
                            {
                                // Released before the INSERT.
                                reader.Close();
                                // Twelve columns, matched in order by twelve placeholders, with
                                // VID after the time pairs.
                                sqlform = string.Format(@"insert into DoorTimePeriod(EndTime1,EndTime2,EndTime3,PeriodName,RecordID,StartTime1,StartTime2,StartTime3,VID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@EndTime1,@EndTime2,@EndTime3,@PeriodName,@RecordID,@StartTime1,@StartTime2,@StartTime3,@VID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();

                                db.AddParameter("EndTime1", item.EndTime1);
                                db.AddParameter("EndTime2", item.EndTime2);
                                db.AddParameter("EndTime3", item.EndTime3);
                                db.AddParameter("PeriodName", item.PeriodName);
                                db.AddParameter("RecordID", item.RecordID);
                                db.AddParameter("StartTime1", item.StartTime1);
                                db.AddParameter("StartTime2", item.StartTime2);
                                db.AddParameter("StartTime3", item.StartTime3);
                                db.AddParameter("VID", item.VID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", item.HaveUpdate);
                                db.AddParameter("DataStatus", item.DataStatus);

                                int i = db.ExecuteNonQuery(sqlform);
                                if (i > 0)
                                {
                                    list.Add(new UploadResult() { RecordID = item.RecordID, ID = item.ID });
                                }
                            }
                        }

                    }
                }
                // The list never holds more entries than periods sent.
                return list;
            }
            catch (Exception ex)
            {
                // Logged with method name and message only.
                logger.Fatal("上传下载信息异常：UpdateDoorTimePeriod()" + ex.Message + Environment.NewLine);
                // Rethrown, so periods already written before the failure are not reported.
                throw ex;
            }
        }
        #endregion
    }
}
