/*
 * Chooses the program's role from its arguments. With none, it runs as a Windows service under the
 * service control manager; with -install, it installs and starts the service; with -uninstall, it
 * stops and removes it. Any other single argument throws, and that error or any other is printed
 * to the console as Error: followed by the message.
 */
using System;
using System.ServiceProcess;
using System.Reflection;

namespace SACService
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                {
                    // --------------------
                    //  Service Work Main
                    // --------------------

                    ServiceBase[] ServicesToRun;
                    ServicesToRun = new ServiceBase[] { new MyServiceAction() };
                    ServiceBase.Run(ServicesToRun);
                }
                else if (args.Length == 1)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();

                    switch (args[0].ToLower())
                    {
                        case "-install":
                            MyServiceUtils.InstallService(assembly, MyServiceDef.ServiceName);
                            MyServiceUtils.StartService(MyServiceDef.ServiceName);
                            break;
                        case "-uninstall":
                            // The service is stopped first, so it is no longer running when its
                            // registration is removed.
                            MyServiceUtils.StopService(MyServiceDef.ServiceName);
                            MyServiceUtils.UninstallService(assembly, MyServiceDef.ServiceName);
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }
}
