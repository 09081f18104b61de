/*
 * Finds the devices under the registry's imaging-device class key, matches them to installed
 * programs by model name, and queries each one through its own driver DLL. GetRegScannerList first
 * builds or prunes the shared dictionary. GetInstInfo, UpdateDeviceBootStatus and ReadScannerData
 * then each fill part of every entry, and ReadScannerData acts only on entries that the last
 * status refresh marked as booted. Every driver call goes through CallDriver, which loads the DLL,
 * picks protocol 200 or 100 by its exports, and unloads it again. CheckDevIsChangeAndReLoad
 * compares key sets across calls through the static m_LastKeys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace LibScanner
{
    /// <summary>
    /// Reads the scanners from the registry (imaging-device class key and the Uninstall entries)
    /// and from their drivers (protocol 200 AV* entry points, else protocol 100).
    /// </summary>
    class CPublic
    {
        private const string m_ImagingDeviceKey = @"SYSTEM\CurrentControlSet\Control\Class\{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}";
        private const string m_UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Passed as the first argument of every AV* driver call.
        /// </summary>
        private const uint m_APID = 0;

        //  Keys of the last CheckDevIsChangeAndReLoad (first: of the first registry read)
        private static HashSet<string> m_LastKeys = null;

        [DllImport("kernel32")]
        private static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Entries are keyed "DriverDesc_serial". Two devices with the same description and serial
        /// share one entry, and the one enumerated later wins.
        /// </summary>
        public static void GetRegScannerList(ref Dictionary<string, ScannerInfo> m_ScannerList)
        {
            Dictionary<string, ScannerInfo> m_Found = new Dictionary<string, ScannerInfo>();

            using (RegistryKey m_ClassKey = Registry.LocalMachine.OpenSubKey(m_ImagingDeviceKey))
            {
                foreach (string m_SubName in (m_ClassKey == null ? new string[0] : m_ClassKey.GetSubKeyNames()))
                {
                    using (RegistryKey m_DevKey = m_ClassKey.OpenSubKey(m_SubName))
                    using (RegistryKey m_DataKey = m_DevKey == null ? null : m_DevKey.OpenSubKey("DeviceData"))
                    {
                        if (m_DevKey == null)
                            continue;

                        REG m_REG = new REG();
                        // Each public REG field is filled by name from the device key or, failing
                        // that, its DeviceData subkey, and stored as a string. A field found in
                        // neither keeps the value REG starts with.
                        foreach (FieldInfo m_Field in typeof(REG).GetFields())
                        {
                            object m_Value = m_DevKey.GetValue(m_Field.Name) ?? (m_DataKey == null ? null : m_DataKey.GetValue(m_Field.Name));
                            if (m_Value != null)
                                m_Field.SetValue(m_REG, m_Value.ToString());
                        }

                        string m_SN = GetSerial(m_REG.CreateFileName);
                        string m_Key = string.Format("{0}_{1}", m_REG.DriverDesc, m_SN);

                        ScannerInfo m_Info;
                        // An existing entry for the key is reused, so data read earlier (boot
                        // status, driver data) carries over; only the registry part and the
                        // identity fields are replaced.
                        if (!m_ScannerList.TryGetValue(m_Key, out m_Info))
                            m_Info = new ScannerInfo();
                        m_Info.m_REG = m_REG;
                        m_Info.m_STATUS.m_Model = m_REG.DriverDesc;
                        m_Info.m_STATUS.m_SN = m_SN;
                        m_Info.m_STATUS.m_VID = GetIdPart(m_REG.MatchingDeviceId, "vid_");
                        m_Info.m_STATUS.m_PID = GetIdPart(m_REG.MatchingDeviceId, "pid_");
                        m_Found[m_Key] = m_Info;
                    }
                }
            }

            // Keys not found in this read are removed, and the found entries then replace or add
            // theirs, so the dictionary ends up holding exactly this read's devices.
            foreach (string m_Key in m_ScannerList.Keys.Where(x => !m_Found.ContainsKey(x)).ToList())
                m_ScannerList.Remove(m_Key);
            foreach (KeyValuePair<string, ScannerInfo> m_Item in m_Found)
                m_ScannerList[m_Item.Key] = m_Item.Value;

            // Only the first call seeds m_LastKeys, so the devices present at start are not later
            // reported as changes.
            if (m_LastKeys == null)
                m_LastKeys = new HashSet<string>(m_ScannerList.Keys);
        }

        /// <summary>
        /// For each scanner with a model, the first Uninstall subkey whose DisplayName contains
        /// that model, ignoring case, supplies its INSTINFO; model "Scan X" matches "My Scan X
        /// Driver". Scanners with no match keep their previous value.
        /// </summary>
        public static void GetInstInfo(ref Dictionary<string, ScannerInfo> m_ScannerList)
        {
            using (RegistryKey m_Uninstall = Registry.LocalMachine.OpenSubKey(m_UninstallKey))
            {
                if (m_Uninstall == null)
                    return;

                foreach (ScannerInfo m_Info in m_ScannerList.Values)
                {
                    if (string.IsNullOrEmpty(m_Info.m_STATUS.m_Model))
                        continue;

                    foreach (string m_SubName in m_Uninstall.GetSubKeyNames())
                    {
                        using (RegistryKey m_AppKey = m_Uninstall.OpenSubKey(m_SubName))
                        {
                            string m_DisplayName = m_AppKey == null ? null : m_AppKey.GetValue("DisplayName") as string;
                            if (m_DisplayName == null || m_DisplayName.IndexOf(m_Info.m_STATUS.m_Model, StringComparison.OrdinalIgnoreCase) < 0)
                                continue;

                            INSTINFO m_InstInfo = new INSTINFO();
                            foreach (FieldInfo m_Field in typeof(INSTINFO).GetFields())
                            {
                                object m_Value = m_AppKey.GetValue(m_Field.Name);
                                if (m_Value != null)
                                    m_Field.SetValue(m_InstInfo, m_Value.ToString());
                            }
                            // Set after the reflected copy, so RegPath always names the matching
                            // subkey relative to HKEY_LOCAL_MACHINE, whatever the registry holds.
                            m_InstInfo.RegPath = string.Format(@"{0}\{1}", m_UninstallKey, m_SubName);
                            m_Info.m_InstInfo = m_InstInfo;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty m_KeyStr refreshes every scanner; any other value refreshes only the entry with
        /// that key.
        /// </summary>
        public static void UpdateDeviceBootStatus(ref Dictionary<string, ScannerInfo> m_ScannerList, string m_KeyStr)
        {
            foreach (KeyValuePair<string, ScannerInfo> m_Item in m_ScannerList)
            {
                if (m_KeyStr != "" && m_Item.Key != m_KeyStr)
                    continue;

                STATUS m_STATUS = m_Item.Value.m_STATUS;
                // Boot is reset and set back to 1 only inside a callback, which CallDriver runs
                // only once the device initialises. A missing driver or a failed init therefore
                // leaves 0.
                m_STATUS.m_Boot = 0;

                // The protocol that CallDriver returns (200, 100, or 0 for no driver) is stored as
                // the driver protocol version.
                m_STATUS.m_DriverPortocolVer = CallDriver(m_Item.Value, (m_Dev) =>
                {
                    m_STATUS.m_Boot = 1;
                    m_STATUS.m_ErrorCode = Proc<AVDeviceStatusProc>(m_Dev.Module, "AVDeviceStatus")(m_APID, m_Dev.Handle);
                }, (m_Module) =>
                {
                    m_STATUS.m_Boot = 1;
                    uint m_Status = 0;
                    // Protocol 100 hands back the status code through the ref argument.
                    Proc<GetLastStatusCodeProc>(m_Module, "GetLastStatusCode")(IntPtr.Zero, ref m_Status);
                    m_STATUS.m_ErrorCode = m_Status;
                });
            }
        }

        public static void ReadScannerData(ref Dictionary<string, ScannerInfo> m_ScannerList)
        {
            // Entries not booted in the last status refresh are skipped, so their driver data
            // keeps earlier values.
            foreach (ScannerInfo m_Info in m_ScannerList.Values)
            {
                if (m_Info.m_STATUS.m_Boot == 0)
                    continue;

                CallDriver(m_Info, (m_Dev) =>
                {
                    VER200 m_VER200 = m_Info.m_LLD.m_VER200;
                    AVMemFreeProc m_MemFree = Proc<AVMemFreeProc>(m_Dev.Module, "AVMemFree");

                    IntPtr m_Ability = IntPtr.Zero;
                    m_VER200.m_LastErrorCode = Proc<AVGetDeviceAbilityProc>(m_Dev.Module, "AVGetDeviceAbility")(m_APID, m_Dev.Handle, ref m_Ability);
                    // The strings are copied out of driver memory before AVMemFree releases the
                    // block.
                    if (m_VER200.m_LastErrorCode == 0 && m_Ability != IntPtr.Zero)
                    {
                        DEVICEABILITY_VER200 m_Data = Marshal.PtrToStructure<DEVICEABILITY_VER200>(m_Ability);
                        m_VER200.m_DEVICEABILITY_VER200 = m_Data;
                        m_VER200.m_DEVICEABILITY_VER200_EX = new DEVICEABILITY_VER200_EX()
                        {
                            VendorName = Marshal.PtrToStringAnsi(m_Data.pVendorName),
                            ModelName = Marshal.PtrToStringAnsi(m_Data.pModelName),
                            FWVersion = Marshal.PtrToStringAnsi(m_Data.pFWVersion),
                            PortType = Marshal.PtrToStringAnsi(m_Data.pPortType),
                            PortAddress = Marshal.PtrToStringAnsi(m_Data.pPortAddress)
                        };
                        m_MemFree(m_APID, m_Ability);
                    }

                    IntPtr m_Nvm = IntPtr.Zero;
                    long m_Reserved = 0;
                    AVReadNVMDataExProc m_ReadEx = Proc<AVReadNVMDataExProc>(m_Dev.Module, "AVReadNVMDataEx");
                    // AVReadNVMDataEx is used when the driver exports it, and AVReadNVMData
                    // otherwise.
                    int m_Result = m_ReadEx != null
                        ? m_ReadEx(m_APID, m_Dev.Handle, ref m_Nvm, 0, ref m_Reserved)
                        : Proc<AVReadNVMDataProc>(m_Dev.Module, "AVReadNVMData")(m_APID, m_Dev.Handle, ref m_Nvm, 0, ref m_Reserved);
                    if (m_Result == 0 && m_Nvm != IntPtr.Zero)
                    {
                        //  Header: CtrlID (2 bytes), Version (1 byte)
                        m_VER200.m_NVMDATA_Version = NvmLayout(Marshal.ReadByte(m_Nvm, 2));
                        // The version byte chosen the layout the whole block is read as; a header
                        // byte of 210 gives 200, and 150 gives 100.
                        if (m_VER200.m_NVMDATA_Version == 200)
                            m_VER200.m_NVMDATA_VER200 = Marshal.PtrToStructure<NVMDATA_VER200>(m_Nvm);
                        else
                            m_VER200.m_NVMDATA_VER100 = Marshal.PtrToStructure<NVMDATA_VER100>(m_Nvm);
                        m_MemFree(m_APID, m_Nvm);
                    }
                    else
                    {
                        // A failed NVM read overwrites any ability error code. After a successful
                        // one, m_LastErrorCode still holds the ability call's result.
                        m_VER200.m_LastErrorCode = m_Result;
                    }
                }, (m_Module) =>
                {
                    VER100 m_VER100 = m_Info.m_LLD.m_VER100;
                    SCANNERABILITYEX m_AbilityEx = new SCANNERABILITYEX();
                    NVMDATA m_NvmData = new NVMDATA();
                    // Protocol 100 structures are stored only when their read call returns true;
                    // otherwise earlier values stay.
                    if (Proc<GetScannerAbilityExProc>(m_Module, "GetScannerAbilityEx")(ref m_AbilityEx))
                        m_VER100.m_SCANNERABILITYEX = m_AbilityEx;
                    if (Proc<ReadNvmDataProc>(m_Module, "ReadNvmData")(ref m_NvmData))
                        m_VER100.m_NVMDATA = m_NvmData;
                });
            }
        }

        /// <summary>
        /// Reports one changed key per call: an added key if any, else a removed one. m_LastKeys is
        /// replaced on every call, so when several devices change at once the others are never
        /// reported. With {A, B} before and {B, C} now, the result is "C". m_DeviceChangeKey is
        /// left untouched when nothing changed.
        /// </summary>
        public static bool CheckDevIsChangeAndReLoad(Dictionary<string, ScannerInfo> m_ScannerList, ref string m_DeviceChangeKey)
        {
            HashSet<string> m_NowKeys = new HashSet<string>(m_ScannerList.Keys);
            HashSet<string> m_Before = m_LastKeys ?? new HashSet<string>();

            string m_Changed = m_NowKeys.Except(m_Before).FirstOrDefault() ?? m_Before.Except(m_NowKeys).FirstOrDefault();
            m_LastKeys = m_NowKeys;
            if (m_Changed == null)
                return false;

            m_DeviceChangeKey = m_Changed;
            return true;
        }

        /// <summary>
        /// "usb\vid_0638&amp;pid_0a10" with "pid_" gives "0a10".
        /// </summary>
        internal static string GetIdPart(string m_DeviceId, string m_Tag)
        {
            // The tag is matched literally, ignoring case, and must be followed by exactly four
            // hex digits. No match or a null id gives "".
            Match m_Match = Regex.Match(m_DeviceId ?? "", Regex.Escape(m_Tag) + "([0-9a-fA-F]{4})", RegexOptions.IgnoreCase);
            return m_Match.Success ? m_Match.Groups[1].Value : "";
        }

        /// <summary>
        /// The serial part of "\\?\usb#vid_..&amp;pid_..#SERIAL#{guid}".
        /// </summary>
        internal static string GetSerial(string m_CreateFileName)
        {
            // A null name, or one with fewer than three '#'-separated parts, gives "".
            string[] m_Parts = (m_CreateFileName ?? "").Split('#');
            return m_Parts.Length > 2 ? m_Parts[2] : "";
        }

        internal static byte NvmLayout(byte m_HeaderVersion)
        {
            // A header version of 255 or 200 gives 200; 199 or 100 gives 100.
            return (byte)(m_HeaderVersion >= 200 ? 200 : 100);
        }

        internal class DeviceHandle
        {
            public IntPtr Module;
            public IntPtr Handle;
        }

        /// <summary>
        /// Returns null when the DLL does not export the name. CallDriver and ReadScannerData test
        /// AVInitializeDriver and AVReadNVMDataEx for null to choose a path.
        /// </summary>
        private static T Proc<T>(IntPtr m_Module, string m_Name) where T : class
        {
            IntPtr m_Address = GetProcAddress(m_Module, m_Name);
            return m_Address == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(m_Address, typeof(T)) as T;
        }

        /// <summary>
        /// Loads the scanner's driver and runs m_Ver200 on an initialised device when the driver has
        /// the AV* entry points, else m_Ver100 after InitializeScanner; neither runs when the
        /// device does not boot. Returns the driver's protocol (200, 100; 0 = no driver).
        /// </summary>
        private static uint CallDriver(ScannerInfo m_Info, Action<DeviceHandle> m_Ver200, Action<IntPtr> m_Ver100)
        {
            // Without a driver path, or when the DLL fails to load, it returns 0 and runs neither
            // action.
            if (string.IsNullOrEmpty(m_Info.m_REG.DRIVERPATH))
                return 0;

            IntPtr m_Module = LoadLibrary(m_Info.m_REG.DRIVERPATH);
            if (m_Module == IntPtr.Zero)
                return 0;

            try
            {
                AVInitializeDriverProc m_AVInitDriver = Proc<AVInitializeDriverProc>(m_Module, "AVInitializeDriver");
                if (m_AVInitDriver != null)
                {
                    // The device name is passed as an unmanaged ANSI copy, used both as identifier
                    // and as the handle in later calls. It is freed in the finally block after the
                    // driver terminates.
                    IntPtr m_Identify = Marshal.StringToHGlobalAnsi(m_Info.m_REG.CreateFileName);
                    try
                    {
                        // A failed driver init still returns 200 but runs nothing; the finally
                        // blocks still free the string and the library.
                        if (m_AVInitDriver(m_APID) != 0)
                            return 200;
                        DeviceHandle m_Dev = new DeviceHandle() { Module = m_Module, Handle = m_Identify };
                        // m_Ver200 and AVTerminateDevice run only when AVInitializeDevice returns
                        // 0. AVTerminateDriver runs whether or not the device started.
                        if (Proc<AVInitializeDeviceProc>(m_Module, "AVInitializeDevice")(m_APID, m_Identify, m_Identify) == 0)
                        {
                            m_Ver200(m_Dev);
                            Proc<AVTerminateDeviceProc>(m_Module, "AVTerminateDevice")(m_APID, m_Identify);
                        }
                        Proc<AVTerminateDriverProc>(m_Module, "AVTerminateDriver")(m_APID);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(m_Identify);
                    }
                    return 200;
                }
                else
                {
                    // Protocol 100 entry points return bool; m_Ver100 runs only after
                    // InitializeScanner returns true, and TerminateDriver follows either way.
                    if (!Proc<InitializeDriverProc>(m_Module, "InitializeDriver")())
                        return 100;
                    if (Proc<InitializeScannerProc>(m_Module, "InitializeScanner")())
                        m_Ver100(m_Module);
                    Proc<TerminateDriverProc>(m_Module, "TerminateDriver")();
                    return 100;
                }
            }
            finally
            {
                // The library is unloaded on every path, including exceptions thrown by the
                // callbacks, so delegates obtained from it are only valid inside this call.
                FreeLibrary(m_Module);
            }
        }
    }
}
