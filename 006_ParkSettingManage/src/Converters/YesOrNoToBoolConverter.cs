/*
 * Maps a YesOrNo value to a bool for one-way bindings.
 */
using System;
using System.Windows.Data;
using Common.Entities;

namespace ParkSettingManage.Converters
{
    public class YesOrNoToBoolConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed YesOrNo; only Yes gives true.
            return (YesOrNo) value==YesOrNo.Yes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
