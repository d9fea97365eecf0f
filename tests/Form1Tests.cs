using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DHCPDiscoverer.Tests
{
    public class Form1Tests
    {
        const string Offered = "Your (client) IP address: ";

        [Fact]
        public void EachDiscoverClickLogsTheOffer()
        {
            using (RunningForm run = new RunningForm())
            {
                run.Discover();
                run.WaitFor(Offered, 1);
                run.Discover();
                string log = run.WaitFor(Offered, 2);

                Assert.Equal(2, RunningForm.Count(log, "Sending DHC discover packet on vcli with MAC "));
                Assert.Equal(2, RunningForm.Count(log, "Received DHCP Response from 10.77.0.1\n"));
                foreach (string line in new[] { "Subnet Mask: 255.255.255.0\n", "Router(s): 10.77.0.1 \n",
                    "Domain Name server(s): 10.77.0.1 10.77.0.3 \n", "Domain name: example.test\n", "Lease time: 12.00h\n" })
                {
                    Assert.Equal(2, RunningForm.Count(log, line));
                }
                Assert.Matches(@"Your \(client\) IP address: 10\.77\.0\.[5-9][0-9]\n", log);
            }
        }
    }
}
