/*
 * Dialog for topping up or refunding the stored balance of a granted vehicle. The constructor
 * shows the grant's plate, holder and balance, and each edit of the amount box refreshes a preview
 * of the new balance. Save validates the amount, then passes it signed to
 * ParkGrantServices.RenewalsOrRecharge, closing with a true DialogResult only when that call
 * reports success. A negative amount is treated as a refund after the user confirms.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// ValueCarChargeWin.xaml 的交互逻辑
    /// </summary>
    public partial class ValueCarChargeWin : BaseWindow
    {
        private ParkGrantView _Model = null;
        public ValueCarChargeWin(ParkGrantView model)
        {
            InitializeComponent();
            _Model = model;
            txtPlatenumber.Text = _Model.PlateNo;
            txtUserName.Text = _Model.EmployeeName;
            txtBalance.Text = _Model.Balance.ToString();
            // The preview starts equal to the balance because no amount has been typed yet.
            txtNewMoney.Text = _Model.Balance.ToString();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A zero amount would change nothing, so it is rejected.
            if (txtChargeMoney.Text.ToDecimal() == 0)
            {
                MessageHelper.Show("充值金额无效，请检查", MessageType.Error, 5);
                return;
            }
            if (txtChargeMoney.Text.ToDecimal() < 0)
            {
                if (MessageHelper.MessageYesNo(this, "重置金额小于0，将执行退款操作，确定要继续么？") != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // Example: balance 50 with amount -80 gives -30 and is blocked; amount -50 leaves 0
            // and is allowed.
            if (txtChargeMoney.Text.ToDecimal() + _Model.Balance < 0)
            {
                MessageHelper.Show("退款后,余额将小于0，无法操作", MessageType.Error, 5);
                return;
            }

            try
            {
                var gid = _Model.GID;
                var type = _Model.BaseCarType;

                var charge = txtChargeMoney.Text.ToDecimal();
                // The signed amount goes through unchanged, so the same call serves refunds; the
                // validity window runs from now to one year ahead.
                var isSave = ParkGrantServices.RenewalsOrRecharge(gid, 0, charge, ShareData.LoginUser.RecordID, DateTime.Now, DateTime.Now.AddYears(1));

                if (!isSave)
                {
                    // The sign of the amount only chooses the refund or recharge wording.
                    if (charge < 0)
                    {
                        MessageHelper.Show("退款失败", MessageType.Error, 5);
                    }
                    else
                    {
                        MessageHelper.Show("充值失败", MessageType.Error, 5);
                    }

                    return;
                }
                else
                {
                    if (charge < 0)
                    {
                        MessageHelper.Show("退款成功", MessageType.Ok, 5);
                    }
                    else
                    {
                        MessageHelper.Show("充值成功", MessageType.Ok, 5);
                    }
                    this.DialogResult = true;
                }
            }
            catch (Exception ex1)
            {
                // The error is logged through ExceptionsServices and the dialog stays open so the
                // user can retry.
                ExceptionsServices.AddExceptions(ex1, "车辆充值失败");
                MessageHelper.Show("车辆充值失败", MessageType.Error, 5);
                return;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void TxtChargeMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before txtNewMoney is created.
            if (txtNewMoney == null) return;
            // Computed from the displayed balance text; for example, 100 plus 25.5 shows 125.5.
            txtNewMoney.Text = (txtBalance.Text.ToDecimal() + txtChargeMoney.Text.ToDecimal()).ToString();
        }
    }
}
