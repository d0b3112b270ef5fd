/*
 * Stores which modules each role may use as rows in SysRoleAuthorize, and answers whether a user
 * holds a module through any live role. Rows are never physically removed: DeleteByRoleId sets
 * DataStatus to 2, and every read filters DataStatus<2, so rows with 0 or 1 count as live. Writes
 * run on a DbOperator owned by the caller. Add opens one, starts a transaction, runs
 * DeleteByRoleId and then Insert on it, and commits. SysUserServices.AddDefaultUser calls Insert
 * inside its own transaction. Each write stamps LastUpdateTime and sets HaveUpdate=1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 角色权限服务：角色拥有的模块（SystemModule.xml 的 ModuleID）
    /// </summary>
    public static class SysRoleAuthorizeServices
    {
        private static Logger logger = LogManager.GetLogger("角色权限服务");

        /// <summary>
        /// 保存角色的权限：所涉角色原有的权限先删除，再插入这些项（保存即替换）
        /// </summary>
        public static bool Add(List<SysRoleAuthorize> nodes)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    // Each distinct role in the input is cleared once before any insert. For roles
                    // A, A, B, A's and B's old rows are marked deleted and then all three new rows
                    // are inserted. Roles not in the list keep their rows, and an empty list
                    // changes nothing yet still returns true.
                    foreach (string roleId in nodes.Select(n => n.RoleID).Distinct())
                    {
                        DeleteByRoleId(dbOperator, roleId);
                    }
                    foreach (SysRoleAuthorize node in nodes)
                    {
                        Insert(dbOperator, node);
                    }
                    // Commit is reached only after every delete and insert has succeeded; any
                    // exception skips it and goes to the catch, which logs and returns false.
                    dbOperator.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("保存角色权限失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 删除角色的全部权限（DataStatus=2）
        /// </summary>
        public static bool Del(string roleId)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // Runs without a transaction, and returns true even when the role had no live
                    // rows to mark.
                    DeleteByRoleId(dbOperator, roleId);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("删除角色权限失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 角色拥有的权限
        /// </summary>
        public static List<SysRoleAuthorize> QuerySysRoleAuthorizeByRoleId(string roleId)
        {
            return ServiceSql.List<SysRoleAuthorize>("select * from SysRoleAuthorize where RoleID=@RoleID and DataStatus<2", "RoleID", roleId);
        }

        /// <summary>
        /// 用户（SysUser.RecordID）是否经其某个角色拥有该权限编码；出错时为 false
        /// </summary>
        public static bool CheckUserAuthorize(string userRecordId, string moduleId)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.AddParameter("UserRecordID", userRecordId);
                    dbOperator.AddParameter("ModuleID", moduleId);
                    // The join needs a live mapping, a live role and a live authorization row
                    // together. A role marked deleted therefore grants nothing, even if its
                    // mapping and authorization rows remain. The SysUser row itself is not
                    // consulted. A user who reaches the module through two roles gives a count of
                    // 2, which is still true.
                    object count = dbOperator.ExecuteScalar("select count(*) from SysUserRolesMapping m join SysRoles r on r.RecordID=m.RoleID join SysRoleAuthorize a on a.RoleID=m.RoleID"
                        + " where m.UserRecordID=@UserRecordID and a.ModuleID=@ModuleID and m.DataStatus<2 and r.DataStatus<2 and a.DataStatus<2");
                    return Convert.ToInt32(count) > 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error("检查用户权限失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 在给定连接上插入一项权限（本地新增，待上传）
        /// </summary>
        internal static void Insert(DbOperator dbOperator, SysRoleAuthorize model)
        {
            // The shared operator may still hold parameters from the previous statement in the
            // same transaction, so they are cleared before this insert binds its own.
            dbOperator.ClearParameters();
            dbOperator.AddParameter("RecordID", model.RecordID);
            dbOperator.AddParameter("RoleID", model.RoleID);
            dbOperator.AddParameter("ModuleID", model.ModuleID);
            dbOperator.AddParameter("ModuleName", model.ModuleName);
            dbOperator.AddParameter("ParentID", model.ParentID);
            dbOperator.AddParameter("IsSystemDefault", model.IsSystemDefault);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
            dbOperator.ExecuteNonQuery("insert into SysRoleAuthorize(RecordID,RoleID,ModuleID,ModuleName,ParentID,IsSystemDefault,HaveUpdate,LastUpdateTime,DataStatus)"
                + " values(@RecordID,@RoleID,@ModuleID,@ModuleName,@ParentID,@IsSystemDefault,1,@LastUpdateTime,0)");
        }

        private static void DeleteByRoleId(DbOperator dbOperator, string roleId)
        {
            dbOperator.ClearParameters();
            dbOperator.AddParameter("RoleID", roleId);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
            // Only rows that are still live are touched, so calling this twice for a role keeps
            // the LastUpdateTime from the first deletion.
            dbOperator.ExecuteNonQuery("update SysRoleAuthorize set DataStatus=2,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RoleID=@RoleID and DataStatus<2");
        }
    }
}
