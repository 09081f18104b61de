/*
 * Appends log lines, each prefixed with the process ID and a time, to up to two targets: one fixed
 * file at FilePath and a daily file under LogPath. Write sends each message to every target whose
 * path is set and does nothing when neither is. Each writer retries a failed append with a short
 * pause and in the end drops the message without telling the caller.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace SAC
{
    public static class EventLog
    {
        /// <summary>
        /// 記錄檔路徑
        /// </summary>
        public static string FilePath { get; set; }
        public static string LogPath { get; set; }

        /// <summary>
        /// 切割產生新的Log檔
        /// </summary>
        /// <param name="message"></param>
        public static void Write(String message)
        {
            if (string.IsNullOrEmpty(FilePath) == false)
                SimpleWrite(message);
            if (string.IsNullOrEmpty(LogPath) == false)
                WriteLog(message);
        }

        /// <summary>
        /// LOG 紀錄
        /// </summary>
        /// <param name="message"></param>
        private static void WriteLog(string message)
        {
            // A write that keeps failing (a bad path, no rights) is given up after ten tries.
            for (int retry = 0; retry < 10; retry++)
            {
                try
                {
                    if (string.IsNullOrEmpty(LogPath))
                        return;

                    // Builds LogPath\yyyy_MM\yyyy-MM-dd.txt from the current time, so a new file
                    // starts each day and a new folder each month.
                    string fileName = LogPath + string.Format(@"\{0:yyyy}_{0:MM}\{0:yyyy-MM-dd}.txt", DateTime.Now);
                    FileInfo f = new FileInfo(fileName);
                    // Creating the folder first lets the first write of a new month succeed, since
                    // AppendAllText creates a missing file but not its directory.
                    if (f.Directory.Exists == false)
                        f.Directory.Create();

                    // Only the time of day is stamped because the file name already holds the
                    // date; the process ID tells apart lines from several processes sharing one
                    // file.
                    string writeMsg = $"({Process.GetCurrentProcess().Id.ToString()}) {DateTime.Now:HH:mm:ss} => {message}";
                    writeMsg += Environment.NewLine;

                    // Lines are stored as UTF-16, so readers must open the file with that
                    // encoding.
                    File.AppendAllText(fileName, writeMsg, Encoding.Unicode);
                    return;
                }
                catch (Exception)
                {
                    // Every exception is swallowed; the pause gives another thread or process
                    // holding the file a moment to release it before the next try.
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
            }
        }

        /// <summary>
        /// 單純紀錄到一個檔案
        /// </summary>
        /// <param name="message"></param>
        private static void SimpleWrite(String message)
        {
            // A write that keeps failing (a bad path, no rights) is given up after ten tries.
            for (int retry = 0; retry < 10; retry++)
            {
                try
                {
                    if (string.IsNullOrEmpty(FilePath))
                        return;

                    FileInfo f = new FileInfo(FilePath);
                    if (f.Directory.Exists == false)
                        f.Directory.Create();

                    // The fixed file has no date in its name, so each line carries the full date
                    // as well as the time.
                    string writeMsg = $"({Process.GetCurrentProcess().Id.ToString()}) {DateTime.Now:yyyy/MM/dd HH:mm:ss} => {message}";
                    writeMsg += Environment.NewLine;

                    File.AppendAllText(FilePath, writeMsg, Encoding.Unicode);

                    return;
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
            }
        }
    }
}
