/*
 * Computes a test fee for a chosen time span under a fee rule and shows it in txtUnitFee. One
 * constructor takes an area fee rule and creates a FeeRulePlugin for the current park. The other
 * takes a fee rule view and leaves the plugin unset.
 */
using Common.CarInOutValidation;
using Common.Entities;
using Common.Entities.ExpressExtend;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Controls.CarManageSetting;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// TestFeeWin.xaml 的交互逻辑
    /// </summary>
    public partial class TestFeeWin : BaseWindow
    {
        private FeeRulePlugin _FeeRulePlugin;
        private ParkAreaFeeRuleEX _ParkAreaFeeRuleEX;

        private ParkFeeRuleView _ParkFeeRuleView;
        public TestFeeWin(ParkAreaFeeRuleEX feerule)
        {
            this.InitializeComponent();
            this._ParkAreaFeeRuleEX = feerule;
            _FeeRulePlugin = new FeeRulePlugin(ShareData.Parkinfo.PKID);
            // The default interval runs today from midnight to one o'clock.
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date.AddHours(1);
        }

        public TestFeeWin(ParkFeeRuleView feerule)
        {
            this.InitializeComponent();
            this._ParkFeeRuleView = feerule;
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date.AddHours(1);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The constructor that ran decides the path. With no fee rule view, the plugin
            // computes the amount from the area rule; otherwise ParkFeeRuleServices computes it
            // from the view's FeeRuleID.
            if (_ParkFeeRuleView == null)
            {
                txtUnitFee.Text = _FeeRulePlugin.GetAmount(this._ParkAreaFeeRuleEX, false, dtTimeStart.Value.Value, dtTimeEnd.Value.Value, true, true).ToString();
            }
            else
            {
                txtUnitFee.Text = ParkFeeRuleServices.TestCalculateFee(dtTimeStart.Value.Value, dtTimeEnd.Value.Value, this._ParkFeeRuleView.FeeRuleID).ToString();
            }
            
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
