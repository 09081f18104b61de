/*
 * Holds one flat record describing a host PC and an attached scanner for Newtonsoft.Json, with
 * every field bound to a JSON key by its JsonProperty attribute. The keys fall into three prefix
 * groups: PC_ for the host, ABILITY_ for scanner capabilities, and NVMDATA_ for stored device data
 * such as counters, calibration values and dates. The class has no methods and checks nothing, so
 * each value is serialized exactly as set. Keys absent on input leave strings null and numbers
 * zero.
 */
using System;
using Newtonsoft.Json;

namespace LibJson
{
    public class MyAppendScanner
    {
        //---add scanner
        [JsonProperty(PropertyName = "PC_HostName")] public string PC_HostName;
        /// <summary>
        /// PC_MAC and PC_IP are free strings. No format is enforced, so any text, including null,
        /// is written under these keys.
        /// </summary>
        [JsonProperty(PropertyName = "PC_MAC")] public string PC_MAC;
        [JsonProperty(PropertyName = "PC_IP")] public string PC_IP;

        /// <summary>
        /// VID and PID are strings, while most ABILITY_ values are UInt32, so these two keep their
        /// text exactly as given, leading zeros included.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_VID")] public string ABILITY_VID;
        [JsonProperty(PropertyName = "ABILITY_PID")] public string ABILITY_PID;
        /// <summary>
        /// ABILITY_Version and the UInt32 fields after it reject negative JSON numbers and numbers
        /// above 4294967295 on deserialization, so reading fails rather than wrapping the value.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_Version")] public UInt32 ABILITY_Version;
        /// <summary>
        /// The JSON key repeats the ABILITY_ prefix, but the field name does not. Output uses the
        /// key as written, so editing the key changes the wire format, while renaming the field
        /// does not.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_ABILITY_Size")] public UInt32 ABILITY_Size;
        [JsonProperty(PropertyName = "ABILITY_VendorName")] public string ABILITY_VendorName;
        [JsonProperty(PropertyName = "ABILITY_ModelName")] public string ABILITY_ModelName;
        [JsonProperty(PropertyName = "ABILITY_FWVersion")] public string ABILITY_FWVersion;
        [JsonProperty(PropertyName = "ABILITY_PortType")] public string ABILITY_PortType;
        [JsonProperty(PropertyName = "ABILITY_PortAddress")] public string ABILITY_PortAddress;
        [JsonProperty(PropertyName = "ABILITY_BaseRes")] public UInt32 ABILITY_BaseRes;
        [JsonProperty(PropertyName = "ABILITY_FlatbedMaxWidth")] public UInt32 ABILITY_FlatbedMaxWidth;
        [JsonProperty(PropertyName = "ABILITY_FlatbedMaxLength")] public UInt32 ABILITY_FlatbedMaxLength;
        [JsonProperty(PropertyName = "ABILITY_ADFMaxWidth")] public UInt32 ABILITY_ADFMaxWidth;
        [JsonProperty(PropertyName = "ABILITY_ADFMaxLength")] public UInt32 ABILITY_ADFMaxLength;
        [JsonProperty(PropertyName = "ABILITY_XPAMaxWidth")] public UInt32 ABILITY_XPAMaxWidth;
        [JsonProperty(PropertyName = "ABILITY_XPAMaxLength")] public UInt32 ABILITY_XPAMaxLength;
        [JsonProperty(PropertyName = "ABILITY_FlatbedMinWidth")] public UInt32 ABILITY_FlatbedMinWidth;
        [JsonProperty(PropertyName = "ABILITY_FlatbedMinLength")] public UInt32 ABILITY_FlatbedMinLength;
        [JsonProperty(PropertyName = "ABILITY_ADFMinWidth")] public UInt32 ABILITY_ADFMinWidth;
        [JsonProperty(PropertyName = "ABILITY_ADFMinLength")] public UInt32 ABILITY_ADFMinLength;
        [JsonProperty(PropertyName = "ABILITY_XPAMinWidth")] public UInt32 ABILITY_XPAMinWidth;
        [JsonProperty(PropertyName = "ABILITY_XPAMinLength")] public UInt32 ABILITY_XPAMinLength;
        [JsonProperty(PropertyName = "ABILITY_LongPageLengthIndex")] public UInt32 ABILITY_LongPageLengthIndex;
        [JsonProperty(PropertyName = "ABILITY_ImageType")] public UInt32 ABILITY_ImageType;
        /// <summary>
        /// ABILITY_DeviceType is a separate key from the DeviceType of MyDownloadItem, and nothing
        /// in these classes links the two values.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_DeviceType")] public UInt32 ABILITY_DeviceType;
        [JsonProperty(PropertyName = "ABILITY_ScanMethod")] public UInt32 ABILITY_ScanMethod;
        [JsonProperty(PropertyName = "ABILITY_OpticalRes")] public UInt32 ABILITY_OpticalRes;
        [JsonProperty(PropertyName = "ABILITY_ADFMotorRes")] public UInt32 ABILITY_ADFMotorRes;
        [JsonProperty(PropertyName = "ABILITY_FlatbedMotorRes")] public UInt32 ABILITY_FlatbedMotorRes;
        [JsonProperty(PropertyName = "ABILITY_ResolutionIndex")] public UInt32 ABILITY_ResolutionIndex;
        [JsonProperty(PropertyName = "ABILITY_HalftoneNum")] public UInt32 ABILITY_HalftoneNum;
        [JsonProperty(PropertyName = "ABILITY_ErrorDiffusionNum")] public UInt32 ABILITY_ErrorDiffusionNum;
        [JsonProperty(PropertyName = "ABILITY_LineartPixelBound")] public UInt32 ABILITY_LineartPixelBound;
        [JsonProperty(PropertyName = "ABILITY_GrayPixelBound")] public UInt32 ABILITY_GrayPixelBound;
        [JsonProperty(PropertyName = "ABILITY_ColorPixelBound")] public UInt32 ABILITY_ColorPixelBound;
        [JsonProperty(PropertyName = "ABILITY_HalftonePixelBound")] public UInt32 ABILITY_HalftonePixelBound;
        [JsonProperty(PropertyName = "ABILITY_DiffusionPixelBound")] public UInt32 ABILITY_DiffusionPixelBound;
        [JsonProperty(PropertyName = "ABILITY_Gray4bitsPixelBound")] public UInt32 ABILITY_Gray4bitsPixelBound;
        [JsonProperty(PropertyName = "ABILITY_ButtonFunctionNumber")] public UInt32 ABILITY_ButtonFunctionNumber;
        [JsonProperty(PropertyName = "ABILITY_UltraSonicSensorCount")] public UInt32 ABILITY_UltraSonicSensorCount;
        [JsonProperty(PropertyName = "ABILITY_YCbCrCapability")] public UInt32 ABILITY_YCbCrCapability;
        [JsonProperty(PropertyName = "ABILITY_MinimumRes")] public UInt32 ABILITY_MinimumRes;
        /// <summary>
        /// Background colours are stored as three separate UInt32 channels for each surface (front
        /// ADF, rear ADF, flatbed) rather than as one packed value. Nothing limits the range of any
        /// channel.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_R")] public UInt32 ABILITY_FrontADFBackground_R;
        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_G")] public UInt32 ABILITY_FrontADFBackground_G;
        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_B")] public UInt32 ABILITY_FrontADFBackground_B;
        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_R")] public UInt32 ABILITY_RearADFBackground_R;
        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_G")] public UInt32 ABILITY_RearADFBackground_G;
        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_B")] public UInt32 ABILITY_RearADFBackground_B;
        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_R")] public UInt32 ABILITY_FlatbedBackground_R;
        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_G")] public UInt32 ABILITY_FlatbedBackground_G;
        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_B")] public UInt32 ABILITY_FlatbedBackground_B;
        [JsonProperty(PropertyName = "ABILITY_ApplyLearningData")] public UInt32 ABILITY_ApplyLearningData;
        /// <summary>
        /// The five capability words are separate keys, not a JSON array. Adding a sixth needs a
        /// new field and a new key, and readers that expect only these five keys keep working.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability0")] public UInt32 ABILITY_ScannerCapability0;
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability1")] public UInt32 ABILITY_ScannerCapability1;
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability2")] public UInt32 ABILITY_ScannerCapability2;
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability3")] public UInt32 ABILITY_ScannerCapability3;
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability4")] public UInt32 ABILITY_ScannerCapability4;

