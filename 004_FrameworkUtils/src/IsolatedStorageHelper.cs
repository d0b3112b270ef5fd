/*
 * Keeps user settings in one XML document in the current user's isolated store, with one element
 * per setting inside a section element under an Option root. Each public property reads or writes
 * one value by passing a fixed section name, element name and, for reads, a default to the typed
 * Read and Write methods. Those methods load the whole file through ReadSettings and parse it with
 * XDocument. A read then returns one element's text; a write changes the tree and hands the full
 * text to SaveSettings, which replaces the file. Nothing is cached, so every getter call reads the
 * whole file and every setter call rewrites it.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Framework.Utils
{
    /// <summary>
    /// All members are static and work on the same single file, so there is no per-instance state;
    /// every caller in the process sees the same settings.
    /// </summary>
    public class IsolatedStorageHelper
    {

        /// <summary>
        /// This one name is used both to find the file and to open or create it, so every setting
        /// lives in this single file.
        /// </summary>
        static string ConfigFileName = "UserConfig.xml";

        /// <summary>
        /// Returns the file's text trimmed, an empty string when the file is absent, or null when
        /// any step throws. Callers treat empty as "nothing saved yet".
        /// </summary>
        private static string ReadSettings()
        {

            string str = "";

            try
            {
                // GetUserStoreForDomain returns a store scoped to the current user and the
                // application domain's identity, so another user or application gets a different
                // store.
                IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForDomain();
                // GetFileNames takes a search pattern, so passing the exact name returns either
                // that name or nothing; the loop below still checks for an exact match before
                // opening.
                string[] filenames = file.GetFileNames(IsolatedStorageHelper.ConfigFileName);

                foreach (string s in filenames)
                {
                    if (s == IsolatedStorageHelper.ConfigFileName)
                    {
                        // FileMode.Open needs the file to exist. The two using blocks close the
                        // reader and stream even if ReadToEnd throws, and the catch then turns the
                        // result into null.
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(IsolatedStorageHelper.ConfigFileName, FileMode.Open))
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                str = reader.ReadToEnd();
                            }
                        }
                    }

                }
            }
            catch
            {
                str = null;
            }
            // Trimming removes the line break that WriteLine adds in SaveSettings and any other
            // surrounding whitespace, so XDocument.Parse sees only the XML.
            return str == null ? null : str.Trim();
        }

        /// <summary>
        /// Replaces the whole file with str followed by a line break. FileMode.Create truncates an
        /// existing file, so any setting missing from str is gone. Exceptions are swallowed, so the
        /// caller cannot tell whether the write happened.
        /// </summary>
        private static void SaveSettings(string str)
        {

            try
            {
                IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForDomain();
                IsolatedStorageFileStream stream = new IsolatedStorageFileStream(IsolatedStorageHelper.ConfigFileName, FileMode.Create, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream);
                writer.WriteLine(str);
                // Flush pushes the writer's buffered text into the stream before the writer and
                // then the stream are closed.
                writer.Flush();
                writer.Close();
                stream.Close();
                file.Close();
            }
            catch
            {

            }
        }

        /// <typeparam name="T">泛型只支持Int String Bool三种类型</typeparam>
        public static bool Write<T>(string section, string name, T value)
        {
            XDocument doc = null;

            try
            {
                // A null here means the existing file could not be read. Returning false at this
                // point keeps an unreadable file from being replaced by a document that holds only
                // the new value.
                string content = ReadSettings();
                if (content == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(content))
                {
                    // With no file stored yet, a fresh document starts with the Option root, which
                    // every later read and write navigates from through doc.Root.
                    doc = new XDocument(new XElement("Option"));
                }
                else
                {
                    // Text that is not well-formed XML throws here and the method returns false,
                    // leaving the file as it was.
                    doc = XDocument.Parse(content);
                }

                // There are three cases. A missing section is added with the setting inside it. An
                // existing section without the element gets the element appended. An existing
                // element has its value replaced. Element looks up the first child whose name
                // matches exactly, case included. Example: writing section Shortcutkeys, name
                // OutShortcutkey and value Return to an empty store gives
                // <Option><Shortcutkeys><OutShortcutkey>Return</OutShortcutkey></Shortcutkeys></Option>.
                if (doc.Root.Element(section) == null)
                {
                    // XElement turns an int or bool value into text using XML conversion, so true
                    // is stored as "true" and 60 as "60". The section and name must be valid XML
                    // names; otherwise XElement throws and Write returns false.
                    doc.Root.Add(new XElement(section, new XElement(name, value)));
                }
                else
                {
                    if (doc.Root.Element(section).Element(name) == null)
                    {
                        doc.Root.Element(section).Add(new XElement(name, value));
                    }
                    else
                    {
                        doc.Root.Element(section).Element(name).SetValue(value);
                    }
                }

                // doc.ToString() produces indented XML without a declaration, and that text
                // becomes the entire new file content.
                SaveSettings(doc.ToString());
                // True only means the document was built and passed to SaveSettings. SaveSettings
                // hides its own failures, so true does not prove the file was written.
                return true;
            }
            catch (Exception)
            {
                // Catches parse errors, invalid XML names and any other failure while building the
                // tree; in each case the stored file is not touched.
                return false;
            }
        }

        public static bool WriteString(string section, string name, string value)
        {
            return Write<string>(section, name, value);
        }


        /// <summary>
        /// The int is stored as plain decimal text, which ReadInt turns back into a number with
        /// int.Parse.
        /// </summary>
        public static bool WriteInt(string section, string name, int value)
        {
            return Write<int>(section, name, value);
        }


        /// <summary>
        /// The bool is stored as "true" or "false". bool.Parse in ReadBool accepts both, since it
        /// ignores case.
        /// </summary>
        public static bool WriteBool(string section, string name, bool value)
        {
            return Write<bool>(section, name, value);
        }


        public static string ReadString(string section, string name, string defaultValue)
        {
            string content = ReadSettings();
            // A missing file (empty string) and a failed read (null) both lead to the default,
            // without any parsing.
            if (string.IsNullOrEmpty(content))
            {
                return defaultValue;
            }

            try
            {
                XDocument doc = XDocument.Parse(content);

                // A missing section returns the default here. A missing element inside an existing
                // section makes Element(name) null, so .Value throws NullReferenceException and
                // the catch returns the default instead.
                if (doc.Root.Element(section) == null)
                {
                    return defaultValue;
                }

                // Value is the element's text as stored and is not trimmed; only the file as a
                // whole was trimmed by ReadSettings.
                return doc.Root.Element(section).Element(name).Value;
            }
            catch (Exception)
            {
                // Also reached when the stored text is not well-formed XML, so a damaged file
                // reads as all defaults.
                return defaultValue;
            }

        }

        public static int ReadInt(string section, string name, int defaultValue)
        {
            // The default travels as text and is parsed back. With nothing stored, a default of 60
            // becomes "60" and then 60. A stored value must be integer text; any exception from
            // int.Parse reaches the caller.
            return int.Parse(ReadString(section, name, defaultValue.ToString()));
        }

        public static bool ReadBool(string section, string name, bool defaultValue)
        {
            // defaultValue.ToString() gives "True" or "False", while WriteBool stores "true" or
            // "false". bool.Parse reads all four, and any other stored text makes it throw to the
            // caller.
            return bool.Parse(ReadString(section, name, defaultValue.ToString()));
        }


        public static List<string> Users
        {
            get
            {
                List<string> myList = new List<string>();
                // The list is kept as one string joined by '@'. Split on an empty or missing value
                // returns a single empty string, so the list then holds one element "" rather than
                // none. For example, stored "a@b" gives [a, b].
                string str = ReadString("Users", "User", "");
                foreach (string s in str.Split('@'))
                {
                    myList.Add(s);
                }

                return myList;
            }

            set
            {
                string str = "";
                foreach (string s in value)
                {
                    // Each entry gets a trailing '@', and the final one is cut off below, so [a,
                    // b] becomes "a@b" and an empty list writes "". An entry that itself contains
                    // '@' comes back as separate entries.
                    str += s + "@";
                }

                if (!string.IsNullOrEmpty(str))
                {
                    str = str.Substring(0, str.Length - 1);
                }
                WriteString("Users", "User", str);
            }
        }

        public static Boolean IsCheckedPassword
        {
            get
            {
                // With default false, a missing or unreadable file reports false.
                return ReadBool("CheckPassWords", "CheckPassWord", false);
            }

            set
            {
                WriteBool("CheckPassWords", "CheckPassWord", value);
            }
        }

        public static Boolean IsUseMysqlDatabase
        {
            get
            {
                return ReadBool("IsUseMysqlDatabase", "IsUseMysqlDatabase", false);
            }

            set
            {
                WriteBool("IsUseMysqlDatabase", "IsUseMysqlDatabase", value);
            }
        }

		/// <summary>
		/// Holds one name in section LastUsers, separate from the '@'-joined list kept by Users.
		/// </summary>
		public static string User
        {
            get
            {
                return ReadString("LastUsers", "LastUser", "");
            }

            set
            {
                WriteString("LastUsers", "LastUser", value);
            }
        }

        public static string Password
        {
            get
            {
                return ReadString("LastUserPasswords", "LastUserPassword", "");
            }

            set
            {
                WriteString("LastUserPasswords", "LastUserPassword", value);
            }
        }

        /// <summary>
        /// The five shortcut properties share the Shortcutkeys section, each as its own element, so
        /// writing one leaves the others in place. Their defaults are returned as plain text, and
        /// nothing here checks them.
        /// </summary>
        public static string FreeOutShortcutkey
        {
            get
            {
                return ReadString("Shortcutkeys", "FreeOutShortcutkey", "F2");
            }

            set
            {
                WriteString("Shortcutkeys", "FreeOutShortcutkey", value);
            }
        }

        public static string OutShortcutkey
        {
            get
            {
                return ReadString("Shortcutkeys", "OutShortcutkey", "Return");
            }

            set
            {
                WriteString("Shortcutkeys", "OutShortcutkey", value);
            }
        }

        public static string EnterShortcutkey
        {
            get
            {
                return ReadString("Shortcutkeys", "EnterShortcutkey", "Space");
            }

            set
            {
                WriteString("Shortcutkeys", "EnterShortcutkey", value);
            }
        }

        public static string CancelOutShortcutkey
        {
            get
            {
                return ReadString("Shortcutkeys", "CancelOutShortcutkey", "Escape");
            }

            set
            {
                WriteString("Shortcutkeys", "CancelOutShortcutkey", value);
            }
        }

        public static string ExceptionOutShortcutkey
        {
            get
            {
                return ReadString("Shortcutkeys", "ExceptionOutShortcutkey", "F5");
            }

            set
            {
                WriteString("Shortcutkeys", "ExceptionOutShortcutkey", value);
            }
        }

        /// <summary>
        /// Reads and writes the same section and element as BaseSettingSystemStyle. The two differ
        /// only in the default returned when nothing is stored, so a value set through either one
        /// is returned by both.
        /// </summary>
        public static string BaseSystemStyle
        {
            get
            {
                return ReadString("BaseSystemStyle", "BaseSystemStyle", "#FF383D44@0");
            }

            set
            {
                WriteString("BaseSystemStyle", "BaseSystemStyle", value);
            }
        }

        /// <summary>
        /// Several settings share the SMSSettngs section. Lookups match names exactly, so this
        /// spelling must stay as it is for values already in the file to be found.
        /// </summary>
        public static string SendSMSPhone
        {
            get
            {
                return ReadString("SMSSettngs", "SendSMSPhone", "");
            }

            set
            {
                WriteString("SMSSettngs", "SendSMSPhone", value);
            }
        }

        public static int SendSMSTYPE
        {
            get
            {
                // With nothing stored this returns 0. A stored value is parsed by int.Parse in
                // ReadInt.
                return ReadInt("SMSSettngs", "SendSMSTYPE", 0);
            }

            set
            {
                WriteInt("SMSSettngs", "SendSMSTYPE", value);
            }
        }

        public static int CARStayTimeSendSMS
        {
            get
            {
                // With nothing stored, the getter returns 60 through ReadInt's text round trip.
                return ReadInt("SMSSettngs", "CARStayTimeSendSMS", 60);
            }
            set
            {
                WriteInt("SMSSettngs", "CARStayTimeSendSMS", value);
            }
        }
        
        public static string SendSMSAPPKEY
        {
            get
            {
                return ReadString("SMSSettngs", "SendSMSAPPKEY", "");
            }

            set
            {
                WriteString("SMSSettngs", "SendSMSAPPKEY", value);
            }
        }

        public static string SendSMSModeID
        {
            get
            {
                return ReadString("SMSSettngs", "SendSMSModeID", "");
            }

            set
            {
                WriteString("SMSSettngs", "SendSMSModeID", value);
            }
        }

        public static bool OpenCarLine
        {
            get
            {
                // Each bool property gets its own section named like its element, so writing it
                // never touches another setting's section.
                return ReadBool("OpenCarLine", "OpenCarLine", false);
            }

            set
            {
                WriteBool("OpenCarLine", "OpenCarLine", value);
            }
        }

        public static bool IsOpenCarBitChecked
        {
            get
            {
                return ReadBool("IsOpenCarBitChecked", "IsOpenCarBitChecked", false);
            }

            set
            {
                WriteBool("IsOpenCarBitChecked", "IsOpenCarBitChecked", value);
            }
        }

        public static bool IsStartLineCarChecked
        {
            get
            {
                return ReadBool("IsStartLineCarChecked", "IsStartLineCarChecked", false);
            }

            set
            {
                WriteBool("IsStartLineCarChecked", "IsStartLineCarChecked", value);
            }
        }

        public static bool IsPrintInOutInfo
        {
            get
            {
                return ReadBool("IsPrintInOutInfo", "IsPrintInOutInfo", false);
            }

            set
            {
                WriteBool("IsPrintInOutInfo", "IsPrintInOutInfo", value);
            }
        }

        public static bool AutoDisplayCarLineInfo
        {
            get
            {
                return ReadBool("AutoDisplayCarLineInfo", "AutoDisplayCarLineInfo", true);
            }

            set
            {
                WriteBool("AutoDisplayCarLineInfo", "AutoDisplayCarLineInfo", value);
            }
        }

        public static bool UseAnimationSwitchMenu
        {
            get
            {
                return ReadBool("UseAnimationSwitchMenu", "UseAnimationSwitchMenu", true);
            }

            set
            {
                WriteBool("UseAnimationSwitchMenu", "UseAnimationSwitchMenu", value);
            }
        }

        public static bool DisPlayQRCode
        {
            get
            {
                return ReadBool("DisPlayQRCode", "DisPlayQRCode", false);
            }

            set
            {
                WriteBool("DisPlayQRCode", "DisPlayQRCode", value);
            }
        }

        public static bool JianHangJuhePay
        {
            get
            {
                return ReadBool("JianHangJuhePay", "JianHangJuhePay", false);
            }

            set
            {
                WriteBool("JianHangJuhePay", "JianHangJuhePay", value);
            }
        }

        public static bool BluePlateNumberNoConfirm
        {
            get
            {
                // Unlike most settings, the element here is named Value, inside a section named
                // after the property.
                return ReadBool("BluePlateNumberNoConfirm", "Value", false);
            }

            set
            {
                WriteBool("BluePlateNumberNoConfirm", "Value", value);
            }
        }

        public static string PPbeidongPayUrl
        {
            get
            {
                return ReadString("PPbeidongPayUrl", "PPbeidongPayUrl", "");
            }

            set
            {
                WriteString("PPbeidongPayUrl", "PPbeidongPayUrl", value);
            }
        }

        public static string MinAndSecondPayUrl
        {
            get
            {
                return ReadString("MinAndSecondPayUrl", "MinAndSecondPayUrl", "");
            }

            set
            {
                WriteString("MinAndSecondPayUrl", "MinAndSecondPayUrl", value);
            }
        }

        public static string PPbeidongAPPid
        {
            get
            {
                return ReadString("PPbeidongAPPid", "PPbeidongAPPid", "");
            }

            set
            {
                WriteString("PPbeidongAPPid", "PPbeidongAPPid", value);
            }
        }

        public static string CarbitImagePath
        {
            get
            {
                // The default path is returned as text; nothing here checks that it exists.
                return ReadString("CarbitImagePath", "CarbitImagePath", "D:\\Img");
            }

            set
            {
                WriteString("CarbitImagePath", "CarbitImagePath", value);
            }
        }

        public static int AppAutoRestartTime
        {
            get
            {
                // Returns 5 when nothing is stored. Text that int.Parse rejects makes the getter
                // throw.
                return ReadInt("AppAutoRestartTime", "AppAutoRestartTime", 5);
            }
            set
            {
                WriteInt("AppAutoRestartTime", "AppAutoRestartTime", value);
            }
        }

        public static bool NoFeeModel
        {
            get
            {
                return ReadBool("NoFeeModel", "NoFeeModel", false);
            }
            set
            {
                WriteBool("NoFeeModel", "NoFeeModel", value);
            }
        }

        public static bool IsUploadXMZJJ
        {
            get
            {
                return ReadBool("IsUploadXMZJJ", "IsUploadXMZJJ", false);
            }
            set
            {
                WriteBool("IsUploadXMZJJ", "IsUploadXMZJJ", value);
            }
        }

        public static string CarDerateServicesIP
        {
            get
            {
                // Each of the four settings whose names start with CarDerateServices has a section
                // of its own named like its element, so none of them share a parent.
                return ReadString("CarDerateServicesIP", "CarDerateServicesIP", "127.0.0.1");
            }

            set
            {
                WriteString("CarDerateServicesIP", "CarDerateServicesIP", value);
            }
        }

        public static string CarDerateServicesDataBase
        {
            get
            {
                return ReadString("CarDerateServicesDataBase", "CarDerateServicesDataBase", "SmartSystem");
            }

            set
            {
                WriteString("CarDerateServicesDataBase", "CarDerateServicesDataBase", value);
            }
        }

        public static string CarDerateServicesDataBaseUser
        {
            get
            {
                return ReadString("CarDerateServicesDataBaseUser", "CarDerateServicesDataBaseUser", "sa");
            }

            set
            {
                WriteString("CarDerateServicesDataBaseUser", "CarDerateServicesDataBaseUser", value);
            }
        }

        public static string CarDerateServicesDataBasePassword
        {
            get
            {
                return ReadString("CarDerateServicesDataBasePassword", "CarDerateServicesDataBasePassword", "1");
            }

            set
            {
                WriteString("CarDerateServicesDataBasePassword", "CarDerateServicesDataBasePassword", value);
            }
        }

        public static string CarDerateServicesImagePath
        {
            get
            {
                return ReadString("CarDerateServicesImagePath", "CarDerateServicesImagePath", "");
            }

            set
            {
                WriteString("CarDerateServicesImagePath", "CarDerateServicesImagePath", value);
            }
        }

        public static string CompanyName
        {
            get
            {
                return ReadString("CompanyName", "CompanyName", "");
            }

            set
            {
                WriteString("CompanyName", "CompanyName", value);
            }
        }

        public static int QueueCarRefreshTime
        {
            get
            {
                // Returns 10 when nothing is stored; no range is enforced on what is written.
                return ReadInt("QueueCarRefreshTime", "QueueCarRefreshTime", 10);
            }
            set
            {
                WriteInt("QueueCarRefreshTime", "QueueCarRefreshTime", value);
            }
        }

        public static string FirmCode
        {
            get
            {
                return ReadString("FirmCode", "FirmCode", "");
            }

            set
            {
                WriteString("FirmCode", "FirmCode", value);
            }
        }

        /// <summary>
        /// Shares its storage with BaseSystemStyle; only this default differs.
        /// </summary>
        public static string BaseSettingSystemStyle
        {
            get
            {
                return ReadString("BaseSystemStyle", "BaseSystemStyle", "#FF031D3E@0");
            }

            set
            {
                WriteString("BaseSystemStyle", "BaseSystemStyle", value);
            }
        }

        public static string LiftTalkServicesIP
        {
            get
            {
                // The LiftTalk settings follow the same pattern, with one section per value.
                return ReadString("LiftTalkServicesIP", "LiftTalkServicesIP", "127.0.0.1");
            }

            set
            {
                WriteString("LiftTalkServicesIP", "LiftTalkServicesIP", value);
            }
        }

        public static string LiftTalkServicesDataBase
        {
            get
            {
                return ReadString("LiftTalkServicesDataBase", "LiftTalkServicesDataBase", "liftTalkSystem");
            }

            set
            {
                WriteString("LiftTalkServicesDataBase", "LiftTalkServicesDataBase", value);
            }
        }

        public static string LiftTalkServicesDataBaseUser
        {
            get
            {
                return ReadString("LiftTalkServicesDataBaseUser", "LiftTalkServicesDataBaseUser", "root");
            }

            set
            {
                WriteString("LiftTalkServicesDataBaseUser", "LiftTalkServicesDataBaseUser", value);
            }
        }

        public static string LiftTalkServicesDataBasePassword
        {
            get
            {
                return ReadString("LiftTalkServicesDataBasePassword", "LiftTalkServicesDataBasePassword", "123456");
            }

            set
            {
                WriteString("LiftTalkServicesDataBasePassword", "LiftTalkServicesDataBasePassword", value);
            }
        }


        public static string LastBackUpDataBaseTime
        {
            get
            {
                // Kept as a free-form string; nothing here parses it or checks its format.
                return ReadString("LastBackUpDataBaseTime", "LastBackUpDataBaseTime", "");
            }

            set
            {
                WriteString("LastBackUpDataBaseTime", "LastBackUpDataBaseTime", value);
            }
        }

        public static string BackUpMysqlDataPath
        {
            get
            {
                return ReadString("BackUpMysqlDataPath", "BackUpMysqlDataPath", "");
            }

            set
            {
                WriteString("BackUpMysqlDataPath", "BackUpMysqlDataPath", value);
            }
        }

        public static bool IsAutoBackUpMysqlData
        {
            get
            {
                return ReadBool("IsAutoBackUpMysqlData", "IsAutoBackUpMysqlData", false);
            }

            set
            {
                WriteBool("IsAutoBackUpMysqlData", "IsAutoBackUpMysqlData", value);
            }
        }

        public static int MySqlBackupType
        {
            get
            {
                // Returns 0 when nothing is stored, and any integer can be written.
                return ReadInt("MySqlBackupType", "MySqlBackupType", 0);
            }

            set
            {
                WriteInt("MySqlBackupType", "MySqlBackupType", value);
            }
        }
        
        public static string CDSmartPlaceURL
        {
            get
            {
                return ReadString("CDSmartPlaceURL", "CDSmartPlaceURL", "");
            }

            set
            {
                WriteString("CDSmartPlaceURL", "CDSmartPlaceURL", value);
            }
        }

        public static string CDSmartPlaceAppkey
        {
            get
            {
                return ReadString("CDSmartPlaceAppkey", "CDSmartPlaceAppkey", "");
            }

            set
            {
                WriteString("CDSmartPlaceAppkey", "CDSmartPlaceAppkey", value);
            }
        }

        public static string CDSmartPlaceAppSecret
        {
            get
            {
                return ReadString("CDSmartPlaceAppSecret", "CDSmartPlaceAppSecret", "");
            }

            set
            {
                WriteString("CDSmartPlaceAppSecret", "CDSmartPlaceAppSecret", value);
            }
        }

        public static string ShanghaiBusCardCom
        {
            get
            {
                return ReadString("ShanghaiBusCardCom", "ShanghaiBusCardCom", "");
            }

            set
            {
                WriteString("ShanghaiBusCardCom", "ShanghaiBusCardCom", value);
            }
        }

        public static int ShanghaiBusCardParkNo
        {
            get
            {
                // Returns 0 when nothing is stored. The value goes through ReadInt, so stored text
                // must be an integer.
                return ReadInt("ShanghaiBusCardParkNo", "ShanghaiBusCardParkNo", 0);
            }

            set
            {
                WriteInt("ShanghaiBusCardParkNo", "ShanghaiBusCardParkNo", value);
            }
        }

        public static int IgnoreAppUpdateVersion
        {
            get
            {
                // Returns 0 when nothing is stored, the same as a stored 0.
                return ReadInt("IgnoreAppUpdateVersion", "IgnoreAppUpdateVersion", 0);
            }

            set
            {
                WriteInt("IgnoreAppUpdateVersion", "IgnoreAppUpdateVersion", value);
            }
        }

        public static string CCBPayURL
        {
            get
            {
                return ReadString("CCBPayURL", "CCBPayURL", "");
            }

            set
            {
                WriteString("CCBPayURL", "CCBPayURL", value);
            }
        }

        public static string CCBPayUnitID
        {
            get
            {
                return ReadString("CCBPayUnitID", "CCBPayUnitID", "");
            }

            set
            {
                WriteString("CCBPayUnitID", "CCBPayUnitID", value);
            }
        }

        public static string CCBPaySpotNo
        {
            get
            {
                return ReadString("CCBPaySpotNo", "CCBPaySpotNo", "");
            }

            set
            {
                WriteString("CCBPaySpotNo", "CCBPaySpotNo", value);
            }
        }

        public static string CCBPayParkNo
        {
            get
            {
                return ReadString("CCBPayParkNo", "CCBPayParkNo", "");
            }

            set
            {
                WriteString("CCBPayParkNo", "CCBPayParkNo", value);
            }
        }

        public static string CCBPaySerket
        {
            get
            {
                return ReadString("CCBPaySerket", "CCBPaySerket", "");
            }

            set
            {
                WriteString("CCBPaySerket", "CCBPaySerket", value);
            }
        }
         
        public static string CCBPayMqttIP
        {
            get
            {
                return ReadString("CCBPayMqttIP", "CCBPayMqttIP", "");
            }

            set
            {
                WriteString("CCBPayMqttIP", "CCBPayMqttIP", value);
            }
        }

        public static int CCBPayMqttPort
        {
            get
            {
                // Returns 1883 when nothing is stored. Any integer can be written, with no range
                // check.
                return ReadInt("CCBPayMqttPort", "CCBPayMqttPort", 1883);
            }

            set
            {
                WriteInt("CCBPayMqttPort", "CCBPayMqttPort", value);
            }
        }

        public static string CCBPayTocip
        {
            get
            {
                return ReadString("CCBPayTocip", "CCBPayTocip", "");
            }

            set
            {
                WriteString("CCBPayTocip", "CCBPayTocip", value);
            }
        }

        public static string CCBPayMqttUser
        {
            get
            {
                return ReadString("CCBPayMqttUser", "CCBPayMqttUser", "");
            }

            set
            {
                WriteString("CCBPayMqttUser", "CCBPayMqttUser", value);
            }
        }

        public static string CCBPayMqttPwd
        {
            get
            {
                return ReadString("CCBPayMqttPwd", "CCBPayMqttPwd", "");
            }

            set
            {
                WriteString("CCBPayMqttPwd", "CCBPayMqttPwd", value);
            }
        }

        public static string ICBCAutoPayUrl
        {
            get
            {
                return ReadString("ICBCAutoPayUrl", "ICBCAutoPayUrl", "");
            }

            set
            {
                WriteString("ICBCAutoPayUrl", "ICBCAutoPayUrl", value);
            }
        }

        public static string ICBCAutoPayKey
        {
            get
            {
                return ReadString("ICBCAutoPayKey", "ICBCAutoPayKey", "");
            }

            set
            {
                WriteString("ICBCAutoPayKey", "ICBCAutoPayKey", value);
            }
        }

        public static string ICBCAutoPayChantID
        {
            get
            {
                return ReadString("ICBCAutoPayChantID", "ICBCAutoPayChantID", "");
            }

            set
            {
                WriteString("ICBCAutoPayChantID", "ICBCAutoPayChantID", value);
            }
        }

        public static string ICBCAutoPayAppID
        {
            get
            {
                return ReadString("ICBCAutoPayAppID", "ICBCAutoPayAppID", "");
            }

            set
            {
                WriteString("ICBCAutoPayAppID", "ICBCAutoPayAppID", value);
            }
        }

        public static string ICBCAutoPayPrivateKey
        {
            get
            {
                return ReadString("ICBCAutoPayPrivateKey", "ICBCAutoPayPrivateKey", "");
            }

            set
            {
                WriteString("ICBCAutoPayPrivateKey", "ICBCAutoPayPrivateKey", value);
            }
        }

        public static string ICBCAutoPayChantEnterNo
        {
            get
            {
                return ReadString("ICBCAutoPayChantEnterNo", "ICBCAutoPayChantEnterNo", "");
            }
            set
            {
                WriteString("ICBCAutoPayChantEnterNo", "ICBCAutoPayChantEnterNo", value);
            }
        }

        public static string ETCAutoPayURL
        {
            get
            {
                // String settings like this return an empty string when nothing is stored, so
                // callers cannot tell an unset value from one set to empty.
                return ReadString("ETCAutoPayURL", "ETCAutoPayURL", "");
            }
            set
            {
                WriteString("ETCAutoPayURL", "ETCAutoPayURL", value);
            }
        }


        public static string UploadCarbitUrl
        {
            get
            {
                return ReadString("UploadCarbitUrl", "UploadCarbitUrl", "");
            }
            set
            {
                WriteString("UploadCarbitUrl", "UploadCarbitUrl", value);
            }
        }

        public static string DsfInoutCheckUrl
        {
            get
            {
                return ReadString("DsfInoutCheckUrl", "DsfInoutCheckUrl", "");
            }
            set
            {
                WriteString("DsfInoutCheckUrl", "DsfInoutCheckUrl", value);
            }
        }
        
        public static string SASPTUploadDataUrl
        {
            get
            {
                return ReadString("SASPTUploadDataUrl", "SASPTUploadDataUrl", "");
            }
            set
            {
                WriteString("SASPTUploadDataUrl", "SASPTUploadDataUrl", value);
            }
        }

        public static string SASPTUploadDataComSn
        {
            get
            {
                return ReadString("SASPTUploadDataComSn", "SASPTUploadDataComSn", "");
            }
            set
            {
                WriteString("SASPTUploadDataComSn", "SASPTUploadDataComSn", value);
            }
        }

        public static int SASPTUploadDataParkType
        {
            get
            {
                // Returns 1 when nothing is stored, unlike most int settings here, which default
                // to 0.
                return ReadInt("SASPTUploadDataParkType", "SASPTUploadDataParkType", 1);
            }
            set
            {
                WriteInt("SASPTUploadDataParkType", "SASPTUploadDataParkType", value);
            }
        }

        public static Boolean UseEnterVoice
        {
            get
            {
                // As with the other settings, each get re-reads and parses the whole file, and
                // each set rewrites it, even when the value has not changed.
                return ReadBool("UseEnterVoice", "UseEnterVoice", false);
            }

            set
            {
                WriteBool("UseEnterVoice", "UseEnterVoice", value);
            }
        }

    }
}
