using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DHCPDiscoverer.Tests
{
    /// <summary>
    /// Runs Form1 as Program.Main does, on a thread of its own, and works it as a user would:
    /// typing in the MAC box, clicking Discover, reading the log and closing the window. It
    /// refuses to start outside stubs/dhcp-network, so nothing is sent on a real network.
    /// </summary>
    class RunningForm : IDisposable
    {
        public const string ClientIp = "10.77.0.2";

        Form1 m_Form;
        Thread m_Thread;

        public RunningForm()
        {
            string[] names = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(nic => nic.Name).ToArray();
            Assert.True(names.SequenceEqual(new[] { "vcli" }),
                "Not inside stubs/dhcp-network; interfaces up: " + string.Join(", ", names));

            ManualResetEventSlim shown = new ManualResetEventSlim();
            m_Thread = new Thread(() =>
            {
                m_Form = new Form1();
                m_Form.Shown += (sender, e) => shown.Set();
                Application.Run(m_Form);
            });
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.Start();
            Assert.True(shown.Wait(20000), "Form1 was not shown");
        }

        public static byte[] OwnMac()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Single(nic => nic.Name == "vcli").GetPhysicalAddress().GetAddressBytes();
        }

        public T Control<T>()
        {
            return m_Form.Controls.OfType<T>().Single();
        }

        public void Invoke(Action action)
        {
            m_Form.Invoke(action);
        }

        public void Discover(string mac = "")
        {
            Invoke(() =>
            {
                Control<TextBox>().Text = mac;
                Control<Button>().PerformClick();
            });
        }

        public string Log
        {
            get { return (string)m_Form.Invoke((Func<string>)(() => Control<RichTextBox>().Text)); }
        }

        public static int Count(string log, string text)
        {
            return log.Split(new[] { text }, StringSplitOptions.None).Length - 1;
        }

        /// <summary>Waits until the log holds count lines that contain text, and returns the log.</summary>
        public string WaitFor(string text, int count)
        {
            string log = Log;
            for (int i = 0; i < 150 && Count(log, text) < count; i++)
            {
                Thread.Sleep(100);
                log = Log;
            }
            Assert.True(Count(log, text) == count, "Expected " + count + " x '" + text + "' in the log:\n" + log);
            return log;
        }

        public void Dispose()
        {
            if (!m_Form.IsDisposed)
            {
                m_Form.Invoke((Action)m_Form.Close);
            }
            Assert.True(m_Thread.Join(10000), "Form1's message loop did not end");
        }
    }
}
