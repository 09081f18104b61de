/*
 * Drives CPublic's settings loading and server calls end to end against a local HTTP server run by
 * SacStand. After each call, the test checks the last body that endpoint received. The constructor
 * reloads settings and starts the server for every test, and Dispose stops it. The PC and Scanner
 * are built only once and kept in static fields, with SP200 plugged on protocol 200 and SQ100 on
 * protocol 100.
 */
using System;
using System.IO;
using System.Text;
using LibJson;
using LibPC;
using LibScanner;
using Newtonsoft.Json;
using SAC;
using CPublic = SAC.CPublic;
using Xunit;

[Collection("Scanners")]
public class CPublicTests : IDisposable
{
    /// <summary>
    /// Shared by all tests: the scanner list is read once, then freed, so no plug callback can
    /// change it while later tests run.
    /// </summary>
    static PC m_PC;
    static Scanner m_Scanner;

    public CPublicTests()
    {
        SacStand.Init();
        SacStand.Load();
        // A blank MyMessage is set before each test, so an encryption flag stored by an earlier
        // ping does not carry over.
        Settings.m_ServerInfo = new MyMessage();
        // xUnit creates a new instance for each test, so this null check keeps the plugging and
        // the list reading to the first instance only.
        if (m_Scanner == null)
        {
            Stand.Scanner("plug", "SP200", "P1");
            Stand.Scanner("plug", "SQ100", "P2", "100");
            m_PC = new PC();
            m_Scanner = new Scanner();
            m_Scanner.GetScannerList();
            m_Scanner.Free();
        }
        SacStand.StartServer();
    }

    public void Dispose()
    {
        SacStand.StopServer();
    }

    [Fact]
    public void LoadSettingReadsSacIniAndRunSettingMakesTheFolders()
    {
        // Load is given server-disabled and the text written as SAC.ini. Lock and
        // UpdateLocalInfoTime come from that text. The ping time of 1, log mode and the API path
        // are not in it, so they come from the rest of the configuration.
        SacStand.Load("false", "Lock=true\n[Local]\nUpdateLocalInfoTime=3\n");
        Assert.Equal("http://127.0.0.1", Settings.m_ServerIP);
        Assert.Equal(SacStand.Port, Settings.m_ServerPort);
        Assert.False(Settings.m_EnableServer);
        Assert.True(Settings.m_Lock);
        Assert.Equal(3u, Settings.m_UpdateLocalInfoTime);
        Assert.Equal(1u, Settings.m_PingServerTime);
        Assert.True(Settings.m_LogMode);
        Assert.Equal("/scanner/resetlog", Settings.API_scanner_resetlog);
        Assert.True(Directory.Exists(Settings.m_JobQueueFolder.Replace('\\', '/')));
        // RunSetting copies the program's folder (here the test host's) into the Run folder.
        Assert.True(File.Exists(Path.Combine(Settings.m_RunFolder.Replace('\\', '/'), Path.GetFileName(System.Windows.Forms.Application.ExecutablePath))));

        // A fresh start without SAC.ini or Config.ini
        File.Delete(SacStand.SacIni);
        Settings.m_ServerIP = Settings.m_ServerPort = "";
        CPublic.LoadSetting();
        Assert.Equal("http://" + Settings.SAC_DefaultIP, Settings.m_ServerIP);
        Assert.Equal(Settings.SAC_DefaultPort, Settings.m_ServerPort);
        Assert.Equal(10u, Settings.m_SendServerTime);
    }

