/*
 * Six report kinds with explicit values 0 to 5, named in Chinese and English.
 */
namespace Common.Entities.Enum
{
    /// <summary>
    /// 报表种类（InParams.ReportType），由各记录页传给统计查询。
    /// </summary>
    public enum ReportType
    {
        临时车缴费 = 0,
        储值车缴费 = 1,
        临时车缴费统计 = 2,
        MonthCardRenewal = 3,
        CarDerateStatistics = 4,
        ChargeStatistics = 5
    }
}
