/*
 * Shows departments as a tree and lets the user add, edit, delete and reload them. LoadData
 * fetches every department from BaseDeptServices and links each one to its parent through
 * MasterID. Departments with no parent go into the root collection bound to the tree. Add and
 * modify open DeptEditWin, which changes the objects in place. Delete removes a department only
 * after confirmation and only when no employees belong to it, then takes the node out of the
 * in-memory tree instead of reloading.
 */
using Common.Entities;
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// DeptPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeptPageControl : UserControl
    {
        /// <summary>
        /// Holds only the top-level departments; each child sits in its parent's Depts collection,
        /// which the tree shows below it.
        /// </summary>
        ObservableCollection<BaseDept> _BaseDepts = new ObservableCollection<BaseDept>();
        public DeptPageControl()
        {
            InitializeComponent();
            departmentTree.ItemsSource = _BaseDepts;
            LoadData();
        }

        void LoadData()
        {
            _BaseDepts.Clear();
            var areas = BaseDeptServices.QueryDeptAll();
            foreach (var item in areas)
            {
                // An empty MasterID marks a top-level department.
                if (item.MasterID.IsEmpty())
                {
                    _BaseDepts.Add(item);
                }
                else
                {
                    // The parent is looked up in the full result list, so query order does not
                    // matter: a child listed before its parent still attaches to the same parent
                    // object.
                    var parent = areas.Find(a => a.DeptID == item.MasterID);
                    // The back-reference lets delete find which collection to remove the node
                    // from.
                    item.Parent = parent;
                    parent.Depts.Add(item);
                }
            }
        }
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selected node becomes the parent of the new department; with no selection the
            // new one is added at the top level.
            BaseDept selectArea = null;
            if (departmentTree.SelectedItem != null)
            {
                selectArea = departmentTree.SelectedItem as BaseDept;
            }
            DeptEditWin win = new DeptEditWin(null, selectArea);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog() == true)
            {
                // The dialog has already added the new department to selectArea.Depts, so here
                // only the Parent link is set; a top-level one must be added to the root
                // collection by hand.
                if (selectArea != null)
                {
                    win._Dept.Parent = selectArea;                    
                }
                else
                {
                    _BaseDepts.Add(win._Dept);
                }
            }
        }
        private void btnModify_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BaseDept selectArea = null;
            if (departmentTree.SelectedItem != null)
            {
                selectArea = departmentTree.SelectedItem as BaseDept;
            }
            else
            {
                MessageHelper.Show("请选择要修改的部门信息", MessageType.Error);
                return;
            }
            // The dialog edits selectArea in place, so the result is not checked and the tree
            // needs no update.
            DeptEditWin win = new DeptEditWin(selectArea);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
        private void btnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (departmentTree.SelectedItem == null)
            {
                MessageHelper.Show("请选择要删除的部门信息", MessageType.Error);
                return;
            }
            if (MessageHelper.MessageOKCancel(ShareData.MainWindow, "确定要删除选中的部门么") != MessageBoxResult.OK) return;

            var selectArea = departmentTree.SelectedItem as BaseDept;

            // Deletion is blocked while any employee belongs to the department; the check runs
            // after the user confirms.
            var emps = DoorEmployeeServices.QueryEmployeeByDeptID(selectArea.DeptID);
            if (emps.Count > 0)
            {
                MessageHelper.Show("请先删除部门下的用户", MessageType.Error);
                return;
            }

            if (!BaseDeptServices.Delete(selectArea.DeptID))
            {
                MessageHelper.Show("删除失败", MessageType.Error);
                return;
            }
            // A top-level node lives in the root collection, and a child node lives in its
            // parent's Depts.
            if (selectArea.Parent == null)
            {
                _BaseDepts.Remove(selectArea);
            }
            else
            {
                selectArea.Parent.Depts.Remove(selectArea);
            }
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Clears the top-level list and rebuilds the whole tree from the data store.
            LoadData();
        }
    }
}
