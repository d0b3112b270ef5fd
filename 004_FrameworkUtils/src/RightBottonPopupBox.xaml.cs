/*
 * Builds a titled popup body that shows either a text message with a type icon or a
 * caller-supplied element, and closes the Popup that hosts it. Both Init overloads share
 * startTime, Showtime and one lazily created DispatcherTimer that ticks each second when showtime
 * is positive. timer_Tick closes the Popup once the elapsed time reaches Showtime, and
 * btnClose_Click closes it by hand. Mouse presses on the grid do nothing, so the close button is
 * the only manual way out. Closing works only when the control is the direct child of a Popup.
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
    public partial class RightBottonPopupBox : UserControl
    {
        /// <summary>
        /// Set by each Init call; timer_Tick measures elapsed time from this moment.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Created on the first Init call with a positive showtime and reused by later calls,
        /// keeping one Tick handler.
        /// </summary>
        DispatcherTimer timer = null;
        /// <summary>
        /// 显示时间,秒
        /// </summary>
        private int Showtime = 0;

        /// <summary>
        /// Only loads the XAML-defined parts; title, content, icon and timing come from one of the
        /// Init overloads.
        /// </summary>
        public RightBottonPopupBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <param name="messageType"></param>
        public void Init(string title, string msg, int showtime, MessageType messageType)
        {
            // A null or empty title keeps whatever txtTitle already shows, either its initial text
            // or the title from an earlier Init call.
            if (!string.IsNullOrEmpty(title))
            {
                txtTitle.Text = title;
            }
            rootBorder.Background = this.Resources["linearGradientBrush"] as LinearGradientBrush;
            // Text mode caps the width at 480 and shows icon and text while hiding the element
            // panel; the element overload reverses these visibilities.
            rootBorder.MaxWidth = 480;
            img.Visibility = System.Windows.Visibility.Visible;
            txtContent.Visibility = System.Windows.Visibility.Visible;
            gridPanel.Visibility = System.Windows.Visibility.Collapsed;
            Showtime = showtime;
            startTime = System.DateTime.Now;
            // A showtime of zero or less starts no timer, so the box stays open until
            // btnClose_Click or the Popup's owner closes it.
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
                // startTime was reset above, so a repeated Init call while the box is shown
                // restarts the full countdown.
                timer.Start();
            }

            #region 图片分配
            // UserControl collapses the icon and keeps any earlier Source; the rest load a packed
            // image from this assembly.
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
        /// <param name="title"></param>
        /// <param name="frameworkElement"></param>
        /// <param name="messageType"></param>
        public void Init(string title, FrameworkElement frameworkElement,int showtime, MessageType messageType)
        {
            // Same title rule as the text overload: only a non-empty title replaces the current
            // one.
            if (!string.IsNullOrEmpty(title))
            {
                txtTitle.Text = title;
            }

            rootBorder.Background = this.Resources["linearGradientBrush"] as LinearGradientBrush;
            frameworkElement.VerticalAlignment = VerticalAlignment.Center;
            // The element panel may grow to the main window's current size, which needs
            // Application.Current.MainWindow to be set; before its first layout ActualWidth is 0.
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
                // Hovering only disables the timer; startTime is untouched, so with showtime 4 and
                // the mouse inside from second 1 to 6, the first tick a second after leaving sees
                // about 7 s and closes the box. Every call adds another pair of handlers to the
                // element.
                frameworkElement.MouseEnter += new MouseEventHandler((obj, args) =>
                {
                    timer.IsEnabled = false;
                });
                frameworkElement.MouseLeave += new MouseEventHandler((obj, args) =>
                {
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
            // Ticks come once per second, so with Showtime 3 the box closes on the third tick, or
            // the fourth if the third arrives just under 3 s.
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
        /// Empty, so a mouse press on the grid leaves this box open, unlike PopupMessageBox, whose
        /// handler of the same name closes it.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Closes the hosting Popup at once, whatever time is left; a running timer keeps ticking
        /// until its own elapsed check stops it.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (this.Parent is System.Windows.Controls.Primitives.Popup)
            {
                (this.Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            }
        }
    }
}
