/*
 * Modbus-over-TCP transport with UDP broadcast discovery. Open connects with a one-second limit
 * and then runs a handshake chosen by configuration. That is a text exchange in HTTP mode or
 * autoscan, or otherwise a single byte followed, in RS485 mode, by a packet carrying the Modbus
 * address, which Close repeats with a different command byte. WriteModbus stamps the stored
 * address and CRC onto each frame, and ReadModbus waits long for the first reply byte and briefly
 * for the rest. UpdateDeviceList broadcasts a scan, collects replies for 500 ms on a second
 * thread, keeps devices on the interface's subnets, then opens each one and stores its info in
 * Device's shared arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Diagnostics;

namespace EnipTest
{
    public class TCPTransport : ITransport
    {
        /// <summary>
        /// Replaced on every Open; the previous client is closed first.
        /// </summary>
        private TcpClient client;
        /// <summary>
        /// Must equal the Name of an up, non-loopback network interface, or discovery finds
        /// nothing.
        /// </summary>
        public string currentIf;
        private static ENIPTestConfig Config { get { return ENIPTestConfig.source; } }

        /// <summary>
        /// Applies only to waiting for the first byte of a reply; the rest of the reply is read
        /// with a 5 ms timeout.
        /// </summary>
        int ReadTimeout = 2000;
		readonly int ReadTimeoutDefault = 2000;

        IPEndPoint BroadcastEp;

        /// <summary>
        /// Written into byte 0 of every outgoing Modbus frame. It stays 0 unless Open ran in RS485
        /// mode.
        /// </summary>
        byte adr;

        public bool Open(string devicePath)
        {
            try
            {
                // Errors while closing an old connection are ignored so that a new one can still
                // be made.
                if (client != null)
                    client.Close();
            }
            catch (Exception)
            { }

            Thread.Sleep(100);

            client = new TcpClient();
            try
            {
                Uri u = new Uri("http://" + devicePath);
                // начало асинхронного соединения
                IAsyncResult result = client.BeginConnect(u.Host, u.Port, null, null);

                // If the connection is not up after one second, the thrown exception is caught
                // below and Open returns false.
                result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1));
                if (!client.Connected)
                {
                    throw new Exception("Failed to connect.");
                }
                // заканчивается соединение
                client.EndConnect(result);

                var stream = client.GetStream();

                // Reset here so that every mode except RS485 addresses frames to 0.
                adr = 0;
                // In HTTP mode, and for discovered devices, the device must echo exactly "POST modbus OK" within 500 ms,
                // otherwise the connection is rejected.
                if (Config.autoscan || Config.ethConnectType == EthConnectType.HTTP)
                {
                    // Отсылается команда 
                    string cmd = "POST modbus\r\n";
                    string answer = "POST modbus OK";
                    stream.Write(System.Text.Encoding.Default.GetBytes(cmd), 0, cmd.Length);
                    //точно ли мы подключились к прибору
                    byte[] bytes = new byte[256];
                    stream.ReadTimeout = 500;
                    int ans = stream.Read(bytes, 0, 256);
                    // Trailing NUL characters are trimmed before the exact comparison; a read
                    // timeout throws and Open returns false.
                    string result_cmd = System.Text.Encoding.Default.GetString(bytes, 0, ans).Trim('\0');

                    if (result_cmd != answer)
                    {
						return false;
                    }
                }
                else
                {
                    // Outside HTTP mode and autoscan, a single zero byte is sent, followed by a
                    // 200 ms pause.
                    stream.Write(new byte[1], 0, 1);
                    Thread.Sleep(200);

                    // Client mode returns at once with no further exchange.
                    if (Config.ethConnectType == EthConnectType.Client)
                    {
                        return true;
                    }
                    else if (Config.ethConnectType == EthConnectType.RS485)
                    {
                        // Bytes 14 and 15 of the shared magicPacket are overwritten with the
                        // address and 0x81. The pause of Config.addTimeout / 10 ms gives the port
                        // time to change its settings.
                        adr = (byte)Config.modbusAddr;
                        magicPacket[14] = (byte)adr;
                        magicPacket[15] = 0x81;
                        WriteRAW(magicPacket, magicPacket.Length);
                        Thread.Sleep(200);                        
                        //делаем паузу на изменение параметров порта
                        Thread.Sleep((int)Config.addTimeout / 10);
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false; 
            }
            return true;
        }

        public void Close()
        {
            try
            {
                // In RS485 mode the same packet is sent again with 0x02 in byte 15 and the address
                // from the last Open, before the socket is closed.
                if (Config.ethConnectType == EthConnectType.RS485)
                {
                    magicPacket[14] = adr;
                    magicPacket[15] = 0x02;
                    WriteRAW(magicPacket, magicPacket.Length);
                }
                client.Close();
            }
            catch (Exception)
            { }
        }

        public void SetReadTimeout(int ms)
        {
            ReadTimeout = ms;
        }

        public void ResetReadTimeout()
        {
            ReadTimeout = ReadTimeoutDefault;
        }

        /// <summary>
        /// The buffer needs at least 256 bytes. The result is 1 plus whatever a single Read returns
        /// within 5 ms. If that second read throws, cnt keeps its earlier value 1 and count becomes
        /// 2. A missing first byte returns false with count 0.
        /// </summary>
        public bool ReadModbus(byte[] bytes, out int count)
        {
            if (!client.Connected)
            {
                count = 0;
                return false;
            }
            int cnt = 0;

			var stream = client.GetStream();
            stream.ReadTimeout = ReadTimeout;
            try {
                cnt = stream.Read(bytes, 0, 1);
            } catch (Exception) {
            }
            
            if (cnt != 1) {
                count = 0;
                return false;
            }
            stream.ReadTimeout = 5;
            try {
            cnt = stream.Read(bytes, 1, 255);
            } catch (Exception) {
            }
            count = cnt + 1;

            return true;
        }

        public bool WriteRAW(byte[] bytes, int count)
        {
            if (!client.Connected)
            {
                return false;
            }
            var stream = client.GetStream();
            try {
            stream.Write(bytes, 0, count);
            } catch (Exception) {
            }
            return true;
        }

        public bool WriteModbus(byte[] bytes, int count)
        {
            // The limit of 254 leaves room for the two CRC bytes in a 256-byte buffer, and the
            // buffer must hold count + 2 bytes.
            if (count < 3 || count > 254)
                return false;

            // The caller's byte 0 is always replaced by adr. The CRC is computed after that and
            // appended low byte first.
            bytes[0] = (byte)adr;
            ushort crc = Modbus.CRC(bytes, count);
            bytes[count++] = (byte)crc;
            bytes[count++] = (byte)(crc >> 8);

            return WriteRAW(bytes, count);
        }

        #region --IP discovery--

        Socket findSocket;

        /// <summary>
        /// Finds the up, non-loopback interface named currentIf and stores its IPv4 addresses in
        /// IPList for the subnet filter in FindDevices. It binds one broadcast-enabled UDP socket
        /// to the first of those addresses on a system-chosen port. Returns false if the interface
        /// is missing, has no IPv4 address, or any step throws.
        /// </summary>
        bool OpenFindsocket(int timeout)
        {
            bool found = false;
            NetworkInterface ni = null;

            try
            {
				IPAddress addr = IPAddress.Parse("127.0.0.1");
				foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					{
						if ((n.OperationalStatus == OperationalStatus.Up) && (n.Name == currentIf))
						{
							ni = n;
							found = true;
							break;
						}
					}
				};
				if (!found)
					return false;

				// The scan goes to the limited broadcast address on UDP port 4553.
				BroadcastEp = new IPEndPoint(IPAddress.Parse("255.255.255.255"), 4553);

				findSocket = null;
				IPList.Clear();

				foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
				{
					if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
					{
						addr = ip.Address;
						IPList.Add(ip);

						if (findSocket == null)
						{
							findSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
							IPEndPoint ep = new IPEndPoint(addr, 0);
							findSocket.Bind(ep);
							findSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
							findSocket.ReceiveTimeout = timeout;
						}
					}
				}
				if (findSocket == null)
				{
					return false;
				}
				return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        class IPRecord
        {
            public int index;

            public uint DevID;
            public string DevName;
            public string Serial;
            public string MAC;

            public uint IP;
            public uint IPComparer;
            public string IPstr;
            public string SubnetMask;
            public string Gateway;
            public bool DHCP;
            public bool DefaultName;
            public string NBName;

            public bool error;
            public bool warning;
        };

        /// <summary>
        /// Sent unchanged except bytes 14 and 15, which Open and Close overwrite before each send.
        /// </summary>
        readonly byte[] magicPacket = new byte[]
        {
            0x9E, 0x0B, 0xA7, 0x9C, 0x53, 0xB0, 0xA2, 0x30, 0x4C, 0x8C, 0xFF, 0xFF, 0xF2, 0x32, 0x01, 0x01, 0x55
        };

        List<IPRecord> records = new List<IPRecord>();
        List<UnicastIPAddressInformation> IPList = new List<UnicastIPAddressInformation>();

        /// <summary>
        /// Accepts only 50-byte replies that start with "ES", whose byte 2 equals the length, byte
        /// 3 is 0, byte 4 is nonzero and byte 5 is 0. The 6-byte scan request, with byte 4 zero, is
        /// therefore rejected. The payload holds, in order, the device id, serial, MAC, IP, mask,
        /// gateway, two flags and the name.
        /// </summary>
        void ProcessRecord(byte[] buf, int rxlen)
        {
            if (rxlen < 6) return;

            if (buf[0] != 'E' || buf[1] != 'S')
                return;

            if (buf[2] != rxlen || buf[3] != 0)
                return;

            if (buf[4] == 0)
                return;

            if (buf[5] != 0x00)
                return;

            if (rxlen != 0x32)
                return;

            IPRecord rec = new IPRecord();

            rec.index = records.Count;

            uint tmp;

            tmp = (uint)buf[6 + 3]; tmp <<= 8;
            tmp |= (uint)buf[6 + 2]; tmp <<= 8;
            tmp |= (uint)buf[6 + 1]; tmp <<= 8;
            tmp |= (uint)buf[6 + 0]; tmp <<= 0;

            // Only these four device ids are kept; a reply with any other id is dropped.
            switch (tmp)
            {
                case 0x32F2E202:
                    rec.DevName = Locale.Brand.DeviceName2M;
                    break;

                case 0x4070E20E:
                    rec.DevName = Locale.Brand.DeviceName2M + " 2-Eth";
                    break;

                case 0x4070E2E1:
                    rec.DevName = Locale.Brand.DeviceNameSFP;
                    break;

                case 0x453E1000:
                    rec.DevName = Locale.Brand.DeviceNamePanel;
                    break;

                default:
                    return;
            }
            rec.DevID = tmp;

            

            tmp = (uint)buf[10 + 3]; tmp <<= 8;
            tmp |= (uint)buf[10 + 2]; tmp <<= 8;
            tmp |= (uint)buf[10 + 1]; tmp <<= 8;
            tmp |= (uint)buf[10 + 0]; tmp <<= 0;
            if (tmp == UInt32.MaxValue)
            {
                rec.Serial = Locale.Device.SerialNotSet;
            }
            else
            {
                rec.Serial = tmp.ToString();
            }

            rec.MAC = BitConverter.ToString(buf, 14, 6);

            rec.IP = (uint)((((uint)buf[20 + 3]) << 24) | (((uint)buf[20 + 2]) << 16)
                | (((uint)buf[20 + 1]) << 8) | ((uint)buf[20 + 0]));

            rec.IPComparer = (uint)((((uint)buf[20 + 0]) << 24) | (((uint)buf[20 + 1]) << 16)
                | (((uint)buf[20 + 2]) << 8) | ((uint)buf[20 + 3]));

            rec.IPstr = buf[20 + 0].ToString() + ".";
            rec.IPstr += buf[20 + 1].ToString() + ".";
            rec.IPstr += buf[20 + 2].ToString() + ".";
            rec.IPstr += buf[20 + 3].ToString();

            rec.SubnetMask = buf[24 + 0].ToString() + ".";
            rec.SubnetMask += buf[24 + 1].ToString() + ".";
            rec.SubnetMask += buf[24 + 2].ToString() + ".";
            rec.SubnetMask += buf[24 + 3].ToString();

            rec.Gateway = buf[28 + 0].ToString() + ".";
            rec.Gateway += buf[28 + 1].ToString() + ".";
            rec.Gateway += buf[28 + 2].ToString() + ".";
            rec.Gateway += buf[28 + 3].ToString();

            rec.DHCP = buf[32] != 0;
            rec.DefaultName = buf[33] != 0;
            rec.NBName = "";
            // The name ends at the first space or after 15 bytes, whichever comes first.
            for (int i = 0; i < (15); i++)
            {
                if (buf[34 + i] == 0x20)
                {
                    break;
                }
                rec.NBName += ((char)buf[34 + i]).ToString();
            }
            
            rec.error = false;
            rec.warning = false;
            // If the same IP comes with a different MAC, both records get a warning. A reply
            // identical to an existing record with the same MAC is dropped, which collapses the
            // repeats caused by sending the scan five times. The same MAC with different details
            // is added with both records marked as errors, unless an identical copy already
            // exists.
            foreach (IPRecord i in records)
            {
                if (i.IP == rec.IP)
                {
                    if(i.MAC != rec.MAC)
                    {
                        rec.warning = true;
                        i.warning = true;
                    }
                }
				if (i.MAC == rec.MAC)
				{
					if (i.DevName == rec.DevName && i.Serial == rec.Serial && i.IP == rec.IP
						&& i.SubnetMask == rec.SubnetMask && i.Gateway == rec.Gateway
						&& i.DHCP == rec.DHCP && i.DefaultName == rec.DefaultName
						&& i.NBName == rec.NBName)
						return;
                    else
                    {
                        foreach (IPRecord j in records)
                        {
                            if(j.MAC == rec.MAC && j.DevName == rec.DevName && j.Serial == rec.Serial
                                && j.IP == rec.IP && j.SubnetMask == rec.SubnetMask
                                && j.Gateway == rec.Gateway && j.DHCP == rec.DHCP
                                && j.DefaultName == rec.DefaultName && j.NBName == rec.NBName)
                                return;
                        }
                        rec.error = true;
                        i.error = true;
                        records.Add(rec);
                        return;
                    }
                }
			}
			records.Add(rec);
		}
		
		/// <summary>
		/// Volatile so that the polling loop in FindDevices sees ScanIp clear it on another thread.
		/// </summary>
		volatile bool scan_started = false;

		void ScanIp()
		{
			byte[] buf = new byte[256];

            // В течение 500 мс принимаем все попадающиеся ответы
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Each Receive can block for up to the socket's ReceiveTimeout, so the window can run
            // slightly past 500 ms. Timeouts throw and are ignored.
            while (stopWatch.ElapsedMilliseconds < 500)
            {
                try
                {
                    int rxlen = findSocket.Receive(buf);

                    if (rxlen != 0)
                    {
                        ProcessRecord(buf, rxlen);
                    }
                }
                catch (Exception)
                { }
            }

            stopWatch.Stop();
            // The socket is closed only here. SendScan's five sends, 50 ms apart, take about 250
            // ms and so finish inside the receive window.
            findSocket.Close();
			scan_started = false;
		}

		/// <summary>
		/// A 6-byte request made of "ES", length 6 and three zero bytes, broadcast five times so
		/// that a lost packet is less likely to hide a device.
		/// </summary>
		void SendScan()
		{
			byte[] buf = new byte[256];
			buf[0] = (byte)'E';
			buf[1] = (byte)'S';
			buf[2] = 6;
			buf[3] = 0;

			buf[4] = 0;
			buf[5] = 0;

			for (int i = 0; i < 5; i++)
			{
				try
				{
					findSocket.SendTo(buf, 0, 6, SocketFlags.None, BroadcastEp);
				}
				catch (Exception)
				{
				}
				Thread.Sleep(50);
			}
		}

        IPRecord[] FindDevices()
        {
            List<IPRecord> devices = new List<IPRecord>();
            records.Clear();

            // The 100 ms receive timeout lets ScanIp's loop check the elapsed time often.
            if (!OpenFindsocket(100))
                return null;

            scan_started = true;

            Thread scan_ip = new Thread(ScanIp);
            Thread send_scan = new Thread(SendScan);
            scan_ip.Start();
            send_scan.Start();
            
			// Blocks until ScanIp has finished its 500 ms window and closed the socket.
			while (scan_started)
                Thread.Sleep(100);

            if (records.Count == 0)
            {
                return null;
            }

            devices.Clear();
            foreach (IPRecord r in records)
            {
                bool found_if = false;
                foreach (UnicastIPAddressInformation ip in IPList)
                {
                    uint addr = BitConverter.ToUInt32(ip.Address.GetAddressBytes(), 0);
                    uint mask = BitConverter.ToUInt32(ip.IPv4Mask.GetAddressBytes(), 0);
					if((addr & mask) == (r.IP & mask))
					{
						found_if = true;
                    }
                }
                if (found_if)
                {
                    devices.Add(r);
                }
            }

            if (devices.Count == 0)
                return null;

            return devices.ToArray();
        }

        public string[] UpdateDeviceList()
        {
            Device.Paths = null;
            Device.IDs = null;
            Device.Infos = null;
            Device.InfoTables = null;

            List<string> s1 = new List<string>();
            List<string> paths = new List<string>();
            List<Device.PID> ids = new List<Device.PID>();
            List<Device.EnipInfo> infos = new List<Device.EnipInfo>();
            List<DataTable> tables = new List<DataTable>();

            IPRecord[] rs = FindDevices();

            if (rs == null || rs.Length == 0)
                return null;

            // Sorting by IPComparer gives ascending numeric address order.
            Array.Sort(rs, (x, y) => x.IPComparer.CompareTo(y.IPComparer));

            foreach (IPRecord r in rs)
            {
                // Device.GetInfo below talks through Device.transport, so it queries the device
                // just opened only when Device.transport is this instance.
                if (Open(r.IPstr))
                {
                    switch (r.DevID)
                    {
                        case 0x32F2E202:
                            ids.Add(Device.PID.ENIP2M);
                            break;
                        case 0x4070E20E:
                            ids.Add(Device.PID.Monster);
                            break;
                        case 0x4070E2E1:
                            ids.Add(Device.PID.SFP);
                            break;
                        case 0x453E1000:
                            ids.Add(Device.PID.Panel);
                            break;
                        default: continue;
                    }
                    DataTable table;
                    Device.EnipInfo info;
                    Device.GetInfo(out table, out info);
                    paths.Add(r.IPstr);
                    infos.Add(info);
                    tables.Add(table);

                    string ip_str = r.IPstr.PadRight(17, ' ');
                    // The error table from GetInfo has only one row, so a failed info read shows
                    // "Error" instead of a serial. The IP is padded to 17 characters to line up
                    // the list.
                    string serial_str = " S/N " + ((table.Rows.Count > 1) ? table.Rows[1][1].ToString() : "Error");

                    s1.Add(ip_str + r.DevName + serial_str);
                    Close();

                }
            }

            Device.Paths = paths.ToArray();
            Device.IDs = ids.ToArray();
            Device.Infos = infos.ToArray();
            Device.InfoTables = tables.ToArray();

            return s1.ToArray();
        }

        /// <summary>
        /// Skips discovery and queries one address, taking the product id and name from the
        /// reported devType. If GetInfo fails, info stays default: devType 0 reads as RS1, so the
        /// entry gets PID.ENIP2M and the 2M name.
        /// </summary>
        public string[] UpdateSingleDevice(string ip)
        {
            Device.Paths = null;
            Device.IDs = null;
            Device.Infos = null;
            Device.InfoTables = null;

            List<string> s1 = new List<string>();
            List<string> paths = new List<string>();
            List<Device.PID> ids = new List<Device.PID>();
            List<Device.EnipInfo> infos = new List<Device.EnipInfo>();
            List<DataTable> tables = new List<DataTable>();

            if (!Open(ip))
                return null;

            DataTable table;
            Device.EnipInfo info;
            Device.GetInfo(out table, out info);
            Close();

            string serial_str = " S/N " + ((table.Rows.Count > 1) ? table.Rows[1][1].ToString() : "Error");
            paths.Add(ip);
            infos.Add(info);
            tables.Add(table);

            ids.Add(Device.GetPIDFromDevType((Device.ENIPDevType)info.devType));
            s1.Add(Device.GetNameFromType((Device.ENIPDevType)info.devType) + serial_str);

            Device.Paths = paths.ToArray();
            Device.IDs = ids.ToArray();
            Device.Infos = infos.ToArray();
            Device.InfoTables = tables.ToArray();
            return s1.ToArray();
        }

        #endregion
    }
}
