/*
 * Drives Form1 end to end through RunningForm inside the stub network: each test clicks Discover,
 * then polls the log with WaitFor until the expected number of matches appears. Some tests also
 * hold their own UDP sockets: one on server port 67 to capture the packet Net sends, one bound
 * exclusively to the client's port 68 to show who owns it, and one that sends replies built by
 * Reply to the client. Tests run one at a time, so these sockets never overlap across tests.
 */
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
        /// <summary>
        /// Log label before the offered address; it appears once per parsed offer, so its count is
        /// the number of offers.
        /// </summary>
        const string Offered = "Your (client) IP address: ";

        static Socket BindExclusive()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ExclusiveAddressUse = true;
            socket.Bind(new IPEndPoint(IPAddress.Parse(RunningForm.ClientIp), 68));
            return socket;
        }

        [Fact]
        public void EachDiscoverClickLogsTheOffer()
        {
            using (RunningForm run = new RunningForm())
            {
                run.Discover();
                // Waiting for the first offer before clicking again means the second match can
                // only come from the second round.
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

        [Fact]
        public void SubstituteMacIsSentOnlyWhenItParses()
        {
            byte[] substitute = { 0x00, 0x11, 0x22, 0xAA, 0xBB, 0xCC };
            using (RunningForm run = new RunningForm())
            using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Bind(new IPEndPoint(IPAddress.Any, 67));
                probe.ReceiveTimeout = 10000;
                byte[] sent = new byte[1500];
                // The first three spellings parse to the same six bytes; the fourth is too short,
                // so the expected bytes become vcli's own MAC.
                string[] macs = { "00:11:22:aa:bb:cc", "00-11-22-aa-bb-cc", "001122aabbcc", "00:11:22" };
                for (int i = 0; i < macs.Length; i++)
                {
                    run.Discover(macs[i]);
                    probe.Receive(sent);
                    byte[] expected = i < 3 ? substitute : RunningForm.OwnMac();
                    // Offset 28 is chaddr in the BOOTP header (4 bytes op/htype/hlen/hops, 4 xid,
                    // 2 secs, 2 flags, 16 for four addresses).
                    Assert.Equal(expected, sent.Skip(28).Take(6));
                    Assert.Equal(expected, sent.Skip(255).Take(6));
                    run.WaitFor(Offered, i + 1);
                }
                string log = run.Log;
                // Each accepted substitute is logged in the same bare hex form, whatever
                // separators were typed.
                Assert.Equal(3, RunningForm.Count(log, "with MAC 001122aabbcc (overriden)..."));
                Assert.Equal(4, RunningForm.Count(log, "Sending DHC discover packet"));
            }
        }

        [Fact]
        public void ClosingTheFormStopsNet()
        {
            RunningForm run = new RunningForm();
            run.Discover();
            run.WaitFor(Offered, 1);
            // While Net listens, port 68 is taken, so the exclusive bind fails.
            Assert.Throws<SocketException>(() => BindExclusive().Close());

            run.Dispose();

            // Dispose closes the form, whose FormClosing runs Net.Stop, so the port binds again.
            BindExclusive().Close();
        }

        [Fact]
        public void BlockedPortLogsSocketExceptionInRedAndTheNextClickRecovers()
        {
            using (RunningForm run = new RunningForm())
            {
                // Holding port 68 makes Net's own bind fail during the click.
                using (BindExclusive())
                {
                    run.Discover();
                    run.WaitFor("Socket exception! ", 1);
                }
                Color color = Color.Empty;
                // The RichTextBox belongs to the form's thread, so it is read inside Invoke.
                run.Invoke(() =>
                {
                    RichTextBox log = run.Control<RichTextBox>();
                    log.Select(log.Text.IndexOf("Socket exception! "), 1);
                    color = log.SelectionColor;
                });
                Assert.Equal(Color.Red.ToArgb(), color.ToArgb());

                // No receiver was started, so the next round starts them and shows the offer.
                run.Discover();
                run.WaitFor(Offered, 1);
            }
        }

        [Fact]
        public void ReceiverLogsOnlyOffersAndOnlyWholeMessages()
        {
            using (RunningForm run = new RunningForm())
            using (Socket server = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                run.Discover();
                run.WaitFor(Offered, 1);
                IPEndPoint client = new IPEndPoint(IPAddress.Parse(RunningForm.ClientIp), 68);

                // An ACK (message type 5) with a subnet mask and the end option.
                server.SendTo(Reply(53, 1, 5, 1, 4, 255, 255, 255, 0, 255), client);
                run.WaitFor("Received DHCP Response from ", 2);
                // Gives any late parse output time to appear before the log is captured.
                Thread.Sleep(1000);
                string log = run.Log;
                Assert.Equal(1, RunningForm.Count(log, "Subnet Mask: "));
                // The ACK's response line ends the log: none of its options are printed.
                Assert.EndsWith("Received DHCP Response from " + RunningForm.ClientIp + "\n", log);

                // An offer whose options have no end option.
                server.SendTo(Reply(new byte[] { 53, 1, 2 }.Concat(Enumerable.Repeat((byte)1, 400)).ToArray()), client);
                Thread.Sleep(1000);
                // The offer with no end option leaves the log unchanged, not even a response line.
                Assert.Equal(log, run.Log);

                // A whole, shorter offer right after it is judged and parsed on its own bytes.
                server.SendTo(Reply(53, 1, 2, 1, 4, 255, 255, 255, 0, 255), client);
                Assert.EndsWith("Subnet Mask: 255.255.255.0\n" + Offered + "10.77.0.60\n", run.WaitFor(Offered, 2));
            }
        }

        /// <summary>
        /// Builds a minimal reply: op 2, Ethernet htype 1 with 6-byte addresses, yiaddr at 16, the
        /// DHCP magic cookie at 236 and the given options from 240; other header bytes stay zero.
        /// </summary>
        static byte[] Reply(params byte[] options)
        {
            byte[] reply = new byte[240 + options.Length];
            reply[0] = 2;
            reply[1] = 1;
            reply[2] = 6;
            new byte[] { 10, 77, 0, 60 }.CopyTo(reply, 16);
            new byte[] { 99, 130, 83, 99 }.CopyTo(reply, 236);
            options.CopyTo(reply, 240);
            return reply;
        }
    }
}
