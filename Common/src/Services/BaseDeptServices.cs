/*
 * Adds, changes, deletes and lists departments through ServiceSql. Each write returns true only
 * when at least one row is affected.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Entities;
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 部门服务
    /// </summary>
    public static class BaseDeptServices
    {
        /// <summary>
        /// Passed into every ServiceSql.Write call together with that call's failure message.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("部门服务");

        /// <summary>
        /// These are the fields that Add and Update hand to ServiceSql. DeptID is both a written
        /// column and the key Update matches on.
        /// </summary>
        private const string Columns = "DeptID,DeptName,DeptNo,CPID,MasterID,Remark";

        /// <summary>
        /// 添加部门；没有编号（DeptID）时生成一个
        /// </summary>
        public static bool Add(BaseDept model)
        {
            // The id is generated before the insert and written back onto the model, so the caller
            // can read the new DeptID afterwards.
            if (model.DeptID.IsEmpty())
            {
                model.DeptID = GuidGenerator.GetGuidString();
            }
            // An insert that affects no rows gives false.
            return ServiceSql.Write(logger, "添加部门失败", db => ServiceSql.Insert(db, "BaseDept", model, Columns) > 0);
        }

        /// <summary>
        /// 修改部门
        /// </summary>
        public static bool Update(BaseDept model)
        {
            return ServiceSql.Write(logger, "修改部门失败", db => ServiceSql.Update(db, "BaseDept", model, Columns, "DeptID") > 0);
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        public static bool Delete(string deptID)
        {
            // Returns false when no row has that DeptID.
            return ServiceSql.Write(logger, "删除部门失败", db => ServiceSql.Delete(db, "BaseDept", "DeptID", deptID) > 0);
        }

        /// <summary>
        /// 全部部门
        /// </summary>
        public static List<BaseDept> QueryDeptAll()
        {
            // Rows with DataStatus 2 or above are left out, and the rest are ordered by DeptNo.
            return ServiceSql.List<BaseDept>("select * from BaseDept where DataStatus<2 order by DeptNo");
        }
    }
}
