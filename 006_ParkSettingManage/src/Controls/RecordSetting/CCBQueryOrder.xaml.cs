/*
 * Shows stored-value card recharge orders in a paged, filtered grid and exports either the visible
 * page or every matching row to Excel. BindData copies the filter controls and pager position into
 * fields on the UI thread. DoBindData then runs Search_CardRecharge on a background thread. It
 * sends the total, each scaled order and the hiding of the wait indicator back through the
 * Dispatcher. The query button and page changes both go through BindData, while btnExportAll_Click
 * reuses the filter fields saved by the last BindData rather than reading the controls again.
 */
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// 储值卡充值记录
    /// </summary>
    public partial class ValueChargeRecordControl
    {
        /// <summary>
        /// BindData writes these filter and paging fields on the UI thread and DoBindData reads
        /// them on the worker thread, so the worker never touches a control.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        /// <summary>
        /// The constructor binds this as the grid's source, and it is only cleared or appended to,
        /// never replaced, so the binding stays live.
        /// </summary>
        private ObservableCollection<Common.Entities.Parking.ParkOrder> _ParkOrders = new ObservableCollection<Common.Entities.Parking.ParkOrder>();
        private ObservableCollection<Common.Entities.SysUser> _SysUsers = new ObservableCollection<Common.Entities.SysUser>();
        /// <summary>
        /// Holds the charge-type combo index minus one: index 0 gives -1, 1 gives 0 and 2 gives 1.
        /// </summary>
        private int OnLineOffLine = -1;
        private string Owner = "";
        private string operatorid;
        public ValueChargeRecordControl()
        {
            InitializeComponent();
            // The default range runs from midnight seven days back to midnight tomorrow, so today
            // is fully included: run on day D, it covers D-7 00:00 up to D+1 00:00.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            this.dgincar.ItemsSource = _ParkOrders;
            this.cbuser.ItemsSource = this._SysUsers;
            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }
        /// <summary>
        /// 翻页时触发事件，加载当前页的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myDataPager_OnPageChanged(object sender, System.EventArgs e)
        {
            BindData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a repeated Loaded event from listing the users twice.
            this._SysUsers.Clear();
            // This leading entry has an empty RecordID, which BindData passes as AdminID when it
            // is selected.
            this._SysUsers.Add(new Common.Entities.SysUser { UserName = "全部", RecordID = "" });
            foreach (Common.Entities.SysUser user in ParkSetting.Common.ShareData.SysUsers.Values)
            {
                this._SysUsers.Add(user);
            }
            this.cbuser.SelectedIndex = 0;
        }
       
        private void BindData()
        {
            // Clearing before the query keeps rows from the previous page or search out of the new
            // result.
            _ParkOrders.Clear();
            OnLineOffLine = this.cbChargeType.SelectedIndex - 1;
            // The double .Value unwraps the picker's nullable date and throws if a date box is
            // empty.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            Owner = this.txtEmploye.Text;
            operatorid = (this.cbuser.SelectedItem as Common.Entities.SysUser).RecordID;
            this.logingwait.Visibility = Visibility.Visible;
            // The background thread keeps the window responsive during the service call and does
            // not hold the process open on exit.
            Thread thread = new Thread(new ThreadStart(DoBindData));
            thread.IsBackground = true;
            thread.Start();
        }
        private void DoBindData()
        {
            try
            {
                Common.Entities.Statistics.InParams inparams = new Common.Entities.Statistics.InParams
                {
                    ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    Owner = Owner,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    PlateNumber = platenumber,
                    AdminID = operatorid
                };
                // This call runs off the UI thread, so its results reach the pager and grid only
                // through Dispatcher.BeginInvoke.
                var pageList = Common.Services.Statistics.StatisticsServices.Search_CardRecharge(inparams, pageSize, currentPage);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pageList.Total;
                }));
                foreach (var order in pageList.OrderList)
                {
                    // Each order gets its own dispatcher action, and these run in queue order, so
                    // rows keep the service's order. The fee fields are multiplied by
                    // DisPlayFeeScale before the row is added, e.g. Amount 100 with scale 0.01
                    // shows as 1.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        order.Amount = order.Amount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.DiscountAmount = order.DiscountAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.UnPayAmount = order.UnPayAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        order.PayAmount = order.PayAmount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
                        this._ParkOrders.Add(order);
                    }));
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the grid stays empty from the earlier Clear.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
            // This sits outside the try, so the wait indicator is hidden after both success and
            // failure.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwait.Visibility = Visibility.Hidden;
            }));
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
         
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
          
            // Exports only what the grid holds, which is the current page.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.Info);
            }
            else
            {
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.Info);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            Common.Entities.Statistics.InParams inparams = new Common.Entities.Statistics.InParams
            {
                ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                Owner = Owner,
                StartTime = dateStart,
                EndTime = dateEnd,
                PlateNumber = platenumber,
                AdminID = operatorid
            };
            // Requests a single page as large as the last known total, so all matching rows come
            // back in one call; the amounts are scaled by DisPlayFeeScale as in the grid.
            var pageList = Common.Services.Statistics.StatisticsServices.Search_CardRecharge(inparams, myDataPager.RecordCount, 1);
            // Only Amount is scaled here because it is the only amount field among the exported
            // columns.
            foreach (var order in pageList.OrderList)
            {
                order.Amount = order.Amount * ParkSetting.Common.ShareData.LoginUser.DisPlayFeeScale;
            }
            // Keys are ParkOrder property names and values are the column headers handed to
            // ExportToExcel.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("PKName", "车场名称");
            dict.Add("PlateNumber", "车牌号码");
            dict.Add("EmployeeName", "车主名称");
            dict.Add("PayWayName", "支付方式");
            dict.Add("Amount", "充值金额");
            dict.Add("OldMoney", "充值前金额");
            dict.Add("NewMoney", "充值后金额");
            dict.Add("OrderTime", "续期时间");
            dict.Add("Remark", "备注");
            dict.Add("Operator", "操作人");
            Common.Utilities.ExcelHelperEx.ExportToExcel<Common.Entities.Parking.ParkOrder>(pageList.OrderList, dict.ToList(), "储值卡充值");
        }
    }
}
