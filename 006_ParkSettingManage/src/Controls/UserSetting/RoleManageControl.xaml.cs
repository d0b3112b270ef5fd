/*
 * Manages roles and the modules each role may use. LoadData fills three shared collections: the
 * role list bound to lbRoles, the module tree bound to trPurview, and a lookup of every module by
 * ModuleID that holds the same node objects as the tree, so a change made through either path
 * shows in both. Picking a role clears all ticks and then ticks that role's stored modules.
 * Ticking a box pushes its state down to descendants and, when checking, up to ancestors. Saving
 * walks the checked paths of the tree and hands the nodes to SysRoleAuthorizeServices for the
 * selected role, while add, modify and delete each reload everything after a change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Common.Entities;
using Common.Services;
using Common.Utilities;
using System.IO;
using System.Xml.Linq;
using Framework.Utils.Helpers;
namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// RoleManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class RoleManageControl : UserControl
    {
        /// <summary>
        /// Role list shown in lbRoles; LoadData refills this same instance, so the binding set in
        /// the constructor stays valid.
        /// </summary>
        private ObservableCollection<SysRoles> _SysRoles = new ObservableCollection<SysRoles>();

        /// <summary>
        /// Holds only top-level modules; deeper modules are reached through each node's Children.
        /// </summary>
        private ObservableCollection<SysRoleAuthorize> _SysRoleAuthorizeTree = new ObservableCollection<SysRoleAuthorize>();

        /// <summary>
        /// Every module read from the XML, keyed by ModuleID, used to link children to parents and
        /// to find a role's stored modules. Its values are the very nodes shown in the tree.
        /// </summary>
        Dictionary<string, SysRoleAuthorize> _DicSysRoleAuthorize = new Dictionary<string, SysRoleAuthorize>();

        public RoleManageControl()
        {
            InitializeComponent();
            // The bindings are set before LoadData, and LoadData never replaces these collection
            // instances, so the views follow every later reload.
            lbRoles.ItemsSource = _SysRoles;
            trPurview.ItemsSource = _SysRoleAuthorizeTree;
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Clearing first lets LoadData run again from refresh, add, modify and delete without
            // duplicating anything; the nodes are rebuilt, so every tick is false after a reload.
            _SysRoleAuthorizeTree.Clear();
            _SysRoles.Clear();
            _DicSysRoleAuthorize.Clear();
            //加载系统角色
            var Roles = SysRolesServies.QuerySysRolesByCompanyId(ParkSetting.Common.ShareData.Parkinfo.Village.CPID);
            foreach (var item in Roles)
            {
                _SysRoles.Add(item);
            }

            // SystemModule.xml is read from the application base folder on every load; if
            // XDocument.Load throws, LoadData does not catch it.
            var path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "SystemModule.xml");
            //从XML中加载模块信息
            XDocument document = XDocument.Load(path);
            // Each child element of the root is one module; a missing attribute makes Attribute
            // return null, and reading its Value then throws.
            foreach (var item in document.Root.Elements())
            {
                string ModuleID = item.Attribute("ModuleID").Value;
                string ModuleName = item.Attribute("ModuleName").Value;
                string ParentID = item.Attribute("ParentID").Value;
                string SystemDefault = item.Attribute("SystemDefault").Value;
                SysRoleAuthorize sra = new SysRoleAuthorize();
                sra.ModuleID = ModuleID;
                sra.ModuleName = ModuleName;
                sra.ParentID = ParentID;
                sra.IsChecked = false;
                // Only the exact lower-case text counts: SystemDefault="True" gives
                // IsSystemDefault false.
                sra.IsSystemDefault = SystemDefault == "true";
                // Dictionary.Add throws ArgumentException on a repeated ModuleID, so IDs in the
                // XML must be unique.
                _DicSysRoleAuthorize.Add(sra.ModuleID, sra);
            }
            // Linking runs only after every module is read, so a child may come before its parent
            // in the XML. A node whose ParentID names no known module is neither a root nor a
            // child and never appears. Example: A (no parent), B (parent A), C (parent X, absent)
            // gives a tree of A with child B; C is dropped.
            foreach (var item in _DicSysRoleAuthorize.Values)
            {
                if (string.IsNullOrEmpty(item.ParentID))
                {
                    //1级栏目
                    _SysRoleAuthorizeTree.Add(item);
                }
                else
                {
                    if (_DicSysRoleAuthorize.ContainsKey(item.ParentID))
                    {
                        var parentitem = _DicSysRoleAuthorize[item.ParentID];
                        if (parentitem != null)
                        {
                            item.Parent = parentitem;
                            parentitem.Children.Add(item);
                        }
                    }

                }
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding has no ADMIN bypass, unlike modify and save; every account needs PK01060101.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01060101"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            RoleEditWin win = new RoleEditWin(null);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            // Reload only when the dialog returns true; cancelling leaves the lists as they are.
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // ToUpper makes the account test case-insensitive, so "admin" or "Admin" also skips
            // the permission check.
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01060102"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }

            if (lbRoles.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择要修改的项", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            SysRoles role = lbRoles.SelectedItem as SysRoles;
            RoleEditWin win = new RoleEditWin(role);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01060103"))
            {
                Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            if (lbRoles.SelectedItem == null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择要修改的项", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            // Any answer but Yes stops before the role is touched.
            if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(ParkSetting.Common.ShareData.MainWindow, "确定删除选中的角色吗？") != MessageBoxResult.Yes)
            {
                return;
            }
            SysRoles role = lbRoles.SelectedItem as SysRoles;
            SysRolesServies.DeleteRoleByRecordId(role.RecordID);
            // Reloading rebuilds the list without the deleted role and resets every tree tick.
            LoadData();
        }

        private void LbRoles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection can arise, for example, while LoadData clears _SysRoles; returning
            // leaves the tree untouched.
            if (lbRoles.SelectedItem == null)
            {
                return;
            }
            // Clearing runs over every top-level node, so no check from the previously selected
            // role stays set.
            foreach (var root in _SysRoleAuthorizeTree)
            {
                DoSetChecked(root, false);
            }

            SysRoles role = lbRoles.SelectedItem as SysRoles;

            var RoleAuths = SysRoleAuthorizeServices.QuerySysRoleAuthorizeByRoleId(role.RecordID);

            foreach (var item in RoleAuths)
            {
                // Stored module IDs that are not in the XML are skipped, so they cannot fail the
                // lookup.
                if (!_DicSysRoleAuthorize.ContainsKey(item.ModuleID))
                {
                    continue;
                }
                var model = _DicSysRoleAuthorize[item.ModuleID];
                if (model != null)
                {
                    // Plain assignment rather than DoSetChecked: each stored module is ticked
                    // alone, so a role that stores a parent but not its children shows the
                    // children unticked.
                    model.IsChecked = true;
                }
            }



        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Example with the chain A &gt; B &gt; C: checking B first runs SetParentCheck, which
        /// ticks A, then ticks B and C. Unchecking B unticks B and C but leaves A ticked.
        /// </summary>
        private void DoSetChecked(SysRoleAuthorize auth, bool ischecked)
        {
            if (ischecked)
            {
                SetParentCheck(auth);
            }
            auth.IsChecked = ischecked;
            if (auth == null || auth.Children.Count <= 0)
            {
                return;
            }
            foreach (var item in auth.Children)
            {
                DoSetChecked(item, ischecked);
            }
        }

        /// <summary>
        /// Recurses to the root, ticking every ancestor, so a newly checked node can be reached by
        /// GetSelectModel through checked parents.
        /// </summary>
        private void SetParentCheck(SysRoleAuthorize auth)
        {
            if (auth.Parent != null)
            {
                auth.Parent.IsChecked = true;
                SetParentCheck(auth.Parent);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ckb = sender as CheckBox;
            if (ckb == null)
            {
                return;
            }
            // The box's DataContext is the tree node it is templated for, and its current
            // IsChecked value is pushed through the subtree.
            SysRoleAuthorize auth = ckb.DataContext as SysRoleAuthorize;
            DoSetChecked(auth, ckb.IsChecked.Value);
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            SysRoleAuthorize auth = sp.DataContext as SysRoleAuthorize;
            // Only roots get expanded: ContainerFromItem on the TreeView's own generator finds
            // containers for top-level items only, so child nodes return here.
            if (!string.IsNullOrEmpty(auth.ParentID))
            {
                return;
            }
            TreeViewItem item = trPurview.ItemContainerGenerator.ContainerFromItem(auth) as TreeViewItem;
            item.IsExpanded = true;
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK01060104"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }

            // The save needs a selected role; without one nothing is collected or sent.
            SysRoles role = lbRoles.SelectedItem as SysRoles;
            if (role == null)
            {
                MessageBox.Show("请选择要授权的角色信息", "系统提示");
                return;
            }
            try
            {

                var nodes = new List<SysRoleAuthorize>();
                // The subtree under every top-level node is collected, but only along
                // checked paths: an unchecked node hides its whole subtree even if descendants are
                // checked.
                foreach (var root in _SysRoleAuthorizeTree)
                {
                    nodes.AddRange(GetSelectModel(root));
                }

                //如果没有选择任何权限
                if (nodes.Count == 0)
                {
                    // An empty selection asks first, because saving it calls Del for the role
                    // instead of Add.
                    if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(ParkSetting.Common.ShareData.MainWindow, "未选择任何权限确定保存吗", "系统提示") != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                foreach (var item in nodes)
                {
                    // Fresh RecordIDs and the role ID are written onto the tree's own node objects
                    // and stay there until the next LoadData; IsSystemDefault is set true whatever
                    // the XML said.
                    item.RecordID = GuidGenerator.GetGuidString();
                    item.RoleID = role.RecordID;//设置所属角色关系ID
                    item.IsSystemDefault = true;
                }
                bool ret = false;
                // With no nodes, Del gets the role ID; otherwise Add gets the node list. The
                // returned boolean picks the message.
                if (nodes.Count == 0)
                {
                    ret = SysRoleAuthorizeServices.Del(role.RecordID);
                }
                else
                {
                    ret = SysRoleAuthorizeServices.Add(nodes);
                }
                if (!ret)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("保存角色模块失败", Framework.Utils.Enums.MessageType.Warning);
                }
                else
                {
                    // Success and failure are both shown with the Warning message type.
                    Framework.Utils.Helpers.MessageHelper.Show("保存角色模块成功", Framework.Utils.Enums.MessageType.Warning);
                }
            }
            catch (Exception ex)
            {
                // An exception from either service is logged through ExceptionsServices and
                // reported; the tree keeps its ticks.
                Common.Services.ExceptionsServices.AddExceptions(ex, "保存角色模块授权失败");
                Framework.Utils.Helpers.MessageHelper.Show("保存角色模块授权失败", Framework.Utils.Enums.MessageType.Warning);
            }
        }

        /// <summary>
        /// 获取选择的项
        /// </summary>
        /// <param name="auth"></param>
        private List<SysRoleAuthorize> GetSelectModel(SysRoleAuthorize auth)
        {
            // Pre-order walk, each node before its descendants. Example: A checked, with children
            // B (checked, child C checked) and D (unchecked, child E checked), yields A, B, C; E
            // is left out because D is unchecked.
            List<SysRoleAuthorize> models = new List<SysRoleAuthorize>();
            if (!auth.IsChecked)
            {
                return models;
            }
            models.Add(auth);
            foreach (var item in auth.Children)
            {
                var models2 = GetSelectModel(item);
                if (models2 != null && models2.Count > 0)
                {
                    models.AddRange(models2);
                }
            }

            return models;
        }

        private void LbRoles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler with its permission and selection checks;
            // that handler never reads its arguments.
            btnModify_Click(null, null);
        }


    }
}
