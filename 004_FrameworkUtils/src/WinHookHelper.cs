/*
 * Declares StdCall entry points in a native library under SDK that turn key combinations on or off
 * by a bool flag, with one wrapper for the Ctrl+Alt+Del entry point.
 */
using System.Runtime.InteropServices;

namespace Framework.Utils
{
    public class WinHookHelper
    {
        public const string DllPath = @"SDK\\WinLockDll.dll";

        [DllImport(DllPath, EntryPoint = "CtrlAltDel_Enable_Disable", CallingConvention = CallingConvention.StdCall)]

        public static extern int CtrlAltDel_Enable_Disable(bool bEnableDisable);

        [DllImport(DllPath, EntryPoint = "AltTab1_Enable_Disable", CallingConvention = CallingConvention.StdCall)]

        public static extern int AltTab1_Enable_Disable(bool bEnableDisable);

        [DllImport(DllPath, EntryPoint = "AltTab2_Enable_Disable", CallingConvention = CallingConvention.StdCall)]

        public static extern int AltTab2_Enable_Disable(System.IntPtr handle, bool bEnableDisable);

        /// <summary>
        /// The int returned by the native call is discarded, so callers get no status back.
        /// </summary>
        public static void SetCtrlAltDel_Enable(bool enable)

        {
            CtrlAltDel_Enable_Disable(enable);
        }
    }
}
