/*
 * Wraps the Win32 GetPrivateProfileString call to read a single INI value.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace LibAfx
{
    public class Afx
    {
        /// <summary>
        /// CharSet.Unicode passes section, key, default and path as UTF-16.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Read INI file.
        /// </summary>
        public static string AfxReadIni(string m_Section, string m_Key, string m_DefaultValue, string m_IniFile)
        {
            // A value longer than 1023 characters comes back cut to fit the buffer; a missing key
            // or file gives m_DefaultValue.
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(m_Section, m_Key, m_DefaultValue, temp, 1024, m_IniFile);
            return temp.ToString();
        }
    }
}
