/*
 * Loads an image file into a frozen BitmapSource, optionally downscaled while decoding. The
 * one-argument overload passes width 0, which keeps the original size.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// 图片加载
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 从文件加载图片，按原尺寸解码
        /// </summary>
        /// <param name="fileName">图片文件的完整路径</param>
        public static BitmapSource LoadBitmapByFileName(string fileName)
        {
            return LoadBitmapByFileName(fileName, 0);
        }

        /// <summary>
        /// 从文件加载图片。图片一次读入内存，文件不被占用，可随后删除或覆盖。
        /// </summary>
        /// <param name="fileName">图片文件的完整路径</param>
        /// <param name="decodePixelWidth">解码宽度(像素)，0 为原尺寸</param>
        public static BitmapSource LoadBitmapByFileName(string fileName, int decodePixelWidth)
        {
            BitmapImage bitmap = new BitmapImage();
            using (FileStream stream = File.OpenRead(fileName))
            {
                bitmap.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once, so the using block can
                // close the file right after; the default cache option would defer the reading.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                if (decodePixelWidth > 0)
                {
                    // Only the width is set, so WPF scales the height to keep the aspect ratio.
                    bitmap.DecodePixelWidth = decodePixelWidth;
                }
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            bitmap.Freeze();
            return bitmap;
        }
    }
}
