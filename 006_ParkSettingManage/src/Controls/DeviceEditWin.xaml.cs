/*
 * Dialog that creates or edits a ParkDevice belonging to a given ParkGate. The constructor fills
 * the device-type and controller-type combo boxes, then either loads an existing device into the
 * controls or proposes the next device number for a new one. Changing the device type runs
 * cbDeviceType_SelectionChanged, which overwrites port, user and password with per-type defaults,
 * so the order in which values are loaded matters. On save, UpdateModel copies every control back
 * into a model that ParkDeviceServices then updates or adds, and a true DialogResult closes the
 * dialog. Two further buttons open an IP picker or launch an external camera setup tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Common.Entities;
using Common.Utilities;
using Common.Utilities.Helpers;
using ParkSettingManage.Windows;
using ParkSetting.Common;
using Common.Entities.Parking;
using Framework.Utils.Helpers;
using Common.Services;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// interaction logic for DeviceEditWin.xaml
    /// </summary>
    public partial class DeviceEditWin: Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Null when the dialog creates a new device; after a successful add it holds the saved
        /// device.
        /// </summary>
        private ParkDevice _model = null;
        /// <summary>
        /// Supplies the GateID written into every saved device.
        /// </summary>
        private ParkGate _gate = null;
        /// <summary>
        /// Backing lists for the two combo boxes; they are bound as ItemsSource before being
        /// filled, so each Add appears in the control without rebinding.
        /// </summary>
        private ObservableCollection<EnumContext> _Devicetypes = new ObservableCollection<EnumContext>();
        private ObservableCollection<EnumContext> _Bktypes = new ObservableCollection<EnumContext>();
        public DeviceEditWin(ParkGate gate, ParkDevice model = null)
        {
            this.InitializeComponent();
            this._model = model;
            _gate = gate;
            this.cbDeviceType.ItemsSource = _Devicetypes;
            this.cbBkType.ItemsSource = _Bktypes;
            // Only non-obsolete device types are offered, ordered by description descending; an
            // obsolete type can appear only through the edit path below.
            List<EnumContext> list1 = EnumHelper.GetEnumContextListWithNoObsolete(typeof(DeviceType));
            list1 = list1.OrderByDescending(c => c.Description).ToList();
            foreach (EnumContext context1 in list1)
            {
                this._Devicetypes.Add(context1);
            }
            foreach (EnumContext context2 in EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)))
            {
                this._Bktypes.Add(context2);
            }
            // Selecting index 0 raises the type handler, so port, user and password start with the
            // first listed type's defaults; in edit mode these are overwritten later.
            this.cbDeviceType.SelectedIndex = 0;
            this.cbBkType.SelectedIndex = 0;
            if (_model != null)
            {
                this.txtDeviceNo.Text = model.DeviceNo;
                // The controller type is matched by its integer enum value.
                this.cbBkType.SelectedItem = _Bktypes.Find(c => c.EnumValue == (int)model.ControllerType);
                // Setting the device type raises SelectionChanged and resets port, user and
                // password, so the stored values must be loaded after this line or they would be
                // lost. If the stored type is obsolete and not in the list, it is added so the
                // combo box still has a selection.
                var devType = _Devicetypes.Find(c => c.EnumValue == (int)model.DeviceType);
                if (devType == null)
                {
                    devType = EnumHelper.GetEnumContextList(typeof(DeviceType)).Find(c => c.EnumValue == (int)model.DeviceType);
                    if (devType != null)
                        this._Devicetypes.Add(devType);
                }
                this.cbDeviceType.SelectedItem = devType;
                // DisplayMode is stored as the raw combo box index, and UpdateModel saves the
                // index back unchanged.
                this.cbDisplayType.SelectedIndex = model.DisplayMode;
                this.txtIP.Text = model.IpAddr;
                this.txtPort.Text = model.IpPort.ToString();
                this.chkIscap.IsChecked = model.IsCapture;
                // IsCarBit is loaded after the type because the type handler hides and unchecks
                // this box for most types.
                this.chkCarbit.IsChecked = model.IsCarBit;
                this.chkContionsControl.IsChecked = model.IsContestDev;
                this.chkUseMonitor.IsChecked = model.IsMonitor;
                this.chkSmartVoice.IsChecked = model.IsSVoice;
                this.txtUser.Text = model.UserName;
                this.txtPwd.Text = model.UserPwd;
                // The checkbox shows the inverse of NoeffectOpenGate: checked means the flag is
                // false.
                this.chkSendOpenGate.IsChecked = !_model.NoeffectOpenGate;
            }
            else
            {
                // The proposed number is the highest existing device id plus one, padded to four
                // digits: a maximum of 41 gives "0042"; once the result passes 9999, PadLeft adds
                // nothing and the number has five or more digits.
                var devmaxid = ParkDeviceServices.GetDeviceMaxId();
                this.txtDeviceNo.Text = (devmaxid+1).ToString().PadLeft(4,'0');
                // New devices default to the 一体机协议 controller type rather than the first list
                // entry selected above.
                this.cbBkType.SelectedItem = this._Bktypes.Find(c => c.EnumValue == (int)DeviceTypeBK.一体机协议);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the device number is checked for emptiness; IP, port and the other fields are
            // saved as entered.
            if (txtDeviceNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入编号", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            if (_model != null)
            {
                // The existing model is changed in place before Update runs, so the caller's
                // instance already holds the edited values even when the update fails and the
                // dialog stays open.
                this.UpdateModel(_model);
                if (!ParkDeviceServices.Update(_model))
                {
                    MessageHelper.Show("修改通道失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
                else
                    this.DialogResult = true;
            }
            else
            {
                // A fresh model is filled and added; _model is set only after Add succeeds, so a
                // failed add leaves the dialog in create mode and pressing save again attempts
                // another add.
                var m = new ParkDevice();
                this.UpdateModel(m);
                if (!ParkDeviceServices.Add(m))
                {
                    MessageHelper.Show("添加通道失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
                else
                {
                    this._model = m;
                    // Setting DialogResult closes a window shown with ShowDialog and returns true
                    // to the caller.
                    this.DialogResult = true;
                }
            }
        }
        /// <summary>
        /// Copies every control into the model, overwriting all the fields it sets; both combo
        /// boxes are expected to have an EnumContext selected.
        /// </summary>
        private void UpdateModel(ParkDevice model)
        {
            model.ControllerType = (DeviceTypeBK)(this.cbBkType.SelectedItem as EnumContext).EnumValue;
            model.DeviceNo = this.txtDeviceNo.Text;
            model.DeviceType = (DeviceType)(this.cbDeviceType.SelectedItem as EnumContext).EnumValue;
            model.DisplayMode = this.cbDisplayType.SelectedIndex;
            model.GateID = this._gate.GateID;
            model.IpAddr = this.txtIP.Text;
            model.IpPort = this.txtPort.Text.ToInt();
            model.IsCapture = this.chkIscap.IsChecked.Value;
            model.IsCarBit = this.chkCarbit.IsChecked.Value;
            model.IsContestDev = this.chkContionsControl.IsChecked.Value;
            model.IsMonitor = this.chkUseMonitor.IsChecked.Value;
            model.IsSVoice = this.chkSmartVoice.IsChecked.Value;
            // The port type is set to 网口 for every device type.
            model.PortType = PortType.网口;
            model.UserName = this.txtUser.Text;
            model.UserPwd = this.txtPwd.Text;
            // Inverse of the checkbox, matching how the constructor loads it.
            model.NoeffectOpenGate = !this.chkSendOpenGate.IsChecked.Value;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with false; nothing is saved.
            this.DialogResult = false;
        }

        /// <summary>
        /// Applies connection defaults for the chosen device type, keyed by the enum's integer
        /// value, and shows or hides the car-bit checkbox.
        /// </summary>
        private void cbDeviceType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedItem can be null, for example when the selection is cleared; nothing is
            // reset then.
            if (cbDeviceType.SelectedItem == null)
                return;
            // The IP box is unlocked on every change, so only the case that locks it leaves it
            // read-only.
            this.txtIP.IsReadOnly = false;
            var t = (this.cbDeviceType.SelectedItem as EnumContext).EnumValue;
            // Values with no case, such as 5, 13 or 18, and case 22 leave port, user and password
            // as they were. Example: selecting value 1 sets port 8000 with user and password
            // admin.
            switch (t)
            {
                case 0:
                    this.txtPort.Text = "37777";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 1:
                    this.txtPort.Text = "8000";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 2:
                    this.txtPort.Text = "80";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 3:
                    this.txtPort.Text = "0";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 4:
                    this.txtPort.Text = "5000";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 6:
                    this.txtPort.Text = "0";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 7:
                    this.txtPort.Text = "30000";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 8:
                    this.txtPort.Text = "7";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 9:
                    this.txtPort.Text = "37777";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 10:
                    this.txtPort.Text = "12345";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 11:
                    this.txtPort.Text = "5000";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 12:
                    this.txtPort.Text = "8888";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 14:
                    this.txtPort.Text = "5000";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 16:
                    this.txtPort.Text = "50001";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 15:
                    this.txtPort.Text = "8557";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 17:
                    this.txtPort.Text = "9527";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 20:
                    this.txtPort.Text = "8099";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 21:
                    this.txtPort.Text = "8088";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 22:
                    break;
                case 23:
                    this.txtPort.Text = "5000";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    break;
                case 24:
                    this.txtPort.Text = "4001";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 25:
                    this.txtPort.Text = "8000";
                    this.txtUser.Text = "admin";
                    this.txtPwd.Text = "admin";
                    // This type fills in a fixed IP and locks the field until another type is
                    // selected.
                    this.txtIP.Text = "203.0.113.10";
                    this.txtIP.IsReadOnly = true;
                    break;
                case 26:
                    this.txtPort.Text = "8000";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "FFFFFFFF";
                    break;
                case 28:
                    this.txtPort.Text = "5000";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 29:
                    this.txtPort.Text = "0";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 30:
                    this.txtPort.Text = "0";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 32:
                    this.txtPort.Text = "8090";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "12345678";
                    break;
                case 33:
                    this.txtPort.Text = "8800";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 35:
                    this.txtPort.Text = "7788";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 36:
                    this.txtPort.Text = "5566";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 37:
                    this.txtPort.Text = "9000";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    // This type also clears the IP box.
                    this.txtIP.Text = "";
                    break;
                case 38:
                    this.txtPort.Text = "7200";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 40:
                    this.txtPort.Text = "8849";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 41:
                    this.txtPort.Text = "8234";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
                case 42:
                    this.txtPort.Text = "21003";
                    this.txtUser.Text = "";
                    this.txtPwd.Text = "";
                    break;
            }
            // The car-bit checkbox is offered only for values 8 and 38; for every other type it is
            // hidden and unchecked, so UpdateModel saves IsCarBit as false.
            if (t == 8 || t==38)
                this.chkCarbit.Visibility = System.Windows.Visibility.Visible;
            else
            {
                this.chkCarbit.Visibility = System.Windows.Visibility.Hidden;
                this.chkCarbit.IsChecked = false;
            }
        }

        /// <summary>
        /// Lets the user pick an address from HostIPSelectWin; the IP box changes only when that
        /// dialog returns true.
        /// </summary>
        private void btnSelectIp_Click(object sender, RoutedEventArgs e)
        {
            var dw = new HostIPSelectWin();
            dw.Owner = ShareData.MainWindow;
            if(dw.ShowDialog().Value)
            {
                this.txtIP.Text = dw.CurrIP;
            }
        }

        /// <summary>
        /// Launches an external configuration tool for the selected device type; only values 7, 2
        /// and 3 have one.
        /// </summary>
        private void btnSetupCameraTool_Click(object sender, RoutedEventArgs e)
        {
            if(cbDeviceType.SelectedItem==null)
            {
                MessageHelper.Show("请选择相机类型", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            var t = (this.cbDeviceType.SelectedItem as EnumContext).EnumValue;
            if (t!=7 && t!=2 && t!=3)
            {
                MessageHelper.Show("该类型不支持", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            try
            {
                // The folder of the executing assembly, found by cutting the path at its last
                // backslash, becomes the tool's working directory.
                var str = System.Reflection.Assembly.GetExecutingAssembly().Location;
                str = str.Substring(0, str.LastIndexOf('\\'));
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                // Types 7 and 3 use bare file names; type 2 uses a path built under the
                // application base directory.
                if (t == 7)
                    info.FileName = "QYCameraTool.exe";
                else if (t == 3)
                    info.FileName = "HXCameraTool.exe";
                else if (t == 2)
                    info.FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "//HYCameraTool//LPRConfigTool.exe";
                info.WorkingDirectory = str;
                System.Diagnostics.Process.Start(info);
            }
            catch
            {
                // Any failure to start the process, such as a missing executable, ends here with
                // one generic message.
                MessageHelper.Show("没有找到对应程序", Framework.Utils.Enums.MessageType.Error, 5);
            }
        }
    }
}
