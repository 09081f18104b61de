/*
 * Tracks the scanners known to the machine in a shared dictionary and keeps it current as Windows
 * reports device changes through WMI. The constructor makes sure the Winmgmt service runs and
 * starts a Win32_DeviceChangeEvent watcher, so events can arrive on a WMI thread from then until
 * Free is called. Every refresh passes m_ScannerList by ref to the same CPublic steps in a fixed
 * order: registry list, install info, boot status, then scanner data. GetScannerList,
 * UpdateScannerList and the configuration-change handler serialize on m_LockWork and do nothing
 * once IsReadyClose is set, while the two Load methods narrow the list to one entry.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using LibAfx;

namespace LibScanner
{
    public class Scanner : ScannerBase
    {
        //  Public Variable
        public bool m_LogMode = false;
        //  Debug Msg Listening Mode 
        public bool IsBusy = false;
        //    Process State
        public bool IsReadyClose = false;
        //    Readt to close app
        public UsbDeviceChangeEvent ScannerCallback = null;
        //    USB Device Change Handle
        public ScannerDebugEvent ScannerDebugCallback = null;
        //    Debug Msg Handle
        public ManagementEventWatcher watcher;
        public WqlEventQuery query;
        //  WMI
        // Private Varialbe
        private Object m_LockWork = new object();
        //  Thread ps
        public Dictionary<string, ScannerInfo> m_ScannerList = new Dictionary<string, ScannerInfo>();
        /// <summary>
        /// Construction runs Init, so a new Scanner already has its WMI watcher running until Free
        /// is called.
        /// </summary>
        public Scanner()
        {
            Init();
        }

        ~Scanner()
        {
        }

        //  User Call
        public void Free()
        {
            // Stops the WMI device-change subscription started in Init, unhooks it and releases the
            // watcher; without it events can keep arriving after the host is done.
            if (watcher != null)
            {
                watcher.Stop();
                // A new delegate built from the same instance method compares equal to the one
                // added in Init, so this removal unhooks the original handler.
                watcher.EventArrived -= new EventArrivedEventHandler(HandleEvent);
                watcher.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the list from the registry, keeps only the entry keyed ModelName_SN, and
        /// returns true only if that entry survives the later refresh with a nonzero m_Boot; every
        /// false path leaves m_ScannerList empty.
        /// </summary>
        public bool LoadScannerData(string m_ModelName, string m_SN)
        {
            string m_SN_Key = "";
            //  Init Dictionary
            CPublic.GetRegScannerList(ref m_ScannerList);
            try
            {
                m_SN_Key = string.Format("{0}_{1}", m_ModelName, m_SN);
                // For model "AB" and serial "123" the key is "AB_123", matched exactly and
                // case-sensitively; a missing key throws KeyNotFoundException, which the catch
                // turns into an empty list and false.
                ScannerInfo m_Data = m_ScannerList[m_SN_Key];
                m_ScannerList.Clear();
                m_ScannerList.Add(m_SN_Key, m_Data);
            }
            catch
            {
                if (m_ScannerList != null)
                    m_ScannerList.Clear();
                return false;
            }
            CPublic.GetInstInfo(ref m_ScannerList);
            CPublic.UpdateDeviceBootStatus(ref m_ScannerList, "");
            CPublic.ReadScannerData(ref m_ScannerList);
            //  Update Scanner Information
            try
            {
                // If the refresh dropped the key, the indexer throws and the catch returns false;
                // a boot value of 0 is also treated as failure.
                if (m_ScannerList[m_SN_Key].m_STATUS.m_Boot == 0)
                {
                    m_ScannerList.Clear();
                    return false;
                }
            }
            catch
            {
                m_ScannerList.Clear();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the whole list, then returns the key of the first entry whose model part
        /// matches m_ModelName ignoring case and whose m_Boot is nonzero, leaving only that entry;
        /// with no such entry it empties the list and returns an empty string. Among several
        /// matches, dictionary enumeration order decides.
        /// </summary>
        public string LoadScannerDataEx(string m_ModelName, string m_SN)
        {
            //  Init Dictionary
            CPublic.GetRegScannerList(ref m_ScannerList);
            CPublic.GetInstInfo(ref m_ScannerList);
            CPublic.UpdateDeviceBootStatus(ref m_ScannerList, "");
            CPublic.ReadScannerData(ref m_ScannerList);
            try
            {
                foreach (KeyValuePair<string, ScannerInfo> m_Key in m_ScannerList)
                {
                    try
                    {
                        // The key is split at the first underscore only: "AB_123_X" gives "AB" and
                        // "123_X", so "ab" matches model "AB". An empty key yields no parts, the
                        // [0] index throws and the inner catch skips that entry.
                        if (m_Key.Key.Split(new string[] { "_" }, 2, StringSplitOptions.RemoveEmptyEntries)[0].ToLower() == m_ModelName.ToLower())
                        {   // Match Name
                            ScannerInfo m_Data = m_ScannerList[m_Key.Key];
                            if (m_Data.m_STATUS.m_Boot == 0)
                                continue;
                            // Clearing the dictionary mid-enumeration is followed directly by
                            // return, so the enumerator is never advanced again and does not
                            // throw.
                            m_ScannerList.Clear();
                            m_ScannerList.Add(m_Key.Key, m_Data);
                            return m_Key.Key;
                        }
                    }
                    catch (Exception) {}
                }
            }
            catch (Exception) { }
            m_ScannerList.Clear();
            return "";
        }

        /// <summary>
        /// Replaces m_ScannerList with a fresh dictionary instead of clearing it, so a reference
        /// taken earlier keeps the old entries.
        /// </summary>
        public void GetScannerList()
        {
            IsBusy = true;
            lock (m_LockWork)
            {
                if (IsReadyClose)
                {
                    IsBusy = false;
                    return;
                }
                //  Init Dictionary
                m_ScannerList = new Dictionary<string, ScannerInfo>();
                CPublic.GetRegScannerList(ref m_ScannerList);
                CPublic.GetInstInfo(ref m_ScannerList);
                //  Init Update Scanner Information
                CPublic.UpdateDeviceBootStatus(ref m_ScannerList, "");
                CPublic.ReadScannerData(ref m_ScannerList);
                //  Update Scanner Information
                if (m_LogMode)
                {
                    foreach (KeyValuePair<string, ScannerInfo> m_Key in m_ScannerList)
                    {
                        ScannerDebugCallback(m_Key.Key);
                    }
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Refreshes boot status and scanner data for the entries already listed, without reloading
        /// the registry list; exceptions from these steps are swallowed and the list keeps whatever
        /// state they left.
        /// </summary>
        public void UpdateScannerList()
        {
            IsBusy = true;
            lock (m_LockWork)
            {
                if (IsReadyClose)
                {
                    IsBusy = false;
                    return;
                }
                try
                {
                    //  Update Scanner Information
                    CPublic.UpdateDeviceBootStatus(ref m_ScannerList, "");
                    CPublic.ReadScannerData(ref m_ScannerList);
                }
                catch
                {
                    IsBusy = false;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Each nonempty DisplayName is followed by a comma: names "A" and "B" give "A,B,", and an
        /// empty list gives an empty string.
        /// </summary>
        public string GetTokenModelString()
        {
            string MessageString = "";
            foreach (KeyValuePair<string, ScannerInfo> m_List in m_ScannerList)
            {
                if (!string.IsNullOrEmpty(m_List.Value.m_InstInfo.DisplayName))
                    MessageString += m_List.Value.m_InstInfo.DisplayName + ",";
            }
            return MessageString;
        }
        
        /// <summary>
        /// Starts Winmgmt if needed and waits up to 30 s; WaitForStatus throws
        /// System.ServiceProcess.TimeoutException if it is not running by then, and that exception
        /// propagates out of the constructor.
        /// </summary>
        private void Init()
        {
            //  1.Check wmi first
            ServiceController m_service = new ServiceController("Winmgmt");
            if (m_service.Status != ServiceControllerStatus.Running)
            {
                TimeSpan m_timeOuts = TimeSpan.FromMilliseconds(30000.0);  // set timeout = 30s
                m_service.Start();
                m_service.WaitForStatus(ServiceControllerStatus.Running, m_timeOuts);
            }
            m_service.Close();
            query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent");
            watcher = new ManagementEventWatcher();
            watcher.EventArrived += new EventArrivedEventHandler(HandleEvent);   // EventArrived Declare Delegate
            watcher.Query = query;
            watcher.Start();
            //  2.Set watcher and start
        }

        /// <summary>
        /// Runs on a WMI worker thread, not the caller's thread, and takes m_LockWork while it reads
        /// and changes the scanner list.
        /// </summary>
        private void HandleEvent(object sender, EventArrivedEventArgs e)
        {
            //  Following Case should be considerate
            //  1.InstInfo
            //  2.Register Setting Scanner --> Pnp or not 
            //  3.LLD --> USB2.0 or USBIP Pipe
            string MessageString = "";
            string DeviceChangeKey = "";
			// Only EventType 1 is acted on in the switch below; the other codes produce debug text
			// at most.
			int EventType = int.Parse(e.NewEvent.GetPropertyValue("EventType").ToString()); 
            if (m_LogMode)
            {
                //  For Debug Message
                MessageString = "Win32_DeviceChangeEvent: ";
                switch (EventType)
                {
                    case 1:
                        MessageString += "Configuration Changed";
                        break;
                    case 2:
                        MessageString += "Device Arrival";
                        break;
                    case 3:
                        MessageString += "Device Removal";
                        break;
                    case 4:
                        MessageString += "Docking";
                        break;
                    default:
                        MessageString += "Unknown event type!";
                        break;
                }
                ScannerDebugCallback(MessageString);
            }
            switch (EventType)
            {
                case 1:
                    if (ScannerCallback != null)
                    {   // Callback Is Not Null
                        // The one-second sleep runs on the WMI event thread before the lock is
                        // taken, holding that thread at least that long on each configuration
                        // change.
                        Thread.Sleep(1000);
                        lock (m_LockWork)
                        {
                            //  Get Regster Scanner List
                            CPublic.GetRegScannerList(ref m_ScannerList);
                            CPublic.GetInstInfo(ref m_ScannerList);
                            if (CPublic.CheckDevIsChangeAndReLoad(m_ScannerList, ref DeviceChangeKey))
                            {   // If Device Arrival or Remove
                                // This break leaves the switch and releases the lock, skipping the
                                // update and the callback while closing.
                                if (IsReadyClose)
                                    break;
                                CPublic.UpdateDeviceBootStatus(ref m_ScannerList, DeviceChangeKey);
                                ScannerCallback("Update Scanner Information.", DeviceChangeKey);
                            }
                        }
                    }
                    break;
                case 2:   // Arrival
                case 3:   // Remove
                case 4:   // Docking
                default:
                    break;
            }
        }
        public delegate void ScannerDebugEvent(string m_MsgStr);
        public delegate void UsbDeviceChangeEvent(string m_MsgStr, string m_DeviceChangeKeyStr);
    }
}
