/*
 * Hosts the park-settings management shell: a login control is shown first, and when its
 * completion event fires it is animated away before the header, main content and one-second timer
 * are set up. The timer refreshes the clock and uptime and, when automatic backup is on, decides
 * on each tick whether to dump the MySQL database to a file. Automatic and manual backups share
 * one busy flag and one worker path: DoAutoBackupData calls DoBackUpDataBase, and EndBackup then
 * stamps the last-backup time in both isolated storage and ShareData. Menu buttons are built from
 * the ManageMenuType enum and switch pages on a single MainControl instance. Title-bar handlers
 * open helper windows, launch external tools, show update popups and restore the database from a
 * .sql file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Framework.Controls;
using ParkSetting.Common;
using Common.Core.Helpers;
using ParkSetting.Common.Enums;
using Common.DataAccess;
using Common.Entities;
using System.Threading;
using Framework.Common;
using System.Diagnostics;
using Common.Utilities.Helpers;
using MySql.Data.MySqlClient;
using ParkSettingManage.Controls;
using ParkSettingManage.Windows;
using ParkSettingManage.Models;
using Common.Utilities;
using Framework.Utils.Helpers;
using System.Data.Common;
using Microsoft.Win32;
using ParkSettingManage.Task;
using System.Windows.Threading;
using Framework.Utils;
using Framework.Utils.Enums;
using System.IO;
namespace ParkSettingManage
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // InitializeComponent must run first, because every named element used below
            // (txtVersion, loginControl, spMenu) is created by it.
            this.InitializeComponent();
            // Shows "V" followed by the four-part version of the executing assembly.
            txtVersion.Text = "V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var behavior = new WindowBehaviorHelper(this);
            behavior.RepairBehavior();
            // The menu is filled right away, but page content is only added to gdContent after
            // login succeeds, in LoginControl_OnLoginCompeleted.
            loginControl.Visibility = Visibility.Visible;
            loginControl.OnLoginCompeleted += new EventHandler(LoginControl_OnLoginCompeleted);
            LoadMenu();
        }

        #region 成员

        /// <summary>
        /// Created on the first ShowUpdateInfo call and reused by every later call.
        /// </summary>
        private PopupNonTopmost popupUpdate;
        private UpdateInfoControl updateInfoControl;

        /// <summary>
        /// The single page host for every menu button; it is added to gdContent once the login
        /// animation ends.
        /// </summary>
        private MainControl _MainControl=new MainControl();

        /// <summary>
        /// Started only after login; each one-second tick drives the clock, the uptime text and the
        /// automatic backup check.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _DispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Set when the window is constructed, so the uptime shown counts from window creation and
        /// not from login.
        /// </summary>
        private DateTime _ProgressRunTime = DateTime.Now;
        /// <summary>
        /// Filled only at login and used to show the age of the last backup; the timer logic reads
        /// ShareData.LastBackUpDataBaseTime instead.
        /// </summary>
        DateTime LastBackUpdataBase = DateTime.MinValue;

        /// <summary>
        /// Busy flag shared by automatic and manual backups; it is set on the UI thread and cleared
        /// by EndBackup on the worker thread, so at most one backup is started at a time.
        /// </summary>
        bool IsRunBackuping = false;
        #endregion

        #region;

        /// <summary>
        /// Receives download progress from CheckAPPUpdateTask; the body is marshalled through the
        /// Dispatcher so the progress bar is touched only on the UI thread.
        /// </summary>
        private void MainWindow_ShowDownloadPercent(int obj)
        {
            //---设置窗体的某个控件或其他代码，必须调用Dispatcher对象    

            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The bar is shown only for values under 100, so a first report of 100 never
                    // flashes it into view.
                    if (UpdateprogressBar.Visibility != Visibility.Visible && obj < 100)
                    {
                        UpdateprogressBar.Visibility = Visibility.Visible;
                    }
                    UpdateprogressBar.Value = obj;
                    // A report of 40 leaves the bar visible at 40; any report of 100 or more hides
                    // it again.
                    if (obj >= 100)
                    {
                        UpdateprogressBar.Visibility = Visibility.Collapsed;

                    }

                }));


        }
        void _DispatcherTimer_Tick(object sender, EventArgs e)
        {
            txtDatetime.Text = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            // Example: after 1 day, 3 hours and 5 minutes the text reads 01天03小时05分钟; under a day
            // the day part is left out.
            TimeSpan time_Span = DateTime.Now - _ProgressRunTime;
            txtProgressRunTime.Text =
                "运行时间：" + (time_Span.Days > 0
                           ? time_Span.ToString(@"dd\天hh\小\时mm\分\钟")
                           : time_Span.ToString(@"hh\小\时mm\分\钟"));
            //自动备份

            if (ShareData.IsAutoBackUpMysqlData)
            {
                // Runs every second while auto backup is enabled; BackUpdata itself decides
                // whether anything is done on this tick.
                BackUpdata();
            }

        }

        #endregion


        /// <summary>
        /// Chooses whether a scheduled backup is due, going by the configured type and the stored
        /// last-backup time; EndBackup resets that time after each run, so the conditions turn
        /// false again.
        /// </summary>
        private void BackUpdata()
        {
            // A backup that is still running, including its 3 or 20 second message pause, blocks
            // any new start.
            if (IsRunBackuping)
            {
                return;
            }
            if (ShareData.MySqlBackupType == (int)(ParkSetting.Common.Enums.MysqlBackupType.EveryDay))
            {
                //每日备份

                if (ShareData.LastBackUpDataBaseTime.IsEmpty())
                {
                    AutoBackupData();
                }
                else
                {
                    // TimeSpan.Days counts only whole days: a last backup 2 days and 1 hour ago
                    // gives 2 and starts a backup, while one 1 day and 5 hours ago gives 1 and
                    // falls through.
                    if ((DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).Days > 1)
                    {
                        AutoBackupData();
                    }
                    else//同一天 定时前1小时没备份则备份
                    {
                        // In the 01:00 to 01:59 hour, a gap above 23 hours also starts a backup;
                        // after it runs, the gap drops to near zero, so the remaining ticks in
                        // that hour do nothing.
                        if (DateTime.Now.Hour == 1 && (DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).TotalHours > 23)
                        {
                            AutoBackupData();
                        }
                    }
                }

            }
            else
            {
                // 每月备份

                if (ShareData.LastBackUpDataBaseTime.IsEmpty())
                {
                    AutoBackupData();
                }
                else
                {
                    // Monthly mode needs more than 31 whole days since the last backup.
                    if ((DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).Days > 31)
                    {
                        AutoBackupData();
                    }
                    else//3.同一天 没备份则备份
                    {
                        // Otherwise a monthly backup is only started on the 1st of the month in
                        // the 01:00 hour, and only when the last one was more than 23 hours ago.
                        if (DateTime.Now.Day == 1 && DateTime.Now.Hour == 1 && (DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).TotalHours > 23)
                        {
                            AutoBackupData();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 自动备份数据库
        /// </summary>
        private void AutoBackupData()
        {

            if (ShareData.BackUpMysqlDataPath.IsEmpty())
            {
                return;
            }

            try
            {
                // The flag is set before the thread starts, so the timer ticks that follow return
                // early from BackUpdata.
                IsRunBackuping = true;
                txtbackmsg.Text = "数据库备份中....";
                txtbackmsg.Foreground = System.Windows.Media.Brushes.Black;
                spBackup.Visibility = System.Windows.Visibility.Visible;
                if (!System.IO.Directory.Exists(ShareData.BackUpMysqlDataPath))
                {
                    System.IO.Directory.CreateDirectory(ShareData.BackUpMysqlDataPath);
                }

                // The file name carries the time down to the minute, e.g.
                // autoBackup_yyyy_MM_dd_HH_mm.sql, inside the configured folder.
                string file = System.IO.Path.Combine(ShareData.BackUpMysqlDataPath, "autoBackup_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + ".sql");
                var ts = new System.Threading.Thread(DoAutoBackupData);
                // A background thread does not keep the process alive, so closing the app ends a
                // backup that is still in progress.
                ts.IsBackground = true;
                ts.Start(file);
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error("AutoBackupData:", ex);
                // Stamping the time here as well clears the busy flag and keeps a setup failure
                // from being retried on every one-second tick.
                EndBackup();
                spBackup.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Worker-thread body for both automatic and manual backups; it reports through the
        /// Dispatcher and never touches controls directly.
        /// </summary>
        private void DoAutoBackupData(object backfile)
        {
            if (!DoBackUpDataBase(backfile.ToString()))
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtbackmsg.Text = "备份数据库失败,请检查目录是否可写";
                    txtbackmsg.Foreground = System.Windows.Media.Brushes.Red;

                }));
                // Holds the failure message on screen for 20 seconds; the busy flag stays set
                // during the pause, so no new backup starts.
                System.Threading.Thread.Sleep(20000);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtbackmsg.Text = "数据库备份完成";
                    txtbackmsg.Foreground = System.Windows.Media.Brushes.Green;

                }));
                // The success message is kept visible for 3 seconds before the panel is hidden.
                System.Threading.Thread.Sleep(3000);

            }
            // Runs on the worker thread after the pause, and before the panel is hidden on the UI
            // thread.
            EndBackup();
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                spBackup.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Records the backup time, failed or not, and clears the busy flag.
        /// </summary>
        private void EndBackup()
        {
            string dt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The same string is written to both isolated storage and ShareData, so the schedule
            // survives a restart and is seen at once by BackUpdata.
            IsolatedStorageHelper.LastBackUpDataBaseTime = dt;
            ShareData.LastBackUpDataBaseTime = dt;
            IsRunBackuping = false;
        }


        /// <summary>
        /// 获取当前权限 已登录权限
        /// </summary>
        private void LoadMenu()
        {
            // Builds one toggle button per ManageMenuType value, in the order EnumHelper returns
            // them.
            try
            {
                List<EnumContext> _EnumContextList = EnumHelper.GetEnumContextList(typeof(ManageMenuType));
                foreach (EnumContext _EnumContext in _EnumContextList)
                {
                    // MainPage has no menu button; it is reached through btnMainReport and is also
                    // the page shown after login.
                    if (_EnumContext.EnumString == "MainPage")
                        continue;
                    if (_EnumContext.EnumString == "LogSetting")
                        continue;

                    // The enum name string is turned back into a ManageMenuType value before the
                    // button is created.
                    var el =
                       CreateMenu(EnumHelper.GetEnumbyEnumTypeStr(ManageMenuType.BaseSetting, _EnumContext.EnumString));
                    if (el == null)
                        continue;
                    this.spMenu.Children.Add(el);
                }
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
            }

        }
        /// <summary>
        /// Builds one styled toggle button; the menu type is kept in Tag so Button_Checked can read
        /// it back.
        /// </summary>
        private ImageToggleButton CreateMenu(ManageMenuType menutype)
        {

            ImageToggleButton btn = new ImageToggleButton();
            btn.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#6629303A")));
            btn.BorderThickness = new Thickness(0, 0.5, 0, 0.5);
            btn.FontSize = 16;
            btn.Height = 65;
            // NaN means auto width, so the button stretches to the menu panel's width.
            btn.Width = double.NaN;
            btn.ImageWidth = 36;
            btn.ImageHeight = 36;
            btn.ContentPadding = new Thickness(5);
            btn.Text = menutype.GetDescription();
            btn.ToolTip = btn.Text;
            btn.Tag = menutype;

            // Each menu type picks a relative pack image; a type with no case here gets a button
            // with no icon.
            switch (menutype)
            {
                case ManageMenuType.BaseSetting://基础资料维护菜单
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Base-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.CarManageSetting:
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Car-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.VisitorSetting:
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Visitor-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.DerateSetting:
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Sales-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.ReportSetting:
                    btn.ImageSource = new BitmapImage(
                       new Uri("/Images/Menu/DataAnalysis-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.AnalisysSetting:
                    btn.ImageSource = new BitmapImage(
                       new Uri("/Images/Menu/DataHistogram-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.UserPurviewSetting:
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Auth-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.LogSetting:
                    btn.ImageSource = new BitmapImage(
                        new Uri("/Images/Menu/Log-Menu.png", UriKind.Relative));
                    break;
            }

            // Only Checked is handled, so clicking a button that is already checked does not
            // reload its page.
            btn.Checked += new RoutedEventHandler(Button_Checked);
            btn.IsContentVisibility = Visibility.Visible;
            btn.ContentOrientation = Orientation.Horizontal;
            return btn;

        }

        /// <summary>
        /// Reads the menu type stored in Tag by CreateMenu and asks the shared MainControl to show
        /// that page.
        /// </summary>
        private void Button_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as ImageToggleButton;
            if (btn == null)
                return;
            if (btn.Tag == null)
                return;
            ManageMenuType MenuType = (ManageMenuType)((sender as ImageToggleButton).Tag);
            _MainControl.SetManagePage(MenuType);
        }

        private void LoginControl_OnLoginCompeleted(object sender, EventArgs e)
        {
            // Only the height animation is started; when it completes, the main UI is built.
            DoubleAnimation a = new DoubleAnimation();
            a.From = this.loginControl.ActualHeight;
            a.To = 0;
            a.Duration = TimeSpan.FromSeconds(0.8);
            DoubleAnimation a1 = new DoubleAnimation();
            a1.From = this.loginControl.ActualWidth;
            a1.To = 0;
            a1.Duration = TimeSpan.FromSeconds(0.8);
            a.Completed += (obj, args) =>
            {
                // Shows the server and database taken from OptionHelper, e.g. host;dbname, in the
                // header.
                txtDataBase.Text = OptionHelper.MySqlDataSource + ";" + OptionHelper.MySqlDatabase;
                gdContent.Children.Add(_MainControl);
                gdTitle.Visibility = System.Windows.Visibility.Visible;
                txtUser.Text = ShareData.LoginUser.UserName;
                txtVillageName.Text = ShareData.Parkinfo.Village.VName;
                // The landing page is always MainPage, whichever menu button may have been checked
                // before.
                _MainControl.SetManagePage(ManageMenuType.MainPage);
                //上次备份时间
                string lasttimestr = ShareData.LastBackUpDataBaseTime;
                if (!lasttimestr.IsEmpty())
                {
                    LastBackUpdataBase = ShareData.LastBackUpDataBaseTime.ToDateTime();
                    txtbkTime.Text = LastBackUpdataBase.ToString("yyyy-MM-dd HH:mm:ss");
                    // A last backup over 100 days ago gives a red warning and keeps the backup-now
                    // link visible; a newer one hides the link and turns the text green.
                    if ((DateTime.Now - LastBackUpdataBase).TotalDays > 100)
                    {
                        txtbkTime.Text += ",已经超过100天，建议备份";
                        txtbkTime.Foreground = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        txtbackUpnow.Visibility = System.Windows.Visibility.Collapsed;
                        txtbkTime.Foreground = System.Windows.Media.Brushes.Green;
                    }
                }
                else
                {
                    txtbkTime.Foreground = System.Windows.Media.Brushes.Red;
                    // When no backup time is stored, the link stays visible and the message is
                    // shown in red.
                    txtbkTime.Text = "从未备份,建议备份";

                }
                //启动定时器
                _DispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                // The timer is started only here, so automatic backups and the clock begin after
                // login.
                _DispatcherTimer.Tick += new EventHandler(_DispatcherTimer_Tick);
                _DispatcherTimer.Start();

                // Download progress from the update task is routed to
                // MainWindow_ShowDownloadPercent from this point on.
                CheckAPPUpdateTask.GetInstance().ShowDownloadPercent += new Action<int>(MainWindow_ShowDownloadPercent);




            };
            this.loginControl.BeginAnimation(FrameworkElement.HeightProperty, a);


        }

        private void miModifyPwd_Click(object sender, RoutedEventArgs e)
        {
            // The logged-in user from ShareData is passed to the dialog; it is modal and owned by
            // the main window.
            var win = new ModifyUserPwdWin(ShareData.LoginUser);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        #region 标题栏

        /// <summary>
        /// Left-button drag on the header moves the borderless window.
        /// </summary>
        private void gdTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (e.ClickCount == 2)
                {
                    // A double click calls the maximize button's handler, which picks Maximized or
                    // Normal from the toggle's current IsChecked.
                    btnmax_Click(null, null);
                }
                // DragMove is called only while the left button is held, as WPF requires.
                this.DragMove();
            }
        }
        private void midirectionforuse_Click(object sender, RoutedEventArgs e)
        {
            string path = string.Empty;
            // The help document is expected in the application base folder.
            path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "智慧停车场管理系统简易使用说明.docx";
            try
            {
                // Shell execution opens the .docx in whatever program is registered for it; a
                // missing file or missing handler lands in the catch.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });

            }
            catch
            {
                System.Windows.MessageBox.Show("请检查docx格式帮助文件是否存在");
            }
        }



        /// <summary>
        /// 用户按钮点击菜单显示
        /// </summary>
        private void btnUser_Click(object sender, RoutedEventArgs e)
        {
            // The context menu is anchored to the user button, and each click toggles it open or
            // closed.
            this.cmUer.PlacementTarget = this.btnUser;
            this.cmUer.IsOpen = !this.cmUer.IsOpen;
        }

        private void btnSkin_Click(object sender, RoutedEventArgs e)
        {
            SkinSwitchWin win = new SkinSwitchWin();
            win.Owner = ShareData.MainWindow;
            win.Show();
        }

        private void btnmin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnmax_Click(object sender, RoutedEventArgs e)
        {
            // The window state follows the toggle's IsChecked, so both the button and the header
            // double click go through this one check.
            if (this.btnmax.IsChecked.Value)
            {
                this.WindowState = System.Windows.WindowState.Maximized;

            }
            else
            {
                this.WindowState = System.Windows.WindowState.Normal;

            }
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void miBackUpDb_Click(object sender, RoutedEventArgs e)
        {
            BackUpDataBase();
        }
        /// <summary>
        /// 执行数据库备份
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool DoBackUpDataBase(string file)
        {

            try
            {


                //从配置文件获取串2018/03/15修改
                string connectionStr = String.Format("server={0};user={1};pwd={2};database={3};port={4};", OptionHelper.MySqlDataSource, OptionHelper.MySqlLoginName, OptionHelper.MySqlPassword, OptionHelper.MySqlDatabase, OptionHelper.MySqlPort);
                // convertzerodatetime makes zero MySQL dates readable as DateTime values during
                // the export instead of throwing.
                connectionStr += "charset=utf8;convertzerodatetime=true;";
                using (MySqlConnection conn = new MySqlConnection(connectionStr))
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        using (MySqlBackup mb = new MySqlBackup(cmd))
                        {
                            // The 2000-second timeout gives large exports time to finish on one
                            // command.
                            cmd.CommandTimeout = 2000;
                            cmd.Connection = conn;
                            // The connection must be open before ExportToFile, which runs through
                            // the command tied to it.
                            conn.Open();
                            mb.ExportToFile(@file);
                            conn.Close();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("备份数据库失败请到数据库自带客户端备份!" + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// 备份数据库
        /// </summary>
        private void BackUpDataBase()
        {
            try
            {
                // While an automatic or manual backup is running, a second one is refused with a
                // message.
                if (IsRunBackuping)
                {
                    MessageBox.Show("数据库正在备份中.");
                    return;
                }
                //*********实现保存操作**********
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "数据库文件(*sql*)|*.sql*";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                // Suggests a name such as <database>_yyyy_MM_dd_HH_mm.sql, built from the trimmed
                // database name.
                saveFileDialog.FileName = OptionHelper.MySqlDatabase.Trim() + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + ".sql";
                // Cancelling returns before the busy flag is set, so nothing needs to be undone.
                if (saveFileDialog.ShowDialog() == false)
                {
                    return;
                }
                // From here on the manual run behaves like an automatic one, and its completion
                // also updates the stored last-backup time.
                IsRunBackuping = true;
                spBackup.Visibility = System.Windows.Visibility.Visible;

                var ts = new System.Threading.Thread(DoAutoBackupData);
                ts.IsBackground = true;
                ts.Start(saveFileDialog.FileName);


            }
            catch (Exception ex)
            {
                MessageBox.Show("备份数据库失败请到数据库自带客户端备份!" + ex.Message);
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            this.cmSetting.PlacementTarget = this.btnSetting;
            this.cmSetting.IsOpen = !cmSetting.IsOpen;
        }



        #endregion

        private void btnMainReport_Click(object sender, RoutedEventArgs e)
        {
            // Returns the shared MainControl to the landing page.
            _MainControl.SetManagePage(ManageMenuType.MainPage);
        }

        private void txtbackUpnow_Click(object sender, RoutedEventArgs e)
        {
            BackUpDataBase();
        }

        private void miAbout_Click(object sender, RoutedEventArgs e)
        {
            SystemSettingWin win = new SystemSettingWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void TxtVillageName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var win = new ModifyVillageNameWin(ShareData.Parkinfo.Village);
            win.Owner = ShareData.MainWindow;
            // The name is refreshed only when the dialog returns true; the dialog is passed the
            // village object from ShareData.
            if (win.ShowDialog().Value)
            {
                this.txtVillageName.Text = ShareData.Parkinfo.Village.VName;
            }
        }

         

        private void btnQYCameraTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder is found by cutting the assembly path at its last backslash; it is
                // used as the working directory of the started tool.
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Substring(0, path.LastIndexOf('\\'));
                System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
                pinfo.FileName = "QYCameraTool.exe";
                pinfo.WorkingDirectory = path;
                System.Diagnostics.Process.Start(pinfo);
            }
            catch
            {
                // Any failure to start the process, such as a missing executable, only shows this
                // message.
                MessageHelper.Show("没有找到对应程序", MessageType.Exclamation, 5);
            }
        }


        private void btnZSCameraTool_Click(object sender, RoutedEventArgs e)
        {


            try
            {
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Substring(0, path.LastIndexOf('\\'));
                System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
                // This tool is looked up in a subfolder of the application base folder, unlike the
                // tools that are started by bare file name.
                pinfo.FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"//HYCameraTool//LPRConfigTool.exe";
                pinfo.WorkingDirectory = path;
                System.Diagnostics.Process.Start(pinfo);

            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", MessageType.Exclamation, 5);
            }
        }

        private void btnHXCameraTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Substring(0, path.LastIndexOf('\\'));
                System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
                pinfo.FileName = "HXCameraTool.exe";
                pinfo.WorkingDirectory = path;
                System.Diagnostics.Process.Start(pinfo);
            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", MessageType.Exclamation, 5);
            }
        }



        private void btnRemoteTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Substring(0, path.LastIndexOf('\\'));
                System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();
                // Started by bare file name with the application folder as working directory; a
                // failure shows the same message as the camera tools.
                pinfo.FileName = "SunloginClient.exe";
                pinfo.WorkingDirectory = path;
                System.Diagnostics.Process.Start(pinfo);
            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", MessageType.Exclamation, 5);
            }

        }

        /// <summary>
        /// 显示升级信息
        /// </summary>
        /// <param name="appUpdateInfo"></param>
        public void ShowUpdateInfo(AppUpdateInfo appUpdateInfo)
        {
            // The popup and its content are built only once, so appUpdateInfo is used only on the
            // first call; later calls reopen the same content.
            if (popupUpdate == null)
            {
                popupUpdate = new PopupNonTopmost { PlacementTarget = this, AllowsTransparency = true };
                updateInfoControl = new UpdateInfoControl(appUpdateInfo)
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                popupUpdate.Child = updateInfoControl;
                // With StaysOpen false, a click outside the popup closes it.
                popupUpdate.StaysOpen = false;
            }

            popupUpdate.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupUpdate.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            popupUpdate.IsOpen = true;
        }

        private void miCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Starts an update check through the shared CheckAPPUpdateTask instance, passing
            // false.
            CheckAPPUpdateTask.GetInstance().Start(false);
        }

        private void miReSetdb_Click(object sender, RoutedEventArgs e)
        {
            DoReSetDB();
        }

        #region 还原数据库
        /// <summary>
        /// Replaces the database contents with a chosen .sql dump; the window stays disabled from
        /// the file dialog until the import ends.
        /// </summary>
        private void DoReSetDB()
        {
            this.IsEnabled = false;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "数据库文件(*sql*)|*.sql*";
            fileDialog.RestoreDirectory = true;
            fileDialog.FilterIndex = 1;
            if (fileDialog.ShowDialog() == false)
            {
                // Cancelling the dialog re-enables the window, since nothing was changed.
                this.IsEnabled = true;
                return;
            }

            try
            {
                string file = fileDialog.FileName;

                // The restore uses SystemDefaultConfig.WriteConnectionString, not the OptionHelper
                // values used for backups.
                using (MySqlConnection conn = new MySqlConnection(SystemDefaultConfig.WriteConnectionString))
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        using (MySqlBackup mb = new MySqlBackup(cmd))
                        {
                            cmd.Connection = conn;
                            conn.Open();
                            // The import runs on the UI thread, so the window gives no response
                            // until it finishes.
                            mb.ImportFromFile(@file);
                            conn.Close();
                        }
                    }
                }
                // The window is re-enabled on both the success and the failure path.
                this.IsEnabled = true;
                // After a restore the user is asked to log in again, as data loaded earlier may no
                // longer match the database.
                MessageHelper.Show("还原数据库成功，请重新登陆", MessageType.Exclamation, 5);
            }
            catch (Exception ex)
            {
                this.IsEnabled = true;
                MessageHelper.Show("还原数据库异常" + ex.Message, MessageType.Exclamation, 5);
            }
        }
        #endregion
    }
}
