/*
 * Hosts the Windows service. The constructor loads paths from two INI files and sets the log path.
 * OnStart starts one thread for the pipe server and one for the queue worker, and OnStop shuts
 * both down. The pipe threads queue file paths and signal the shared event; the queue worker then
 * wakes, quietly installs each queued .msi that lies under AppDataPath, and removes every handled
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace SACService
{
    class MyServiceAction : ServiceBase
    {

        private static MyNamedPipeServer m_MyNamedPipeServer;
        /// <summary>
        /// Set to 1 by OnStart and to 0 by OnStop; the queue worker checks it once per wake-up.
        /// </summary>
        private static int MyServiceStatus;

        public MyServiceAction()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            MyServiceDef.ConfigFilePath = string.Format(@"{0}\{1}",
                    Path.GetDirectoryName(assembly.Location),
                    MyServiceDef.ConfigFileName);

            // The config file beside the executable names the application INI, and the log path is
            // read from that second file, so these reads must stay in this order; a missing key
            // yields the empty default.
            MyServiceDef.AppIniFilePath = MyIni.ReadIni("info", "appinipath", "", MyServiceDef.ConfigFilePath);
            MyServiceDef.AppDataPath = MyIni.ReadIni("info", "appdatapath", "", MyServiceDef.ConfigFilePath);
            MyServiceDef.LogFilePath = MyIni.ReadIni("service", "logpath", "", MyServiceDef.AppIniFilePath);

            MyLog.LogPath = MyServiceDef.LogFilePath;

            MyLog.WriteLog("====== Service Init ======");
            MyLog.WriteLog(string.Format("AppIniFilePath: {0}", MyServiceDef.AppIniFilePath));
            MyLog.WriteLog(string.Format("AppDataPath: {0}", MyServiceDef.AppDataPath));
            MyLog.WriteLog(string.Format("ServiceLogFilePath: {0}", MyServiceDef.LogFilePath));
            MyLog.WriteLog("==========================");

            m_MyNamedPipeServer = new MyNamedPipeServer();
        }

        protected override void OnStart(string[] args)
        {
            base.OnStart(args);

            try
            {
                MyServiceStatus = 1; 

                MyLog.WriteLog("Service OnStart");

                Thread MyPipeThread = new Thread(MyPipeWorker);
                MyPipeThread.Start();

                Thread MyQueueThread = new Thread(MyQueueWorker);
                MyQueueThread.Start();
            }
            catch (System.Exception e)
            {
                MyLog.WriteLog(String.Format("<Exception> {0} ({1}.{2})", e.Message,
                    MethodInfo.GetCurrentMethod().DeclaringType.FullName,
                    MethodInfo.GetCurrentMethod().Name));
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            try
            {
                MyServiceStatus = 0;

                MyLog.WriteLog("Service OnStop");

                m_MyNamedPipeServer.Stop(); 
                MyMsgQueue.Clear();
                // Wakes the queue worker after the flag is 0 and the queue is cleared, so its loop
                // sees the flag and ends.
                MyLockEvent.m_MyLockEvent.Set();
            }
            catch
            {
            }
        }

        /// <summary>
        /// pipe.
        /// </summary>
        private static void MyPipeWorker()
        {
            MyLog.WriteLog("<<< Start MyPipeWorker.");

            // Blocks this thread until every pipe server thread has ended.
            m_MyNamedPipeServer.Start();

            MyLog.WriteLog(">>> Quit MyPipeWorker.");
        }

        /// <summary>
        /// queue.
        /// </summary>
        private static void MyQueueWorker()
        {
            MyLog.WriteLog("<<< Start MyQueueWorker.");

            while(MyServiceStatus == 1)
            {
                MyLog.WriteLog("Queue: Lock.");
                MyLockEvent.m_MyLockEvent.WaitOne();

                MyLog.WriteLog("Queue: Unlock.");

                MyLog.WriteLog(string.Format("Queue Count: {0}", MyMsgQueue.Count().ToString()));

                // Drains every entry present at this wake-up, including entries added while an
                // install runs.
                while (MyMsgQueue.Count() > 0)
                {
                    string sFile = MyMsgQueue.GetFirstData();
                    string sExt = Path.GetExtension(sFile);

                    MyLog.WriteLog(string.Format("Queue Data1: {0}", sFile));
                    // Other entries, such as a .txt path or a path outside AppDataPath, are only
                    // logged and removed. ToLower lets .MSI match as well.
                    if (sExt.ToLower() == ".msi" && IsInAppDataPath(sFile))
                    {
                        MyLog.WriteLog("Queue: Installing...");
                        if (MyInstaller.RunMsiFile(sFile, true))
                            MyLog.WriteLog("Queue: Install Finish.");
                        else
                            MyLog.WriteLog("Queue: Install Failed.");
                    }
                    // The entry is removed after handling, whether the install succeeded or not.
                    MyMsgQueue.RemoveFirstData();
                }
            }

            MyLog.WriteLog(">>> Quit MyQueueWorker.");
        }

        /// <summary>
        /// Any local user can write to the pipe: only packages inside AppDataPath are installed.
        /// </summary>
        private static bool IsInAppDataPath(string sFile)
        {
            try
            {
                // The trailing separator keeps a sibling such as C:\Data2\a.msi from matching
                // C:\Data, and GetFullPath resolves .. segments before the prefix test.
                string sFolder = Path.GetFullPath(MyServiceDef.AppDataPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(sFile).StartsWith(sFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // A path that GetFullPath rejects, such as one with invalid characters, counts as
                // outside.
                return false;
            }
        }
    }
}
