/*
 * Dialog that creates or edits a ParkGate inside a given ParkBox. The constructor loads an
 * existing gate into the controls, or proposes the next gate number and a default name for a new
 * one. Changing the direction combo box renames the gate after the box unless the name has been
 * customised. On save, UpdateModel copies the controls into a model that ParkGateServices updates
 * or adds, and the public _model field then holds the saved gate.
 */
using System;
using System.Windows;
using Common.Entities;
using Common.Utilities;
using ParkSettingManage.Windows;
using Common.Entities.Parking;
using Framework.Utils.Helpers;
using Common.Services;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// interaction logic for GateEditWin.xaml
    /// </summary>
    public partial class GateEditWin : Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Public so the caller can read the saved gate; stays null for a new gate until an add
        /// succeeds.
        /// </summary>
        public ParkGate _model = null;
        private ParkBox _box = null;
        public GateEditWin(ParkBox box, ParkGate model = null)
        {
            this.InitializeComponent();
            this._model = model;
            this._box = box;
            this.txtBoxName.Text = _box.BoxName;

            if (_model != null)
            {
                this.txtRemark.Text = model.Remark;
                // IoState is mapped to the combo box index as value minus one, so 进 is expected to
                // be 1 and 出 2, e.g. 出 (2) selects index 1. UpdateModel maps the index back by
                // name. Set before the name, which the direction handler would otherwise replace.
                this.cbIoState.SelectedIndex = ((int)model.IoState-1);
                this.txtGateName.Text = model.GateName;
                this.txtGateNo.Text = model.GateNo;
                this.txttalkName.Text = model.TalkbackName;
                this.chkTempInout.IsChecked = model.IsTempInOut == YesOrNo.是;
                this.chkAuthID.IsChecked = model.IsNeedCapturePaper;
                this.chkAutoConfirm.IsChecked = model.IsEnterConfirm == YesOrNo.是;
                this.chkBlueNoallow.IsChecked = model.BlueIsInOut;
                this.chkmohushib.IsChecked = model.OpenPlateBlurryMatch == YesOrNo.是;
                this.chkYellowNoallow.IsChecked = model.YelowIsInOut;
            }
            else
            {
                // The next gate number is the highest gate id plus one, padded to four digits: 7
                // gives "0008".
                var boxmaxno = ParkGateServices.GetGateMaxId();
                this.txtGateNo.Text= (boxmaxno + 1).ToString().PadLeft(4,'0');
                // The default name is the entry form, built from the box name.
                this.txtGateName.Text = _box.BoxName + "进通道";
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtGateName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            // Both name and number must be non-empty; the other fields are saved as entered.
            if (txtGateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入编号", Framework.Utils.Enums.MessageType.Error, 5);
                return;
            }
            if (_model != null)
            {
                // The model is edited in place before Update, so it keeps the new values even if
                // Update fails.
                this.UpdateModel(_model);
                if (!ParkGateServices.Update(_model))
                {
                    MessageHelper.Show("修改通道失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
                else
                    this.DialogResult = true;
            }
            else
            {
                var gate = new ParkGate();
                this.UpdateModel(gate);
                if (!ParkGateServices.Add(gate))
                {
                    MessageHelper.Show("添加通道失败", Framework.Utils.Enums.MessageType.Error, 5);
                    return;
                }
                else
                {
                    // Set only after Add succeeds, so the caller sees the newly added gate.
                    _model = gate;
                    this.DialogResult = true;
                }
            }
        }
        /// <summary>
        /// Copies all controls into the model and ties it to the current box through BoxID.
        /// </summary>
        private void UpdateModel(ParkGate model)
        {
            model.Remark = this.txtRemark.Text;
            model.GateName = this.txtGateName.Text;
            model.GateNo = this.txtGateNo.Text;
            model.TalkbackName = this.txttalkName.Text;
            // Index 0 maps to 进 and every other index to 出.
            model.IoState = this.cbIoState.SelectedIndex == 0 ? IoState.进 : IoState.出;
            model.IsTempInOut = this.chkTempInout.IsChecked.Value ? YesOrNo.是 : YesOrNo.否;
            model.IsNeedCapturePaper = this.chkAuthID.IsChecked.Value;
            model.IsEnterConfirm = this.chkAutoConfirm.IsChecked.Value ? YesOrNo.是 : YesOrNo.否;
            model.BlueIsInOut = this.chkBlueNoallow.IsChecked.Value;
            model.OpenPlateBlurryMatch = this.chkmohushib.IsChecked.Value ? YesOrNo.是 : YesOrNo.否;
            model.YelowIsInOut = this.chkYellowNoallow.IsChecked.Value;
            model.BoxID = _box.BoxID;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CbIoState_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // These checks return early if the handler fires before the constructor has set _box
            // or the text boxes exist.
            if (_box==null)
                return;
            if (this.txtGateName == null || this.txtBoxName == null)
                return;
            // A name that is neither empty nor starts with the box name counts as custom and is
            // kept; e.g. with box A, "A进通道" becomes "A出通道" for index 1, but "Lane 3" stays.
            if (!this.txtGateName.Text.StartsWith(txtBoxName.Text) && !this.txtGateName.Text.IsEmpty())
                return;
            if (cbIoState.SelectedIndex == 0)
                this.txtGateName.Text = _box.BoxName + "进通道";
            else
                this.txtGateName.Text = _box.BoxName + "出通道";
        }
    }
}
