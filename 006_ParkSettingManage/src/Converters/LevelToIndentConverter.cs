/*
 * Turns a nesting level into a left margin for indenting tree or list items.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ParkSettingManage.Converters
{
    /// <summary>
    /// 根据级别进行缩进转换类
    /// </summary>
    public class LevelToIndentConverter : IValueConverter
    {
        /// <summary>
        /// 缩进转换使用
        /// </summary>
        private const double c_IndentSize = 19.0;
        /// <summary>
        /// 实现IValueConverter接口的Convert接口
        /// </summary>
        public object Convert(object o, Type type, object parameter,System.Globalization.CultureInfo culture)
        {
            // Unboxes the value as int, so it must be a boxed int. For example, level 2 gives a
            // left margin of 38.
            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        /// <summary>
        /// 实现IValueConverter接口的ConvertBack接口
        /// </summary>
        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only.
            throw new NotSupportedException();
        }

    }
}
