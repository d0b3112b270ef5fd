/*
 * Modal dialog that creates or edits a charging time period. Given a model, the constructor loads
 * its fields into the controls and Save writes back into that same object; without one, Save
 * builds a new object. Either way the caller reads the public _Model field after a true
 * DialogResult. Changing the day-type combo rewrites the name box, so the order of loading in the
 * constructor matters.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    using Common.Entities;
    using Framework.Controls;
    using Framework.Utils.Enums;
    using Framework.Utils.Helpers;

    /// <summary>
    /// TimePeriodEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class TimePeriodEditWin : BaseWindow
    {
        public ParkFeeRuleEXTimePeriod _Model = null;

        public TimePeriodEditWin(ParkFeeRuleEXTimePeriod model=null)
        {
            InitializeComponent();
            _Model = model;
            // Both pickers default to midnight today; only their time-of-day part is saved later.
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date;
            if (_Model != null)
            {
                // Start and end are stored as time strings and converted back to picker values
                // here.
                dtTimeStart.Value = model.StartTime.ToDateTime();
                dtTimeEnd.Value = model.EndTime.ToDateTime();
                // The combo index is the integer value of AvailableRange, so the item order in the
                // XAML must match the enum order. Set before the name, which the day-type handler
                // would otherwise replace.
                cbDatType.SelectedIndex =(int) model.AvailableRange;
                // Loaded after the combo index so the stored name survives the day-type handler's
                // overwrite.
                txtName.Text = model.TimePeriodName;
                txtfreeTime.Text = model.FreeTime.ToString();
                txtMaxFee.Text = model.MaxFee.ToString();
                txtUnitFee.Text = model.UnitFee.ToString();
                txtUnitTime.Text = model.UnitTimePeriod.ToString();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only the name is checked; the number boxes are converted with ToDecimal or ToInt as
            // typed.
            if (txtName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", MessageType.Error, 5);
                return;
            }
            // In edit mode the caller's object is changed in place, so the caller's list sees the
            // new values without copying.
            if (_Model == null)
            {
                _Model = new ParkFeeRuleEXTimePeriod();
                // Mirrors the constructor's mapping, so combo index 2 saves as AvailableRange
                // value 2.
                _Model.AvailableRange = (AvailableRange)cbDatType.SelectedIndex;
                _Model.EndTime = dtTimeEnd.Value.Value.ToString("HH:mm:ss");
                _Model.StartTime = dtTimeStart.Value.Value.ToString("HH:mm:ss");
                _Model.TimePeriodName = txtName.Text;
                _Model.UnitFee = txtUnitFee.Text.ToDecimal();
                _Model.UnitTimePeriod = txtUnitTime.Text.ToInt();
                _Model.MaxFee = txtMaxFee.Text.ToDecimal();
                _Model.FreeTime = txtfreeTime.Text.ToInt();
                this.DialogResult = true;
            }
            else
            {
                _Model.AvailableRange = (AvailableRange)cbDatType.SelectedIndex;
                _Model.EndTime = dtTimeEnd.Value.Value.ToString("HH:mm:ss");
                _Model.StartTime = dtTimeStart.Value.Value.ToString("HH:mm:ss");
                _Model.TimePeriodName = txtName.Text;
                _Model.UnitFee = txtUnitFee.Text.ToDecimal();
                _Model.UnitTimePeriod = txtUnitTime.Text.ToInt();
                _Model.MaxFee = txtMaxFee.Text.ToDecimal();
                _Model.FreeTime = txtfreeTime.Text.ToInt();
                this.DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CbDatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before txtName exists,
            // hence the early return.
            if (txtName == null) return;
            // Choosing a day type overwrites any typed name with that type's label.
            if (cbDatType.SelectedIndex == 0)
            {
                // Indexes other than 0, 1 and 2 leave the typed name unchanged.
                txtName.Text = "不限";
            }
            else if (cbDatType.SelectedIndex == 1)
            {
                txtName.Text = "非工作日收费";
            }
            else if (cbDatType.SelectedIndex == 2)
            {
                txtName.Text = "工作日收费";
            }
        }
    }
}
