// Stand-in for MySqlBackup.NET's MySqlBackup class (the MySql.Data flavour is not served by
// NuGet). Only the members the settings program calls: the constructor over a MySqlCommand,
// ExportToFile, ImportFromFile and Dispose. Export and import do the real work over MySql.Data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using MySql.Data.Types;

namespace MySql.Data.MySqlClient
{
    /// <summary>
    /// 备份和还原 MySQL 数据库：导出为 SQL 文件（建表语句和 INSERT 语句），或重放这样的文件。
    /// 使用传入命令的连接，调用导出或导入前连接须已打开。
    /// </summary>
    public class MySqlBackup : IDisposable
    {
        /// <summary>
        /// An INSERT statement is closed once it reaches this many characters, so a large
        /// table is written as several statements under the server's packet limit.
        /// </summary>
        private const int MaxInsertLength = 512 * 1024;

        private readonly MySqlCommand _Command;

        /// <summary>
        /// 包装命令；命令的连接可以在之后设置。
        /// </summary>
        /// <param name="cmd">执行备份和还原语句的命令</param>
        public MySqlBackup(MySqlCommand cmd)
        {
            _Command = cmd;
        }

        /// <summary>
        /// 把当前连接的数据库的所有表（结构和数据）导出到 SQL 文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void ExportToFile(string filePath)
        {
            List<string> tables = new List<string>();
            _Command.CommandText = "SHOW FULL TABLES WHERE Table_type = 'BASE TABLE'";
            using (MySqlDataReader reader = _Command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tables.Add(reader.GetString(0));
                }
            }

            using (StreamWriter writer = new StreamWriter(filePath, false, new UTF8Encoding(false)))
            {
                writer.WriteLine("SET FOREIGN_KEY_CHECKS=0;");
                writer.WriteLine("SET SESSION sql_mode='NO_AUTO_VALUE_ON_ZERO';");
                foreach (string table in tables)
                {
                    string name = QuoteName(table);
                    _Command.CommandText = "SHOW CREATE TABLE " + name;
                    using (MySqlDataReader reader = _Command.ExecuteReader())
                    {
                        reader.Read();
                        writer.WriteLine();
                        writer.WriteLine("DROP TABLE IF EXISTS " + name + ";");
                        writer.WriteLine(reader.GetString(1) + ";");
                    }
                    ExportRows(writer, name);
                }
                writer.WriteLine();
                writer.WriteLine("SET FOREIGN_KEY_CHECKS=1;");
            }
        }

