// Stand-in for Transitionals' wipe transitions (not served by NuGet): each wipes the new
// content in along its direction by moving an opacity mask edge across the element.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Transitionals.Transitions
{
    /// <summary>
    /// 切换效果的基类：遮罩边缘从 StartPoint 向 EndPoint 划过，显出新内容
    /// </summary>
    public abstract class Transition
    {
        private readonly Point _StartPoint;
        private readonly Point _EndPoint;

        protected Transition(Point startPoint, Point endPoint)
        {
            _StartPoint = startPoint;
            _EndPoint = endPoint;
        }

        /// <summary>
        /// Plays the wipe on the element; the mask is removed when it ends.
        /// </summary>
        internal void Begin(UIElement element)
        {
            GradientStop shown = new GradientStop(Colors.Black, 0);
            GradientStop hidden = new GradientStop(Colors.Transparent, 0);
            element.OpacityMask = new LinearGradientBrush(new GradientStopCollection { shown, hidden }, _StartPoint, _EndPoint);
            DoubleAnimation wipe = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(400)));
            wipe.Completed += (s, e) => element.OpacityMask = null;
            shown.BeginAnimation(GradientStop.OffsetProperty, wipe);
            hidden.BeginAnimation(GradientStop.OffsetProperty, wipe);
        }
    }

    /// <summary>
    /// 从左向右划入
    /// </summary>
    public class HorizontalWipeTransition : Transition
    {
        public HorizontalWipeTransition()
            : base(new Point(0, 0.5), new Point(1, 0.5))
        {
        }
    }

    /// <summary>
    /// 从左上向右下划入
    /// </summary>
    public class DiagonalWipeTransition : Transition
    {
        public DiagonalWipeTransition()
            : base(new Point(0, 0), new Point(1, 1))
        {
        }
    }
}
