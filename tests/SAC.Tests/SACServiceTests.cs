/*
 * Runs the service in-process against a fresh temp folder and checks it through its log, its named
 * pipe "sacpipe" and its static queue and ini helpers. The constructor writes SAC.ini with the log
 * path and writes Config.ini beside the service assembly pointing at it. It also sets the install
 * and stub-log folders through environment variables before the service is built. Tests start and
 * stop the service through a small subclass, send paths over the pipe and poll the UTF-16 log
 * until the expected line appears.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using SACService;
using Xunit;

// The service keeps its pipe server and queue in statics: these tests run one at a time.
[Collection("SACService")]
public class SACServiceTests : IDisposable
{
    /// <summary>
    /// Gives the tests public calls into OnStart and OnStop, so no service host is needed.
    /// </summary>
    class TestService : MyServiceAction
    {
        public void Start() { OnStart(new string[0]); }
        public void StopService() { OnStop(); }
    }

    /// <summary>
    /// Each test gets its own instance under xUnit, so each run writes to a new folder.
    /// </summary>
    readonly string m_Dir = Path.Combine(Path.GetTempPath(), "sac-svc-" + Guid.NewGuid().ToString("N"));
    readonly string m_Log;
    readonly TestService m_Service;

    public SACServiceTests()
    {
        Directory.CreateDirectory(m_Dir);
        m_Log = Path.Combine(m_Dir, "Service.log");
        string appIni = Path.Combine(m_Dir, "SAC.ini");
        File.WriteAllText(appIni, "[service]\nlogpath=" + m_Log + "\n");
        string exeDir = Path.GetDirectoryName(typeof(MyServiceAction).Assembly.Location);
        // Config.ini sits beside the service assembly, so it is shared by all tests and rewritten
        // by each constructor. It is how the service finds appinipath and appdatapath.
        File.WriteAllText(Path.Combine(exeDir, "Config.ini"), "[info]\nappinipath=" + appIni + "\nappdatapath=" + m_Dir + "\n");
        Environment.SetEnvironmentVariable("SAC_INSTALL_DIR", Path.Combine(m_Dir, "Installed"));
        Environment.SetEnvironmentVariable("SAC_STUB_LOG", Path.Combine(m_Dir, "stubs.log"));
        m_Service = new TestService();
    }

    public void Dispose()
    {
        // Cleanup errors are ignored, so a file still held open does not fail the test.
        try { Directory.Delete(m_Dir, true); } catch { }
    }

    string Log()
    {
        // Gives an empty string until the service has written its first line.
        return File.Exists(m_Log) ? File.ReadAllText(m_Log, Encoding.Unicode) : "";
    }

    void WaitForLog(string text)
    {
        // Polls up to 100 times at 100 ms, about 10 s, then asserts so that a timeout fails
        // showing the log.
        for (int i = 0; i < 100 && !Log().Contains(text); i++)
            Thread.Sleep(100);
        Assert.Contains(text, Log());
    }

    static string Send(string message)
    {
        // The server writes its greeting first; it is returned for the caller to check before the
        // client is disposed.
        using (NamedPipeClientStream client = new NamedPipeClientStream(".", "sacpipe", PipeDirection.InOut))
        {
            client.Connect(5000);
            StreamString ss = new StreamString(client);
            string hello = ss.ReadString();
            ss.WriteString(message);
            return hello;
        }
    }

    [Fact]
    public void InitReadsConfigAndAppIni()
    {
        WaitForLog("Service Init");
        Assert.Contains("AppDataPath: " + m_Dir, Log());
        Assert.Contains("ServiceLogFilePath: " + m_Log, Log());

        // A file where the log's folder should be: the write is given up, not tried for ever.
        MyLog.LogPath = Path.Combine(m_Log, "Service.log");
        // The write runs on a task with a 10 s wait, so a write that retried for ever fails the
        // test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => MyLog.WriteLog("lost")).Wait(10000));
    }

    [Fact]
    public void QueuedMsiIsInstalledOtherPathsAreOnlyDequeued()
    {
        string msi = Path.Combine(m_Dir, "Driver Setup.msi");
        File.WriteAllText(msi, "package");
        m_Service.Start();
        try
        {
            WaitForLog("Wait For Connection");
            // This package lies inside appdatapath, so it is expected to be installed.
            Assert.Equal("hello", Send(msi));
            WaitForLog("Queue: Install Finish.");
            Assert.True(File.Exists(Path.Combine(m_Dir, "Installed", "Driver Setup.msi")));
            Assert.Contains("msiexec /i " + msi + " /quiet", File.ReadAllText(Path.Combine(m_Dir, "stubs.log")));

            // A package outside appdatapath is not installed; one that fails to install says so.
            string other = Path.Combine(Path.GetTempPath(), "sac-other-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(other);
            File.WriteAllText(Path.Combine(other, "Other.msi"), "package");
            Send(Path.Combine(other, "Other.msi"));
            Send(Path.Combine(m_Dir, "Missing.msi"));
            WaitForLog("Queue: Install Failed.");
            Directory.Delete(other, true);
            Assert.False(File.Exists(Path.Combine(m_Dir, "Installed", "Other.msi")));
            Assert.DoesNotContain("Other.msi", File.ReadAllText(Path.Combine(m_Dir, "stubs.log")));

            Send(Path.Combine(m_Dir, "readme.txt"));
            WaitForLog("Queue Data1: " + Path.Combine(m_Dir, "readme.txt"));
            // A count of zero afterwards shows the non-msi path was taken off the queue.
            Thread.Sleep(300);
            Assert.Equal(0, MyMsgQueue.Count());

            Send("/q");
            WaitForLog("Queue Data: ");
        }
        finally
        {
            // Stopping in finally ends the pipe threads even when an assertion fails, so the next
            // test can open sacpipe.
            m_Service.StopService();
            WaitForLog(">>> Quit MyPipeWorker.");
        }
    }

    [Fact]
    public void StopEndsBothPipeThreadsAndTheQueueWorker()
    {
        m_Service.Start();
        // Waits, for about 10 s at most, until both pipe threads are listening; stop runs either
        // way.
        for (int i = 0; i < 100 && CountOf(Log(), "Wait For Connection") < 2; i++)
            Thread.Sleep(100);
        m_Service.StopService();
        WaitForLog(">>> Quit MyPipeWorker.");
        WaitForLog(">>> Quit MyQueueWorker.");
        Assert.Contains("PIPE(sacpipe,", Log());
        Assert.Equal(2, CountOf(Log(), "): Close."));
    }

    static int CountOf(string text, string part)
    {
        int n = 0;
        // The search restarts at i + 1, so overlapping matches count: "aa" in "aaa" gives 2.
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
        return n;
    }

    [Fact]
    public void QueueKeepsEveryMessageAddedFromSeveralThreads()
    {
        // The queue is static, so it is emptied first; 4 threads adding 50000 each give 200000.
        MyMsgQueue.Clear();
        Thread[] threads = new Thread[4];
        for (int t = 0; t < threads.Length; t++)
        {
            threads[t] = new Thread(() => { for (int i = 0; i < 50000; i++) MyMsgQueue.Add("m"); });
            threads[t].Start();
        }
        foreach (Thread t in threads) t.Join();
        Assert.Equal(200000, MyMsgQueue.Count());
        MyMsgQueue.Clear();
    }

    [Fact]
    public void IniWriteThenRead()
    {
        string ini = Path.Combine(m_Dir, "a.ini").Replace('/', '\\');
        MyIni.WriteIni("service", "logpath", "x.log", ini);
        MyIni.WriteIni("info", "appdatapath", "D", ini);
        // The section and key differ only in case from the first write, and reading back "y.log"
        // shows they name the same entry.
        MyIni.WriteIni("SERVICE", "LogPath", "y.log", ini);
        Assert.Equal("y.log", MyIni.ReadIni("service", "logpath", "", ini));
        Assert.Equal("D", MyIni.ReadIni("info", "appdatapath", "", ini));
        // A missing key gives back the supplied default.
        Assert.Equal("none", MyIni.ReadIni("info", "missing", "none", ini));
    }
}
