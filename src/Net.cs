using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Net.NetworkInformation;

namespace DHCPDiscoverer
{
    class Net
    {
        NetworkInterfaces m_Nics;
        Form1 m_Form;
        Thread m_sendThread;
        List<Thread> m_RecvThreads = new List<Thread>();
        Socket m_SendSocket;
        List<Socket> m_RecvSockets = new List<Socket>();
        int DHCP_HEADER_LEN = 236;
        int MAGIC_COOKIE_LEN = 4;
        int DHCP_HEADER_AND_MAGIC_COOKIE_LEN;
        int MAX_DHCP_MESSAGE_LEN = 1152;
        int DHCPDISCOVER_OPTIONS_LEN = 24;
        int CLIENT_IDENTIFIER_OPTION_START = 255;
        byte[] msg;
        Random random = new Random();
        bool m_RecvThreadsStarted = false;
        string m_OverridenMac = "";

        // Used for DHCP requests counting
        private volatile int clickCounter = 0;

        public Net(Form1 form, NetworkInterfaces nics)
        {
            DHCP_HEADER_AND_MAGIC_COOKIE_LEN = DHCP_HEADER_LEN + MAGIC_COOKIE_LEN;
            m_Form = form;
            m_Nics = nics;
            // 236 header + 4 cookie + 24 option bytes = 264 bytes, which covers indices 0..263
            // filled by prepareMessage.
            msg = new byte[DHCP_HEADER_AND_MAGIC_COOKIE_LEN + DHCPDISCOVER_OPTIONS_LEN];
            prepareMessage();
        }

        private void prepareMessage()
        {
            msg[0] = 1; // DHCP op type (1 - request, 2 - reply)
            msg[1] = 1; // Hardware Type (10MB Ethernet)
            msg[2] = 6; // Hardware Address Length
            msg[3] = 0; // Hops
            msg[4] = 0; // Transaction ID - this is replaced
            msg[5] = 0; // Transaction ID - this is replaced
            msg[6] = 0; // Transaction ID - this is replaced
            msg[7] = 0; // Transaction ID - this is replaced
            msg[8] = 0; // Seconds since process started 
            msg[9] = 0; // Seconds since process started
            msg[10] = 128; // Flags - set if broadcast request
            msg[11] = 0; // Flags
            msg[12] = 0; // client IP address
            msg[13] = 0; // client IP address
            msg[14] = 0; // client IP address
            msg[15] = 0; // client IP address
            msg[16] = 0; // Your (client) IP address
            msg[17] = 0; // Your (client) IP address
            msg[18] = 0; // Your (client) IP address
            msg[19] = 0; // Your (client) IP address
            msg[20] = 0; // Next server IP address
            msg[21] = 0; // Next server IP address
            msg[22] = 0; // Next server IP address
            msg[23] = 0; // Next server IP address
            msg[24] = 0; // Relay agent IP address
            msg[25] = 0; // Relay agent IP address
            msg[26] = 0; // Relay agent IP address
            msg[27] = 0; // Relay agent IP address
            msg[28] = 0; // Client hardware address - this is replaced
            msg[29] = 0; // Client hardware address - this is replaced
            msg[30] = 0; // Client hardware address - this is replaced
            msg[31] = 0; // Client hardware address - this is replaced
            msg[32] = 0; // Client hardware address - this is replaced
            msg[33] = 0; // Client hardware address - this is replaced
            msg[34] = 0; // Client hardware address padding
            msg[35] = 0; // Client hardware address padding
            msg[36] = 0; // Client hardware address padding
            msg[37] = 0; // Client hardware address padding
            msg[38] = 0; // Client hardware address padding
            msg[39] = 0; // Client hardware address padding
            msg[40] = 0; // Client hardware address padding
            msg[41] = 0; // Client hardware address padding
            msg[42] = 0; // Client hardware address padding
            msg[43] = 0; // Client hardware address padding
            // 44 - 235 are sname and file none - remain 0
            // Magic cookie starts at [236]
            msg[236] = 99;
            msg[237] = 130;
            msg[238] = 83;
            msg[239] = 99;
            // DHCP discover options start at [240]
            msg[240] = 53; // Option 53 - DHCP message type
            msg[241] = 1; // Length field of above option
            msg[242] = 1; // DHCP Discover
            msg[243] = 55; // Option 55 - Parameter request list
            msg[244] = 7; // Length field of above option
            msg[245] = 1; // Request subnet mask
            msg[246] = 3; // Request router(s)
            msg[247] = 4; // Request time server(s)
            msg[248] = 5; // Request Name server(s)
            msg[249] = 6; // Request Domain Name server(s)
            msg[250] = 12; // Request Host Name
            msg[251] = 15; // Request Domain Name
            msg[252] = 61; // Option 61 - Client identifier
            msg[253] = 7; // Length field of above option
            msg[254] = 1; // Hardware type ethernet
            msg[255] = 0; // Client's MAC address
            // Offset of the six MAC bytes inside option 61 (code 252, length 253, type 254, MAC
            // 255..260). Send copies the hardware address here.
            CLIENT_IDENTIFIER_OPTION_START = 255;
            msg[256] = 0; // Client's MAC
            msg[257] = 0; // Client's MAC
            msg[258] = 0; // Client's MAC
            msg[259] = 0; // Client's MAC
            msg[260] = 0; // Client's MAC
            msg[261] = 255; // End
            // 262 and 263 are zero padding after the end option at 261. isFullMsgReceived accepts
            // the same layout on received messages: a 255 followed only by zeros.
            msg[262] = 0; // Message is 248 bytes min - here added two padding octets (this and the next)
            msg[263] = 0;
            // End of msg preparation
        }

