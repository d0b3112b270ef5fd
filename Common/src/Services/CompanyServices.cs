using System;
using System.Data.Common;
using Common.Core;
using Common.DataAccess;

namespace Common.Services
{
    /// <summary>
    /// 公司（运营商）服务。平台地址取自本地已保存的车场信息（BaseParkinfo），
    /// 作为平台未下发地址时的默认值。
    /// </summary>
    public static partial class CompanyServices
    {
        private static Logger logger = LogManager.GetLogger("公司服务");

        /// <summary>
        /// 平台服务地址；本地没有时为空字符串
        /// </summary>
        public static string PlatformIP
        {
            get { return Convert.ToString(QueryFirst("select PlatformIP from BaseParkinfo where PlatformIP<>'' order by ID limit 1", "")); }
        }

        /// <summary>
        /// 平台 Mqtt 服务地址；本地没有时为空字符串
        /// </summary>
        public static string PlatformMqttIP
        {
            get { return Convert.ToString(QueryFirst("select PlatformMqttIP from BaseParkinfo where PlatformMqttIP<>'' order by ID limit 1", "")); }
        }

        /// <summary>
        /// 平台 Mqtt 服务端口；本地没有时为 0
        /// </summary>
        public static int PlatformMqttPort
        {
            get { return Convert.ToInt32(QueryFirst("select PlatformMqttPort from BaseParkinfo where PlatformMqttPort>0 order by ID limit 1", 0)); }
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
                    oper.ClearParameters();
                    using (DbDataReader reader = oper.ExecuteReader(sql))
                    {
                        if (reader.Read() && !reader.IsDBNull(0))
                        {
                            return reader.GetValue(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("读取平台地址异常", ex);
            }
            return defaultValue;
        }
    }
}
