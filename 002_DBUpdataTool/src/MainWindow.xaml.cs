/*
 * Edit window for the upgrade scripts. On load it reloads the owner's data and binds the owner's
 * own collection, so edits change that same list. Save writes the list to the owner's XML file.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DBUpdataTool
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：编辑 UpdataDBSql.xml 中的升级脚本
    /// </summary>
    public partial class MainWindow : Window
    {
        private ObservableCollection<SqlContent> _SqlContentes;

        public MainWindow()
        {
            InitializeComponent();
            // 脚本由打开本窗口的升级窗口读取，编辑的就是它执行的那份
            Loaded += (sender, e) =>
            {
                // Owner must be set to a MainPageWin, otherwise this line or the next throws.
                MainPageWin owner = (MainPageWin)Owner;
                owner.LoadData();
                _SqlContentes = owner._SqlContentes;
                dgContent.ItemsSource = _SqlContentes;
            };
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Pending edits in both grids are committed first so unfinished rows reach the file.
            dgContent.CommitEdit(DataGridEditingUnit.Row, true);
            dgItem.CommitEdit(DataGridEditingUnit.Row, true);
            try
            {
                SqlContent.Save(MainPageWin.xmlName, _SqlContentes);
                MessageBox.Show("保存成功.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存失败：" + ex.Message);
            }
        }
    }
}
