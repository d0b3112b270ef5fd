using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Framework.Controls
{
    /// <summary>
    /// 日期时间选择：文本框里按 yyyy-MM-dd HH:mm:ss 输入(回车或离开时生效)，右侧按钮弹出日历选日期，
    /// 时间部分保持不变。初始值为当前时间；Value 每次改变都引发 SelectValueChanged。
    /// </summary>
    public class Dameer : UserControl
    {
        private const string Format = "yyyy-MM-dd HH:mm:ss";

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(Dameer),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private readonly TextBox txtValue = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private readonly ToggleButton btnCalendar = new ToggleButton { Content = "▼", Width = 20 };
        private readonly Calendar calendar = new Calendar();
        private readonly Popup popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        /// <summary>
        /// 选择的值改变
        /// </summary>
        public event RoutedEventHandler SelectValueChanged;

        public Dameer()
        {
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(btnCalendar, Dock.Right);
            panel.Children.Add(btnCalendar);
            panel.Children.Add(txtValue);
            popup.Child = calendar;
            popup.PlacementTarget = this;
            Content = panel;

            btnCalendar.Checked += (sender, e) =>
            {
                calendar.SelectedDate = Value.HasValue ? Value.Value.Date : (DateTime?)null;
                calendar.DisplayDate = Value.HasValue ? Value.Value : DateTime.Now;
                popup.IsOpen = true;
            };
            popup.Closed += (sender, e) => btnCalendar.IsChecked = false;
            calendar.SelectedDatesChanged += (sender, e) =>
            {
                if (popup.IsOpen && calendar.SelectedDate.HasValue)
                {
                    Value = calendar.SelectedDate.Value.Date + (Value.HasValue ? Value.Value.TimeOfDay : TimeSpan.Zero);
                    popup.IsOpen = false;
                }
            };
            txtValue.LostFocus += (sender, e) => ApplyText();
            txtValue.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ApplyText();
                }
            };

            Value = DateTime.Now;
        }

        /// <summary>
        /// 选择的日期时间
        /// </summary>
        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Dameer dameer = (Dameer)d;
            dameer.ShowValue();
            if (dameer.SelectValueChanged != null)
            {
                dameer.SelectValueChanged(dameer, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// 文本可解析为日期时间则取为 Value，否则恢复显示当前的 Value
        /// </summary>
        private void ApplyText()
        {
            DateTime value;
            if (DateTime.TryParse(txtValue.Text, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out value))
            {
                Value = value;
            }
            ShowValue();
        }

        private void ShowValue()
        {
            txtValue.Text = Value.HasValue ? Value.Value.ToString(Format) : "";
        }
    }
}
