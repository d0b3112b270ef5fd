/*
 * Hosts the initialization wizard. A transition element first shows the choice control, then swaps
 * in the local-creation or platform-download control, or restores a MySQL backup in place. The
 * connection details given to the constructor are used only by that restore. Both creation
 * controls report completion to one handler, which sets DialogResult to true. A successful restore
 * does the same, and a failed restore leaves the window open with the error shown.
 */
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using Transitionals.Transitions;
using MySql.Data.MySqlClient;
using ParkSettingManage.Windows.InitData;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// InitTypeWin.xaml 的交互逻辑
    /// </summary>
    public partial class InitTypeWin : BaseWindow
    {
        /// <summary>
        /// These connection parts are read only by DoBackup when it builds the MySQL connection
        /// string.
        /// </summary>
        string IP;
        uint Port;
        string DataBase;
        string UserName;
        string Password;
        InitTypeControl _InitTypeControl = new InitTypeControl();
        InitFromLocalControl _InitFromLocalControl = new InitFromLocalControl();
        /// <summary>
        /// Building this control at field initialization subscribes it to the shared download task
        /// before the user has chosen anything.
        /// </summary>
        InitDataPlatFromControl _InitDataPlatFromControl = new InitDataPlatFromControl();
        public InitTypeWin(string ip, uint post, string dbbase, string username, string password)
        {
            InitializeComponent();

            IP = ip;
            Port = post;
            DataBase = dbbase;
            UserName = username;
            Password = password;




            _InitFromLocalControl.OnInitCompeleted += _InitFromLocalControl_OnInitCompeleted;
            // Both creation paths share one completion handler, so they finish the wizard the same
            // way.
            _InitDataPlatFromControl.OnInitCompeleted += _InitFromLocalControl_OnInitCompeleted;
            _InitTypeControl.OnChooseInitType += _InitTypeControl_OnChooseInitType;
            transitionElement.Content = _InitTypeControl;
            // Content swaps in transitionElement use a horizontal wipe.
            SetTran();
        }
        private void _InitFromLocalControl_OnInitCompeleted(object sender, EventArgs e)
        {
            // The download task is shared, so a wizard closed earlier hears its end too.
            if (!IsVisible)
            {
                return;
            }
            MessageHelper.Show("初始化完成", Framework.Utils.Enums.MessageType.WARNING, 5);
            // Setting DialogResult closes a window opened with ShowDialog and hands true back to
            // the caller.
            this.DialogResult = true;
        }


        private void _InitTypeControl_OnChooseInitType(int type)
        {
            // The codes match those sent by InitTypeControl; any other value is ignored.
            if (type == 0)
            {
                //本地生成数据
                transitionElement.Content = _InitFromLocalControl;
            }
            else if (type == 1)
            {
                transitionElement.Content = _InitDataPlatFromControl;
            }
            else if (type ==2)
            {
                //备份恢复
                this.IsEnabled = false;
                // DoBackup also toggles IsEnabled itself; this line re-enables the window even
                // after DoBackup returns.
                DoBackup();
                this.IsEnabled = true;
            }
        }
        private void DoBackup()
        {
            this.IsEnabled = false;
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            dialog.Filter = "数据库文件(*sql*)|*.sql*";//文件类型
            dialog.RestoreDirectory = true;//还原目录
            dialog.FilterIndex = 1;
            // ShowDialog returns a nullable bool that is false on cancel, so cancelling re-enables
            // the window and stops.
            if (!dialog.ShowDialog().Value)
            {
                this.IsEnabled = true;
                return;
            }

            try
            {

                string filePath = dialog.FileName;//备份还原文件
                string connstr = string.Format("server={0};user={1};pwd={2};database={3};port={4};",
                        IP,
                        UserName,
                        Password,
                        DataBase,
                        Port);
                // With convertzerodatetime, zero dates in the database are read as
                // DateTime.MinValue instead of failing.
                connstr += "charset=utf8;convertzerodatetime=true;";
                using (MySqlConnection conn = new MySqlConnection(connstr))
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // The command must get the connection and it must be opened before
                        // ImportFromFile runs the script from the chosen file.
                        using (MySqlBackup mb = new MySqlBackup(cmd))
                        {
                            cmd.Connection = conn;
                            conn.Open();
                            mb.ImportFromFile(filePath);
                            conn.Close();
                        }
                    }
                }

                this.IsEnabled = true;
                MessageHelper.Show("还原数据库成功", Framework.Utils.Enums.MessageType.WARNING, 5);
                // DialogResult is set only after a successful import; the catch block keeps the
                // window open.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                this.IsEnabled = true;
                MessageHelper.Show("还原数据库异常" + ex.Message, Framework.Utils.Enums.MessageType.WARNING, 5);
            }
        }




        void SetTran()
        {
            transitionElement.Transition = new HorizontalWipeTransition();
           
        }

       
    }
}
