using System.Text;
using System.Runtime.InteropServices;

namespace SACService
{
    public class MyIni
    {
        /// <summary>
        /// Write INI file.
        /// </summary>
        /// <param name="section">Section.</param>
        /// <param name="key">Key.</param>
        /// <param name="val">Value.</param>
        /// <param name="filePath">INI file path.</param>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode)]
        protected static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Read INI file.
        /// </summary>
        /// <param name="section">Section.</param>
        /// <param name="key">Key.</param>
        /// <param name="filePath">INI file path.</param>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        protected static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Read INI file.
        /// </summary>
        /// <param name="m_Section">Section.</param>
        /// <param name="m_Key">Key.</param>
        /// <param name="m_DefaultValue">Value.</param>
        /// <param name="m_IniFile">INI file path.</param>
        public static string ReadIni(string m_Section, string m_Key, string m_DefaultValue, string m_IniFile)
        {
            StringBuilder temp = new StringBuilder(256);
            GetPrivateProfileString(m_Section, m_Key, m_DefaultValue, temp, 256, m_IniFile);
            return temp.ToString();
        }

        /// <summary>
        /// Write INI file.
        /// </summary>
        /// <param name="m_Section">Section.</param>
        /// <param name="m_Key">Key.</param>
        /// <param name="m_Value">Value.</param>
        /// <param name="m_IniFile">INI file path.</param>
        public static void WriteIni(string m_Section, string m_Key, string m_Value, string m_IniFile)
        {
            WritePrivateProfileString(m_Section, m_Key, m_Value, m_IniFile);
        }
    }
}