        public void SendDiscoverPacket(string overridenMAC)
        {
            m_OverridenMac = overridenMAC;
            // At most one send thread runs at a time. A call made while a round is still running
            // starts nothing, but it still replaces the override MAC, and the running round reads
            // that value for interfaces it has not reached yet.
            if (m_sendThread == null)
            {
                m_sendThread = new Thread(Send);
                m_sendThread.IsBackground = true;
                m_sendThread.Start();
            }
            else
            {
                if (!m_sendThread.IsAlive)
                {
                    m_sendThread = new Thread(Send);
                    m_sendThread.IsBackground = true;
                    m_sendThread.Start();
                }
            }
        }

        /// <summary>
        /// Closing the sockets makes any blocked ReceiveFrom throw, which ends the receive loops.
        /// Each thread is then given up to 1000 ms to finish. The thread and socket lists are not
        /// cleared.
        /// </summary>
        public void Stop()
        {
            if (m_SendSocket != null)
            {
                m_SendSocket.Close();
            }

            foreach (Socket recvSocket in m_RecvSockets)
            {
                recvSocket.Close();
            }

            foreach (Thread recvThr in m_RecvThreads)
            {
                try
                {
                    recvThr.Join(1000);
                }
                catch
                {
                    ;
                }
            }
        }

        public delegate void LogDelgate(string text, Color color, float size, bool bold);

