/*
 * Manages a master-detail chain of parking areas, booths, gates and devices. Areas go in a tree,
 * and the other three levels go in grids bound to observable collections. Selecting an area loads
 * its booths, selecting a booth loads its gates, and selecting a gate loads its devices. Each load
 * empties its own level and every level below it first, so no child rows from an earlier parent
 * remain on screen. Each add, modify and delete handler first checks a permission code for the
 * logged-in user. Add and modify open a modal edit window owned by the main window. After the
 * dialog or delete succeeds, the handler updates the shared ShareData.Boxs or ShareData.Gates
 * cache where one exists, then reloads or removes the row.
 */
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BoxManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class BoxManageControl : UserControl
    {
        /// <summary>
        /// Root areas for the tree. Child areas hang off each root's Areas list rather than
        /// appearing here.
        /// </summary>
        private ObservableCollection<ParkArea> _Areas = new ObservableCollection<ParkArea>();
        private ObservableCollection<ParkBox> _Models = new ObservableCollection<ParkBox>();
        private ObservableCollection<ParkGate> _GateModels = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkDevice> _DeviceModels = new ObservableCollection<ParkDevice>();

        public BoxManageControl()
        {
            InitializeComponent();

            // The views are bound to these collections once, so the Load methods only clear and
            // refill them and never rebind.
            trArea.ItemsSource = _Areas;
            dgModels.ItemsSource = _Models;
            dgGateModels.ItemsSource = _GateModels;
            dgDeviceModels.ItemsSource = _DeviceModels;

            // Loaded fires again each time the host re-adds this control, so the area tree is
            // rebuilt from ShareData.Areas on every visit.
            this.Loaded += new RoutedEventHandler(BoxManageControl_Loaded);
        }

        void BoxManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Builds the area tree from the shared area dictionary and empties all four views, leaving
        /// nothing selected below the tree.
        /// </summary>
        private void LoadData()
        {
            _Areas.Clear();
            _Models.Clear();
            _GateModels.Clear();
            _DeviceModels.Clear();

            Dictionary<string, ParkArea> dic = ShareData.Areas;

            // Every area's child list and Parent are reset first, so running this again on the
            // same shared objects does not stack duplicate children.
            foreach (var item in dic.Values)
            {
                item.Areas.Clear();
                item.Parent = null;
            }
          
            // An area with an empty MasterID becomes a root. Any other area is attached under the
            // area whose dictionary key equals its MasterID. For example, with A (empty MasterID),
            // B (MasterID = A's key) and C (MasterID not in the dictionary), the result is _Areas
            // = [A] and A.Areas = [B]. C appears nowhere in the tree.
            foreach (var item in dic.Values)
            {
                if (item.MasterID.IsEmpty())
                {
                    _Areas.Add(item);
                }
                else
                {
                    if (dic.ContainsKey(item.MasterID))
                    {
                        ParkArea parent = dic[item.MasterID];

                        item.ParentArea = parent;
                        // The AreaID check keeps a child from being added twice to the same
                        // parent.
                        if (parent.Areas.Find(c => c.AreaID == item.AreaID) == null)
                        {
                            parent.Areas.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the gates of the selected booth from the service. Devices are cleared too,
        /// because they belonged to the previous gate selection.
        /// </summary>
        private void LoadGateData()
        {
            _GateModels.Clear();
            _DeviceModels.Clear();

            if (dgModels.SelectedItem == null)
            {
                return;
            }
            ParkBox parkBox = dgModels.SelectedItem as ParkBox;
            List<ParkGate> gates = ParkGateServices.QueryByParkBoxRecordId(parkBox.BoxID);
            foreach (var item in gates)
            {
                _GateModels.Add(item);
            }
        }

        /// <summary>
        /// Reloads the booths of the selected area and clears gates and devices, since those
        /// depended on the old booth selection.
        /// </summary>
        private void LoadBoxData()
        {
            _Models.Clear();
            _GateModels.Clear();
            _DeviceModels.Clear();

            if (trArea.SelectedItem == null)
            {
                return;
            }
            ParkArea parkArea = trArea.SelectedItem as ParkArea;
            List<ParkBox> boxs = ParkBoxServices.QueryByParkAreaId(parkArea.AreaID);
            foreach (var item in boxs)
            {
                _Models.Add(item);
            }
        }

        /// <summary>
        /// Reloads the devices of the selected gate and fills each DeviceTypeName from the enum
        /// description of its DeviceType for display.
        /// </summary>
        private void LoadDeviceData()
        {
            _DeviceModels.Clear();

            if (dgGateModels.SelectedItem == null)
            {
                return;
            }
            ParkGate item = dgGateModels.SelectedItem as ParkGate;
            List<ParkDevice> devices = ParkDeviceServices.QueryParkDeviceByGateRecordId(item.GateID);
            foreach (var tr in devices)
            {
                tr.DeviceTypeName = EnumHelper.GetDescription(tr.DeviceType);
                _DeviceModels.Add(tr);
            }
        }

        /// <summary>
        /// Tree selection drives the cascade: area to booths, booth to gates (below), and gate to
        /// devices.
        /// </summary>
        private void trArea_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LoadBoxData();
        }

        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadGateData();
        }

        private void dgGateModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadDeviceData();
        }

        /// <summary>
        /// 新增岗亭信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010501"))
            {
                MessageHelper.Show("没有增加岗亭信息的权限", MessageType.Error);
                return;
            }
            // A new booth must belong to the selected area. Without one, the user gets an error
            // and no dialog opens.
            ParkArea parkArea = trArea.SelectedItem as ParkArea;
            if (parkArea == null)
            {
                MessageHelper.Show("请先选中要操作的项", MessageType.Error);
                return;
            }
            // A null model tells the edit window to create a booth. The saved result is read back
            // from edit._model.
            BoxEditWin edit = new BoxEditWin(parkArea, null);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                // The shared cache gains the new booth only if its BoxID is not already a key. The
                // grid is then reloaded from the service rather than given the object directly.
                if (!ShareData.Boxs.ContainsKey(edit._model.BoxID))
                {
                    ShareData.Boxs.Add(edit._model.BoxID, edit._model);
                }
                LoadBoxData();
            }
        }

        /// <summary>
        /// 编辑岗亭信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010502"))
            {
                MessageHelper.Show("没有修改岗亭信息的权限", MessageType.Error);
                return;
            }
            // Unlike add, a missing area selection returns here without any message.
            ParkArea parkArea = trArea.SelectedItem as ParkArea;
            if (parkArea == null)
            {
                return;
            }
            ParkBox model = dgModels.SelectedItem as ParkBox;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Error);
                return;
            }
            BoxEditWin edit = new BoxEditWin(parkArea,model);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                // The cache entry under the booth's original BoxID is replaced with the edited
                // object, but only if that key already exists. No entry is added.
                if (ShareData.Boxs.ContainsKey(model.BoxID))
                {
                    ShareData.Boxs[model.BoxID] = edit._model;
                }
                LoadBoxData();
            }
        }

        /// <summary>
        /// 删除岗亭信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010503"))
            {
                MessageHelper.Show("没有删除岗亭信息的权限", MessageType.Error);
                return;
            }
            ParkBox model = dgModels.SelectedItem as ParkBox;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Error);
                return;
            }
 
            if (MessageHelper.MessageYesNo(ShareData.MainWindow,"确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // The service delete must succeed before the cache or grid is touched. On failure both
            // stay unchanged.
            if (!ParkBoxServices.Delete(model.BoxID))
            {
                MessageHelper.Show("删除失败", MessageType.Error);
                return;
            }
            if (ShareData.Boxs.ContainsKey(model.BoxID))
            {
                ShareData.Boxs.Remove(model.BoxID);
            }
            // Only the row is removed here. The grid is not reloaded from the service.
            _Models.Remove(model);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadBoxData();
        }

        /// <summary>
        /// 新增通道信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddGate_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010601"))
            {
                MessageHelper.Show("没有增加岗亭信息的权限", MessageType.Error);
                return;
            }
            // A gate is added under the selected booth, so a booth must be selected first.
            ParkBox parkBox = dgModels.SelectedItem as ParkBox;
            if (parkBox == null)
            {
                MessageHelper.Show("请先选中岗亭信息", MessageType.Error);
                return;
            }
            GateEditWin edit = new GateEditWin(parkBox, null);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                if (!ShareData.Gates.ContainsKey(edit._model.GateID))
                {
                    ShareData.Gates.Add(edit._model.GateID, edit._model);
                }
                LoadGateData();
            }
        }

        /// <summary>
        /// 编辑通道信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyGate_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010602"))
            {
                MessageHelper.Show("没有修改岗亭信息的权限", MessageType.Error);
                return;
            }
            ParkBox parkBox = dgModels.SelectedItem as ParkBox;
            if (parkBox == null)
            {
               MessageHelper.Show("请先选中岗亭信息", MessageType.Error);
                return;
            }
            ParkGate model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Error);
                return;
            }
            GateEditWin edit = new GateEditWin(parkBox, model);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                // Here the cache key comes from the edited object's GateID, and the entry is
                // replaced only if that key exists.
                if (ShareData.Gates.ContainsKey(edit._model.GateID))
                {
                    ShareData.Gates[edit._model.GateID] = edit._model;
                }
                LoadGateData();
            }
        }

        /// <summary>
        /// 删除通道信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteGate_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010603"))
            {
                MessageHelper.Show("没有删除岗亭信息的权限", MessageType.Error);
                return;
            }
            ParkGate model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Error);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // The same pattern as booth delete: the service first, then the shared Gates cache,
            // then the grid row.
            if (!ParkGateServices.Delete(model.GateID))
            {
                MessageHelper.Show("删除失败", MessageType.Error);
                return;
            }
            if (ShareData.Gates.ContainsKey(model.GateID))
            {
                ShareData.Gates.Remove(model.GateID);
            }
            _GateModels.Remove(model);
        }

        private void btnRefreshGate_Click(object sender, RoutedEventArgs e)
        {
            LoadGateData();
        }

        /// <summary>
        /// Devices have no ShareData cache, so a successful dialog just reloads the device grid. If
        /// no gate is selected, the handler returns without a message.
        /// </summary>
        private void btnAddDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010701"))
            {
                MessageHelper.Show("没有增加设备信息的权限", MessageType.Error);
                return;
            }
            ParkGate parkGate = dgGateModels.SelectedItem as ParkGate;
            if (parkGate == null)
            {
                return;
            }
            DeviceEditWin edit = new DeviceEditWin(parkGate, null);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                LoadDeviceData();
            }
        }

        private void btnModifyDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010702"))
            {
                MessageHelper.Show("没有修改设备信息的权限", MessageType.Error);
                return;
            }
            ParkGate parkGate = dgGateModels.SelectedItem as ParkGate;
            if (parkGate == null)
            {
                return;
            }
            ParkDevice model = dgDeviceModels.SelectedItem as ParkDevice;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Error);
                return;
            }
            DeviceEditWin edit = new DeviceEditWin(parkGate,model);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                LoadDeviceData();
            }
        }

        private void btnDeleteDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010703"))
            {
                MessageHelper.Show("没有删除设备信息的权限", MessageType.Error);
                return;
            }
            ParkDevice model = dgDeviceModels.SelectedItem as ParkDevice;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Error);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // Only the grid row is removed after a successful delete. There is no shared device
            // cache to update.
            if (!ParkDeviceServices.Delete(model.DeviceID))
            {
                MessageHelper.Show("删除失败", MessageType.Error);
                return;
            }
            _DeviceModels.Remove(model);
        }

        private void btnRefreshDevice_Click(object sender, RoutedEventArgs e)
        {
            LoadDeviceData();
        }

        /// <summary>
        /// A double-click reuses the modify handler. Null sender and args are fine because that
        /// handler does not read them. With nothing selected, the user sees the usual "select an
        /// item" error.
        /// </summary>
        private void DgModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnModify_Click(null, null);
        }

        private void DgGateModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnModifyGate_Click(null, null);
        }
        private void DgDeviceModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnModifyDevice_Click(null, null);
        }

        /// <summary>
        /// 设置出入规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetinoutRule_Click(object sender, RoutedEventArgs e)
        {
            // Opens the in/out rule window for the selected gate. Its dialog result is ignored and
            // nothing is reloaded afterward.
            ParkGate model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Error);
                return;
            }
            GateInOutRuleWin edit = new GateInOutRuleWin(model);
            edit.Owner = ShareData.MainWindow;
            edit.ShowDialog();
        }

        /// <summary>
        /// 设置备用设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSettingDevice_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same permission code as device modify, PK01010702. The window does not
            // depend on any selection, and nothing is reloaded after it closes.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010702"))
            {
                MessageHelper.Show("没有修改设备信息的权限", MessageType.Error);
                return;
            }
            SettingDeviceTypeWin edit = new SettingDeviceTypeWin();
            edit.Owner = ShareData.MainWindow;
            edit.ShowDialog();
        }
    }
}
