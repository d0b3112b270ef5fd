/*
 * Lists the door-access staff of one department.
 */
using System.Collections.Generic;
using Common.Entities.Door;

namespace Common.Services
{
    /// <summary>
    /// 门禁人员服务
    /// </summary>
    public static class DoorEmployeeServices
    {
        /// <summary>
        /// 部门的人员
        /// </summary>
        public static List<DoorEmployee> QueryEmployeeByDeptID(string deptID)
        {
            // Matches on DeptID and skips rows whose DataStatus is 2 or above.
            return ServiceSql.List<DoorEmployee>("select * from DoorEmployee where DeptID=@DeptID and DataStatus<2", "DeptID", deptID);
        }
    }
}
