// Stand-in for the three-phase power meter that EnipTest talks to (the device can't be had here):
// its links. TCP on 127.0.0.1 in the program's three modes (HTTP "POST modbus" handshake, Client
// with a leading 0x00 byte, RS485 with 0x00 and the 17-byte service packet); the serial link
// reaches the same port through socat joining a pty to it. With --udp it also answers discovery
// on UDP port 4553 (use that only inside a network namespace).
// Usage: mono DeviceStub.exe [device.conf] [--tcp PORT] [--udp]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStub
{
    static class Program
    {
        static Meter meter;

        static void Main(string[] args)
        {
            string conf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.conf");
            int port = 5020;
            bool udp = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tcp")
                    port = int.Parse(args[++i]);
                else if (args[i] == "--udp")
                    udp = true;
                else
                    conf = args[i];
            }
            meter = new Meter(conf);
            if (udp)
                new Thread(Discovery) { IsBackground = true }.Start();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Meter stand-in: {0}, TCP 127.0.0.1:{1}{2}", conf, port, udp ? ", UDP 4553" : "");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(new Session(meter, client).Run) { IsBackground = true }.Start();
            }
        }

        static void Discovery()
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 4553));
            while (true)
            {
                IPEndPoint from = null;
                byte[] b = udp.Receive(ref from);
                if (b.Length == 6 && b[0] == 'E' && b[1] == 'S' && b[2] == 6 && b[3] == 0)
                {
                    byte[] r = meter.Discovery();
                    udp.Send(r, r.Length, from);
                }
            }
        }
    }

    /// <summary>
    /// One connection: splits the byte stream into handshakes, service packets and Modbus frames
    /// (by the length each function implies, CRC checked) and writes each reply in one piece.
    /// </summary>
    class Session
    {
        static readonly byte[] Post = Encoding.ASCII.GetBytes("POST modbus\r\n");
        static readonly byte[] Service = { 0x9E, 0x0B, 0xA7, 0x9C, 0x53, 0xB0, 0xA2, 0x30, 0x4C, 0x8C, 0xFF, 0xFF, 0xF2, 0x32 };

        public bool Authorized;
        readonly Meter meter;
        readonly TcpClient client;
        readonly List<byte> buf = new List<byte>();
        // Statistics slot: 4 Ethernet (a TCP mode starts with "POST" or 0x00), else 0 RS-485 1.
        int link = -1;

        public Session(Meter meter, TcpClient client)
        {
            this.meter = meter;
            this.client = client;
        }

        public void Run()
        {
            Socket sock = client.Client;
            sock.NoDelay = true;
            var rb = new byte[1024];
            try
            {
                while (true)
                {
                    // 100 ms of line silence ends whatever partial frame is pending.
                    if (buf.Count > 0 && !sock.Poll(100000, SelectMode.SelectRead))
                    {
                        buf.Clear();
                        continue;
                    }
                    int n = sock.Receive(rb);
                    if (n <= 0)
                        break;
                    if (link < 0)
                        link = rb[0] == 'P' || rb[0] == 0 ? 4 : 0;
                    meter.Count(link, n, 0);
                    for (int i = 0; i < n; i++)
                        buf.Add(rb[i]);
                    Parse();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            client.Close();
        }

        void Send(byte[] b)
        {
            client.Client.Send(b);
            meter.Count(link, 0, b.Length);
        }

        // 1 the buffer starts with p, 0 it may (too short yet), -1 it does not.
        int Match(byte[] p)
        {
            for (int i = 0; i < p.Length; i++)
            {
                if (i >= buf.Count)
                    return 0;
                if (buf[i] != p[i])
                    return -1;
            }
            return 1;
        }

        // Length of the request frame at the start of the buffer: 0 not known yet, -1 no request.
        int FrameLength()
        {
            switch (buf[1])
            {
                case 3: case 5: case 6: case 100: return 8;
                case 102: return 6;
                case 101: return buf.Count < 7 ? 0 : 9 + buf[6];
                case 20: return buf.Count < 3 ? 0 : 5 + buf[2];
                default: return -1;
            }
        }

        void Parse()
        {
            while (buf.Count > 0)
            {
                int m = Match(Post);
                if (m == 0)
                    return;
                if (m == 1)
                {
                    buf.RemoveRange(0, Post.Length);
                    Send(Encoding.ASCII.GetBytes("POST modbus OK"));
                    continue;
                }
                m = Match(Service);
                if (m == 0 || (m == 1 && buf.Count < 17))
                    return;
                if (m == 1)
                {
                    // Entering (01, 81) or leaving (02) service mode starts a new session.
                    if (buf[14] == meter.Address && buf[16] == 0x55)
                        Authorized = false;
                    buf.RemoveRange(0, 17);
                    continue;
                }
                if (buf.Count < 2)
                    return;
                int len = FrameLength();
                if (len < 0)
                {
                    buf.RemoveAt(0);
                    continue;
                }
                if (len == 0 || buf.Count < len)
                    return;
                byte[] f = buf.GetRange(0, len).ToArray();
                if (Meter.Crc(f, len) != 0)
                {
                    buf.RemoveAt(0);
                    continue;
                }
                buf.RemoveRange(0, len);
                if (f[0] != 0 && f[0] != meter.Address)
                    continue;
                byte[] r = meter.Handle(f, this);
                if (r != null)
                    Send(r);
            }
        }
    }
}
