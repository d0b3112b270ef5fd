/*
 * Builds a message popup body that shows either a text message with a type icon or a
 * caller-supplied element, and closes the Popup that hosts it. The caller picks one Init overload
 * after construction; both share startTime, Showtime and one lazily created DispatcherTimer. When
 * showtime is positive the timer ticks each second, and timer_Tick compares the elapsed time with
 * Showtime. Closing happens there or in Grid_MouseDown, and both work only when the control is the
 * direct child of a Popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Framework.Utils.Enums;

namespace Framework.Utils
{
    public partial class PopupMessageBox : UserControl
    {
        /// <summary>
        /// Time of the latest Init call; timer_Tick measures the display period from here, and each
        /// Init resets it.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Created on the first Init call with a positive showtime and reused by later calls, so
        /// one instance carries the single Tick handler.
        /// </summary>
        DispatcherTimer timer = null;
        /// <summary>
        /// 显示时间,秒
        /// </summary>
        private int Showtime = 0;

        /// <summary>
        /// Only loads the XAML-defined parts; content, icon and timing come from one of the Init
        /// overloads.
        /// </summary>
        public PopupMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="messageType"></param>
        public void Init(string msg, int showtime, MessageType messageType)
        {
            // Text mode caps the width at 480 and shows icon and text while hiding the element
            // panel; the element overload reverses these visibilities.
            rootBorder.Background = this.Resources["linearGradientBrush"] as LinearGradientBrush;
            rootBorder.MaxWidth = 480;
            img.Visibility = System.Windows.Visibility.Visible;
            txtContent.Visibility = System.Windows.Visibility.Visible;
            gridPanel.Visibility = System.Windows.Visibility.Collapsed;
            Showtime = showtime;
            startTime = System.DateTime.Now;
            // A showtime of zero or less starts no timer, so the popup stays open until
            // Grid_MouseDown or the Popup's owner closes it.
            if (showtime > 0)
            {
                if (timer == null)
                {
                    timer = new System.Windows.Threading.DispatcherTimer();
                    // On a freshly created timer the removal does nothing; together the two lines
                    // leave exactly one handler attached.
                    timer.Tick -= new System.EventHandler(timer_Tick);
                    timer.Tick += new System.EventHandler(timer_Tick);
                    timer.Interval = new System.TimeSpan(0, 0, 1);
                }
                // startTime was reset above, so calling Init again while the popup is shown
                // restarts the full countdown.
                timer.Start();
            }

            #region 图片分配
            // UserControl collapses the icon and leaves any earlier Source in place; other known
            // types load a packed image from this assembly.
            switch (messageType)
            {
                case MessageType.Exception:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Exception.png", System.UriKind.Relative));
                    break;
                case MessageType.Fail:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Fail.png", System.UriKind.Relative));
                    break;
                case MessageType.Ok:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Ok.png", System.UriKind.Relative));
                    break;
                case MessageType.Stop:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Stop.png", System.UriKind.Relative));
                    break;
                case MessageType.Warn:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Warning.png", System.UriKind.Relative));
                    break;
                case MessageType.Error:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Error.png", System.UriKind.Relative));
                    break;
                case MessageType.UserControl:
                    img.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Ok.png", System.UriKind.Relative));
                    break;
            }
            #endregion
            txtContent.Text = msg;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="messageType"></param>
        public void Init(FrameworkElement frameworkElement,int showtime, MessageType messageType)
        {
            rootBorder.Background = this.Resources["linearGradientBrush"] as LinearGradientBrush;
            frameworkElement.VerticalAlignment = VerticalAlignment.Center;
            // The panel may grow to the main window's current size, which needs
            // Application.Current.MainWindow to be set; before its first layout ActualWidth is 0.
            // A null frameworkElement already fails two lines up.
            rootBorder.MaxWidth = Application.Current.MainWindow.ActualWidth;
            rootBorder.MaxHeight = Application.Current.MainWindow.ActualHeight;
            img.Visibility = System.Windows.Visibility.Visible;
            txtContent.Visibility = System.Windows.Visibility.Collapsed;
            gridPanel.Visibility = System.Windows.Visibility.Visible;
            Showtime = showtime;
            startTime = System.DateTime.Now;
            if (showtime > 0)
            {
                if (timer == null)
                {
                    timer = new System.Windows.Threading.DispatcherTimer();
                    timer.Tick -= new System.EventHandler(timer_Tick);
                    timer.Tick += new System.EventHandler(timer_Tick);
                    timer.Interval = new System.TimeSpan(0, 0, 1);
                }
                // Hovering disables the timer but leaves startTime alone, so elapsed time keeps
                // counting: with showtime 5 and the mouse inside from second 2 to 10, the first
                // tick a second after it leaves finds about 11 s and closes at once. Each call
                // adds another pair of handlers to the element.
                frameworkElement.MouseEnter += new MouseEventHandler((obj, args) => {
                    timer.IsEnabled = false;
                });
                frameworkElement.MouseLeave += new MouseEventHandler((obj, args) => {
                    timer.IsEnabled = true;
                });
                timer.Start();
            }


            #region 图片分配
            // Same icon mapping as the text overload; img was made visible above, so only
            // UserControl hides it.
            switch (messageType)
            {
                case MessageType.Exception:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Exception.png", System.UriKind.Relative));
                    break;
                case MessageType.Fail:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Fail.png", System.UriKind.Relative));
                    break;
                case MessageType.Ok:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Ok.png", System.UriKind.Relative));
                    break;
                case MessageType.Stop:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Stop.png", System.UriKind.Relative));
                    break;
                case MessageType.Warn:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Warning.png", System.UriKind.Relative));
                    break;
                case MessageType.Error:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Error.png", System.UriKind.Relative));
                    break;
                case MessageType.UserControl:
                    img.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Framework.Utils;component/Images/MessageIcon/Ok.png", System.UriKind.Relative));
                    break;
            }
            #endregion
            // Clearing first leaves the panel holding only the newest element; WPF throws if the
            // element is still a child of another panel.
            gridPanel.Children.Clear();
            gridPanel.Children.Add(frameworkElement);
        }



        #region Private Method
        /// <summary>
        /// 当隐藏窗口关闭时间大于开启窗口显示时间
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void timer_Tick(object obj, EventArgs e)
        {
            // Checked once per second, so the close lands on the first tick at or after Showtime
            // seconds: with Showtime 3 that is the third tick, or the fourth if the third arrives
            // just under 3 s.
            if ((System.DateTime.Now - startTime).TotalSeconds >= Showtime)
            {
                // Only a direct Popup parent gets closed; otherwise the timer still stops and the
                // content stays visible.
                if (this.Parent is System.Windows.Controls.Primitives.Popup)
                {
                    (this.Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
                }
                timer.Stop();
            }
        }

        /// <summary>
        /// Closes the hosting Popup at once, whatever time is left; the timer keeps running until
        /// its own elapsed check stops it.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Parent is System.Windows.Controls.Primitives.Popup)
            {
                (this.Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            }
        }
        #endregion
    }
}
