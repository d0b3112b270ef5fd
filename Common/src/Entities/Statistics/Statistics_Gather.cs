/*
 * Holds one period's takings and traffic figures for a car park as a plain data row, with no logic
 * of its own. Money fields are decimal and tallies are int. HaveUpdate and LastUpdateTime are
 * ordinary settable fields here; nothing in the class sets or checks them.
 */
using System;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// Takings of a car park per period; key ParkingID and GatherTime. Table Statistics_Gather.
    /// </summary>
    public class Statistics_Gather
    {
        /// <summary>
        /// ID is an int column of its own, separate from the ParkingID and GatherTime pair that
        /// keys the period.
        /// </summary>
        public int ID { get; set; }
        public string ParkingID { get; set; }
        public DateTime GatherTime { get; set; }
        /// <summary>
        /// Statistics_GatherGate carries a property with the same name, alongside its own
        /// ParkingID.
        /// </summary>
        public string StatisticsGatherID { get; set; }
        public string ParkingName { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// Receivable_Amount, Real_Amount and Diff_Amount are independent settable values; nothing
        /// here derives one from the others.
        /// </summary>
        public decimal Receivable_Amount { get; set; }
        public decimal Real_Amount { get; set; }
        public decimal Diff_Amount { get; set; }
        /// <summary>
        /// From here down to Discount_Count, each *_Amount is directly followed by its matching
        /// *_Count.
        /// </summary>
        public decimal Cash_Amount { get; set; }
        public int Cash_Count { get; set; }
        public decimal Temp_Amount { get; set; }
        public int Temp_Count { get; set; }
        public decimal OnLineTemp_Amount { get; set; }
        public int OnLineTemp_Count { get; set; }
        public decimal StordCard_Amount { get; set; }
        public int StordCard_Count { get; set; }
        public decimal OnLine_Amount { get; set; }
        public int OnLine_Count { get; set; }
        public decimal Discount_Amount { get; set; }
        public int Discount_Count { get; set; }
        /// <summary>
        /// Three of the ReleaseType_ fields are int, but ReleaseType_Charge is decimal, so code
        /// that sums them must keep that type.
        /// </summary>
        public int ReleaseType_Normal { get; set; }
        public decimal ReleaseType_Charge { get; set; }
        public int ReleaseType_Free { get; set; }
        public int ReleaseType_Catch { get; set; }
        public int VIPExtend_Count { get; set; }
        public int Entrance_Count { get; set; }
        public int Exit_Count { get; set; }
        /// <summary>
        /// These five card tallies are ints named without a _Count suffix.
        /// </summary>
        public int VIPCard { get; set; }
        public int StordCard { get; set; }
        public int MonthCard { get; set; }
        public int JobCard { get; set; }
        public int TempCard { get; set; }
        public int OnLineMonthCardExtend_Count { get; set; }
        public decimal OnLineMonthCardExtend_Amount { get; set; }
        public int MonthCardExtend_Count { get; set; }
        public decimal MonthCardExtend_Amount { get; set; }
        public int OnLineStordCard_Count { get; set; }
        public decimal OnLineStordCard_Amount { get; set; }
        public int StordCardRecharge_Count { get; set; }
        public decimal StordCardRecharge_Amount { get; set; }
        public decimal CashDiscount_Amount { get; set; }
        public int CashDiscount_Count { get; set; }
        public decimal OnLineDiscount_Amount { get; set; }
        public int OnLineDiscount_Count { get; set; }

        /// <summary>
        /// 储值卡现金收款（显示用，不存库）
        /// </summary>
        public decimal StordCard_CashAmount { get; set; }
    }
}
