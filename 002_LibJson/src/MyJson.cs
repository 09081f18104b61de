/*
 * Converts objects to and from JSON text through Newtonsoft.Json, and defines the record that is
 * converted: one scan job with its settings, device data, error details and host details, plus a
 * nested list of image modes. MyJson's two static methods never let a serializer exception reach
 * the caller; on failure they return null. A null result can therefore mean either that the input
 * was null or empty or that conversion failed, and callers cannot tell these apart. MyJob and
 * MyJobImageMode hold only public fields, each tagged with the JSON key it is read from and
 * written to, so the text form is fixed by the attributes and not by the C# names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LibJson
{
    /// <summary>
    /// Stateless helper holding only static methods, so there is nothing to construct or share
    /// between calls.
    /// </summary>
    public class MyJson
    {
        /// <summary>
        /// Returns the JSON text for obj, or null when obj is null or the serializer throws. Fields
        /// holding null strings are still written, as JSON null values, because the default
        /// Newtonsoft settings are used.
        /// </summary>
        public static string SerializeObject<T>(T obj)
        {
            // For an unconstrained T this comparison is false for any non-nullable value type, so
            // an int or a struct is always passed on to the serializer. A null reference or an
            // empty Nullable returns C# null here instead of the JSON text null that the
            // serializer would produce.
            if (obj == null)
                return null;

            // Any exception from the serializer is swallowed, including the one Newtonsoft raises
            // by default for an object graph that refers back to itself. The caller then sees only
            // the null below.
            try
            {
                // Uses default settings, so the output is compact, with no indentation and no type
                // information.
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception) { }

            // Reached only after the catch block has run, that is, when serialization threw.
            return null;
        }

        /// <summary>
        /// Parses json into a new T, or returns null. The class constraint is what allows null to
        /// be returned. Only types with a public parameterless constructor are accepted, which
        /// matches how Newtonsoft builds MyJob and MyJobImageMode before filling their fields.
        /// </summary>
        public static T DeserializeObject<T>(string json) where T : class, new()
        {
            // A null or zero-length string returns null without calling the parser. A string of
            // spaces is not caught here and goes on to the parser.
            if (String.IsNullOrEmpty(json))
                return null;

            // Malformed text and values that do not fit the target field both throw inside the
            // serializer and end up as null below. Examples are a word where an int is expected,
            // or a negative number for a uint field. One bad field therefore discards the whole
            // object, not just that field.
            try
            {
                // JSON keys with no matching field are ignored, and fields whose key is absent
                // keep their default value. That default is 0 for numbers and null for strings and
                // lists. The literal text null also returns null.
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception) { }

            // Reached only when parsing threw.
            return null;
        }
    }

    /// <summary>
    /// Flat job record made only of public fields. Names are grouped by prefix, and each prefix is
    /// repeated inside the JSON key. Because every field carries a JsonProperty name, renaming a C#
    /// field does not change the JSON. Changing a PropertyName string does change it, and then data
    /// written under the old key is silently left at its default.
    /// </summary>
    public class MyJob
    {
        /// <summary>
        /// Kept as plain text, so no date parsing happens and the value round-trips exactly as
        /// received.
        /// </summary>
        [JsonProperty(PropertyName = "TimeStamp")]
        public string TimeStamp;

        [JsonProperty(PropertyName = "HostName")]
        public string HostName;

        [JsonProperty(PropertyName = "Model")]
        public string Model;

        /// <summary>
        /// Separate from NVMDATA_SN further down; nothing in this code relates the two.
        /// </summary>
        [JsonProperty(PropertyName = "SN")]
        public string SN;

        [JsonProperty(PropertyName = "JobID")]
        public string JobID;

        [JsonProperty(PropertyName = "UserName")]
        public string UserName;



        /// <summary>
        /// Start of the UI_ group. Most of its members are ints, so a key missing from the JSON
        /// cannot be told apart from a value explicitly set to 0.
        /// </summary>
        [JsonProperty(PropertyName = "UI_ApName")]
        public string UI_ApName;

        [JsonProperty(PropertyName = "UI_ApVersion")]
        public string UI_ApVersion;

        [JsonProperty(PropertyName = "UI_DriverVersion")]
        public string UI_DriverVersion;

        [JsonProperty(PropertyName = "UI_TWAINVersion")]
        public string UI_TWAINVersion;

        [JsonProperty(PropertyName = "UI_ISISVersion")]
        public string UI_ISISVersion;

        [JsonProperty(PropertyName = "UI_DriverSource")]
        public string UI_DriverSource;

        /// <summary>
        /// The JSON key is UI_ImageMode while the field is named after its element type. The key
        /// must be spelled as in the attribute to be matched. The list is null when the key is
        /// absent, and empty when the JSON holds an empty array.
        /// </summary>
        [JsonProperty(PropertyName = "UI_ImageMode")]
        public List<MyJobImageMode> MyJobImageMode;

        [JsonProperty(PropertyName = "UI_ScanSource")]
        public string UI_ScanSource;

        [JsonProperty(PropertyName = "UI_PaperSize")]
        public string UI_PaperSize;

        [JsonProperty(PropertyName = "UI_SavePath")]
        public string UI_SavePath;

        [JsonProperty(PropertyName = "UI_FileNaming")]
        public string UI_FileNaming;

        [JsonProperty(PropertyName = "UI_FileFormat")]
        public string UI_FileFormat;

        [JsonProperty(PropertyName = "UI_PluginName")]
        public string UI_PluginName;

        [JsonProperty(PropertyName = "UI_Description")]
        public string UI_Description;

        [JsonProperty(PropertyName = "UI_FileSeparation")]
        public string UI_FileSeparation;

        /// <summary>
        /// Ints hold values from -2147483648 to 2147483647. A JSON number outside that range, such
        /// as 3000000000, makes parsing throw, and DeserializeObject then returns null.
        /// </summary>
        [JsonProperty(PropertyName = "UI_CarrierSheet")]
        public int UI_CarrierSheet;

        [JsonProperty(PropertyName = "UI_TransportTimeout")]
        public int UI_TransportTimeout;

        [JsonProperty(PropertyName = "UI_LengthDetection")]
        public int UI_LengthDetection;

        [JsonProperty(PropertyName = "UI_Ultrasonic")]
        public int UI_Ultrasonic;

        [JsonProperty(PropertyName = "UI_Orientation")]
        public string UI_Orientation;

        [JsonProperty(PropertyName = "UI_SplitImage")]
        public int UI_SplitImage;

        [JsonProperty(PropertyName = "UI_Mirror")]
        public int UI_Mirror;

        [JsonProperty(PropertyName = "UI_Batchscan")]
        public int UI_Batchscan;

        [JsonProperty(PropertyName = "UI_InsertScan")]
        public int UI_InsertScan;

        [JsonProperty(PropertyName = "UI_ReScan")]
        public int UI_ReScan;

        [JsonProperty(PropertyName = "UI_Undo")]
        public int UI_Undo;

        [JsonProperty(PropertyName = "UI_Redo")]
        public int UI_Redo;

        [JsonProperty(PropertyName = "UI_SaveSelectedArea")]
        public int UI_SaveSelectedArea;

        [JsonProperty(PropertyName = "UI_CropSelectedArea")]
        public int UI_CropSelectedArea;

        [JsonProperty(PropertyName = "UI_EraseSelectedArea")]
        public int UI_EraseSelectedArea;

        [JsonProperty(PropertyName = "UI_ManualDeskew")]
        public int UI_ManualDeskew;

        [JsonProperty(PropertyName = "UI_MergeImage")]
        public int UI_MergeImage;

        [JsonProperty(PropertyName = "UI_ColorReplacement")]
        public int UI_ColorReplacement;

        [JsonProperty(PropertyName = "UI_Sharpen")]
        public int UI_Sharpen;

        [JsonProperty(PropertyName = "UI_EditImage")]
        public int UI_EditImage;

        [JsonProperty(PropertyName = "UI_Stamp")]
        public int UI_Stamp;

        [JsonProperty(PropertyName = "UI_LivePreview")]
        public int UI_LivePreview;

        /// <summary>
        /// A string, unlike the surrounding int settings, so it takes JSON text rather than a
        /// number.
        /// </summary>
        [JsonProperty(PropertyName = "UI_TempFileFormat")]
        public string UI_TempFileFormat;

        [JsonProperty(PropertyName = "UI_AutoExportAfterScan")]
        public int UI_AutoExportAfterScan;

        [JsonProperty(PropertyName = "UI_AutoExportMode")]
        public int UI_AutoExportMode;

        [JsonProperty(PropertyName = "UI_ClearArea")]
        public int UI_ClearArea;



        /// <summary>
        /// Start of the SI_ group. Most members are ints, with SI_DeskewCrop, SI_BarcodeDetection
        /// and SI_FormRemoval as strings, so each accepts JSON text rather than a number.
        /// </summary>
        [JsonProperty(PropertyName = "SI_GrayQuality")]
        public int SI_GrayQuality;

        [JsonProperty(PropertyName = "SI_DeskewCrop")]
        public string SI_DeskewCrop;

        [JsonProperty(PropertyName = "SI_MultiStream")]
        public int SI_MultiStream;

        [JsonProperty(PropertyName = "SI_AdvColorDrop")]
        public int SI_AdvColorDrop;

        [JsonProperty(PropertyName = "SI_EdgeCleanup")]
        public int SI_EdgeCleanup;

        [JsonProperty(PropertyName = "SI_AutoColorDetection")]
        public int SI_AutoColorDetection;

        [JsonProperty(PropertyName = "SI_BlankPageDetection")]
        public int SI_BlankPageDetection;

        [JsonProperty(PropertyName = "SI_AutoOrientation")]
        public int SI_AutoOrientation;

        [JsonProperty(PropertyName = "SI_PunchHoleRemoval")]
        public int SI_PunchHoleRemoval;

        [JsonProperty(PropertyName = "SI_DoDespeckle")]
        public int SI_DoDespeckle;

        [JsonProperty(PropertyName = "SI_BackgroundProcess")]
        public int SI_BackgroundProcess;

        [JsonProperty(PropertyName = "SI_SwitchBackground")]
        public int SI_SwitchBackground;

        [JsonProperty(PropertyName = "SI_Merge2Side")]
        public int SI_Merge2Side;

        [JsonProperty(PropertyName = "SI_DoFilter")]
        public int SI_DoFilter;

        [JsonProperty(PropertyName = "SI_LThreshold")]
        public int SI_LThreshold;

        [JsonProperty(PropertyName = "SI_JpegCrop")]
        public int SI_JpegCrop;

        [JsonProperty(PropertyName = "SI_PatchCode")]
        public int SI_PatchCode;

        [JsonProperty(PropertyName = "SI_AutoResolution")]
        public int SI_AutoResolution;

        [JsonProperty(PropertyName = "SI_BarcodeDetection")]
        public string SI_BarcodeDetection;

        [JsonProperty(PropertyName = "SI_BookScanCorrection")]
        public int SI_BookScanCorrection;

        [JsonProperty(PropertyName = "SI_FormRemoval")]
        public string SI_FormRemoval;



        /// <summary>
        /// Start of the DI_ counters, declared as int. The NVMDATA_ counters with the same names
        /// further down are ulong or uint, so a count that fits there can exceed the int range here
        /// and fail parsing.
        /// </summary>
        [JsonProperty(PropertyName = "DI_PadScanCount")]
        public int DI_PadScanCount;

        [JsonProperty(PropertyName = "DI_ADFSingleModeScanCount")]
        public int DI_ADFSingleModeScanCount;

        [JsonProperty(PropertyName = "DI_ADFDuplexModeScanCount")]
        public int DI_ADFDuplexModeScanCount;

        [JsonProperty(PropertyName = "DI_FlatbedScanCount")]
        public int DI_FlatbedScanCount;

        [JsonProperty(PropertyName = "DI_RollerCount")]
        public int DI_RollerCount;

        [JsonProperty(PropertyName = "DI_MultifeedCount")]
        public int DI_MultifeedCount;

        [JsonProperty(PropertyName = "DI_JamCount")]
        public int DI_JamCount;

        [JsonProperty(PropertyName = "DI_ReverseRollerCount")]
        public int DI_ReverseRollerCount;

        [JsonProperty(PropertyName = "DI_PickupRollerCount")]
        public int DI_PickupRollerCount;

        [JsonProperty(PropertyName = "DI_FrictionRollerCount")]
        public int DI_FrictionRollerCount;



        /// <summary>
        /// Start of the EX_ pair, an int code and a string message. Both keep their defaults of 0
        /// and null when the JSON omits them.
        /// </summary>
        [JsonProperty(PropertyName = "EX_ErrorCode")]
        public int EX_ErrorCode;

        [JsonProperty(PropertyName = "EX_ErrorMessage")]
        public string EX_ErrorMessage;



        /// <summary>
        /// Start of the PC_ group. All three are strings, so their content is stored without any
        /// format check.
        /// </summary>
        [JsonProperty(PropertyName = "PC_HostName")]
        public string PC_HostName;

        [JsonProperty(PropertyName = "PC_MAC")]
        public string PC_MAC;

        [JsonProperty(PropertyName = "PC_IP")]
        public string PC_IP;



        /// <summary>
        /// Start of the ABILITY_ group. Most members are uint and so cannot be negative: a JSON
        /// value such as -1 makes parsing throw, and the whole object comes back as null.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_VID")]
        public string ABILITY_VID;

        [JsonProperty(PropertyName = "ABILITY_PID")]
        public string ABILITY_PID;

        [JsonProperty(PropertyName = "ABILITY_Version")]
        public uint ABILITY_Version;

        /// <summary>
        /// The JSON key repeats the prefix, giving ABILITY_ABILITY_Size, while the field name does
        /// not. Data must use the doubled key or the field stays 0.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_ABILITY_Size")]
        public uint ABILITY_Size;

        /// <summary>
        /// String members of this group, here through ABILITY_PortAddress, take JSON text while the
        /// rest take unsigned numbers.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_VendorName")]
        public string ABILITY_VendorName;

        [JsonProperty(PropertyName = "ABILITY_ModelName")]
        public string ABILITY_ModelName;

        [JsonProperty(PropertyName = "ABILITY_FWVersion")]
        public string ABILITY_FWVersion;

        [JsonProperty(PropertyName = "ABILITY_PortType")]
        public string ABILITY_PortType;

        [JsonProperty(PropertyName = "ABILITY_PortAddress")]
        public string ABILITY_PortAddress;

        [JsonProperty(PropertyName = "ABILITY_BaseRes")]
        public uint ABILITY_BaseRes;

        [JsonProperty(PropertyName = "ABILITY_FlatbedMaxWidth")]
        public uint ABILITY_FlatbedMaxWidth;

        [JsonProperty(PropertyName = "ABILITY_FlatbedMaxLength")]
        public uint ABILITY_FlatbedMaxLength;

        [JsonProperty(PropertyName = "ABILITY_ADFMaxWidth")]
        public uint ABILITY_ADFMaxWidth;

        [JsonProperty(PropertyName = "ABILITY_ADFMaxLength")]
        public uint ABILITY_ADFMaxLength;

        [JsonProperty(PropertyName = "ABILITY_XPAMaxWidth")]
        public uint ABILITY_XPAMaxWidth;

        [JsonProperty(PropertyName = "ABILITY_XPAMaxLength")]
        public uint ABILITY_XPAMaxLength;

        [JsonProperty(PropertyName = "ABILITY_FlatbedMinWidth")]
        public uint ABILITY_FlatbedMinWidth;

        [JsonProperty(PropertyName = "ABILITY_FlatbedMinLength")]
        public uint ABILITY_FlatbedMinLength;

        [JsonProperty(PropertyName = "ABILITY_ADFMinWidth")]
        public uint ABILITY_ADFMinWidth;

        [JsonProperty(PropertyName = "ABILITY_ADFMinLength")]
        public uint ABILITY_ADFMinLength;

        [JsonProperty(PropertyName = "ABILITY_XPAMinWidth")]
        public uint ABILITY_XPAMinWidth;

        [JsonProperty(PropertyName = "ABILITY_XPAMinLength")]
        public uint ABILITY_XPAMinLength;

        [JsonProperty(PropertyName = "ABILITY_LongPageLengthIndex")]
        public uint ABILITY_LongPageLengthIndex;

        [JsonProperty(PropertyName = "ABILITY_ImageType")]
        public uint ABILITY_ImageType;

        [JsonProperty(PropertyName = "ABILITY_DeviceType")]
        public uint ABILITY_DeviceType;

        [JsonProperty(PropertyName = "ABILITY_ScanMethod")]
        public uint ABILITY_ScanMethod;

        [JsonProperty(PropertyName = "ABILITY_OpticalRes")]
        public uint ABILITY_OpticalRes;

        [JsonProperty(PropertyName = "ABILITY_ADFMotorRes")]
        public uint ABILITY_ADFMotorRes;

        [JsonProperty(PropertyName = "ABILITY_FlatbedMotorRes")]
        public uint ABILITY_FlatbedMotorRes;

        [JsonProperty(PropertyName = "ABILITY_ResolutionIndex")]
        public uint ABILITY_ResolutionIndex;

        [JsonProperty(PropertyName = "ABILITY_HalftoneNum")]
        public uint ABILITY_HalftoneNum;

        [JsonProperty(PropertyName = "ABILITY_ErrorDiffusionNum")]
        public uint ABILITY_ErrorDiffusionNum;

        [JsonProperty(PropertyName = "ABILITY_LineartPixelBound")]
        public uint ABILITY_LineartPixelBound;

        [JsonProperty(PropertyName = "ABILITY_GrayPixelBound")]
        public uint ABILITY_GrayPixelBound;

        [JsonProperty(PropertyName = "ABILITY_ColorPixelBound")]
        public uint ABILITY_ColorPixelBound;

        [JsonProperty(PropertyName = "ABILITY_HalftonePixelBound")]
        public uint ABILITY_HalftonePixelBound;

        [JsonProperty(PropertyName = "ABILITY_DiffusionPixelBound")]
        public uint ABILITY_DiffusionPixelBound;

        [JsonProperty(PropertyName = "ABILITY_Gray4bitsPixelBound")]
        public uint ABILITY_Gray4bitsPixelBound;

        [JsonProperty(PropertyName = "ABILITY_ButtonFunctionNumber")]
        public uint ABILITY_ButtonFunctionNumber;

        [JsonProperty(PropertyName = "ABILITY_UltraSonicSensorCount")]
        public uint ABILITY_UltraSonicSensorCount;

        [JsonProperty(PropertyName = "ABILITY_YCbCrCapability")]
        public uint ABILITY_YCbCrCapability;

        [JsonProperty(PropertyName = "ABILITY_MinimumRes")]
        public uint ABILITY_MinimumRes;

        /// <summary>
        /// Background colour is stored as three separate uint channels per surface, front, rear and
        /// flatbed. The code puts no upper bound on each channel.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_R")]
        public uint ABILITY_FrontADFBackground_R;

        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_G")]
        public uint ABILITY_FrontADFBackground_G;

        [JsonProperty(PropertyName = "ABILITY_FrontADFBackground_B")]
        public uint ABILITY_FrontADFBackground_B;

        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_R")]
        public uint ABILITY_RearADFBackground_R;

        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_G")]
        public uint ABILITY_RearADFBackground_G;

        [JsonProperty(PropertyName = "ABILITY_RearADFBackground_B")]
        public uint ABILITY_RearADFBackground_B;

        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_R")]
        public uint ABILITY_FlatbedBackground_R;

        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_G")]
        public uint ABILITY_FlatbedBackground_G;

        [JsonProperty(PropertyName = "ABILITY_FlatbedBackground_B")]
        public uint ABILITY_FlatbedBackground_B;

        [JsonProperty(PropertyName = "ABILITY_ApplyLearningData")]
        public uint ABILITY_ApplyLearningData;

        /// <summary>
        /// Five numbered uint words written and read independently; this code gives no meaning to
        /// their bits.
        /// </summary>
        [JsonProperty(PropertyName = "ABILITY_ScannerCapability0")]
        public uint ABILITY_ScannerCapability0;

        [JsonProperty(PropertyName = "ABILITY_ScannerCapability1")]
        public uint ABILITY_ScannerCapability1;

        [JsonProperty(PropertyName = "ABILITY_ScannerCapability2")]
        public uint ABILITY_ScannerCapability2;

        [JsonProperty(PropertyName = "ABILITY_ScannerCapability3")]
        public uint ABILITY_ScannerCapability3;

        [JsonProperty(PropertyName = "ABILITY_ScannerCapability4")]
        public uint ABILITY_ScannerCapability4;



        /// <summary>
        /// Start of the NVMDATA_ group. It mixes uint members with ulong members for the larger
        /// counters. A ulong accepts values up to 18446744073709551615.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_CtrlID")]
        public uint NVMDATA_CtrlID;

        [JsonProperty(PropertyName = "NVMDATA_Version")]
        public uint NVMDATA_Version;

        [JsonProperty(PropertyName = "NVMDATA_Size")]
        public uint NVMDATA_Size;

        [JsonProperty(PropertyName = "NVMDATA_PadScanCount")]
        public ulong NVMDATA_PadScanCount;

        [JsonProperty(PropertyName = "NVMDATA_ADFSingleModeScanCount")]
        public ulong NVMDATA_ADFSingleModeScanCount;

        [JsonProperty(PropertyName = "NVMDATA_ADFDuplexModeScanCount")]
        public ulong NVMDATA_ADFDuplexModeScanCount;

        /// <summary>
        /// The key and field are spelled Fletbed, as are the edge fields below. JSON using any
        /// other spelling will not match them.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_FletbedScanCount")]
        public ulong NVMDATA_FletbedScanCount;

        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeFletbed")]
        public uint NVMDATA_LeadingEdgeFletbed;

        [JsonProperty(PropertyName = "NVMDATA_SideEdgeFletbed")]
        public uint NVMDATA_SideEdgeFletbed;

        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFFrontPage")]
        public uint NVMDATA_LeadingEdgeADFFrontPage;

        [JsonProperty(PropertyName = "NVMDATA_SideEdgeADFFrontPage")]
        public uint NVMDATA_SideEdgeADFFrontPage;

        [JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFRearPage")]
        public uint NVMDATA_LeadingEdgeADFRearPage;

        [JsonProperty(PropertyName = "NVMDATA_SideEdgeADFRearPage")]
        public uint NVMDATA_SideEdgeADFRearPage;

        /// <summary>
        /// Day, month and year are separate uints, here and for the first-scan date. Nothing checks
        /// that they form a valid date, so 0/0/0 is what an absent date looks like.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_BornMonth")]
        public uint NVMDATA_BornMonth;

        [JsonProperty(PropertyName = "NVMDATA_BornDay")]
        public uint NVMDATA_BornDay;

        [JsonProperty(PropertyName = "NVMDATA_BornYear")]
        public uint NVMDATA_BornYear;

        [JsonProperty(PropertyName = "NVMDATA_FirstScanMonth")]
        public uint NVMDATA_FirstScanMonth;

        [JsonProperty(PropertyName = "NVMDATA_FirstScanDay")]
        public uint NVMDATA_FirstScanDay;

        [JsonProperty(PropertyName = "NVMDATA_FirstScanYear")]
        public uint NVMDATA_FirstScanYear;

        [JsonProperty(PropertyName = "NVMDATA_VerticalMagnification")]
        public uint NVMDATA_VerticalMagnification;

        [JsonProperty(PropertyName = "NVMDATA_HorizontalMagnification")]
        public uint NVMDATA_HorizontalMagnification;

        [JsonProperty(PropertyName = "NVMDATA_CCDType")]
        public uint NVMDATA_CCDType;

        [JsonProperty(PropertyName = "NVMDATA_ScanSpeed")]
        public uint NVMDATA_ScanSpeed;

        /// <summary>
        /// String, so the value is kept verbatim, including any leading zeros.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_SN")]
        public string NVMDATA_SN;

        [JsonProperty(PropertyName = "NVMDATA_PowerSavingTime")]
        public uint NVMDATA_PowerSavingTime;

        /// <summary>
        /// These three counters are ulong, while NVMDATA_ReverseRollerCount,
        /// NVMDATA_PickupRollerCount and NVMDATA_FrictionRollerCount below are uint. They therefore
        /// have different ranges, up to 4294967295 for the uint ones.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_RollerCount")]
        public ulong NVMDATA_RollerCount;

        [JsonProperty(PropertyName = "NVMDATA_MultifeedCount")]
        public ulong NVMDATA_MultifeedCount;

        [JsonProperty(PropertyName = "NVMDATA_JamCount")]
        public ulong NVMDATA_JamCount;

        [JsonProperty(PropertyName = "NVMDATA_IdentifyInfo")]
        public string NVMDATA_IdentifyInfo;

        [JsonProperty(PropertyName = "NVMDATA_FormalName")]
        public string NVMDATA_FormalName;

        [JsonProperty(PropertyName = "NVMDATA_PreFeed")]
        public uint NVMDATA_PreFeed;

        [JsonProperty(PropertyName = "NVMDATA_PreFeedTime")]
        public uint NVMDATA_PreFeedTime;

        [JsonProperty(PropertyName = "NVMDATA_FunctionIndex")]
        public uint NVMDATA_FunctionIndex;

        [JsonProperty(PropertyName = "NVMDATA_PowerOffTime")]
        public uint NVMDATA_PowerOffTime;

        [JsonProperty(PropertyName = "NVMDATA_PowerOnTime")]
        public uint NVMDATA_PowerOnTime;

        [JsonProperty(PropertyName = "NVMDATA_ReverseRollerCount")]
        public uint NVMDATA_ReverseRollerCount;

        [JsonProperty(PropertyName = "NVMDATA_PickupRollerCount")]
        public uint NVMDATA_PickupRollerCount;

        /// <summary>
        /// The life values share the uint range of the counts around them. This code neither
        /// compares them with those counts nor derives anything from them.
        /// </summary>
        [JsonProperty(PropertyName = "NVMDATA_PadLife")]
        public uint NVMDATA_PadLife;

        [JsonProperty(PropertyName = "NVMDATA_ReverseRollerLife")]
        public uint NVMDATA_ReverseRollerLife;

        [JsonProperty(PropertyName = "NVMDATA_PickupRollerLife")]
        public uint NVMDATA_PickupRollerLife;

        [JsonProperty(PropertyName = "NVMDATA_ERPSettingTime")]
        public uint NVMDATA_ERPSettingTime;

        [JsonProperty(PropertyName = "NVMDATA_ADFRollerLife")]
        public uint NVMDATA_ADFRollerLife;

        [JsonProperty(PropertyName = "NVMDATA_FrictionRollerCount")]
        public uint NVMDATA_FrictionRollerCount;

        [JsonProperty(PropertyName = "NVMDATA_FrictionRollerLife")]
        public uint NVMDATA_FrictionRollerLife;

        [JsonProperty(PropertyName = "NVMDATA_LowInkCartridgeWarning")]
        public uint NVMDATA_LowInkCartridgeWarning;
    }

    /// <summary>
    /// Element type of MyJob's UI_ImageMode list; each JSON array entry becomes one instance. Field
    /// names equal their keys here, but the attributes still pin the keys if a field is renamed.
    /// </summary>
    public class MyJobImageMode
    {
        /// <summary>
        /// Mode and Type are free text, so any string is accepted without a check against a fixed
        /// set.
        /// </summary>
        [JsonProperty(PropertyName = "Mode")]
        public string Mode;

        [JsonProperty(PropertyName = "Type")]
        public string Type;

        /// <summary>
        /// The numeric members are ints with no range enforced by this code. Each defaults to 0
        /// when its key is missing from an array entry.
        /// </summary>
        [JsonProperty(PropertyName = "Threshold")]
        public int Threshold;

        [JsonProperty(PropertyName = "Brightness")]
        public int Brightness;

        [JsonProperty(PropertyName = "Contrast")]
        public int Contrast;

        [JsonProperty(PropertyName = "Invert")]
        public int Invert;

        [JsonProperty(PropertyName = "Resolution")]
        public int Resolution;

        [JsonProperty(PropertyName = "ColorDrop")]
        public int ColorDrop;
    }
}
