/*
 * Dialog that lets a user change their own password. The constructor shows the given user's name
 * and account. The OK handler checks the old password against the stored MD5 hash and the new
 * password against its confirmation, then saves a copy of the user with the new hash through
 * SysUserServices.
 */
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using Common.Core.Security;
using Framework.Controls;
using Common.Utilities;

namespace ParkSettingManage
{
    /// <summary>
    /// ModifyUserPwdWin.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyUserPwdWin : BaseWindow
    {
        private SysUser _User;
        public ModifyUserPwdWin(SysUser user)
        {
            InitializeComponent();
            _User = user;
            this.tbUserName.Text = user.UserName;
            this.tbUserID.Text = user.UserAccount;
        }
        #region 修改密码
        private void btnclose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
  
            // Only the new password is checked for emptiness; an empty old password still goes on
            // to the hash comparison.
            if (pbPassword.Password.IsEmpty())
            {
                MessageHelper.Show("密码不能为空", Framework.Utils.Enums.MessageType.Attention, 5);
            }
            else
            {
                string oldpwd = MD5.Encrypt(pbOldPassword.Password);
                if (_User.Password!=oldpwd)
                {
                    MessageHelper.Show("原密码不正确", Framework.Utils.Enums.MessageType.Attention, 5);
                    return;
                }
                if (this.pbPassword.Password != this.pbPassword2.Password)
                {
                    MessageHelper.Show("新密码与确认密码不一致，请修改", Framework.Utils.Enums.MessageType.Attention, 5);
                    return;
                }
                // Saves a cloned user, so _User keeps its old hash if the update fails.
                var user = new SysUser();
                CloneUtil.Clone(user, _User);
                string pwd = MD5.Encrypt(this.pbPassword.Password);
                user.Password = pwd;
                bool b = SysUserServices.Update(user);
                if (!b)
                {
                    MessageHelper.Show("修改密码失败！", Framework.Utils.Enums.MessageType.Attention, 5);
                }
                else
                {
                    // _User gets the new hash only after a successful save, and setting
                    // DialogResult closes the dialog with true.
                    _User.Password = pwd;
                    this.DialogResult = true;
                }
            }
            
        }
        #endregion
   

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so it is called only while it is
            // pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
