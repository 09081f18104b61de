/*
 * Checks how Scanner builds its list from the registry, the install info and the driver data, and
 * how it follows plugs and unplugs. Each test plugs devices through Stand.Scanner and records
 * them. Dispose frees the Scanner first and then unplugs each recorded device, so no device or
 * callback is left for the next test. Keys are model and serial joined by an underscore, as in
 * GA200_S1. The static CPublic helpers that parse device IDs and detect list changes are checked
 * here as well.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LibScanner;
using Xunit;

// Scanners live in one registry and CPublic keeps the last key set: one test at a time.
[Collection("Scanners")]
public class LibScannerTests : IDisposable
{
    /// <summary>
    /// Each plug is recorded as model and serial so Dispose can unplug it; a test that unplugs by
    /// itself clears this list.
    /// </summary>
    readonly List<string[]> m_Plugged = new List<string[]>();
    Scanner m_Scanner;

    public LibScannerTests()
    {
        Stand.Init();
    }

    public void Dispose()
    {
        if (m_Scanner != null) m_Scanner.Free();
        foreach (string[] s in m_Plugged) Stand.Scanner("unplug", s[0], s[1]);
    }

    /// <summary>
    /// Protocol 200 and boot 1 are the defaults, and boot 0 plugs a scanner that is not booted.
    /// </summary>
    void Plug(string model, string serial, string protocol = "200", string boot = "1")
    {
        Stand.Scanner("plug", model, serial, protocol, boot);
        m_Plugged.Add(new[] { model, serial });
    }

    [Fact]
    public void GetScannerListReadsRegistryInstallInfoAndDriverData()
    {
        Plug("GA200", "S1");
        Plug("GB100", "S2", "100");
        List<string> debug = new List<string>();
        // With m_LogMode on, each scanner key that is read is passed to ScannerDebugCallback,
        // which the test collects.
        m_Scanner = new Scanner { m_LogMode = true };
        m_Scanner.ScannerDebugCallback = (msg) => debug.Add(msg);

        m_Scanner.GetScannerList();

        ScannerInfo a = m_Scanner.m_ScannerList["GA200_S1"];
        Assert.Equal("0638", a.m_STATUS.m_VID);
        Assert.Equal("0a10", a.m_STATUS.m_PID);
        Assert.Equal("GA200", a.m_STATUS.m_Model);
        Assert.EndsWith("avdrv.so", a.m_REG.DRIVERPATH);
        Assert.Equal("GA200 TWAIN Driver", a.m_InstInfo.DisplayName);
        // The install info's registry path ends in the lower-cased display name under Uninstall.
        Assert.EndsWith(@"\Uninstall\ga200 twain driver", a.m_InstInfo.RegPath);
        Assert.Equal(1, a.m_STATUS.m_Boot);
        Assert.Equal(200u, a.m_STATUS.m_DriverPortocolVer);
        Assert.Equal("GA200", a.m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.ModelName);
        Assert.Equal(200, a.m_LLD.m_VER200.m_NVMDATA_Version);
        Assert.Equal(3400u, a.m_LLD.m_VER200.m_NVMDATA_VER200.ADFSingleModeScanCount);
        Assert.Equal(3900u, a.m_LLD.m_VER200.m_NVMDATA_VER200.PickupRollerCount);
        Assert.Equal("S1", new string(a.m_LLD.m_VER200.m_NVMDATA_VER200.SN).Trim('\0'));

        ScannerInfo b = m_Scanner.m_ScannerList["GB100_S2"];
        Assert.Equal(100u, b.m_STATUS.m_DriverPortocolVer);
        Assert.Equal("GB100", new string(b.m_LLD.m_VER100.m_SCANNERABILITYEX.ModelName).Trim('\0'));
        Assert.Equal(4000u, b.m_LLD.m_VER100.m_NVMDATA.RollerCount);

        Assert.Contains("GA200_S1", debug);
        Assert.Contains("GB100_S2", debug);
        // The token model string joins the display names, each followed by a comma.
        Assert.Equal("GA200 TWAIN Driver,GB100 TWAIN Driver,", m_Scanner.GetTokenModelString());
    }

    [Fact]
    public void UpdateScannerListShowsTheDevicesErrorCode()
    {
        Plug("GC200", "S3");
        Plug("GD100", "S4", "100");
        m_Scanner = new Scanner();
        m_Scanner.GetScannerList();
        // The error code is 0 after the first read, and UpdateScannerList must refresh it from the
        // driver for both protocols.
        Assert.Equal(0, m_Scanner.m_ScannerList["GC200_S3"].m_STATUS.m_ErrorCode);

        Stand.Scanner("set", "GC200", "S3", "ErrorCode=110");
        Stand.Scanner("set", "GD100", "S4", "ErrorCode=112");
        m_Scanner.UpdateScannerList();

        Assert.Equal(110, m_Scanner.m_ScannerList["GC200_S3"].m_STATUS.m_ErrorCode);
        Assert.Equal(112, m_Scanner.m_ScannerList["GD100_S4"].m_STATUS.m_ErrorCode);
    }

    [Fact]
    public void LoadScannerDataKeepsOnlyABootedKnownScanner()
    {
        Plug("GE200", "S5");
        Plug("GE200", "S6", "200", "0");
        Plug("GF100", "S7", "100", "0");
        m_Scanner = new Scanner();

        // A booted scanner is loaded as the only entry. Loading a non-booted one returns false and
        // empties the list, dropping the earlier entry, and an unknown serial also fails.
        Assert.True(m_Scanner.LoadScannerData("GE200", "S5"));
        Assert.Equal(new[] { "GE200_S5" }, m_Scanner.m_ScannerList.Keys);
        Assert.False(m_Scanner.LoadScannerData("GE200", "S6"));
        Assert.Empty(m_Scanner.m_ScannerList);
        Assert.False(m_Scanner.LoadScannerData("GE200", "NOSUCH"));

        // LoadScannerDataEx matches the model regardless of case and accepts an empty serial,
        // returning the key it loaded. For a model with no booted scanner it returns an empty
        // string, and the list is then left with no booted entry.
        Assert.Equal("GE200_S5", m_Scanner.LoadScannerDataEx("ge200", ""));
        Assert.Equal("", m_Scanner.LoadScannerDataEx("GF100", ""));
        Assert.Equal(0u, CountBooted(m_Scanner));
    }

    /// <summary>
    /// Counts the entries whose m_Boot is nonzero.
    /// </summary>
    static uint CountBooted(Scanner scanner)
    {
        uint n = 0;
        foreach (ScannerInfo s in scanner.m_ScannerList.Values) if (s.m_STATUS.m_Boot != 0) n++;
        return n;
    }

    [Fact]
    public void PluggingRaisesTheCallbackUntilFree()
    {
        m_Scanner = new Scanner();
        m_Scanner.GetScannerList();
        List<string> keys = new List<string>();
        AutoResetEvent got = new AutoResetEvent(false);
        // Each callback records its message and key and then signals the wait. Waits give up after
        // ten seconds, so a lost callback fails the test rather than hanging it.
        m_Scanner.ScannerCallback = (msg, key) => { keys.Add(msg + " " + key); got.Set(); };

        Plug("GG200", "S8");
        Assert.True(got.WaitOne(10000));
        Assert.Equal("Update Scanner Information. GG200_S8", keys[0]);
        Assert.Equal(1, m_Scanner.m_ScannerList["GG200_S8"].m_STATUS.m_Boot);

        // Because this unplug is done by hand, m_Plugged is cleared to keep Dispose from
        // unplugging again. The callback names the removed key, and the entry is gone.
        Stand.Scanner("unplug", "GG200", "S8");
        m_Plugged.Clear();
        Assert.True(got.WaitOne(10000));
        Assert.Equal("Update Scanner Information. GG200_S8", keys[1]);
        Assert.False(m_Scanner.m_ScannerList.ContainsKey("GG200_S8"));

        // A plug while the list is being read is handled once the read is done.
        Plug("GG200", "S10");
        Assert.True(got.WaitOne(10000));
        int reads = 0;
        bool raisedDuringRead = false;
        // reads counts debug calls for S10. The first call plugs S11 and holds the read for three
        // seconds before raising reads to 2. raisedDuringRead is therefore set only if a callback
        // fires while the read is still held.
        m_Scanner.ScannerCallback = (msg, key) => { raisedDuringRead |= reads == 1; keys.Add(msg + " " + key); got.Set(); };
        m_Scanner.ScannerDebugCallback = (msg) =>
        {
            if (msg == "GG200_S10" && ++reads == 1) { Plug("GG200", "S11"); Thread.Sleep(3000); reads++; }
        };
        m_Scanner.m_LogMode = true;
        m_Scanner.GetScannerList();
        // The S11 plug made during the read is reported once the read ends, and it is the last
        // callback.
        Assert.True(got.WaitOne(10000));
        Assert.False(raisedDuringRead);
        Assert.Equal("Update Scanner Information. GG200_S11", keys[keys.Count - 1]);

        // After Free, a plug raises no callback within two seconds; S9 is still recorded so
        // Dispose unplugs it.
        m_Scanner.Free();
        Plug("GG200", "S9");
        Assert.False(got.WaitOne(2000));
    }

    [Fact]
    public void NvmLayoutFollowsTheHeaderVersion()
    {
        Plug("GH200", "S10");
        // NVM header version 100 on a protocol-200 scanner fills the VER100 block (roller count
        // 4000) and leaves VER200's count at 0.
        Stand.Scanner("set", "GH200", "S10", "NvmVersion=100");
        m_Scanner = new Scanner();
        m_Scanner.GetScannerList();
        VER200 v = m_Scanner.m_ScannerList["GH200_S10"].m_LLD.m_VER200;
        Assert.Equal(100, v.m_NVMDATA_Version);
        Assert.Equal(4000u, v.m_NVMDATA_VER100.RollerCount);
        Assert.Equal(0u, v.m_NVMDATA_VER200.RollerCount);
    }

    [Theory]
    [InlineData(@"usb\vid_0638&pid_0a10", "0638", "0a10")]
    [InlineData(@"USB\VID_04A9&PID_1905&REV_0001", "04A9", "1905")]
    [InlineData("", "", "")]
    public void VidAndPidComeFromMatchingDeviceId(string id, string vid, string pid)
    {
        // The prefix is found whatever its case, and the value after it keeps its own case, as
        // 04A9 from VID_04A9; an empty ID gives empty parts.
        Assert.Equal(vid, CPublic.GetIdPart(id, "vid_"));
        Assert.Equal(pid, CPublic.GetIdPart(id, "pid_"));
    }

    [Fact]
    public void SerialIsThePartAfterTheIds()
    {
        // The serial is the third #-separated field of the device path; a path without one, or
        // null, gives an empty string.
        Assert.Equal("X9Z", CPublic.GetSerial(@"\\?\usb#vid_0638&pid_0a10#X9Z#{6bdd1fc6-810f-11d0-bec7-08002be2092f}"));
        Assert.Equal("", CPublic.GetSerial(@"\\?\usb#vid_0638&pid_0a10"));
        Assert.Equal("", CPublic.GetSerial(null));
    }

    [Fact]
    public void ChangeDetectionNamesTheAddedOrRemovedScanner()
    {
        string key = "";
        Dictionary<string, ScannerInfo> list = new Dictionary<string, ScannerInfo> { { "A_1", new ScannerInfo() } };
        // The first call records the current keys. Each later call compares against the last
        // recorded set and names the one key that was added or removed. With no change it returns
        // false and leaves key as it was.
        CPublic.CheckDevIsChangeAndReLoad(list, ref key);

        list.Add("B_2", new ScannerInfo());
        Assert.True(CPublic.CheckDevIsChangeAndReLoad(list, ref key));
        Assert.Equal("B_2", key);

        key = "";
        Assert.False(CPublic.CheckDevIsChangeAndReLoad(list, ref key));
        Assert.Equal("", key);

        list.Remove("A_1");
        Assert.True(CPublic.CheckDevIsChangeAndReLoad(list, ref key));
        Assert.Equal("A_1", key);
    }
}
