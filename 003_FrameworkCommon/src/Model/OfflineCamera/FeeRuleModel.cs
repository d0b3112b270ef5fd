namespace Framework.Common.Model.OfflineCamera
{
    /// <summary>
    /// 下发给脱机设备的收费规则（OfflineControlBase.SetFeeRule 的参数；调用方未用到任何成员）
    /// </summary>
    public class FeeRuleModel
    {
    }
}
