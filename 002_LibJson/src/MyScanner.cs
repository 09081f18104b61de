/*
 * Describes one scanner and its host as a flat Json.NET record, with a fixed JSON key on every
 * field. Keys fall into prefixed groups: PC_ for the host, DEVICE_ for device identity, ABILITY_
 * for capability values and NVMDATA_ for stored counters and settings. The record has only public
 * fields and no logic, so whatever creates or deserializes it supplies every value. A field can be
 * renamed without changing the JSON, but its attribute text must stay as the other side writes it.
 */
using System;
using Newtonsoft.Json;


namespace LibJson
{
	public class MyScanner
	{
		/// <summary>
		/// TimeStamp is kept as text, so this class neither checks nor converts any date format.
		/// </summary>
		[JsonProperty(PropertyName = "TimeStamp")]
		public string TimeStamp;
		/// <summary>
		/// The PC_ fields put the host name, address and hardware address directly on the scanner
		/// record, so a scanner entry carries its host without a link to a MyPC object.
		/// </summary>
		[JsonProperty(PropertyName = "PC_Name")]
		public string PC_Name;
		[JsonProperty(PropertyName = "PC_IP")]
		public string PC_IP;
		[JsonProperty(PropertyName = "PC_MAC")]
		public string PC_MAC;

		/// <summary>
		/// DEVICE_Boot is a Boolean, so the JSON should give true or false; a missing key leaves it
		/// false.
		/// </summary>
		[JsonProperty(PropertyName = "DEVICE_Boot")]
		public Boolean DEVICE_Boot;
		/// <summary>
		/// VID and PID are strings rather than numbers, so hex digits or leading zeros stay exactly
		/// as written.
		/// </summary>
		[JsonProperty(PropertyName = "DEVICE_VID")]
		public string DEVICE_VID;
		[JsonProperty(PropertyName = "DEVICE_PID")]
		public string DEVICE_PID;

