using Common.Core;
using Common.Core.Helpers;
using Common.Utilities.Helpers;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
#if !NOXML
using System.Xml.Linq;
#endif
using System.Threading;
using System.Diagnostics;

namespace ParkSettingManage.Task
{
    public class CheckAPPUpdateTask
    {
        const string Suffix = ".downloading";
        private static CheckAPPUpdateTask _Task = null;
        public static CheckAPPUpdateTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new CheckAPPUpdateTask();
            }
            return _Task;
        }

        public int UpdateVersion = 21;//默认更新版本
        /// <summary>
        /// 更新清单地址：Option.config 的 UpdateUrl 项
        /// </summary>
        string UpdateUrl = OptionHelper.GetOption("UpdateUrl", "https://updates.example/ParkingManageUpdate.xml");
        int WaitUpdateVersion = -1;
        int IgnoreAppUpdateVersion = 0;

        public CheckAPPUpdateTask()
        {
            IgnoreAppUpdateVersion = IsolatedStorageHelper.IgnoreAppUpdateVersion;
        }

        Logger _Loger = LogManager.GetLogger("检查更新");
        public Logger Loger
        {
            get { return _Loger; }
        }

        bool IsSilentChecked = true;

        /// <summary>
        /// 开始检查更新
        /// </summary>
        public void Start(bool isSilentChecked = true)
        {
            IsSilentChecked = isSilentChecked;
            Thread task = new Thread(StartChecked);
            task.IsBackground = true;
            task.Start();
        }

        public void ForceStart()
        {
            Thread task = new Thread(ForceStartChecked);
            task.IsBackground = true;
            task.Start();
        }

        private void ForceStartChecked()
        {
            if (IsDownLoading)
            {
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("正在下载更新...", MessageType.Warning);
                }));
                return;
            }

            try
            {
                string content = HttpHelper.Get(UpdateUrl, 30000);
                Loger.Info("获取更新文件:" + content);
                XDocument doc = XDocument.Parse(content);
                var pkRoot = doc.Root.Element("ParkingSetting");
                string downloadUrl = pkRoot.Attribute("DownloadUrl").Value;
                this.StartUpdate(downloadUrl);
            }
            catch (Exception ex)
            {
                Loger.Error("检查更新异常:", ex);
            }
        }

        /// <summary>
        /// 开始检查
        /// </summary>
        private void StartChecked()
        {
            if (IsDownLoading)
            {
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("正在下载更新...", MessageType.Warning);
                }));
                return;
            }

            try
            {
                string content = HttpHelper.Get(UpdateUrl, 30000);
                Loger.Info("获取更新文件:" + content);
                AppUpdateInfo info = new AppUpdateInfo();
                XDocument doc = XDocument.Parse(content);
                var pkRoot = doc.Root.Element("ParkingSetting");
                WaitUpdateVersion = pkRoot.Attribute("Version").Value.ToInt();
                if (WaitUpdateVersion <= UpdateVersion)
                {
                    if (!IsSilentChecked)
                    {
                        ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageHelper.Show("当前已是最新版本，无需更新", MessageType.Warning);
                        }));
                    }
                    return;
                }
                if (this.IgnoreAppUpdateVersion == WaitUpdateVersion)
                {
                    if (!IsSilentChecked)
                    {
                        ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageHelper.Show("当前已是最新版本，无需更新", MessageType.Warning);
                        }));
                    }
                    return;
                }
                info.Version = pkRoot.Attribute("AppVersion").Value;
                info.ForceUpdate = pkRoot.Attribute("ForceUpdate").Value.ToBoolean();
                info.Updatetime = pkRoot.Attribute("UpdateTime").Value;
                info.DownloadUrl = pkRoot.Attribute("DownloadUrl").Value;

                foreach (var node in pkRoot.Elements("UpdateDetail"))
                {
                    info.UpdateDetails.Add(node.Attribute("Content").Value);
                }
                ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    (ShareData.MainWindow as MainWindow).ShowUpdateInfo(info);
                }));
            }
            catch (Exception ex)
            {
                Loger.Error("检查更新异常:", ex);
            }
        }

        #region 下载更新

        public event Action<int> ShowDownloadPercent;

        /// <summary>
        /// 开始更新
        /// </summary>
        public void StartUpdate(string url)
        {
            DownLoadUrl = url;
            Thread task = new Thread(new ThreadStart(DoStartUpdate));
            task.IsBackground = true;
            task.Start();
        }

        /// <summary>
        /// 正在下载更新标志
        /// </summary>
        bool IsDownLoading = false;
        string DownLoadUrl = "";
        int ByteSize = 1024;

        private void DoStartUpdate()
        {
            IsDownLoading = true;
            string localFile = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "tempAppupdate");
            int result = DownloadFile(DownLoadUrl, (localFile));
            IsDownLoading = false;
            if (result != 0)
                ShowDownloadFailed();
        }

        private void ShowDownloadFailed()
        {
            ShareData.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageHelper.Show("下载更新失败", MessageType.Warning);
            }));
        }

        int DownloadFile(string url, string localfile)
        {
            int rtnint = 0;
            string localfileReal = localfile;
            string localfileWithSuffix = localfile + Suffix;
            try
            {
                long localLength = 0;
                FileStream localFstream = null;
                if (url == null ||
                    url == String.Empty ||
                    localfileReal == null ||
                    localfileReal == String.Empty)
                {
                    return 1;
                }

                long httpLength = GetHttpLength(url);
                if (httpLength == 0)
                {
                    return 2;
                }

                if (File.Exists(localfileReal))
                {
                    return 0;
                }

                if (File.Exists(localfileWithSuffix))
                {
                    localFstream = File.OpenWrite(localfileWithSuffix);
                    localLength = localFstream.Length;

                    if (localLength > httpLength)
                    {
                        localFstream.Close();
                        File.Delete(localfileWithSuffix);
                        localFstream = new System.IO.FileStream(localfileWithSuffix, System.IO.FileMode.Create);
                    }
                    else if (localLength == httpLength)
                    {
                        localFstream.Close();
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                        return 0;
                    }
                    else
                    {
                        localFstream.Seek(localLength, System.IO.SeekOrigin.Begin);
                    }
                }
                else
                {
                    localFstream = new System.IO.FileStream(localfileWithSuffix, System.IO.FileMode.Create);
                }

                HttpWebRequest myRequest = null;
                HttpWebResponse myResponse = null;
                try
                {
                    myRequest = (HttpWebRequest)WebRequest.Create(url);
                    if (localLength > 0)
                        myRequest.AddRange((int)localLength);
                    myResponse = (HttpWebResponse)myRequest.GetResponse();
                    if (localLength > 0 && myResponse.StatusCode != HttpStatusCode.PartialContent)
                    {
                        localFstream.SetLength(0);
                        localFstream.Seek(0, System.IO.SeekOrigin.Begin);
                        localLength = 0;
                    }

                    using (Stream ns = myResponse.GetResponseStream())
                    {
                        byte[] nbytes = new byte[ByteSize];
                        long totalDownloadedByte = localLength;
                        int nReadSize = 0;
                        while ((nReadSize = ns.Read(nbytes, 0, nbytes.Length)) > 0)
                        {
                            localFstream.Write(nbytes, 0, nReadSize);

                            totalDownloadedByte += nReadSize;

                            if (ShowDownloadPercent != null)
                                ShowDownloadPercent((int)(totalDownloadedByte * 100 / httpLength));
                        }

                    }

                }
                catch (Exception ex)
                {
                    Loger.Info("获取远程文件失败！exception：\n" + ex.ToString());
                    rtnint = 3;
                }
                finally
                {
                    if (localFstream != null)
                        localFstream.Close();
                    if (myResponse != null)
                        myResponse.Close();
                    if (myRequest != null)
                        myRequest.Abort();
                    if (rtnint == 0)
                        DownloadFileOk(localfileReal, localfileWithSuffix);
                }
            }
            catch (Exception ex)
            {
                Loger.Info("获取远程文件失败！exception：\n" + ex.ToString());
                rtnint = 4;
            }
            return rtnint;
        }

        void DownloadFileOk(string localfileReal, string localfileWithSuffix)
        {
            try
            {
                string realFileName = localfileReal + ".exe";
                if (File.Exists(realFileName))
                {
                    File.Delete(realFileName);
                }

                FileInfo finfo = new FileInfo(localfileWithSuffix);
                finfo.MoveTo(realFileName);

                string workingDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = realFileName;
                psi.WorkingDirectory = workingDir;
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                Loger.Error(ex.ToString());
            }
            finally
            {
                if (ShowDownloadPercent != null)
                    ShowDownloadPercent(100);
            }
        }

        long GetHttpLength(string url)
        {
            long length = 0;
            HttpWebRequest myRequest = null;
            HttpWebResponse myResponse = null;

            try
            {
                myRequest = (HttpWebRequest)WebRequest.Create(url);
                myResponse = (HttpWebResponse)myRequest.GetResponse();
                if (myResponse.StatusCode == HttpStatusCode.OK)
                    length = myResponse.ContentLength;
            }
            catch (Exception ex)
            {
                Loger.Info("获取远程文件大小失败！exception：\n" + ex.ToString());
            }
            finally
            {
                if (myResponse != null) myResponse.Close();

                if (myRequest != null) myRequest.Abort();
            }

            return length;
        }

        public void SetIgnoreAppUpdateVersion()
        {
            IgnoreAppUpdateVersion = WaitUpdateVersion;
            IsolatedStorageHelper.IgnoreAppUpdateVersion = IgnoreAppUpdateVersion;
        }

        #endregion
    }
}
