/*
 * Runs the main window, which lists events newest first, together with a background thread that
 * wakes once a second. On each pass, Step compares the tick count with the intervals in Settings.
 * The local scanner refresh always runs; the ping, the status and job uploads, and the
 * download-and-install pass run only while the server is enabled. Every event goes through
 * AddEvent, which records it via CPublic.WriteEvent and shows it on the UI thread. Closing the
 * form stops the loop and frees the scanner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

using LibJson;
using LibPC;
using LibScanner;

namespace SAC
{
    /// <summary>
    /// The main window: the event list, and a background loop that watches the scanners and talks
    /// to the server at the intervals of Settings.
    /// </summary>
    public class MainForm : Form
    {
        internal DoubleBufferListView m_EventList;
        /// <summary>
        /// Replaced by a fresh snapshot after each install attempt in UpdateFiles.
        /// </summary>
        internal PC m_PC;
        internal Scanner m_Scanner;

        private Thread m_WorkThread;
        /// <summary>
        /// Volatile because the UI thread clears it in FormClosing while the work thread reads it
        /// on every pass.
        /// </summary>
        private volatile bool m_Running;
        /// <summary>
        /// Null until the first ping, so the first ping's result is always logged; after that, only
        /// changes between reachable and unreachable are.
        /// </summary>
        private bool? m_ServerOnline = null;
        /// <summary>
        /// The error code last seen per scanner key, used so an error event fires only when a
        /// scanner's code changes.
        /// </summary>
        private Dictionary<string, long> m_LastErrorCode = new Dictionary<string, long>();
        /// <summary>
        /// Scanner keys whose boot has already been handled; only the first boot of each key in
        /// this process can trigger a reset log.
        /// </summary>
        private HashSet<string> m_BootSeen = new HashSet<string>();

        public MainForm()
        {
            Text = Settings.SAC_TitleStr;
            Size = new Size(720, 420);

            m_EventList = new DoubleBufferListView();
            m_EventList.Dock = DockStyle.Fill;
            m_EventList.View = View.Details;
            m_EventList.FullRowSelect = true;
            m_EventList.Columns.Add("Group", 90);
            m_EventList.Columns.Add("Time", 140);
            m_EventList.Columns.Add("Event", 460);
            Controls.Add(m_EventList);

            // The PC snapshot and scanner list are read before the form is shown, so the start-up
            // event can report the scanner count and keys.
            m_PC = new PC();
            m_Scanner = new Scanner();
            m_Scanner.m_LogMode = Settings.m_LogMode;
            m_Scanner.ScannerCallback = (m_MsgStr, m_Key) => AddEvent("Scanner", string.Format("{0} ({1})", m_MsgStr, m_Key));
            m_Scanner.ScannerDebugCallback = (m_MsgStr) => { if (Settings.m_LogMode) EventLog.Write(m_MsgStr); };
            m_Scanner.GetScannerList();

            AddEvent("SAC", string.Format("{0} {1} started, {2} scanner(s): {3}", Settings.SAC_TitleStr, Settings.m_ApVersion,
                m_Scanner.m_ScannerList.Count, string.Join(", ", m_Scanner.m_ScannerList.Keys)));

            // The work thread starts on Load, when the window handle exists, because AddEvent
            // calls BeginInvoke from that thread. As a background thread, it does not keep the
            // process alive.
            Load += (sender, e) =>
            {
                m_Running = true;
                m_WorkThread = new Thread(WorkLoop) { IsBackground = true };
                m_WorkThread.Start();
            };
            // Clearing m_Running ends the loop at its next check, after at most one more pass. The
            // scanner is flagged as closing before Free is called.
            FormClosing += (sender, e) =>
            {
                m_Running = false;
                m_Scanner.IsReadyClose = true;
                m_Scanner.Free();
            };
        }

        /// <summary>
        /// Errors show white on firebrick and other events black on white; the time is local, to
        /// the second.
        /// </summary>
        public void AddEvent(string m_Group, string m_Event, bool m_IsError = false)
        {
            EventPack m_EventPack = new EventPack()
            {
                m_Group = m_Group,
                m_Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                m_Event = m_Event,
                m_TextColor = m_IsError ? Color.White : Color.Black,
                m_BackgroundColor = m_IsError ? Color.Firebrick : Color.White
            };

            CPublic.WriteEvent(m_EventPack);

            // AddEvent is called from both the UI and the work thread. From the work thread the
            // row is queued with BeginInvoke, which does not wait, so the worker is never blocked
            // by the UI.
            if (InvokeRequired)
                BeginInvoke(new Action<EventPack>(ShowEvent), m_EventPack);
            else
                ShowEvent(m_EventPack);
        }

        private void ShowEvent(EventPack m_EventPack)
        {
            ListViewItem m_Item = new ListViewItem(new string[] { m_EventPack.m_Group, m_EventPack.m_Time, m_EventPack.m_Event });
            m_Item.ForeColor = m_EventPack.m_TextColor;
            m_Item.BackColor = m_EventPack.m_BackgroundColor;
            // Inserting at index 0 keeps the newest event at the top.
            m_EventList.Items.Insert(0, m_Item);
        }

        /// <summary>
        /// Ticks start at 1 after the first one-second sleep, so an interval of 10 first fires
        /// about ten seconds after load. Time spent inside Step adds to the sleep, so ticks fall
        /// behind wall-clock seconds. An exception from a pass is swallowed, logged only in log
        /// mode, and the loop moves on to the next tick.
        /// </summary>
        private void WorkLoop()
        {
            uint m_Tick = 0;
            while (m_Running)
            {
                Thread.Sleep(1000);
                m_Tick++;
                try
                {
                    Step(m_Tick);
                }
                catch (Exception ex)
                {
                    if (Settings.m_LogMode) EventLog.Write(string.Format("[WorkLoop] {0}", ex));
                }
            }
        }

        private static bool IsDue(uint m_Tick, uint m_Interval)
        {
            // An interval of 0 is treated as 1, which means every tick. With an interval of 10,
            // ticks 10, 20 and 30 are due but tick 15 is not.
            return m_Tick % Math.Max(m_Interval, 1) == 0;
        }

        /// <summary>
        /// One second of the work loop; m_Tick counts the seconds.
        /// </summary>
        internal void Step(uint m_Tick)
        {
            // This refresh runs even with the server disabled; everything after the return needs
            // the server.
            if (IsDue(m_Tick, Settings.m_UpdateLocalInfoTime))
                UpdateLocalInfo();

            if (!Settings.m_EnableServer)
                return;

            // Intervals that fall on the same tick run in this order within one call: ping,
            // status, jobs, then files. With the default values, tick 10 runs all of them.
            if (IsDue(m_Tick, Settings.m_PingServerTime))
                PingServer();
            if (IsDue(m_Tick, Settings.m_SendServerTime))
            {
                SendStatus();
                SendJobs();
            }
            if (IsDue(m_Tick, Settings.m_DownloadInfoTime))
                UpdateFiles();
        }

        private void UpdateLocalInfo()
        {
            string message;
            m_Scanner.UpdateScannerList();

            // Iterates over a copy of the keys and looks each one up again, skipping any key no
            // longer in the list.
            foreach (string m_Key in m_Scanner.m_ScannerList.Keys.ToList())
            {
                ScannerInfo m_Info;
                if (!m_Scanner.m_ScannerList.TryGetValue(m_Key, out m_Info))
                    continue;

                long m_ErrorCode = m_Info.m_STATUS.m_ErrorCode;
                long m_LastCode;
                // An event needs a code that differs from the one stored for this key (or a key
                // seen for the first time), and CheckHwError must accept it. Over five passes with
                // codes 0, 9, 9, 0, 9, events fire on the second and fifth pass if 9 counts as a
                // hardware error.
                if ((!m_LastErrorCode.TryGetValue(m_Key, out m_LastCode) || m_LastCode != m_ErrorCode) && CPublic.CheckHwError(m_ErrorCode.ToString()))
                {
                    AddEvent("Scanner", string.Format("{0}: error {1}", m_Key, m_ErrorCode), true);
                    if (Settings.m_EnableServer)
                    {
                        bool bResult = CPublic.SendScannerEventlog2Server(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, m_Key, out message);
                        AddEvent("Server", string.Format("Event log of {0} sent: {1} {2}", m_Key, bResult, message), !bResult);
                    }
                }
                // Stored on every pass whether or not an event fired, so a repeated code stays
                // quiet.
                m_LastErrorCode[m_Key] = m_ErrorCode;

                // The key enters m_BootSeen before the server flag is checked, so a boot seen
                // while the server is disabled is not reported later in this run.
                if (m_Info.m_STATUS.m_Boot != 0 && m_BootSeen.Add(m_Key) && Settings.m_EnableServer)
                {
                    bool bResult = CPublic.SendScannerResetlog2Server(Settings.m_ServerIP, Settings.m_ServerPort, CPublic.GetScannerJsonStr(m_Scanner, m_PC, m_Key), out message);
                    AddEvent("Server", string.Format("Reset log of {0} sent: {1} {2}", m_Key, bResult, message), !bResult);
                }
            }
        }

        private void PingServer()
        {
            string message;
            MyMessage m_ServerInfo;
            bool bOnline = CPublic.ApiPing(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, out message, out m_ServerInfo);
            // Settings.m_ServerInfo keeps the last successful reply; a failed ping leaves it
            // unchanged.
            if (bOnline)
                Settings.m_ServerInfo = m_ServerInfo;

            if (m_ServerOnline != bOnline)
            {
                m_ServerOnline = bOnline;
                AddEvent("Server", bOnline
                    ? string.Format("Server {0}:{1} reached: {2} {3}", Settings.m_ServerIP, Settings.m_ServerPort, m_ServerInfo.ServerName, m_ServerInfo.ServerVersion)
                    : string.Format("Server {0}:{1} not reached: {2}", Settings.m_ServerIP, Settings.m_ServerPort, message), !bOnline);
            }
        }

        private void SendStatus()
        {
            string message;
            bool bResult = CPublic.SendScannerPC2Server(m_PC, m_Scanner, out message);
            if (!bResult) AddEvent("Server", string.Format("PC report failed: {0}", message), true);

            // The MAC address of the chosen interface, as hex digits without separators,
            // identifies this PC in each status report.
            string m_ID = m_PC.m_PCInfo.NetInterface.GetPhysicalAddress().ToString();
            foreach (KeyValuePair<string, ScannerInfo> m_Item in m_Scanner.m_ScannerList.ToList())
            {
                // Only scanners marked as booted in the last refresh get a status report.
                if (m_Item.Value.m_STATUS.m_Boot == 0)
                    continue;
                bResult = CPublic.SendScannerStatus2Server(Settings.m_ServerIP, Settings.m_ServerPort, m_ID, m_PC, m_Scanner, m_Item.Key, out message);
                if (!bResult) AddEvent("Server", string.Format("Status of {0} failed: {1}", m_Item.Key, message), true);
            }
        }

        private void SendJobs()
        {
            if (!Directory.Exists(Settings.m_JobQueueFolder))
                return;

            // Each *.json file in the queue is one job. It is deleted only after a successful
            // send, so a failed job is retried at the next send interval.
            foreach (string m_File in Directory.GetFiles(Settings.m_JobQueueFolder, "*.json"))
            {
                string message;
                bool bResult;
                string m_JsonContent = File.ReadAllText(m_File, CPublic.GetFileEncoding(m_File));

                JObject m_Job = null;
                // Text that does not parse as a JSON object leaves m_Job null and is sent as an
                // ordinary job.
                try { m_Job = JObject.Parse(m_JsonContent); } catch (Exception) { }

                // A job with a top-level "OCR" property goes to the OCR route. Its files are
                // uploaded only when the reply's Security block asks for it, and the upload does
                // not change bResult.
                if (m_Job != null && m_Job["OCR"] != null)
                {
                    MySecurityKeys m_Reply;
                    bResult = CPublic.SendScannerOcredjob(Settings.m_ServerIP, Settings.m_ServerPort, m_JsonContent, out message, out m_Reply);
                    if (bResult && m_Reply.Security != null && m_Reply.Security.UploadFile)
                        CPublic.UploadFiles(Settings.m_ServerIP, Settings.m_ServerPort, m_Reply.Security.FileUrl, MyJson.DeserializeObject<MyUploadfile>(m_JsonContent));
                }
                else
                {
                    bResult = CPublic.SendScannerJob2Server(m_JsonContent, out message);
                }

                AddEvent("Job", string.Format("{0} sent: {1} {2}", Path.GetFileName(m_File), bResult, message), !bResult);
                if (bResult)
                    File.Delete(m_File);
            }
        }

        private void UpdateFiles()
        {
            string message;
            if (!CPublic.UpdateDownloadListInfo(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, out message))
            {
                AddEvent("Update", string.Format("Update list failed: {0}", message), true);
                return;
            }
            // The items come from Settings.m_MyDownloadList; a null list or item array means
            // nothing to install this pass.
            if (Settings.m_MyDownloadList == null || Settings.m_MyDownloadList.MyListItem == null)
                return;

            foreach (MyDownloadItem m_Item in Settings.m_MyDownloadList.MyListItem)
            {
                // Only auto-install items that name a file are handled. Path.GetFileName drops any
                // folder part of File, so the copy lands directly in the download folder.
                if (m_Item.AutoInstalled == 0 || string.IsNullOrEmpty(m_Item.File))
                    continue;

                string m_SavePath = Path.Combine(Settings.m_DownloadFolder, Path.GetFileName(m_Item.File));
                // An existing copy whose MD5 equals Checksum is skipped as already installed; any
                // mismatch downloads and installs again.
                if (File.Exists(m_SavePath) && CPublic.CalculateMD5(m_SavePath) == m_Item.Checksum)
                    continue;

                bool bResult = CPublic.DownloadFile(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Item, m_SavePath, out message);
                AddEvent("Update", string.Format("{0} downloaded: {1} {2}", m_Item.File, bResult, message), !bResult);
                if (!bResult)
                    continue;

                bResult = Install(m_Item, m_SavePath);
                // After every install attempt, successful or not, the PC snapshot and scanner list
                // are read again so later passes see what changed.
                m_PC = new PC();
                m_Scanner.GetScannerList();
                AddEvent("Update", string.Format("{0} ({1}) installed: {2}", m_Item.Name, m_Item.FileType, bResult), !bResult);
            }
        }

        private bool Install(MyDownloadItem m_Item, string m_SavePath)
        {
            // MSI packages run directly, with the extension compared case-insensitively. Anything
            // else is unpacked into the cleared m_NewFolder and dispatched on FileType.
            if (Path.GetExtension(m_SavePath).ToLower() == ".msi")
                return CPublic.RunMsiFile(m_SavePath, true);

            CPublic.ClearupDirectory(Settings.m_NewFolder);
            if (!CPublic.ExtractFile(m_SavePath, Settings.m_NewFolder))
                return false;

            InfoItem m_InfoItem = new InfoItem()
            {
                Type = m_Item.FileType,
                Model = m_Item.TargetScanner,
                Version = m_Item.Version,
                VID = m_Item.VID,
                PID = m_Item.PID,
                LinkName = m_Item.Name,
                RegPath = InstallRegPath(m_Item.Name),
                FileSavePath = m_SavePath,
                ServerMyDownloadItem = m_Item
            };

            switch ((m_Item.FileType ?? "").ToUpper())
            {
                case "FW":
                    // Runs the first .exe found anywhere in the extracted tree; finding none
                    // counts as failure.
                    string m_ExeFile = Directory.GetFiles(Settings.m_NewFolder, "*.exe", SearchOption.AllDirectories).FirstOrDefault();
                    return m_ExeFile != null && CPublic.RunSetupFW(m_ExeFile);
                case "TWAIN":
                    return CPublic.RunSetupTWAIN(m_InfoItem, Settings.m_NewFolder);
                case "AP":
                    return CPublic.RunSetupAP(m_InfoItem, Settings.m_NewFolder);
                case "PATCH":
                    return CPublic.RunSetupApPatch(m_InfoItem, Settings.m_NewFolder);
                case "PROFILE":
                    return CPublic.RunUpdateProfile(m_InfoItem, Settings.m_NewFolder);
            }
            // An unknown or missing FileType returns false, even though the package was already
            // extracted.
            return false;
        }

        /// <summary>
        /// The registry path of the scanner's or the PC's install entry with this name; for a
        /// program not installed yet, the Uninstall key of that name.
        /// </summary>
        private string InstallRegPath(string m_Name)
        {
            // Installed scanners are checked first, by exact DisplayName, then the PC's program
            // list. A null name is looked up as "".
            foreach (ScannerInfo m_Info in m_Scanner.m_ScannerList.Values.ToList())
            {
                if (m_Info.m_InstInfo.DisplayName == m_Name)
                    return m_Info.m_InstInfo.RegPath;
            }

            INSTINFO m_InstInfo;
            return m_PC.m_PCInfo.InstApList.TryGetValue(m_Name ?? "", out m_InstInfo) ? m_InstInfo.RegPath
                : string.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}", m_Name);
        }
    }
}
