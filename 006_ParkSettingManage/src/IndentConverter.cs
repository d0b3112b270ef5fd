/*
 * Computes a left margin for a TreeViewItem from how deeply it is nested, for use as a WPF binding
 * converter. ConvertBack is not supported, so it works one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace ParkSettingManage
{
    public  class IndentConverter : IValueConverter
    {
        /// <summary>

        /// 对TreeView2级菜单子项的Margin属性重定义

        /// </summary>

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each TreeViewItem ancestor between the item and its TreeView adds this much. The
            // item itself is not counted, so a top-level item gets 0 and one nested under two
            // items gets 20.
            double _indent = 10;

            double _left = 0.0;

            DependencyObject _item = value as TreeViewItem;

            while (_item.GetType() != typeof(TreeView))
            {

                _item = VisualTreeHelper.GetParent(_item);

                if (_item.GetType() == typeof(TreeViewItem))

                    _left += _indent;

            }

            return new Thickness(_left, 0, 0, 0);

        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotSupportedException();

        }

    }
}
