/*
 * Paged grid of visitor entry and exit records, filtered by phone, plate, name and a date range.
 * Loading, paging and the search button all call LoadData. LoadData clears the bound collection,
 * queries ParkVisitorServices.QueryPageInOut for the pager's current page and updates the pager's
 * total. It then scales the three money fields by the logged-in user's DisPlayFeeScale before
 * showing them.
 */
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.WX;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// VisitorIORecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorIORecordControl : UserControl
    {
        private ObservableCollection<VisitorInfo> _VisitorInfos = new ObservableCollection<VisitorInfo>();

        public VisitorIORecordControl()
        {
            InitializeComponent();

            // The default range runs from midnight today to midnight tomorrow, covering the whole
            // current day.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);

            this.Loaded += VisitorManageControl_Loaded;
            dgModes.ItemsSource = _VisitorInfos;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }

        /// <summary>
        /// 翻页时触发事件，加载当前页的数据
        /// </summary>
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        private void VisitorManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            // The grid is cleared before the query, so a failing query leaves it empty rather than
            // still showing the old page.
            _VisitorInfos.Clear();
            try
            {
                // If a date picker has been cleared, .Value.Value throws here, and the catch below
                // reports it instead of crashing.
                var condition = new VisitorInfoCondition
                {
                    VisitorMobilePhone = txtTelPhone.Text.Trim(),
                    PlateNumber = txtPlateNo.Text.Trim(),
                    VisitorName = txtVisitorName.Text.Trim(),
                    StartTime = datestart.Value.Value,
                    EndTime = dateend.Value.Value,
                };
                int totalCount = 0;
                List<VisitorInfo> lstDatas = ParkVisitorServices.QueryPageInOut(condition, myDataPager.PageSize, myDataPager.CurrentPage, out totalCount);
                // RecordCount gives the pager the full match count, so page numbers come from the
                // total and not from this page's rows.
                myDataPager.RecordCount = totalCount;
                foreach (VisitorInfo item in lstDatas)
                {
                    // The scale is applied to the returned objects in place; for example, a scale
                    // of 0.01 turns an Amount of 500 into 5 in the grid.
                    item.Amount = ShareData.LoginUser.DisPlayFeeScale * item.Amount;
                    item.PayAmount = ShareData.LoginUser.DisPlayFeeScale * item.PayAmount;
                    item.UnPayAmount = ShareData.LoginUser.DisPlayFeeScale * item.UnPayAmount;

                    _VisitorInfos.Add(item);
                }
            }
            catch (Exception ex)
            {
                MessageHelper.Show("加载访客信息失败:" + ex.StackTrace);
                ShareData.Loger.Error(ex);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
    }
}
