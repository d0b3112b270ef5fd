/*
 * Reads and changes the local company rows, and sets up a first install in one transaction.
 * Platform addresses are read fresh on each property access through QueryFirst. QueryFirst opens
 * its own connection and returns a default instead of throwing. Company lookups go through
 * ServiceSql and skip rows whose DataStatus is 2 or above. Update and the initialisation write SQL
 * directly on a DbOperator and set HaveUpdate to 1 on the rows they write themselves.
 */
using System;
using System.Data.Common;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 公司（运营商）服务：公司的查询与修改、首次使用的本地初始化。平台地址取自本地已保存的
    /// 车场信息（BaseParkinfo），作为平台未下发地址时的默认值。
    /// </summary>
    public static partial class CompanyServices
    {
        /// <summary>
        /// Used by QueryFirst when a read fails and by the initialisation when it fails.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("公司服务");

        /// <summary>
        /// 平台服务地址；本地没有时为空字符串
        /// </summary>
        public static string PlatformIP
        {
            // Takes the PlatformIP of the lowest-ID park row that has a non-empty one. If there is
            // no such row or the value is null, the result is the "" default.
            get { return Convert.ToString(QueryFirst("select PlatformIP from BaseParkinfo where PlatformIP<>'' order by ID limit 1", "")); }
        }

        /// <summary>
        /// 平台 Mqtt 服务地址；本地没有时为空字符串
        /// </summary>
        public static string PlatformMqttIP
        {
            // Works the same way as PlatformIP, but for the PlatformMqttIP column.
            get { return Convert.ToString(QueryFirst("select PlatformMqttIP from BaseParkinfo where PlatformMqttIP<>'' order by ID limit 1", "")); }
        }

        /// <summary>
        /// 平台 Mqtt 服务端口；本地没有时为 0
        /// </summary>
        public static int PlatformMqttPort
        {
            // Rows whose port is 0 or less are skipped. A row holding 1883 gives 1883; no
            // qualifying row gives the default 0.
            get { return Convert.ToInt32(QueryFirst("select PlatformMqttPort from BaseParkinfo where PlatformMqttPort>0 order by ID limit 1", 0)); }
        }

        /// <summary>
        /// 按 CPID 取公司；没有时为 null
        /// </summary>
        public static BaseCompany QueryCompanyByRecordId(string cpid)
        {
            // A company whose DataStatus is 2 or above counts as absent and gives null.
            return ServiceSql.First<BaseCompany>("select * from BaseCompany where CPID=@CPID and DataStatus<2", "CPID", cpid);
        }

        /// <summary>
        /// 车场所在小区的公司；没有时为 null
        /// </summary>
        public static BaseCompany QueryByParkingId(string parkingId)
        {
            // Goes from the park to its village by VID and from the village to its company by
            // CPID. Only the company's DataStatus is filtered; the park and village rows are not.
            return ServiceSql.First<BaseCompany>("select c.* from BaseCompany c join BaseVillage v on v.CPID=c.CPID join BaseParkinfo p on p.VID=v.VID"
                + " where p.PKID=@PKID and c.DataStatus<2", "PKID", parkingId);
        }

        /// <summary>
        /// 修改公司（名称、城市、地址、联系人、电话）
        /// </summary>
        public static void Update(BaseCompany model)
        {
            // All six values are bound as parameters, so no model text is placed into the SQL
            // string.
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("CPID", model.CPID);
                dbOperator.AddParameter("CPName", model.CPName);
                dbOperator.AddParameter("CityID", model.CityID);
                dbOperator.AddParameter("Address", model.Address);
                dbOperator.AddParameter("LinkMan", model.LinkMan);
                dbOperator.AddParameter("Mobile", model.Mobile);
                // The write stamps LastUpdateTime with the local time and sets HaveUpdate to 1.
                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                // The affected-row count is not checked, so an unknown CPID changes nothing and
                // raises no error.
                dbOperator.ExecuteNonQuery("update BaseCompany set CPName=@CPName,CityID=@CityID,Address=@Address,LinkMan=@LinkMan,Mobile=@Mobile,"
                    + "HaveUpdate=1,LastUpdateTime=@LastUpdateTime where CPID=@CPID");
            }
        }

        /// <summary>
        /// 首次使用（本地初始化）：创建公司、小区、车场（名称同小区），拥有模块文件中全部模块的角色，
        /// 以及该角色的管理员账户；失败时 errorMsg 为原因
        /// </summary>
        public static bool InitSystemDefaultCompanyCS(string villageName, string companyName, string userAccount, string password, string moduleFile, out string errorMsg)
        {
            // errorMsg is cleared first, so on success the caller gets an empty string.
            errorMsg = "";
            try
            {
                string cpid = GuidGenerator.GetGuidString();
                string vid = GuidGenerator.GetGuidString();
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    dbOperator.BeginTransaction();
                    dbOperator.AddParameter("CPID", cpid);
                    dbOperator.AddParameter("CPName", companyName);
                    dbOperator.AddParameter("VID", vid);
                    dbOperator.AddParameter("VName", villageName);
                    // The new park's id exists only as this parameter; it is not returned to the
                    // caller.
                    dbOperator.AddParameter("PKID", GuidGenerator.GetGuidString());
                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                    // All three inserts reuse the parameters bound above on this one operator.
                    // That is why CPID and VID are bound once and shared across the rows.
                    dbOperator.ExecuteNonQuery("insert into BaseCompany(CPID,CPName,HaveUpdate,LastUpdateTime,DataStatus) values(@CPID,@CPName,1,@LastUpdateTime,0)");
                    dbOperator.ExecuteNonQuery("insert into BaseVillage(VID,VName,CPID,HaveUpdate,LastUpdateTime,DataStatus) values(@VID,@VName,@CPID,1,@LastUpdateTime,0)");
                    // PKName is bound from @VName, so the park gets the village's name and an
                    // empty ImagePath.
                    dbOperator.ExecuteNonQuery("insert into BaseParkinfo(PKID,PKName,VID,ImagePath,HaveUpdate,LastUpdateTime,DataStatus) values(@PKID,@VName,@VID,'',1,@LastUpdateTime,0)");
                    // The role and admin account are written on the same operator, inside the same
                    // transaction as the rows above.
                    SysUserServices.AddDefaultUser(dbOperator, cpid, userAccount, password, moduleFile);
                    // Commit runs only after every step has succeeded. An exception before this
                    // line skips it and goes to the catch block below.
                    dbOperator.CommitTransaction();
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("初始化公司、小区和管理员失败", ex);
                // Only the exception message reaches the caller; the full exception goes to the
                // log.
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 取查询结果第一行第一列，没有结果或出错时返回默认值
        /// </summary>
        private static object QueryFirst(string sql, object defaultValue)
        {
            try
            {
                using (DbOperator oper = ConnectionManager.CreateReadConnection())
                {
                    // None of the queries run here take parameters, so the operator starts from an
                    // empty parameter list.
                    oper.ClearParameters();
                    using (DbDataReader reader = oper.ExecuteReader(sql))
                    {
                        // A missing row or a null first column falls through to the default value.
                        if (reader.Read() && !reader.IsDBNull(0))
                        {
                            return reader.GetValue(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers always get a value and never an
                // exception from here.
                logger.Error("读取平台地址异常", ex);
            }
            return defaultValue;
        }
    }
}
