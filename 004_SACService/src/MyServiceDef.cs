using System;

using System.ServiceProcess;

namespace SACService
{
    class MyServiceDef
    {
        /// <summary>
        /// Service name.
        /// </summary>
        public static string ServiceName;

        /// <summary>
        /// Display name.
        /// </summary>
        public static string DisplayName;

        /// <summary>
        /// Description.
        /// </summary>
        public static string Description;

        /// <summary>
        /// Service configuration file.
        /// </summary>
        public static string ConfigFileName;

        /// <summary>
        /// Service configuration file path.
        /// </summary>
        public static string ConfigFilePath;
        
        /// <summary>
        /// Service start mode.
        /// </summary>
        public static ServiceStartMode StartMode;

        /// <summary>
        /// Service account.
        /// </summary>
        public static ServiceAccount Account;

        /// <summary>
        /// Application ini file path.
        /// </summary>
        public static string AppIniFilePath;

        /// <summary>
        /// Application data path.
        /// </summary>
        public static string AppDataPath;

        /// <summary>
        /// Log file path.
        /// </summary>
        public static string LogFilePath;

        static MyServiceDef()
        {
            ServiceName = "SACService";
            DisplayName = ServiceName;
            Description = ServiceName;

            ConfigFileName = "Config.ini";
            StartMode = ServiceStartMode.Automatic;
            Account = ServiceAccount.LocalSystem;

            ConfigFilePath = "";

            AppIniFilePath = "";
            AppDataPath = "";
            LogFilePath = "";

            if (string.IsNullOrEmpty(ServiceName))
            {
                ServiceName = Environment.GetCommandLineArgs()[0];
            }

            if (string.IsNullOrEmpty(DisplayName))
            {
                DisplayName = ServiceName;
            }

            if (string.IsNullOrEmpty(Description))
            {
                Description = ServiceName;
            }
        }
    }
}
