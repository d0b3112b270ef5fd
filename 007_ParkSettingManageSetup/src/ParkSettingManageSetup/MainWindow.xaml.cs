/*
 * Installs the application by unpacking files embedded as assembly manifest resources into a
 * "ParkingSettingLite" folder under a path the user picks. It then optionally adds an autostart
 * entry, runs database setup scripts and creates a desktop shortcut. The constructor prefills the
 * path from a running copy of the application. The OK handler makes sure no copy is running,
 * copies the checkbox states into fields and starts DoSetup on a background thread. DoSetup reads
 * only those fields and sends every UI change through Dispatcher.BeginInvoke, so the fields must
 * be set before the thread starts.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;
using System.Diagnostics;

namespace ParkSettingManageSetup
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Files left untouched when "save settings" is checked and they already exist at the
        /// target; matched against the bare file name after the resource name has been mapped to a
        /// path.
        /// </summary>
        string[] SettingFiles = new string[] { "Option.config", "SunloginClient.exe" };
        /// <summary>
        /// Files never overwritten once present, whatever the checkboxes say, so database install
        /// files are written only on the first install.
        /// </summary>
        string[] SqlDBFiles = new string[] { "myisamchk.exe", "mysql.exe", "mysqld.exe", "mysqldump.exe", "install.bat" };

        #region variable
        /// <summary>
        /// Install target, set in btnOk_Clice to the chosen path plus "ParkingSettingLite"; DoSetup
        /// returns at once while it is empty.
        /// </summary>
        string DirPath = "";
        bool isSaveSetting = false;
        bool isCreateQuickStart = false;
        bool isCreateShoutcut = false;
        /// <summary>
        /// Main executable name, combined with DirPath for the autostart value, the shortcut target
        /// and the start button.
        /// </summary>
        string Rootfilename = "ParkSettingManage.exe";

        /// <summary>
        /// Resource name prefixes whose dotted segments become subfolders; DoSetup tests all ten
        /// entries by index, so a new entry needs a matching test there.
        /// </summary>
        string[] DirStartWith = new string[] { "de", "es", "ja", "Port", "ru", "SDK", "导入模板", "导入插件", "MySqlDB", "HYCameraTool" };
        string DirMysqldb = "MySqlDB";
        /// <summary>
        /// Compared with the name of every running process to find a running copy of the
        /// application.
        /// </summary>
        string moduleFile = "ParkSettingManage";
        bool IsSetupMysqlDb = false;
        bool IsForceSetupDb = false;
        #endregion
        public MainWindow()
        {
            InitializeComponent();
            // Prefills txtSetupPath when a copy of the application is already running.
            InitData();
        }

        /// <summary>
        /// Uses the grandparent of the running executable, e.g.
        /// C:\A\ParkingSettingLite\ParkSettingManage.exe gives C:\A, so appending
        /// "ParkingSettingLite" later points back at the same folder.
        /// </summary>
        private void InitData()
        {
            Process ParkingProcess = null;
            //check whether park is running.
            Process[] pro = Process.GetProcesses();
            foreach (Process module in pro)
            {
                // Reading ProcessName can throw for a process that exits during the scan; the
                // empty catch keeps the scan going.
                try
                {
                    if (module.ProcessName == moduleFile)
                    {
                        // If several processes match, the last one found is used.
                        ParkingProcess = module;
                    }

                }
                catch
                { }
            }
            if (ParkingProcess != null)
            {
                try
                {
                    // MainModule can throw when the process cannot be inspected; the catch then
                    // leaves the path box as it was.
                    var parent = Directory.GetParent(ParkingProcess.MainModule.FileName);
                    if (parent != null)
                    {
                        txtSetupPath.Text = parent.Parent.FullName;
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// check whether it's open to setup
        /// </summary>
        /// <returns></returns>
        private bool CanSteup()
        {
            // Returns true only when no running copy is found, false when the user declines or the
            // kill fails.
            Process ParkingProcess = null;
            //check whether park is running.
            Process[] pro = Process.GetProcesses();
            foreach (Process module in pro)
            {
                try
                {
                    if (module.ProcessName == moduleFile)
                    {
                        ParkingProcess = module;
                    }

                }
                catch
                { }
            }
            if (ParkingProcess == null)
            {
                //没找到，进行安装
                return true;
            }
            else
            {
                //提示是否结束进程，重新安装。

                if (MessageBox.Show("检测到车场软件正在运行，是否关闭，以继续完成安装？", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // After the kill and a one second wait, the recursive call rescans, so any
                        // further running copy is also offered for closing.
                        ParkingProcess.Kill();
                        ParkingProcess.Dispose();
                        Thread.Sleep(1000);
                        return CanSteup();
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        private void txtChoosePath_Click(object sender, RoutedEventArgs e)
        {
            // On cancel the selected path stays as it was, and the text box is only changed when
            // it is not empty.
            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            fd.ShowDialog();
            if (fd.SelectedPath != string.Empty)
            {
                txtSetupPath.Text = fd.SelectedPath;
            }

        }
        private void btnOk_Clice(object sender, RoutedEventArgs e)
        {
            if (!CanSteup())
                return;

            // Checkbox states are copied here on the UI thread because the worker thread reads
            // only these fields.
            IsSetupMysqlDb = chkSetUpDB.IsChecked.Value;
            IsForceSetupDb = chkQingzhiSetupdb.IsChecked.Value;
            DirPath = System.IO.Path.Combine(txtSetupPath.Text, "ParkingSettingLite");

            isSaveSetting = chkSaveSetting.IsChecked.Value;
            isCreateQuickStart = chkQuickStart.IsChecked.Value;
            isCreateShoutcut = chkShoutcut.IsChecked.Value;
            Storyboard storyboard = this.Resources["NextSetTransition"] as Storyboard;
            storyboard.Begin();
            //设置内容可见性
            spStartSet.Visibility = Visibility.Visible;
            //开启线程安装，以免界面卡死
            Thread th = new Thread(DoSetup);
            // A background thread does not keep the process alive, so closing the window ends the
            // install.
            th.IsBackground = true;
            th.Start();

        }
        /// <summary>
        /// Runs on the worker thread: creates the folder, writes every resource, then runs
        /// autostart, database and shortcut steps in that order only if no write failed.
        /// </summary>
        private void DoSetup()
        {
            if (string.IsNullOrEmpty(DirPath))
                return;
            //创建目录
            try
            {
                if (!Directory.Exists(DirPath))
                    Directory.CreateDirectory(DirPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("安装失败：" + ex.Message, "提示");
                return;
            }

            // Installable resources are named AssemblyName.Resource.segments.ext.
            var asName = this.GetType().Assembly.GetName().Name;
            var files = this.GetType().Assembly.GetManifestResourceNames();
            // Progress denominator; SetPercent turns fileindex / filecount into a percentage.
            double filecount = files.Count() - 2;
            double fileindex = 0;
            bool iscontin = true;

            foreach (var f in files)
            {
                if (f.StartsWith(asName + ".Resource"))
                {
                    // The lambda captures fileindex itself, so the UI shows its value at the time
                    // the lambda runs.
                    fileindex++; this.Dispatcher.BeginInvoke((Action)(() => { SetPercent(fileindex / filecount); }));
                    try
                    {
                        //解压缩文件。
                        Stream stream = this.GetType().Assembly.GetManifestResourceStream(f);

                        ManifestResourceInfo rinfo = this.GetType().Assembly.GetManifestResourceInfo(f);

                        // The whole resource is read into memory before it is written out.
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);
                        var filename = f.Replace(asName + ".Resource.", "");
                        // Example: "SDK.sub.a.dll" splits into SDK, sub, a, dll; the loop below
                        // creates SDK then SDK\sub and the file becomes a.dll. Names without a
                        // listed prefix keep their dots and go to DirPath directly.
                        var filenamearry = filename.Split('.');
                        var fileDir = DirPath;
                        //文件全名(含后缀)
                        // xx/xx/xx.dll
                        if (filenamearry.Length > 2)
                        {
                            //De,es,ja等文件夹.特殊处理一下
                            if (filename.StartsWith(DirStartWith[0]) || filename.StartsWith(DirStartWith[1]) || filename.StartsWith(DirStartWith[2]) || filename.StartsWith(DirStartWith[3]) || filename.StartsWith(DirStartWith[4]) || filename.StartsWith(DirStartWith[5]) || filename.StartsWith(DirStartWith[6]) || filename.StartsWith(DirStartWith[7]) || filename.StartsWith(DirStartWith[8]) || filename.StartsWith(DirStartWith[9]))
                            {
                                //不安装数据库
                                if ((!IsSetupMysqlDb) && filename.StartsWith(DirMysqldb))
                                    continue;

                                // Every segment but the last two is a folder level, created if
                                // missing.
                                for (int i = 0; i < filenamearry.Length - 2; i++)
                                {
                                    fileDir = System.IO.Path.Combine(fileDir, filenamearry[i]);
                                    if (!Directory.Exists(fileDir))
                                        Directory.CreateDirectory(fileDir);

                                }
                                // The last two segments rebuild the file name with its extension.
                                filename = filenamearry[filenamearry.Length - 2] + "." + filenamearry[filenamearry.Length - 1];
                            }
                        }

                        var path = System.IO.Path.Combine(fileDir, filename);

                        //保留原有配置时,跳过已存在的配置文件.
                        if (isSaveSetting && SettingFiles.Contains(filename) && File.Exists(path))
                        {
                            continue;
                        }
                        //>5.83  数据库安装只装一次
                        if (SqlDBFiles.Contains(filename) && File.Exists(path))
                        {
                            continue;
                        }
                        // The old file is deleted because FileMode.CreateNew throws when the file
                        // exists.
                        if (File.Exists(path))
                            File.Delete(path);
                        FileStream newstream = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
                        newstream.Write(buffer, 0, buffer.Length);
                        newstream.Close();
                    }
                    catch (Exception ex)
                    {
                        iscontin = false;
                        MessageBox.Show("安装失败:" + ex.Message, "异常");
                        // This leaves the loop. iscontin then skips the autostart, database and
                        // shortcut steps below and picks the final message.
                        break;
                    }
                }


            }
            // Autostart points at the installed main executable.
            if (iscontin && isCreateQuickStart)
            {
                CreateQuickStart(System.IO.Path.Combine(DirPath, Rootfilename));
            }
            // Database steps run only when database install was checked; the force option is read
            // only here.
            if (iscontin && IsSetupMysqlDb)
            {
                //进行系统服务异常修复
                WindowsRepair();

                //如果开启强制安装，则应该执行删除操作
                if (IsForceSetupDb)
                {
                    //执行删除脚本
                    //通过cmd执行脚本
                    var removebatPath = System.IO.Path.Combine(DirPath, "MySqlDB", "removeSql.bat");
                    // The removal scripts run before install.bat, and RunBat waits for each to
                    // exit, so they run strictly in order.
                    RunBat(removebatPath);

                    var removecxbatPath = System.IO.Path.Combine(DirPath, "MySqlDB", "removeCxSql.bat");
                    RunBat(removecxbatPath);

                    var batPath = System.IO.Path.Combine(DirPath, "MySqlDB", "install.bat");
                    // The UI then shows 99% with the database remark while the script runs.
                    this.Dispatcher.BeginInvoke((Action)(() => { SetPercent(0.99, false, "数据库"); }));
                    RunBat(batPath);
                }
                else
                {
                    //执行管理可执行脚本
                    var batPath = System.IO.Path.Combine(DirPath, "MySqlDB", "runbat.vbs");
                    // Without force, a script run through the shell handles the database setup.
                    this.Dispatcher.BeginInvoke((Action)(() => { SetPercent(0.99, false, "数据库"); }));
                    RunBat(batPath);
                }
            }
            if (iscontin && isCreateShoutcut)
            {
                var desktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                CreateShoutcut(System.IO.Path.Combine(DirPath, Rootfilename), desktopFolder);
            }
            // Success shows the finish state; failure shows possible causes instead.
            if (iscontin)
            {
                this.Dispatcher.BeginInvoke((Action)(() => SetPercent(1.0, true)));
            }
            else
            {
                this.Dispatcher.BeginInvoke((Action)(() => 
                {
                    gifImage.Visibility = Visibility.Hidden;
                    txtPercent.TextAlignment = TextAlignment.Left;
                    txtPercent.Text = "安装失败,可能原因：\n1、请以管理员运行安装程序。\n2、目录不为空，且文件正在使用。";
                }));
            }
        }
        /// <summary>
        /// 系统异常修复
        /// </summary>
        private void WindowsRepair()
        {
            try
            {
                // Runs the bundled repair tool if present and waits for it; any error is ignored
                // and setup continues.
                string watpath = Path.Combine(DirPath, "WindowsRepair.exe");
                FileInfo fi = new FileInfo(watpath);
                if (!fi.Exists)
                    return;
                ProcessStartInfo info = new ProcessStartInfo();
                info.WorkingDirectory = fi.Directory.FullName;
                info.FileName = watpath;
                info.CreateNoWindow = false;
                Process p = Process.Start(info);
                p.WaitForExit();
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// UseShellExecute lets the shell open .bat and .vbs files by file association; WaitForExit
        /// blocks the worker thread until the script ends, and a missing script is skipped
        /// silently.
        /// </summary>
        private void RunBat(string batPath)
        {
            Process batPro = new Process();
            FileInfo fi = new FileInfo(batPath);
            if (!fi.Exists)
                return;
            batPro.StartInfo.WorkingDirectory = fi.Directory.FullName;
            batPro.StartInfo.FileName = batPath;
            batPro.StartInfo.UseShellExecute = true;
            batPro.StartInfo.CreateNoWindow = false;
            batPro.Start();
            batPro.WaitForExit();

        }
        /// <summary>
        /// Touches controls, so it must run on the UI thread. Example: 0.99 with remark "数据库" shows
        /// "正在安装数据库99%"; finished replaces the text and shows the start button.
        /// </summary>
        private void SetPercent(double value, bool finished = false, string remark = "")
        {
            if (string.IsNullOrEmpty(remark))
            {
                this.txtPercent.Text = "正在安装" + (value * 100).ToString("f0") + "%";
            }
            else
            {
                this.txtPercent.Text = "正在安装" + remark + (value * 100).ToString("f0") + "%";
            }

            if (finished)
            {
                this.txtPercent.Margin = new Thickness(0);
                this.gifImage.Visibility = Visibility.Hidden;
                this.txtPercent.Text = "安装完成";
                this.btnStartExe.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 设置快速启动
        /// </summary>
        /// <param name="filename"></param>
        private void CreateQuickStart(string filename)
        {
            try
            {   //写入启动项目
                // Writes the value under HKLM, which needs administrator rights; any failure is
                // ignored, leaving no autostart entry.
                Microsoft.Win32.RegistryKey lm = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey run = lm.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                run.SetValue("ParkSettingManage", filename);
                run.Close();
                lm.Close();
            }
            catch { }
        }
        /// <summary>
        /// 创建快捷方式
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="directory"></param>
        private void CreateShoutcut(string filename, string directory)
        {
            try
            {
                //保证文件夹存在；
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // The shortcut starts in DirPath so the executable finds its files by relative
                // path.
                WindowsShortcut.Shortcut shortcut = new WindowsShortcut.Shortcut();
                shortcut.Path = filename;
                shortcut.WorkingDirectory = DirPath;
                shortcut.Description = "智慧停车场管理系统V6.6";
                shortcut.Save(Path.Combine(directory, "智慧停车场管理系统V6.6.lnk"));
            }
            catch { }
        }
        /// <summary>
        /// Lets the borderless window be dragged with the left mouse button.
        /// </summary>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnmin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnStartExe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Path.Combine(DirPath, Rootfilename);

                // Waits at most 200 ms for the started program to become idle, then closes the
                // installer; start errors are ignored.
                Process process = Process.Start(info);
                //等待启动空闲状态后
                process.WaitForInputIdle(200);
                //关闭安装软件
                this.Close();
            }
            catch
            { }
        }

        //数据库点击，显示强制标志
        private void ChkSetUpDB_Click(object sender, RoutedEventArgs e)
        {
            // The force option is only visible while database install is checked; hiding it does
            // not uncheck it, but DoSetup ignores it without database install.
            chkQingzhiSetupdb.Visibility = chkSetUpDB.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        }

        //强制安装，提示。
        private void ChkQingzhiSetupdb_Click(object sender, RoutedEventArgs e)
        {
            if (chkQingzhiSetupdb.IsChecked == true)
            {
                // The dialog defaults to No; any answer other than Yes unchecks the force option.
                if (MessageBox.Show("开启强制安装时，软件将会删除已经存在的其它Mysql数据库。此操作不可逆，确定要继续么?", "强制安装提示", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    return;
                }
                else
                { chkQingzhiSetupdb.IsChecked = false; }

            }
        }
    }
}
