/*
 * Plain data holders for one scanner's information: ScannerInfo groups a STATUS, a REG, an LLD and
 * an INSTINFO, and Scanner stores one per key in m_ScannerList. String fields start as empty
 * strings and numbers as zero, so readers see defaults rather than null until the list is filled.
 */
using System;

namespace LibScanner
{
    /// <summary>
    /// Has no members; Scanner derives from it.
    /// </summary>
    public class ScannerBase
    {
        public ScannerBase() { }
    }
    public class ScannerInfo
    {
        public STATUS m_STATUS = new STATUS();
        public REG m_REG = new REG();
        public LLD m_LLD = new LLD();
        public INSTINFO m_InstInfo = new INSTINFO();
        /// <summary>
        /// The constructor body replaces the instances the field initializers already created, so
        /// each part is still a new, non-null object per ScannerInfo.
        /// </summary>
        public ScannerInfo()
        {
            m_STATUS = new STATUS();
            m_REG = new REG();
            m_LLD = new LLD();
            m_InstInfo = new INSTINFO();
        }
    }
    public class STATUS
    {
        public string m_VID = "";
        public string m_PID = "";
        public string m_Model = "";
        public string m_SN = "";
        /// <summary>
        /// Scanner treats an m_Boot of 0 as unusable: LoadScannerData then returns false and
        /// LoadScannerDataEx skips the entry.
        /// </summary>
        public long m_Boot = 0;
        public long m_ErrorCode = 0;
        public uint m_DriverPortocolVer = 0;
        public string m_ErrorMessage = "";
        public string m_TwainVer = "";
    }
    public class REG
    {
        public string Capabilities = "";
        public string CreateFileName = "";
        public string DeviceID = "";
        public string DeviceSubType = "";
        public string DeviceType = "";
        public string DevLoader = "";
        public string DriverDate = "";
        public string DriverDateData = "";
        public string DriverDesc = "";
        public string DRIVERPATH = "";
        public string DriverVersion = "";
        public string FriendlyName = "";
        public string HardwareConfig = "";
        public string ICMProfiles = "";
        public string IncludedInfs = "";
        public string InfPath = "";
        public string InfSection = "";
        public string InfSectionExt = "";
        public string IsPnP = "";
        public string MatchingDeviceId = "";
        public string NTMPDriver = "";
        public string ProviderName = "";
        public string SubClass = "";
        public string USDClass = "";
        public string Vendor = "";
    }
    public class LLD
    {
        public VER100 m_VER100 = new VER100();
        public VER200 m_VER200 = new VER200();
        public LLD()
        {
            m_VER100 = new VER100();
            m_VER200 = new VER200();
        }
    }
    /// <summary>
    /// The ability and NVM fields here are structs, so new leaves every char[] inside them, such as
    /// NVMDATA.SN, null until filled; marshaling one to native code needs those arrays sized to
    /// their SizeConst.
    /// </summary>
    public class VER100
    {
        public SCANNERABILITY m_SCANNERABILITY = new SCANNERABILITY();
        public SCANNERABILITYEX m_SCANNERABILITYEX = new SCANNERABILITYEX();
        public NVMDATA m_NVMDATA = new NVMDATA();
        public int m_LastErrorCode = 0;
        public bool m_IsLoading = false;
        public VER100()
        {
            m_SCANNERABILITY = new SCANNERABILITY();
            m_SCANNERABILITYEX = new SCANNERABILITYEX();
            m_NVMDATA = new NVMDATA();
            m_LastErrorCode = 0;
        }
    }
    public class VER200
    {
        public DEVICEABILITY_VER200 m_DEVICEABILITY_VER200 = new DEVICEABILITY_VER200();
        public DEVICEABILITY_VER200_EX m_DEVICEABILITY_VER200_EX = new DEVICEABILITY_VER200_EX();
        public NVMDATA_VER100 m_NVMDATA_VER100 = new NVMDATA_VER100();
        public NVMDATA_VER200 m_NVMDATA_VER200 = new NVMDATA_VER200();
        public byte m_NVMDATA_Version = 0;
        public int m_LastErrorCode = 0;
        public bool m_IsLoading = false;
        /// <summary>
        /// m_NVMDATA_VER100 is not reassigned here and keeps its field-initializer value;
        /// m_IsLoading stays false in both VER classes.
        /// </summary>
        public VER200()
        {
            m_DEVICEABILITY_VER200 = new DEVICEABILITY_VER200();
            m_DEVICEABILITY_VER200_EX = new DEVICEABILITY_VER200_EX();
            m_NVMDATA_VER200 = new NVMDATA_VER200();
            m_LastErrorCode = 0;
        }
    }
    public class INSTINFO
    {
        /// <summary>
        /// Scanner.GetTokenModelString joins this field across entries and skips it when null or
        /// empty.
        /// </summary>
        public string DisplayName = "";
        public string DisplayVersion = "";
        public string DriverType = "";
        public string InstallDate = "";
        public string InstallLocation = "";
        public string InstallSource = "";
        public string Language = "";
        public string LogFile = "";
        public string LogMode = "";
        public string ModifyPath = "";
        public string NoRepair = "";
        public string ProductGuid = "";
        public string Publisher = "";
        public string RegOwner = "";
        public string UninstallString = "";
        public string URLInfoAbout = "";
        public string Version = "";
        public string VersionMajor = "";
        public string VersionMinor = "";
        public string RegPath = "";
    }
    public class ScannerStruct
    {
        public ScannerStruct() { }
    }
}
