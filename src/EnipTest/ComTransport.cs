/*
 * Talks to one device over a serial port using Modbus-style framing: outgoing requests get the
 * device address at byte 0 and a two-byte CRC appended, and a reply is accepted only when the CRC
 * over the whole frame is zero. Open builds the port from the shared settings and sends a fixed
 * packet carrying the address and a mode byte. It then waits for that packet to drain and checks
 * the link with one request that must get a 7-byte reply. Close sends the same packet with another
 * mode byte, then closes the port.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace EnipTest {
    public class ComTransport : ITransport {
        #region private members
        /// <summary>
        /// Read on every access, so settings changed between calls take effect at the next Open or
        /// COMInit.
        /// </summary>
        private static ENIPTestConfig Config { get { return ENIPTestConfig.source; } }

        /// <summary>
        /// Only bytes 14 and 15 change. Open and Close write the Modbus address into byte 14 and a
        /// mode byte into byte 15: 0x01 with Auto parity, 0x81 otherwise, and 0x02 on close. The
        /// other bytes are sent as they are.
        /// </summary>
        private readonly byte[] magicPacket = { 0x9E, 0x0B, 0xA7, 0x9C, 0x53, 0xB0, 0xA2, 0x30, 0x4C, 0x8C,
                                                0xFF, 0xFF, 0xF2, 0x32, 0x01, 0x01, 0x55 };

        private SerialPort port;
        private byte adr;
        private int ReadTimeout = 500;
        /// <summary>
        /// Gap timeout computed in Open and reused for the tail of each reply and for pauses in
        /// Open and Close; it stays 0 until the first Open.
        /// </summary>
        private int modbusTimeout;
        private readonly int ReadTimeoutDefault = 500;
        private readonly Stopwatch sw = new Stopwatch();
        #endregion

        public string error;

        public static SerialPort COMInit() {
            SerialPort port = new SerialPort(Config.com);
            switch (Config.comParity) {
                case ComParity.None:
                    port.Parity = Parity.None;
                    break;
                case ComParity.Odd:
                    port.Parity = Parity.Odd;
                    break;
                default:
                    port.Parity = Parity.Even;
                    break;
            }
            int bit = port.Parity == Parity.None ? 10 : 11;

            port.BaudRate = Config.comSpeed;
            port.DataBits = 8;
            port.StopBits = StopBits.One;

            // Time for four characters at the port speed, capped at 19200 baud. At 9600 baud with
            // parity this is 4*11*1000/9600 = 4 ms after truncation; any speed above 19200 with
            // parity gives 2 ms.
            port.ReadTimeout = (int)(4 * bit * 1000.0 / (port.BaudRate < 19200 ? port.BaudRate : 19200));
            port.WriteTimeout = 1000;
            port.Open();

            return port;
        }

        public bool Open(string path) {
            Close();

            adr = (byte)Config.modbusAddr;
            error = "";

            ResetReadTimeout();

            try {
                port = COMInit();

                port.DiscardInBuffer();
                port.DiscardOutBuffer();

                Thread.Sleep(10);

                sw.Reset();
                sw.Start();

                magicPacket[14] = adr;
                magicPacket[15] = (byte)(Config.comParity == ComParity.Auto ? 0x01 : 0x81);

                int txCount;
                // With Auto parity the packet goes out three times, framed with odd, no and even
                // parity in turn. The port stays at Even afterwards, so the timeouts below use 11
                // bits per character.
                if (Config.comParity == ComParity.Auto) {
                    port.Parity = Parity.Odd;
                    WriteRAW(magicPacket, magicPacket.Length);
                    port.Parity = Parity.None;
                    WriteRAW(magicPacket, magicPacket.Length);
                    port.Parity = Parity.Even;
                    WriteRAW(magicPacket, magicPacket.Length);
                    txCount = magicPacket.Length * 3;
                }
                else {
                    WriteRAW(magicPacket, magicPacket.Length);
                    txCount = magicPacket.Length;
                }

                int bit = port.Parity == Parity.None ? 10 : 11;
                port.ReadTimeout = (int)(4 * bit * 1000.0 / (port.BaudRate < 19200 ? port.BaudRate : 19200));

                // Example: 9600 baud with parity and Config.modbusTimeout 0 gives 4 + 5 + 0 = 9
                // ms.
                modbusTimeout = port.ReadTimeout + 5 + (int)Config.modbusTimeout;

                // Twice the transmit time of all bytes sent plus two gaps, counted from before the
                // first write. At 9600 baud with Auto, 11*51*2*1000/9600 = 116, plus 18, gives 134
                // ms.
                int waitForSend = 11 * txCount * 2 * 1000 / port.BaudRate + modbusTimeout * 2;
                while (sw.ElapsedMilliseconds < waitForSend)
                    Thread.Sleep(10);

                Thread.Sleep(modbusTimeout);

                byte[] request = new byte[]{ 0x01,0x64,0x00,0x00,0x00,0x01,0x00,0x00 };
                byte[] response = new byte[256];

                // WriteModbus puts the address into byte 0 and the CRC into bytes 6 and 7, so the
                // array needs eight slots; the reply count checked below includes its two CRC
                // bytes.
                WriteModbus(request, 6);

                int count;
                if (!ReadModbus(response, out count))
                    return false;

                if (count != 7)
                    return false;
            }
            catch (Exception e) {
                error = e.Message;
                return false;
            }

            return true;
        }

        public void Close() {
            lock (this) {
                if (port == null)
                    return;

                // Two gap timeouts of silence come before the packet. WriteRAW's result is not
                // checked, and the port closes either way.
                Thread.Sleep(modbusTimeout * 2);

                magicPacket[14] = adr;
                magicPacket[15] = 0x02;

                WriteRAW(magicPacket, magicPacket.Length);

                port.Close();
                port = null;
            }
        }

        public string[] UpdateDeviceList() {
            // The shared Device arrays are cleared first, so after any failure below they stay
            // null.
            Device.Paths = null;
            Device.IDs = null;
            Device.Infos = null;
            Device.InfoTables = null;

            List<string> disps = new List<string>();
            List<string> paths = new List<string>();
            List<Device.PID> ids = new List<Device.PID>();
            List<Device.EnipInfo> info = new List<Device.EnipInfo>();
            List<DataTable> table = new List<DataTable>();

            if (!Open(Config.com)) {
                Close();
                return null;
            }
            Program.SetStatus(Locale.IO.InfoReadMsg + "...");
            DataTable infoTable;
            Device.EnipInfo devInfo;
            Device.GetInfo(out infoTable, out devInfo);
            Program.SetStatus("");
            Close();

            // Row 1, column 1 supplies the text shown after " S/N ", so a table with fewer than
            // two rows yields no device.
            if (infoTable.Rows.Count < 2)
                return null;

            string sn = " S/N " + infoTable.Rows[1][1].ToString();
            string name = Device.GetNameFromType((Device.ENIPDevType)devInfo.devType);

            ids.Add(Device.GetPIDFromDevType((Device.ENIPDevType)devInfo.devType));
            paths.Add(name + "@" + Config.com);
            info.Add(devInfo);
            table.Add(infoTable);
            // Example: port COM3 at 9600 baud with address 1 gives "COM3-9600-1 ", then the device
            // name, then " S/N " and the serial.
            disps.Add(string.Format("{0}-{1}-{2} {3}{4}",
                Config.com,
                Config.comSpeed,
                Config.modbusAddr,
                name,
                sn));

            Device.Paths = paths.ToArray();
            Device.IDs = ids.ToArray();
            Device.Infos = info.ToArray();
            Device.InfoTables = table.ToArray();
            return disps.ToArray();
        }

        public void SetReadTimeout(int ms) {
            // Config.addTimeout is always added: SetReadTimeout(1000) with addTimeout 50 gives
            // 1050 ms.
            ReadTimeout = ms + (int)Config.addTimeout;
        }

        public void ResetReadTimeout() {
            ReadTimeout = ReadTimeoutDefault + (int)Config.addTimeout;
        }

        /// <summary>
        /// Returns the end position, offset plus bytes read, not the count. A timeout or any other
        /// exception ends the loop early and is swallowed, so a short result means the read
        /// stopped. DoEvents runs once first so the UI can process messages.
        /// </summary>
        private int ReadRAW(byte[] bytes, int offset, int len) {
            int c = 0;

            try {
                Application.DoEvents();
                while (c < len)
                    c += port.Read(bytes, offset + c, len - c);
            }
            catch (Exception) {
            }

            return offset + c;
        }

        public bool ReadModbus(byte[] bytes, out int count) {
            lock (port) {
                count = 0;
                int length = 0;

                // The first four bytes may take up to ReadTimeout to arrive. Fewer than four
                // clears both buffers and fails.
                port.ReadTimeout = ReadTimeout;
                length = ReadRAW(bytes, 0, 4);
                if (length != 4) {
                    try {
                        port.DiscardInBuffer();
                        port.DiscardOutBuffer();
                    }
                    catch {
                    }
                    return false;
                }

                // The rest is requested up to 256 bytes in total with the short gap timeout, so
                // the frame ends when that timeout fires and length is whatever arrived.
                port.ReadTimeout = modbusTimeout;
                length = ReadRAW(bytes, length, 256 - length);

                // A nonzero CRC over the whole frame, CRC bytes included, rejects it, and count
                // stays 0.
                if (Modbus.CRC(bytes, length) != 0)
                    return false;

                count = length;
                return true;
            }
        }

        public bool WriteRAW(byte[] bytes, int count) {
            try {
                port.Write(bytes, 0, count);
            }
            catch (Exception) {
                return false;
            }

            return true;
        }

        public bool WriteModbus(byte[] bytes, int count) {
            // count is the payload length without CRC. The 254 limit keeps count + 2 within 256,
            // and the caller's array needs two spare bytes past count; the CRC is stored low byte
            // first.
            if (count < 2 || count > 254)
                return false;

            bytes[0] = adr;

            ushort crc = Modbus.CRC(bytes, count);
            bytes[count++] = (byte)(crc);
            bytes[count++] = (byte)(crc >> 8);

            return WriteRAW(bytes, count);
        }
    }
}
