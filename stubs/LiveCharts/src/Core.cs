// Stand-in for the LiveCharts 0.9 core types the settings program uses (the WPF flavour is not
// served by NuGet): SeriesCollection, ChartValues, the series contract and LegendLocation.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LiveCharts
{
    /// <summary>
    /// 序列的值集合
    /// </summary>
    public interface IChartValues : IList, INotifyCollectionChanged
    {
    }

    /// <summary>
    /// 一组图表值；元素为数值或 ObservableValue
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }

    /// <summary>
    /// 一个数据序列
    /// </summary>
    public interface ISeries
    {
        string Title { get; set; }

        IChartValues Values { get; set; }
    }

    /// <summary>
    /// 图表的序列集合
    /// </summary>
    public class SeriesCollection : ObservableCollection<ISeries>
    {
    }

    /// <summary>
    /// 图例位置
    /// </summary>
    public enum LegendLocation
    {
        None,
        Bottom
    }
}