    [Fact]
    public void ReportsReachTheServerAsSent()
    {
        string message;
        MyMessage info;
        // The ping hands back the server's info through the out parameter, and its name shows the
        // reply was parsed.
        Assert.True(CPublic.ApiPing(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, out message, out info));
        Assert.Equal("SAC stand-in server", info.ServerName);

        // The message is passed as the assertion text, so a refused send shows its reason.
        Assert.True(CPublic.SendScannerPC2Server(m_PC, m_Scanner, out message), message);
        MyPC pc = JsonConvert.DeserializeObject<MyPC>(SacStand.Received("scanner_pc"));
        Assert.Equal(Environment.MachineName, pc.HostName);
        // The PC report must carry each scanner with its model, serial and VID, and its
        // application list must include SAC itself.
        Assert.Contains(pc.ScannerInfo, s => s.SN == "P1" && s.ModelName == "SP200" && s.VID == "0638");
        Assert.Contains(pc.ApInfo, a => a.Name == "SAC");

        Assert.True(CPublic.SendScannerStatus2Server(Settings.m_ServerIP, Settings.m_ServerPort, "ID1", m_PC, m_Scanner, "SP200_P1", out message));
        Assert.Equal(1, JsonConvert.DeserializeObject<MyScannerStatus>(SacStand.Received("scanner_status")).Online);

        Assert.True(CPublic.SendScannerEventlog2Server(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, "SP200_P1", out message));
        Assert.Equal("P1", JsonConvert.DeserializeObject<MyEventLog>(SacStand.Received("scanner_eventlog")).SN);

        // The reset log is the JSON built by GetScannerJsonStr, so the counter 3400 from
        // SP200_P1's driver data reaches the server unchanged.
        Assert.True(CPublic.SendScannerResetlog2Server(Settings.m_ServerIP, Settings.m_ServerPort, CPublic.GetScannerJsonStr(m_Scanner, m_PC, "SP200_P1"), out message));
        Assert.Equal(3400u, JsonConvert.DeserializeObject<MyAppendScanner>(SacStand.Received("scanner_resetlog")).NVMDATA_ADFSingleModeScanCount);

        // SendScannerJob2Server takes no address and relies on Settings. SendScannerJobId2Server
        // posts a second body to the same endpoint, so Received returns that later body.
        Assert.True(CPublic.SendScannerJob2Server("{\"JobID\":\"J7\",\"Model\":\"SP200\"}", out message));
        Assert.Equal("J7", JsonConvert.DeserializeObject<MyJob>(SacStand.Received("scanner_job")).JobID);
        Assert.True(CPublic.SendScannerJobId2Server(Settings.m_ServerIP, Settings.m_ServerPort, "J7", "{\"JobID\":\"J7\",\"SN\":\"P1\"}", out message));
        Assert.Equal("P1", JsonConvert.DeserializeObject<MyJob>(SacStand.Received("scanner_job")).SN);

        Assert.True(CPublic.ApiLogin(Settings.m_ServerIP, Settings.m_ServerPort, "admin", "secret", out message));
        // Test2Server takes a whole URL (host, port and path) and posts the body as given.
        Assert.True(CPublic.Test2Server(Settings.m_ServerIP + ":" + Settings.m_ServerPort + "/scanner/eventlog", "{\"SN\":\"T2\"}", out message));
        Assert.Equal("T2", JsonConvert.DeserializeObject<MyEventLog>(SacStand.Received("scanner_eventlog")).SN);
    }