		/// <summary>
		/// Most ABILITY_ values are UInt32, so JSON numbers must lie in 0..4294967295 to be read; a
		/// missing key leaves 0.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_Version")]
		public UInt32 ABILITY_Version;
		/// <summary>
		/// The JSON key is ABILITY_ABILITY_Size while the field is ABILITY_Size, so raw JSON must
		/// use the doubled key.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_ABILITY_Size")]
		public UInt32 ABILITY_Size;
		/// <summary>
		/// Vendor, model, firmware and port details are strings, so they pass through without
		/// parsing.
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
		/// <summary>
		/// Resolutions and the size limits below are bare integers; this class fixes no unit for
		/// them, so producer and reader must agree on one.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_BaseRes")]
		public UInt32 ABILITY_BaseRes;
		/// <summary>
		/// Flatbed, ADF and XPA each have a width and a length for the maximum here and for the
		/// minimum from ABILITY_FlatbedMinWidth on, twelve fields in all.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_FlatbedMaxWidth")]
		public UInt32 ABILITY_FlatbedMaxWidth;
		[JsonProperty(PropertyName = "ABILITY_FlatbedMaxLength")]
		public UInt32 ABILITY_FlatbedMaxLength;
		[JsonProperty(PropertyName = "ABILITY_ADFMaxWidth")]
		public UInt32 ABILITY_ADFMaxWidth;
		[JsonProperty(PropertyName = "ABILITY_ADFMaxLength")]
		public UInt32 ABILITY_ADFMaxLength;
		[JsonProperty(PropertyName = "ABILITY_XPAMaxWidth")]
		public UInt32 ABILITY_XPAMaxWidth;
		[JsonProperty(PropertyName = "ABILITY_XPAMaxLength")]
		public UInt32 ABILITY_XPAMaxLength;
		[JsonProperty(PropertyName = "ABILITY_FlatbedMinWidth")]
		public UInt32 ABILITY_FlatbedMinWidth;
		[JsonProperty(PropertyName = "ABILITY_FlatbedMinLength")]
		public UInt32 ABILITY_FlatbedMinLength;
		[JsonProperty(PropertyName = "ABILITY_ADFMinWidth")]
		public UInt32 ABILITY_ADFMinWidth;
		[JsonProperty(PropertyName = "ABILITY_ADFMinLength")]
		public UInt32 ABILITY_ADFMinLength;
		[JsonProperty(PropertyName = "ABILITY_XPAMinWidth")]
		public UInt32 ABILITY_XPAMinWidth;
		[JsonProperty(PropertyName = "ABILITY_XPAMinLength")]
		public UInt32 ABILITY_XPAMinLength;
		[JsonProperty(PropertyName = "ABILITY_LongPageLengthIndex")]
		public UInt32 ABILITY_LongPageLengthIndex;
		[JsonProperty(PropertyName = "ABILITY_ImageType")]
		public UInt32 ABILITY_ImageType;
		[JsonProperty(PropertyName = "ABILITY_DeviceType")]
		public UInt32 ABILITY_DeviceType;
		[JsonProperty(PropertyName = "ABILITY_ScanMethod")]
		public UInt32 ABILITY_ScanMethod;
		[JsonProperty(PropertyName = "ABILITY_OpticalRes")]
		public UInt32 ABILITY_OpticalRes;
		[JsonProperty(PropertyName = "ABILITY_ADFMotorRes")]
		public UInt32 ABILITY_ADFMotorRes;
		[JsonProperty(PropertyName = "ABILITY_FlatbedMotorRes")]
		public UInt32 ABILITY_FlatbedMotorRes;
		[JsonProperty(PropertyName = "ABILITY_ResolutionIndex")]
		public UInt32 ABILITY_ResolutionIndex;
		[JsonProperty(PropertyName = "ABILITY_HalftoneNum")]
		public UInt32 ABILITY_HalftoneNum;
		[JsonProperty(PropertyName = "ABILITY_ErrorDiffusionNum")]
		public UInt32 ABILITY_ErrorDiffusionNum;
		/// <summary>
		/// The PixelBound fields give one separate UInt32 limit for each image mode: lineart, gray,
		/// color, halftone, diffusion and 4-bit gray.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_LineartPixelBound")]
		public UInt32 ABILITY_LineartPixelBound;
		[JsonProperty(PropertyName = "ABILITY_GrayPixelBound")]
		public UInt32 ABILITY_GrayPixelBound;
		[JsonProperty(PropertyName = "ABILITY_ColorPixelBound")]
		public UInt32 ABILITY_ColorPixelBound;
		[JsonProperty(PropertyName = "ABILITY_HalftonePixelBound")]
		public UInt32 ABILITY_HalftonePixelBound;
		[JsonProperty(PropertyName = "ABILITY_DiffusionPixelBound")]
		public UInt32 ABILITY_DiffusionPixelBound;
		[JsonProperty(PropertyName = "ABILITY_Gray4bitsPixelBound")]
		public UInt32 ABILITY_Gray4bitsPixelBound;
		[JsonProperty(PropertyName = "ABILITY_ButtonFunctionNumber")]
		public UInt32 ABILITY_ButtonFunctionNumber;
		[JsonProperty(PropertyName = "ABILITY_UltraSonicSensorCount")]
		public UInt32 ABILITY_UltraSonicSensorCount;
		[JsonProperty(PropertyName = "ABILITY_YCbCrCapability")]
		public UInt32 ABILITY_YCbCrCapability;
		[JsonProperty(PropertyName = "ABILITY_MinimumRes")]
		public UInt32 ABILITY_MinimumRes;
		/// <summary>
		/// Background colors come as separate R, G and B fields for the front ADF, the rear ADF and
		/// the flatbed, nine fields in all; no channel range is enforced beyond UInt32.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_FrontADFBackground_R")]
		public UInt32 ABILITY_FrontADFBackground_R;
		[JsonProperty(PropertyName = "ABILITY_FrontADFBackground_G")]
		public UInt32 ABILITY_FrontADFBackground_G;
		[JsonProperty(PropertyName = "ABILITY_FrontADFBackground_B")]
		public UInt32 ABILITY_FrontADFBackground_B;
		[JsonProperty(PropertyName = "ABILITY_RearADFBackground_R")]
		public UInt32 ABILITY_RearADFBackground_R;
		[JsonProperty(PropertyName = "ABILITY_RearADFBackground_G")]
		public UInt32 ABILITY_RearADFBackground_G;
		[JsonProperty(PropertyName = "ABILITY_RearADFBackground_B")]
		public UInt32 ABILITY_RearADFBackground_B;
		[JsonProperty(PropertyName = "ABILITY_FlatbedBackground_R")]
		public UInt32 ABILITY_FlatbedBackground_R;
		[JsonProperty(PropertyName = "ABILITY_FlatbedBackground_G")]
		public UInt32 ABILITY_FlatbedBackground_G;
		[JsonProperty(PropertyName = "ABILITY_FlatbedBackground_B")]
		public UInt32 ABILITY_FlatbedBackground_B;
		[JsonProperty(PropertyName = "ABILITY_ApplyLearningData")]
		public UInt32 ABILITY_ApplyLearningData;
		/// <summary>
		/// ScannerCapability0 to 4 are five raw UInt32 values; this class does not split them into
		/// individual capabilities.
		/// </summary>
		[JsonProperty(PropertyName = "ABILITY_ScannerCapability0")]
		public UInt32 ABILITY_ScannerCapability0;
		[JsonProperty(PropertyName = "ABILITY_ScannerCapability1")]
		public UInt32 ABILITY_ScannerCapability1;
		[JsonProperty(PropertyName = "ABILITY_ScannerCapability2")]
		public UInt32 ABILITY_ScannerCapability2;
		[JsonProperty(PropertyName = "ABILITY_ScannerCapability3")]
		public UInt32 ABILITY_ScannerCapability3;
		[JsonProperty(PropertyName = "ABILITY_ScannerCapability4")]
		public UInt32 ABILITY_ScannerCapability4;

