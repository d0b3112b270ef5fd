using Framework.Utils;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ParkSettingManage.Converters
{
    /// <summary>
    /// 转成Image显示对象
    /// </summary>
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is a record's image path relative to the park's image folder, and an empty
            // path yields an empty string.
            var path = (string)value;
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            return GetContrastsImage(path);
        }


        /// <summary>
        /// The file of a record's image path under the image folder. A leading "\" is dropped first,
        /// since Path.Combine would take the path as rooted and lose the folder.
        /// </summary>
        public static string ToImageFile(string root, string path)
        {
            return Path.Combine(root, path.StartsWith("\\") ? path.Substring(1) : path);
        }

        /// <summary>
        /// Returns null when the file is missing or loading throws, so the bound image shows
        /// nothing.
        /// </summary>
        private BitmapSource GetContrastsImage(string path)
        {
            try
            {
                string filepath = ToImageFile(ShareData.Parkinfo.ImagePath, path);
                if (File.Exists(filepath))
                {
                    return ImageHelper.LoadBitmapByFileName(filepath);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
