/*
 * Appends one line per message to the file named by LogPath, in UTF-16 text, creating the file's
 * folder first. Each line starts with the process id and a timestamp. A write that throws is
 * retried after a 10 ms pause, and an empty LogPath makes WriteLog do nothing.
 */
using System;
using System.Text;
using System.IO;

namespace SACService
{
    class MyLog
    {
        public static string LogPath
        {
            get;
            set;
        }

        /// <summary>
        /// Write log.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void WriteLog(string message)
        {
            // A write that keeps failing (a bad path, no rights) is given up after ten tries.
            for (int retry = 0; retry < 10; retry++)
            {
                try
                {
                    // LogPath stays empty until the service constructor sets it, so messages
                    // logged before then are dropped.
                    if (string.IsNullOrEmpty(LogPath))
                        break;

                    FileInfo fileInfo = new FileInfo(LogPath);
                    if (!fileInfo.Directory.Exists)
                        fileInfo.Directory.Create();

                    string logMessage = string.Format(@"({0}) {1:yyyy/MM/dd HH:mm:ss} => {2}",
                        System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), DateTime.Now, message);

                    logMessage += Environment.NewLine;

                    File.AppendAllText(LogPath, logMessage, Encoding.Unicode);
                }
                catch
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
                // Reached only after a successful append, and it ends the retry loop.
                break;
            }
        }
    }
}
