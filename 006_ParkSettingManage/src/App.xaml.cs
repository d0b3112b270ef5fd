/*
 * Starts the program by registering the code-page encodings and applying the saved skin. It then
 * creates the main window, publishes it as both ShareData.MainWindow and Application.MainWindow,
 * and shows it.
 */
using Framework.Utils;
using ParkSetting.Common;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace ParkSettingManage
{
    /// <summary>
    /// App.xaml 的交互逻辑：程序入口，打开主窗口
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // 建库脚本 SmartSystem.sql 按 gb2312 读取，.NET 需先注册代码页编码
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // 上次保存的皮肤(透明度不保存)
            SetBaseStyle(IsolatedStorageHelper.BaseSystemStyle, 1);

            ParkSettingManage.MainWindow mainWindow = new ParkSettingManage.MainWindow();
            ShareData.MainWindow = mainWindow;
            // MessageHelper centres its popups on Application.Current.MainWindow, so this must be
            // set before any message is shown.
            this.MainWindow = mainWindow;
            mainWindow.Show();
        }

        /// <summary>
        /// 设置皮肤
        /// </summary>
        /// <param name="color">底色和文字颜色，如 "#FF383D44@0"：@ 后 0 为白色文字，1 为黑色文字</param>
        /// <param name="opacity">底色的不透明度，0 到 1</param>
        public static void SetBaseStyle(string color, double opacity)
        {
            string[] parts = color.Split('@');
            // For "#FF383D44@0", parts is ["#FF383D44", "0"], giving that colour with white text.
            // A suffix of "1" gives black text, and a string with no '@' at all gives white.
            SolidColorBrush baseBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(parts[0]));
            baseBrush.Opacity = opacity;
            // Replacing the resource by key lets elements that look it up dynamically repaint with
            // the new brush.
            Current.Resources["BaseBrush"] = baseBrush;
            Current.Resources["BaseForeground"] = parts.Length > 1 && parts[1] == "1" ? Brushes.Black : Brushes.White;
        }
    }
}
