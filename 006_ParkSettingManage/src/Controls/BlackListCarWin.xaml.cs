/*
 * Edits an existing parking blacklist entry or creates a new one in a dialog. The constructor
 * fills the form from the passed entry, if there is one. Saving copies the form back through
 * UpdateModel, then calls ParkBlacklistServices.Update for an existing entry or Add for a new one.
 * The dialog closes with DialogResult true only when that call reports success; on failure it
 * shows a message and stays open.
 */
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// BlackListCarWin.xaml 的交互逻辑
    /// </summary>
    public partial class BlackListCarWin : BaseWindow
    {
        /// <summary>
        /// Entry being edited; null means create mode. After a successful add it points at the
        /// newly added entry.
        /// </summary>
        private ParkBlacklist _Model;

        public BlackListCarWin(ParkBlacklist model = null)
        {
            InitializeComponent();
            _Model = model;
            // The default end date is midnight one month from today; an existing entry overrides
            // it below.
            dtEndTime.Value = DateTime.Now.Date.AddMonths(1);
            if (_Model != null)
            {
                this.txtPlatenumber.Text = _Model.PlateNumber;
                this.txtReason.Text = _Model.Remark;
                // Combo items follow the status values starting at 1, so status 2 selects index 1;
                // UpdateModel applies the inverse mapping.
                this.cbType.SelectedIndex = (int)_Model.Status - 1;

                this.dtEndTime.Value = _Model.EndTime;
            }
        }
        

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (StringExtensions.IsEmpty(txtPlatenumber.Text))
            {
                MessageHelper.Show("请填写车牌号码");
                return;
            }
            try
            {
                if (_Model != null)
                {
                    // The form is written into the caller's own instance before Update runs, so
                    // the edits stay on that object whether or not the save succeeds.
                    UpdateModel(_Model);
                    if (!ParkBlacklistServices.Update(_Model))
                    {
                        MessageHelper.Show("设置黑名单失败");
                        return;
                    }

                    DialogResult = true;
                }
                else
                {
                    var model = new ParkBlacklist();
                    UpdateModel(model);
                    if (!ParkBlacklistServices.Add(model))
                    {
                        MessageHelper.Show("设置黑名单失败");
                        return;
                    }

                    _Model = model;
                    DialogResult = true;
                }
                
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "设置黑名单失败");
                MessageHelper.Show("设置黑名单失败");
            }
            
        }

        private void UpdateModel(ParkBlacklist model)
        {
            model.PlateNumber = txtPlatenumber.Text;
            model.Remark = txtReason.Text;
            model.Status = (BlackListStatus)(cbType.SelectedIndex + 1);
            // The park ID always comes from the shared current park, not from the entry being
            // edited.
            model.PKID = ShareData.Parkinfo.PKID;
            model.EndTime = dtEndTime.Value.Value.Date;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