        /// <summary>
        /// Writes the rows of one table as INSERT statements of several rows each.
        /// </summary>
        private void ExportRows(StreamWriter writer, string name)
        {
            // MySql.Data reads CHAR(36) as Guid, which changes the letter case and fails on
            // text that is no Guid; such columns are selected through CONCAT to stay text.
            string[] columns;
            List<string> select = new List<string>();
            _Command.CommandText = "SELECT * FROM " + name + " LIMIT 0";
            using (MySqlDataReader reader = _Command.ExecuteReader())
            {
                columns = new string[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i] = QuoteName(reader.GetName(i));
                    select.Add(reader.GetFieldType(i) == typeof(Guid) ? "CONCAT(" + columns[i] + ")" : columns[i]);
                }
            }
            _Command.CommandText = "SELECT " + string.Join(",", select) + " FROM " + name;
            using (MySqlDataReader reader = _Command.ExecuteReader())
            {
                string head = "INSERT INTO " + name + " (" + string.Join(",", columns) + ") VALUES";
                StringBuilder sql = new StringBuilder();
                while (reader.Read())
                {
                    sql.Append(sql.Length == 0 ? head + "\n(" : ",\n(");
                    for (int i = 0; i < columns.Length; i++)
                    {
                        sql.Append(i == 0 ? "" : ",").Append(ToSqlValue(reader, i));
                    }
                    sql.Append(')');
                    if (sql.Length >= MaxInsertLength)
                    {
                        writer.WriteLine(sql.Append(';'));
                        sql.Clear();
                    }
                }
                if (sql.Length > 0)
                {
                    writer.WriteLine(sql.Append(';'));
                }
            }
        }

        /// <summary>
        /// Gives the SQL literal of one field. Dates are read as MySqlDateTime so that zero
        /// dates are written back as zero dates.
        /// </summary>
        private static string ToSqlValue(MySqlDataReader reader, int i)
        {
            if (reader.IsDBNull(i))
            {
                return "NULL";
            }
            if (reader.GetFieldType(i) == typeof(DateTime))
            {
                MySqlDateTime d = reader.GetMySqlDateTime(i);
                string date = string.Format("'{0:0000}-{1:00}-{2:00}", d.Year, d.Month, d.Day);
                return reader.GetDataTypeName(i) == "DATE" ? date + "'"
                    : date + string.Format(" {0:00}:{1:00}:{2:00}.{3:000000}'", d.Hour, d.Minute, d.Second, d.Microsecond);
            }
            object value = reader.GetValue(i);
            if (value is byte[] bytes)
            {
                return bytes.Length == 0 ? "''" : "0x" + Convert.ToHexString(bytes);
            }
            if (value is bool b)
            {
                return b ? "1" : "0";
            }
            if (value is TimeSpan t)
            {
                return string.Format("'{0}{1}:{2:mm\\:ss\\.ffffff}'", t < TimeSpan.Zero ? "-" : "", (long)Math.Abs(t.TotalHours), t);
            }
            if (value is IFormattable number && !(value is Guid))
            {
                return number.ToString(null, CultureInfo.InvariantCulture);
            }
            return QuoteString(value.ToString());
        }

        /// <summary>
        /// Quotes a string literal, escaping the characters MySQL treats specially.
        /// </summary>
        private static string QuoteString(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length + 2).Append('\'');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\0': sb.Append("\\0"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\x1a': sb.Append("\\Z"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.Append('\'').ToString();
        }

        private static string QuoteName(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>
        /// 执行 SQL 文件中的所有语句，还原到当前连接的数据库
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void ImportFromFile(string filePath)
        {
            // The file may change the session's sql_mode; the connection may go back to the
            // pool afterwards, so the mode it had is set again at the end.
            _Command.CommandText = "SELECT @@SESSION.sql_mode";
            string sqlMode = Convert.ToString(_Command.ExecuteScalar());
            try
            {
                foreach (string statement in SplitStatements(File.ReadAllText(filePath)))
                {
                    _Command.CommandText = statement;
                    _Command.ExecuteNonQuery();
                }
            }
            finally
            {
                _Command.CommandText = "SET SESSION sql_mode = @mode";
                _Command.Parameters.AddWithValue("@mode", sqlMode);
                _Command.ExecuteNonQuery();
                _Command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Splits a script at the semicolons that stand outside string literals, quoted names
        /// and comments. Line comments are dropped; block comments stay with their statement,
        /// so the server still runs /*! ... */ parts.
        /// </summary>
        private static List<string> SplitStatements(string script)
        {
            List<string> statements = new List<string>();
            StringBuilder sb = new StringBuilder();
            char quote = '\0';
            for (int i = 0; i < script.Length; i++)
            {
                char c = script[i];
                char next = i + 1 < script.Length ? script[i + 1] : '\0';
                if (quote != '\0')
                {
                    sb.Append(c);
                    if (c == '\\' && quote != '`' && next != '\0')
                    {
                        sb.Append(next);
                        i++;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                    sb.Append(c);
                }
                else if (c == '#' || (c == '-' && next == '-' && (i + 2 >= script.Length || char.IsWhiteSpace(script[i + 2]))))
                {
                    int end = script.IndexOf('\n', i);
                    i = end < 0 ? script.Length : end - 1;
                }
                else if (c == '/' && next == '*')
                {
                    int end = script.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? script.Length : end + 2;
                    sb.Append(script, i, end - i);
                    i = end - 1;
                }
                else if (c == ';')
                {
                    AddStatement(statements, sb);
                }
                else
                {
                    sb.Append(c);
                }
            }
            AddStatement(statements, sb);
            return statements;
        }

        private static void AddStatement(List<string> statements, StringBuilder sb)
        {
            string statement = sb.ToString().Trim();
            if (statement.Length > 0)
            {
                statements.Add(statement);
            }
            sb.Clear();
        }

        /// <summary>
        /// 释放备份对象；命令和连接由调用者释放。
        /// </summary>
        public void Dispose()
        {
        }
    }
}
