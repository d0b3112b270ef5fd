/*
 * Main window that applies the SQL upgrade scripts listed in UpdataDBSql.xml, in the application
 * folder, to the MySQL database named by the stored connection string. Clicking update, or loading
 * the window in auto-run mode, reloads the XML into _SqlContentes on the UI thread. Every
 * statement then runs on a background thread, with a new helper for each statement. Progress and
 * the final result text go back through the Dispatcher, and IsRunUpdateDB blocks the update and
 * edit buttons during a run. In auto-run mode the interactive controls are hidden and the process
 * exits after the results are posted.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using MySql.Data.MySqlClient;
using System.Threading;

namespace DBUpdataTool
{
    /// <summary>
    /// MainPageWin.xaml 的交互逻辑
    /// </summary>
    public partial class MainPageWin : Window
    {
        /// <summary>
        /// The constructor rewrites this static field to an absolute path. Path.Combine returns a
        /// rooted second argument unchanged, so constructing the window again keeps the same path.
        /// </summary>
        public static string xmlName = "UpdataDBSql.xml";
        /// <summary>
        /// LoadData fills this list and the worker thread in DoExecuteSql reads it. Each SqlContent
        /// is one script holding its SqlItem statements in file order.
        /// </summary>
        internal ObservableCollection<SqlContent> _SqlContentes = new ObservableCollection<SqlContent>();
        /// <summary>
        /// 项集合
        /// </summary>
        private ObservableCollection<SqlItem> _CurrSqlItems = new ObservableCollection<SqlItem>();
        /// <summary>
        /// Holds the most recently loaded XML document; LoadData replaces it on every load.
        /// </summary>
        private XDocument _XDocument = null;

        /// <summary>
        /// 是否正在执行数据库脚本
        /// </summary>
        private bool IsRunUpdateDB = false;

        public MainPageWin()
        {
            InitializeComponent();
            try
            {
                xmlName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, xmlName);
                if (App.IsAutoRun)
                {
                    btnUpdate.Visibility = System.Windows.Visibility.Collapsed;
                    btnEdit.Visibility = System.Windows.Visibility.Collapsed;
                    txtErrorMsg.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception err)
            {
                App.Loger.Error("启动程序异常", err);            
            }

            this.Loaded += new RoutedEventHandler(MainPageWin_Loaded);
        }

        void MainPageWin_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.IsAutoRun)
            {
                // Auto-run starts the update as soon as the window has loaded, passing null sender
                // and args, which btnUpdate_Click does not read.
                btnUpdate_Click(null, null);
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (IsRunUpdateDB)
            {
                MessageBox.Show("脚本正在执行.");
                return;
            }

            EnterPasswordWin win = new EnterPasswordWin();
            win.Owner = this;
            // The edit window opens only when the password dialog returns true.
            if (!win.ShowDialog().Value)
                return;

            MainWindow main = new MainWindow();
            main.Owner = this;
            main.ShowDialog();

        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (IsRunUpdateDB)
            {
                MessageBox.Show("脚本正在执行.");
                return;
            }

            txtErrorMsg.Text = "";
            // LoadData runs synchronously, so the list is complete before the worker thread starts
            // reading it. IsRunUpdateDB is set before the thread starts, so a second click is
            // rejected.
            LoadData();
            IsRunUpdateDB = true;
            Thread thread = new Thread(new ThreadStart(DoExecuteSql));
            thread.Start();
        }

        void DoExecuteSql()
        {
            int num = 0;
            // Progress counts scripts, not statements. With 4 scripts, every statement of the
            // second script reports 2/4 = 0.5, which the bar shows as 50.
            int totalSqlNum = _SqlContentes.Count;

            StringBuilder strerrores = new StringBuilder();

            foreach (var sql in _SqlContentes)
            {
                num++;
                foreach (var item in sql.SqlItems)
                {
                    string errorMsg = "";
                    SetProcess(num / (totalSqlNum * 1.0), "正在执行脚本:" + item.Content);
                    // A failed statement only records its message. Execution continues with the
                    // next statement and script, and earlier statements are not undone.
                    ExecuteNonQuery(item.Content,out errorMsg);

                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        strerrores.AppendFormat("脚本:{0}作者:{1};版本:{2};{3}\r\n\r\n",sql.Name,sql.UserName,sql.Version,errorMsg);
                    }
                    else 
                    {
                        strerrores.AppendFormat("脚本:{0}作者:{1};版本:{2};执行成功.\r\n",sql.Name,sql.UserName,sql.Version);
                    }
                }
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                txtProgress.Text = "";
                progressBar.Value = 0;

                // strerrores gets a line for every statement run, whether it succeeded or failed,
                // so the result box stays hidden only when the file held no statements.
                if (!string.IsNullOrEmpty(strerrores.ToString()))
                {
                    txtErrorMsg.Text = "执行结果:\r\n"+strerrores.ToString();
                    txtErrorMsg.Visibility = System.Windows.Visibility.Visible;

                }
                else
                {
                    txtErrorMsg.Text = "";
                    txtErrorMsg.Visibility = System.Windows.Visibility.Collapsed;
                }

                if (App.IsAutoRun)
                {
                    try
                    {
                        // Exit runs inside the queued UI callback, after the result text has been
                        // assigned.
                        Environment.Exit(0);
                    }
                    catch { }
                }
            }));

            // Cleared on the worker thread right after the final UI update is queued, possibly
            // before that update has run.
            IsRunUpdateDB = false;
        }

        /// <param name="process">当前进度</param>
        /// <param name="message">提示信息</param>
        void SetProcess(double process, string message)
        {
            this.Dispatcher.BeginInvoke(new Action(()=>{
                txtProgress.Text = message;
                // process is a fraction from 0 to 1 and is multiplied by 100 for the bar.
                progressBar.Value = process*100;
            }));
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        internal void LoadData()
        {
            _SqlContentes.Clear();
            try
            {
                // A missing file is created with an empty configuration root, so a first run finds
                // no scripts instead of failing.
                if (!File.Exists(xmlName))
                {
                    _XDocument = new XDocument();
                    _XDocument.Add(new XElement("configuration"));
                    _XDocument.Save(xmlName);
                }

                _XDocument = XDocument.Load(xmlName);
                XElement root = null;
                if (_XDocument == null || _XDocument.Root == null)
                {
                    _XDocument = new XDocument();
                    _XDocument.Add(new XElement("configuration"));
                    return;
                }
                else
                {
                    root = _XDocument.Root;
                }

                // Expected shape: configuration/SqlContent elements with Name, Remark, Date,
                // UserName and Version attributes, each holding SqlItem children with Index and
                // Content. A missing attribute throws, the catch shows a message, and scripts read
                // before it stay in the list.
                foreach (XElement contentElement in root.Elements("SqlContent"))
                {
                    SqlContent content = new SqlContent();
                    content.Name = contentElement.Attribute("Name").Value;
                    content.Remark = contentElement.Attribute("Remark").Value;
                    content.Date = contentElement.Attribute("Date").Value;
                    content.UserName = contentElement.Attribute("UserName").Value;

                    int version = 0;
                    // Non-numeric Version text leaves 0 instead of throwing; Index below is
                    // handled the same way.
                    int.TryParse(contentElement.Attribute("Version").Value, out version);
                    content.Version = version;

                    foreach (XElement itemElement in contentElement.Elements("SqlItem"))
                    {
                        SqlItem item = new SqlItem();
                        int index = 0;
                        int.TryParse(itemElement.Attribute("Index").Value, out index);

                        item.Index = index;
                        item.Content = itemElement.Attribute("Content").Value;

                        // Items keep file order. Index is stored but nothing here reorders items
                        // by it.
                        content.SqlItems.Add(item);
                    }
                    _SqlContentes.Add(content);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载数据错误：" + ex.StackTrace);
            }
        }

        /// <param name="sqlContent">脚本语句</param>
        /// <param name="errorMsg">错误描述</param>
        /// <returns></returns>
        public static bool ExecuteNonQuery(string sqlContent, out string errorMsg)
        {
            errorMsg = "";
            bool isSuccess = false;
            try
            {
                // Each call builds a fresh helper from the connection string in isolated storage.
                // The helper's Open swallows connection errors, so a bad connection string shows
                // up as the command exception below and reaches errorMsg.
                using (SqlDataHelper sqldata = new SqlDataHelper(IsolatedStorageHelper.ConnectionString))
                {
                    try
                    {
                        MySqlCommand mycommand = sqldata.GetSqlCommand(sqlContent);                        
                        mycommand.ExecuteNonQuery();
                        isSuccess = true;
                    }
                    catch (Exception err)
                    {
                        errorMsg = err.Message;      
                    }
                    
                    sqldata.Close();
                }
            }
            catch (Exception err)
            {
                // Failures outside the command itself, such as creating or disposing the helper,
                // are only logged; errorMsg stays empty and the method returns false.
                App.Loger.Error(err);
            }

            return isSuccess;
        }

        /// <summary>
        /// 修改数据库密码配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDBSetting_Click(object sender, RoutedEventArgs e)
        {
            DataBaseSettingWin win = new DataBaseSettingWin();
            win.Owner = this;
            win.ShowDialog();
        }
    }
}
