// Stand-in for the part of System.Management (WMI) that LibScanner uses, for Mono, which does not
// implement it. The watcher has one source of events: it raises EventType 1 (configuration
// changed) when the set of subkeys of the imaging-device class key changes in the registry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace System.Management
{
    public class WqlEventQuery
    {
        public string QueryString;

        public WqlEventQuery(string queryString)
        {
            QueryString = queryString;
        }
    }

    public class ManagementBaseObject
    {
        private Dictionary<string, object> m_Properties;

        public ManagementBaseObject(Dictionary<string, object> properties)
        {
            m_Properties = properties;
        }

        public object GetPropertyValue(string propertyName)
        {
            return m_Properties[propertyName];
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        public ManagementBaseObject NewEvent { get; private set; }

        public EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher
    {
        private const string ImagingDeviceKey = @"SYSTEM\CurrentControlSet\Control\Class\{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}";

        public event EventArrivedEventHandler EventArrived;
        public WqlEventQuery Query { get; set; }
        private const int PollMilliseconds = 500;

        private Thread m_Thread;
        private volatile bool m_Running;

        public void Start()
        {
            m_Running = true;
            m_Thread = new Thread(Watch) { IsBackground = true };
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Running = false;
            if (m_Thread != null && m_Thread != Thread.CurrentThread)
                m_Thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        // Mono shares one handle among all keys of a path, so closing this key would close the
        // caller's too: it is left to the garbage collector.
        private static string DeviceKeys()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(ImagingDeviceKey);
                return key == null ? "" : string.Join("|", key.GetSubKeyNames().OrderBy(x => x));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void Watch()
        {
            string last = DeviceKeys();
            while (m_Running)
            {
                Thread.Sleep(PollMilliseconds);
                string now = DeviceKeys();
                if (now == null || now == last || !m_Running)
                    continue;
                last = now;
                EventArrivedEventHandler handler = EventArrived;
                if (handler != null)
                    handler(this, new EventArrivedEventArgs(new ManagementBaseObject(new Dictionary<string, object> { { "EventType", 1 } })));
            }
        }
    }
}
