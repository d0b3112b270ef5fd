// Stand-in for LedDigital's DigitalPanelControl (not served by NuGet): a dark panel that shows
// its Value in green digits, the one member the settings program sets.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LedDigital
{
    /// <summary>
    /// LED 数字面板：以数码管风格显示 Value 文本
    /// </summary>
    public class DigitalPanelControl : Border
    {
        private readonly TextBlock _Text = new TextBlock
        {
            Foreground = Brushes.LimeGreen,
            FontFamily = new FontFamily("Consolas, Courier New, Monospace"),
            FontSize = 28,
            FontWeight = FontWeights.Bold,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Text = "0"
        };

        public DigitalPanelControl()
        {
            Background = Brushes.Black;
            Margin = new Thickness(2);
            Padding = new Thickness(4);
            Child = _Text;
        }

        /// <summary>
        /// 显示的文本
        /// </summary>
        public string Value
        {
            get { return _Text.Text; }
            set { _Text.Text = value; }
        }
    }
}
