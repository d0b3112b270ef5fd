/*
 * After the popup opens, its own native window is taken out of the topmost band without moving,
 * resizing or activating it, so other programs' windows can cover it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Framework.Controls
{
    /// <summary>
    /// 不置顶的弹出框：WPF 的 Popup 总在所有窗口之上，这里在打开后把它的窗口改为非置顶，
    /// 切换到别的程序时不再挡住它们。
    /// </summary>
    public class PopupNonTopmost : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // When the child has no HwndSource, the popup keeps its topmost state.
            HwndSource source = PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null)
            {
                // The zero position and size are ignored because of SWP_NOMOVE and SWP_NOSIZE.
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
            }
        }
    }
}