        /// <summary>
        /// Runs on a background thread and sends one DHCPDISCOVER per named interface, reusing the
        /// shared msg buffer. Each interface overwrites the transaction ID, chaddr and client
        /// identifier before its send, so the sends have to stay sequential. An interface is
        /// skipped (continue) when its socket can't be created, bound or sent on.
        /// </summary>
        private void Send()
        {
            List<string> names = m_Nics.getNames();

            // Send DHCP discover message to each NIC
            int countSent = 0;
            foreach (string name in names)
            {
                // Get NIC
                int index = m_Nics.getIndexFromName(name);
                if (index >= 0)
                {
                    // Get NIC's MAC address
                    PhysicalAddress macAddr = m_Nics.getAdapter(index).GetPhysicalAddress();
                    byte[] macAddrBytes = macAddr.GetAddressBytes();
                    Array.Copy(macAddrBytes, 0, msg, 28, 6);

                    // Generate transaction id overriding previous value in the message
                    Int32 id = random.Next();
                    string printMac = macAddr.ToString();
                    // Big-endian transaction ID in bytes 4..7. For example, id 0x12345678 gives 12
                    // 34 56 78. random.Next() is never negative, so byte 4 is at most 0x7F.
                    msg[4] = (byte)((id & 0xff000000) >> 24);
                    msg[5] = (byte)((id & 0x00ff0000) >> 16);
                    msg[6] = (byte)((id & 0x0000ff00) >> 8);
                    msg[7] = (byte)(id & 0x000000ff);

                    if (0 < m_OverridenMac.Length)
                    {
                        m_OverridenMac = m_OverridenMac.Trim();
                        m_OverridenMac = m_OverridenMac.Replace(":", "");
                        m_OverridenMac = m_OverridenMac.Replace("-", "");
                        // On success the six parsed bytes overwrite macAddrBytes, so the
                        // substitute address goes into both chaddr and option 61. On failure the
                        // interface's real address is kept. The normalised string is stored back,
                        // so later rounds start from the trimmed form.
                        if (ParseMACAddress(m_OverridenMac, macAddrBytes))
                        {
                            printMac = m_OverridenMac + " (overriden)";
                        }
                    }

                    // Client hardware address inside the message
                    Array.Copy(macAddrBytes, 0, msg, 28, 6);
                    // With the start at 255 this writes bytes 255..260, right after the
                    // hardware-type byte of option 61, and leaves the end option at 261 intact.
                    Array.Copy(macAddrBytes, 0, msg, CLIENT_IDENTIFIER_OPTION_START, 6);

                    // Log
                    m_Form.Invoke(
                        new LogDelgate(m_Form.AppendText),
                        "Sending DHC discover packet on " + name + " with MAC " + printMac + "..." + Environment.NewLine,
                        Color.DarkBlue,
                        10f,
                        false
                    );

                    try
                    {
                        m_SendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        // ReuseAddress lets this socket and the long-lived receive socket share
                        // the same IP:68 binding.
                        m_SendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                        m_SendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                    }
                    catch
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Can't create socket." + Environment.NewLine,
                            Color.Red,
                            10f,
                            false
                        );
                        m_SendSocket = null;
                        continue; // Socket might be used by other software - skip this one
                    }

                    // bind explicitly to IP and port 68
                    int sendPort = 67;
                    int recvPort = 68;
                    IPEndPoint destEP = new IPEndPoint(IPAddress.Parse("255.255.255.255"), sendPort);
                    // The bind endpoint is the interface's own IP on the client port 68. Replies
                    // addressed to that port on this interface reach the receive socket bound to
                    // the same endpoint.
                    IPEndPoint bindSendEP = new IPEndPoint(IPAddress.Parse(m_Nics.getIpFromName(name)), recvPort);
                    try
                    {
                        m_SendSocket.Bind(bindSendEP);
                    }
                    catch (System.Net.Sockets.SocketException e)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Socket exception! " + e.Message + Environment.NewLine,
                            Color.Red,
                            10f,
                            false
                        );
                        m_SendSocket.Close();
                        m_SendSocket = null;
                        continue;
                    }

                    // Create a thread to receive DHCP responses on interface - only in the first send round
                    try
                    {
                        // Receive sockets and threads are created only until a round has sent at
                        // least one packet. They bind to the same IP:68 endpoint as the send
                        // socket, which relies on ReuseAddress being set on both. Each one is
                        // started before the discover goes out, so an early offer is not missed.
                        if (!m_RecvThreadsStarted)
                        {
                            Socket recvSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                            recvSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                            recvSocket.Bind(bindSendEP);
                            m_RecvSockets.Add(recvSocket);

                            Thread recvThr = new Thread(Receive);
                            recvThr.IsBackground = true;
                            m_RecvThreads.Add(recvThr);
                            recvThr.Start(recvSocket);
                        }
                    }
                    catch
                    {
                        ;
                    }

