/*
 * Hands out new unique ids from the shared GUID generator.
 */
using Common.Utilities;

namespace Common.Services
{
    /// <summary>
    /// 应用服务
    /// </summary>
    public static class ApplicationServices
    {
        /// <summary>
        /// 新的唯一编号（导入车辆时作车牌编号）
        /// </summary>
        public static string GetApplicationId()
        {
            // Each call returns a new string from the same generator the department and company
            // code use for their ids.
            return GuidGenerator.GetGuidString();
        }
    }
}
