// Stand-in for the LiveCharts.Wpf chart controls the settings program uses (LiveCharts 0.9, not
// served for WPF): PieChart draws one slice per series, CartesianChart one polyline per series,
// both with a plain legend, redrawn on Update and on resize.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts.Defaults;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// 图表的基类：持有序列，按图例位置画图例，再由子类画图形
    /// </summary>
    public abstract class Chart : Canvas
    {
        private static readonly Brush[] Palette =
        {
            Brushes.SteelBlue, Brushes.IndianRed, Brushes.Goldenrod, Brushes.SeaGreen,
            Brushes.MediumPurple, Brushes.Chocolate, Brushes.CadetBlue, Brushes.Gray
        };

        private SeriesCollection _Series;

        /// <summary>
        /// No animations, tooltips or hover effects are set up in this stub, unlike LiveCharts'
        /// charts, which animate and show tooltips by default.
        /// </summary>
        protected Chart()
        {
            ClipToBounds = true;
            SizeChanged += (s, e) => Update(false, false);
        }

        /// <summary>
        /// 图表的序列
        /// </summary>
        public SeriesCollection Series
        {
            get { return _Series; }
            set
            {
                _Series = value;
                Update(false, false);
            }
        }

        /// <summary>
        /// 图例位置
        /// </summary>
        public LegendLocation LegendLocation { get; set; }

        /// <summary>
        /// 按序列当前的值重画图表
        /// </summary>
        public void Update(bool restartView, bool force)
        {
            // restartView and force are ignored in this stub, which always rebuilds the whole
            // chart, whereas LiveCharts uses them to control how the update runs.
            Children.Clear();
            if (_Series == null || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            double legendHeight = 0;
            // Only a bottom legend is drawn in this stub, while LiveCharts can also place the
            // legend at the top, left or right.
            if (LegendLocation == LegendLocation.Bottom)
            {
                WrapPanel legend = new WrapPanel { Width = ActualWidth };
                for (int i = 0; i < _Series.Count; i++)
                {
                    legend.Children.Add(new Rectangle { Width = 10, Height = 10, Fill = BrushOf(i), Margin = new Thickness(6, 0, 3, 0) });
                    legend.Children.Add(new TextBlock { Text = _Series[i].Title, FontSize = 11 });
                }
                legend.Measure(new Size(ActualWidth, ActualHeight));
                legendHeight = legend.DesiredSize.Height + 4;
                SetTop(legend, ActualHeight - legendHeight + 4);
                Children.Add(legend);
            }
            Draw(new Rect(0, 0, ActualWidth, Math.Max(0, ActualHeight - legendHeight)));
        }

        /// <summary>
        /// Draws the series inside the area left above the legend.
        /// </summary>
        protected abstract void Draw(Rect area);

        protected static Brush BrushOf(int index)
        {
            return Palette[index % Palette.Length];
        }

        /// <summary>
        /// The values of a series as numbers; a series with no Values has none.
        /// </summary>
        protected static List<double> ValuesOf(ISeries series)
        {
            List<double> values = new List<double>();
            if (series.Values != null)
            {
                foreach (object value in series.Values)
                {
                    values.Add(value is ObservableValue o ? o.Value : Convert.ToDouble(value, CultureInfo.InvariantCulture));
                }
            }
            return values;
        }

        protected void AddText(string text, double x, double y)
        {
            TextBlock block = new TextBlock { Text = text, FontSize = 11 };
            SetLeft(block, x);
            SetTop(block, y);
            Children.Add(block);
        }
    }

    /// <summary>
    /// 饼图：每个序列为一个扇区
    /// </summary>
    public class PieChart : Chart
    {
        protected override void Draw(Rect area)
        {
            double[] sums = Series.Select(s => ValuesOf(s).Sum()).ToArray();
            double total = sums.Where(v => v > 0).Sum();
            double radius = Math.Min(area.Width, area.Height) / 2 - 4;
            Point center = new Point(area.Width / 2, area.Height / 2);
            if (total <= 0 || radius <= 0)
            {
                return;
            }
            double angle = -90;
            for (int i = 0; i < sums.Length; i++)
            {
                if (sums[i] <= 0)
                {
                    continue;
                }
                double sweep = sums[i] / total * 360;
                Shape slice;
                if (sweep >= 359.99)
                {
                    slice = new Ellipse { Width = radius * 2, Height = radius * 2 };
                    SetLeft(slice, center.X - radius);
                    SetTop(slice, center.Y - radius);
                }
                else
                {
                    PathFigure figure = new PathFigure { StartPoint = center, IsClosed = true };
                    figure.Segments.Add(new LineSegment(PointAt(center, radius, angle), true));
                    figure.Segments.Add(new ArcSegment(PointAt(center, radius, angle + sweep), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true));
                    slice = new Path { Data = new PathGeometry(new[] { figure }) };
                }
                slice.Fill = BrushOf(i);
                slice.Stroke = Brushes.White;
                Children.Add(slice);
                if (Series[i] is PieSeries pie && pie.DataLabels)
                {
                    Point at = PointAt(center, radius * 0.6, angle + sweep / 2);
                    AddText(sums[i].ToString("0.##"), at.X - 10, at.Y - 7);
                }
                angle += sweep;
            }
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            double rad = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(rad), center.Y + radius * Math.Sin(rad));
        }
    }

    /// <summary>
    /// 直角坐标图：每个序列为一条折线，横轴为值的序号
    /// </summary>
    public class CartesianChart : Chart
    {
        private const double AxisMargin = 30;

        protected override void Draw(Rect area)
        {
            List<List<double>> all = Series.Select(ValuesOf).ToList();
            // The value axis in this stub always spans from 0 up to the largest value or 1,
            // whichever is bigger, while LiveCharts' default axes fit the data's own range.
            double max = Math.Max(1, all.SelectMany(v => v).DefaultIfEmpty(0).Max());
            double width = area.Width - AxisMargin - 4;
            double height = area.Height - 8;
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Children.Add(new Line { X1 = AxisMargin, Y1 = 4, X2 = AxisMargin, Y2 = 4 + height, Stroke = Brushes.Gray });
            Children.Add(new Line { X1 = AxisMargin, Y1 = 4 + height, X2 = AxisMargin + width, Y2 = 4 + height, Stroke = Brushes.Gray });
            AddText(max.ToString("0.##"), 0, 0);
            AddText("0", 0, height - 8);
            for (int i = 0; i < all.Count; i++)
            {
                Polyline line = new Polyline { Stroke = BrushOf(i), StrokeThickness = 2 };
                double step = all[i].Count > 1 ? width / (all[i].Count - 1) : 0;
                for (int k = 0; k < all[i].Count; k++)
                {
                    line.Points.Add(new Point(AxisMargin + k * step, 4 + height - all[i][k] / max * height));
                }
                Children.Add(line);
            }
        }
    }
}
