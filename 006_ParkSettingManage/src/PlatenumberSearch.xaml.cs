/*
 * Plate-number input that splits a plate into a province-prefix button and a text box for the
 * rest. A popup of buttons built from plateNumber lets the user pick the prefix. Typing or
 * assigning text whose first character is a listed prefix moves that character onto the button.
 * The chosen prefix is stored in isolated storage when Text is read, and it is restored as the
 * default when the control is created.
 */
using System.Windows;
using System.Windows.Input;
using Framework.Utils;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParkSettingManage
{
    /// <summary>
    /// PlatenumberSearch.xaml 的交互逻辑
    /// </summary>
    public partial class PlatenumberSearch : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 输入车牌
        /// </summary>
        public string Text
        {
            // Reading Text has a side effect: it saves the current prefix as the default that
            // InitData loads next time.
            get
            {
                IsolatedStorageHelper.WriteString("DefaultProvinces", "DefaultProvince", btnCheck.Content.ToString());
                return btnCheck.Content + txtContent.Text;
            }
            set 
            {
                // For example, "京A12345" sets the prefix to 京 and the box to "A12345". "A12345"
                // goes wholly into the box and leaves the prefix unchanged. An empty value changes
                // nothing.
                if (value.Length > 0)
                {
                    string str = value.Substring(0, 1);
                    if (System.Array.Find(plateNumber, p=>p==str)!= null)
                    {
                        btnCheck.Content = str;
                        txtContent.Text = value.Substring(1, value.Length - 1);
                    }
                    else
                    {
                        txtContent.Text = value;
                    }
                }
            }
        }
        private string[] plateNumber = new[] {
            "京","沪","津","渝","黑","吉","辽","蒙","冀","新","甘","青","陕","宁","豫","鲁","晋","皖","鄂","湘","苏",
            "川","黔","滇","桂","藏","浙","赣","粤","闽","贵","云","台","琼","港","澳","空","军","使","WJ",""
        };
        public PlatenumberSearch()
        {
            InitializeComponent();
            // Focus given to the control is passed on to the text box.
            this.GotFocus +=PlatenumberSearch_GotFocus;
            InitData();
        }

        void PlatenumberSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            txtContent.Focus();
        }
        private void InitData()
        {
            // Falls back to 京 when no default has been stored yet.
            btnCheck.Content =  IsolatedStorageHelper.ReadString("DefaultProvinces", "DefaultProvince", "京");
            wpplatenumber.Children.Clear();
            foreach (string item in plateNumber)
            {
                Button b = new Button();
                b.Content = item;
                b.Height = b.Width = 33;
                b.FontSize = 12;
                b.Margin = new Thickness(2);
                b.Click += new RoutedEventHandler(btn_Click);
                wpplatenumber.Children.Add(b);
            }
        }
        /// <summary>
        /// Sets the prefix from the clicked button and toggles the popup.
        /// </summary>
        void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btnCheck.Content = btn.Content;
            }
            popup.IsOpen = !popup.IsOpen;
        }
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = !popup.IsOpen;
        }
        #region 车牌简称选择
        //鼠标进入
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            bdContent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3385FF"));
        }
        private void bdContent_MouseLeave(object sender, MouseEventArgs e)
        {
            bdContent.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC1CBCB"));
        }
        #endregion
        #region 车牌输入事件处理函数
        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
          if (txtContent.Text.IsEmpty()) { }
          else{
              try{
                string str = txtContent.Text.Substring(0, 1);
                if (System.Array.Find(plateNumber, o=>o==str)!= null)
                {
                    btnCheck.Content = str;
                    // Assigning Text raises TextChanged again, so leading prefixes are moved one
                    // at a time. For example, pasting "京沪A1" first leaves "沪A1"; the re-entered
                    // handler then sets the prefix to 沪 and leaves "A1". Any exception here is
                    // swallowed.
                    txtContent.Text = txtContent.Text.Substring(1, txtContent.Text.Length - 1);
                }
               }
            catch{ }
            }
        }
        #endregion
    }
}
