/*
 * Paged visitor management grid with search, add, edit and soft delete. LoadData builds a
 * VisitorInfoCondition from the filter boxes and the status combo, fetches one page through
 * ParkVisitorServices.QueryPage and refills the bound collection. It runs on Loaded, on page
 * change, on refresh and search, and after each completed add, edit or delete. Add and edit open
 * VisitorInfoEditWin modally and reload only when it returns true. Each action first checks its
 * own role authorization code for the logged-in user.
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
using System.Windows.Input;
using System.Windows.Media;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// VisitorManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorManageControl : UserControl
    {
        private ObservableCollection<VisitorInfo> _VisitorInfos = new ObservableCollection<VisitorInfo>();

        public VisitorManageControl()
        {
            InitializeComponent();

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
            // Clearing first means an exception leaves the grid empty, and the pager keeps its
            // previous total.
            _VisitorInfos.Clear();
            try
            {
                var condition = new VisitorInfoCondition
                {
                    VisitorMobilePhone = txtTelPhone.Text.Trim(),
                    PlateNumber = txtPlateNo.Text.Trim(),
                    VisitorName = txtVisitorName.Text.Trim(),
                    StartTime = datestart.Value.Value,
                    EndTime = dateend.Value.Value,

                    VisitorState = cbStatus.SelectedIndex,
                };
                int totalCount = 0;
                List<VisitorInfo> lstDatas = ParkVisitorServices.QueryPage(condition, myDataPager.PageSize, myDataPager.CurrentPage, out totalCount);
                myDataPager.RecordCount = totalCount;
                foreach (VisitorInfo item in lstDatas)
                {
                    _VisitorInfos.Add(item);
                }
            }
            catch (Exception ex)
            {
                MessageHelper.Show("加载访客信息失败:" + ex.StackTrace);
                ShareData.Loger.Error(ex);
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, RoleAuthorizeConstant.AUTHORIZECODE_VR01010101))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            // The grid's own object goes to the dialog, which changes it in place on save; the
            // reload afterwards replaces the rows with fresh query results.
            var model = dgModes.SelectedItem as VisitorInfo;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的访客");
                return;
            }

            VisitorInfoEditWin win = new VisitorInfoEditWin(model);
            win.Owner = ShareData.MainWindow;
            // Only a successful save sets DialogResult to true; cancel sets it to false, which
            // skips the reload.
            if (win.ShowDialog().Value == true)
            {
                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, RoleAuthorizeConstant.AUTHORIZECODE_VR01010102))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            VisitorInfoEditWin win = new VisitorInfoEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value == true)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, RoleAuthorizeConstant.AUTHORIZECODE_VR01010103))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }

            var model = dgModes.SelectedItem as VisitorInfo;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的访客信息");
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }

            // Delete only marks the record as Deleted and saves it through Edit, rather than
            // removing it.
            model.VisitorState = (int)VisitorStateEnum.Deleted;
            ParkVisitorServices.Edit(model);

            LoadData();
        }

        private void DgModes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit path, including its permission and selection checks;
            // that handler never reads its sender or args, so passing null is harmless.
            btnModify_Click(null, null);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Rows whose state is anything other than Signed are drawn orange-red, and Signed rows
        /// white. A row whose DataContext is not a VisitorInfo keeps its current colour.
        /// </summary>
        private void DgModes_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var visitor = e.Row.DataContext as VisitorInfo;

            if (visitor == null) return;

            if (visitor.VisitorState != (int)VisitorStateEnum.Signed)
            {
                e.Row.Foreground = Brushes.OrangeRed;
            }
            else
            {
                e.Row.Foreground = Brushes.White;
            }
        }
    }
}
