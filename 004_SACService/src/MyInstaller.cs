/*
 * Runs an MSI package through msiexec as a child process and reports the outcome as a bool.
 * RunMsiFile builds the /i argument string, adding /quiet when asked, and hands it to CallProcess.
 * CallProcess starts the process, blocks until it exits and maps its exit code to true or false.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace SACService
{
    class MyInstaller
    {
        public static bool RunMsiFile(string m_MsiFilePath, Boolean quiet)
        {
            string m_Arguments;
            
            if (quiet == true)
            {
                // The path is wrapped in quotes so a path with spaces stays one argument; for
                // example, C:\My Apps\a.msi gives /i "C:\My Apps\a.msi" /quiet.
                m_Arguments = string.Format("/i \"{0}\" /quiet", m_MsiFilePath);
            }
            else
            {
                m_Arguments = string.Format("/i \"{0}\"", m_MsiFilePath);
            }

            if (!CallProcess("msiexec", m_Arguments))
                return false;

            return true;
        }

        private static bool CallProcess(string m_FilePath, string m_Arguments)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.CreateNoWindow = false;
            processStartInfo.UseShellExecute = false;
            processStartInfo.FileName = m_FilePath;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.Arguments = m_Arguments;

            try
            {
                using (Process process = Process.Start(processStartInfo))
                {
                    // Waits with no timeout, so the calling thread does nothing else until msiexec
                    // ends.
                    process.WaitForExit();

                    // 0 is success; 1641 and 3010 are success with a restart started or needed.
                    if (process.ExitCode != 0 && process.ExitCode != 1641 && process.ExitCode != 3010)
                        return false;
                }
            }
            catch
            {
                // A failure to start the process is reported as false rather than thrown.
                return false;
            }

            return true;
        }
    }
}
