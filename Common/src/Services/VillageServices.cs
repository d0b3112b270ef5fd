/*
 * Reads a village from BaseVillage by its VID and updates its descriptive fields, with the same
 * scheme in which DataStatus<2 marks live rows.
 */
using System;
using Common.Core;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 小区服务
    /// </summary>
    public static class VillageServices
    {
        private static Logger logger = LogManager.GetLogger("小区服务");

        /// <summary>
        /// 按 VID 取小区；没有时为 null
        /// </summary>
        public static BaseVillage QueryVillageByRecordId(string vid)
        {
            // Looks the row up by the VID column, not by a RecordID column.
            return ServiceSql.First<BaseVillage>("select * from BaseVillage where VID=@VID and DataStatus<2", "VID", vid);
        }

        /// <summary>
        /// 修改小区（名称、编号、代理编码、联系人、电话、地址）
        /// </summary>
        public static bool Update(BaseVillage model)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // CPID is not among the updated columns, so the village keeps its company
                    // link, which QuerySysUserByParkingId relies on to find users.
                    dbOperator.AddParameter("VID", model.VID);
                    dbOperator.AddParameter("VName", model.VName);
                    dbOperator.AddParameter("VNo", model.VNo);
                    dbOperator.AddParameter("ProxyNo", model.ProxyNo);
                    dbOperator.AddParameter("LinkMan", model.LinkMan);
                    dbOperator.AddParameter("Mobile", model.Mobile);
                    dbOperator.AddParameter("Address", model.Address);
                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                    // True only when a live village with this VID was changed; an unknown or
                    // deleted VID gives false, and a database error is logged and also gives
                    // false.
                    return dbOperator.ExecuteNonQuery("update BaseVillage set VName=@VName,VNo=@VNo,ProxyNo=@ProxyNo,LinkMan=@LinkMan,Mobile=@Mobile,Address=@Address,"
                        + "HaveUpdate=1,LastUpdateTime=@LastUpdateTime where VID=@VID and DataStatus<2") > 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error("修改小区失败", ex);
                return false;
            }
        }
    }
}
