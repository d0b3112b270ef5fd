/*
 * Holds a payment type name paired with a decimal amount.
 */
namespace ParkSettingManage.Controls
{
    public class PayAmountRank
    {
        public string PayTypeName { get; set; }

        public decimal Amount { get; set; }
    }
}
