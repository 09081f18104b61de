/*
 * Holds the program's settings as static fields shared by the UI and work threads. The values here
 * stand until CPublic.LoadSetting and RunSetting replace them, which Program does before creating
 * the main form. MainForm reads the intervals, server address and folders on each work-loop pass,
 * and writes m_ServerInfo after each successful ping.
 */
using LibJson;

namespace SAC
{
    /// <summary>
    /// The program's settings; CPublic.LoadSetting and RunSetting fill them.
    /// </summary>
    static class Settings
    {
        //  Defaults
        public static string SAC_TitleStr = "SAC";
        public static string SAC_DefaultIP = "localhost";
        public static string SAC_DefaultPort = "80";
        public static string SAC_DefaultEnable = "true";
        public static string SAC_DefaultLock = "false";

        //  Files and folders
        public static string m_SacFolder = "";
        public static string m_SacEventFolder = "";
        public static string m_SacLogFolder = "";
        public static string m_SacIni = "";
        public static string m_ConfigPath = "";
        public static string m_InstJobFile = "";
        public static string m_SacTodayEventFile = "";
        public static string m_ScannerErrorCodeIni = "";
        public static string m_JobQueueFolder = "";
        public static string m_DownloadFolder = "";
        public static string m_7ZipPath = "";
        public static string m_LanguageFolder = "";
        public static string m_LanguageFile = "";
        public static string m_RunFolder = "";
        public static string m_NewFolder = "";
        public static string m_ExeRunPath = "";
        public static string m_ApVersion = "";

        //  Server
        public static string m_ServerIP = "";
        public static string m_ServerPort = "";
        public static string m_EsServerUrl = "";
        /// <summary>
        /// When false, the work loop does only the local scanner refresh and makes no server call.
        /// </summary>
        public static bool m_EnableServer = false;
        public static bool m_Lock = false;
        public static bool m_Login = false;
        /// <summary>
        /// Replaced after each successful ping; a failed ping leaves the last value.
        /// </summary>
        public static MyMessage m_ServerInfo = new MyMessage();
        /// <summary>
        /// UpdateFiles installs nothing while this or its item list is null.
        /// </summary>
        public static MyDownload m_MyDownloadList = null;

        //  Intervals (seconds)
        public static uint m_UpdateLocalInfoTime = 1;
        /// <summary>
        /// Like m_UpdateLocalInfoTime, each interval counts work-loop ticks of about one second. A
        /// tick is due when it is a multiple of the value, and 0 acts as 1.
        /// </summary>
        public static uint m_SendServerTime = 10;
        public static uint m_DownloadInfoTime = 10;
        public static uint m_PingServerTime = 10;

        /// <summary>
        /// Copied into the Scanner once, when the main form is created, and read again for each
        /// debug message and each caught work-loop exception.
        /// </summary>
        public static bool m_LogMode = false;

        //  Web API routes
        public static string API_sys_hello = "";
        public static string API_user_auth = "";
        public static string API_scanner_pc = "";
        public static string API_scanner_job = "";
        public static string API_scanner_status = "";
        public static string API_scanner_eventlog = "";
        public static string API_scanner_resetlog = "";
        public static string API_scanner_updatefiles = "";
        public static string API_scanner_download = "";
        public static string API_scanner_updatefileusage = "";
        public static string API_security_keys = "";
        public static string API_scanner_ocredjob = "";
    }
}
