/*
 * Batch-renews several parking grants, identified by GID, by giving all of them one shared new end
 * date. The constructor shows how many cars are waiting, and btnSave_Click builds one entry per
 * GID and sends them to the service in a single call. As the confirmation message states, nothing
 * is recorded as income.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 批量续期
    /// </summary>
    public partial class MonthListChargeWin : BaseWindow
    {
        List<string> _GIDs = new List<string>();
        public MonthListChargeWin(List<string> GIDs)
        {
            InitializeComponent();
            txtPlatenumber.Text =string.Format("共[{0}]辆车待续期", GIDs.Count);
            _GIDs = GIDs;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // No default end date is set, so a date must be picked before saving.
            if (dtNewdateEnd.Value == null)
            {
                MessageHelper.Show("请选择续期截止日期", MessageType.Warning, 5);
                return;
            }
            if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(ShareData.MainWindow, "批量续期不入账,确认批量续期吗？") != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }
            List<ParkGrant> parklist = new List<ParkGrant>();
            // Each entry carries only the GID and the shared end date. A date has been picked
            // at this point.
            foreach (string g in _GIDs)
            {
                ParkGrant park = new ParkGrant();
                park.GID = g;
                // The picked value is passed as it is, not moved to 23:59:59 as in the single-car
                // renewal.
                park.EndDate = dtNewdateEnd.Value.Value;
                parklist.Add(park);
            }
            // All grants go to the service in one call, and a single true or false reports the
            // outcome for the whole batch.
            var result = ParkGrantServices.UpdateEndTime(parklist);
            if (!result)
            {
                MessageHelper.Show("续期失败", MessageType.Warning, 5);
                return;
            }
            MessageHelper.Show("批量续期成功", MessageType.Warning, 5);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
