/*
 * Holds upgrade scripts in memory as SqlContent objects, each with an ordered SqlItem list, and
 * writes a collection of them back to XML. The file has a configuration root, one SqlContent
 * element per script and one SqlItem child per statement.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace DBUpdataTool
{
    /// <summary>
    /// 升级脚本：UpdataDBSql.xml 中的一个 SqlContent 节点
    /// </summary>
    public class SqlContent
    {
        public SqlContent()
        {
            // SqlItems has a private setter, so this constructor is its only assignment and
            // callers always get a list.
            SqlItems = new ObservableCollection<SqlItem>();
        }

        /// <summary>
        /// 脚本名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 脚本语句，按顺序执行
        /// </summary>
        public ObservableCollection<SqlItem> SqlItems { get; private set; }

        /// <summary>
        /// 保存脚本文件，写出执行升级时读取的全部属性
        /// </summary>
        /// <param name="fileName">脚本文件</param>
        /// <param name="contents">脚本集合</param>
        public static void Save(string fileName, IEnumerable<SqlContent> contents)
        {
            XElement root = new XElement("configuration");
            foreach (SqlContent content in contents)
            {
                // Null text properties are written as empty attributes because XAttribute rejects
                // a null value; Version is an int and is written as its number.
                XElement xContent = new XElement("SqlContent",
                    new XAttribute("Name", content.Name ?? ""),
                    new XAttribute("Remark", content.Remark ?? ""),
                    new XAttribute("Date", content.Date ?? ""),
                    new XAttribute("UserName", content.UserName ?? ""),
                    new XAttribute("Version", content.Version));
                // Items are written in list order with Index stored as given; Save neither
                // renumbers nor sorts them.
                foreach (SqlItem item in content.SqlItems)
                {
                    xContent.Add(new XElement("SqlItem",
                        new XAttribute("Index", item.Index),
                        new XAttribute("Content", item.Content ?? "")));
                }
                root.Add(xContent);
            }
            // The whole file is replaced, so scripts not in contents are dropped from it; an empty
            // collection leaves just an empty configuration element.
            new XDocument(root).Save(fileName);
        }
    }

    /// <summary>
    /// 脚本中的一条语句
    /// </summary>
    public class SqlItem
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 语句内容
        /// </summary>
        public string Content { get; set; }
    }
}
