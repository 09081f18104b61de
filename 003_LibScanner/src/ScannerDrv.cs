/*
 * Declares a byte-packed scan parameter record and delegate signatures for scanner driver
 * routines, each reporting success as a bool. SetScanParameterProc takes the record by reference,
 * so the callee works on the caller's struct, whose field order and sizes fix its memory layout.
 */
using System.Runtime.InteropServices;

namespace LibScanner {
    /// <summary>
    /// Pack = 1 removes all padding, so ushort and uint fields can follow byte fields at odd
    /// offsets; reordering or retyping any field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SCANPARAMETER {
        public ushort Left;
        public ushort Top;
        public ushort Width;
        public ushort Length;

        public ushort PixelNum;
        public ushort LineNum;

        public byte ScanMode;
        public byte ScanMethod;
        public byte BitsPerPixel;
        public byte ScanSpeed;
        public byte Contrast;

        public byte Brightness;
        public byte HTPatternNo;
        public byte Highlight;
        public byte Shadow;
        public byte ColorFilter;
        public byte Invert;
        public byte IntelligentMultiFeedStyle;
        public ushort ExtScanParam;

        public ushort RExposure;
        public ushort GExposure;
        public ushort BExposure;

        public ushort XRes;
        public ushort YRes;

        public ushort RGain;
        public ushort GGain;
        public ushort BGain;

        public short lensPosition;

        public byte byBackgroundLines;
        public byte byTotalpages;
        public byte CompressionArgument;
        public ushort HiWordLength;
        public ushort HiWordLineNum;

        public byte UltraSonicIntension;
        public uint ExtScanParam2;
        /// <summary>
        /// Marshalled as six inline chars under the struct's default ANSI char set, so six bytes;
        /// an array of another length fails to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public char[] Reserved;
        public byte EnableBatchScan;

        public ushort wPaperLength;
        public ushort ExtIndex;
        public ushort ExtSize;
    };

    public delegate bool SetGammaTableProc(byte[] pStatus, byte Color, ushort Size);

    public delegate bool SetScanParameterProc(ref SCANPARAMETER s_SCANPARAMETER);

    public delegate bool StartScanJobProc();

    public delegate bool StartScanProc();

    public delegate bool StopScanProc();

    public delegate bool TerminateDriverProc();

    public delegate bool WriteNvmDataProc(ref NVMDATA s_NVMDATA);
}
