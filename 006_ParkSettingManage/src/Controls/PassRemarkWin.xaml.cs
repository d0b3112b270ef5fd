/*
 * Keeps the list of pass remarks for the current parking. LoadData clears the grid source and
 * reloads it from PassRemarkServices, filling each item's display text for its pass type. Add and
 * delete each call the service and then reload the whole list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using Framework.Controls;
using Common.Entities;
using ParkSetting.Common;
using Framework.Utils.Helpers;
using Common.Services;
using Common.Entities.BaseData;
using Framework.Utils.Extend;
using Common.Utilities.Helpers;
using Common.Services.ParkExit;


namespace ParkSettingManage.Controls
{
    /// <summary>
    /// PassRemarkWin.xaml 的交互逻辑
    /// </summary>
    public partial class PassRemarkWin : BaseWindow
    {

        private ObservableCollection<BasePassRemark> _BasePassRemarkes = new ObservableCollection<BasePassRemark>();
        public PassRemarkWin()
        {
            InitializeComponent();
            this.dgParkings.ItemsSource = this._BasePassRemarkes;

            this.LoadData();
        }

        private void LoadData()
        {
            this._BasePassRemarkes.Clear();
            var list = PassRemarkServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in list)
            {
                // StrPassType holds the enum description for display in the grid.
                item.StrPassType = EnumHelper.GetDescription(item.PassType);
                _BasePassRemarkes.Add(item);
            }

        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Blank remark text is ignored without a message.
            if (this.txtPlatenumber.Text.IsEmpty()) { return; }

            try
            {

                BasePassRemark passRemark = new BasePassRemark();
                passRemark.PKID = ShareData.Parkinfo.PKID;
                passRemark.Remark = this.txtPlatenumber.Text;
                // The combo index is shifted by one to give the enum value, so the combo items
                // must follow the enum order starting at 1; index 0 becomes PassRemarkType 1.
                passRemark.PassType = (PassRemarkType)(cbType.SelectedIndex + 1);
                PassRemarkServices.Add(passRemark);
                this.LoadData();

            }
            catch (Exception ex)
            {
                MessageHelper.Show("设置放行备注失败:" + ex.Message, Framework.Utils.Enums.MessageType.Error);
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var btn = (sender as Button);
            // Each delete button sits in a grid row, so its DataContext is that row's remark.
            var item = (btn.DataContext as BasePassRemark);
            if (item == null)
            {
                return;
            }

            PassRemarkServices.Delete(item.RecordID);
            this.LoadData();

        }

    }
}
