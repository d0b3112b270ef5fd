using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Framework.Controls
{
    /// <summary>
    /// 加载等待遮罩：半透明底色上显示转动的进度条和提示文字，显示时挡住下面的操作。
    /// </summary>
    public class LoadingWait : UserControl
    {
        private readonly TextBlock txtLoading = new TextBlock { Text = "加载中...", Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 8, 0, 0) };

        public LoadingWait()
        {
            StackPanel panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 160, Height = 12 });
            panel.Children.Add(txtLoading);
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            Content = panel;
        }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string LoadingText
        {
            get { return txtLoading.Text; }
            set { txtLoading.Text = value; }
        }
    }
}
