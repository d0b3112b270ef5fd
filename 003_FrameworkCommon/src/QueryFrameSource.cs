using System.Drawing;
using System.Drawing.Imaging;

namespace Framework.Common
{
    /// <summary>
    /// 采集取图片
    /// </summary>
    public delegate void FrameReadyEventHandler(object sender, Bitmap image, double position, double duration);
}
