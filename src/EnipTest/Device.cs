/*
 * Static front end that keeps the selected transport and the results of the last device scan, and
 * passes open, close, read, write and timeout calls on to that transport. The transport field must
 * be assigned before any of these calls, and Close also restores the default read timeout. GetInfo
 * sends one fixed Modbus request through the transport and decodes the 29-byte reply into an
 * EnipInfo struct. It then turns those fields into a two-column name/value DataTable and a
 * composed device code. Paths, IDs, Infos and InfoTables are parallel arrays that TCPTransport's
 * scan methods fill, with index i describing the same device in each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EnipTest
{
    public static class Device
    {
        public const int VendorId = 0x265E;

        /// <summary>
        /// Null until a scan completes, and set back to null at the start of every TCPTransport
        /// scan, so readers must handle null; index i matches IDs, Infos and InfoTables.
        /// </summary>
        public static string[] Paths = null;
        public static PID[] IDs = null;

        public static EnipInfo[] Infos;
        /// <summary>
        /// Each table is the one GetInfo produced for the device at the same index in Paths, either
        /// the full name/value table or the one-row error table.
        /// </summary>
        public static DataTable[] InfoTables = null;

        public static ulong softVer;
        public static ulong serial;

        public static PID id = PID.ENIP2M;

        public static int angle_type;
        public static double K_W;

        /// <summary>
        /// Every forwarding method below uses this field directly, so it must point at a transport
        /// instance before Open, Close or any read or write is called.
        /// </summary>
        public static ITransport transport;

        // Различия устройств
        public enum ENIPDevType
        {
            /// <summary>
            /// GetInfo compares the raw devType byte from the reply against these members, so their
            /// numbering from 0 has to follow the device's numbering; inserting or reordering
            /// members changes how replies are decoded.
            /// </summary>
            RS1,            // Микро вариант1
            RS2,            // Микро вариант2
            Eth,            // Микро вариант3
            Eth2,           // 2 Eth
            Opto2,          // 2 Eth + опто rx
            KPFull,         // KP + 1ф измеритель
            KPCut,          // KP + 3ф измеритель
            SFP,            // С2000-SFP
            Micro,          // переключаемый Микро вариант1/3
            Panel_2RS,      // EnipP (без Eth)
            Panel_1RS1Eth,  // EnipP (с Eth)
            Enmi4_2RS,
            Enmi4_1RS2Eth,
            Enmi8,
            Rs2NoDI,        // RS2 без DI для бшэ

            /// <summary>
            /// Max equals the number of members before it (15).
            /// </summary>
            Max
        };

        #region public static readonly UsbTransport usbTransport = new UsbTransport();
        public static readonly UsbTransport usbTransport = new UsbTransport();
        #endregion

        #region public static readonly TCPTransport tcpTransport = new TCPTransport();
        public static readonly TCPTransport tcpTransport = new TCPTransport();
        #endregion

        #region public static readonly ComTransport comTransport = new ComTransport();
        public static readonly ComTransport comTransport = new ComTransport();
        #endregion

        #region public static bool scanWndProcEnabled = false;
        public static bool scanWndProcEnabled = false;
        #endregion

        #region Открываем сом-порт, настраиваем интерфейс и скорость обмена
        public static bool Open(string device)
        {
            return transport.Open(device);
        }
        #endregion

        #region Процедура закрытия com-порта

        /// <summary>
        /// Restoring the default timeout here keeps a value set with SetReadTimeout from carrying
        /// over into the next session.
        /// </summary>
        public static void Close()
        {
            transport.Close();
            ResetReadTimeout();
        }
        #endregion

        #region чтение через порт
        public static bool ReadModbus(byte[] bytes, out int count)
        {
            return transport.ReadModbus(bytes, out count);
        }
        #endregion

        #region запись Modbus-команды в порт
        public static bool WriteModbus(byte[] bytes, int count)
        {
            return transport.WriteModbus(bytes, count);
        }
        #endregion

        #region SetReadTimeout - Установка таймаута чтения
        public static void SetReadTimeout(int ms)
        {
            transport.SetReadTimeout(ms);
        }
        #endregion

        #region ResetReadTimeout - Сброс таймаута на умолчательный
        public static void ResetReadTimeout()
        {
            transport.ResetReadTimeout();
        }
        #endregion

        #region Обновляет список доступных устройств
        /// <summary>
        /// The TCP implementation also fills the shared Paths, IDs, Infos and InfoTables arrays as
        /// a side effect.
        /// </summary>
        public static string[] UpdateDeviceList()
        {
            return transport.UpdateDeviceList();
        }
        #endregion

        #region выбор линии связи    
        /// <summary>
        /// Index-aligned with Names: Names[i] is the display name for PidList[i], so both lists
        /// must be edited together.
        /// </summary>
        public static List<PID> PidList = new List<PID>
        {
            PID.ENIP2M,
            PID.KP,
            PID.Monster,
            PID.SFP,
            PID.Panel,
        };

        public static List<string> Names = new List<string>
        {
            Locale.Brand.DeviceName2M,
            Locale.Brand.DeviceNameKP,
            Locale.Brand.DeviceName2Eth,
            Locale.Brand.DeviceNameSFP,
            Locale.Brand.DeviceNamePanel,
        };
        #endregion

        /// <summary>
        /// Enmi4_2RS, Enmi4_1RS2Eth, Enmi8, Rs2NoDI and Max are not listed and map to PID.Unknown;
        /// UpdateSingleDevice relies on this to turn a reported devType into a product id.
        /// </summary>
        public static PID GetPIDFromDevType(ENIPDevType devType)
        {
            switch (devType)
            {
                case ENIPDevType.RS1:
                case ENIPDevType.RS2:
                case ENIPDevType.Eth:
                case ENIPDevType.Micro:
                    return PID.ENIP2M;
                case ENIPDevType.Eth2:
                case ENIPDevType.Opto2:
                    return PID.Monster;
                case ENIPDevType.KPFull:
                case ENIPDevType.KPCut:
                    return PID.KP;
                case ENIPDevType.SFP:
                    return PID.SFP;
                case ENIPDevType.Panel_1RS1Eth:
                case ENIPDevType.Panel_2RS:
                    return PID.Panel;
                default:
                    return PID.Unknown;
            }
        }

        /// <summary>
        /// Follows the same grouping as GetPIDFromDevType. Eth2 and Opto2 get the 2M name with the
        /// same " 2-Eth" suffix that UDP discovery gives that product, and unlisted types give
        /// "Unknown".
        /// </summary>
        public static string GetNameFromType(ENIPDevType devType)
        {
            switch (devType)
            {
                case ENIPDevType.RS1:
                case ENIPDevType.RS2:
                case ENIPDevType.Eth:
                case ENIPDevType.Micro:
                    return Locale.Brand.DeviceName2M;
                case ENIPDevType.Eth2:
                case ENIPDevType.Opto2:
                    return Locale.Brand.DeviceName2M + " 2-Eth";
                case ENIPDevType.KPFull:
                case ENIPDevType.KPCut:
                    return Locale.Brand.DeviceNameKP;
                case ENIPDevType.SFP:
                    return Locale.Brand.DeviceNameSFP;
                case ENIPDevType.Panel_2RS:
                case ENIPDevType.Panel_1RS1Eth:
                    return Locale.Brand.DeviceNamePanel;
                default:
                    return "Unknown";
            }
        }

        public enum PID
        {
            ENIP2M = 0xE202,
            KP = 0xE203,
            Monster = 0xE2E2,
            SFP = 0xE2E1,
            Panel = 0xE204,
            Unknown = -1,
        }

        /// <summary>
        /// With Pack = 4 the numeric fields take offsets 0 to 23, which is 24 bytes. That equals
        /// the 29-byte reply minus the 3 leading bytes GetInfo skips and the 2 CRC bytes.
        /// Reordering or resizing any numeric field shifts every later offset.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
        public struct EnipInfo
        {
            public byte devType;            // ENIPDevType
            public byte support61850;       // bool
            public byte powerType;          // s_PwrInfo.cPwrType
            public byte hardware;           // HW ver x10
            public uint serial;             // s_PwrInfo.Serial
            public uint softVersion;        // s_PwrInfo.SoftVersion.Version
            /// <summary>
            /// Bit 31 is a flag shown as a trailing "+", and the low 31 bits are the revision
            /// number; 0 means no revision is shown.
            /// </summary>
            public uint revision;

            public ushort settingsLen;      // длина ModbusSetting.h
            public byte pwrPcbType;         // EPYT_DI, EPYT_DIDO, EPYT_AO

            /// <summary>
            /// Bits 0 and 1 hold the frequency, where 1 means 60 Hz and anything else 50 Hz. The
            /// bits from 2 up hold a DI rating code: 1 adds "(220)" and 2 adds "(110)" to the
            /// device code.
            /// </summary>
            public byte freq60_DiRating;
            public UInt16 UQuant;
            public UInt16 IQuant;

            public string ID;
            public string FW;
            public string HW;
        }

        /// <summary>
        /// The table is created and assigned first, so callers always get a non-null table. On
        /// failure it has a single "error" column and one row, and info stays a default struct. On
        /// success it has ten rows, with the serial number in the second row.
        /// </summary>
        public static void GetInfo(out DataTable table, out EnipInfo info)
        {
            byte[] bytes = new byte[256];
            // Only these 6 bytes are passed as the frame length. TCPTransport.WriteModbus then
            // overwrites byte 0 with its address and appends the two CRC bytes.
            byte[] enipInfoReq = { 0x01, 100, 0x00, 0x00, 0x00, 12 };
            DataTable t = new DataTable();
            table = t;

            t.Columns.Clear();
            info = new EnipInfo();

            enipInfoReq.CopyTo(bytes, 0);
            transport.WriteModbus(bytes, 6);

            int count;
            transport.ReadModbus(bytes, out count);
            // A good reply is exactly 29 bytes, and running the Modbus CRC over a frame that
            // already ends in its own CRC gives 0. One retry is made before giving up.
            if (count != 29 || Modbus.CRC(bytes, count) != 0)
            {
                enipInfoReq.CopyTo(bytes, 0);
                transport.WriteModbus(bytes, 6);
                transport.ReadModbus(bytes, out count);
                if (count != 29 || Modbus.CRC(bytes, count) != 0)
                {
                    t.Columns.Add("error");
                    t.Rows.Add(Locale.Errors.NoInfo);
                    return;
                }
            }
            // Clears the two CRC bytes and everything after them, so the CRC is not read as struct
            // data.
            for (var i= count - 2; i < bytes.Length; i++)
            {
                bytes[i] = 0;               
            }
            // Offset 3 skips the first three reply bytes and starts at the 24-byte payload.
            Modbus.CreateStruct(bytes, 3, ref info);

            string deviceSupport = (info.support61850 == 0) ? Locale.Device.No : Locale.Device.Yes;
            string powerVoltage;
            switch (info.powerType)
            {
                case 1:
                    powerVoltage = "~/= 110 - 220 " + Locale.Units.V;
                    break;
                case 2:
                    powerVoltage = "=110" + Locale.Units.V;
                    break;
                case 3:
                    powerVoltage = "=24 " + Locale.Units.V;
                    break;
                case 4:
                    powerVoltage = "=12 " + Locale.Units.V;
                    break;
                case 5:
                    powerVoltage = Locale.Device.PowerFromCircuit;
                    break;
                default:
                    powerVoltage = "~/= 110 - 220 " + Locale.Units.V;
                    break;
            }
            string strHardwareVer, strSerial;
            
            // The device reports the hardware version times ten; for example 23 is shown as "2.3".
            strHardwareVer = string.Format("{0}.{1}", info.hardware / 10, info.hardware % 10);
            // UInt32.MaxValue marks a serial that has not been set; ProcessRecord applies the same
            // rule to discovery replies.
            strSerial = info.serial == UInt32.MaxValue ? Locale.Device.SerialNotSet : info.serial.ToString();

            info.FW = string.Join(
                ".",
                BitConverter
                    .GetBytes(info.softVersion)
                    .Select(x => x.ToString())
                    .ToArray());

            if (info.revision != 0)
            {
                string rev;
                // For example revision 0x80000005 gives "5+" and revision 5 gives "5", which
                // appends " rev. 5+" or " rev. 5".
                rev = string.Format("{0}{1}", info.revision &0x7fffffff, (info.revision & 0x80000000) ==0? "": "+");
                info.FW += " rev. " + rev;
            }
            
            string devIOCount;
            if (info.devType == (byte)ENIPDevType.RS1
                || info.devType == (byte)ENIPDevType.Rs2NoDI)
            {
                devIOCount = "-";
            }
            else if (info.devType == (byte)ENIPDevType.Micro)
            {
                devIOCount = "4 " + Locale.MainForm.DI
                    + " / 2 " + Locale.MainForm.DO;
            }
            else if (info.devType == (byte)ENIPDevType.KPFull
                || info.devType == (byte)ENIPDevType.KPCut)
            {
                devIOCount = "12 " + Locale.MainForm.DI
                    + " / 3 " + Locale.MainForm.DO;
            }
            else
            {
                // Device types not handled above take the I/O count from the power board type in
                // pwrPcbType; unknown board values give "?".
                if (info.pwrPcbType == 0)
                {
                    devIOCount = "8 " + Locale.MainForm.DI;
                }
                else if (info.pwrPcbType == 1)
                {
                    devIOCount = "4 " + Locale.MainForm.DI
                        + " / 3 " + Locale.MainForm.DO + " ";
                }
                else if (info.pwrPcbType == 2)
                {
                    devIOCount = "4 " + Locale.MainForm.AO;
                }
                else
                {
                    devIOCount = "?";
                }
            }

            string nomU;
            // Codes not listed give "?". The same UQuant codes choose the voltage part of the
            // device code further down.
            switch (info.UQuant)
            {
                case 10:
                    nomU = "57,7/100 " + Locale.Units.V;
                    break;
                case 20:
                    nomU = "127/220 " + Locale.Units.V;
                    break;
                case 40:
                    nomU = "220/380 " + Locale.Units.V;
                    break;
                case 168:
                    nomU = "230/400 " + Locale.Units.V;
                    break;
                case 80:
                    nomU = "400/690 " + Locale.Units.V;
                    break;
                default:
                    nomU = "?";
                    break;
            }

            string nomI;
            switch (info.IQuant)
            {
                case 200:
                    nomI = "1 A";
                    break;
                case 1000:
                    nomI = "5 A";
                    break;
                default:
                    nomI = "?";
                    break;
            }

			#region Формирование артикула по свойствам устройства
			//Формирование артикула по свойствам устройства
			string devID = Locale.Brand.DeviceShortName;
			// Built left to right from the decoded fields. For example a non-KP, non-Micro device
			// with IQuant 1000, UQuant 40, powerType 1, devType Eth, pwrPcbType 1 and
			// freq60_DiRating 0x04 gives DeviceShortName + "-45/380-220-A3E4-11(220)".
			if (info.devType == (byte)ENIPDevType.KPCut || info.devType == (byte)ENIPDevType.Micro)
				devID += "-1";
			else
				devID += "-4";

			switch (info.IQuant)
			{
				case 200:
					devID += "1/";
					break;
				case 1000:
					devID += "5/";
					break;
				default:
					devID += "?/";
					break;
			}

			// KPCut and Micro always get "0-" in the voltage position instead of a code taken from
			// UQuant.
			if (info.devType == (byte)ENIPDevType.KPCut || info.devType == (byte)ENIPDevType.Micro)
				devID += "0-";
			else
			{
				switch (info.UQuant)
				{
					case 10:
						devID += "100-";
						break;
					case 20:
						devID += "220-";
						break;
					case 40:
						devID += "380-";
						break;
					case 168:
						devID += "400-";
						break;
					case 80:
						devID += "690-";
						break;
					default:
						devID += "???-";
						break;
				}
			}

			// Only powerType 1 to 3 have a code here; 4, 5 and unknown values all give "?-", even
			// though the supply voltage text above names 4 and 5.
			switch (info.powerType)
			{
				case 1:
					devID += "220-";
					break;
				case 2:
					devID += "110-";
					break;
				case 3:
					devID += "24-";
					break;
				default:
					devID += "?-";
					break;
			}
			// RS1 and Rs2NoDI end with a fixed suffix and skip the board and rating parts below.
			if (info.devType == (byte)ENIPDevType.RS1)
				devID += "A1E0-01";
			else if (info.devType == (byte)ENIPDevType.Rs2NoDI)
				devID += "A2E0-01";
			else
			{
				switch ((ENIPDevType)info.devType)
				{
					case ENIPDevType.RS2:
						devID += "A2E0-";
						break;

					case ENIPDevType.Eth:
						devID += "A3E4-";
						break;

					case ENIPDevType.Eth2:
						devID += "A2E4x2-";
						break;
					case ENIPDevType.Opto2:
						devID += "A2E4x2FX-";
						break;

					case ENIPDevType.KPCut:
						devID += "A2E0-";
						break;
					case ENIPDevType.KPFull:
						devID += "A2E0-";
						break;

					case ENIPDevType.SFP:
						devID += "A2SFP-";
						break;

					case ENIPDevType.Micro:
						devID += "A1E0-";
						break;

					default:
						devID += "UNKNOWN-";
						break;
				}
				// KP types get "32" before the board code; for example KPFull with pwrPcbType 0
				// ends in "A2E0-3221".
				if (info.devType == (byte)ENIPDevType.KPFull ||
					info.devType == (byte)ENIPDevType.KPCut)
					devID += "32";

				if (info.devType == (byte)ENIPDevType.Micro)
					devID += "51";
				else
				{
					switch (info.pwrPcbType)
					{
						case 0x00:
							devID += "21";
							break;
						case 0x01:
							devID += "11";
							break;
						case 0x02:
							devID += "41";
							break;
						default:
							devID += "?1";
							break;
					}
				}

				// Board type 2 gets no rating part. For other boards, rating codes other than 1
				// and 2 also add nothing.
				if (info.pwrPcbType != 2)
				{
					switch (info.freq60_DiRating >> 2)
					{
						case 0x01:
							devID += "(220)";
							break;
						case 0x02:
							devID += "(110)";
							break;
					}
				}
			}
			#endregion


			// Only the low two bits decide the frequency. A value of 1 also adds "-60HZ" to the
			// device code, and every other value shows 50 Hz.
			string nomF = (((info.freq60_DiRating & 0x03) == 0x01) ? "60" : "50") + Locale.Units.Hz;
			if ((info.freq60_DiRating & 0x03) == 0x01)
				devID += "-60HZ";
			info.ID = devID;

            // Row order matters: UpdateDeviceList and UpdateSingleDevice read the serial from
            // Rows[1][1], so the serial must stay the second row.
            t.Columns.Add("name");
            t.Columns.Add("value");
            t.Rows.Add(Locale.Device.DeviceCode, devID);
            t.Rows.Add(Locale.Device.SerialNumber, strSerial);
            t.Rows.Add(Locale.Device.FirmwareVersion, info.FW);
            t.Rows.Add(Locale.Device.HardwareVersion, strHardwareVer);
            t.Rows.Add(Locale.Device.IOCount, devIOCount);
            t.Rows.Add(Locale.Device.Support61850, deviceSupport);
            t.Rows.Add(Locale.Device.NominalI, nomI);
            t.Rows.Add(Locale.Device.NominalU, nomU);            
            t.Rows.Add(Locale.Device.NominalF, nomF);
            t.Rows.Add(Locale.Device.SupplyVoltage, powerVoltage);
        }
    }
}