		/// <summary>
		/// The NVMDATA_ group starts with CtrlID, Version and Size as UInt32, followed by counters
		/// and settings.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_CtrlID")]
		public UInt32 NVMDATA_CtrlID;
		[JsonProperty(PropertyName = "NVMDATA_Version")]
		public UInt32 NVMDATA_Version;
		[JsonProperty(PropertyName = "NVMDATA_Size")]
		public UInt32 NVMDATA_Size;
		/// <summary>
		/// Scan counters are UInt64, so totals above 4294967295 still fit; the producer must write
		/// them as non-negative integers.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_PadScanCount")]
		public UInt64 NVMDATA_PadScanCount;
		[JsonProperty(PropertyName = "NVMDATA_ADFSingleModeScanCount")]
		public UInt64 NVMDATA_ADFSingleModeScanCount;
		[JsonProperty(PropertyName = "NVMDATA_ADFDuplexModeScanCount")]
		public UInt64 NVMDATA_ADFDuplexModeScanCount;
		/// <summary>
		/// These keys spell Fletbed, unlike the Flatbed in the ABILITY_ keys, so JSON must use this
		/// exact spelling or these fields stay 0.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_FletbedScanCount")]
		public UInt64 NVMDATA_FletbedScanCount;
		[JsonProperty(PropertyName = "NVMDATA_LeadingEdgeFletbed")]
		public UInt32 NVMDATA_LeadingEdgeFletbed;
		[JsonProperty(PropertyName = "NVMDATA_SideEdgeFletbed")]
		public UInt32 NVMDATA_SideEdgeFletbed;
		[JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFFrontPage")]
		public UInt32 NVMDATA_LeadingEdgeADFFrontPage;
		[JsonProperty(PropertyName = "NVMDATA_SideEdgeADFFrontPage")]
		public UInt32 NVMDATA_SideEdgeADFFrontPage;
		[JsonProperty(PropertyName = "NVMDATA_LeadingEdgeADFRearPage")]
		public UInt32 NVMDATA_LeadingEdgeADFRearPage;
		[JsonProperty(PropertyName = "NVMDATA_SideEdgeADFRearPage")]
		public UInt32 NVMDATA_SideEdgeADFRearPage;
		/// <summary>
		/// Dates are split into month, day and year fields with no range check, so a value such as
		/// month 13 is kept as given.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_BornMonth")]
		public UInt32 NVMDATA_BornMonth;
		[JsonProperty(PropertyName = "NVMDATA_BornDay")]
		public UInt32 NVMDATA_BornDay;
		[JsonProperty(PropertyName = "NVMDATA_BornYear")]
		public UInt32 NVMDATA_BornYear;
		[JsonProperty(PropertyName = "NVMDATA_FirstScanMonth")]
		public UInt32 NVMDATA_FirstScanMonth;
		[JsonProperty(PropertyName = "NVMDATA_FirstScanDay")]
		public UInt32 NVMDATA_FirstScanDay;
		[JsonProperty(PropertyName = "NVMDATA_FirstScanYear")]
		public UInt32 NVMDATA_FirstScanYear;
		[JsonProperty(PropertyName = "NVMDATA_VerticalMagnification")]
		public UInt32 NVMDATA_VerticalMagnification;
		[JsonProperty(PropertyName = "NVMDATA_HorizontalMagnification")]
		public UInt32 NVMDATA_HorizontalMagnification;
		[JsonProperty(PropertyName = "NVMDATA_CCDType")]
		public UInt32 NVMDATA_CCDType;
		[JsonProperty(PropertyName = "NVMDATA_ScanSpeed")]
		public UInt32 NVMDATA_ScanSpeed;
		/// <summary>
		/// NVMDATA_SN is a string, so a serial number keeps any letters or leading zeros.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_SN")]
		public string NVMDATA_SN;
		[JsonProperty(PropertyName = "NVMDATA_PowerSavingTime")]
		public UInt32 NVMDATA_PowerSavingTime;
		/// <summary>
		/// RollerCount, MultifeedCount and JamCount are UInt64, while the reverse and pickup roller
		/// counts below are UInt32 and cannot hold more than 4294967295.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_RollerCount")]
		public UInt64 NVMDATA_RollerCount;
		[JsonProperty(PropertyName = "NVMDATA_MultifeedCount")]
		public UInt64 NVMDATA_MultifeedCount;
		[JsonProperty(PropertyName = "NVMDATA_JamCount")]
		public UInt64 NVMDATA_JamCount;
		[JsonProperty(PropertyName = "NVMDATA_IdentifyInfo")]
		public string NVMDATA_IdentifyInfo;
		[JsonProperty(PropertyName = "NVMDATA_FormalName")]
		public string NVMDATA_FormalName;
		/// <summary>
		/// PreFeedTime and the power times are bare UInt32 values; this class defines no time unit
		/// for them.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_PreFeed")]
		public UInt32 NVMDATA_PreFeed;
		[JsonProperty(PropertyName = "NVMDATA_PreFeedTime")]
		public UInt32 NVMDATA_PreFeedTime;
		[JsonProperty(PropertyName = "NVMDATA_FunctionIndex")]
		public UInt32 NVMDATA_FunctionIndex;
		[JsonProperty(PropertyName = "NVMDATA_PowerOffTime")]
		public UInt32 NVMDATA_PowerOffTime;
		[JsonProperty(PropertyName = "NVMDATA_PowerOnTime")]
		public UInt32 NVMDATA_PowerOnTime;
		[JsonProperty(PropertyName = "NVMDATA_ReverseRollerCount")]
		public UInt32 NVMDATA_ReverseRollerCount;
		[JsonProperty(PropertyName = "NVMDATA_PickupRollerCount")]
		public UInt32 NVMDATA_PickupRollerCount;
		/// <summary>
		/// The Life fields are stored next to the counts, but nothing here compares them or
		/// computes what remains.
		/// </summary>
		[JsonProperty(PropertyName = "NVMDATA_PadLife")]
		public UInt32 NVMDATA_PadLife;
		[JsonProperty(PropertyName = "NVMDATA_ReverseRollerLife")]
		public UInt32 NVMDATA_ReverseRollerLife;
		[JsonProperty(PropertyName = "NVMDATA_PickupRollerLife")]
		public UInt32 NVMDATA_PickupRollerLife;

	}
}
