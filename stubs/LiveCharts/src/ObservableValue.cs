// Stand-in for LiveCharts.Defaults.ObservableValue (LiveCharts 0.9, not served for WPF).
namespace LiveCharts.Defaults
{
    /// <summary>
    /// 图表中的单个数值
    /// </summary>
    public class ObservableValue
    {
        public ObservableValue(double value)
        {
            Value = value;
        }

        /// <summary>
        /// 数值
        /// </summary>
        public double Value { get; set; }
    }
}
