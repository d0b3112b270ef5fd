/*
 * Dialog for creating a parking car model or editing an existing one. The constructor fills the
 * controls from the given model. Save checks the name, copies the form into a model through
 * UpdateModel, then calls the service's Update or Add, and closes with DialogResult true only on
 * success. Changing the day start or end time moves the matching night boundary. The checkbox
 * handlers switch which input panels are visible.
 */
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarModelEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarModelEditWin : BaseWindow
    {
        /// <summary>
        /// Null means create mode. After a successful add it holds the new record, so the caller
        /// can read it once the dialog returns true.
        /// </summary>
        public ParkCarModel _model = null;
        public CarModelEditWin(ParkCarModel model = null)
        {
            InitializeComponent();
            _model = model;
            // These handlers are wired before the fields are filled. Loading the day times
            // therefore also overwrites the night times, and the following lines then restore the
            // night values from the model.
            dtDayStart.SelectValueChanged += DtDayStart_SelectValueChanged;
            dtDayEnd.SelectValueChanged += DtDayEnd_SelectValueChanged;
            if (_model != null)
            {
                txtCarModelName.Text = _model.CarModelName;
                // PlateColor is stored as a string, and its integer value is used directly as the
                // combo box index.
                cbAutoColor.SelectedIndex = _model.PlateColor.ToInt();
                chkNaturlday.IsChecked = _model.IsNaturalDay;
                txtMaxFee.Text = _model.MaxUseMoney.ToString();
                txtDayMaxFee.Text = _model.DayMaxMoney.ToString();
                txtNightMaxFee.Text = _model.NightMaxMoney.ToString();
                dtDayStart.Value = _model.DayStartTime;
                dtDayEnd.Value = _model.DayEndTime;
                dtNightStart.Value = _model.NightStartTime;
                dtNightEnd.Value = _model.NightEndTime;
                chkIsdefault.IsChecked = (_model.IsDefault == YesOrNo.Yes);
                cbSelectTime.SelectedIndex = _model.NaturalTime;
                // A non-empty CarLimitEnter means plate-prefix mode. Otherwise the checkbox keeps
                // its default state.
                if (!_model.CarLimitEnter.IsEmpty())
                {
                    chkAutoStartPlate.IsChecked = true;
                    txtPlateNumber.Text = _model.CarLimitEnter;
                }
            }
        }

        /// <summary>
        /// Keeps the night period starting where the day ends, e.g. a day end of 20:00 sets the
        /// night start to 20:00.
        /// </summary>
        private void DtDayEnd_SelectValueChanged(object sender, RoutedEventArgs e)
        {
            dtNightStart.Value = dtDayEnd.Value;
        }

        /// <summary>
        /// The night period ends where the day starts, e.g. a day start of 08:00 sets the night end
        /// to 08:00.
        /// </summary>
        private void DtDayStart_SelectValueChanged(object sender, RoutedEventArgs e)
        {
            dtNightEnd.Value = dtDayStart.Value;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtCarModelName.Text.IsEmpty())
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.error, 5);
            else
            {
                if (_model != null)
                {
                    // The passed model is changed before Update runs, so if the update fails the
                    // caller's object still holds the edited values.
                    UpdateModel(_model);
                    if (!ParkCarModelServices.Update(_model))
                        MessageHelper.Show("修改车型失败", Framework.Utils.Enums.MessageType.error, 5);
                    else
                        this.DialogResult = true;
                }
                else
                {
                    // Uses a separate object and assigns it to _model only on success, so a failed
                    // add leaves create mode unchanged.
                    ParkCarModel m = new ParkCarModel();
                    UpdateModel(m);
                    if (!ParkCarModelServices.Add(m))
                        MessageHelper.Show("添加车型失败", Framework.Utils.Enums.MessageType.error, 5);
                    else
                    {
                        _model = m;
                        this.DialogResult = true;
                    }
                }
            }
        }
        /// <summary>
        /// Expects all four time pickers to hold a value, because their nullable Value is read
        /// directly.
        /// </summary>
        private void UpdateModel(ParkCarModel model)
        {
            model.PKID = ShareData.Parkinfo.PKID;
            model.CarModelName = txtCarModelName.Text;
            model.IsNaturalDay = chkNaturlday.IsChecked.Value;
            model.MaxUseMoney = txtMaxFee.Text.ToDecimal();
            model.DayMaxMoney = txtDayMaxFee.Text.ToDecimal();
            model.NightMaxMoney = txtNightMaxFee.Text.ToDecimal();
            model.DayStartTime = dtDayStart.Value.Value;
            model.DayEndTime = dtDayEnd.Value.Value;
            model.NightStartTime = dtNightStart.Value.Value;
            model.NightEndTime = dtNightEnd.Value.Value;
            model.IsDefault = (chkIsdefault.IsChecked == true) ? YesOrNo.Yes : YesOrNo.No;
            model.NaturalTime = cbSelectTime.SelectedIndex;
            // Prefix mode and colour mode exclude each other. Prefix mode stores colour "0", and
            // colour mode clears the prefix.
            if (chkAutoStartPlate.IsChecked.Value)
            {
                model.PlateColor = "0";
                model.CarLimitEnter = txtPlateNumber.Text;
            }
            else
            {
                model.PlateColor = cbAutoColor.SelectedIndex.ToString();
                model.CarLimitEnter = "";
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void chkNaturlday_Checked(object sender, RoutedEventArgs e)
        {
            // The selector is only hidden when unchecked, and its index is saved in either case.
            cbSelectTime.Visibility = Visibility.Visible;
        }

        private void chkNaturlday_Unchecked(object sender, RoutedEventArgs e)
        {
            cbSelectTime.Visibility = Visibility.Collapsed;
        }

        private void ChkAutoStartPlate_Checked(object sender, RoutedEventArgs e)
        {
            // Mirrors the exclusive choice made in UpdateModel.
            spStartPlate.Visibility = Visibility.Visible;
            spPlateColor.Visibility = Visibility.Collapsed;
        }

        private void ChkAutoStartPlate_Unchecked(object sender, RoutedEventArgs e)
        {
            spStartPlate.Visibility = Visibility.Collapsed;
            spPlateColor.Visibility = Visibility.Visible;
        }
    }
}
