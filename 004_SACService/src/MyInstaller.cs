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
                m_Arguments = string.Format("/i \"{0}\" /quiet", m_MsiFilePath);
            }
            else
            {
                m_Arguments = string.Format("/i \"{0}\"", m_MsiFilePath);
            }

            CallProcess("msiexec", m_Arguments);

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
                    int id = process.Id;
                    process.WaitForExit();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
