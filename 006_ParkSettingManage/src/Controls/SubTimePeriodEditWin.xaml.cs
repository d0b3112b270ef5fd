/*
 * Modal dialog that builds one special-period entry from a start time and a fee. The caller reads
 * the public model field after a true DialogResult; model stays null until Save passes its check.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    using Framework.Controls;
    using Framework.Utils.Enums;
    using Framework.Utils.Helpers;
    using Common.Entities;

    /// <summary>
    /// SubTimePeriodEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class SubTimePeriodEditWin : BaseWindow
    {
        /// <summary>
        /// 特殊时段
        /// </summary>
        public ParkFeeRuleEXSubTimePeriod model = null;

        public SubTimePeriodEditWin()
        {
            InitializeComponent();

            // Starts the picker at midnight today, which the Save check rejects, so the user must
            // pick a later time.
            dtTimeStart.Value = DateTime.Now.Date;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A time of exactly 00:00:00 counts as no entry, so midnight itself can never be saved
            // as a period start.
            if (dtTimeStart.Value.Value.TimeOfDay.TotalSeconds <= 0)
            {
                MessageHelper.Show("请输入有效时段", MessageType.Error, 5);
                return;
            }
            model = new ParkFeeRuleEXSubTimePeriod();
            model.Fee = txtUnitFee.Text.ToDecimal();
            // Only the time of day is kept, as a 24-hour string.
            model.TimePeriod = dtTimeStart.Value.Value.ToString("HH:mm:ss");
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
