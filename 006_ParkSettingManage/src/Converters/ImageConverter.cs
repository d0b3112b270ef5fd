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
            var path = (string)value;
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            return GetContrastsImage(path);
        }


        private BitmapSource GetContrastsImage(string path)
        {
            try
            {

                if (path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }

                string filepath = Path.Combine(ShareData.Parkinfo.ImagePath, path.Replace("\\", "\\"));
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
