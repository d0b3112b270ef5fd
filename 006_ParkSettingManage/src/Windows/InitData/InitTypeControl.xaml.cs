/*
 * Shows three buttons that each store a code in InitType and report it through OnChooseInitType: 0
 * for local creation, 1 for platform download and 2 for backup restore. InitType holds the last
 * choice and is 0 before any click.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows.InitData
{
    /// <summary>
    /// InitTypeControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitTypeControl : UserControl
    {
        public event OnInitTypeEventHandler OnChooseInitType;
        public delegate void OnInitTypeEventHandler(int type);

        public int InitType = 0;
        public InitTypeControl()
        {
            InitializeComponent();
        }


        private void btnLocalCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 0;
            // The event is raised only when something has subscribed; otherwise the click just
            // updates InitType.
            if (OnChooseInitType != null)
            {
                OnChooseInitType(InitType);
            }
        }

        private void btnPlatmCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 1;
            if (OnChooseInitType != null)
            {
                OnChooseInitType(InitType);
            }
        }

        private void btnBackUpCreate_Click(object sender, RoutedEventArgs e)
        {
            InitType = 2;
            if (OnChooseInitType != null)
            {
                OnChooseInitType(InitType);
            }
        }
    }
}
