/*
 * Delegate types giving managed signatures for scanner driver entry points in two groups:
 * bool-returning ones that exchange byte buffers or the ref structs from ScannerStruct.cs, and
 * int-returning AV ones that take a uint APID first and, for most of them, an IntPtr HDevice.
 */
using System;

namespace LibScanner
{
    /// <summary>
    /// A bool return in a delegate marshals by default as a 4-byte Win32 BOOL, where any nonzero
    /// value reads as true.
    /// </summary>
    public delegate bool DoCancelProc();
    public delegate bool EndScanJobProc();
    public delegate bool GetADFStatusProc(byte[] pStatus);
    public delegate bool GetLastStatusCodeProc(IntPtr Reserved, ref uint Status);
    public delegate bool GetScannerAbilityExProc(ref SCANNERABILITYEX s_SCANNERABILITYEX);
    public delegate bool GetScannerAbilityProc(ref SCANNERABILITY s_SCANNERABILITY);
    public delegate bool GetScannerStatusExProc(byte[] PPAddress, byte[] PPType, byte[] ScanMode, ref uint Size);
    public delegate bool GetScannerStatusProc(byte[] PPAddress, byte[] PPType, byte[] ScanMode, byte[] ErrorCode);
    public delegate bool InitializeDriverProc();
    public delegate bool InitializeScannerProc();
    public delegate bool ReadNvmDataProc(ref NVMDATA s_NVMDATA);
    public delegate bool ReadScanExProc(ref IO_STATUS s_IO_STATUS);
    public delegate bool ReadScanProc(byte[] pStatus, byte[] pBuffer, uint Count);

    public delegate int AVDeviceStatusProc(uint APID, IntPtr HDevice);
    /// <summary>
    /// ref IntPtr parameters such as pAbility and pData pass a pointer value back, not a marshaled
    /// struct.
    /// </summary>
    public delegate int AVGetDeviceAbilityProc(uint APID, IntPtr HDevice, ref IntPtr pAbility);

    public delegate int AVInitializeDeviceProc(uint APID, IntPtr Identify, IntPtr HDevice);
    public delegate int AVInitializeDriverProc(uint APID);
    public delegate int AVMemFreeProc(uint APID, IntPtr pBuffer);
    public delegate int AVReadNVMDataExProc(uint APID, IntPtr HDevice, ref IntPtr pData, uint Tag, ref long pReserved);
    public delegate int AVReadNVMDataProc(uint APID, IntPtr HDevice, ref IntPtr pData, uint Tag, ref long pReserved);
    public delegate int AVTerminateDeviceProc(uint APID, IntPtr HDevice);
    public delegate int AVTerminateDriverProc(uint APID);
}
