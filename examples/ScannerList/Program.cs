/*
 * Drives one Scanner as a console demo. It turns on logging, routes both callbacks to the console,
 * fills m_ScannerList with GetScannerList and prints it. It then runs at most one of the load,
 * loadex or watch actions, chosen by argument count and first word, and calls Free at the end.
 * Print shows each entry's m_STATUS, m_REG and m_InstInfo, then the VER200 or VER100 data in m_LLD
 * that matches m_DriverPortocolVer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LibScanner;

// Example: lists the scanners LibScanner finds, then (optional arguments)
//   load MODEL SERIAL   LoadScannerData
//   loadex MODEL        LoadScannerDataEx
//   watch SECONDS       UpdateScannerList every second and print ScannerCallback events
class Program
{
    static void Main(string[] args)
    {
        Scanner scanner = new Scanner();
        scanner.m_LogMode = true;
        scanner.ScannerDebugCallback = (msg) => Console.WriteLine("[debug] " + msg);
        scanner.ScannerCallback = (msg, key) => Console.WriteLine("[callback] {0} {1}", msg, key);

        scanner.GetScannerList();
        Print(scanner);
        Console.WriteLine("GetTokenModelString: \"{0}\"", scanner.GetTokenModelString());

        // If the arguments match none of the three forms, including a right word with the wrong
        // count, the program goes straight to Free after the first listing.
        if (args.Length == 3 && args[0] == "load")
        {
            Console.WriteLine("LoadScannerData({0}, {1}) = {2}", args[1], args[2], scanner.LoadScannerData(args[1], args[2]));
            Print(scanner);
        }
        else if (args.Length == 2 && args[0] == "loadex")
        {
            // Unlike load, no listing follows, only the returned string.
            Console.WriteLine("LoadScannerDataEx({0}) = \"{1}\"", args[1], scanner.LoadScannerDataEx(args[1], ""));
        }
        else if (args.Length == 2 && args[0] == "watch")
        {
            // int.Parse is evaluated on every pass, and a non-numeric SECONDS throws before the
            // first sleep; "watch 3" gives three refreshes about a second apart.
            for (int i = 0; i < int.Parse(args[1]); i++)
            {
                Thread.Sleep(1000);
                scanner.UpdateScannerList();
                foreach (KeyValuePair<string, ScannerInfo> item in scanner.m_ScannerList)
                    Console.WriteLine("  {0}: boot {1}, error {2}", item.Key, item.Value.m_STATUS.m_Boot, item.Value.m_STATUS.m_ErrorCode);
            }
        }
        // Reached only when no call above has thrown, since nothing guards it.
        scanner.Free();
    }

    static void Print(Scanner scanner)
    {
        foreach (KeyValuePair<string, ScannerInfo> item in scanner.m_ScannerList)
        {
            ScannerInfo s = item.Value;
            Console.WriteLine("{0}: VID {1} PID {2} SN {3} boot {4} error {5} protocol {6}", item.Key,
                s.m_STATUS.m_VID, s.m_STATUS.m_PID, s.m_STATUS.m_SN, s.m_STATUS.m_Boot, s.m_STATUS.m_ErrorCode, s.m_STATUS.m_DriverPortocolVer);
            Console.WriteLine("  REG: DRIVERPATH {0}, CreateFileName {1}", s.m_REG.DRIVERPATH, s.m_REG.CreateFileName);
            Console.WriteLine("  INSTINFO: {0} {1} ({2})", s.m_InstInfo.DisplayName, s.m_InstInfo.DisplayVersion, s.m_InstInfo.RegPath);
            // Protocol 200 reads m_LLD.m_VER200 and protocol 100 reads m_LLD.m_VER100; any other
            // value prints no ABILITY line.
            if (s.m_STATUS.m_DriverPortocolVer == 200)
            {
                VER200 v = s.m_LLD.m_VER200;
                // Inside protocol 200, m_NVMDATA_Version picks the counter layout: 200 reads
                // m_NVMDATA_VER200, and any other value reads m_NVMDATA_VER100.
                Console.WriteLine("  ABILITY: {0} {1} FW {2}, {3} dpi; NVM layout {4}: ADF {5}, rollers {6}, jams {7}",
                    v.m_DEVICEABILITY_VER200_EX.VendorName, v.m_DEVICEABILITY_VER200_EX.ModelName, v.m_DEVICEABILITY_VER200_EX.FWVersion,
                    v.m_DEVICEABILITY_VER200.OpticalRes, v.m_NVMDATA_Version,
                    v.m_NVMDATA_Version == 200 ? v.m_NVMDATA_VER200.ADFSingleModeScanCount : v.m_NVMDATA_VER100.ADFSingleModeScanCount,
                    v.m_NVMDATA_Version == 200 ? v.m_NVMDATA_VER200.RollerCount : v.m_NVMDATA_VER100.RollerCount,
                    v.m_NVMDATA_Version == 200 ? v.m_NVMDATA_VER200.JamCount : v.m_NVMDATA_VER100.JamCount);
            }
            else if (s.m_STATUS.m_DriverPortocolVer == 100)
            {
                VER100 v = s.m_LLD.m_VER100;
                // VER100 names are char arrays: a null one becomes an empty string, and NUL
                // padding is trimmed from both ends, so a 16-char buffer holding "ABC" prints ABC.
                Console.WriteLine("  ABILITY: {0} {1} FW {2}, {3} dpi; NVM: ADF {4}, rollers {5}, jams {6}",
                    new string(v.m_SCANNERABILITYEX.VendorName ?? new char[0]).Trim('\0'), new string(v.m_SCANNERABILITYEX.ModelName ?? new char[0]).Trim('\0'),
                    new string(v.m_SCANNERABILITYEX.FirmwareVersion ?? new char[0]).Trim('\0'), v.m_SCANNERABILITYEX.OpticalRes,
                    v.m_NVMDATA.ADFSingleModeScanCount, v.m_NVMDATA.RollerCount, v.m_NVMDATA.JamCount);
            }
        }
    }
}
