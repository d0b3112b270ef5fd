/*
 * Lists the system users of the current parking lot in a grid and lets the operator add, edit,
 * delete or reload them. Add, edit and delete first check the logged-in user against a permission
 * code before doing anything. Loading fetches users by the park's PKID, then looks up each user's
 * role mappings and joins the role names into one display string. Add and edit open SysUserEditWin
 * as a modal dialog owned by the main window, and on success update the shared ShareData.SysUsers
 * collection and reload the grid. Delete refuses the default account, asks for confirmation, and
 * touches the shared collection only after the service reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// PurviewManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class PurviewManageControl : UserControl
    {
        /// <summary>
        /// Bound to the grid once in the constructor; LoadData clears and refills this same
        /// instance, so the grid binding stays valid across reloads.
        /// </summary>
        private ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        public PurviewManageControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _SysUsers;
            LoadData();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Clearing first makes each reload replace the rows rather than append duplicates
            // after an add, edit or refresh.
            _SysUsers.Clear();
            var users = SysUserServices.QuerySysUserByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in users)
            {
                var sysUserRolesMappings = SysUserServices.QuerySysUserRolesMappingByUserId(item.RecordID);
                List<string> roleIds = new List<string>();
                foreach (var userPurviewMapping in sysUserRolesMappings)
                {
                    roleIds.Add(userPurviewMapping.RoleID);
                }
                // Users with no role mappings skip the role query and keep whatever RoleNames the
                // user query returned. With two roles named "Admin" and "Cashier", the display
                // string becomes "Admin,Cashier".
                if (roleIds.Count > 0)
                {
                    var roles = SysRolesServies.QuerySysRolesByRoleIds(roleIds);
                    item.RoleNames = roles.Join(",", c => c.RoleName);
                }

                _SysUsers.Add(item);
            }
        }

        /// <summary>
        /// 添加用户操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // 【新增用户】权限检测
            var checkResult = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060301");
            if (!checkResult)
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            var editWin = new SysUserEditWin();
            editWin.Owner = ShareData.MainWindow;
            // ShowDialog returns a nullable bool, and this is true only when the dialog set
            // DialogResult to true after a successful save.
            if (editWin.ShowDialog().Value)
            {
                //添加到全局变量
                ShareData.SysUsers.Add(editWin._model.RecordID,editWin._model);
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // An account named "admin", compared after ToUpper so any letter case matches, skips
            // the edit permission check. Adding and deleting always check.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                // 【修改用户】权限检测
                var checkResult = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060302");
                if (!checkResult)
                {
                    MessageHelper.Show("你无权进行此操作");
                    return;
                }
            }

            var model = dgModels.SelectedItem as SysUser;
            // With no row selected, the handler returns without a message. This also applies when
            // it is reached by a double-click.
            if (model == null)
                return;
            var editWin = new SysUserEditWin(model);
            editWin.Owner = ShareData.MainWindow;
            if (editWin.ShowDialog().Value)
            {
                // Only an entry that already exists is replaced; a user missing from the shared
                // collection is not added here.
                if (ShareData.SysUsers.ContainsKey(editWin._model.RecordID))
                {
                    ShareData.SysUsers[editWin._model.RecordID] = editWin._model;

                }
                LoadData();
            }

        }
        /// <summary>
        /// 刷新操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }


        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // 【删除用户】权限检测
            var checkResult = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060303");
            if (!checkResult)
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            var model = dgModels.SelectedItem as SysUser;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的用户信息");
                return;
            }

            // The default account is rejected before the confirmation prompt, so it never reaches
            // the delete service.
            if (model.IsDefaultUser == YesOrNo.Yes)
            {
                MessageHelper.Show("不能删除默认账户信息");
                return;
            }
            var result = MessageHelper.MessageYesNo(ShareData.MainWindow, "确定删除选中的用户信息吗？", "系统提示");

            if (result != MessageBoxResult.Yes)
                return;
            try
            {
                var flag = SysUserServices.Delete(model.RecordID);
                if (!flag)
                {
                    MessageHelper.Show("删除失败");
                    return;
                }
                //操作成功移除全局的用户信息
                ShareData.SysUsers.Remove(model.RecordID);
                LoadData();
            }
            catch (Exception exp)
            {
                // The exception is logged with a description and reported to the user instead of
                // being rethrown.
                ExceptionsServices.AddExceptions(exp,"删除用户失败");
                MessageHelper.Show("删除失败");
            }            
        }

        private void DgModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, including its permission check; passing null
            // is harmless because that handler reads neither argument.
            btnModify_Click(null, null);

        }
    }


}
