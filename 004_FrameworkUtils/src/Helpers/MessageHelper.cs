using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Framework.Utils.Enums;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// 消息提示：自动关闭的提示框(PopupMessageBox)和需要用户确认的对话框。
    /// </summary>
    public static class MessageHelper
    {
        /// <summary>
        /// 提示框默认显示的秒数
        /// </summary>
        private const int DefaultShowTime = 5;

        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="msg">提示内容</param>
        public static void Show(string msg)
        {
            Show(msg, MessageType.Info, DefaultShowTime);
        }

        /// <summary>
        /// 显示指定类型的提示信息
        /// </summary>
        /// <param name="msg">提示内容</param>
        /// <param name="messageType">类型，决定图标</param>
        public static void Show(string msg, MessageType messageType)
        {
            Show(msg, messageType, DefaultShowTime);
        }

        /// <summary>
        /// 显示指定类型的提示信息，showtime 秒后或点击时关闭
        /// </summary>
        /// <param name="msg">提示内容</param>
        /// <param name="messageType">类型，决定图标</param>
        /// <param name="showtime">显示时间,秒</param>
        public static void Show(string msg, MessageType messageType, int showtime)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                PopupMessageBox box = new PopupMessageBox();
                Popup popup = new Popup
                {
                    Child = box,
                    AllowsTransparency = true,
                    StaysOpen = true,
                    PlacementTarget = Application.Current.MainWindow,
                    Placement = PlacementMode.Center,
                    PopupAnimation = PopupAnimation.Fade
                };
                box.Init(msg, showtime, messageType);
                popup.IsOpen = true;
            }));
        }

        /// <summary>
        /// 是/否 确认框
        /// </summary>
        /// <param name="owner">所属窗口，或窗口中的控件</param>
        /// <param name="msg">提示内容</param>
        /// <param name="caption">标题</param>
        public static MessageBoxResult MessageYesNo(DependencyObject owner, string msg, string caption = "系统提示")
        {
            return Ask(owner, msg, caption, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// 确定/取消 确认框
        /// </summary>
        /// <param name="owner">所属窗口，或窗口中的控件</param>
        /// <param name="msg">提示内容</param>
        /// <param name="caption">标题</param>
        public static MessageBoxResult MessageOKCancel(DependencyObject owner, string msg, string caption = "系统提示")
        {
            return Ask(owner, msg, caption, MessageBoxButton.OKCancel);
        }

        /// <summary>
        /// Shows a modal question box over the window that holds owner (none if owner is in no window).
        /// </summary>
        private static MessageBoxResult Ask(DependencyObject owner, string msg, string caption, MessageBoxButton button)
        {
            Window window = owner == null ? null : Window.GetWindow(owner);
            if (window == null)
            {
                return MessageBox.Show(msg, caption, button, MessageBoxImage.Question);
            }
            return MessageBox.Show(window, msg, caption, button, MessageBoxImage.Question);
        }
    }
}
