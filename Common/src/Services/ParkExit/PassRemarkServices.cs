/*
 * Keeps remark phrases for releases per car park in table BasePassRemark. Unlike the other
 * services here, neither Add nor Delete catches exceptions or reports a result. Delete is a soft
 * delete (DataStatus=2), and the query returns only live rows, sorted by PassType and then ID.
 */
using System.Collections.Generic;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;

namespace Common.Services.ParkExit
{
    /// <summary>
    /// 放行备注（常用语）服务
    /// </summary>
    public static class PassRemarkServices
    {
        /// <summary>
        /// 添加放行备注；没有编号（RecordID）时生成一个
        /// </summary>
        public static void Add(BasePassRemark model)
        {
            // A RecordID set by the caller is kept.
            if (model.RecordID.IsEmpty())
            {
                model.RecordID = GuidGenerator.GetGuidString();
            }
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // The column list is written inline. Insert runs with synced on, so HaveUpdate=1,
                // LastUpdateTime=now() and DataStatus=0 are added.
                ServiceSql.Insert(dbOperator, "BasePassRemark", model, "RecordID,PassType,Remark,PKID");
            }
        }

        /// <summary>
        /// 删除放行备注
        /// </summary>
        public static void Delete(string recordID)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                // Marks the row DataStatus=2 and flags it for upload; the count of changed rows is
                // ignored.
                ServiceSql.Delete(dbOperator, "BasePassRemark", "RecordID", recordID);
            }
        }

        /// <summary>
        /// 车场的放行备注
        /// </summary>
        public static List<BasePassRemark> QueryByParkingId(string parkingId)
        {
            // Sorting by PassType groups the phrases of one release type together, and ID keeps
            // them in row order within each group.
            return ServiceSql.List<BasePassRemark>("select * from BasePassRemark where PKID=@PKID and DataStatus<2 order by PassType,ID", "PKID", parkingId);
        }
    }
}
