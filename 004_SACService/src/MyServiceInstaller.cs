/*
 * Lets installer tools that honor RunInstaller, such as the AssemblyInstaller used in
 * MyServiceUtils, register the service. The account, start mode, name, display name and
 * description all come from MyServiceDef.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SACService
{
    [RunInstaller(true)]
    public class MyServiceInstaller : Installer
    {
        private ServiceProcessInstaller processInstaller;
        private ServiceInstaller serviceInstaller;
        
        public MyServiceInstaller()
        {
            processInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            // service account
            processInstaller.Account = MyServiceDef.Account; 

            // service start mode
            serviceInstaller.StartType = MyServiceDef.StartMode;

            // service name
            serviceInstaller.ServiceName = MyServiceDef.ServiceName;

            // display name
            serviceInstaller.DisplayName = MyServiceDef.DisplayName;

            // description
            serviceInstaller.Description = MyServiceDef.Description;

            // The service installer applies the name, start type and texts, and the process
            // installer applies the account.
            Installers.Add(serviceInstaller);
            Installers.Add(processInstaller);
        }
    }
}
