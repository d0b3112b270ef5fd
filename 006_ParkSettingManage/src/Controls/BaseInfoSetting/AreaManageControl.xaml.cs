/*
 * Shows the current car park's areas as a tree and handles adding, modifying, refreshing and
 * deleting them. Each action first checks the user's permission code, then opens an edit dialog or
 * calls the area services. On success it updates the shared area cache in ShareData and rebuilds
 * the tree through LoadData. The tree is rebuilt from a fresh service query each time rather than
 * being patched in place.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;


namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// AreaManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class AreaManageControl : UserControl
    {
        /// <summary>
        /// Holds only the root areas; child areas are reached through each root's Areas collection.
        /// </summary>
        private ObservableCollection<ParkArea> _Models = new ObservableCollection<ParkArea>();

        public AreaManageControl()
        {
            InitializeComponent();

            treeListView.ItemsSource = _Models;
            this.Loaded += new RoutedEventHandler(AreaManageControl_Loaded);
        }

        void AreaManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The Loaded event can fire more than once, so the tree is only loaded when it is
            // still empty.
            if (_Models.Count > 0) return;

            LoadData();
        }

        /// <summary>
        /// Builds the tree from one flat list. An area with an empty MasterID becomes a root. Any
        /// other area is attached under the area in the same list whose AreaID equals its MasterID.
        /// For example, A with no master and B with master A gives root A with B in A.Areas. An
        /// area whose master is not in the list is left out.
        /// </summary>
        private void LoadData()
        {
            _Models.Clear();
            var areas = ParkAreaServices.GetParkAreaByParkingId(ShareData.Parkinfo.PKID);

            foreach (var item in areas)
            {
                if (item.MasterID.IsEmpty())
                {
                    _Models.Add(item);
                }
                else
                {
                    var pk = areas.Find(a => a.AreaID == item.MasterID);
                    if (pk == null) continue;

                    item.ParentArea = pk;
                    pk.Areas.Add(item);
                }
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010402"))
            {
                MessageHelper.Show("没有修改区域信息的权限");
                return;
            }
            var model = treeListView.SelectedItem as ParkArea;

            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项");
                return;
            }

            var win = new AreaEditWin(null, model);
            win.Owner = ShareData.MainWindow;

            // ShowDialog returns a nullable bool, and this branch only runs when the dialog result
            // is true.
            if (win.ShowDialog().Value)
            {
                // Only refreshes the cached entry if one exists; it does not add a missing one.
                if (ShareData.Areas.ContainsKey(model.AreaID))
                {
                    ShareData.Areas[model.AreaID] = win._model;
                }

                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010401"))
            {
                MessageHelper.Show("没有增加区域信息的权限");
                return;
            }
            var model = treeListView.SelectedItem as ParkArea;
            // The selection, which may be null, goes in the first argument and null in the second,
            // the reverse of the modify call.
            var win = new AreaEditWin(model, null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                ShareData.Areas.Add(win._model.AreaID, win._model);
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010403"))
            {
                MessageHelper.Show("没有删除区域信息的权限");
                return;
            }
            var model = treeListView.SelectedItem as ParkArea;

            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项");
                return;
            }

            // Deleting is refused while child areas or booths still reference this area, so the
            // user must remove those first.
            var subArea = ParkAreaServices.GetParkAreaByMasterId(model.AreaID);

            if (subArea != null && subArea.Count > 0)
            {
                MessageHelper.Show("请先删除下级区域");
                return;
            }

            var subBoxs = ParkBoxServices.QueryByParkAreaId(model.AreaID);

            if (subBoxs != null && subBoxs.Count > 0)
            {
                MessageHelper.Show("请先删除区域下的岗亭");
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes) return;

            if (!ParkAreaServices.Delete(model.AreaID))
            {
                MessageHelper.Show("删除失败");
                return;
            }
            // Runs only after a successful delete, before the cached entry is removed and the tree
            // is reloaded.
            ParkingServices.UpdateCarBit(ShareData.Parkinfo.PKID);

            if (ShareData.Areas.ContainsKey(model.AreaID))
            {
                ShareData.Areas.Remove(model.AreaID);
            }

            LoadData();
        }

        private void TreeListView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click reuses the modify path, whose handler does not read its arguments.
            btnModify_Click(null, null);
        }
    }
}
