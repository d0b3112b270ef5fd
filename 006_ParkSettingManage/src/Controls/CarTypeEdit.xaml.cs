/*
 * Shows a dialog that edits an existing ParkCarType or creates a new one. The constructor copies
 * the given model's fields into the form controls. btnSave_Click checks the form, then UpdateModel
 * copies every control back into either the same model or a fresh one, which is sent to
 * ParkCarTypeServices.Update or Add. On success DialogResult is set to true and _model holds the
 * saved object, so the caller can read _model after the dialog closes. The base-type combo box
 * decides which type-specific options are visible.
 */
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarTypeEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarTypeEditWin : BaseWindow
    {
        /// <summary>
        /// Null means add mode; after a successful add it is set to the new model so the caller can
        /// read it back.
        /// </summary>
        public ParkCarType _model = null;
        public CarTypeEditWin(ParkCarType cartype = null)
        {
            InitializeComponent();
            _model = cartype;
            // Add-mode defaults are today at 00:00 and today minus one second, which is 23:59:59
            // of the day before. Only the time of day matters, since UpdateModel keeps just HH:mm,
            // so a new type defaults to 00:00 to 23:59.
            dtConfirmStart.Value = DateTime.Now.Date;
            dtConfirmEnd.Value = DateTime.Now.Date.AddSeconds(-1);
            if (_model != null)
            {
                txtInOutTime.Text = _model.InOutTime.ToString();
                txtCarTypeName.Text = _model.CarTypeName;
                // Enum values are used directly as combo indexes and UpdateModel casts the index
                // back, so the combo items must stay in the same order as the BaseCarType values;
                // the same holds for the next two combos and their enums.
                cbBaseCarType.SelectedIndex = (int)_model.BaseTypeID;
                txtMonthAmount.Text = _model.Amount.ToString();
                cbExpireTurn.SelectedIndex = (int)_model.OverdueToTemp;
                cbPklotTurn.SelectedIndex = (int)_model.LotOccupy;
                // The list starts at one month: MaxMonth 3 selects index 2, and UpdateModel adds 1
                // back.
                cbOnlineChange.SelectedIndex = _model.MaxMonth - 1;

                txtExpirePass.Text = _model.MonthCardExpiredEnterDay.ToString();
                txtConStop.Text = _model.TurnTempTimes.ToString();

                chkCarbitFullEnter.IsChecked = _model.AllowLose == YesOrNo.Yes;
                chkConfirmIn.IsChecked = _model.AffirmIn == YesOrNo.Yes;
                chkConfirmOut.IsChecked = _model.AffirmOut == YesOrNo.Yes;
                chkhulueShouhanzi.IsChecked = _model.IsIgnoreHZ;
                chkInoutEditCarbit.IsChecked = _model.InOutEditCar == YesOrNo.Yes;
                chkIsPaiqian.IsChecked = _model.IsDispatch;
                chkMohushibie.IsChecked = _model.CarNoLike == YesOrNo.Yes;
                chkRepeatIn.IsChecked = _model.RepeatIn == YesOrNo.Yes;
                chkRepeatOut.IsChecked = _model.RepeatOut == YesOrNo.Yes;

                // The stored times are HH:mm strings written by UpdateModel. They are put on
                // today's date only so the pickers get a full DateTime, e.g. "08:30" shows as
                // today at 08:30.
                dtConfirmStart.Value = DateTime.Now.Date.Add(_model.AffirmBegin.ToTimeSpan());
                dtConfirmEnd.Value = DateTime.Now.Date.Add(_model.AffirmEnd.ToTimeSpan());

                chkValueCardNobalanceTurnTemp.IsChecked = _model.ValueCardNobalanceTurnTemp;
                chkNormalCarbitMode.IsChecked = _model.NormalCarbitMode;
                chkModifyChargeMoney.IsChecked = _model.ChangeAmount;
                chkIsReserveBit.IsChecked = _model.IsReserveBit;
                chkInoutPrintInfo.IsChecked = _model.InoutPrintInfo; 

            }
        }

        /// <summary>
        /// The name and the two confirm times are the only fields checked; numeric text boxes are
        /// converted as typed in UpdateModel.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtCarTypeName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", MessageType.Error, 5);
                return;
            }
            // This check lets UpdateModel read .Value.Value without handling a null case.
            if (dtConfirmStart.Value == null || dtConfirmEnd.Value == null)
            {
                MessageHelper.Show("请选择确认时间", MessageType.Error, 5);
                return;
            }
            if (_model != null)
            { 
                // The existing object is changed in place before saving, so it keeps the edited
                // values even if Update fails.
                UpdateModel(_model);
                if (!ParkCarTypeServices.Update(_model))
                {
                    MessageHelper.Show("修改车类失败", MessageType.Error, 5);
                    return;
                }
                // Setting DialogResult closes the modal dialog and reports success to its caller;
                // on failure the method returns earlier and the dialog stays open for another try.
                this.DialogResult = true;
            }
            else
            {
                ParkCarType model=new ParkCarType();
                UpdateModel(model);
                if (!ParkCarTypeServices.Add(model))
                {
                    MessageHelper.Show("添加车类失败", MessageType.Error, 5);
                    return;
                }
                _model = model;
                this.DialogResult = true;
            } 
        }

        private void UpdateModel(ParkCarType model)
        {
            model.InOutTime = txtInOutTime.Text.ToInt();
            // The park ID always comes from the current shared park info, for new and edited types
            // alike.
            model.PKID = ShareData.Parkinfo.PKID;
            model.CarTypeName = txtCarTypeName.Text;
            model.BaseTypeID = (BaseCarType)cbBaseCarType.SelectedIndex;
            model.Amount = txtMonthAmount.Text.ToDecimal();
            model.OverdueToTemp = (OverdueToTemp)cbExpireTurn.SelectedIndex;
            model.LotOccupy = (LotOccupy)cbPklotTurn.SelectedIndex;
            model.MaxMonth = cbOnlineChange.SelectedIndex+1;

            model.MonthCardExpiredEnterDay = txtExpirePass.Text.ToInt();
            model.TurnTempTimes = txtConStop.Text.ToInt();

            // IsChecked is a nullable bool, so comparing with true turns both unchecked and
            // indeterminate into No.
            model.AllowLose = chkCarbitFullEnter.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.AffirmIn = chkConfirmIn.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.AffirmOut = chkConfirmOut.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.IsIgnoreHZ = chkhulueShouhanzi.IsChecked == true;
            model.InOutEditCar = chkInoutEditCarbit.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.IsDispatch = chkIsPaiqian.IsChecked == true;
            model.CarNoLike = chkMohushibie.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.RepeatIn = chkRepeatIn.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;
            model.RepeatOut = chkRepeatOut.IsChecked == true ? YesOrNo.Yes : YesOrNo.No;

            // Only hours and minutes are kept and seconds are dropped, so the 23:59:59 default is
            // saved as "23:59".
            model.AffirmBegin = dtConfirmStart.Value.Value.ToString("HH:mm");
            model.AffirmEnd = dtConfirmEnd.Value.Value.ToString("HH:mm");

            model.ValueCardNobalanceTurnTemp = chkValueCardNobalanceTurnTemp.IsChecked == true;
            model.NormalCarbitMode = chkNormalCarbitMode.IsChecked == true;
            model.ChangeAmount = chkModifyChargeMoney.IsChecked == true;
            model.IsReserveBit = chkIsReserveBit.IsChecked == true;
            model.InoutPrintInfo = chkInoutPrintInfo.IsChecked == true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void cbBaseCarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before spCarType exists,
            // and also when the selection is cleared; both cases are skipped.
            if (cbBaseCarType.SelectedItem == null || spCarType == null)
            {
                return;
            }
            int index = cbBaseCarType.SelectedIndex;

            // All type-specific options are hidden first so that switching types does not leave
            // the previous type's options showing; the branches below turn the matching ones back
            // on.
            chkValueCardNobalanceTurnTemp.Visibility = Visibility.Collapsed;
            chkModifyChargeMoney.Visibility = Visibility.Collapsed;
            spCarType.Visibility = Visibility.Collapsed;

            //月租车
            if (index == 2)
            {
                spCarType.Visibility = Visibility.Visible;
                chkModifyChargeMoney.Visibility = Visibility.Visible;
            }
            else if (index == 1)//储值车
            {
                chkValueCardNobalanceTurnTemp.Visibility = Visibility.Visible;
            }
        }
    }
}
