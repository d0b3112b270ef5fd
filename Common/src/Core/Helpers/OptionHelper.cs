using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using MySql.Data.MySqlClient;

namespace Common.Core.Helpers
{
    /// <summary>
    /// 程序选项：数据库连接保存在程序目录下的 Option.config（安装程序保留的文件）中，
    /// 格式为 Option/MySql/ConnectionString。MySql* 各项由连接字符串得出。
    /// </summary>
    public static class OptionHelper
    {
        /// <summary>
        /// One lock serves the getter, the setter and GetOption. Monitor is reentrant, so the
        /// getter can call GetOption while holding it.
        /// </summary>
        private static readonly object lockfile = new object();
        private static string _ConnectionString;

        /// <summary>
        /// Option.config 的完整路径
        /// </summary>
        private static string ConfigFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Option.config"); }
        }

        /// <summary>
        /// 数据库连接字符串；未保存过时为空字符串。赋值即写入 Option.config。
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                lock (lockfile)
                {
                    // The first read is cached, including an empty result. Edits to the file made
                    // outside the setter are not seen until the process restarts.
                    if (_ConnectionString == null)
                    {
                        _ConnectionString = GetOption("MySql/ConnectionString", "");
                    }
                    return _ConnectionString;
                }
            }
            set
            {
                lock (lockfile)
                {
                    // Other elements already in the file are kept. An Option root is created when
                    // the file is missing or cannot be read.
                    XDocument doc = LoadConfig();
                    if (doc == null || doc.Root == null)
                    {
                        doc = new XDocument(new XElement("Option"));
                    }
                    XElement mysql = doc.Root.Element("MySql");
                    if (mysql == null)
                    {
                        mysql = new XElement("MySql");
                        doc.Root.Add(mysql);
                    }
                    mysql.SetElementValue("ConnectionString", value ?? "");
                    doc.Save(ConfigFile);
                    // The cache changes only after Save succeeds. If the write throws, the old
                    // value stays in use.
                    _ConnectionString = value ?? "";
                }
            }
        }

        /// <summary>
        /// Option.config 中 Option/{name} 的值（name 可为 MySql/ConnectionString 这样的路径）；文件或该项不存在时为 defaultValue。
        /// </summary>
        public static string GetOption(string name, string defaultValue)
        {
            lock (lockfile)
            {
                try
                {
                    XDocument doc = LoadConfig();
                    // A malformed path or any read error ends in the catch below and yields
                    // defaultValue.
                    XElement e = doc != null ? doc.Root.XPathSelectElement(name) : null;
                    if (e != null)
                    {
                        return e.Value;
                    }
                }
                catch
                {
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// 读入 Option.config；文件不存在或读不出时为 null。调用方须持有 lockfile。
        /// </summary>
        private static XDocument LoadConfig()
        {
            try
            {
                if (File.Exists(ConfigFile))
                {
                    return XDocument.Load(ConfigFile);
                }
            }
            catch
            {
            }
            return null;
        }

        private static MySqlConnectionStringBuilder Builder
        {
            // The string is parsed anew on each access, so every MySql* getter follows the latest
            // saved connection string.
            get { return new MySqlConnectionStringBuilder(ConnectionString); }
        }

        /// <summary>
        /// 数据库服务器地址
        /// </summary>
        public static string MySqlDataSource
        {
            get { return Builder.Server; }
        }

        /// <summary>
        /// 数据库名
        /// </summary>
        public static string MySqlDatabase
        {
            get { return Builder.Database; }
        }

        /// <summary>
        /// 数据库登录名
        /// </summary>
        public static string MySqlLoginName
        {
            get { return Builder.UserID; }
        }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public static string MySqlPassword
        {
            get { return Builder.Password; }
        }

        /// <summary>
        /// 数据库端口；未保存连接时为 0。
        /// </summary>
        public static int MySqlPort
        {
            // An empty connection gives 0 instead of the builder's default port.
            get { return string.IsNullOrEmpty(ConnectionString) ? 0 : (int)Builder.Port; }
        }
    }
}
