/*
 * Drives MainForm's timed loop with Step and checks the event list, the event file and what
 * SacStand's server received. Each test first plugs MW200_W1. Open loads settings with the server
 * enabled or not and points the 7-Zip path at the build output before building the form. Dispose
 * frees the form's Scanner, disposes the form, stops the server and unplugs the scanner.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LibJson;
using Newtonsoft.Json;
using SAC;
using Xunit;

// The window as Program.Main opens it (after LoadSetting and RunSetting), its loop driven one
// step at a time. Needs a display (the README's test command runs under Xvfb).
[Collection("Scanners")]
public class MainFormTests : IDisposable
{
    MainForm m_Form;

    public MainFormTests()
    {
        SacStand.Init();
        Stand.Scanner("plug", "MW200", "W1");
    }

    public void Dispose()
    {
        // The Scanner is freed before the form is disposed, which stops its plug callbacks.
        if (m_Form != null) { m_Form.m_Scanner.Free(); m_Form.Dispose(); }
        SacStand.StopServer();
        Stand.Scanner("unplug", "MW200", "W1");
    }

    MainForm Open(string enable = "true")
    {
        SacStand.Load(enable);
        Settings.m_ServerInfo = new MyMessage();
        // The program's folder is the test host's here: 7-Zip is taken from SAC's build output.
        Settings.m_7ZipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", "7zip", "7z.exe");
        m_Form = new MainForm();
        return m_Form;
    }

    string[] Events()
    {
        // Sub-item 0 is the group and 2 the event text; the time in sub-item 1 is left out so
        // results do not depend on the clock.
        return m_Form.m_EventList.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.SubItems[0].Text + ": " + i.SubItems[2].Text).ToArray();
    }

    static string Requests()
    {
        string log = Path.Combine(SacStand.ServerData, "requests.log");
        // No request log means the server got nothing, shown as an empty string.
        return File.Exists(log) ? File.ReadAllText(log) : "";
    }

    [Fact]
    public void OpensWithTheScannersAndWritesEventsToListAndFile()
    {
        Open();
        Assert.Equal(new[] { "Group", "Time", "Event" }, m_Form.m_EventList.Columns.Cast<System.Windows.Forms.ColumnHeader>().Select(c => c.Text));
        // The opening event from group SAC names the plugged scanner.
        Assert.Contains(Events(), e => e.StartsWith("SAC: SAC ") && e.Contains("MW200_W1"));

        // An event added with true goes to the top of the list in white on firebrick, and to
        // today's event file with the same time text.
        m_Form.AddEvent("Scanner", "MW200_W1: error 110", true);
        System.Windows.Forms.ListViewItem item = m_Form.m_EventList.Items[0];
        Assert.Equal(Color.White, item.ForeColor);
        Assert.Equal(Color.Firebrick, item.BackColor);
        Assert.Contains("Scanner\t" + item.SubItems[1].Text + "\tMW200_W1: error 110", File.ReadAllText(Settings.m_SacTodayEventFile.Replace('\\', '/'), Encoding.Unicode));
    }

    [Fact]
    public void ScannerErrorsPlugsAndFirstBootsReachEventsAndServer()
    {
        SacStand.StartServer();
        Open();
        // The first step sends the reset log with the counter read from the driver.
        m_Form.Step(1);
        Assert.Equal(3400u, JsonConvert.DeserializeObject<MyAppendScanner>(SacStand.Received("scanner_resetlog")).NVMDATA_ADFSingleModeScanCount);

        Stand.Scanner("set", "MW200", "W1", "ErrorCode=110");
        // Once the error code is set, step 2 adds the error event and sends an event log whose
        // message is the code in brackets. Step 3 must not add the event again while the code
        // stays the same.
        m_Form.Step(2);
        Assert.Contains("Scanner: MW200_W1: error 110", Events());
        Assert.Equal("(110)", JsonConvert.DeserializeObject<MyEventLog>(SacStand.Received("scanner_eventlog")).Message.Trim());
        m_Form.Step(3);
        Assert.Single(Events(), e => e.Contains("error 110"));

        Stand.Scanner("plug", "MW210", "W2");
        try
        {
            // The plug event arrives through the callback, not a step, so the test polls for up to
            // ten seconds; the finally unplugs MW210 even if the assertion fails.
            for (int i = 0; i < 100 && !Events().Any(e => e.Contains("(MW210_W2)")); i++) Thread.Sleep(100);
            Assert.Contains("Scanner: Update Scanner Information. (MW210_W2)", Events());
        }
        finally
        {
            Stand.Scanner("unplug", "MW210", "W2");
        }
    }

    [Fact]
    public void PingsReportsAndJobsReachTheServer()
    {
        Open();
        // With no server running, step 1 reports it not reached. Once the server starts, step 2
        // reports it reached and empties the job queue.
        m_Form.Step(1);
        Assert.Contains(Events(), e => e.StartsWith("Server: Server http://127.0.0.1:" + SacStand.Port + " not reached"));

        SacStand.StartServer();
        string dir = Path.Combine(SacStand.Root, "scans");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "p1.jpg"), "JPEG");
        File.WriteAllText(Path.Combine(Settings.m_JobQueueFolder.Replace('\\', '/'), "scan.json"), "{\"JobID\":\"J9\"}");
        // The OCR job is written as UTF-8, and its file entry gives only a name, yet the upload
        // still finds p1.jpg under UI_SavePath.
        File.WriteAllText(Path.Combine(Settings.m_JobQueueFolder.Replace('\\', '/'), "ocr.json"),
            JsonConvert.SerializeObject(new { UI_SavePath = dir, OCR = new { Files = new[] { new { File = "p1.jpg" } } } }), Encoding.UTF8);
        m_Form.Step(2);

        Assert.Contains(Events(), e => e.StartsWith("Server: Server http://127.0.0.1:" + SacStand.Port + " reached"));
        Assert.Equal("SAC stand-in server", Settings.m_ServerInfo.ServerName);
        Assert.Contains("MW200", SacStand.Received("scanner_pc"));
        Assert.Equal("W1", JsonConvert.DeserializeObject<MyScannerStatus>(SacStand.Received("scanner_status")).SN);
        Assert.Equal("J9", JsonConvert.DeserializeObject<MyJob>(SacStand.Received("scanner_job")).JobID);
        Assert.Equal("JPEG", File.ReadAllText(Path.Combine(SacStand.ServerData, "uploads", "p1.jpg")));
        // Each queued job file is removed once it has been sent.
        Assert.Empty(Directory.GetFiles(Settings.m_JobQueueFolder.Replace('\\', '/')));
    }

    [Fact]
    public void UpdatesAreDownloadedOnceAndInstalledByFileType()
    {
        // sac-make-updates fills the server's update folder for MW200 before the server starts.
        ProcessRun("sac-make-updates", SacStand.Updates + " MW200");
        SacStand.StartServer();
        Open();
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;   // msiexec.exe (RunMsiFile)
        // The working directory is restored even if the step throws.
        try { m_Form.Step(1); } finally { Environment.CurrentDirectory = cwd; }

        // Each of the six updates must report installed True, and a failure message lists every
        // event.
        foreach (string name in new[] { "MW200 Firmware (FW)", "MW200 TWAIN Driver (TWAIN)", "SAC Viewer (AP)", "SAC Viewer (PATCH)", "MW200 Profiles (PROFILE)", "SAC Tool (AP)" })
            Assert.True(Events().Contains("Update: " + name + " installed: True"), string.Join("\n", Events()));
        // CheckVer reads the version from the Uninstall registry key, and the in-memory lists show
        // the same versions, so installing updates both.
        Assert.Equal("2.0.0.0", SAC.CPublic.CheckVer(m_Form.m_Scanner.m_ScannerList["MW200_W1"].m_InstInfo.RegPath));
        Assert.Equal("1.1", SAC.CPublic.CheckVer(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\SAC Viewer"));
        Assert.Equal("1.1", m_Form.m_PC.m_PCInfo.InstApList["SAC Viewer"].DisplayVersion);
        Assert.Equal("2.0.0.0", m_Form.m_Scanner.m_ScannerList["MW200_W1"].m_InstInfo.DisplayVersion);
        string stubs = File.ReadAllText(Path.Combine(SacStand.Root, "stubs.log"));
        Assert.Contains("msiexec /i", stubs);
        Assert.Contains("a+update.bat", stubs);
        Assert.Contains("MW200_fw.exe", stubs);

        // Step 1 makes six downloads, and step 2 must not download any again.
        int downloads = Requests().Split('\n').Count(l => l.Contains("/scanner/download"));
        Assert.Equal(6, downloads);
        m_Form.Step(2);
        Assert.Equal(downloads, Requests().Split('\n').Count(l => l.Contains("/scanner/download")));
        Assert.Contains("/scanner/updatefileusage", Requests());
    }

    [Fact]
    public void DisabledServerGetsNothing()
    {
        SacStand.StartServer();
        Open("false");
        File.WriteAllText(Path.Combine(Settings.m_JobQueueFolder.Replace('\\', '/'), "scan.json"), "{\"JobID\":\"J10\"}");
        Stand.Scanner("set", "MW200", "W1", "ErrorCode=112");
        // With the server disabled, the scanner error is still shown, but no request is made and
        // the queued job stays. It is deleted by hand so it does not reach the next test.
        m_Form.Step(1);
        m_Form.Step(2);
        Assert.Contains("Scanner: MW200_W1: error 112", Events());
        Assert.Equal("", Requests());
        Assert.Single(Directory.GetFiles(Settings.m_JobQueueFolder.Replace('\\', '/')));
        File.Delete(Path.Combine(Settings.m_JobQueueFolder.Replace('\\', '/'), "scan.json"));
    }

    /// <summary>
    /// Reads all of the child's output before waiting, so a full output pipe cannot block it.
    /// </summary>
    static void ProcessRun(string file, string args)
    {
        using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
        }
    }
}