                    try
                    {
                        m_SendSocket.Connect(destEP);
                        m_SendSocket.Send(msg, SocketFlags.None);
                    }
                    catch (System.Net.Sockets.SocketException e)
                    {
                        if (m_SendSocket != null)
                        {
                            m_SendSocket.Close();
                        }
                        m_SendSocket = null;
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Socket exception! " + e.Message + Environment.NewLine,
                            Color.Red,
                            10f,
                            false
                        );
                        continue;
                    }
                    // A new send socket is made and closed per interface. Only the receive sockets
                    // outlive the round.
                    m_SendSocket.Close();
                    m_SendSocket = null;
                    countSent++;
                }
            }

            // Set only when something was sent. If every interface failed, the next round tries to
            // create the receivers again.
            if (0 < countSent)
            {
                // Receive threads are running now
                m_RecvThreadsStarted = true;
            }

            // Count the discover rounds
            clickCounter++;
        }

        private void Receive(object obj)
        {
            Socket recvSocket = (Socket)obj;
            byte[] buffer = new byte[MAX_DHCP_MESSAGE_LEN];
            EndPoint senderEP = new IPEndPoint(IPAddress.Any, 0);
            int recvLen = 0;
            int totalRecv = 0;

            // IP reassembles a fragmented DHCP message before ReceiveFrom returns it; each
            // datagram is checked, so no ParseDhcpMsg is called without full DHCP message
            do
            {                
                try
                {
                    // Blocks until a datagram arrives. The sender's endpoint is written into senderEP
                    // and used for the log line.
                    recvLen = recvSocket.ReceiveFrom(buffer, buffer.Length, SocketFlags.None, ref senderEP);
                }
                catch
                {
                    break;
                }

                // Each ReceiveFrom writes a whole datagram from offset 0, so only its own length
                // is judged; bytes left by an earlier, longer datagram lie past it.
                totalRecv = recvLen;

                if (isFullMsgReceived(buffer, totalRecv))
                {
                    // Log
                    m_Form.Invoke(
                        new LogDelgate(m_Form.AppendText),
                        Environment.NewLine + "Received DHCP Response from " + ((IPEndPoint)senderEP).Address.ToString() + Environment.NewLine,
                        Color.DarkGreen,
                        10f,
                        true
                    );
                    ParseDhcpMsg(buffer, totalRecv);
                    // Resets the count so the next datagram is judged on its own.
                    totalRecv = 0;
                }
            } while (recvLen > 0); // Nothing received - we're done
        }

        /* Check if we have received the whole message based on DHCP RFC - fixed length 
         * part, magic cookie with value and end option */
        private bool isFullMsgReceived(byte[] recvd, int sofar)
        {
            int msgStart = DHCP_HEADER_AND_MAGIC_COOKIE_LEN;

            int optionsCheck = 0;
            // A message shorter than the 236-byte header plus the 4-byte cookie cannot hold any
            // options yet.
            if (sofar < msgStart)
            {
                return false;
            }

            // Scans backwards from the last received byte. It reports a full message only when it
            // finds a 255 byte and every byte after it is zero, meaning only padding follows the
            // end option. optionsCheck stays 0 exactly while the trailing bytes are all zero.
            for (int i = sofar - 1; i > msgStart - 1; i--)
            {
                if (recvd[i] == 255 && optionsCheck == 0)
                {
                    return true;
                }
                optionsCheck = optionsCheck + recvd[i];
            }

            return false;
        }

        private void ParseDhcpMsg(byte[] msg, int len)
        {
            if (len > DHCP_HEADER_AND_MAGIC_COOKIE_LEN)
            {
                ParseOptions(msg, len);
            }
        }

        private void ParseOptions(byte[] options, int len)
        {
            int optionStart = DHCP_HEADER_AND_MAGIC_COOKIE_LEN;
            int optionsEnd = len - 1;
            byte[] holder = new byte[4];
            ASCIIEncoding ascii = new ASCIIEncoding();

            for (int i = optionStart; i <= optionsEnd; i++)
            {
                // End option: what follows it is padding or leftover bytes
                if (options[i] == 255)
                {
                    break;
                }
                // Pad option is a single byte without a length
                if (options[i] == 0)
                {
                    continue;
                }
                // Option code, length field and option data must lie within the received message
                if (i + 1 > optionsEnd || i + 1 + options[i + 1] > optionsEnd)
                {
                    break;
                }

                if (options[i] == 53) // DHCP Message Type
                {
                    // Only a message type of 2 (offer) is parsed further. Any other type returns
                    // at once, so for that message the yiaddr line at the end is never logged
                    // either.
                    if (options[i + 1] >= 1 && options[i + 2] == 2)
                    {
                        // Together with the loop's own i++, this skips the code byte, the length
                        // byte and len data bytes. For example, at i=240 with length 1, i becomes
                        // 242, then 243 after i++, which is the next option code.
                        i = i + options[i + 1] + 1;
                        continue;
                    }
                    else
                    {
                        return;
                    }
                }
                else if ((options[i] == 1) ||  // Subnet mask
                    (options[i] == 28))       // Broadcast address option
                {
                    // A mask or broadcast option shorter than 4 bytes is skipped instead of being
                    // read past its data.
                    if (options[i + 1] < 4)
                    {
                        i = i + options[i + 1] + 1;
                        continue;
                    }
                    Array.Copy(options, i + 2, holder, 0, 4);
                    if (options[i] == 1)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Subnet Mask: " + new IPAddress(holder).ToString() + Environment.NewLine,
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 28)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Broadcast address: " + new IPAddress(holder).ToString() + Environment.NewLine,
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    i = i + options[i + 1] + 1;
                    continue;
                }
                else if ((options[i] == 4) ||  // Time servers
                    (options[i] == 3) ||      // Router(s)
                    (options[i] == 5) ||      // Name server(s)
                    (options[i] == 42) ||     // Network Time Protocol Server
                    (options[i] == 72) ||     // Default World Wide Web server             
                    (options[i] == 6))        // DNS Server(s)
                {
                    if (options[i] == 4)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Time server(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 3)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Router(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 5)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Name server(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 6)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Domain Name server(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 42)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Network Time Protocol Server(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 72)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Default world wide web server(s): ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    // Lists every whole 4-byte address in the option. For example, length 8 gives
                    // two addresses at i+2 and i+6, and any remainder shorter than 4 bytes is
                    // ignored.
                    for (int j = 0; j + 4 <= options[i + 1]; j = j + 4)
                    {
                        Array.Copy(options, i + j + 2, holder, 0, 4);
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            new IPAddress(holder).ToString() + " ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    m_Form.Invoke(
                        new LogDelgate(m_Form.AppendText),
                        Environment.NewLine,
                        Color.Black,
                        10f,
                        false
                    );
                    i = i + options[i + 1] + 1;
                    continue;
                }
                else if ((options[i] == 12) ||  // Host name
                    (options[i] == 15) ||      // Domain name
                    (options[i] == 43) ||      // Vendor specific information
                    (options[i] == 82))        // Agent information
                {
                    if (options[i] == 12)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Host name: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 15)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Domain name: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 43)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Vendor specific information: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 82)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Agent information: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    // The raw option bytes are decoded as ASCII text, using exactly the length
                    // byte as the count.
                    m_Form.Invoke(
                        new LogDelgate(m_Form.AppendText),
                        ascii.GetString(options, i + 2, options[i + 1]) + Environment.NewLine,
                        Color.Black,
                        10f,
                        true
                    );
                    i = i + options[i + 1] + 1;
                    continue;
                }
                else if ((options[i] == 51) ||  // Lease time
                    (options[i] == 58))        // Renewal time
                {
                    if (options[i] == 51)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Lease time: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    else if (options[i] == 58)
                    {
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            "Renewal time: ",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    for (int j = 0; j + 4 <= options[i + 1]; j = j + 4)
                    {
                        Array.Copy(options, i + 2, holder, 0, 4);
                        // DHCP times are big-endian seconds, so the bytes are reversed on
                        // little-endian hosts before conversion. For example, 00 01 51 80 is 86400
                        // s, logged as "24.00h".
                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(holder);
                        }
                        m_Form.Invoke(
                            new LogDelgate(m_Form.AppendText),
                            ((float)BitConverter.ToUInt32(holder, 0) / 3600).ToString("0.00") + "h",
                            Color.Black,
                            10f,
                            true
                        );
                    }
                    m_Form.Invoke(
                        new LogDelgate(m_Form.AppendText),
                        Environment.NewLine,
                        Color.Black,
                        10f,
                        false
                    );
                    i = i + options[i + 1] + 1;
                    continue;
                }
                else
                {
                    i = i + options[i + 1] + 1;                    
                }
            }

            // yiaddr sits at fixed header offset 16..19. It is logged after the options, but only
            // for offers that reach this point.
            Array.Copy(options, 16, holder, 0, 4);
            m_Form.Invoke(
                new LogDelgate(m_Form.AppendText),
                "Your (client) IP address: " + new IPAddress(holder).ToString() + Environment.NewLine,
                Color.Black,
                10f,
                true
            );
        }

        /// <summary>
        /// Expects exactly 12 hex digits with separators already removed, and fills result[0..5].
        /// For example, "001122AABBCC" parses to 0x001122AABBCC. On a little-endian host GetBytes
        /// gives CC BB AA 22 11 00 00 00, the reversal gives 00 00 00 11 22 AA BB CC, and bytes
        /// 2..7 give 00 11 22 AA BB CC. Returns false, leaving result untouched, for a wrong length
        /// or a non-hex string.
        /// </summary>
        private bool ParseMACAddress(string MAC, byte[] result)
        {
            if (MAC.Length != 12)
            {
                return false;
            }

            long lMac = 0;
            if (long.TryParse(MAC, System.Globalization.NumberStyles.HexNumber,
                           System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out lMac))
            {
                byte[] data = BitConverter.GetBytes(lMac);
                if (data.Length == 8)
                {
                    // The MAC address is in the last six bytes after reversing
                    Array.Reverse(data);
                    for (int i = 0; i <= 5; i++)
                    {
                        result[i] = data[i + 2];
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
