// Stand-in for System.ServiceProcess.ServiceController, which Mono does not implement: the only
// service LibScanner asks for is WMI (Winmgmt), whose stand-in (Management.cs) always runs.
using System;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        public string ServiceName;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public ServiceControllerStatus Status
        {
            get { return ServiceControllerStatus.Running; }
        }

        public void Start()
        {
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
        }

        public void Close()
        {
        }
    }
}
