// Stand-in for the LiveCharts.Wpf series the settings program uses (LiveCharts 0.9, not served
// for WPF): PieSeries and LineSeries hold a title and values for the charts to draw.
namespace LiveCharts.Wpf
{
    /// <summary>
    /// 序列的基类
    /// </summary>
    public abstract class Series : ISeries
    {
        /// <summary>
        /// 序列名称，显示在图例中
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 序列的值
        /// </summary>
        public IChartValues Values { get; set; }
    }

    /// <summary>
    /// 饼图的一块，大小为其值之和
    /// </summary>
    public class PieSeries : Series
    {
        /// <summary>
        /// 是否在扇区上显示数值
        /// </summary>
        public bool DataLabels { get; set; }
    }

    /// <summary>
    /// 折线图的一条线
    /// </summary>
    public class LineSeries : Series
    {
    }
}
