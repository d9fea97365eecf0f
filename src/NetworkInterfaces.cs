/*
 * Filters the machine's interfaces into a stored list and maps names to indexes, adapters and IPv4
 * addresses. getNames must run first, since it clears and refills m_Adapters, which every other
 * method reads. An index taken before a later refresh may then point at another adapter or past
 * the end.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DHCPDiscoverer
{
    /// <summary>
    /// The interfaces a discover can be sent on: up, not loopback, with a 6-byte MAC address and
    /// an IPv4 address. getNames reads them anew; the indexes it leaves are those getAdapter takes.
    /// </summary>
    class NetworkInterfaces
    {
        List<NetworkInterface> m_Adapters = new List<NetworkInterface>();

        public List<string> getNames()
        {
            m_Adapters.Clear();
            List<string> names = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    nic.GetPhysicalAddress().GetAddressBytes().Length == 6 &&
                    getIp(nic) != null)
                {
                    m_Adapters.Add(nic);
                    names.Add(nic.Name);
                }
            }
            return names;
        }

        public int getIndexFromName(string name)
        {
            // Gives -1 when no stored adapter has that name; with duplicate names the first one
            // wins.
            return m_Adapters.FindIndex(nic => nic.Name == name);
        }

        public NetworkInterface getAdapter(int index)
        {
            return m_Adapters[index];
        }

        public string getIpFromName(string name)
        {
            // An unknown name gives index -1, so the list indexer throws
            // ArgumentOutOfRangeException.
            return getIp(m_Adapters[getIndexFromName(name)]);
        }

        private string getIp(NetworkInterface nic)
        {
            foreach (UnicastIPAddressInformation addr in nic.GetIPProperties().UnicastAddresses)
            {
                if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Only the first IPv4 unicast address is returned; any others are ignored.
                    return addr.Address.ToString();
                }
            }
            return null;
        }
    }
}
