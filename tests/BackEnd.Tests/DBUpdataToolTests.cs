using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DBUpdataTool;
using MySql.Data.MySqlClient;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 数据库升级工具（002）：执行 UpdataDBSql.xml 的脚本、脚本编辑保存、数据库连接设置，在 MariaDB 测试库上。
    /// MainPageWin is a WPF Window and cannot be loaded here, so <see cref="Upgrade"/> repeats its
    /// LoadData, DoExecuteSql and ExecuteNonQuery step by step over 002's own SqlDataHelper and
    /// IsolatedStorageHelper.
    /// </summary>
    public class DBUpdataToolTests
    {
        private static readonly string Db = TestDatabase.Shared;

        /// <summary>
        /// One result line per statement, as MainPageWin shows them: "执行成功." or the error.
        /// </summary>
        private static List<string> Upgrade(string xmlName)
        {
            List<string> results = new List<string>();
            foreach (XElement contentElement in XDocument.Load(xmlName).Root.Elements("SqlContent"))
            {
                SqlContent content = new SqlContent();
                content.Name = contentElement.Attribute("Name").Value;
                content.Remark = contentElement.Attribute("Remark").Value;
                content.Date = contentElement.Attribute("Date").Value;
                content.UserName = contentElement.Attribute("UserName").Value;
                content.Version = int.Parse(contentElement.Attribute("Version").Value);
                foreach (XElement itemElement in contentElement.Elements("SqlItem"))
                {
                    content.SqlItems.Add(new SqlItem { Index = int.Parse(itemElement.Attribute("Index").Value), Content = itemElement.Attribute("Content").Value });
                }

                foreach (SqlItem item in content.SqlItems)
                {
                    string errorMsg = "";
                    using (SqlDataHelper sqldata = new SqlDataHelper(IsolatedStorageHelper.ConnectionString))
                    {
                        try
                        {
                            MySqlCommand mycommand = sqldata.GetSqlCommand(item.Content);
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception err)
                        {
                            errorMsg = err.Message;
                        }
                        sqldata.Close();
                    }
                    results.Add(string.IsNullOrEmpty(errorMsg) ? "执行成功." : errorMsg);
                }
            }
            return results;
        }

        private static int Count(string sql)
        {
            using (SqlDataHelper sqldata = new SqlDataHelper(Db))
            {
                return sqldata.GetItemInt(sql);
            }
        }

        private static string Xml(params string[] statements)
        {
            string file = Path.Combine(Path.GetTempPath(), "UpdataDBSql-" + Guid.NewGuid().ToString("N") + ".xml");
            StringBuilder items = new StringBuilder();
            for (int i = 0; i < statements.Length; i++)
            {
                items.Append(new XElement("SqlItem", new XAttribute("Index", i + 1), new XAttribute("Content", statements[i])));
            }
            File.WriteAllText(file, "<configuration><SqlContent Name=\"测试\" Remark=\"\" Date=\"2026-12-13\" UserName=\"test\" Version=\"2\">" + items + "</SqlContent></configuration>");
            return file;
        }

        /// <summary>
        /// The shipped UpdataDBSql.xml (copied beside the exe) runs on the database of the setting,
        /// every statement succeeds, and again on a second run, as after every login.
        /// </summary>
        [Fact]
        public void ShippedScriptsRunOnTheDatabaseEveryTime()
        {
            IsolatedStorageHelper.ConnectionString = Db;
            string shipped = Path.Combine(AppContext.BaseDirectory, "UpdataDBSql.xml");

            List<string> first = Upgrade(shipped);
            List<string> second = Upgrade(shipped);

            Assert.NotEmpty(first);
            Assert.All(first.Concat(second), r => Assert.Equal("执行成功.", r));
        }

        /// <summary>
        /// A failing statement reports the server's error and the statements after it still run.
        /// </summary>
        [Fact]
        public void FailingStatementReportsItsErrorAndTheRunGoesOn()
        {
            IsolatedStorageHelper.ConnectionString = Db;
            string file = Xml("DROP TABLE IF EXISTS t_dbtool_run",
                "CREATE TABLE t_dbtool_run (ID INT NOT NULL PRIMARY KEY)",
                "INSERT INTO t_dbtool_missing (ID) VALUES (1)",
                "INSERT INTO t_dbtool_run (ID) VALUES (1)");

            List<string> results = Upgrade(file);

            Assert.Equal(4, results.Count);
            Assert.Contains("t_dbtool_missing", results[2]);
            Assert.Equal(new[] { "执行成功.", "执行成功.", "执行成功." }, results.Where((r, i) => i != 2));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM t_dbtool_run"));
        }

        /// <summary>
        /// Scripts saved by the editor are read back by the upgrade: every attribute it requires is
        /// written, and a multi-line statement keeps its line breaks, so a "--" comment line does
        /// not swallow the statement after it.
        /// </summary>
        [Fact]
        public void EditorSavesScriptsTheUpgradeRuns()
        {
            IsolatedStorageHelper.ConnectionString = Db;
            SqlContent content = new SqlContent { Name = "编辑", Version = 3 };
            content.SqlItems.Add(new SqlItem { Index = 1, Content = "CREATE TABLE IF NOT EXISTS t_dbtool_edit (ID INT NOT NULL PRIMARY KEY)" });
            content.SqlItems.Add(new SqlItem { Index = 2, Content = "-- 重复执行时不再插入\nINSERT IGNORE INTO t_dbtool_edit (ID) VALUES (1)" });
            string file = Path.Combine(Path.GetTempPath(), "UpdataDBSql-" + Guid.NewGuid().ToString("N") + ".xml");
            SqlContent.Save(file, new[] { content });

            List<string> results = Upgrade(file);
            IEnumerable<string> reread = XDocument.Load(file).Root.Element("SqlContent").Elements("SqlItem").Select(x => x.Attribute("Content").Value);

            Assert.Equal(new[] { "执行成功.", "执行成功." }, results);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM t_dbtool_edit"));
            Assert.Equal(content.SqlItems.Select(i => i.Content), reread);
        }

        /// <summary>
        /// The connection-string setting round-trips through the isolated store, and the upgrade
        /// uses whatever was last saved: a wrong password fails every statement, with a message
        /// for each, until the right one is saved again.
        /// </summary>
        [Fact]
        public void UpgradeUsesTheSavedConnectionSetting()
        {
            MySqlConnectionStringBuilder builder = SqlStringHelper.GetSqlConnectionStringBuilder(Db);
            builder.Password = "wrong-password";
            string file = Xml("SELECT 1", "SELECT 2");

            IsolatedStorageHelper.ConnectionString = builder.ToString();
            Assert.Equal(builder.ToString(), IsolatedStorageHelper.ConnectionString);
            List<string> denied = Upgrade(file);

            IsolatedStorageHelper.ConnectionString = Db;
            Assert.Equal(Db, IsolatedStorageHelper.ConnectionString);
            List<string> allowed = Upgrade(file);

            Assert.Equal(2, denied.Count);
            Assert.All(denied, r => Assert.NotEqual("执行成功.", r));
            Assert.Equal(new[] { "执行成功.", "执行成功." }, allowed);
        }
    }
}
