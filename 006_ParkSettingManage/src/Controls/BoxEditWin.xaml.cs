/*
 * Lets the user add or edit a booth (岗亭) that belongs to a given area. The constructor shows the
 * area name and either loads the existing booth or proposes the next number and a default name. On
 * save, the form is checked, including a rule of at most one proxy-service booth. UpdateModel then
 * copies the form into a ParkBox for ParkBoxServices.Update or Add. The talkback checkbox toggles
 * the talkback panel, and the IP button fills the booth IP from a host selection dialog.
 */
using Common.Entities;
using Common.Entities.BaseData;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using Framework.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// BoxEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class BoxEditWin : BaseWindow
    {
        /// <summary>
        /// The booth being edited, or null when adding; after a successful add it holds the new
        /// booth.
        /// </summary>
        public ParkBox _model = null;
        /// <summary>
        /// The owning area; the constructor dereferences it at once, so it must not be null.
        /// </summary>
        private ParkArea _Area = null;

        public BoxEditWin(ParkArea area, ParkBox model = null)
        {
            InitializeComponent();
            _model = model;
            _Area = area;

            txtAreaNo.Text = _Area.AreaName;

            if (_model != null)
            {
                txtRemark.Text = _model.Remark;
                txtBoxNo.Text = _model.BoxNo;
                txtBoxName.Text = _model.BoxName;
                txtBoxIP.Text = _model.ComputerIP;
                txttalkip.Text = _model.TalkbackIP;
                txttalkUser.Text = _model.TalkbackUser;
                txttalkPwd.Text = _model.Talkbackpwd;
                chkCenterFee.IsChecked = model.IsCenterPayment == YesOrNo.Y;
                chkProxybox.IsChecked = model.IsProxyClient == YesOrNo.Y;
                chkHaveTalk.IsChecked = model.IsTalkback;
                // The talkback box is also ticked when a talkback IP is stored, even if IsTalkback
                // is false.
                if (!model.TalkbackIP.IsEmpty())
                {
                    chkHaveTalk.IsChecked = true;
                }
             
            }
            else
            {
                //自动生成新的编号
                var maxid = ParkBoxServices.GetBoxMaxId();
                // Same numbering as areas: the maximum box id plus one, padded to four digits, so
                // 7 becomes "0008".
                txtBoxNo.Text = (maxid + 1).ToString().PadLeft(4, '0');
 

                txtBoxName.Text = _Area.AreaName + "岗亭";

            }

        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (txtBoxName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            if (txtBoxNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入编号", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            // Only one booth may be the proxy service. If one already exists, a new booth cannot
            // claim the role, and an edited booth can keep it only if it is that same booth.
            if (chkProxybox.IsChecked.Value)
            {
                var pb = ParkBoxServices.QueryProxyServiceBox();
                if (pb != null)
                {
                    if (_model == null)
                    {
                        MessageHelper.Show("已经存在一个代理服务器。", Framework.Utils.Enums.MessageType.Error);
                        return;
                    }
                    if (_model != null && _model.BoxID != pb.BoxID)
                    {
                        MessageHelper.Show("已经存在一个代理服务器。", Framework.Utils.Enums.MessageType.Error);
                        return;
                    }
                }

            }
            if (_model != null)
            {
                //修改
                UpdateModel(_model);

                if (!ParkBoxServices.Update(_model))
                {
                    MessageHelper.Show("修改岗亭失败", Framework.Utils.Enums.MessageType.Error);
                    return;
                }

                this.DialogResult = true;
            }
            else
            {
                //添加
                var newmodel = new ParkBox();

                UpdateModel(newmodel);

                if (!ParkBoxServices.Add(newmodel))
                {
                    MessageHelper.Show("添加岗亭失败", Framework.Utils.Enums.MessageType.Error);
                    return;
                }

                // Exposes the added booth to the caller through the public field.
                _model = newmodel;

                this.DialogResult = true;

            }

        }


        private void UpdateModel(ParkBox model)
        {
            model.Remark = txtRemark.Text;
            model.BoxNo = txtBoxNo.Text;
            model.BoxName = txtBoxName.Text;
            model.AreaID = _Area.AreaID;
            model.ComputerIP = txtBoxIP.Text;
            // When talkback is off, the stored talkback settings are cleared, so text left in the
            // hidden fields is discarded.
            if (!chkHaveTalk.IsChecked.Value)
            {
                model.IsTalkback = false;
                model.TalkbackIP = "";
                model.TalkbackUser = "";
                model.Talkbackpwd = "";
            }
            else
            {
                model.IsTalkback = chkHaveTalk.IsChecked.Value;
                model.TalkbackIP = txttalkip.Text;
                model.TalkbackUser = txttalkUser.Text;
                model.Talkbackpwd = txttalkPwd.Text;
            }
            model.IsCenterPayment = chkCenterFee.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            model.IsProxyClient = chkProxybox.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void chkHaveTalk_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            spTalk.Visibility = System.Windows.Visibility.Visible;
        }

        private void chkHaveTalk_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            spTalk.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnSelectIp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HostIPSelectWin ipwin = new HostIPSelectWin();
            ipwin.Owner = ShareData.MainWindow;
            // The IP box changes only when the dialog is confirmed; cancelling keeps the current
            // text.
            if (ipwin.ShowDialog().Value)
            {
                txtBoxIP.Text = ipwin.CurrIP;
            }
        }

        private void ChkProxybox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unticking the proxy box asks for confirmation; any answer other than Yes re-ticks
            // it.
            if (MessageHelper.MessageYesNo(this, "代理服务岗亭，起到同步线下与平台数据、在线支付、消费减免、线上续费等一系列功能，如果取消后，上述所有功能将会立刻失效。确定要取消么？") != System.Windows.MessageBoxResult.Yes)
            {
                chkProxybox.IsChecked = true;
            }
        }
    }
}
