/*
 * Installs, uninstalls, starts and stops a Windows service from within the program. Install and
 * uninstall run an assembly's RunInstaller classes through AssemblyInstaller; the assembly can be
 * given as a loaded Assembly or as a file path. Each of these steps is skipped when IsInstalled
 * already shows the wanted state. Start and stop use ServiceController and wait up to Timeout
 * seconds for the target status, and errors are rethrown to the caller.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SACService
{
    class MyServiceUtils
    {
        /// <summary>
        /// The default wait in seconds for StartService and StopService; 20 gives a 20-second
        /// WaitForStatus limit.
        /// </summary>
        public static int Timeout = 20;

        /// <summary>
        /// Reading Status throws when no service of that name exists, so a throw is taken to mean
        /// not installed.
        /// </summary>
        private static bool IsInstalled(string serviceName)
        {
            using (ServiceController controller = new ServiceController(serviceName))
            {
                try { ServiceControllerStatus status = controller.Status; }
                catch { return false; }
            }
            return true;
        }

        private static bool IsRunning(string serviceName)
        {
            using (ServiceController controller = new ServiceController(serviceName))
            {
                // Installation is checked first, because reading Status of a missing service would
                // throw.
                if (!IsInstalled(serviceName)) return false;
                return (controller.Status == ServiceControllerStatus.Running);
            }
        }

        private static AssemblyInstaller GetInstaller(Assembly assembly)
        {
            // The null argument passes no command-line options to the installers.
            return new AssemblyInstaller(assembly, null) { UseNewContext = true };
        }

        public static AssemblyInstaller GetInstaller(string app)
        {
            return new AssemblyInstaller { Path = app, UseNewContext = true };
        }

        /// <summary>
        /// Install and Commit share one state dictionary. If either throws, Rollback is tried with
        /// that same state, any rollback error is swallowed, and the first exception is rethrown.
        /// </summary>
        private static void Install(AssemblyInstaller installer)
        {
            IDictionary savedState = new Hashtable();
            try
            {
                installer.Install(savedState);
                installer.Commit(savedState);
            }
            catch
            {
                try { installer.Rollback(savedState); } catch { }
                throw;
            }
        }

        public static void InstallService(Assembly assembly, string serviceName)
        {
            // Already installed means there is nothing to do, so a second call returns at once.
            if (IsInstalled(serviceName)) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller(assembly))
                {
                    Install(installer);
                }
            }
            catch
            {
                // The catch only rethrows, so errors reach the caller unchanged.
                throw;
            }
        }
        
        public static void InstallService(string app, string serviceName)
        {
            if (IsInstalled(serviceName)) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller(app))
                {
                    Install(installer);
                }
            }
            catch
            {
                throw;
            }
        }

        private static void Uninstall(AssemblyInstaller installer)
        {
            IDictionary savedState = new Hashtable();
            try
            {
                installer.Uninstall(savedState);
            }
            catch
            {
                throw;
            }
        }

        public static void UninstallService(Assembly assembly, string serviceName)
        {
            if (!IsInstalled(serviceName)) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller(assembly))
                {
                    Uninstall(installer);
                }
            }
            catch
            {
                throw;
            }
        }

        public static void UninstallService(string app, String serviceName)
        {
            if (!IsInstalled(serviceName)) return;

            try
            {
                using (AssemblyInstaller installer = GetInstaller(app))
                {
                    Uninstall(installer);
                }
            }
            catch
            {
                throw;
            }
        }

        public static void StartService(string serviceName)
        {
            StartService(serviceName, Timeout);
        }

        public static void StartService(string serviceName, double timeout)
        {
            // An unknown service name is ignored without an error.
            if (!IsInstalled(serviceName)) return;

            using (ServiceController controller = new ServiceController(serviceName))
            {
                try
                {
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.Start();
                        // WaitForStatus throws a timeout exception when Running is not reached in
                        // time, and that exception goes on to the caller.
                        controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        public static void StopService(string serviceName)
        {
            StopService(serviceName, Timeout);
        }

        public static void StopService(string serviceName, double timeout)
        {
            if (!IsInstalled(serviceName)) return;

            using (ServiceController controller = new ServiceController(serviceName))
            {
                try
                {
                    // Any status other than Stopped, a pending one included, leads to a Stop call
                    // followed by a wait for Stopped.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(timeout));
                    }
                }
                catch
                {
                    throw;
                }
            }
        }
    }
}
