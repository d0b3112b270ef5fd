/*
 * A modal dialog that renames an existing SysRoles when one is passed in, or creates a new role
 * when none is. Save requires a name and copies it, along with the current park village's CPID,
 * into the model. It then calls the role service and sets DialogResult to true only when the
 * service reports success.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// RoleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class RoleEditWin : BaseWindow
    {
        /// <summary>
        /// Null selects add mode; after a successful add, it holds the newly created role.
        /// </summary>
        private SysRoles _model = null;
        public RoleEditWin(SysRoles model = null)
        {
            InitializeComponent();
            _model = model;
            if (_model != null)
            {
                txtName.Text = _model.RoleName;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称");
                return;
            }
            if (_model != null)
            {
                // The caller's object is changed in place before the update is sent, whether or
                // not the service succeeds.
                UpdateModel(_model);
                var result = SysRolesServies.UpdateRole(_model);
                if (!result)
                    MessageHelper.Show("修改失败");
                else
                    DialogResult = true;
                return;
            }
            var model = new SysRoles();
            UpdateModel(model);
            var flag = SysRolesServies.AddSysRole(model);
            if (!flag)
                MessageHelper.Show("添加失败");
            else
            {
                _model = model;
                DialogResult = true;
            }

        }
        private void UpdateModel(SysRoles model)
        {
            model.RoleName = txtName.Text;
            // The role is tied to the company (CPID) of the current park's village.
            model.CPID= ShareData.Parkinfo.Village.CPID;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
