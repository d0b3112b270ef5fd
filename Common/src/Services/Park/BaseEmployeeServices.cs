/*
 * Looks up a single vehicle owner by id.
 */
using Common.Entities;

namespace Common.Services.Park
{
    /// <summary>
    /// 车主（人员）服务
    /// </summary>
    public static class BaseEmployeeServices
    {
        /// <summary>
        /// 按编号（EmployeeID）查车主；没有时为 null
        /// </summary>
        public static BaseEmployee QueryByEmployeeId(string employeeID)
        {
            // Returns the first row with that EmployeeID whose DataStatus is below 2, or null when
            // none matches.
            return ServiceSql.First<BaseEmployee>("select * from BaseEmployee where EmployeeID=@EmployeeID and DataStatus<2", "EmployeeID", employeeID);
        }
    }
}