        /// <summary>
        /// The NVMDATA_ fields start here. CtrlID, Version and Size are plain numbers copied into
        /// the JSON, and they are not checked against each other.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_CtrlID")] public UInt32 NVMDATA_CtrlID;
        [JsonProperty(PropertyName = "NVMDATA_Version")] public UInt32 NVMDATA_Version;
        [JsonProperty(PropertyName = "NVMDATA_Size")] public UInt32 NVMDATA_Size;
        /// <summary>
        /// The scan counters use UInt64, while later counters such as ReverseRollerCount use
        /// UInt32. A value above 4294967295 fits here but fails deserialization in the 32-bit
        /// fields.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_PadScanCount")] public UInt64 NVMDATA_PadScanCount;
        [JsonProperty(PropertyName = "NVMDATA_ADFSingleModeScanCount")] public UInt64 NVMDATA_ADFSingleModeScanCount;
        [JsonProperty(PropertyName = "NVMDATA_ADFDuplexModeScanCount")] public UInt64 NVMDATA_ADFDuplexModeScanCount;
        /// <summary>
        /// The key is spelled FletbedScanCount, the same as the field. Changing the key's spelling
        /// changes the wire format, and readers matching this spelling would then find nothing.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_FletbedScanCount")] public UInt64 NVMDATA_FletbedScanCount;
        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeFletbed")] public UInt32 NVMDATA_LeadingEdgeFletbed;
        [JsonProperty(PropertyName = "NVMDATA_SideEdgeFletbed")] public UInt32 NVMDATA_SideEdgeFletbed;
        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFFrontPage")] public UInt32 NVMDATA_LeadingEdgeADFFrontPage;
        [JsonProperty(PropertyName = "NVMDATA_SideEdgeADFFrontPage")] public UInt32 NVMDATA_SideEdgeADFFrontPage;
        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFRearPage")] public UInt32 NVMDATA_LeadingEdgeADFRearPage;
        [JsonProperty(PropertyName = "NVMDATA_SideEdgeADFRearPage")] public UInt32 NVMDATA_SideEdgeADFRearPage;
        /// <summary>
        /// Dates are split into month, day and year fields with no validation. Combinations such as
        /// month 0, or day 31 in a 30-day month, pass through unchanged, and building a DateTime
        /// from them can throw.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_BornMonth")] public UInt32 NVMDATA_BornMonth;
        [JsonProperty(PropertyName = "NVMDATA_BornDay")] public UInt32 NVMDATA_BornDay;
        [JsonProperty(PropertyName = "NVMDATA_BornYear")] public UInt32 NVMDATA_BornYear;
        [JsonProperty(PropertyName = "NVMDATA_FirstScanMonth")] public UInt32 NVMDATA_FirstScanMonth;
        [JsonProperty(PropertyName = "NVMDATA_FirstScanDay")] public UInt32 NVMDATA_FirstScanDay;
        [JsonProperty(PropertyName = "NVMDATA_FirstScanYear")] public UInt32 NVMDATA_FirstScanYear;
        [JsonProperty(PropertyName = "NVMDATA_VerticalMagnification")] public UInt32 NVMDATA_VerticalMagnification;
        [JsonProperty(PropertyName = "NVMDATA_HorizontalMagnification")] public UInt32 NVMDATA_HorizontalMagnification;
        [JsonProperty(PropertyName = "NVMDATA_CCDType")] public UInt32 NVMDATA_CCDType;
        [JsonProperty(PropertyName = "NVMDATA_ScanSpeed")] public UInt32 NVMDATA_ScanSpeed;
        /// <summary>
        /// The serial number is kept as a string. Under Newtonsoft's default settings, null is
        /// written as a JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_SN")] public string NVMDATA_SN;
        [JsonProperty(PropertyName = "NVMDATA_PowerSavingTime")] public UInt32 NVMDATA_PowerSavingTime;
        /// <summary>
        /// RollerCount, MultifeedCount and JamCount are 64-bit, unlike the pickup, reverse and
        /// friction roller counts below, which are 32-bit.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_RollerCount")] public UInt64 NVMDATA_RollerCount;
        [JsonProperty(PropertyName = "NVMDATA_MultifeedCount")] public UInt64 NVMDATA_MultifeedCount;
        [JsonProperty(PropertyName = "NVMDATA_JamCount")] public UInt64 NVMDATA_JamCount;
        [JsonProperty(PropertyName = "NVMDATA_IdentifyInfo")] public string NVMDATA_IdentifyInfo;
        [JsonProperty(PropertyName = "NVMDATA_FormalName")] public string NVMDATA_FormalName;
        [JsonProperty(PropertyName = "NVMDATA_PreFeed")] public UInt32 NVMDATA_PreFeed;
        [JsonProperty(PropertyName = "NVMDATA_PreFeedTime")] public UInt32 NVMDATA_PreFeedTime;
        [JsonProperty(PropertyName = "NVMDATA_FunctionIndex")] public UInt32 NVMDATA_FunctionIndex;
        [JsonProperty(PropertyName = "NVMDATA_PowerOffTime")] public UInt32 NVMDATA_PowerOffTime;
        [JsonProperty(PropertyName = "NVMDATA_PowerOnTime")] public UInt32 NVMDATA_PowerOnTime;
        [JsonProperty(PropertyName = "NVMDATA_ReverseRollerCount")] public UInt32 NVMDATA_ReverseRollerCount;
        [JsonProperty(PropertyName = "NVMDATA_PickupRollerCount")] public UInt32 NVMDATA_PickupRollerCount;
        /// <summary>
        /// The life values sit beside their matching counts (pad, reverse roller, pickup roller,
        /// ADF roller, friction roller). The class does not compare them, so a count above its life
        /// is stored as given.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_PadLife")] public UInt32 NVMDATA_PadLife;
        [JsonProperty(PropertyName = "NVMDATA_ReverseRollerLife")] public UInt32 NVMDATA_ReverseRollerLife;
        [JsonProperty(PropertyName = "NVMDATA_PickupRollerLife")] public UInt32 NVMDATA_PickupRollerLife;
        [JsonProperty(PropertyName = "NVMDATA_ERPSettingTime")] public UInt32 NVMDATA_ERPSettingTime;
        [JsonProperty(PropertyName = "NVMDATA_ADFRollerLife")] public UInt32 NVMDATA_ADFRollerLife;
        [JsonProperty(PropertyName = "NVMDATA_FrictionRollerCount")] public UInt32 NVMDATA_FrictionRollerCount;
        [JsonProperty(PropertyName = "NVMDATA_FrictionRollerLife")] public UInt32 NVMDATA_FrictionRollerLife;
        [JsonProperty(PropertyName = "NVMDATA_LowInkCartridgeWarning")] public UInt32 NVMDATA_LowInkCartridgeWarning;
        [JsonProperty(PropertyName = "NVMDATA_CleanCounter")] public UInt32 NVMDATA_CleanCounter;

    }
}
