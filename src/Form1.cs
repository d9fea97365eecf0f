using System;
using System.Drawing;
using System.Windows.Forms;

namespace DHCPDiscoverer
{
    public partial class Form1 : Form
    {
        Net m_Net;

        public Form1()
        {
            InitializeComponent();
            m_Net = new Net(this, new NetworkInterfaces());
        }

        /// <summary>
        /// Appends text at the end of the log in the given colour, size and weight, and keeps the
        /// end in view. Net calls it through Invoke from its threads.
        /// </summary>
        public void AppendText(string text, Color color, float size, bool bold)
        {
            richTextBoxLog.SelectionStart = richTextBoxLog.TextLength;
            richTextBoxLog.SelectionLength = 0;
            richTextBoxLog.SelectionColor = color;
            richTextBoxLog.SelectionFont = new Font(richTextBoxLog.Font.FontFamily, size, bold ? FontStyle.Bold : FontStyle.Regular);
            richTextBoxLog.SelectedText = text;
            richTextBoxLog.ScrollToCaret();
        }

        private void buttonDiscover_Click(object sender, EventArgs e)
        {
            m_Net.SendDiscoverPacket(textBoxMac.Text);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_Net.Stop();
        }
    }
}
