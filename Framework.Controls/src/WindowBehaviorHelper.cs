/*
 * Caps a window's maximum size at the primary monitor's work area, so maximizing stops short of
 * the taskbar.
 */
using System.Windows;

namespace Framework.Controls
{
    /// <summary>
    /// 无边框窗口(WindowStyle None)最大化时会盖住任务栏；RepairBehavior 把窗口的最大尺寸限制在工作区内。
    /// </summary>
    public class WindowBehaviorHelper
    {
        private readonly Window window;

        public WindowBehaviorHelper(Window window)
        {
            this.window = window;
        }

        /// <summary>
        /// 修正最大化的大小
        /// </summary>
        public void RepairBehavior()
        {
            // The work area is read once per call, so a later change to it needs another call.
            window.MaxWidth = SystemParameters.WorkArea.Width;
            window.MaxHeight = SystemParameters.WorkArea.Height;
        }
    }
}
