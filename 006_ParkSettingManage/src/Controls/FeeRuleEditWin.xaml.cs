/*
 * Dialog for creating or editing a parking fee rule with separate day (First*) and night (Last*)
 * charging settings. The constructor fills the combo boxes from the shared lookup dictionaries
 * and, when given a ParkFeeRuleView, copies its values into the controls. Saving reverses that
 * mapping onto the same view object and converts it with ToParkFeeRule. It then adds or updates
 * the rule through ParkFeeRuleServices, depending on whether FeeRuleID is blank, after refusing a
 * second rule for the same area. The fee-cycle combo decides which tabs and panels are visible,
 * and DialogResult becomes true only after a successful add or update.
 */
using Common.Entities;
using Framework.Controls;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Controls.CarManageSetting;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// FeeRuleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleEditWin : BaseWindow
    {
        /// <summary>
        /// Rule being edited; for a new rule it stays null until save creates a fresh view, so both
        /// the add and the update path fill and persist one object.
        /// </summary>
        CarManageSetting.ParkFeeRuleView _ParkFeeRuleView = null;

        public FeeRuleEditWin(CarManageSetting.ParkFeeRuleView model = null)
        {
            InitializeComponent();

            cbCarModel.ItemsSource = ShareData.CarModels.Values;
            // Only car types whose base type is Fixed or Credit are offered.
            cbCarType.ItemsSource = ShareData.CarTypes.Values.FindCollection(c=> c.BaseTypeID == BaseCarType.Fixed|| c.BaseTypeID == BaseCarType.Credit);
            cbArea.ItemsSource = ShareData.Areas.Values;

            // Preselects the car model flagged IsDefault; an edited rule replaces this below when
            // its model ID is found.
            cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.IsDefault == YesOrNo.Yes);

            // Defaults split today at 08:00 and 20:00, so the day period runs 08:00–20:00 and the
            // night period 20:00–08:00, together covering 24 hours.
            dtTimeStart.Value = DateTime.Now.Date.AddHours(8);
            dtTimeEnd.Value = DateTime.Now.Date.AddHours(20);

            dtNightTimeStart.Value = DateTime.Now.Date.AddHours(20);
            dtNightTimeEnd.Value = DateTime.Now.Date.AddHours(8);

            if (model != null)
            {
                this._ParkFeeRuleView = model;

                txtRuleText.Text = model.RuleText;
                txtRuleName.Text = model.RuleName;
                // Each lookup is guarded, so an ID missing from the shared dictionary keeps the
                // default selection instead of throwing.
                if (ShareData.CarModels.ContainsKey(model.CarModelID))
                {
                    cbCarModel.SelectedItem = ShareData.CarModels[model.CarModelID];
                }
                if (ShareData.CarTypes.ContainsKey(model.CarTypeID))
                {
                    cbCarType.SelectedItem = ShareData.CarTypes[model.CarTypeID];
                }
                if (ShareData.Areas.ContainsKey(model.AreaID))
                {
                    cbArea.SelectedItem = ShareData.Areas[model.AreaID];
                }

                
                // Enum values start at 1 while combo indexes start at 0: a FeeType of 3 selects
                // index 2, which CbFeeType_SelectionChanged treats as the day/night split. Save
                // adds the 1 back.
                cbCircleFeeType.SelectedIndex = (int)model.FeeType - 1;


                cbFeeContain.SelectedIndex = (int)_ParkFeeRuleView.FirstLoopType - 1;

                txtMaxFee.Text = _ParkFeeRuleView.FirstLimit.ToString("f2");

                // Fee rule types are stored as the raw combo index with no offset, unlike the loop
                // types.
                cbChargeFeeType.SelectedIndex = _ParkFeeRuleView.FirstFeeRuleTypes;

                txtFreeTime.Text = _ParkFeeRuleView.FirstFreeTime.ToString();
                txtFirstTime.Text = _ParkFeeRuleView.FirstFirstTime.ToString();
                txtFirstFee.Text = _ParkFeeRuleView.FirstFirstFee.ToString("f2");
                txtSecondTime.Text = _ParkFeeRuleView.FirstLoop1PerTime.ToString();
                txtSecondFee.Text = _ParkFeeRuleView.FirstLoop1PerFee.ToString("f2");
                txtStopFee.Text = _ParkFeeRuleView.FirstLoop2PerFee.ToString("f2");
                txtStopTime.Text = _ParkFeeRuleView.FirstLoop2Start.ToString();
                txtEverTime.Text = _ParkFeeRuleView.FirstLoop2PerTime.ToString();

                // Times are stored as HH:mm strings and turned back into DateTime values for the
                // pickers.
                dtTimeStart.Value = _ParkFeeRuleView.FirstStartTime.ToDateTime();
                dtTimeEnd.Value = _ParkFeeRuleView.FirstEndTime.ToDateTime();

                // Supplement flags are stored as 1 or 0.
                chkIsBushi.IsChecked = _ParkFeeRuleView.FirstSupplement == 1 ? true : false;

                cbNightFeeContain.SelectedIndex = (int)_ParkFeeRuleView.LastLoopType - 1;
                txtNightMaxFee.Text = _ParkFeeRuleView.LastLimit.ToString("f2");
                cbNightChargeFeeType.SelectedIndex = _ParkFeeRuleView.LastFeeRuleTypes;

                txtNightFreeTime.Text = _ParkFeeRuleView.LastFreeTime.ToString();
                txtNightFirstTime.Text = _ParkFeeRuleView.LastFirstTime.ToString();
                txtNightFirstFee.Text = _ParkFeeRuleView.LastFirstFee.ToString("f2");
                txtNightSecondTime.Text = _ParkFeeRuleView.LastLoop1PerTime.ToString();
                txtNightSecondFee.Text = _ParkFeeRuleView.LastLoop1PerFee.ToString("f2");
                txtNightStopFee.Text = _ParkFeeRuleView.LastLoop2PerFee.ToString("f2");
                txtNightStopTime.Text = _ParkFeeRuleView.LastLoop2Start.ToString();
                txtNightEverTime.Text = _ParkFeeRuleView.LastLoop2PerTime.ToString();
                dtNightTimeStart.Value = _ParkFeeRuleView.LastStartTime.ToDateTime();
                dtNightTimeEnd.Value = _ParkFeeRuleView.LastEndTime.ToDateTime();

                chkNightIsBushi.IsChecked= _ParkFeeRuleView.LastSupplement == 1 ? true : false;
            }
        }

        /// <summary>
        /// Checks the name and the three required selections, copies every control onto the view,
        /// then adds or updates the rule. Any failure shows a message and leaves the dialog open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtRuleName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称");
                return;
            }
            if (cbCarModel.SelectedItem == null)
            {
                MessageHelper.Show("请选择车型");
                return;
            }
            if (cbCarType.SelectedItem == null)
            {
                MessageHelper.Show("请选择车类");
                return;
            }
            if (cbArea.SelectedItem == null)
            {
                MessageHelper.Show("请选择区域");
                return;
            }
            if (_ParkFeeRuleView == null)
            {
                _ParkFeeRuleView = new CarManageSetting.ParkFeeRuleView();
            }

            var model = cbArea.SelectedItem as ParkArea;
            ParkCarModel carModel = cbCarModel.SelectedItem as ParkCarModel;
            ParkCarType carType = cbCarType.SelectedItem as ParkCarType;
            _ParkFeeRuleView.RuleText = txtRuleText.Text;
            _ParkFeeRuleView.AreaID = model.AreaID;
            _ParkFeeRuleView.RuleName = txtRuleName.Text;
            // Selected index plus 1 maps back to the one-based enum; an unselected combo (index
            // -1) would give 0.
            _ParkFeeRuleView.FeeType = (FeeType)(cbCircleFeeType.SelectedIndex + 1);

            _ParkFeeRuleView.CarTypeID = carType.CarTypeID;
            _ParkFeeRuleView.CarModelID = carModel.CarModelID;
            _ParkFeeRuleView.ParkingID = ShareData.Parkinfo.PKID;


            _ParkFeeRuleView.FirstLoopType = (LoopType)(cbFeeContain.SelectedIndex + 1);
            _ParkFeeRuleView.LastLoopType = (LoopType)(cbNightFeeContain.SelectedIndex + 1);

            _ParkFeeRuleView.FirstLimit = txtMaxFee.Text.ToDecimal();
            _ParkFeeRuleView.LastLimit = txtNightMaxFee.Text.ToDecimal();
            // Only the day pickers are read here. The night period is saved as day end to day
            // start, so day 08:00–20:00 gives night 20:00–08:00, and the night pickers' own values
            // are not persisted.
            _ParkFeeRuleView.FirstStartTime = dtTimeStart.Value.Value.ToString("HH:mm");
            _ParkFeeRuleView.LastStartTime = dtTimeEnd.Value.Value.ToString("HH:mm");
            _ParkFeeRuleView.FirstEndTime = dtTimeEnd.Value.Value.ToString("HH:mm");
            _ParkFeeRuleView.LastEndTime = dtTimeStart.Value.Value.ToString("HH:mm");

            _ParkFeeRuleView.FirstSupplement = chkIsBushi.IsChecked.Value ? 1 : 0;
            _ParkFeeRuleView.LastSupplement = chkNightIsBushi.IsChecked.Value ? 1 : 0;

            _ParkFeeRuleView.FirstFreeTime = txtFreeTime.Text.ToInt();
            _ParkFeeRuleView.LastFreeTime = txtNightFreeTime.Text.ToInt();

            _ParkFeeRuleView.FirstFeeRuleTypes = cbChargeFeeType.SelectedIndex;
            _ParkFeeRuleView.LastFeeRuleTypes = cbNightChargeFeeType.SelectedIndex;

            _ParkFeeRuleView.FirstFirstTime = txtFirstTime.Text.ToInt();
            _ParkFeeRuleView.LastFirstTime = txtNightFirstTime.Text.ToInt();
            _ParkFeeRuleView.FirstFirstFee = txtFirstFee.Text.ToDecimal();
            _ParkFeeRuleView.LastFirstFee = txtNightFirstFee.Text.ToDecimal();
            _ParkFeeRuleView.FirstLoop1PerTime = txtSecondTime.Text.ToInt();
            _ParkFeeRuleView.LastLoop1PerTime = txtNightSecondTime.Text.ToInt();
            _ParkFeeRuleView.FirstLoop1PerFee = txtSecondFee.Text.ToDecimal();
            _ParkFeeRuleView.LastLoop1PerFee = txtNightSecondFee.Text.ToDecimal();
            _ParkFeeRuleView.FirstLoop2PerTime = txtEverTime.Text.ToInt();
            _ParkFeeRuleView.LastLoop2PerTime = txtNightEverTime.Text.ToInt();
            _ParkFeeRuleView.FirstLoop2PerFee = txtStopFee.Text.ToDecimal();
            _ParkFeeRuleView.LastLoop2PerFee = txtNightStopFee.Text.ToDecimal();
            _ParkFeeRuleView.FirstLoop2Start = txtStopTime.Text.ToInt();
            _ParkFeeRuleView.LastLoop2Start = txtNightStopTime.Text.ToInt();

            var data = _ParkFeeRuleView.ToParkFeeRule();
            bool isOk = false;
            // A blank FeeRuleID marks a rule that has not been stored yet.
            if (string.IsNullOrWhiteSpace(_ParkFeeRuleView.FeeRuleID))
            {
                var feeRules = Common.Services.Park.ParkFeeRuleServices.QueryFeeRules(_ParkFeeRuleView.ParkingID, _ParkFeeRuleView.CarTypeID, _ParkFeeRuleView.CarModelID);
                // Within one parking lot, car type and car model there may be only one rule per
                // area, so adding stops if any existing rule already covers this area.
                if (feeRules != null && feeRules.Count > 0 && feeRules.Exists(p => p.AreaID == _ParkFeeRuleView.AreaID))
                {
                    MessageHelper.Show("该区域已经存在相同的收费规则了");
                    return;
                }
                isOk = Common.Services.Park.ParkFeeRuleServices.Add(data);
                if (!isOk)
                {
                    MessageHelper.Show("添加收费规则失败");
                    return;
                }
                this.DialogResult = true;
            }
            else
            {
                var feeRules = Common.Services.Park.ParkFeeRuleServices.QueryFeeRules(_ParkFeeRuleView.ParkingID, _ParkFeeRuleView.CarTypeID, _ParkFeeRuleView.CarModelID);
                // Same uniqueness check, except that the rule being edited is excluded by its ID
                // so it does not collide with itself.
                if (feeRules != null && feeRules.Count > 0 && feeRules.Exists(p => p.AreaID == _ParkFeeRuleView.AreaID && p.FeeRuleID != _ParkFeeRuleView.FeeRuleID))
                {
                    MessageHelper.Show("该区域已经存在相同的收费规则了");
                    return;
                }
                isOk = Common.Services.Park.ParkFeeRuleServices.Update(data);
                if (!isOk)
                {
                    MessageHelper.Show("修改收费规则失败");
                    return;
                }
                this.DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Adjusts the layout to the chosen fee cycle. Indexes 0–3 show the tab content with a
        /// matching day-tab label, and index 4 hides it and shows the user-defined rule panel. Only
        /// index 2 shows the time pickers and the night tab. The null check skips events raised
        /// before the named elements exist.
        /// </summary>
        private void CbFeeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtDay == null || spTime == null || tbNight == null|| spUseDefineFeerule==null)
                return;

            // Visibility is reset first, so switching away from index 4 brings the tabs back.
            tabContent.Visibility = Visibility.Visible;
            spUseDefineFeerule.Visibility = Visibility.Collapsed;

            if (cbCircleFeeType.SelectedIndex == 0)
            {
                tabContent.SelectedIndex = 0;
                txtDay.Text = "24小时";
            }
            else if (cbCircleFeeType.SelectedIndex == 1)
            {
                tabContent.SelectedIndex = 0;
                txtDay.Text = "12小时";
            }
            else if (cbCircleFeeType.SelectedIndex == 2)
            {
                tabContent.SelectedIndex = 0;
                txtDay.Text = "白天";
            }
            else if (cbCircleFeeType.SelectedIndex == 3)
            {
                tabContent.SelectedIndex = 0;
                txtDay.Text = "自然天";
            }
            else if (cbCircleFeeType.SelectedIndex == 4)
            {
                tabContent.Visibility = Visibility.Collapsed;
                spUseDefineFeerule.Visibility = Visibility.Visible;
            }
            if (cbCircleFeeType.SelectedIndex == 2)
            {
                spTime.Visibility = Visibility.Visible;
                tbNight.Visibility = Visibility.Visible;
            }
            else
            {
                spTime.Visibility = Visibility.Collapsed;
                tbNight.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opening the night tab (index 1) copies the day times in reverse into the night pickers,
        /// so night runs from day end to day start.
        /// </summary>
        private void TabContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabContent.SelectedIndex == 1)
            {
                dtNightTimeStart.Value = dtTimeEnd.Value;
                dtNightTimeEnd.Value = dtTimeStart.Value;
            }
        }

        /// <summary>
        /// Lets the user pick a .cs fee script and puts its text into the rule text box.
        /// </summary>
        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            //设置文件类型
            openFileDialog.Filter = "算费脚本(*.cs)|*.cs;";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog().Value)
            {
                // The path is shown first; if reading then fails, the path stays in the box.
                txtRuleText.Text= openFileDialog.FileName;
                try
                {
                    System.IO.Stream openResult = openFileDialog.OpenFile();
                    byte[] bs = new byte[openResult.Length];
                    openResult.Read(bs, 0, bs.Length);
                    // The file bytes are decoded as UTF-8.
                    txtRuleText.Text = System.Text.Encoding.UTF8.GetString(bs);
                    openResult.Close();
                }
                catch
                {
                    MessageHelper.Show("读取规则文件失败");
                    return;
                }
            }
        }
    }
}
