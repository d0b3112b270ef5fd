using System.Windows.Controls;

namespace ParkSettingManageSetup
{
    /// <summary>
    /// 安装进度动画图片(MainWindow 中的 gifImage, 仅设置其大小与可见性).
    /// The repo holds no GIF for it, so it shows as a blank image.
    /// </summary>
    public class GifImage : Image
    {
    }
}
