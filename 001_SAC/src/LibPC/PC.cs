/*
 * Takes a one-time snapshot of the machine when a PC is constructed: OS, machine and user names
 * from Environment, the IPv4 address and mask of one chosen network interface, and the programs
 * listed under the machine-wide Uninstall registry key. Everything lands in the public PCInfo
 * object, whose strings stay empty and whose NetInterface stays null when nothing is found. Fresh
 * values need a new PC instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;
using LibScanner;

namespace LibPC
{
    public class PCInfo
    {
        public string OS_Name = "";
        public string MachineName = "";
        public string Net_IP = "";
        public string Net_SubnetMask = "";
        /// <summary>
        /// The active network interface (the loopback one when no other is up).
        /// </summary>
        public NetworkInterface NetInterface;
        public string UserName = "";
        public string UserDomainName = "";
        /// <summary>
        /// Installed programs by DisplayName, from the Uninstall keys.
        /// </summary>
        public Dictionary<string, INSTINFO> InstApList = new Dictionary<string, INSTINFO>();
    }

    /// <summary>
    /// The PC's information, read when it is created.
    /// </summary>
    public class PC
    {
        private const string m_UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public PCInfo m_PCInfo = new PCInfo();

        public PC()
        {
            m_PCInfo.OS_Name = Environment.OSVersion.VersionString;
            m_PCInfo.MachineName = Environment.MachineName;
            m_PCInfo.UserName = Environment.UserName;
            m_PCInfo.UserDomainName = Environment.UserDomainName;

            NetworkInterface[] m_Interfaces = NetworkInterface.GetAllNetworkInterfaces();
            // The first interface that is up, not loopback and has an IPv4 address wins. Failing
            // that, any interface with an IPv4 address is taken, loopback included, and null when
            // there is none.
            m_PCInfo.NetInterface = m_Interfaces.FirstOrDefault(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback && Ipv4(x) != null)
                ?? m_Interfaces.FirstOrDefault(x => Ipv4(x) != null);
            UnicastIPAddressInformation m_Address = m_PCInfo.NetInterface == null ? null : Ipv4(m_PCInfo.NetInterface);
            if (m_Address != null)
            {
                m_PCInfo.Net_IP = m_Address.Address.ToString();
                // IPv4Mask can be null, which leaves the mask empty while the address is still
                // set.
                m_PCInfo.Net_SubnetMask = m_Address.IPv4Mask == null ? "" : m_Address.IPv4Mask.ToString();
            }

            // A missing Uninstall key gives an empty program list. Subkeys that cannot be opened
            // or have no DisplayName are skipped.
            using (RegistryKey m_Uninstall = Registry.LocalMachine.OpenSubKey(m_UninstallKey))
            {
                foreach (string m_SubName in (m_Uninstall == null ? new string[0] : m_Uninstall.GetSubKeyNames()))
                {
                    using (RegistryKey m_AppKey = m_Uninstall.OpenSubKey(m_SubName))
                    {
                        string m_DisplayName = m_AppKey == null ? null : m_AppKey.GetValue("DisplayName") as string;
                        if (string.IsNullOrEmpty(m_DisplayName))
                            continue;
                        // Keyed by display name, so when two subkeys share a name the one
                        // enumerated later replaces the earlier. RegPath is relative to
                        // HKEY_LOCAL_MACHINE.
                        m_PCInfo.InstApList[m_DisplayName] = new INSTINFO()
                        {
                            DisplayName = m_DisplayName,
                            DisplayVersion = (m_AppKey.GetValue("DisplayVersion") ?? "").ToString(),
                            RegPath = string.Format(@"{0}\{1}", m_UninstallKey, m_SubName)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns the interface's first IPv4 unicast address. It returns null when there is none
        /// or reading the IP properties throws, so one unusable interface does not stop the
        /// constructor.
        /// </summary>
        private static UnicastIPAddressInformation Ipv4(NetworkInterface m_Interface)
        {
            try
            {
                return m_Interface.GetIPProperties().UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
