/*
 * Keeps small typed settings in one XML document in the current user's isolated storage for this
 * domain, and exposes the database connection string through it. Every Write reads the whole
 * document, adds or updates the Option/section/name element, and saves the full text back. Every
 * Read parses the document again, so nothing is cached between calls. Reads fall back to the
 * caller's default when the file, section or key is missing or the stored text does not parse.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Linq;

namespace DBUpdataTool
{
    public class IsolatedStorageHelper
    {
        /// <summary>
        /// Both ReadSettings and SaveSettings address this one name, so settings saved under a
        /// different name are no longer read.
        /// </summary>
        static string ConfigFileName = "DBConfig.xml";
        #region 读取配置
        /// <summary>
        /// 取得本机用户范围隔离存储区的文件储存数据库配置
        /// </summary>
        /// <returns></returns>
        static string ReadSettings()
        {
            string str = "";
            try
            {
                IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForDomain();
                // GetFileNames takes a search pattern, and the exact-name check below keeps only
                // the file itself, so a missing file leaves str empty rather than null.
                string[] str2 = storeFile.GetFileNames(ConfigFileName);
                foreach (string strFile in str2)
                {
                    if (strFile != ConfigFileName)
                        continue;

                    using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(ConfigFileName, FileMode.Open))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            str = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                // Any failure to open the store or read the file becomes null, which Write treats
                // as a reason not to save.
                str = null;
            }
            // Returns an empty string when the file is missing, or null when it cannot be read.
            return str == null ? null : str.Trim();
        }
        /// <summary>
        ///  保存设置
        /// </summary>
        /// <param name="str"></param>
        static void SaveSettings(string str)
        {
            try
            {
                IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForDomain();
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // document with the text passed in.
                IsolatedStorageFileStream stream = new IsolatedStorageFileStream(ConfigFileName, FileMode.Create, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream);
                writer.WriteLine(str);
                writer.Flush();
                writer.Close();
                stream.Close();
                storeFile.Close();
            }
            catch { }
        }
        public static bool Write<T>(string section, string name, T value)
        {
            XDocument xDocument = null;
            try
            {
                string str = ReadSettings();
                // A null read returns false before anything is saved, so an unreadable store is
                // left as it was.
                if (str == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(str))
                {
                    xDocument = new XDocument(new XElement("Option"));
                }
                else
                {
                    xDocument = XDocument.Parse(str);
                }
                // Example: writing section "ConnectionString", name "ConnectionString", value "x"
                // into an empty store yields
                // <Option><ConnectionString><ConnectionString>x</ConnectionString></ConnectionString></Option>;
                // a later write with the same keys only changes the inner text.
                if (xDocument.Root.Element(section) == null)
                {
                    xDocument.Root.Add(new XElement(section, new XElement(name, value)));
                }
                else
                {
                    if (xDocument.Root.Element(section).Element(name) == null)
                    {
                        xDocument.Root.Element(section).Add(new XElement(name, value));
                    }
                    else
                    {
                        xDocument.Root.Element(section).Element(name).SetValue(value);
                    }
                }
                SaveSettings(xDocument.ToString());
            }
            catch (Exception)
            {
                // Malformed stored XML makes XDocument.Parse throw; the method returns false here
                // and the stored document is not rewritten.
                return false;
            }
            return true;
        }
        public static bool WriteString(string section, string name, string value)
        {
            return Write(section, name, value);
        }
        public static bool WriteInt(string section, string name, int value)
        {
            return Write(section, name, value);
        }
        public static bool WriteBool(string section, string name, Boolean value)
        {
            return Write(section, name, value);
        }
        /// <summary>
        /// Only the first matching section and key are read. If the section exists but the key does
        /// not, Element(name) is null and the exception returns defaultValue, the same as a missing
        /// section.
        /// </summary>
        public static string ReadString(string section, string name, string defaultValue)
        {
            string str = ReadSettings();
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            try
            {
                XDocument xDocument = XDocument.Parse(str);
                if (xDocument.Root.Element(section) == null)
                {
                    return defaultValue;
                }
                return xDocument.Root.Element(section).Element(name).Value;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
        public static int ReadInt(string section, string name, int defaultValue)
        {
            // The default passes through ReadString as text and is parsed back. A stored value
            // that is not integer text makes int.Parse throw to the caller.
            return int.Parse(ReadString(section, name, defaultValue.ToString()));
        }
        public static bool ReadBool(string section, string name, bool defaultValue)
        {
            // WriteBool stores "true" or "false", and bool.Parse accepts either case, so stored
            // values and the default both round-trip; any other stored text throws.
            return bool.Parse(ReadString(section, name, defaultValue.ToString()));
        }
        #endregion

        /// <summary>
        /// Every get reads isolated storage again and returns the built-in local MySQL string when
        /// nothing is stored. A set saves the value under a section and key that are both named
        /// ConnectionString.
        /// </summary>
        public static string ConnectionString 
        {
            get 
            {
                return ReadString("ConnectionString","ConnectionString", "server=127.0.0.1;database=pksystem;User Id=root;password=your_password;port=3306;Allow User Variables=True");
            }
            set 
            {
                WriteString("ConnectionString", "ConnectionString", value);
            }
        }
    }
}
