/*
 * Creates a default company and residential-area account from the typed names, user and password.
 * The constructor seeds the company name with a minute-stamped default, and editing the area name
 * overwrites it. btnSave_Click checks the names and passes them, with the path of SystemModule.xml
 * in the application base directory, to CompanyServices.InitSystemDefaultCompanyCS.
 * OnInitCompeleted is raised only when that call returns true.
 */
using Common.Services;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// InitFromLocalControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitFromLocalControl : UserControl
    {
        public event EventHandler OnInitCompeleted;
        public InitFromLocalControl()
        {
            InitializeComponent();
            // The format appends a 12-digit year-to-minute stamp, so the default comfortably
            // passes the five-character check.
            txtCompany.Text = "默认公司" + DateTime.Now.ToString("yyyyMMddHHmm");
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (StringExtensions.IsEmpty(txtVillage.Text.Trim()))
            {
                MessageHelper.Show("请输入小区名称", Framework.Utils.Enums.MessageType.WARNING);
                return;
            }

            // Lengths are counted on the untrimmed text, so surrounding spaces count toward the
            // five characters, while the empty check trims first.
            if (this.txtCompany.Text.Length < 5)
            {
                MessageHelper.Show("公司名称太短", Framework.Utils.Enums.MessageType.WARNING);
                return;
            }
            if (this.txtVillage.Text.Length < 5)
            {
                MessageHelper.Show("小区名称太短", Framework.Utils.Enums.MessageType.WARNING);
                return;
            }


            string baseFile = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "SystemModule.xml");
            string errorMsg = "";
            // The names are trimmed but the user and password are passed exactly as typed, and
            // neither is checked here.
            if (CompanyServices.InitSystemDefaultCompanyCS(txtVillage.Text.Trim(),
                                                           txtCompany.Text.Trim(),
                                                           txtUser.Text,
                                                           txtPwd.Text,
                                                           baseFile,
                                                           out errorMsg))
            {
                MessageHelper.Show("初始化账户成功", Framework.Utils.Enums.MessageType.WARNING);
                if (OnInitCompeleted != null)
                {
                    OnInitCompeleted(null, null);
                }

            }
            else
            {
                MessageHelper.Show("初始化账户失败:" + errorMsg, Framework.Utils.Enums.MessageType.WARNING);
            }
        }

        /// <summary>
        /// Runs on every change to the area name, so a hand-edited company name is replaced by the
        /// area name plus the suffix.
        /// </summary>
        private void TxtVillage_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtCompany.Text = txtVillage.Text + "公司";
        }
    }
}