    [Fact]
    public void OcrJobAsksForTheUploadOfItsFiles()
    {
        string message;
        MySecurityKeys keys;
        // The security keys supply the upload path that UploadFiles uses further down.
        Assert.True(CPublic.GetSecurityKeys(Settings.m_ServerIP, Settings.m_ServerPort, out message, out keys));
        Assert.Equal("/scanner/upload/", keys.Security.FileUrl);

        string dir = Path.Combine(SacStand.Root, "scans");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "page 1.jpg"), "JPEG");
        // Each file is named by name and folder, and the space in the file name must survive the
        // upload.
        string job = JsonConvert.SerializeObject(new { UI_SavePath = dir, HostName = "H", OCR = new { Files = new[] { new { File = "page 1.jpg", Path = dir } } } });

        // The reply to the OCR job sets UploadFile. The same job JSON, read as MyUploadfile, then
        // gives UploadFiles its file list to send to FileUrl.
        Assert.True(CPublic.SendScannerOcredjob(Settings.m_ServerIP, Settings.m_ServerPort, job, out message, out keys));
        Assert.True(keys.Security.UploadFile);
        Assert.Equal("H", JsonConvert.DeserializeObject<MyOcredjobJson>(SacStand.Received("scanner_ocredjob")).HostName);

        CPublic.UploadFiles(Settings.m_ServerIP, Settings.m_ServerPort, keys.Security.FileUrl, MyJson.DeserializeObject<MyUploadfile>(job));
        Assert.Equal("JPEG", File.ReadAllText(Path.Combine(SacStand.ServerData, "uploads", "page 1.jpg")));
    }

    [Fact]
    public void UpdateListAndDownloadWithUsageReport()
    {
        File.WriteAllText(Path.Combine(SacStand.Updates, "fw.zip"), "ZIPDATA");
        File.WriteAllText(Path.Combine(SacStand.Updates, "list.json"), "[{\"ID\":\"7\",\"FileType\":\"FW\",\"Name\":\"SP200 FW\",\"File\":\"fw.zip\",\"VID\":\"0638\",\"AutoInstalled\":1}]");
        string message;
        Assert.True(CPublic.UpdateDownloadListInfo(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, out message), message);
        MyDownloadItem item = Settings.m_MyDownloadList.MyListItem[0];
        Assert.Equal("fw.zip", item.File);
        // The list is requested with the scanner's VID and serial as query values, as the server's
        // request log shows.
        Assert.Contains("/scanner/updatefiles?vid=0638&sn=P1", File.ReadAllText(Path.Combine(SacStand.ServerData, "requests.log")));

        string save = Path.Combine(SacStand.Root, "fw.zip");
        Assert.True(CPublic.DownloadFile(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, item, save, out message), message);
        Assert.Equal("ZIPDATA", File.ReadAllText(save));
        // A successful download also reports its usage, carrying the item's ID 7.
        Assert.Equal("7", JsonConvert.DeserializeObject<MyUpdateFileusage>(SacStand.Received("scanner_updatefileusage")).UpdateFileID);

        item.File = "missing.zip";
        // A file the server lacks gives false, with the 404 status in the message.
        Assert.False(CPublic.DownloadFile(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, item, save, out message));
        Assert.Contains("404", message);

        File.WriteAllText(Path.Combine(SacStand.Updates, "list.json"), "[]");
        // An empty list replaces the earlier one instead of keeping its item.
        Assert.True(CPublic.UpdateDownloadListInfo(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, out message));
        Assert.Empty(Settings.m_MyDownloadList.MyListItem);
    }

    [Fact]
    public void RefusedAndUnreachableServerGiveFalseWithMessage()
    {
        string message;
        // A refused login returns the server's own message text.
        Assert.False(CPublic.ApiLogin(Settings.m_ServerIP, Settings.m_ServerPort, "admin", "wrong", out message));
        Assert.Equal("Invalid name or password", message);

        MyMessage info;
        // FreePort gives a port with nothing listening, so the call returns false with a message
        // instead of throwing.
        Assert.False(CPublic.ApiPing(Settings.m_ServerIP, SacStand.FreePort(), m_PC, out message, out info));
        Assert.NotEqual("", message);
        Assert.False(CPublic.SendScannerResetlog2Server(Settings.m_ServerIP, SacStand.FreePort(), "{}", out message));
        Assert.NotEqual("", message);
    }

    [Fact]
    public void EncryptedServerGetsAndGivesEncryptedPayloads()
    {
        // StartServer(true) restarts the server in encrypted mode, and the ping reports Encryption
        // 1. That info is stored in Settings before the sends below, which read the server info
        // from there.
        SacStand.StartServer(true);
        string message;
        MyMessage info;
        Assert.True(CPublic.ApiPing(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, out message, out info));
        Assert.Equal(1, info.Encryption);
        Settings.m_ServerInfo = info;

        // The protocol-100 scanner is used here, and its model still reads back from the body the
        // server received.
        Assert.True(CPublic.SendScannerEventlog2Server(Settings.m_ServerIP, Settings.m_ServerPort, m_PC, m_Scanner, "SQ100_P2", out message), message);
        Assert.Equal("SQ100", JsonConvert.DeserializeObject<MyEventLog>(SacStand.Received("scanner_eventlog")).Model);
        // A non-ASCII user name must come through encryption and decryption unchanged.
        Assert.True(CPublic.SendScannerJob2Server("{\"JobID\":\"J7\",\"UserName\":\"張三\"}", out message), message);
        Assert.Contains("張三", SacStand.Received("scanner_job"));
        // Even through encryption, a refused login yields the readable server message.
        Assert.False(CPublic.ApiLogin(Settings.m_ServerIP, Settings.m_ServerPort, "admin", "wrong", out message));
        Assert.Equal("Invalid name or password", message);
    }

    [Fact]
    public void WriteEventAndEventLogAppendToTheirFiles()
    {
        // The event is appended tab-separated as group, time and text, ending with a newline, in
        // UTF-16 (Encoding.Unicode).
        CPublic.WriteEvent(new EventPack() { m_Group = "Scanner", m_Time = "2026-12-18 10:00:00", m_Event = "SP200_P1: error 110" });
        Assert.EndsWith("Scanner\t2026-12-18 10:00:00\tSP200_P1: error 110" + Environment.NewLine,
            File.ReadAllText(Settings.m_SacTodayEventFile.Replace('\\', '/'), Encoding.Unicode));

        // With FilePath set, the line goes to that file and also to the dated file under the
        // month's folder, and the entry text follows an arrow marker. FilePath is reset so later
        // writes do not use it.
        EventLog.FilePath = Path.Combine(SacStand.Root, "one.log");
        EventLog.Write("hello log");
        EventLog.FilePath = null;
        Assert.Contains("=> hello log", File.ReadAllText(Path.Combine(SacStand.Root, "one.log"), Encoding.Unicode));
        string dated = Path.Combine(Settings.m_SacLogFolder.Replace('\\', '/'), DateTime.Now.ToString("yyyy_MM"), DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
        Assert.Contains("=> hello log", File.ReadAllText(dated, Encoding.Unicode));

        // A file where the log's folder should be: the write is given up, not tried for ever.
        EventLog.FilePath = Path.Combine(SacStand.Root, "one.log", "two.log");
        // The write runs on a task and must finish within ten seconds. FilePath is then cleared so
        // later tests do not hit the blocked path.
        Assert.True(System.Threading.Tasks.Task.Run(() => EventLog.Write("lost")).Wait(10000));
        EventLog.FilePath = null;
    }
}
