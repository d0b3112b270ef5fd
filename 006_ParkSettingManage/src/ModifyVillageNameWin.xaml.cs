/*
 * Dialog for renaming the current village and its company. The constructor fills the fields from
 * the given BaseVillage and looks up the company for the current park. On Loaded it asks the
 * platform whether the village's proxy code is verified and, if so, marks the proxy section as
 * verified. The OK handler saves the village name, and also the company name when a company was
 * found and a name was entered.
 */
using System;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using Common.Core.Security;
using Framework.Controls;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Common.Model;
using ParkSetting.Common;
using System.Net;
using System.Text;

namespace ParkSettingManage
{
    /// <summary>
    /// ModifyVillageNameWin.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyVillageNameWin : BaseWindow
    {
        private BaseVillage _model;
        BaseCompany _Company;
        public ModifyVillageNameWin(BaseVillage model)
        {
            InitializeComponent();
            this.Loaded += ModifyVillageNameWin_Loaded;
            _model = model;
            txtname.Text = _model.VName;
            txtProxyNo.Text = _model.ProxyNo;
            // If no company is found for the park, _Company stays null and the company name is
            // never saved.
            BaseCompany model1 = CompanyServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            if (model1 != null)
            {
                _Company = model1;
                txtCpName.Text = model1.CPName;
            }
        }
        void ModifyVillageNameWin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The platform check runs once, after the window has loaded, and waits until PostData
            // returns or fails.
            if (IsVillageCanUpload(_model.ProxyNo))
            {
                spProxy.IsEnabled = true;
                lbProxyNo.Text = "代理编码(已验证)";
                lbProxyNo.Foreground = System.Windows.Media.Brushes.LightGreen;
                txtMsg.Visibility = System.Windows.Visibility.Visible;
            }
        }
        public bool IsVillageCanUpload(string ProxyNo)
        {
            try
            {
                PlatformGetData model = new PlatformGetData();
                model.proxyNo = ProxyNo;
                // The body is a single form field named biz_content whose value is the JSON of a
                // PlatformGetData holding only proxyNo.
                var data = "biz_content=" + JsonHelper.GetJsonString(model);
                string url = string.Format("{0}/apiBaseVillage/whetherToExamine", ShareData.Parkinfo.PlatformIP);
                var value = PostData(url, data);
                PlatformResultModel resultModel = JsonHelper.GetJson<PlatformResultModel>(value);
                // Only a subCode of exactly "1000" counts as verified. Any other code gives false,
                // and so does any exception from the request or the parsing, after its message is
                // logged.
                if (resultModel.subCode == "1000")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error("下载信息异常" + ex.Message + "\r\n");
                return false;
            }
        }
        public string PostData(string url, string data)
        {
            // Sends the data as UTF-8 bytes with a form content type and decodes the reply as
            // UTF-8. Errors are not caught here and reach the caller.
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            wc.Headers.Add(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded");
            var bytes = Encoding.UTF8.GetBytes(data);
            var btRes = wc.UploadData(url, "POST", bytes);
            return Encoding.UTF8.GetString(btRes);
        }
        #region 修改小区名称
        private void btnclose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (txtname.Text.IsEmpty())
            {
                MessageHelper.Show("小区名称不能为空", Framework.Utils.Enums.MessageType.Attention, 5);
            }
            else
            {
                _model.VName = txtname.Text;
                bool b = VillageServices.Update(_model);
                if (!b)
                {
                    MessageHelper.Show("修改失败！", Framework.Utils.Enums.MessageType.Attention, 5);
                }
                else
                {
                    if (!txtCpName.Text.IsEmpty()&& _Company!=null)
                    {
                        _Company.CPName = txtCpName.Text;
                        CompanyServices.Update(_Company);
                    }
                    // The dialog closes with true once the village is saved, whatever
                    // CompanyServices.Update returns.
                    this.DialogResult = true;
                }
            }
            
        }
        #endregion

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
