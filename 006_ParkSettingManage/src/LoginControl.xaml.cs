/*
 * Lets a user point the application at a MySQL server, optionally create a new database there, and
 * sign in. The constructor fills the connection boxes from the stored connection string and the
 * remembered login values, and copies that connection into SystemDefaultConfig. It then starts a
 * background thread that loads the user list. When no users exist, that thread either creates a
 * default administrator from the single parking lot record or opens the setup dialog. Login
 * compares an MD5 hash with the stored user, saves settings, runs the external update tool, then
 * loads main data on another thread and raises OnLoginCompeleted. Worker threads reach the
 * controls through Dispatcher.BeginInvoke, and the IP to Password fields carry database creation
 * input to the creation thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Common.Core.Helpers;
using Common.Entities;
using Framework.Utils.Helpers;
using MySql.Data.MySqlClient;
using System.Windows.Threading;
using System.Threading;
using Common.Services;
using Common.Core;
using Framework.Utils;
using Common.DataAccess.MySql;
using Framework.Utils.Enums;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using System.IO;
using System.Windows.Media.Animation;

namespace ParkSettingManage
{
    /// <summary>
    /// LoginControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Raised from a dispatcher callback after a successful login and main data load; sender
        /// and event args are both passed as null.
        /// </summary>
        public event EventHandler OnLoginCompeleted;

        /// <summary>
        /// Bound to the user autocomplete box, so every Clear and Add runs on the UI thread, inside
        /// a Dispatcher callback when started from a worker.
        /// </summary>
        private ObservableCollection<SysUser> _Users = new ObservableCollection<SysUser>();

        public LoginControl()
        {
            InitializeComponent();
            // Each empty part of the stored connection string falls back to a fixed default. The
            // port comes from OptionHelper.MySqlPort instead, where 0 counts as unset: a stored 0
            // shows as 3308.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(OptionHelper.ConnectionString);
            txtIP.Text = builder.Server.IsEmpty() ? "127.0.0.1" : builder.Server;
            txtDBPort.Text = OptionHelper.MySqlPort==0? "3308": OptionHelper.MySqlPort.ToString();
            txtDB.Text = builder.Database.IsEmpty() ? "smartsystem" : builder.Database;
            txtDBuser.Text = builder.UserID.IsEmpty() ? "root" : builder.UserID;
            txtDBpwd.Password = builder.Password.IsEmpty() ? "123456" : builder.Password;
            chkSavePwd.IsChecked = IsolatedStorageHelper.IsCheckedPassword;
            // The remembered password is restored only when the remember box was checked at the
            // last login.
            if (chkSavePwd.IsChecked.Value)
            {
                txtpwd.Password = IsolatedStorageHelper.Password;
            }
            acbuser.ItemsSource = _Users;
            acbuser.Text = IsolatedStorageHelper.User;
            // InitConnect runs before LoadData so SystemDefaultConfig already holds the stored
            // connection string when the worker's queries start.
            InitConnect();
            LoadData();
        }

        #region 获取用户列表

        private void LoadData()
        {
            // A background thread keeps the database queries off the UI thread and does not keep
            // the process alive on exit.
            Thread thread = new Thread(new ThreadStart(DoLoadData));
            thread.IsBackground = true;
            thread.Start();
        }
        private void DoLoadData()
        {
            try
            {
                List<SysUser> users = SysUserServices.QuerySysUserAll();
                // Three cases follow. If users exist, they replace the list. If there are no
                // users, a single parking record leads to a default administrator, several records
                // are an error, and none opens the setup dialog.
                if (users.Count > 0)
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _Users.Clear();
                        foreach (var user in users)
                        {
                            _Users.Add(user);
                        }
                    }), null);
                    
                }
                else
                {
                    // Only the parking list is read here; the village and the company are then
                    // looked up from the first record's VID and the village's CPID.
                    List<BaseParkinfo> PKList = ParkingServices.QueryAllParking();
                    if (PKList != null && PKList.Count > 0)
                    {
                        // More than one parking record stops loading with a message, and no
                        // default user is created.
                        if (PKList.Count > 1)
                        {
                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageHelper.Show("数据错误，存在多个车场数据。");
                            }), null);
                            return;
                        }

                        //创建管理员
                        BaseVillage mVillage = VillageServices.QueryVillageByRecordId(PKList[0].VID);
                        if (mVillage == null)
                        {
                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageHelper.Show("数据不完整。存在车场信息，但是找不到小区信息。");
                            }), null);
                            return;
                        }

                        BaseCompany mCompany = CompanyServices.QueryCompanyByRecordId(mVillage.CPID);
                        if (mCompany == null)
                        {
                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageHelper.Show("数据不完整。存在车场信息，但是找不到小区信息。");
                            }), null);
                            return;
                        }

                        // The company record carries the default account name and password into
                        // AddDefaultUserCS, together with the village and a module file name.
                        mCompany.UserAccount = "admin";
                        mCompany.UserPassword = "888888";
                        if (!SysUserServices.AddDefaultUserCS(mCompany, mVillage, "SystemModule.xml"))
                        {
                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageHelper.Show("创建默认用户失败");
                            }), null);
                            return;
                        }
                        
                        // The list is queried again so that it shows the newly created account.
                        List<SysUser> users2 = SysUserServices.QuerySysUserAll();
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            _Users.Clear();
                            foreach (var user in users2)
                            {
                                _Users.Add(user);
                            }
                        }), null);
                    }
                    else
                    {
                        //弹出注册车场界面
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The setup dialog receives the current box values, with the port text
                            // turned into a number by ToUInt.
                            InitTypeWin w = new InitTypeWin(txtIP.Text, txtDBPort.Text.ToUInt(), txtDB.Text, txtDBuser.Text, txtDBpwd.Password);
                            bool result = w.ShowDialog().Value;

                            if (result)
                            {
                                // This query runs inside the dispatcher callback, so it runs on
                                // the UI thread after the dialog closes with a true result.
                                List<SysUser> users2 = SysUserServices.QuerySysUserAll();
                                _Users.Clear();
                                foreach (var user in users2)
                                {
                                    _Users.Add(user);
                                }
                                
                            }
                        }), null);
                    }
                }
                // Branches that return early skip the logo, and so does any exception. In the
                // setup-dialog branch, the logo is loaded right after the dialog is queued.
                LoadLogo();
            }
            catch (Exception ex)
            {
                // Failures here are only logged, and the user list keeps its previous contents.
                ShareData.Loger.Error(ex);
            }
        }

        private void LoadLogo()
        {
            // Runs on the loading worker thread, so the one-second pause delays only the logo, not
            // the UI.
            Thread.Sleep(1000);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    // A missing or unreadable logo.png leaves the image empty, which skips the
                    // animation below.
                    BitmapSource bitmap = Framework.Utils.Helpers.ImageHelper.LoadBitmapByFileName(System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "logo.png"), 0);
                    imagelogo.Source = bitmap;
                }
                catch
                {
                    imagelogo.Source = null;
                }
                if (imagelogo.Source != null)
                {
                    // The logo's width grows from 0 to 120 over one second.
                    DoubleAnimation da = new DoubleAnimation();

                    da.From = 0;
                    da.To = 120;

                    da.Duration = TimeSpan.FromSeconds(1);
                    imagelogo.BeginAnimation(FrameworkElement.WidthProperty, da);
                }
            }), null);
        }
        #endregion

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The control stays disabled for the whole attempt; each failure path below turns it
            // back on.
            this.IsEnabled = false;
            if (acbuser.Text.IsEmpty())
            {
                this.IsEnabled = true;
                MessageHelper.Show("请输入用户名");
                return;
            }
            // Only the MD5 hash is passed on. It is compared as text with SysUser.Password, so
            // stored passwords must use the same hash format.
            string pwd = MD5.Encrypt(txtpwd.Password);
            loadingWait.Visibility = Visibility.Visible;
            Login(acbuser.Text, pwd);
        }

        /// <summary>
        /// 系统登录
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        private void Login(string userName, string password)
        {
            // Only the server box is checked here; the other connection fields may be empty at
            // this point.
            if (txtIP.Text.IsEmpty())
            {
                MessageHelper.Show("请先配置数据库信息");

                this.IsEnabled = true;
                loadingWait.Visibility = Visibility.Collapsed;
                return;
            }

            try
            {
                //验证用户
                SysUser user = SysUserServices.QuerySysUserByUserAccount(userName);
                if (user == null)
                {
                    MessageHelper.Show("登陆失败：用户不存在");
                    this.IsEnabled = true;
                    loadingWait.Visibility = Visibility.Collapsed;
                    return;
                }
                // Exact, case-sensitive string comparison of the two hashes.
                if (user.Password != password)
                {
                    MessageHelper.Show("登陆失败：密码错误");
                    this.IsEnabled = true;
                    loadingWait.Visibility = Visibility.Collapsed;
                    return;
                }
                // Turning IsDefault off stops Enter from starting another login while main data
                // loads.
                btnLogin.IsDefault = false;
                //登陆，权限认证
                SaveLoginSetting();

                // The logged-in user and time are set before the update tool and data load run.
                ShareData.LoginUser = user;
                ShareData.LoginDateTime = DateTime.Now;

                // DBupdate waits for the external tool to exit, so the UI thread is blocked until
                // the tool finishes.
                DBupdate();

                try
                {
                    // Backup settings are copied from isolated storage; a failure is only logged
                    // and does not stop the login.
                    ShareData.IsAutoBackUpMysqlData = IsolatedStorageHelper.IsAutoBackUpMysqlData;
                    ShareData.BackUpMysqlDataPath = IsolatedStorageHelper.BackUpMysqlDataPath;
                    ShareData.MySqlBackupType = IsolatedStorageHelper.MySqlBackupType;
                    ShareData.LastBackUpDataBaseTime = IsolatedStorageHelper.LastBackUpDataBaseTime;
                }
                catch (Exception err)
                {
                    Common.Utilities.Helpers.LogerHelper.Loger.Error(err);
                }

                //加载车场主数据
                Thread thread = new Thread(new ThreadStart(DoInitData));
                // The control stays disabled and the loading indicator visible until DoInitData
                // posts back.
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception er)
            {
                MessageHelper.Show("连接错误，请检查数据库配置:" + er.Message, MessageType.Error, 1);
                this.IsEnabled = true;
                loadingWait.Visibility = Visibility.Collapsed;
            }
        }

        private void DoInitData()
        {
            // InitLoginData fills errMsg when it fails, and the message box below shows it.
            string errMsg = "";
            //加载车场主数据
            if (ShareData.InitLoginData(out errMsg))
            {
                
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.IsEnabled = true;
                    loadingWait.Visibility = Visibility.Collapsed;
                    // The event is raised only on success, after the control is re-enabled.
                    if (OnLoginCompeleted != null)
                    {
                        OnLoginCompeleted.Invoke(null, null);
                    }
                    
                }), null);
            }
            else
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.IsEnabled = true;
                    loadingWait.Visibility = Visibility.Collapsed;
                    MessageHelper.Show("登陆失败:" + errMsg);
                }), null);
                return;
            }
        }
        /// <summary>
        /// 保存用户登录设置
        /// </summary>
        private void SaveLoginSetting()
        {
            // The user name is always saved. The plain password text, not its hash, is saved only
            // when the box is checked, and the saved password is cleared otherwise.
            IsolatedStorageHelper.IsCheckedPassword = chkSavePwd.IsChecked.Value;
            IsolatedStorageHelper.User = acbuser.Text;
            if (chkSavePwd.IsChecked.Value)
            {
                IsolatedStorageHelper.Password = txtpwd.Password;
            }
            else
            {
                IsolatedStorageHelper.Password = "";
            }

            //保存数据库配置
            InitConnect();
        }
        /// <summary>
        /// 点击连接按钮
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A new connection is saved only after the test connection opens; the user list is
            // then reloaded against it.
            if (ConntionValidate())
            {
                if (SetDBConnction())
                {
                    btnIDCardInfo.IsChecked = false;
                    LoadData();
                }
                else
                    MessageHelper.Show("配置数据库服务器连接失败!", MessageType.Error, 1);
            }
        }
        /// <summary>
        /// 保存数据库连接
        /// </summary>
        private bool SetDBConnction()
        {
            try
            {
                // The connection string is built from the boxes and replaces the stored one, then
                // InitConnect copies it into SystemDefaultConfig. A bad value, such as a port that
                // ToUInt rejects, lands in the catch and returns false.
                MySqlConnectionStringBuilder mSqlBulider = new MySqlConnectionStringBuilder();
                mSqlBulider.Server = txtIP.Text;
                mSqlBulider.Port = txtDBPort.Text.ToUInt();
                mSqlBulider.Database = txtDB.Text;
                mSqlBulider.UserID = txtDBuser.Text;
                mSqlBulider.Password = txtDBpwd.Password;
                OptionHelper.ConnectionString = mSqlBulider.ToString();
                InitConnect();
            }
            catch (Exception er)
            {
                MessageHelper.Show(er.Message, MessageType.Error, 1);
                return false;
            }
            return true;
        }
        private void InitConnect()
        {
            // Copies the same stored connection string into both the read and the write setting,
            // and sets client-mode defaults. It is called at startup, when login settings are
            // saved and when a new connection is saved.
            SystemDefaultConfig.IsCS = true;
            SystemDefaultConfig.WriteConnectionString = OptionHelper.ConnectionString;
            SystemDefaultConfig.ReadConnectionString = OptionHelper.ConnectionString;
            SystemDefaultConfig.LogFrom = LogFrom.Client;
            SystemDefaultConfig.DataUpdateFlag = 1;
            SystemDefaultConfig.DatabaseProvider = "MySql";
            SystemDefaultConfig.OperatorUserAccount = "admin";
        }
        /// <summary>
        /// 验证数据库连接是否可用
        /// </summary>
        private bool ConntionValidate()
        {
            MySqlConnectionStringBuilder mSqlBulider = new MySqlConnectionStringBuilder();
            mSqlBulider.Server = txtIP.Text;
            mSqlBulider.Port = txtDBPort.Text.ToUInt();
            mSqlBulider.Database = txtDB.Text;
            mSqlBulider.UserID = txtDBuser.Text;
            mSqlBulider.Password = txtDBpwd.Password;

            // The connection is opened and closed at once purely as a test; a failure is logged,
            // reported and returns false.
            MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(mSqlBulider.ToString());
            try
            {
                conn.Open();
                conn.Close();
                return true;
            }
            catch (Exception er)
            {
                Common.Utilities.Helpers.LogerHelper.Loger.Error(er);
                MessageHelper.Show("测试连接失败!");
                return false;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Kill ends the process at once, without the normal application shutdown.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Copied from the boxes on the UI thread before the creation thread starts, so the worker
        /// reads these fields instead of the controls.
        /// </summary>
        private string IP;
        private uint Port;
        private string DataBase;
        private string UserName;
        private string Password;

        private void btnCreateDB_Click(object sender, RoutedEventArgs e)
        {
            IP = txtIP.Text;
            Port = txtDBPort.Text.ToUInt();
            DataBase = txtDB.Text;
            UserName = txtDBuser.Text;
            Password = txtDBpwd.Password;
            // CanCreateDB validates the boxes and asks for confirmation; the loading indicator
            // appears only after both pass.
            if (!CanCreateDB())
            {
                return;
            }
            loadingWait.Visibility = Visibility.Visible;
            loadingWait.LoadingText = "创建中...";


            Thread thread = new Thread(new ThreadStart(CreateDb));
            thread.IsBackground = true;
            thread.Start();



        }
        private void CreateDb()
        {
            // The setup dialog opens only when a new database was created. Afterwards the login
            // boxes are filled with the default account name and password.
            if (DoCreateDb())
            {
                //弹出注册车场界面
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The user name and password are read from the boxes in this UI callback
                    // rather than from the saved fields; they match unless edited in the meantime.
                    InitTypeWin w = new InitTypeWin(IP, Port, DataBase, txtDBuser.Text, txtDBpwd.Password);
                    w.Owner = ShareData.MainWindow;
                    w.ShowDialog();
                    acbuser.Text = "admin";
                    txtpwd.Password = "888888";
                }), null);
            }
        }
        private bool DoCreateDb()
        {

            bool flag = false;
            // Connects to information_schema and looks up the requested name in SCHEMATA through a
            // parameter.
            MySqlConnectionStringBuilder builder = MySqlStringHelper.GetConnectBuilder(IP, "information_schema", UserName, Password, Port);
            MySqlConnection cnn = new MySqlConnection(builder.ToString());
            MySqlCommand cmd = new MySqlCommand("SELECT * from SCHEMATA  WHERE SCHEMA_NAME  = @schemaName", cnn);
            cmd.Parameters.AddWithValue("@schemaName", DataBase);
            try
            {
                cnn.Open();
                MySqlDataReader sdr = cmd.ExecuteReader();
                // No row means the database does not exist yet. A found row only reports that it
                // already exists, and nothing is created.
                if (!sdr.Read())
                {
                    // This second connection names no database so that CREATE DATABASE can run.
                    // Backticks in the name are doubled so it stays one quoted identifier: a`b
                    // becomes `a``b`.
                    MySqlConnection cnn2 = new MySqlConnection("Data Source=" + IP + ";Persist Security Info=yes;UserId=" + UserName + "; PWD=" + Password + "; port=" + Port + ";");
                    MySqlCommand cmd2 = new MySqlCommand("CREATE DATABASE `" + DataBase.Replace("`", "``") + "` CHARACTER SET utf8 COLLATE utf8_general_ci;", cnn2);
                    cnn2.Open();
                    cmd2.ExecuteNonQuery();
                    cnn2.Close();

                    // The schema script runs in the new database. If it fails, the empty database
                    // stays and false is returned.
                    if (!CreateTable(DataBase))
                    {
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            MessageHelper.Show("创建数据库失败");
                            loadingWait.Visibility = Visibility.Collapsed;
                        }), null);
                        sdr.Close();
                        return false;
                    }

                    // Points the stored and shared connection strings at the new database with
                    // AllowUserVariables enabled, then runs the update tool against it.
                    MySqlConnectionStringBuilder mSqlBulider = MySqlStringHelper.GetConnectBuilder(IP, DataBase, UserName, Password, Port);
                    mSqlBulider.AllowUserVariables = true;
                    OptionHelper.ConnectionString = mSqlBulider.ToString();
                    SystemDefaultConfig.WriteConnectionString = OptionHelper.ConnectionString;
                    SystemDefaultConfig.ReadConnectionString = OptionHelper.ConnectionString;
                    SystemDefaultConfig.DataUpdateFlag = 1;
                    SystemDefaultConfig.DatabaseProvider = "MySql";
                    SystemDefaultConfig.OperatorUserAccount = "admin";
                    DBupdate();

                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        MessageHelper.Show("创建数据库成功");
                        loadingWait.Visibility = Visibility.Collapsed;
                    }), null);

                    // Only this path returns true; the exists case and any exception leave flag
                    // false.
                    flag = true;
                }
                else
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        MessageHelper.Show("该数据库已存在！");
                        loadingWait.Visibility = Visibility.Collapsed;
                    }), null);
                }
                sdr.Close();
                cnn.Close();
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageHelper.Show(ex.Message);
                    loadingWait.Visibility = Visibility.Collapsed;
                }), null);
            }
            finally
            {
                // cmd.Connection is the information_schema connection, so it is closed on every
                // path, including exceptions.
                cmd.Connection.Close();
            }
            return flag;
        }
        private bool ExecuteSql(string dataBaseName, string Sql)
        {
            // Opens a dedicated connection per call and allows 300 seconds for the whole script.
            // Any error is rethrown to the caller, so the result is true or an exception, never
            // false.
            MySqlConnectionStringBuilder builder = MySqlStringHelper.GetConnectBuilder(IP, dataBaseName, UserName, Password, Port);
            MySqlCommand cmd = new MySqlCommand(Sql, new MySqlConnection(builder.ToString()));
            try
            {
                cmd.CommandTimeout = 300;
                cmd.Connection.Open();
                // ChangeDatabase makes the target database current before the script runs.
                cmd.Connection.ChangeDatabase(dataBaseName);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }
        private bool CreateTable(string dataBase)
        {
            try
            {
                // The schema script is an application resource. It is read whole, decoded as
                // gb2312, trimmed and run as a single command.
                Uri uri = new Uri("Updatedb/SmartSystem.sql", UriKind.RelativeOrAbsolute);
                System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream(uri);
                Stream s = info.Stream;
                // The buffer is sized to the stream length and filled with one Read call.
                byte[] bu = new byte[s.Length];
                s.Read(bu, 0, (int)s.Length);
                string script = Encoding.GetEncoding("gb2312").GetString(bu);
                if (!ExecuteSql(dataBase, script.Trim()))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one rethrown by ExecuteSql, is shown with the database
                // name, and the method returns false.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageHelper.Show("创建数据库[" + dataBase + "]失败:" + ex.Message);
                }), null);
            }

            return false;
        }


        private void DBupdate()
        {
            try
            {
                // DBUpdataTool.exe is started from the application folder with the connection
                // string as its argument, and this thread waits for it to exit. A start failure is
                // only shown as a message.
                string path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "DBUpdataTool.exe");
                var p = System.Diagnostics.Process.Start(path,OptionHelper.ConnectionString);
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageHelper.Show("数据库升级失败，没有找到脚本文件."+ex.Message);
                }), null);
            }
        }
        private bool CanCreateDB()
        {
            // Server, user and database name are checked in that order after trimming, stopping at
            // the first empty one; port and password are not checked.
            if (txtIP.Text.Trim() == "")
            {
                MessageHelper.Show("数据库服务器不能为空");
                return false;
            }
            if (txtDBuser.Text.Trim() == "")
            {
                MessageHelper.Show("登录用户名不能为空");
                return false;
            }
            if (txtDB.Text.Trim() == "")
            {
                MessageHelper.Show("数据库名不能为空");
                return false;
            }
            // The confirmation box is owned by the main window; any answer other than OK cancels
            // creation.
            if (MessageHelper.MessageOKCancel(ShareData.MainWindow, "确定要创建数据库么") != MessageBoxResult.OK)
            {
                return false;
            }
            return true;

        }
    }
}
