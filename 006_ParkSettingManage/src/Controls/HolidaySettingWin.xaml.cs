/*
 * Dialog that edits a parking lot's holiday settings: Saturday and Sunday flags plus
 * comma-separated lists of holiday dates and excluded dates. Given an existing ParkHolidayDate, it
 * loads that record and updates it on save; given none, it adds a new record. The two calendars
 * feed the date text boxes, and UpdateModel copies the controls onto the record before either
 * service call.
 */
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// HolidaySettingWin.xaml 的交互逻辑
    /// </summary>
    public partial class HolidaySettingWin : BaseWindow
    {

        /// <summary>
        /// Record being edited; null until a new record has been added successfully.
        /// </summary>
        ParkHolidayDate _Model;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public HolidaySettingWin(ParkHolidayDate model = null)
        {
            InitializeComponent();
            _Model = model;
            if (_Model != null)
            {
                chkSataday.IsChecked = _Model.ContainSaturday;
                chkSunday.IsChecked = _Model.ContainSunday;
                txtHoliday.Text = _Model.HolidayDate;
                txtNoHoliday.Text = _Model.ExcludeDate;
                // The calendars are limited to the current year only when an existing record is
                // passed in; a new dialog leaves their range unset.
                calendarHoliday.DisplayDateStart = new DateTime(DateTime.Now.Year, 1, 1);
                calendarHoliday.DisplayDateEnd = new DateTime(DateTime.Now.Year, 12, 31);

                calendarNoHoliday.DisplayDateStart = new DateTime(DateTime.Now.Year, 1, 1);
                calendarNoHoliday.DisplayDateEnd = new DateTime(DateTime.Now.Year, 12, 31);
            }
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_Model != null)
                {
                    // The existing instance is changed in place before Update, so it holds the new
                    // values even if the update returns false.
                    UpdateModel(_Model);
                    if (!ParkHolidayDateServices.Update(_Model))
                    {
                        MessageHelper.Show("设置节假日失败");
                        return;
                    }
                    DialogResult = true;
                }
                else
                {
                    ParkHolidayDate model = new ParkHolidayDate();
                     UpdateModel(model);
                    if (!ParkHolidayDateServices.Add(model))
                    {
                        MessageHelper.Show("设置节假日失败");
                        return;
                    }
                    // Assigned only after Add succeeds.
                    _Model = model;
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from copying or from the services is logged and reported, and the
                // dialog stays open.
                ExceptionsServices.AddExceptions(ex, "设置节假日失败");
                MessageHelper.Show("设置节假日失败");
            }
        }
        /// <summary>
        /// Copies the controls onto the record and stamps it with the current parking lot's ID.
        /// </summary>
        private void UpdateModel(ParkHolidayDate model)
        {
            model.ContainSaturday = chkSataday.IsChecked.Value;
            model.ContainSunday = chkSunday.IsChecked.Value;
            model.HolidayDate = txtHoliday.Text;
            model.ExcludeDate = txtNoHoliday.Text;
            model.ParkingID = ShareData.Parkinfo.PKID;
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }


        private void CalendarHoliday_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the text from the whole calendar selection as yyyy-MM-dd values joined by
            // commas, replacing any text that was loaded or typed before.
            txtHoliday.Text = calendarHoliday.SelectedDates.Join(",", c => c.ToString("yyyy-MM-dd"));
        }

        private void CalendarNoHoliday_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            txtNoHoliday.Text = calendarNoHoliday.SelectedDates.Join(",", c => c.ToString("yyyy-MM-dd"));
        }
        #endregion
    }
}
