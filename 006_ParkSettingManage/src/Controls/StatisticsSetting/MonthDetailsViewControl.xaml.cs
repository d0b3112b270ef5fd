/*
 * Shows one month's income report from a single Statistics_Gather row. MonthDetailsRecordControl
 * calls InitData whenever a grid row is selected. InitData writes the title, the cash, fixed and
 * online totals, and each category's amount and count into text blocks, with amounts formatted to
 * two decimals.
 */
using Common.Entities.Statistics;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// MonthDetailsViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class MonthDetailsViewControl : UserControl
    {
        public MonthDetailsViewControl()
        {
            InitializeComponent();
           
        }
        public void InitData(Statistics_Gather gather)
        {
            // The title uses the row's year and two-digit month, so month 3 shows as 03.
            txtTitle.Text= gather.GatherTime.ToString("yyyy年MM月")+ "收入报表";
            // The cash total is Temp_Amount plus StordCard_CashAmount; for example, 100 and 0
            // display as "100.00".
            txtCashTotalAmount.Text = (gather.Temp_Amount + gather.StordCard_CashAmount).ToString("f2");
            txtFixTotalAmount.Text = (gather.MonthCardExtend_Amount + gather.StordCardRecharge_Amount).ToString("f2");

            txtMonthAmount.Text = gather.MonthCardExtend_Amount.ToString("f2");
            txtMonthCount.Text = gather.MonthCardExtend_Count.ToString();

            txtTempAmount.Text = gather.Temp_Amount.ToString("f2");
            txtTempCount.Text = gather.Temp_Count.ToString();


            txtValueAmount.Text = gather.StordCardRecharge_Amount.ToString("f2");
            txtValueCashAmount.Text = gather.StordCard_CashAmount.ToString("f2");

            // This count is all cash orders minus cash temporary orders; for example, 10 cash
            // orders with 6 temporary ones show 4.
            txtValueCashCount.Text = (gather.Cash_Count - gather.Temp_Count).ToString();
            txtValueCount.Text = gather.StordCardRecharge_Count.ToString();

            
            
            txtOnlineTotalAmount.Text = gather.OnLine_Amount.ToString("f2");
            // The three online rows show the non-cash sums for month-card extensions, stored
            // recharges and temporary orders, in that order.
            txtWXAmount.Text = gather.OnLineMonthCardExtend_Amount.ToString("f2");
            txtZFBAmount.Text = gather.OnLineStordCard_Amount.ToString("f2");
            txtOtherAmount.Text = gather.OnLineTemp_Amount.ToString("f2");
            txtWXCount.Text = gather.OnLineMonthCardExtend_Count.ToString();
            txtZFBCount.Text = gather.OnLineStordCard_Count.ToString();
            txtOtherCount.Text = gather.OnLineTemp_Count.ToString();
        }
    }
}
