using System.IO.IsolatedStorage;
using Framework.Utils;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 用户设置(004 IsolatedStorageHelper)：程序写下的设置下次读取时还在，没有保存的设置取默认值。
    /// Each test starts from an empty UserConfig.xml in the test host's isolated store.
    /// </summary>
    public class FrameworkUtilsTests
    {
        public FrameworkUtilsTests()
        {
            IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForDomain();
            if (file.FileExists("UserConfig.xml"))
            {
                file.DeleteFile("UserConfig.xml");
            }
        }

        /// <summary>
        /// What LoginControl, MainWindow, CheckAPPUpdateTask and PlatenumberSearch save comes back
        /// on the next read, each under its own entry.
        /// </summary>
        [Fact]
        public void SettingsWrittenByTheProgramAreReadBack()
        {
            IsolatedStorageHelper.User = "admin";
            IsolatedStorageHelper.Password = "123456";
            IsolatedStorageHelper.IsCheckedPassword = true;
            IsolatedStorageHelper.LastBackUpDataBaseTime = "2024-05-01 08:30:00";
            IsolatedStorageHelper.BackUpMysqlDataPath = "/var/backup";
            IsolatedStorageHelper.IsAutoBackUpMysqlData = true;
            IsolatedStorageHelper.MySqlBackupType = 2;
            IsolatedStorageHelper.IgnoreAppUpdateVersion = 660;
            IsolatedStorageHelper.BaseSystemStyle = "#FF112233@1";
            IsolatedStorageHelper.WriteString("DefaultProvinces", "DefaultProvince", "粤");

            Assert.Equal("admin", IsolatedStorageHelper.User);
            Assert.Equal("123456", IsolatedStorageHelper.Password);
            Assert.True(IsolatedStorageHelper.IsCheckedPassword);
            Assert.Equal("2024-05-01 08:30:00", IsolatedStorageHelper.LastBackUpDataBaseTime);
            Assert.Equal("/var/backup", IsolatedStorageHelper.BackUpMysqlDataPath);
            Assert.True(IsolatedStorageHelper.IsAutoBackUpMysqlData);
            Assert.Equal(2, IsolatedStorageHelper.MySqlBackupType);
            Assert.Equal(660, IsolatedStorageHelper.IgnoreAppUpdateVersion);
            Assert.Equal("#FF112233@1", IsolatedStorageHelper.BaseSystemStyle);
            Assert.Equal("粤", IsolatedStorageHelper.ReadString("DefaultProvinces", "DefaultProvince", "京"));
        }

        /// <summary>
        /// Nothing saved, a missing section and a missing entry in a present section all give the
        /// caller's default.
        /// </summary>
        [Fact]
        public void UnsavedSettingsGiveTheDefaults()
        {
            Assert.Equal("京", IsolatedStorageHelper.ReadString("DefaultProvinces", "DefaultProvince", "京"));
            Assert.False(IsolatedStorageHelper.IsCheckedPassword);
            Assert.Equal(0, IsolatedStorageHelper.MySqlBackupType);
            Assert.Equal("#FF383D44@0", IsolatedStorageHelper.BaseSystemStyle);

            IsolatedStorageHelper.User = "admin";
            IsolatedStorageHelper.WriteString("DefaultProvinces", "Other", "x");
            Assert.Equal("京", IsolatedStorageHelper.ReadString("DefaultProvinces", "DefaultProvince", "京"));
            Assert.Equal("", IsolatedStorageHelper.Password);
        }

        /// <summary>
        /// LoginControl clears the saved password when "记住密码" is off: the shorter file that
        /// results still parses and keeps the other entries.
        /// </summary>
        [Fact]
        public void OverwritingAValueKeepsTheOthers()
        {
            IsolatedStorageHelper.User = "operator";
            IsolatedStorageHelper.Password = "a-rather-long-password-value";
            IsolatedStorageHelper.IsCheckedPassword = false;
            IsolatedStorageHelper.Password = "";

            Assert.Equal("", IsolatedStorageHelper.Password);
            Assert.Equal("operator", IsolatedStorageHelper.User);
            Assert.False(IsolatedStorageHelper.IsCheckedPassword);
        }
    }
}
