/*
 * Fixed byte layouts for data exchanged with scanner drivers: scanner ability blocks, three NVM
 * data layouts, a version-200 device ability block with a string form, and an I/O status block.
 * Every struct is sequential with Pack = 1, so fields sit back to back with no alignment padding
 * and managed field order must match native order exactly. Fixed text and reserved areas are
 * by-value char[] arrays; under the default ANSI character set each element takes one byte, so
 * SizeConst is a byte count. Inserting, removing or resizing any field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace LibScanner
{
    /// <summary>
    /// Size depends on bitness because of the five IntPtr fields: 222 bytes in a 32-bit process and
    /// 242 in a 64-bit one, each pointer taking IntPtr.Size bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DEVICEABILITY_VER200
    {
        public ushort Version;
        public ushort Size;
        /// <summary>
        /// These pointers are copied as raw addresses; the text they point to is not read by this
        /// marshaling.
        /// </summary>
        public IntPtr pVendorName;
        public IntPtr pModelName;
        public IntPtr pFWVersion;
        public IntPtr pPortType;
        public IntPtr pPortAddress;
        public ushort BaseRes;
        /// <summary>
        /// Maximum sizes are uint here, while the minimums below and the maxima in SCANNERABILITY
        /// and SCANNERABILITYEX are ushort.
        /// </summary>
        public uint FlatbedMaxWidth;
        public uint FlatbedMaxLength;
        public uint ADFMaxWidth;
        public uint ADFMaxLength;
        public uint XPAMaxWidth;
        public uint XPAMaxLength;
        public ushort FlatbedMinWidth;
        public ushort FlatbedMinLength;
        public ushort ADFMinWidth;
        public ushort ADFMinLength;
        public ushort XPAMinWidth;
        public ushort XPAMinLength;
        /// <summary>
        /// A by-value array must hold at least SizeConst elements when the struct is marshaled to
        /// native memory; a shorter array makes the marshaler throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Reserved;
        public byte LongPageLengthIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] Reserved3;
        public uint ImageType;
        public uint DeviceType;
        public uint ScanMethod;
        public ushort OpticalRes;
        public ushort ADFMotorRes;
        public ushort FlatbedMotorRes;
        public byte ResolutionIndex;
        public byte HalftoneNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] HalftoneIndex;
        public byte ErrorDiffusionNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DiffusionIndex;
        public byte LineartPixelBound;
        public byte GrayPixelBound;
        public byte ColorPixelBound;
        public byte HalftonePixelBound;
        public byte DiffusionPixelBound;
        public byte Gray4bitsPixelBound;
        public byte ButtonFunctionNumber;
        public byte UltraSonicSensorCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] Reserved2;
        public byte YCbCrCapability;
        public ushort MinimumRes;
        public byte FrontADFBackground_R;
        public byte FrontADFBackground_G;
        public byte FrontADFBackground_B;
        public byte RearADFBackground_R;
        public byte RearADFBackground_G;
        public byte RearADFBackground_B;
        public byte FlatbedBackground_R;
        public byte FlatbedBackground_G;
        public byte FlatbedBackground_B;
        public byte ApplyLearningData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public char[] Reserved0;
        public uint ScannerCapability0;
        public uint ScannerCapability1;
        public uint ScannerCapability2;
        public uint ScannerCapability3;
        public uint ScannerCapability4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Reserved1;
    }
    /// <summary>
    /// Has no CtrlID, Version and Size header and marshals to 128 bytes; from PadScanCount through
    /// FormalName each offset is that of NVMDATA_VER100 less 4, though some names differ, such as
    /// AutoFeed against Reserved.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NVMDATA
    {
        public uint PadScanCount;
        public uint ADFSingleModeScanCount;
        public uint ADFDuplexModeScanCount;
        public uint FletbedScanCount;
        public ushort LeadingEdgeFletbed;
        public ushort SideEdgeFletbed;
        public ushort LeadingEdgeADFFrontPage;
        public ushort SideEdgeADFFrontPage;
        public ushort LeadingEdgeADFRearPage;
        public ushort SideEdgeADFRearPage;
        public ushort BornMonth;
        public ushort BornDay;
        public ushort BornYear;
        public ushort FirstScanMonth;
        public ushort FirstScanDay;
        public ushort FirstScanYear;
        public ushort VerticalMagnification;
        public ushort HorizontalMagnification;
        public byte CCDType;
        public byte ScanSpeed;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] SN;
        public ushort PowerSavingTime;
        public byte AutoFeed;
        public uint RollerCount;
        public uint MultifeedCount;
        public uint JamCount;
        public byte ReserveForFirmware;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] IdentifyInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] FormalName;
        public byte FunctionCode;
        public byte PreFeed;
        public byte PreFeedTime;
        public byte ButtonNumber;
        public ushort PowerOffTime;
        public uint PrintOutCount;
    }

    /// <summary>
    /// A 4-byte header of CtrlID, one-byte Version and one-byte Size, then the body; marshals to
    /// 132 bytes, with IdentifyInfo at offset 90 and FormalName ending at 122.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NVMDATA_VER100
    {
        public ushort CtrlID;
        /// <summary>
        /// Version and Size are single bytes here, so Size holds at most 255.
        /// </summary>
        public byte Version;
        public byte Size;
        public uint PadScanCount;
        public uint ADFSingleModeScanCount;
        public uint ADFDuplexModeScanCount;
        public uint FletbedScanCount;
        public ushort LeadingEdgeFletbed;
        public ushort SideEdgeFletbed;
        public ushort LeadingEdgeADFFrontPage;
        public ushort SideEdgeADFFrontPage;
        public ushort LeadingEdgeADFRearPage;
        public ushort SideEdgeADFRearPage;
        public ushort BornMonth;
        public ushort BornDay;
        public ushort BornYear;
        public ushort FirstScanMonth;
        public ushort FirstScanDay;
        public ushort FirstScanYear;
        public ushort VerticalMagnification;
        public ushort HorizontalMagnification;
        public byte CCDType;
        public byte ScanSpeed;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] SN;
        public ushort PowerSavingTime;
        public byte Reserved;
        public uint RollerCount;
        public uint MultifeedCount;
        public uint JamCount;
        public byte ReserveForFirmware;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] IdentifyInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] FormalName;
        public byte byte122;
        public byte PreFeed;
        public byte PreFeedTime;
        public byte FunctionIndex;
        public ushort PowerOffTime;
        public uint PowerOnTime;
    }
    /// <summary>
    /// Same fields as NVMDATA_VER100 up to PowerOnTime, but Size is a ushort, so every later field
    /// sits one byte further on (PadScanCount at 5, not 4); the added counters, lives and 89
    /// reserved bytes bring it to 261 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NVMDATA_VER200
    {
        public ushort CtrlID;
        public byte Version;
        public ushort Size;
        public uint PadScanCount;
        public uint ADFSingleModeScanCount;
        public uint ADFDuplexModeScanCount;
        public uint FletbedScanCount;
        public ushort LeadingEdgeFletbed;
        public ushort SideEdgeFletbed;
        public ushort LeadingEdgeADFFrontPage;
        public ushort SideEdgeADFFrontPage;
        public ushort LeadingEdgeADFRearPage;
        public ushort SideEdgeADFRearPage;
        public ushort BornMonth;
        public ushort BornDay;
        public ushort BornYear;
        public ushort FirstScanMonth;
        public ushort FirstScanDay;
        public ushort FirstScanYear;
        public ushort VerticalMagnification;
        public ushort HorizontalMagnification;
        public byte CCDType;
        public byte ScanSpeed;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] SN;
        public ushort PowerSavingTime;
        public byte Reserved;
        public uint RollerCount;
        public uint MultifeedCount;
        public uint JamCount;
        public byte ReserveForFirmware;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] IdentifyInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] FormalName;
        public byte byte122;
        public byte PreFeed;
        public byte PreFeedTime;
        public byte FunctionIndex;
        public ushort PowerOffTime;
        public uint PowerOnTime;
        public uint ReverseRollerCount;
        public uint PickupRollerCount;
        public uint PadLife;
        public uint ReverseRollerLife;
        public uint PickupRollerLife;
        public ushort ERPSettingTime;
        public uint ADFRollerLife;
        public uint FrictionRollerCount;
        public uint FrictionRollerLife;
        public byte LowInkCartridgeWarning;
        public uint CleanCounter;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 89)]
        public char[] Reserved1;
    }

    /// <summary>
    /// Marshals to 44 bytes: 12 bytes of text, numeric fields, then 6 reserved bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SCANNERABILITY
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] Model;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] FirmwareVersion;
        public ushort OpticalRes;
        public ushort MaxXRes;
        public ushort MaxYRes;
        public byte DataWidth;
        public byte HasExtendAbility;
        public byte ImageType;
        public byte ScanMethod;
        public ushort FlatbedMaxWidth;
        public ushort FlatbedMaxLength;
        public ushort ADFMaxWidth;
        public ushort ADFMaxLength;
        public byte Reserved2;
        public byte HalftoneNum;
        public byte HighShadow;
        public byte Invert;
        public ushort TransparencyMaxWidth;
        public ushort TransparencyMaxLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] Reserved3;
    }

    /// <summary>
    /// Marshals to 142 bytes, opening with six fixed text fields totalling 68 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SCANNERABILITYEX
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] VendorName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] ModelName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] FirmwareVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] PortType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] PortAddress;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] HalftoneIndex;
        public uint ScannerCapability;
        public uint DriverFunctionSupport;
        public uint ReserveA;
        public ushort FlatbedMaxWidth;
        public ushort FlatbedMaxLength;
        public ushort ADFMaxWidth;
        public ushort ADFMaxLength;
        public ushort OpticalRes;
        public ushort MaxGrayXRes;
        public ushort MaxGrayYRes;
        public ushort MaxColorXRes;
        public ushort MaxColorYRes;
        public ushort ImageType;
        public ushort ScanMethod;
        public ushort ReserveB;
        public byte ChannelsPerPixel;
        public byte BitsPerChannel;
        public byte HalftoneNum;
        public byte ErrorDiffusionNum;
        public byte LineartPixelBound;
        public byte GrayPixelBound;
        public byte ColorPixelBound;
        public byte HalftonePixelBound;
        public byte ErrorDiffusionPixelBound;
        public byte Gray4bitsPixelBound;
        public uint ScannerCapability2;
        public uint DriverFunctionSupport2;
        public ushort TransparencyMaxWidth;
        public ushort TransparencyMaxLength;
        public ushort MaxShadingTarget;
        public byte ButtonNumber;
        /// <summary>
        /// With Pack = 1 this ushort sits at the odd offset 129, right after the one-byte
        /// ButtonNumber; default alignment would move it to 130 and shift everything after it.
        /// </summary>
        public ushort ExtIndex;
        public byte YCbCrCapability;
        public byte UltraSonicSensorCount;
        public uint ScannerCapability3;
        public byte bLightSource;
        public byte bBackgroundColor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] Reserved;
    }

    /// <summary>
    /// Unlike the other structs, these fields are strings; inside a struct they marshal by default
    /// as pointers to ANSI text, not inline characters, so the native layout is five pointers wide.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DEVICEABILITY_VER200_EX
    {
        public string VendorName;
        public string ModelName;
        public string FWVersion;
        public string PortType;
        public string PortAddress;
    }

    /// <summary>
    /// 32 bytes in a 32-bit process and 36 in a 64-bit one, since pbyBuffer is pointer-sized; the
    /// 16 Reserved bytes are a byte[], one byte each like the char arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IO_STATUS
    {
        public IntPtr pbyBuffer;
        public uint dwRequestedBytes;
        public uint dwEffectiveLines;
        public uint dwEffectiveBytes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Reserved;
    }
}
