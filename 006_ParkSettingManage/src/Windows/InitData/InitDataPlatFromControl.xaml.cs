/*
 * Collects a platform service address and an agent code, starts the shared base-data download, and
 * shows its progress. The constructor pre-fills the address and subscribes to the progress event
 * of the object returned by DownloadBasedataTask.GetInstance(). btnSave_Click checks both fields
 * and calls Start. Each progress callback goes through the Dispatcher, updates the text and bar,
 * and remembers any error. When progress reaches 100 it asks whether to continue if any error was
 * seen, then raises OnInitCompeleted with a null sender and null args.
 */
using Common.Services;
using Framework.Common.PlatformDataSync;
using Framework.Utils.Extensions;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Windows.InitData
{
    /// <summary>
    /// InitDataPlatFromControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitDataPlatFromControl : UserControl
    {
        public event EventHandler OnInitCompeleted;
        public InitDataPlatFromControl()
        {
            InitializeComponent();
            txtIP.Text = CompanyServices.PlatformIP;
            DownloadBasedataTask.GetInstance().OnDownloadProcessChanged += FrmInitPlatfrom_OnDownloadProcessChanged;
        }


        /// <summary>
        /// Once set, isError is never reset here, so an error from any earlier callback still
        /// triggers the prompt at 100.
        /// </summary>
        private bool isError = false;
        private string LastErrorMsg = "";
        private void FrmInitPlatfrom_OnDownloadProcessChanged(string errorMsg, string msg, double process)
        {
            // Queued on the Dispatcher so the text box and progress bar are only touched on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (StringExtensions.IsEmpty(errorMsg))
                {
                    txtProcess.Text = msg + "," + process + "%";
                }
                else
                {
                    isError = true;
                    txtProcess.Text = "下载数据异常:" + errorMsg + "," + msg + "," + process + "%";
                    LastErrorMsg = errorMsg;
                }
                progressBar.Value = process.ToInt();
                // Completion is an exact comparison, so a last report of 99.9 never raises
                // OnInitCompeleted.
                if (process == 100)
                {
                    if (isError)
                    {
                        // Cancelling here leaves the control showing and skips OnInitCompeleted.
                        if (MessageHelper.MessageOKCancel(ShareData.MainWindow, "下载过程出现异常:" + LastErrorMsg + "是否继续", "下载完成，但是有错误") != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                    if (OnInitCompeleted != null)
                    {
                        OnInitCompeleted(null, null);
                    }

                }
            }));
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (StringExtensions.IsEmpty(txtIP.Text))
            {
                MessageHelper.Show("请填写平台服务地址", Framework.Utils.Enums.MessageType.WARNING, 5);
                return;
            }

            if (StringExtensions.IsEmpty(txtProxyNo.Text))
            {
                MessageHelper.Show("请填写代理编码", Framework.Utils.Enums.MessageType.WARNING, 5);
                return;
            }




            // Returns at once after starting; results arrive only through
            // FrmInitPlatfrom_OnDownloadProcessChanged.
            DownloadBasedataTask.GetInstance().Start(txtIP.Text, txtProxyNo.Text, false);
        }

    }
}
