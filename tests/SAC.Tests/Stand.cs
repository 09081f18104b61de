using System;
using System.Diagnostics;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the tests on a registry and scanner folder of their own (MONO_REGISTRY_PATH,
/// SAC_SCANNER_DIR) and plugs stand-in scanners in and out with stubs/tools/sac-scanner.
/// </summary>
static class Stand
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "sac-tests-" + Guid.NewGuid().ToString("N"));

    static Stand()
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        Environment.SetEnvironmentVariable("SAC_SCANNER_DIR", Path.Combine(Root, "scanners"));
    }

    public static void Init() { }

    public static void Scanner(params string[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("sac-scanner", string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process p = Process.Start(info))
        {
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception("sac-scanner " + string.Join(" ", args) + " failed");
        }
    }
}
