/*
 * Keeps role records in SysRoles, tied to a company through CPID, and reads them by company, by a
 * list of ids, or through a user's live role mappings. Writes set HaveUpdate=1 and a fresh
 * LastUpdateTime; deletion only sets DataStatus to 2, and reads keep DataStatus<2. Insert takes
 * the caller's DbOperator, so AddSysRole and SysUserServices.AddDefaultUser can both use it, the
 * latter inside its transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 角色服务
    /// </summary>
    public static class SysRolesServies
    {
        private static Logger logger = LogManager.GetLogger("角色服务");

        /// <summary>
        /// 新增角色；没有 RecordID 时生成一个
        /// </summary>
        public static bool AddSysRole(SysRoles model)
        {
            try
            {
                // The generated id is written back into the caller's model, so after a true result
                // the caller can use model.RecordID for authorization or mapping rows.
                if (model.RecordID.IsEmpty())
                {
                    model.RecordID = GuidGenerator.GetGuidString();
                }
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    return Insert(dbOperator, model);
                }
            }
            catch (Exception ex)
            {
                logger.Error("新增角色失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 修改角色名称及所属公司
        /// </summary>
        public static bool UpdateRole(SysRoles model)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.AddParameter("RecordID", model.RecordID);
                    dbOperator.AddParameter("RoleName", model.RoleName);
                    dbOperator.AddParameter("CPID", model.CPID);
                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                    // True only when a live row with this RecordID was updated; an unknown or
                    // deleted role gives false. The role's SysRoleAuthorize rows are left as they
                    // are.
                    return dbOperator.ExecuteNonQuery("update SysRoles set RoleName=@RoleName,CPID=@CPID,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RecordID=@RecordID and DataStatus<2") > 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error("修改角色失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 删除角色（DataStatus=2）
        /// </summary>
        public static void DeleteRoleByRecordId(string recordId)
        {
            // Unlike the other writers this has no try/catch, so a database error reaches the
            // caller, and it returns nothing to show whether a row matched. Authorization and
            // mapping rows are not changed; reads that join SysRoles with r.DataStatus<2 stop
            // using them.
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("RecordID", recordId);
                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                dbOperator.ExecuteNonQuery("update SysRoles set DataStatus=2,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RecordID=@RecordID");
            }
        }

        /// <summary>
        /// 公司的全部角色
        /// </summary>
        public static List<SysRoles> QuerySysRolesByCompanyId(string cpid)
        {
            return ServiceSql.List<SysRoles>("select * from SysRoles where CPID=@CPID and DataStatus<2", "CPID", cpid);
        }

        /// <summary>
        /// RecordID 在列表中的角色
        /// </summary>
        public static List<SysRoles> QuerySysRolesByRoleIds(List<string> roleIds)
        {
            // An empty list returns an empty result without opening a connection.
            if (roleIds.Count == 0)
            {
                return new List<SysRoles>();
            }
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Each id gets its own numbered parameter. For ids x, y, z this gives
                // RoleID0..RoleID2 and the clause in (@RoleID0,@RoleID1,@RoleID2), so the ids go
                // in only as parameter values.
                for (int i = 0; i < roleIds.Count; i++)
                {
                    dbOperator.AddParameter("RoleID" + i, roleIds[i]);
                }
                string ids = string.Join(",", roleIds.Select((id, i) => "@RoleID" + i));
                return dbOperator.ExecuteList<SysRoles>("select * from SysRoles where RecordID in (" + ids + ") and DataStatus<2");
            }
        }

        /// <summary>
        /// 用户所属的角色
        /// </summary>
        public static List<SysRoles> QuerySysRolesByUserId(string userRecordId)
        {
            return ServiceSql.List<SysRoles>("select r.* from SysRoles r join SysUserRolesMapping m on m.RoleID=r.RecordID where m.UserRecordID=@UserRecordID and m.DataStatus<2 and r.DataStatus<2",
                "UserRecordID", userRecordId);
        }

        /// <summary>
        /// 在给定连接上插入一个角色（本地新增，待上传）
        /// </summary>
        internal static bool Insert(DbOperator dbOperator, SysRoles model)
        {
            // Clears parameters left from earlier statements on a shared operator, and returns
            // true when the insert reports at least one affected row.
            dbOperator.ClearParameters();
            dbOperator.AddParameter("RecordID", model.RecordID);
            dbOperator.AddParameter("RoleName", model.RoleName);
            dbOperator.AddParameter("CPID", model.CPID);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
            return dbOperator.ExecuteNonQuery("insert into SysRoles(RecordID,RoleName,CPID,HaveUpdate,LastUpdateTime,DataStatus) values(@RecordID,@RoleName,@CPID,1,@LastUpdateTime,0)") > 0;
        }
    }
}
