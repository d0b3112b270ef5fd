/*
 * A progress bar that starts in indeterminate mode, so it animates without showing progress.
 */
using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 忙碌指示：一直转动的进度条。
    /// </summary>
    public class SprocketControl : ProgressBar
    {
        public SprocketControl()
        {
            IsIndeterminate = true;
        }
    }
}
