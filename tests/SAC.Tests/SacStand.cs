using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SAC;
using CPublic = SAC.CPublic;

/// <summary>
/// SAC's settings on folders of the tests' own (XDG_CONFIG_HOME; the download folder), and the
/// management-server stand-in on a free port of 127.0.0.1.
/// </summary>
static class SacStand
{
    public static readonly string Root = Path.Combine(Stand.Root, "sac");
    public static readonly string SacIni = Path.Combine(Root, "config", "SAC", "SAC.ini");
    public static readonly string ServerData = Path.Combine(Root, "server");
    public static readonly string Updates = Path.Combine(Root, "updates");
    public static readonly string Port = FreePort();
    static Process m_Server;

    static SacStand()
    {
        Stand.Init();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Directory.CreateDirectory(Path.GetDirectoryName(SacIni));
        Directory.CreateDirectory(Updates);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
    }

    public static void Init() { }

    public static string FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port.ToString();
    }

    /// <summary>
    /// Writes SAC.ini for the stand-in server and loads the settings as Program does.
    /// </summary>
    public static void Load(string enable = "true", string extra = "")
    {
        Environment.SetEnvironmentVariable("SAC_STUB_LOG", Path.Combine(Root, "stubs.log"));
        File.WriteAllText(SacIni, string.Format("[setting]\nlog=1\n[Server]\nIP=127.0.0.1\nPort={0}\nEnable={1}\nPingServerTime=1\nSendServerTime=1\nDownloadInfoTime=1\n{2}", Port, enable, extra));
        CPublic.LoadSetting();
        // Mono reads the home folder once: downloads go to a folder of the tests'.
        Settings.m_DownloadFolder = Path.Combine(Root, "downloads");
        CPublic.RunSetting();
    }

    /// <summary>
    /// Starts the server anew, with nothing received yet.
    /// </summary>
    public static void StartServer(bool encrypt = false)
    {
        StopServer();
        if (Directory.Exists(ServerData)) Directory.Delete(ServerData, true);
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MgmtServer.exe");
        m_Server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\" --updates \"{3}\" --user admin:secret{4}",
            exe, Port, ServerData, Updates, encrypt ? " --encrypt" : "")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        if (m_Server.StandardOutput.ReadLine() == null)
            throw new Exception("MgmtServer: " + m_Server.StandardError.ReadToEnd());
    }

    public static void StopServer()
    {
        if (m_Server != null && !m_Server.HasExited)
        {
            m_Server.Kill();
            m_Server.WaitForExit();
        }
        m_Server = null;
    }

    /// <summary>
    /// The last body the server stored for a route such as "scanner_pc".
    /// </summary>
    public static string Received(string route)
    {
        string dir = Path.Combine(ServerData, "received", route);
        if (!Directory.Exists(dir)) return null;
        string[] files = Directory.GetFiles(dir);
        Array.Sort(files);
        return files.Length == 0 ? null : File.ReadAllText(files[files.Length - 1]);
    }
}
