/*
 * Manages system users and their role mappings in SysUser and SysUserRolesMapping, using the same
 * soft-delete scheme as the role services: DataStatus 2 marks a row deleted, reads keep
 * DataStatus<2, and every write sets HaveUpdate=1 with a new LastUpdateTime. Changes that take
 * several statements open one DbOperator, begin a transaction, run private helpers, then commit.
 * These are adding, updating with roles, deleting, and seeding the default administrator. Each
 * helper clears and refills the operator's parameters. An exception skips the commit, and the
 * public method logs it and returns false. AddDefaultUser seeds a company by calling
 * SysRolesServies.Insert and SysRoleAuthorizeServices.Insert on the caller's transaction before
 * adding the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 系统用户服务：用户、用户的角色，以及首次使用时的默认管理员
    /// </summary>
    public static class SysUserServices
    {
        private static Logger logger = LogManager.GetLogger("用户服务");

        /// <summary>
        /// 全部用户
        /// </summary>
        public static List<SysUser> QuerySysUserAll()
        {
            return ServiceSql.List<SysUser>("select * from SysUser where DataStatus<2");
        }

        /// <summary>
        /// 车场的用户：与车场所在小区同一公司（CPID）的用户
        /// </summary>
        public static List<SysUser> QuerySysUserByParkingId(string parkingId)
        {
            // The subquery resolves the parking PKID to its village and that village's CPID, then
            // returns every live user of that company. For parking P1 in village V1 of company C1,
            // this lists all users with CPID C1. An unknown PKID or a deleted village gives an
            // empty list; the BaseParkinfo row's own DataStatus is not checked.
            return ServiceSql.List<SysUser>("select u.* from SysUser u where u.DataStatus<2 and u.CPID in"
                + " (select v.CPID from BaseVillage v join BaseParkinfo p on p.VID=v.VID where p.PKID=@PKID and v.DataStatus<2)", "PKID", parkingId);
        }

        /// <summary>
        /// 按 RecordID 取用户；没有时为 null
        /// </summary>
        public static SysUser QuerySysUserByRecordId(string recordId)
        {
            return ServiceSql.First<SysUser>("select * from SysUser where RecordID=@RecordID and DataStatus<2", "RecordID", recordId);
        }

        /// <summary>
        /// 按登录账号取用户；没有时为 null
        /// </summary>
        public static SysUser QuerySysUserByUserAccount(string userAccount)
        {
            // When several live rows share an account, the one with the lowest ID is returned.
            return ServiceSql.First<SysUser>("select * from SysUser where UserAccount=@UserAccount and DataStatus<2 order by ID limit 1", "UserAccount", userAccount);
        }

        /// <summary>
        /// 用户的角色对应关系
        /// </summary>
        public static List<SysUserRolesMapping> QuerySysUserRolesMappingByUserId(string userRecordId)
        {
            return ServiceSql.List<SysUserRolesMapping>("select * from SysUserRolesMapping where UserRecordID=@UserRecordID and DataStatus<2", "UserRecordID", userRecordId);
        }

        /// <summary>
        /// 新增用户及其角色
        /// </summary>
        public static bool Add(SysUser model, List<SysUserRolesMapping> userRolesMapping)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    // The user's RecordID is not generated here, and each mapping's UserRecordID
                    // is used as given, so the caller must fill both. The password is stored as
                    // passed, whereas AddDefaultUser runs it through MD5.Encrypt first.
                    Insert(dbOperator, model);
                    foreach (SysUserRolesMapping mapping in userRolesMapping)
                    {
                        InsertMapping(dbOperator, mapping);
                    }
                    dbOperator.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("新增用户失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 修改用户（密码为空时不改密码）
        /// </summary>
        public static bool Update(SysUser model)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    return UpdateUser(dbOperator, model);
                }
            }
            catch (Exception ex)
            {
                logger.Error("修改用户失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 修改用户（密码为空时不改密码），并以给定的角色替换用户原有的角色
        /// </summary>
        public static bool Update(SysUser model, List<SysUserRolesMapping> userRolesMapping)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    // If no live user matched, this returns false before touching the mappings and
                    // without committing.
                    if (!UpdateUser(dbOperator, model))
                    {
                        return false;
                    }
                    // All live mappings of the user are marked deleted and then the given list is
                    // inserted, so an empty list leaves the user with no live roles. Mapping
                    // UserRecordID values come from the list, not from model.RecordID.
                    DeleteMappings(dbOperator, model.RecordID);
                    foreach (SysUserRolesMapping mapping in userRolesMapping)
                    {
                        InsertMapping(dbOperator, mapping);
                    }
                    dbOperator.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("修改用户失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 删除用户及其角色对应关系（DataStatus=2）
        /// </summary>
        public static bool Delete(string recordId)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    dbOperator.AddParameter("RecordID", recordId);
                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                    // This update has no DataStatus filter, so an already deleted user still
                    // counts as a match and gives true. The mappings are marked deleted whether or
                    // not a user row matched, and the roles themselves are untouched.
                    bool ok = dbOperator.ExecuteNonQuery("update SysUser set DataStatus=2,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RecordID=@RecordID") > 0;
                    DeleteMappings(dbOperator, recordId);
                    dbOperator.CommitTransaction();
                    return ok;
                }
            }
            catch (Exception ex)
            {
                logger.Error("删除用户失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 有车场而没有用户时，为公司创建默认管理员（账号密码取自 company.UserAccount/UserPassword）
        /// 和拥有模块文件中全部模块的角色
        /// </summary>
        public static bool AddDefaultUserCS(BaseCompany company, BaseVillage village, string moduleFile)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    // The company supplies the login and the village supplies the CPID. Nothing
                    // here checks whether users already exist, so each call adds another role and
                    // another administrator.
                    AddDefaultUser(dbOperator, village.CPID, company.UserAccount, company.UserPassword, moduleFile);
                    dbOperator.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("创建默认用户失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 在给定连接上创建默认角色（模块文件中的全部模块，相对路径按程序目录）、默认管理员及其角色对应
        /// </summary>
        internal static void AddDefaultUser(DbOperator dbOperator, string cpid, string account, string password, string moduleFile)
        {
            // The role is inserted first so that its RecordID exists for the authorization rows
            // and the user mapping that refer to it.
            SysRoles role = new SysRoles { RecordID = GuidGenerator.GetGuidString(), RoleName = "系统管理员", CPID = cpid };
            SysRolesServies.Insert(dbOperator, role);
            // Path.Combine returns moduleFile unchanged when it is an absolute path; a relative
            // path resolves against the application base directory. Every child of the root
            // element becomes one authorization row.
            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, moduleFile));
            foreach (XElement item in document.Root.Elements())
            {
                // Each element needs ModuleID, ModuleName, ParentID and SystemDefault attributes.
                // If one is missing, Attribute returns null and reading Value throws, which
                // reaches the caller before its commit. Only the exact text "true" sets
                // IsSystemDefault, so "True" gives false.
                SysRoleAuthorizeServices.Insert(dbOperator, new SysRoleAuthorize
                {
                    RecordID = GuidGenerator.GetGuidString(),
                    RoleID = role.RecordID,
                    ModuleID = item.Attribute("ModuleID").Value,
                    ModuleName = item.Attribute("ModuleName").Value,
                    ParentID = item.Attribute("ParentID").Value,
                    IsSystemDefault = item.Attribute("SystemDefault").Value == "true"
                });
            }
            // The password given is passed through MD5.Encrypt before it is stored. The user is
            // flagged as the default user, with DisPlayFeeScale 1 and the same CPID as the role.
            SysUser user = new SysUser
            {
                RecordID = GuidGenerator.GetGuidString(),
                UserAccount = account,
                UserName = "系统管理员",
                Password = MD5.Encrypt(password),
                CPID = cpid,
                DisPlayFeeScale = 1,
                IsDefaultUser = YesOrNo.Yes
            };
            Insert(dbOperator, user);
            InsertMapping(dbOperator, new SysUserRolesMapping { RecordID = GuidGenerator.GetGuidString(), UserRecordID = user.RecordID, RoleID = role.RecordID });
        }

        private static void Insert(DbOperator dbOperator, SysUser model)
        {
            dbOperator.ClearParameters();
            AddUserParameters(dbOperator, model);
            dbOperator.ExecuteNonQuery("insert into SysUser(RecordID,UserAccount,UserName,Password,CPID,AddUserRecordId,DisPlayFeeScale,IsDefaultUser,HaveUpdate,LastUpdateTime,DataStatus)"
                + " values(@RecordID,@UserAccount,@UserName,@Password,@CPID,@AddUserRecordId,@DisPlayFeeScale,@IsDefaultUser,1,@LastUpdateTime,0)");
        }

        private static bool UpdateUser(DbOperator dbOperator, SysUser model)
        {
            dbOperator.ClearParameters();
            AddUserParameters(dbOperator, model);
            // An empty password drops the clause. For Password "" the SQL goes straight from
            // UserName=@UserName to CPID=@CPID, so the stored password stays; the Password
            // parameter is still bound but unused. Only a live row can be updated, so unknown or
            // deleted users give false.
            string password = model.Password.IsEmpty() ? "" : "Password=@Password,";
            return dbOperator.ExecuteNonQuery("update SysUser set UserAccount=@UserAccount,UserName=@UserName," + password + "CPID=@CPID,AddUserRecordId=@AddUserRecordId,"
                + "DisPlayFeeScale=@DisPlayFeeScale,IsDefaultUser=@IsDefaultUser,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where RecordID=@RecordID and DataStatus<2") > 0;
        }

        /// <summary>
        /// Binds every column parameter shared by Insert and UpdateUser. It does not clear them, so
        /// callers call ClearParameters first.
        /// </summary>
        private static void AddUserParameters(DbOperator dbOperator, SysUser model)
        {
            dbOperator.AddParameter("RecordID", model.RecordID);
            dbOperator.AddParameter("UserAccount", model.UserAccount);
            dbOperator.AddParameter("UserName", model.UserName);
            dbOperator.AddParameter("Password", model.Password);
            dbOperator.AddParameter("CPID", model.CPID);
            dbOperator.AddParameter("AddUserRecordId", model.AddUserRecordId);
            dbOperator.AddParameter("DisPlayFeeScale", model.DisPlayFeeScale);
            dbOperator.AddParameter("IsDefaultUser", model.IsDefaultUser);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
        }

        private static void InsertMapping(DbOperator dbOperator, SysUserRolesMapping model)
        {
            dbOperator.ClearParameters();
            dbOperator.AddParameter("RecordID", model.RecordID);
            dbOperator.AddParameter("UserRecordID", model.UserRecordID);
            dbOperator.AddParameter("RoleID", model.RoleID);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
            dbOperator.ExecuteNonQuery("insert into SysUserRolesMapping(RecordID,UserRecordID,RoleID,HaveUpdate,LastUpdateTime,DataStatus) values(@RecordID,@UserRecordID,@RoleID,1,@LastUpdateTime,0)");
        }

        private static void DeleteMappings(DbOperator dbOperator, string userRecordId)
        {
            dbOperator.ClearParameters();
            dbOperator.AddParameter("UserRecordID", userRecordId);
            dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
            // Marks only live mappings, so rows deleted earlier keep their timestamps;
            // InsertMapping then adds fresh rows rather than reviving these.
            dbOperator.ExecuteNonQuery("update SysUserRolesMapping set DataStatus=2,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where UserRecordID=@UserRecordID and DataStatus<2");
        }
    }
}
