/*
 * Upserts platform-side system records into local tables. Each public method walks its list on one
 * operator from ConnectionManager and looks a row up by the platform key. If a row is found it
 * runs an update, otherwise an insert, and it returns an UploadResult for every write that
 * reported at least one affected row. Users, roles, role permissions, user-role and user-scope
 * mappings are keyed by RecordID, while scopes use ASID and scope permissions use ASDID.
 * LastUpdateTime is always stamped with the local clock, and a failure is logged with the method
 * name and rethrown, ending the whole batch.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Framework.Common.PlatformDataSync
{
    /// <summary>
    /// 系统用户、角色与权限：按平台主键新增或更新本地记录（与其他各部分同一写法）
    /// </summary>
    public partial class UpdateModelStateService
    {
        /// <summary>
        /// 角色权限信息
        /// </summary>
        public List<UploadResult> UpdateSysRoleAuthorize(List<SysRoleAuthorize> listmodel)
        {
            // Collects only successful writes, so its count can be smaller than listmodel's; with
            // an empty list the operator is still created and an empty list is returned.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                // One operator serves every lookup and write of the batch, and it is disposed when
                // the loop ends or an exception leaves the block.
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysRoleAuthorize model in listmodel)
                    {
                        // The selected ID is never read; the query only tells whether a row with
                        // this RecordID already exists.
                        string sql = "select ID from SysRoleAuthorize where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        // The reader is read at most once, since one matching row is enough to
                        // choose the update.
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                // The reader is closed here rather than at the end of its using
                                // block, so it is no longer open when the update runs on the same
                                // operator.
                                reader.Close();
                                // Each field the insert writes, except the RecordID used for
                                // matching, is overwritten: LastUpdateTime from the clock and the
                                // rest from the model.
                                sql = "update SysRoleAuthorize set RoleID=@RoleID,ModuleID=@ModuleID,ModuleName=@ModuleName,ParentID=@ParentID,IsSystemDefault=@IsSystemDefault,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID ";
                                // The lookup's parameters are cleared, so RecordID has to be added
                                // again for the update.
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("RoleID", model.RoleID);
                                oper.AddParameter("ModuleID", model.ModuleID);
                                oper.AddParameter("ModuleName", model.ModuleName);
                                oper.AddParameter("ParentID", model.ParentID);
                                oper.AddParameter("IsSystemDefault", model.IsSystemDefault);
                                // The timestamp is the local time of this write, not a value
                                // carried by the model.
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // The result pairs the platform RecordID with model.ID, the ID
                                // that came in, not the local ID from the lookup.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // The reader is closed on this branch too, before the insert runs
                                // on the same operator.
                                reader.Close();
                                // The insert lists no ID column. A list holding RecordID R twice
                                // inserts R on the first pass, then finds and updates it on the
                                // second, so R is reported twice.
                                sql = "insert into SysRoleAuthorize(RecordID,RoleID,ModuleID,ModuleName,ParentID,IsSystemDefault,LastUpdateTime,HaveUpdate,DataStatus) values(@RecordID,@RoleID,@ModuleID,@ModuleName,@ParentID,@IsSystemDefault,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("RoleID", model.RoleID);
                                oper.AddParameter("ModuleID", model.ModuleID);
                                oper.AddParameter("ModuleName", model.ModuleName);
                                oper.AddParameter("ParentID", model.ParentID);
                                oper.AddParameter("IsSystemDefault", model.IsSystemDefault);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // An insert that adds no row is left out of the result, just like
                                // an update that changes none.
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
                // Only the message is logged. The rethrow means the caller gets no result list,
                // and this method does nothing to undo rows already written.
                logger.Fatal("上传下载角色权限信息异常：UpdateSysRoleAuthorize()" + ex.Message + "\r\n");
                throw ex;
            }
            // Reached only when every model was processed without an exception.
            return bl;
        }

        /// <summary>
        /// 角色信息
        /// </summary>
        public List<UploadResult> UpdateSysRoles(List<SysRoles> listmodel)
        {
            // Worked case: roles R1 (already stored) and R2 (new) give one update and one insert.
            // If both affect a row, the result holds two entries, R1 then R2, in list order.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysRoles model in listmodel)
                    {
                        // Same lookup-then-write pattern as the role permission method, keyed by
                        // RecordID.
                        string sql = "select ID from SysRoles where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            // Read returning false means no local role has this RecordID yet,
                            // which leads to the insert below.
                            if (reader.Read())
                            {
                                reader.Close();
                                // Only RoleName, CPID and the three sync columns are refreshed;
                                // RecordID stays the match key.
                                sql = "update SysRoles set RoleName=@RoleName,CPID=@CPID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID ";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("RoleName", model.RoleName);
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // A row count of 0 adds no result, so such a role is simply
                                // missing from the returned list.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // New roles are stored with the platform RecordID, which later
                                // lookups rely on to find them.
                                sql = "insert into SysRoles(RecordID,RoleName,CPID,LastUpdateTime,HaveUpdate,DataStatus) values(@RecordID,@RoleName,@CPID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("RoleName", model.RoleName);
                                oper.AddParameter("CPID", model.CPID);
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
                // The log text names the method so a failed batch can be traced to roles.
                logger.Fatal("上传下载角色信息异常：UpdateSysRoles()" + ex.Message + "\r\n");
                throw ex;
            }
            // The order of the returned list follows listmodel, minus writes that affected no row.
            return bl;
        }

        /// <summary>
        /// 作用域信息
        /// </summary>
        public List<UploadResult> UpdateSysScope(List<SysScope> listmodel)
        {
            // Scopes are matched on ASID, which is both the lookup key and the value reported back
            // as RecordID in each result.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysScope model in listmodel)
                    {
                        string sql = "select ID from SysScope where ASID=@ASID ";
                        oper.ClearParameters();
                        oper.AddParameter("ASID", model.ASID);
                        // The reader is used only for its first Read; the ID column is not fetched
                        // from it.
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // An existing scope gets only its sync columns refreshed:
                                // LastUpdateTime, HaveUpdate and DataStatus; no other field of the
                                // model is written.
                                sql = "update SysScope set LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where ASID=@ASID ";
                                oper.ClearParameters();
                                oper.AddParameter("ASID", model.ASID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // UploadResult.RecordID receives ASID, so callers match results to
                                // scopes by that key.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.ASID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // A new scope row is created from ASID and the three sync columns
                                // only.
                                sql = "insert into SysScope(ASID,LastUpdateTime,HaveUpdate,DataStatus) values(@ASID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("ASID", model.ASID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.ASID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null listmodel that makes the foreach throw, is logged
                // here and rethrown.
                logger.Fatal("上传下载作用域信息异常：UpdateSysScope()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// 作用域权限信息
        /// </summary>
        public List<UploadResult> UpdateSysScopeAuthorize(List<SysScopeAuthorize> listmodel)
        {
            // Mirrors the scope method with ASDID as key: the lookup, update and insert all touch
            // only ASDID and the sync columns, and ASDID is returned as RecordID.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysScopeAuthorize model in listmodel)
                    {
                        string sql = "select ID from SysScopeAuthorize where ASDID=@ASDID ";
                        oper.ClearParameters();
                        oper.AddParameter("ASDID", model.ASDID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            // A row found means this ASDID is already stored locally, so the
                            // update path runs.
                            if (reader.Read())
                            {
                                reader.Close();
                                sql = "update SysScopeAuthorize set LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where ASDID=@ASDID ";
                                oper.ClearParameters();
                                oper.AddParameter("ASDID", model.ASDID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // Any positive count, not exactly 1, counts as success, so several
                                // rows sharing one ASDID would still give a single result.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.ASDID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // ASDID is the only identifying column written, so two models with
                                // the same ASDID end up as one local row, updated on the second
                                // pass.
                                sql = "insert into SysScopeAuthorize(ASDID,LastUpdateTime,HaveUpdate,DataStatus) values(@ASDID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("ASDID", model.ASDID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    // Inserted and updated rows are reported the same way, so
                                    // callers can't tell the two apart from the result.
                                    bl.Add(new UploadResult() { RecordID = model.ASDID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message alone is logged, without the stack trace.
                logger.Fatal("上传下载作用域权限信息异常：UpdateSysScopeAuthorize()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// 用户信息
        /// </summary>
        public List<UploadResult> UpdateSysUser(List<SysUser> listmodel)
        {
            // Users are matched on RecordID; UserAccount, UserName, Password and CPID are copied
            // from the model as given, with no transformation here.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysUser model in listmodel)
                    {
                        // A lookup runs per user, so a batch of n users costs n lookups plus up to
                        // n writes on the one operator.
                        string sql = "select ID from SysUser where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // The update rewrites account, name, password, CPID and the sync
                                // columns in one statement.
                                sql = "update SysUser set UserAccount=@UserAccount,UserName=@UserName,Password=@Password,CPID=@CPID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID ";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("UserAccount", model.UserAccount);
                                oper.AddParameter("UserName", model.UserName);
                                oper.AddParameter("Password", model.Password);
                                oper.AddParameter("CPID", model.CPID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // Each user yields at most one result, from this update or the
                                // insert below, never both.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert writes the same columns as the update, plus RecordID,
                                // so a new user row holds the same fields an updated one would.
                                sql = "insert into SysUser(RecordID,UserAccount,UserName,Password,CPID,LastUpdateTime,HaveUpdate,DataStatus) values(@RecordID,@UserAccount,@UserName,@Password,@CPID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("UserAccount", model.UserAccount);
                                oper.AddParameter("UserName", model.UserName);
                                oper.AddParameter("Password", model.Password);
                                oper.AddParameter("CPID", model.CPID);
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
                // The exception is logged and rethrown; users processed before the failing one
                // keep their writes.
                logger.Fatal("上传下载用户信息异常：UpdateSysUser()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// 用户角色信息
        /// </summary>
        public List<UploadResult> UpdateSysUserRolesMapping(List<SysUserRolesMapping> listmodel)
        {
            // A user-role link is keyed by its own RecordID, not by the UserRecordID and RoleID
            // pair, so the same pair under two RecordIDs gives two rows.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysUserRolesMapping model in listmodel)
                    {
                        string sql = "select ID from SysUserRolesMapping where RecordID=@RecordID ";
                        oper.ClearParameters();
                        // RecordID is the only lookup parameter; nothing else of the model is read
                        // for the lookup.
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // An existing link can be repointed, because UserRecordID and
                                // RoleID are both overwritten from the model.
                                sql = "update SysUserRolesMapping set UserRecordID=@UserRecordID,RoleID=@RoleID,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID ";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("UserRecordID", model.UserRecordID);
                                oper.AddParameter("RoleID", model.RoleID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                // Success is judged only by an affected-row count above zero.
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // New links store UserRecordID and RoleID as given; nothing here
                                // checks that the user or role exists locally.
                                sql = "insert into SysUserRolesMapping(RecordID,UserRecordID,RoleID,LastUpdateTime,HaveUpdate,DataStatus) values(@RecordID,@UserRecordID,@RoleID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("UserRecordID", model.UserRecordID);
                                oper.AddParameter("RoleID", model.RoleID);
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
                // As in the other methods, the rethrow discards the result list built so far.
                logger.Fatal("上传下载用户角色信息异常：UpdateSysUserRolesMapping()" + ex.Message + "\r\n");
                throw ex;
            }
            return bl;
        }

        /// <summary>
        /// 用户作用域信息
        /// </summary>
        public List<UploadResult> UpdateSysUserScopeMapping(List<SysUserScopeMapping> listmodel)
        {
            // Keyed by RecordID like the user-role mapping, but only the sync columns are stored;
            // no other field of the model is written here.
            List<UploadResult> bl = new List<UploadResult>();
            try
            {
                // All reads and writes for this batch share one operator, which is disposed when
                // the loop finishes or fails.
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    foreach (SysUserScopeMapping model in listmodel)
                    {
                        string sql = "select ID from SysUserScopeMapping where RecordID=@RecordID ";
                        oper.ClearParameters();
                        oper.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = oper.ExecuteReader(sql))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // An existing mapping keeps all its other columns; only
                                // LastUpdateTime, HaveUpdate and DataStatus change.
                                sql = "update SysUserScopeMapping set LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus where RecordID=@RecordID ";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // A new mapping row is created with just RecordID and the sync
                                // columns.
                                sql = "insert into SysUserScopeMapping(RecordID,LastUpdateTime,HaveUpdate,DataStatus) values(@RecordID,@LastUpdateTime,@HaveUpdate,@DataStatus)";
                                oper.ClearParameters();
                                oper.AddParameter("RecordID", model.RecordID);
                                oper.AddParameter("LastUpdateTime", DateTime.Now);
                                oper.AddParameter("HaveUpdate", model.HaveUpdate);
                                oper.AddParameter("DataStatus", model.DataStatus);
                                if (oper.ExecuteNonQuery(sql) > 0)
                                {
                                    // RecordID and model.ID are reported, as for users and roles.
                                    bl.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Like every method here, it logs with the method name, rethrows and skips the
                // return.
                logger.Fatal("上传下载用户作用域信息异常：UpdateSysUserScopeMapping()" + ex.Message + "\r\n");
                throw ex;
            }
            // Every result here carries RecordID and the incoming model.ID.
            return bl;
        }

    }
}
