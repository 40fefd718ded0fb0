/*
 * A Windows Forms test console that talks to a metering device through the Device transport (USB,
 * COM or TCP) using Modbus-style frames. It shows live measurements, discrete I/O, graphs, energy
 * and diagnostics, and runs one-shot commands and journal reads. BtnStartTest_Click opens the
 * device and reads coefficients, DIO configuration and angle type on the UI thread, then starts
 * RunTest on a worker thread. RunTest loops over ReadMeters or ReadMetersPanel plus the reads for
 * the visible tab, filling modbusData, diagnostic, the DIO state arrays and graphTab1. A 10 ms
 * timer on the UI thread renders that shared state through PrintData, PrintDIO and
 * PrintDiagnostic, and re-enables the controls once the started flag drops. Failed reads go
 * through OnFailure, which reconnects and stops polling after three in a row; command buttons each
 * open the device, several log in through Authorize, send one request and close the device again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using DIO;
using Es.Common;
using EnipTest.Controls;
using EnipTest.Properties;
using ESMTest;

namespace EnipTest
{
	/// <summary>
	/// Its fields are the state shared between the UI thread and the RunTest worker thread. The
	/// worker writes readings into modbusData, diagnostic, newACTS, newDIOState and graphTab1, and
	/// TimerTick on the UI thread reads them for display.
	/// </summary>
	public class MainForm : Form
	{
		public struct Tconst_device
		{
			public ushort U_quant;
			public ushort I_quant;
			public ushort PowerType;
			public ushort DevType;
			public ushort DiRating;
		}

		/// <summary>
		/// Device counters and timings filled by ReadStatistic from one register block, read in the
		/// same order as the fields appear here. PrintDiagnostic formats them, and ReadStatistic
		/// passes the object to graphTab1.UpdateNetData for the network-usage graph.
		/// </summary>
		public class Diag
		{
			public ulong EthRx;

			public ulong EthTx;

			public uint Uptime;

			public uint LastError;

			public uint DiCount;

			public uint DoCount;

			public ushort ConvTimeAv;

			public ushort ConvTimeMax;

			public ushort MainCycleTimeAv;

			public ushort MainCycleTimeMax;

			public uint AdcErrorCnt;

			public ushort AuthBlockTime;

			public ushort ExtDevCount;

			/// <summary>
			/// Byte counters for four ports; PrintDiagnostic shows indexes 0 to 2 as RS-485 1 to 3
			/// and index 3 as USB.
			/// </summary>
			public ulong[] RsRx = new ulong[4];

			public ulong[] RsTx = new ulong[4];

			/// <summary>
			/// Ten slots for external device type codes, with their status codes in ExtDevStatus
			/// below. ReadStatistic fills all ten; PrintDiagnostic lists only the first ExtDevCount
			/// and prints "?" for a code outside its name table.
			/// </summary>
			public byte[] ExtDevType = new byte[10];

			public byte[] ExtDevStatus = new byte[10];

			public uint ExtPollCycleTime;
		}

		/// <summary>
		/// Static handle to the form, set by the constructor so other code can reach it; a second
		/// construction would overwrite it.
		/// </summary>
		public static MainForm mainFormRef;

		/// <summary>
		/// Message id registered by name, so every process that registers the same string gets the
		/// same id. OpenDevice broadcasts it and WndProc reacts to it.
		/// </summary>
		private static readonly int WM_ES_FREE_CONNECTION = RegisterWindowMessage("WM_ES_FREE_CONNECTION");

		/// <summary>
		/// Sent as WParam of the broadcast so that WndProc ignores the message this process posted
		/// itself.
		/// </summary>
		private static readonly int PROCESS_ID = Process.GetCurrentProcess().Id;

		/// <summary>
		/// Command buttons switched on and off as one group. They are disabled while polling runs
		/// or when no device is found, and re-enabled by ScanDevices and TimerTick.
		/// </summary>
		private readonly List<Button> buttons = new List<Button>();

		/// <summary>
		/// Standard Windows message 0x0219, sent when devices are attached or removed.
		/// </summary>
		private const int WM_DEVICECHANGE = 537;

		/// <summary>
		/// True whenever no RunTest loop is active. It is volatile because the UI thread spins on
		/// it in the stop branch of BtnStartTest_Click while the worker thread sets it.
		/// </summary>
		private volatile bool testEnd = true;

		/// <summary>
		/// Index into Device.Paths, Device.InfoTables, Device.Infos and Device.IDs; held at 0 for a
		/// manually entered TCP address.
		/// </summary>
		private int selectedDevice;

		/// <summary>
		/// 32-bit hash of the lower-cased path of the open device; WndProc compares it with the
		/// LParam of a free-connection broadcast.
		/// </summary>
		private int deviceHash;

		/// <summary>
		/// Count of consecutive failed exchanges. OnFailure increments it and stops polling when it
		/// reaches 3, a successful meter read resets it to 0, and OpenDevice broadcasts only while
		/// it is 0.
		/// </summary>
		public int errorCount;

		/// <summary>
		/// Failures since the last start. A good read does not reset it; PrintData shows it.
		/// </summary>
		public int sumErrorCount;

		/// <summary>
		/// Traffic counters for the speed line in PrintData. Requests are counted at two bytes more
		/// than the length passed to WriteModbus, so a 6-byte request counts as 8.
		/// </summary>
		private long bytesSent;

		private long bytesRead;

		/// <summary>
		/// Polling flag; RunTest loops while it is true. It is cleared by the stop button, by
		/// OnFailure after three failures, by a matching broadcast in WndProc and when the form
		/// closes.
		/// </summary>
		private bool started;

		/// <summary>
		/// The show_ flags mirror the selected tab. RunTest does the extra reads, and PrintData the
		/// extra rendering, only for the visible tab.
		/// </summary>
		private bool show_graph;

		private bool show_statistic;

		private bool show_dio;

		private bool show_energy;

		private bool show_service;

		/// <summary>
		/// Time of the last PrintData render, used to limit rendering to one pass per 100 ms.
		/// </summary>
		private DateTime text_update = DateTime.Now;

		/// <summary>
		/// Time of the last network-graph update in ReadStatistic, limiting those updates to one
		/// per second.
		/// </summary>
		private DateTime stat_update = DateTime.Now;

		/// <summary>
		/// Set when polling starts; PrintData divides the byte counters by the time elapsed since
		/// then.
		/// </summary>
		private DateTime startTime;

		/// <summary>
		/// Device timestamp of the last reading. delta_ms below is this time minus the PC's UTC
		/// clock in milliseconds, positive when the device is ahead.
		/// </summary>
		private DateTime stamp;

		private int delta_ms;

		/// <summary>
		/// Unix epoch. Device seconds fields are added to it in RunTest, in the journal readers and
		/// when syncing time.
		/// </summary>
		private readonly DateTime UtcStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		private Modbus.TransformCoeffs coeffs;

		public Modbus.Data modbusData = new Modbus.Data();

		public Diag diagnostic = new Diag();

		private readonly log app_log = new log();

		/// <summary>
		/// AC voltages of the eight hardware discrete inputs: newACTS holds the latest values from
		/// ReadAcTs, lastACTS the values PrintDIO has shown. ReadDioConfig sets lastACTS to -1 so
		/// that the next PrintDIO rewrites each voltage.
		/// </summary>
		public int[] lastACTS = new int[8];

		public int[] newACTS = new int[8];

		/// <summary>
		/// Per-DIO display cache. lastDIOState is what the dgDIO grid shows; newDIOState holds the
		/// latest quality read by ReadDioData or ReadMetersPanel. PrintDIO repaints a cell only
		/// when the two differ.
		/// </summary>
		public TDIOState[] lastDIOState = new TDIOState[32];

		public TDIOState[] newDIOState = new TDIOState[32];

		/// <summary>
		/// Configuration of the 32 DIO channels, filled by ReadDioConfig. It drives the channel
		/// names, the voltage display and the double-point colouring.
		/// </summary>
		public TDIOConfig[] diocfg = new TDIOConfig[32];

		/// <summary>
		/// HWND_BROADCAST (0xFFFF); a message posted to it reaches every top-level window.
		/// </summary>
		private readonly IntPtr HWND_BROADCAST = new IntPtr(65535);

		private System.ComponentModel.IContainer components;

		private StatusStrip statusStrip1;

		private Button btnStartTest;

		private System.Windows.Forms.Timer timer;

		private Panel panel1;

		private TabControl tabControl1;

		private TabPage tabPageMeasurments;

		private RichTextBox tbStatus;

		private TabPage tabPageCmd;

		private Button btTU;

		private TextBox tbTULog;

		private SplitContainer scCommand;

		private TabPage tabPageLogs;

		private Button btReadTSLog;

		private Button btClearTSLog;

		private Panel panel4;

		private DataGridView dgLog;

		private TabPage tabPageGraph;

		private Button btLogExport;

		private TabPage tabPageStat;

		private Button btSync;

		private Button btUSBCOM;

		private Button btRstEnergy;

		private Button btLog;

		private ComboBox cbDevice;

		private Button btUpdate;

		private Panel panel5;

		private Button btDevReset;

		private Label lbTimeTU;

		private NumericUpDown udTimeTU;

		private RadioButton rbResetTU;

		private RadioButton rbSetTU;

		private TabPage tabPageInfo;

		private DataGridView dgInfo;

		private Button btCfg;

		private TabPage tabPageDIO;

		private DataGridView dgDIO;

		private Button btAbout;

		private TabPage tabPageEnergy;

		private EnergyTab energyTab1;

		private DiagnosticTab diagnosticTab1;

		private NumericUpDown udTUDIOIndex;

		private Label lbDIONr;

		private GraphTab graphTab1;

		private BindingSource LocaleBindingSource;

		private ToolStripStatusLabel lStatus;

		private Button btReadEventLog;

		private DataGridViewTextBoxColumn clIndex;

		private DataGridViewTextBoxColumn clType;

		private DataGridViewTextBoxColumn clState;

		private DataGridViewTextBoxColumn clQuality;

		private DataGridViewTextBoxColumn clDescription;

		private TabPage tabPageService;

		private ServiceTab serviceTab;

		private PictureBox imageServiceTab;

		/// <summary>
		/// user32 call that maps a message name to a system-wide id; the same name yields the same
		/// id in every process.
		/// </summary>
		[DllImport("user32", EntryPoint = "RegisterWindowMessage")]
		private static extern int RegisterWindowMessage(string message);

		/// <summary>
		/// Posts without waiting for the receivers, so OpenDevice continues right after the
		/// broadcast.
		/// </summary>
		[DllImport("user32", EntryPoint = "PostMessage")]
		private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		/// <summary>
		/// winmm request for timer resolution in milliseconds. RunTest brackets its loop with a 1
		/// ms request and the matching TimeEndPeriod.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
		public static extern int TimeBeginPeriod(int uPeriod);

		[DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
		public static extern int TimeEndPeriod(int uPeriod);

		/// <summary>
		/// Maps bytes at index onto T using T's marshalled layout with no byte swapping. index +
		/// Marshal.SizeOf(T) must stay within the array, which is pinned during the copy.
		/// </summary>
		public static T CreateStruct<T>(byte[] bytes, int index) where T : struct
		{
			GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				return (T)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(bytes, index), typeof(T));
			}
			finally
			{
				handle.Free();
			}
		}

		/// <summary>
		/// Reads the four energy records for the energy tab into energyTab1.energy; RunTest calls
		/// it only while that tab is shown. A send or read failure goes to OnFailure, and a reply
		/// of any other length keeps the previous records.
		/// </summary>
		public void ReadEnergy()
		{
			byte[] frame = new byte[256];
			// Firmware below this version has no energy block, so nothing is requested and the
			// table keeps its contents.
			if (Device.softVer < 33816583u)
			{
				return;
			}
			// The request is slave address 1, function 102 and two more bytes, four bytes in all.
			frame[0] = 1;
			frame[1] = 102;
			frame[2] = 0;
			frame[3] = 4;
			if (!WriteModbus(frame, 4))
			{
				OnFailure();
				return;
			}
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return;
			}
			bytesRead += count;
			// Only an 84-byte reply is parsed: four 20-byte records starting at offset 2 end at
			// byte 81.
			if (count != 84)
			{
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				// Record i starts at 2 + 20*i, that is at 2, 22, 42 and 62.
				energyTab1.energy[i] = CreateStruct<EnergyTab.TEnergy>(frame, 2 + i * 5 * 4);
			}
		}

		/// <summary>
		/// Reads the statistics block with function 100 (start bytes 160, 40) and unpacks it into
		/// diagnostic. Device type and firmware decide which optional parts are requested, and the
		/// same flags decide which parts are parsed, so the request length and the parse order stay
		/// in step. RunTest calls it on every pass, whatever tab is shown.
		/// </summary>
		private void ReadStatistic()
		{
			bool hasAdcErrorCount = false;
			bool hasAuthBlockTime = false;
			bool hasExtDevices = false;
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 160;
			frame[3] = 40;
			frame[4] = 0;
			frame[5] = 52;
			// ADC error counter, two more registers. It is requested on KP firmware from one
			// version, on any device from a later version, and on Panels.
			if ((Device.id == Device.PID.KP && Device.softVer >= 16844034) || Device.softVer >= 16908293 || Device.id == Device.PID.Panel)
			{
				hasAdcErrorCount = true;
				frame[5] += 2;
			}
			if (Device.softVer >= 33816583 || Device.id == Device.PID.Panel)
			{
				hasAuthBlockTime = true;
				frame[5]++;
			}
			// External-device block of 13 registers: a 2-byte count, 10 type bytes, 10 status
			// bytes and a 4-byte poll time, 26 bytes in all. With all three options the request
			// asks for 52 + 2 + 1 + 13 = 68 registers, or 136 bytes.
			if (Device.softVer >= 50331658 || Device.id == Device.PID.Panel)
			{
				hasExtDevices = true;
				frame[5] += 13;
			}
			// registers is sized from the final register count, so every field parsed below must fit
			// in frame[5] * 2 bytes.
			byte[] registers = new byte[frame[5] * 2];
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return;
			}
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return;
			}
			bytesRead += count;
			// Each register arrives high byte first, starting at offset 3. Swapping the two bytes
			// of every register lets BitConverter on a little-endian host read multi-register
			// values with the first register as the low word, so registers 0x0001, 0x0002 read as
			// the uint 0x00020001.
			for (int i = 0; i < registers.Length / 2; i++)
			{
				registers[i * 2] = frame[3 + i * 2 + 1];
				registers[i * 2 + 1] = frame[3 + i * 2];
			}
			// The fixed part is eight ulong, four uint and four ushort values: 64 + 16 + 8 = 104
			// bytes, the 52 base registers.
			int offset = 0;
			for (int j = 0; j < 4; j++)
			{
				diagnostic.RsRx[j] = BitConverter.ToUInt64(registers, offset);
				offset += 8;
			}
			for (int k = 0; k < 4; k++)
			{
				diagnostic.RsTx[k] = BitConverter.ToUInt64(registers, offset);
				offset += 8;
			}
			diagnostic.EthRx = BitConverter.ToUInt64(registers, offset);
			offset += 8;
			diagnostic.EthTx = BitConverter.ToUInt64(registers, offset);
			offset += 8;
			diagnostic.Uptime = BitConverter.ToUInt32(registers, offset);
			offset += 4;
			diagnostic.LastError = BitConverter.ToUInt32(registers, offset);
			offset += 4;
			diagnostic.DiCount = BitConverter.ToUInt32(registers, offset);
			offset += 4;
			diagnostic.DoCount = BitConverter.ToUInt32(registers, offset);
			offset += 4;
			diagnostic.ConvTimeAv = BitConverter.ToUInt16(registers, offset);
			offset += 2;
			diagnostic.ConvTimeMax = BitConverter.ToUInt16(registers, offset);
			offset += 2;
			diagnostic.MainCycleTimeAv = BitConverter.ToUInt16(registers, offset);
			offset += 2;
			diagnostic.MainCycleTimeMax = BitConverter.ToUInt16(registers, offset);
			offset += 2;
			// Each optional field is read only when its registers were requested, so offset stays
			// in step with the registers that arrived.
			if (hasAdcErrorCount)
			{
				diagnostic.AdcErrorCnt = BitConverter.ToUInt32(registers, offset);
				offset += 4;
			}
			if (hasAuthBlockTime)
			{
				diagnostic.AuthBlockTime = BitConverter.ToUInt16(registers, offset);
				offset += 2;
			}
			if (hasExtDevices)
			{
				diagnostic.ExtDevCount = BitConverter.ToUInt16(registers, offset);
				offset += 2;
				for (int l = 0; l < 10; l++)
				{
					diagnostic.ExtDevType[l] = registers[offset++];
				}
				for (int m = 0; m < 10; m++)
				{
					diagnostic.ExtDevStatus[m] = registers[offset++];
				}
				diagnostic.ExtPollCycleTime = BitConverter.ToUInt32(registers, offset);
				offset += 4;
			}
			else
			{
				// Zero makes PrintDiagnostic skip the external-device list.
				diagnostic.ExtDevCount = 0;
			}
			// The network graph is fed only in NetUsage mode, and at most once per second as
			// measured from stat_update.
			if (graphTab1.GraphMode.type == GraphTab.GraphModeType.NetUsage && !(DateTime.Now.Subtract(stat_update).TotalMilliseconds < 1000.0))
			{
				stat_update = DateTime.Now;
				graphTab1.UpdateNetData(diagnostic);
			}
		}

		/// <summary>
		/// Builds the text of the diagnostic tab from diagnostic and the error bit mask
		/// modbusData.diagnostic; it only formats and sends nothing. PrintData calls it while that
		/// tab is shown, and the constructor calls it once.
		/// </summary>
		private void PrintDiagnostic()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Index j names bit j of modbusData.diagnostic; bits 13 and above are never printed.
			string[] errorNames = new string[13]
			{
				Locale.Diag.ErrADC,
				Locale.Diag.ErrEth,
				Locale.Diag.ErrRTC,
				Locale.Diag.ErrBat,
				Locale.Diag.ErrPass,
				Locale.Diag.Err2Eth,
				Locale.Diag.ErrSync,
				Locale.Diag.ErrExtDev,
				Locale.Diag.ErrExtTU,
				Locale.Diag.ErrLink1,
				Locale.Diag.ErrLink2,
				Locale.Diag.ErrKSZ,
				Locale.Diag.ErrMAX
			};
			// Indexed by external device type code; codes 12 and above print as "?".
			string[] extDevTypeNames = new string[12]
			{
				Locale.Brand.DeviceNameEnmv + "1-0-3",
				Locale.Brand.DeviceNameEnmv + "1-4-3",
				Locale.Brand.DeviceNameEnmv + "2",
				Locale.Brand.DeviceNameEnmv + "1-16-3",
				Locale.Brand.DeviceNameEnmv + "1-16-6",
				Locale.Brand.DeviceNameEnmv + "1-24-0",
				Locale.Brand.DeviceNameEnmv + "1-0-22",
				Locale.Brand.DeviceNameEnmv + "1-6-3",
				Locale.Brand.DeviceNameEnmv + "1-8x8",
				Locale.Brand.DeviceNameEnmv + "1-8P-2T",
				"ITS",
				"ZNOI"
			};
			// Indexed by external device status code; 0 prints as OK, and codes 5 and above print
			// as "?".
			string[] extDevStatusNames = new string[5]
			{
				"OK",
				Locale.Diag.ExtNoAnswer,
				Locale.Diag.ExtErrCRC,
				Locale.Diag.ExtWrongAnswer,
				Locale.Diag.ExtErrIdMismatch
			};
			stringBuilder.AppendLine();
			// Uptime is in seconds, and multiplying by 10^7 gives ticks. For example, 90061 s
			// prints as 1 day 01 h 01 min 01 s.
			TimeSpan timeSpan = new TimeSpan(diagnostic.Uptime * 10000000L);
			stringBuilder.Append("UpTime:\t");
			stringBuilder.Append(string.Format("{0}{1} ", timeSpan.Days, Locale.Units.Day));
			stringBuilder.Append(string.Format("{0:00}{1} ", timeSpan.Hours, Locale.Units.Hour));
			stringBuilder.Append(string.Format("{0:00}{1} ", timeSpan.Minutes, Locale.Units.Minute));
			stringBuilder.Append(string.Format("{0:00}{1}\r\n", timeSpan.Seconds, Locale.Units.Second));
			stringBuilder.AppendLine();
			// Receive and transmit columns follow; RS-485 1 to 3 are port indexes 0 to 2, and USB
			// is index 3.
			stringBuilder.Append(string.Format("{0,30}{1,30}\r\n", Locale.Diag.BytesRx, Locale.Diag.BytesTx));
			stringBuilder.Append(string.Format("RS-485 1: \t {0,25:n0} \t {1,25:n0}\r\n", diagnostic.RsRx[0], diagnostic.RsTx[0]));
			stringBuilder.Append(string.Format("RS-485 2: \t {0,25:n0} \t {1,25:n0}\r\n", diagnostic.RsRx[1], diagnostic.RsTx[1]));
			stringBuilder.Append(string.Format("RS-485 3: \t {0,25:n0} \t {1,25:n0}\r\n", diagnostic.RsRx[2], diagnostic.RsTx[2]));
			stringBuilder.Append(string.Format("Ethernet: \t {0,25:n0} \t {1,25:n0}\r\n", diagnostic.EthRx, diagnostic.EthTx));
			stringBuilder.Append(string.Format("USB:      \t {0,25:n0} \t {1,25:n0}\r\n", diagnostic.RsRx[3], diagnostic.RsTx[3]));
			stringBuilder.AppendLine();
			stringBuilder.AppendFormat(string.Format("{0}:\t{1}\r\n", Locale.Diag.TSCount, diagnostic.DiCount));
			stringBuilder.AppendFormat(string.Format("{0}:\t{1}\r\n", Locale.Diag.TUCount, diagnostic.DoCount));
			stringBuilder.AppendLine();
			// Conversion times are kept in tenths of the shown unit, so 125 prints as 12.5.
			// Main-cycle times are multiplied by 5, so 40 prints as 200.
			stringBuilder.AppendFormat(string.Format("{0,-40}\t{1,-8:0.0}{2}\r\n", Locale.Diag.TimeConvAv + ":", diagnostic.ConvTimeAv / 10.0, Locale.Units.Microsecond));
			stringBuilder.AppendFormat(string.Format("{0,-40}\t{1,-8:0.0}{2}\r\n", Locale.Diag.TimeConvMax + ":", diagnostic.ConvTimeMax / 10.0, Locale.Units.Microsecond));
			stringBuilder.AppendFormat(string.Format("{0,-40}\t{1,-8}{2}\r\n", Locale.Diag.TimeMainAv + ":", diagnostic.MainCycleTimeAv * 5, Locale.Units.Microsecond));
			stringBuilder.AppendFormat(string.Format("{0,-40}\t{1,-8}{2}\r\n", Locale.Diag.TimeMainMax + ":", diagnostic.MainCycleTimeMax * 5, Locale.Units.Microsecond));
			stringBuilder.AppendLine();
			// Same condition as hasAdcErrorCount in ReadStatistic, so this line appears only when
			// the counter was read.
			if ((Device.id == Device.PID.KP && Device.softVer >= 16844034L) || Device.softVer >= 16908293L || Device.id == Device.PID.Panel)
			{
				stringBuilder.Append(string.Format("{0}:\t{1}\r\n", Locale.Diag.ADCErrCnt, diagnostic.AdcErrorCnt));
				stringBuilder.AppendLine();
			}
			if (diagnostic.ExtDevCount != 0)
			{
				stringBuilder.AppendLine("Внешние устройства");
				stringBuilder.AppendLine($"\t #{"Тип",20}{"Состояние",20}");
				for (int i = 0; i < diagnostic.ExtDevCount; i++)
				{
					string typeName = ((diagnostic.ExtDevType[i] < extDevTypeNames.Length) ? extDevTypeNames[diagnostic.ExtDevType[i]] : "?");
					string statusName = ((diagnostic.ExtDevStatus[i] < extDevStatusNames.Length) ? extDevStatusNames[diagnostic.ExtDevStatus[i]] : "?");
					stringBuilder.AppendLine($"\t{i + 1,2}{typeName,20}{statusName,20}");
				}
				// Poll cycle is the raw value divided by 200 with integer division: 10000 prints
				// as 50 ms, and 199 prints as 0.
				stringBuilder.AppendLine($"\tЦикл опроса: {diagnostic.ExtPollCycleTime / 200} ms");
				stringBuilder.AppendLine();
			}
			stringBuilder.AppendLine(Locale.Diag.Diagnostic + ":");
			// Prints one line per set bit. Bit 4 with a nonzero AuthBlockTime also shows the block
			// time as AuthBlockTime*262/1000 seconds with integer division, so 115 gives 30.
			for (int j = 0; j < errorNames.Length; j++)
			{
				if ((modbusData.diagnostic & (1 << j)) == 0)
				{
					continue;
				}
				if (j == 4 && diagnostic.AuthBlockTime != 0)
				{
					stringBuilder.Append(string.Format("\t{0}. {1} {2}{3}\r\n", new object[4]
					{
						errorNames[j],
						Locale.Diag.AuthTimeout,
						diagnostic.AuthBlockTime * 262 / 1000,
						Locale.Units.Second
					}));
				}
				else
				{
					stringBuilder.Append("\t" + errorNames[j] + "\r\n");
				}
			}
			// When no bits are set, a single "none" line is printed.
			if (modbusData.diagnostic == 0)
			{
				stringBuilder.AppendLine("\t" + Locale.Diag.ErrNone);
			}
			diagnosticTab1.tbStat.Text = stringBuilder.ToString();
		}

		/// <summary>
		/// Reads ENIPTestConfig.source on each access, so after BtCfg_Click replaces the source
		/// every later use sees the new settings.
		/// </summary>
		private ENIPTestConfig Config => ENIPTestConfig.source;

		public object PID { get; private set; }

		/// <summary>
		/// Builds the controls, localizes them, fills the fixed 32-row DIO grid and registers the
		/// command buttons; no device is opened here. It ends with a first render under default
		/// device values.
		/// </summary>
		public MainForm()
		{
			mainFormRef = this;
			InitializeComponent();
			LocaleBindingSource.DataSource = Locale.MainForm;
			base.Icon = Resources.icon24;
			graphTab1.modbusData = modbusData;
			// Window title with the revision; "+" is appended when Revision.revmod is nonzero.
			Text = $"{Locale.Brand.ProgrammName} Rev.{Revision.revision}{((Revision.revmod == 0) ? "" : "+")}";
			// The service tab's write buttons are hidden, but they still join the buttons list
			// below and are enabled and disabled with it.
			serviceTab.btWriteCoeff.Visible = false;
			serviceTab.btWriteConst.Visible = false;
			serviceTab.btWriteMAC.Visible = false;
			serviceTab.btWriteSerial.Visible = false;
			serviceTab.btWriteLoop.Visible = false;
			DoubleBuffered = true;
			buttons.Add(btTU);
			buttons.Add(btReadTSLog);
			buttons.Add(btClearTSLog);
			buttons.Add(btReadEventLog);
			buttons.Add(btSync);
			buttons.Add(btUSBCOM);
			buttons.Add(serviceTab.btWriteConst);
			buttons.Add(serviceTab.btReadConst);
			buttons.Add(btRstEnergy);
			buttons.Add(btDevReset);
			buttons.Add(serviceTab.btReadCoeff);
			buttons.Add(serviceTab.btWriteCoeff);
			buttons.Add(serviceTab.btWriteLoop);
			buttons.Add(serviceTab.btLReadLoop);
			buttons.Add(serviceTab.btReadMAC);
			buttons.Add(serviceTab.btWriteMAC);
			buttons.Add(serviceTab.btReadSerial);
			buttons.Add(serviceTab.btWriteSerial);
			buttons.Add(serviceTab.btLoopManualSet);
			buttons.Add(serviceTab.btLoopManualReset);
			// Columns 1 to 4 get localized headers; column 0 keeps its designer text.
			dgDIO.Columns[1].HeaderText = Locale.DIOTable.HeadType;
			dgDIO.Columns[2].HeaderText = Locale.DIOTable.HeadState;
			dgDIO.Columns[3].HeaderText = Locale.DIOTable.HeadQuality;
			dgDIO.Columns[4].HeaderText = Locale.DIOTable.HeadDescription;
			// The DIO grid always has 32 rows, one per channel, numbered from 1 with alternating
			// colours. ReadDioConfig later rewrites their contents and colours.
			for (int i = 0; i < 32; i++)
			{
				dgDIO.Rows.Add();
				dgDIO.Rows[i].Cells[0].Value = (i + 1).ToString();
				foreach (DataGridViewCell cell in dgDIO.Rows[i].Cells)
				{
					cell.Style.BackColor = (((i & 1) == 0) ? Color.FromArgb(220, 240, 255) : Color.FromArgb(255, 255, 255));
				}
			}
			// DoubleBuffered is protected on DataGridView, so it is set through reflection on each
			// of the three grids.
			typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgDIO, new object[1] { true });
			typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgLog, new object[1] { true });
			typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgInfo, new object[1] { true });
			// Defaults used until UpdateDeviceInfo reads a real device. This version value is high
			// enough that PrintData shows the external-device block.
			Device.id = Device.PID.ENIP2M;
			Device.softVer = 50331658u;
			PrintData();
			PrintDiagnostic();
		}

		/// <summary>
		/// Compares rows of the DIO journal grid; BtReadTSLog_Click attaches it and detaches
		/// DgEventSortCompare, and BtReadEventLog_Click does the reverse. The number column
		/// compares as integers, the event column by DIO number, the time column as date plus
		/// milliseconds, and other columns as text.
		/// </summary>
		private void DgTSSortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e.Column.Name == "clNr")
			{
				// Row numbers are compared as integers, so 10 sorts after 9 rather than after 1.
				e.SortResult = int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString());
			}
			else if (e.Column.Name == "clEvent")
			{
				string event1 = e.CellValue1.ToString();
				string event2 = e.CellValue2.ToString();
				// Event cells read "DIO<n> -> ...". The number between the 3-character prefix and
				// the first space is compared numerically, so "DIO12 -> ON" gives 12. Report-block
				// rows read "RcbEvent", with no space, and count as 0.
				event1 = (event1.IndexOf(' ') < 0) ? "0" : event1.Substring(3, event1.IndexOf(' ') - 3);
				event2 = (event2.IndexOf(' ') < 0) ? "0" : event2.Substring(3, event2.IndexOf(' ') - 3);
				int dio1 = int.Parse(event1);
				int dio2 = int.Parse(event2);
				e.SortResult = dio1 - dio2;
				// For the same DIO number, ties fall back to row numbers, compared in the opposite
				// order when the grid is sorted descending.
				if (e.SortResult == 0)
				{
					if (dgLog.SortOrder == SortOrder.Ascending)
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString());
					}
					else
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString());
					}
				}
			}
			else if (e.Column.Name == "clTime")
			{
				// Time cells hold the DateTime text, a colon and three millisecond digits. The
				// last three characters are parsed as milliseconds, and four characters are
				// stripped before DateTime.Parse, which uses the current culture just as the text
				// was written.
				string timeText1 = dgLog.Rows[e.RowIndex1].Cells["clTime"].Value.ToString();
				string timeText2 = dgLog.Rows[e.RowIndex2].Cells["clTime"].Value.ToString();
				int ms1 = int.Parse(timeText1.Substring(timeText1.Length - 3));
				int ms2 = int.Parse(timeText2.Substring(timeText2.Length - 3));
				timeText1 = timeText1.Substring(0, timeText1.Length - 4);
				timeText2 = timeText2.Substring(0, timeText2.Length - 4);
				DateTime time1 = DateTime.Parse(timeText1).AddMilliseconds(ms1);
				DateTime time2 = DateTime.Parse(timeText2).AddMilliseconds(ms2);
				e.SortResult = DateTime.Compare(time1, time2);
			}
			else
			{
				// Other columns compare as strings with the culture-sensitive string.Compare;
				// equal texts fall back to the row number in the same way.
				e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
				if (e.SortResult == 0)
				{
					if (dgLog.SortOrder == SortOrder.Ascending)
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString());
					}
					else
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString());
					}
				}
			}
			// Without Handled set, the grid ignores SortResult and uses its own comparison.
			e.Handled = true;
		}

		/// <summary>
		/// Compares rows of the event journal grid. Same rules as DgTSSortCompare, except that time
		/// cells hold only the DateTime text with no millisecond suffix.
		/// </summary>
		private void DgEventSortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e.Column.Name == "clNr")
			{
				e.SortResult = int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString());
			}
			else if (e.Column.Name == "clTime")
			{
				DateTime time1 = DateTime.Parse(dgLog.Rows[e.RowIndex1].Cells["clTime"].Value.ToString());
				DateTime time2 = DateTime.Parse(dgLog.Rows[e.RowIndex2].Cells["clTime"].Value.ToString());
				e.SortResult = DateTime.Compare(time1, time2);
			}
			else
			{
				e.SortResult = string.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
				if (e.SortResult == 0)
				{
					if (dgLog.SortOrder == SortOrder.Ascending)
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString());
					}
					else
					{
						e.SortResult = int.Parse(dgLog.Rows[e.RowIndex2].Cells[0].Value.ToString()) - int.Parse(dgLog.Rows[e.RowIndex1].Cells[0].Value.ToString());
					}
				}
			}
			e.Handled = true;
		}

		/// <summary>
		/// Shows the info table of the selected device and copies its id, firmware version and
		/// serial into the global Device state, which every version check in this form reads. It
		/// also locks the output duration controls for old firmware.
		/// </summary>
		public void UpdateDeviceInfo()
		{
			DataTable dataTable = new DataTable();
			// Without scan results the grid shows a single error cell, and the Device state is
			// left untouched.
			if (Device.Infos == null || Device.Infos.Length == 0)
			{
				dataTable.Columns.Clear();
				dataTable.Columns.Add("error");
				dataTable.Rows.Add(Locale.Errors.NoInfo);
				dgInfo.DataSource = dataTable;
				return;
			}
			if (Device.InfoTables == null || Device.InfoTables.Length == 0)
			{
				return;
			}
			dataTable = Device.InfoTables[selectedDevice];
			// A table of fewer than two rows changes nothing, including Device.id and
			// Device.softVer.
			if (dataTable.Rows.Count < 2)
			{
				return;
			}
			Device.id = Device.IDs[selectedDevice];
			dgInfo.DataSource = dataTable;
			Device.EnipInfo enipInfo = Device.Infos[selectedDevice];
			// The four bytes of softVersion are reversed before use, so 0x04030201 becomes
			// 0x01020304.
			byte[] bytes = BitConverter.GetBytes(enipInfo.softVersion);
			Array.Reverse(bytes);
			uint softVersion = BitConverter.ToUInt32(bytes, 0);
			// For ENIP2M and Monster below this version, BtTU_Click sends a coil command that
			// carries no direction or duration. Here the controls are locked to close and 2 for
			// any non-Panel device below it.
			if (softVersion < 16777219u && Device.id != Device.PID.Panel)
			{
				udTimeTU.Enabled = false;
				lbTimeTU.Enabled = false;
				rbSetTU.Enabled = false;
				rbResetTU.Enabled = false;
				rbSetTU.Checked = true;
				udTimeTU.Value = 2m;
			}
			else
			{
				udTimeTU.Enabled = true;
				lbTimeTU.Enabled = true;
				rbSetTU.Enabled = true;
				rbResetTU.Enabled = true;
			}
			// Stored for every later version check in this form.
			Device.softVer = softVersion;
			Device.serial = enipInfo.serial;
		}

		/// <summary>
		/// Opens the selected device, replacing any open connection, and refreshes the device info.
		/// It throws with a localized message when there is no path or the open fails, so callers
		/// wrap it in try/catch. It is called at the start of polling, before each command, and by
		/// OnFailure to reconnect.
		/// </summary>
		public void OpenDevice()
		{
			try
			{
				// Errors while closing are ignored, so a stale connection does not prevent the
				// reopen.
				Device.Close();
			}
			catch
			{
			}
			string path;
			// With a manual TCP address the combo box text is the path; otherwise the scanned path
			// at selectedDevice is used.
			if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				path = cbDevice.Text;
			}
			else
			{
				if (Device.Paths == null || Device.Paths.Length == 0)
				{
					throw new Exception(Locale.Errors.ConnectFiled);
				}
				path = Device.Paths[selectedDevice];
			}
			// On a fresh open (no failures counted yet), other instances are asked to release this
			// path. The broadcast carries this process id and the path hash, and an instance
			// polling the same device stops. The 100 ms wait gives its loop time to end and close
			// its connection; reconnects from OnFailure skip both, because errorCount is already
			// above 0.
			if (errorCount == 0)
			{
				int hashCode = NativeMethods.GetHashCode32(path);
				PostMessage(HWND_BROADCAST, WM_ES_FREE_CONNECTION, new IntPtr(PROCESS_ID), new IntPtr(hashCode));
				Thread.Sleep(100);
			}
			if (!Device.Open(path))
			{
				throw new Exception(Locale.Errors.ConnectFiled);
			}
			// Hash of the lower-cased path, which WndProc compares against incoming broadcasts.
			deviceHash = NativeMethods.GetHashCode32(path.ToLower());
			UpdateDeviceInfo();
			Program.SetStatus(Locale.MainForm.StatusConnected);
		}

		/// <summary>
		/// Closes the connection and sets the status text to disconnected. It runs on the worker
		/// thread at the end of RunTest and on the UI thread after each command.
		/// </summary>
		public void CloseDevice()
		{
			Device.Close();
			Program.SetStatus(Locale.MainForm.StatusDisconnected);
		}

		/// <summary>
		/// Changing the selection re-reads the info table and the Device state for the new entry.
		/// </summary>
		private void CbDevice_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedDevice = cbDevice.SelectedIndex;
			UpdateDeviceInfo();
		}

		/// <summary>
		/// Thin wrappers over the active Device transport; false means the send or receive failed.
		/// count is the whole reply: a 3-byte header, the data and 2 trailing bytes, so eight
		/// registers give 21.
		/// </summary>
		public bool ReadModbus(byte[] bytes, out int count)
		{
			return Device.ReadModbus(bytes, out count);
		}

		public bool WriteModbus(byte[] bytes, int count)
		{
			return Device.WriteModbus(bytes, count);
		}

		/// <summary>
		/// Logs in with the configured password before commands that change the device. It reads
		/// the status register (bytes 158, 40), writes the password there unless the status is 1,
		/// and reads the status again. Every failure throws with a localized message, which callers
		/// show after closing the device.
		/// </summary>
		public void Authorize()
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 158;
			frame[3] = 40;
			frame[4] = 0;
			frame[5] = 1;
			if (!WriteModbus(frame, 6))
			{
				throw new Exception(Locale.Errors.AuthSendFiled);
			}
			if (!ReadModbus(frame, out var count))
			{
				throw new Exception(Locale.Errors.AuthAnsFiled);
			}
			// A 5-byte exception reply to the status read (function byte with bit 7 set) returns
			// at once, and no password is sent.
			if (count == 5)
			{
				if (frame[0] == 1 && (frame[1] & 0x80) == 128)
				{
					return;
				}
				throw new Exception(Locale.Errors.AuthAnsBad + ": " + BitConverter.ToString(frame, 0, 5).Replace("-", " "));
			}
			bool badAnswer = true;
			// A normal 7-byte reply has byte count 2 and the status in frame[3..4]; status 1 means
			// the session is already logged in.
			if (count == 7 && frame[0] == 1 && frame[2] == 2 && frame[3] == 0)
			{
				if (frame[4] == 1)
				{
					return;
				}
				badAnswer = false;
			}
			if (badAnswer)
			{
				throw new Exception(Locale.Errors.AuthAnsBad + ": " + BitConverter.ToString(frame, 0, 7).Replace("-", " "));
			}
			// Password write: function 101, 17 registers (34 bytes) from bytes 158, 40. The data
			// is a zero byte, a length byte, then 32 bytes of password.
			frame[0] = 1;
			frame[1] = 101;
			frame[2] = 158;
			frame[3] = 40;
			frame[4] = 0;
			frame[5] = 17;
			frame[6] = 34;
			frame[7] = 0;
			frame[8] = (byte)Config.pass.Length;
			// Only the first 32 characters are sent, and a shorter password is zero-padded; each
			// char is cast to a byte, which keeps its low 8 bits.
			for (int i = 0; i < 32; i++)
			{
				if (i < Config.pass.Length)
				{
					frame[9 + i] = (byte)Config.pass[i];
				}
				else
				{
					frame[9 + i] = 0;
				}
			}
			if (!WriteModbus(frame, 41))
			{
				throw new Exception(Locale.Errors.AuthSendFiled);
			}
			if (!ReadModbus(frame, out count))
			{
				throw new Exception(Locale.Errors.AuthAnsFiled);
			}
			badAnswer = true;
			// The write counts as done only when an 8-byte reply echoes the address, function,
			// start and count.
			if (count == 8 && frame[0] == 1 && frame[1] == 101 && frame[2] == 158 && frame[3] == 40 && frame[4] == 0 && frame[5] == 17)
			{
				badAnswer = false;
			}
			if (badAnswer)
			{
				throw new Exception(Locale.Errors.AuthAnsBad + ": " + BitConverter.ToString(frame, 0, 7).Replace("-", " "));
			}
			// The status is read again: 1 means success, 255 means logins are blocked, and any
			// other value means a wrong password.
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 158;
			frame[3] = 40;
			frame[4] = 0;
			frame[5] = 1;
			if (!WriteModbus(frame, 6))
			{
				throw new Exception(Locale.Errors.AuthSendFiled);
			}
			if (!ReadModbus(frame, out count))
			{
				throw new Exception(Locale.Errors.AuthAnsFiled);
			}
			if (count == 7 && frame[0] == 1 && frame[2] == 2 && frame[3] == 0)
			{
				if (frame[4] == 1)
				{
					return;
				}
				if (frame[4] == byte.MaxValue)
				{
					throw new Exception(Locale.Errors.AuthBlocked);
				}
				throw new Exception(Locale.Errors.AuthBadPass);
			}
			throw new Exception(Locale.Errors.AuthAnsBad + ": " + BitConverter.ToString(frame, 0, 7).Replace("-", " "));
		}

		/// <summary>
		/// Fills the device combo box for the current transport and enables or disables controls to
		/// match. It runs at load, after a settings change, from the update button and on USB
		/// device changes while idle.
		/// </summary>
		private void ScanDevices()
		{
			Cursor = Cursors.WaitCursor;
			cbDevice.Items.Clear();
			cbDevice.Refresh();
			dgInfo.DataSource = null;
			string[] paths;
			if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				// Manual TCP probes only the configured address. The command buttons follow
				// whether it answered; the start button is left as it is.
				paths = Device.tcpTransport.UpdateSingleDevice(Config.ip);
				foreach (Button button in buttons)
				{
					button.Enabled = paths != null;
				}
				cbDevice.Text = Config.ip;
				selectedDevice = 0;
			}
			else
			{
				paths = Device.UpdateDeviceList();
				if (paths != null)
				{
					cbDevice.Items.AddRange(paths);
				}
				// When the list is empty, one explanatory item is added, chosen by transport. COM
				// shows the transport error or a not-found line with port, speed and address; USB
				// shows a blocked message when the global USB mutex check fails; otherwise a plain
				// not-found line.
				if (cbDevice.Items.Count == 0)
				{
					if (Config.connect == ConnectType.COM)
					{
						if (Device.comTransport.error != "")
						{
							cbDevice.Items.Add(Device.comTransport.error);
						}
						else
						{
							cbDevice.Items.Add($"{Config.com}-{Config.comSpeed}-{Config.modbusAddr} {Locale.Errors.DevicesNotFount}");
						}
					}
					else if (Config.connect == ConnectType.USB && !Device.usbTransport.CheckMutex("ESGLOBALUSBMUTEX"))
					{
						cbDevice.Items.Add(Locale.Errors.UsbBlocked);
					}
					else
					{
						cbDevice.Items.Add(Locale.Errors.DevicesNotFount);
					}
					cbDevice.Enabled = false;
					btnStartTest.Enabled = false;
					foreach (Button button in buttons)
					{
						button.Enabled = false;
					}
				}
				else
				{
					// For COM the combo box stays disabled, because the port comes from the
					// settings rather than the list.
					if (Config.connect != ConnectType.COM)
					{
						cbDevice.Enabled = true;
					}
					btnStartTest.Enabled = true;
					foreach (Button button in buttons)
					{
						button.Enabled = true;
					}
				}
				// There is always at least one item at this point, so index 0 exists. A change of
				// index runs CbDevice_SelectedIndexChanged.
				cbDevice.SelectedIndex = 0;
			}
			btUpdate.Enabled = true;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Common error path for polling reads. It counts the failure, stops polling on the third
		/// consecutive one by clearing started, and tries to reconnect. A reconnect error is
		/// swallowed; the next failed read counts again.
		/// </summary>
		private void OnFailure()
		{
			errorCount++;
			sumErrorCount++;
			if (errorCount >= 3)
			{
				started = false;
			}
			try
			{
				OpenDevice();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads one register (bytes 158, 67) that selects how ReadMeters scales power-factor
		/// values and how PrintData labels them: 1 is tg, 2 is φ, anything else cos. It is reset to
		/// 0 first, so old firmware and failed or short replies leave 0.
		/// </summary>
		private void GetAngleType()
		{
			Device.angle_type = 0;
			if (Device.softVer < 33554438 && Device.id != Device.PID.Panel)
			{
				return;
			}
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 158;
			frame[3] = 67;
			frame[4] = 0;
			frame[5] = 1;
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return;
			}
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return;
			}
			if (count != 7)
			{
				return;
			}
			// Only frame[4], the low byte of the register, is kept.
			Device.angle_type = frame[4];
		}

		/// <summary>
		/// Law of cosines: returns the angle in radians between sides a and b of a triangle whose
		/// third side is c. ReadVectors uses it to place phase vectors from magnitudes alone; a = b
		/// = c = 1 gives a cosine of 0.5 and an angle of π/3.
		/// </summary>
		private double GetAngleFromABC(float a, float b, float c)
		{
			// A zero side would mean dividing by zero, so the angle is 0.
			if (a == 0f || b == 0f)
			{
				return 0.0;
			}
			double cosine = (double)(a * a + b * b - c * c) / (2f * a * b);
			// Magnitudes that cannot form a triangle give a cosine outside [-1, 1], where Acos
			// would return NaN; 0 is returned instead.
			if (cosine > 1.0 || cosine < -1.0)
			{
				return 0.0;
			}
			return Math.Acos(cosine);
		}

		/// <summary>
		/// Returns the angle of the power vector (P, Q) from the positive real axis, in degrees in
		/// [0, 360). Vector.AngleBetween returns a signed angle in (-180, 180], so negative results
		/// are shifted: P = 0, Q = -1 gives -90, then 270.
		/// </summary>
		private double GetAngleFromPQ(float P, float Q)
		{
			Vector axis = new Vector(1.0, 0.0);
			Vector power = new Vector(P, Q);
			double angle = Vector.AngleBetween(axis, power);
			if (angle < 0.0)
			{
				angle += 360.0;
			}
			return angle;
		}

		/// <summary>
		/// Builds the type text of one DIO from diocfg, for the grid and the journal: Disabled, a
		/// TU, TS or setpoint description, GOOSE, Logic, Diagnostic, or ERROR for an unknown id.
		/// ReadDioConfig checks for the texts Disabled and ERROR to grey rows.
		/// </summary>
		private string GetDioName(int index)
		{
			if (diocfg[index].control.enabled == 0)
			{
				return "Disabled";
			}
			string name;
			switch (diocfg[index].control.id)
			{
			case DIO.TDIOID.idTU:
			{
				name = "TU ";
				TTUConfig tu = diocfg[index].tu;
				name += (((tu.indexTU & 1) != 0) ? "OFF" : "ON");
				// In the legacy layout (mode -1) the number counts the enabled TU entries before
				// this one, two per number, and indexTU bit 0 picks ON or OFF. Index 5 in the
				// fixed old layout has five TU entries before it, so it reads TU OFF3.
				if (tu.mode == -1)
				{
					int tuBefore = 0;
					for (int i = 0; i < 32; i++)
					{
						if (diocfg[i].control.enabled != 0 && diocfg[i].control.id == DIO.TDIOID.idTU)
						{
							if (i == index)
							{
								break;
							}
							tuBefore++;
						}
					}
					return name + (tuBefore / 2 + 1);
				}
				// Modes 0 to 2 replace the name entirely; any other mode keeps the bare TU ON or
				// TU OFF text.
				switch (tu.mode)
				{
				case 0:
					name = $"Ext{tu.extDevIndex + 1} TU{tu.indexTU + 1}";
					break;
				case 1:
					name = $"Int TU{tu.indexTU + 1}";
					break;
				case 2:
					name = $"Virtual TU{tu.indexTU + 1}";
					break;
				}
				if (diocfg[index].tu.autoTU != 0)
				{
					name += " +Logic";
				}
				return name;
			}
			case DIO.TDIOID.idTS:
				if (diocfg[index].ts.hw != 0)
				{
					name = "HW TS" + (diocfg[index].ts.hw_ts + 1);
					// power_type 0 adds DC, -1 adds nothing, and any other value adds AC.
					switch (diocfg[index].ts.power_type)
					{
					case 0:
						name += " DC";
						break;
					default:
						name += " AC";
						break;
					case -1:
						break;
					}
					if (diocfg[index].ts.invert != 0)
					{
						name += " (Invert)";
					}
				}
				else if (diocfg[index].ts.extDevIndex == -1)
				{
					// extDevIndex -1 marks a non-hardware TS without an external device; it is
					// named ExtTS n/GOOSE.
					name = "ExtTS" + (diocfg[index].ts.extTSIndex + 1) + "/GOOSE";
				}
				else
				{
					name = "Ext" + (diocfg[index].ts.extDevIndex + 1) + " TS" + (diocfg[index].ts.extTSIndex + 1);
				}
				return name;
			case DIO.TDIOID.idSetpoint:
			{
				int source = diocfg[index].sp.sourse;
				string sourceName;
				string modeName;
				// A source of -1 means none, and the name is just Setpoint.
				if (source == -1)
				{
					sourceName = "";
					modeName = "";
				}
				else
				{
					// Panel sources are offset by 32 and bounds-checked. On other devices, values
					// above 153 are ERROR, 144 to 153 are Ext1 to Ext10, and 72 to 143 reuse the
					// table from 0, so 80 maps to spSource[8].
					if (Device.id == Device.PID.Panel)
					{
						source -= 32;
						sourceName = ((source >= 0 && source < DIO.DIOMethods.spSource.Length) ? (" " + DIO.DIOMethods.spSource[source]) : " ERROR");
					}
					else if (source > 153)
					{
						sourceName = " ERROR";
					}
					else if (source > 143)
					{
						sourceName = $" Ext{source - 143}";
					}
					else
					{
						if (source > 71)
						{
							source -= 72;
						}
						sourceName = " " + DIO.DIOMethods.spSource[source];
					}
					// Modes 0 to 3 are named min, max, out and in; a mode above 3 is ERROR.
					string[] modeNames = new string[4] { "min", "max", "out", "in" };
					if (diocfg[index].sp.mode > 3)
					{
						modeName = " ERROR";
					}
					else
					{
						modeName = " " + modeNames[diocfg[index].sp.mode];
					}
				}
				return "Setpoint" + sourceName + modeName;
			}
			case DIO.TDIOID.idGOOSE:
				return "GOOSE";
			case DIO.TDIOID.idLogic:
				return "Logic";
			case DIO.TDIOID.idDiagnostic:
				return "Diagnostic";
			default:
				return "ERROR";
			}
		}

		/// <summary>
		/// Polls the measurement block of non-Panel devices and writes scaled values into
		/// modbusData. Most values are single registers at odd offsets, register k at 3 + 2k, and
		/// newer firmware adds ten raw floats from offset 187. It returns false only when the send
		/// or read fails, after calling OnFailure; success resets errorCount.
		/// </summary>
		private bool ReadMeters()
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 62;
			frame[3] = 128;
			frame[4] = 0;
			frame[5] = 92;
			// Older non-KP firmware is read with standard function 3 from address 0, instead of
			// function 100 from bytes 62, 128.
			if (Device.id != Device.PID.KP && Device.softVer < 16777219)
			{
				frame[1] = 3;
				frame[2] = 0;
				frame[3] = 0;
			}
			// Newer firmware returns 112 registers instead of 92, which adds the ten external
			// floats.
			if (Device.softVer >= 50331658)
			{
				frame[5] = 112;
			}
			app_log.add_record("Request data, begin...");
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return false;
			}
			app_log.add_record("Request sent. Wait answer...");
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return false;
			}
			app_log.add_record("Answer received, " + count + " b");
			bytesRead += count;
			errorCount = 0;
			// Bit 7 of frame[164], one of the two bytes read as quantU below, is cleared before
			// scaling.
			frame[164] &= 127;
			double scaleU = Modbus.ToUshort(frame, 159);
			double scaleI = Modbus.ToUshort(frame, 161);
			double quantU = Modbus.ToUshort(frame, 163);
			double quantI = Modbus.ToUshort(frame, 165);
			double scaleP;
			// If any coefficient is zero, the scales come from the reply header. For example,
			// scaleU 100, quantU 10, scaleI 1000 and quantI 5 give scaleU 1.0, scaleI 0.005 and
			// scaleP 1000*100/1000*(10*5/100) = 50. Otherwise the coefficients from ReadCoeffInfo
			// are used unchanged.
			if (coeffs.U == 0f || coeffs.I == 0f || coeffs.P == 0f)
			{
				scaleP = scaleI * scaleU / 1000.0 * (quantU * quantI / 100.0);
				scaleU = scaleU * quantU / 1000.0;
				scaleI = scaleI * quantI / 1000000.0;
			}
			else
			{
				scaleU = coeffs.U;
				scaleI = coeffs.I;
				scaleP = coeffs.P;
			}
			// Energy scale from the quanta alone; the values above give 10*5/100/1000 = 0.0005.
			Device.K_W = quantU * quantI / 100.0 / 1000.0;
			modbusData.Ua = Modbus.ToFloat(frame, 3, scaleU, signed: false);
			modbusData.Ub = Modbus.ToFloat(frame, 5, scaleU, signed: false);
			modbusData.Uc = Modbus.ToFloat(frame, 7, scaleU, signed: false);
			modbusData.U = Modbus.ToFloat(frame, 9, scaleU, signed: false);
			modbusData.Uab = Modbus.ToFloat(frame, 11, scaleU, signed: false);
			modbusData.Ubc = Modbus.ToFloat(frame, 13, scaleU, signed: false);
			modbusData.Uca = Modbus.ToFloat(frame, 15, scaleU, signed: false);
			modbusData.Ul = Modbus.ToFloat(frame, 17, scaleU, signed: false);
			modbusData.Ia = Modbus.ToFloat(frame, 19, scaleI, signed: false);
			modbusData.Ib = Modbus.ToFloat(frame, 21, scaleI, signed: false);
			modbusData.Ic = Modbus.ToFloat(frame, 23, scaleI, signed: false);
			modbusData.I = Modbus.ToFloat(frame, 25, scaleI, signed: false);
			modbusData.Pa = Modbus.ToFloat(frame, 27, scaleP, signed: true);
			modbusData.Pb = Modbus.ToFloat(frame, 29, scaleP, signed: true);
			modbusData.Pc = Modbus.ToFloat(frame, 31, scaleP, signed: true);
			modbusData.P = Modbus.ToFloat(frame, 33, scaleP, signed: true);
			modbusData.Qa = Modbus.ToFloat(frame, 35, scaleP, signed: true);
			modbusData.Qb = Modbus.ToFloat(frame, 37, scaleP, signed: true);
			modbusData.Qc = Modbus.ToFloat(frame, 39, scaleP, signed: true);
			modbusData.Q = Modbus.ToFloat(frame, 41, scaleP, signed: true);
			modbusData.Sa = Modbus.ToFloat(frame, 43, scaleP, signed: false);
			modbusData.Sb = Modbus.ToFloat(frame, 45, scaleP, signed: false);
			modbusData.Sc = Modbus.ToFloat(frame, 47, scaleP, signed: false);
			modbusData.S = Modbus.ToFloat(frame, 49, scaleP, signed: false);
			modbusData.Ua1 = Modbus.ToFloat(frame, 51, scaleU, signed: false);
			modbusData.Ub1 = Modbus.ToFloat(frame, 53, scaleU, signed: false);
			modbusData.Uc1 = Modbus.ToFloat(frame, 55, scaleU, signed: false);
			modbusData.U1 = Modbus.ToFloat(frame, 57, scaleU, signed: false);
			modbusData.Uab1 = Modbus.ToFloat(frame, 59, scaleU, signed: false);
			modbusData.Ubc1 = Modbus.ToFloat(frame, 61, scaleU, signed: false);
			modbusData.Uca1 = Modbus.ToFloat(frame, 63, scaleU, signed: false);
			modbusData.Ul1 = Modbus.ToFloat(frame, 65, scaleU, signed: false);
			modbusData.Ia1 = Modbus.ToFloat(frame, 67, scaleI, signed: false);
			modbusData.Ib1 = Modbus.ToFloat(frame, 69, scaleI, signed: false);
			modbusData.Ic1 = Modbus.ToFloat(frame, 71, scaleI, signed: false);
			modbusData.I1 = Modbus.ToFloat(frame, 73, scaleI, signed: false);
			modbusData.Pa1 = Modbus.ToFloat(frame, 75, scaleP, signed: true);
			modbusData.Pb1 = Modbus.ToFloat(frame, 77, scaleP, signed: true);
			modbusData.Pc1 = Modbus.ToFloat(frame, 79, scaleP, signed: true);
			modbusData.P1 = Modbus.ToFloat(frame, 81, scaleP, signed: true);
			modbusData.Qa1 = Modbus.ToFloat(frame, 83, scaleP, signed: true);
			modbusData.Qb1 = Modbus.ToFloat(frame, 85, scaleP, signed: true);
			modbusData.Qc1 = Modbus.ToFloat(frame, 87, scaleP, signed: true);
			modbusData.Q1 = Modbus.ToFloat(frame, 89, scaleP, signed: true);
			modbusData.Sa1 = Modbus.ToFloat(frame, 91, scaleP, signed: false);
			modbusData.Sb1 = Modbus.ToFloat(frame, 93, scaleP, signed: false);
			modbusData.Sc1 = Modbus.ToFloat(frame, 95, scaleP, signed: false);
			modbusData.S1 = Modbus.ToFloat(frame, 97, scaleP, signed: false);
			// Power factors default to signed thousandths; with angle type 2 (φ) they are unsigned
			// hundredths.
			double cosScale = 0.001;
			bool signed = true;
			if (Device.angle_type == 2)
			{
				cosScale = 0.01;
				signed = false;
			}
			modbusData.cosa = Modbus.ToFloat(frame, 99, cosScale, signed);
			modbusData.cosb = Modbus.ToFloat(frame, 101, cosScale, signed);
			modbusData.cosc = Modbus.ToFloat(frame, 103, cosScale, signed);
			modbusData.cos = Modbus.ToFloat(frame, 105, cosScale, signed);
			float frequency = Modbus.ToFloat(frame, 107, 0.001, signed: false);
			// A frequency from 4 up to 6 is multiplied by ten, so raw 5000 reads as 5.0 and
			// becomes 50.0.
			if (frequency >= 4f && frequency < 6f)
			{
				frequency *= 10f;
			}
			modbusData.F = frequency;
			modbusData.Uz = Modbus.ToFloat(frame, 109, scaleU, signed: false);
			modbusData.Up = Modbus.ToFloat(frame, 111, scaleU, signed: false);
			modbusData.Un = Modbus.ToFloat(frame, 113, scaleU, signed: false);
			modbusData.KuU = Modbus.ToFloat(frame, 115, 0.001, signed: false);
			modbusData.KdU = Modbus.ToFloat(frame, 117, 0.001, signed: false);
			modbusData.Iz = Modbus.ToFloat(frame, 119, scaleI, signed: false);
			modbusData.Ip = Modbus.ToFloat(frame, 121, scaleI, signed: false);
			modbusData.In = Modbus.ToFloat(frame, 123, scaleI, signed: false);
			modbusData.KuI = Modbus.ToFloat(frame, 125, 0.001, signed: false);
			modbusData.KdI = Modbus.ToFloat(frame, 127, 0.001, signed: false);
			modbusData.THD = Modbus.ToFloat(frame, 129, 0.001, signed: true);
			// P0 and Q0 are read only from this firmware version; older versions get 0.
			if (Device.softVer >= 33816583)
			{
				modbusData.P0 = Modbus.ToFloat(frame, 179, scaleP, signed: true);
				modbusData.Q0 = Modbus.ToFloat(frame, 183, scaleP, signed: true);
			}
			else
			{
				modbusData.P0 = 0f;
				modbusData.Q0 = 0f;
			}
			// Each energy counter spans 4 bytes (at 131, 135, 139 and 143) and is scaled by
			// Device.K_W.
			modbusData.WPp = Modbus.ToDouble(frame, 131, Device.K_W, signed: false);
			modbusData.WPm = Modbus.ToDouble(frame, 135, Device.K_W, signed: false);
			modbusData.WQp = Modbus.ToDouble(frame, 139, Device.K_W, signed: false);
			modbusData.WQm = Modbus.ToDouble(frame, 143, Device.K_W, signed: false);
			modbusData.DIO = Modbus.ToUint(frame, 147);
			modbusData.time = Modbus.ToUint(frame, 151);
			modbusData.ms = Modbus.ToUshort(frame, 155);
			modbusData.T = Modbus.ToFloat(frame, 157, 0.1, signed: true);
			modbusData.E_Ua = Modbus.ToFloat(frame, 171, 0.01, signed: false);
			modbusData.E_Ub = Modbus.ToFloat(frame, 173, 0.01, signed: false);
			modbusData.E_Uc = Modbus.ToFloat(frame, 175, 0.01, signed: false);
			modbusData.E_I0 = Modbus.ToFloat(frame, 177, 0.0002, signed: false);
			modbusData.diagnostic = Modbus.ToUshort(frame, 181);
			modbusData.reserv = 0f;
			// Ten raw floats from offset 187, each read advancing index. Older firmware gets NaN,
			// which PrintData shows as "-".
			if (Device.softVer >= 50331658)
			{
				int index = 187;
				modbusData.Ext1 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext2 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext3 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext4 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext5 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext6 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext7 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext8 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext9 = Modbus.RawFloat(frame, ref index);
				modbusData.Ext10 = Modbus.RawFloat(frame, ref index);
			}
			else
			{
				modbusData.Ext1 = float.NaN;
				modbusData.Ext2 = float.NaN;
				modbusData.Ext3 = float.NaN;
				modbusData.Ext4 = float.NaN;
				modbusData.Ext5 = float.NaN;
				modbusData.Ext6 = float.NaN;
				modbusData.Ext7 = float.NaN;
				modbusData.Ext8 = float.NaN;
				modbusData.Ext9 = float.NaN;
				modbusData.Ext10 = float.NaN;
			}
			return true;
		}

		/// <summary>
		/// Panel variant of ReadMeters: reads 124 registers from bytes 66, 104, mostly raw floats
		/// taken in sequence through a running offset. Totals, averages, apparent power, power
		/// factors and ratios not present in the block are computed here. It also sets coeffs and
		/// Device.K_W and fills newDIOState quality, since ReadDioData skips Panels.
		/// </summary>
		private bool ReadMetersPanel()
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 66;
			frame[3] = 104;
			frame[4] = 0;
			frame[5] = 124;
			app_log.add_record("Request data, begin...");
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return false;
			}
			app_log.add_record("Request sent. Wait answer...");
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return false;
			}
			app_log.add_record("Answer received, " + count + " b");
			bytesRead += count;
			errorCount = 0;
			// Only a 253-byte reply (3 + 248 + 2) is parsed. Any other length returns false
			// without calling OnFailure, and RunTest repeats the request at once.
			if (count != 253)
			{
				return false;
			}
			int offset = 3;
			Modbus.Data data = modbusData;
			// The two leading floats are skipped.
			Modbus.RawFloat(frame, ref offset);
			Modbus.RawFloat(frame, ref offset);
			ushort units = Modbus.ToUshort(frame, offset);
			offset += 2;
			// Values arrive as real quantities, so the scale factors are 1 and energy uses a fixed
			// 0.1.
			coeffs.U = 1f;
			coeffs.I = 1f;
			coeffs.P = 1f;
			coeffs.UUnit = (ushort)(units & 0xF);
			coeffs.IUnit = (ushort)((units >> 4) & 0xF);
			coeffs.PUnit = (ushort)((units >> 8) & 0xF);
			Device.K_W = 0.1;
			// Two bytes after the unit word are skipped.
			offset += 2;
			data.DIO = Modbus.ToUint(frame, offset);
			offset += 4;
			// A set bit i gives DIO i quality 1; a clear bit gives 0.
			ulong qualityMask = Modbus.ToUint(frame, offset);
			offset += 4;
			for (int i = 0; i < 32; i++)
			{
				newDIOState[i].quality = (((qualityMask & (1uL << i)) != 0) ? 1 : 0);
			}
			data.time = Modbus.ToUint(frame, offset);
			offset += 4;
			data.ms = Modbus.ToUshort(frame, offset);
			offset += 2;
			data.T = Modbus.ToFloat(frame, offset, 0.1, signed: true);
			offset += 2;
			data.Ua = Modbus.RawFloat(frame, ref offset);
			data.Ub = Modbus.RawFloat(frame, ref offset);
			data.Uc = Modbus.RawFloat(frame, ref offset);
			// Averages and totals are computed here rather than read: U and Ul are means of the
			// three phases, P and Q are sums.
			data.U = (data.Ua + data.Ub + data.Uc) / 3f;
			data.Uab = Modbus.RawFloat(frame, ref offset);
			data.Ubc = Modbus.RawFloat(frame, ref offset);
			data.Uca = Modbus.RawFloat(frame, ref offset);
			data.Ul = (data.Uab + data.Ubc + data.Uca) / 3f;
			data.Ia = Modbus.RawFloat(frame, ref offset);
			data.Ib = Modbus.RawFloat(frame, ref offset);
			data.Ic = Modbus.RawFloat(frame, ref offset);
			data.I = (data.Ia + data.Ib + data.Ic) / 3f;
			data.Pa = Modbus.RawFloat(frame, ref offset);
			data.Pb = Modbus.RawFloat(frame, ref offset);
			data.Pc = Modbus.RawFloat(frame, ref offset);
			data.P = data.Pa + data.Pb + data.Pc;
			data.Qa = Modbus.RawFloat(frame, ref offset);
			data.Qb = Modbus.RawFloat(frame, ref offset);
			data.Qc = Modbus.RawFloat(frame, ref offset);
			data.Q = data.Qa + data.Qb + data.Qc;
			// Apparent power per phase is √(P²+Q²), so P 3 and Q 4 give 5; S is the sum of the
			// three phases.
			data.Sa = (float)Math.Sqrt(data.Pa * data.Pa + data.Qa * data.Qa);
			data.Sb = (float)Math.Sqrt(data.Pb * data.Pb + data.Qb * data.Qb);
			data.Sc = (float)Math.Sqrt(data.Pc * data.Pc + data.Qc * data.Qc);
			data.S = data.Sa + data.Sb + data.Sc;
			data.Ua1 = Modbus.RawFloat(frame, ref offset);
			data.Ub1 = Modbus.RawFloat(frame, ref offset);
			data.Uc1 = Modbus.RawFloat(frame, ref offset);
			data.U1 = (data.Ua1 + data.Ub1 + data.Uc1) / 3f;
			data.Uab1 = Modbus.RawFloat(frame, ref offset);
			data.Ubc1 = Modbus.RawFloat(frame, ref offset);
			data.Uca1 = Modbus.RawFloat(frame, ref offset);
			data.Ul1 = (data.Uab1 + data.Ubc1 + data.Uca1) / 3f;
			data.Ia1 = Modbus.RawFloat(frame, ref offset);
			data.Ib1 = Modbus.RawFloat(frame, ref offset);
			data.Ic1 = Modbus.RawFloat(frame, ref offset);
			data.I1 = (data.Ia1 + data.Ib1 + data.Ic1) / 3f;
			data.Pa1 = Modbus.RawFloat(frame, ref offset);
			data.Pb1 = Modbus.RawFloat(frame, ref offset);
			data.Pc1 = Modbus.RawFloat(frame, ref offset);
			data.P1 = data.Pa1 + data.Pb1 + data.Pc1;
			data.Qa1 = Modbus.RawFloat(frame, ref offset);
			data.Qb1 = Modbus.RawFloat(frame, ref offset);
			data.Qc1 = Modbus.RawFloat(frame, ref offset);
			data.Q1 = data.Qa1 + data.Qb1 + data.Qc1;
			data.Sa1 = (float)Math.Sqrt(data.Pa1 * data.Pa1 + data.Qa1 * data.Qa1);
			data.Sb1 = (float)Math.Sqrt(data.Pb1 * data.Pb1 + data.Qb1 * data.Qb1);
			data.Sc1 = (float)Math.Sqrt(data.Pc1 * data.Pc1 + data.Qc1 * data.Qc1);
			data.S1 = data.Sa1 + data.Sb1 + data.Sc1;
			// Power factor is P1/S1 from the first-harmonic values; it is set to 1 when S1 is
			// below 0.001, to avoid dividing by zero.
			data.cosa = ((data.Sa1 < 0.001f) ? 1f : (data.Pa1 / data.Sa1));
			data.cosb = ((data.Sb1 < 0.001f) ? 1f : (data.Pb1 / data.Sb1));
			data.cosc = ((data.Sc1 < 0.001f) ? 1f : (data.Pc1 / data.Sc1));
			data.cos = ((data.S1 < 0.001f) ? 1f : (data.P1 / data.S1));
			data.F = Modbus.RawFloat(frame, ref offset);
			data.Uz = Modbus.RawFloat(frame, ref offset);
			data.Up = Modbus.RawFloat(frame, ref offset);
			data.Un = Modbus.RawFloat(frame, ref offset);
			data.Iz = Modbus.RawFloat(frame, ref offset);
			data.Ip = Modbus.RawFloat(frame, ref offset);
			data.In = Modbus.RawFloat(frame, ref offset);
			data.P0 = Modbus.RawFloat(frame, ref offset);
			data.Q0 = Modbus.RawFloat(frame, ref offset);
			// Unbalance is U2/U1; distortion is √(U²/U1² − 1), so U 230 and U1 220 give √(1.093 −
			// 1) ≈ 0.305. Inputs outside the guarded ranges give 1 and 0 respectively.
			data.KuU = ((data.Up > 0.01f && data.Un <= data.Up) ? (data.Un / data.Up) : 1f);
			data.KdU = ((data.U > 0.001f && data.U1 <= data.U) ? ((float)Math.Sqrt(data.U * data.U / data.U1 / data.U1 - 1f)) : 0f);
			data.KuI = ((data.Ip > 0.01f && data.In <= data.Ip) ? (data.In / data.Ip) : 1f);
			data.KdI = ((data.I > 0.001f && data.I1 <= data.I) ? ((float)Math.Sqrt(data.I * data.I / data.I1 / data.I1 - 1f)) : 0f);
			// THD is estimated as P/P1 − 1 and clamped at 0; |P| at or below 0.001 gives 0.
			data.THD = ((Math.Abs(data.P) > 0.001f) ? (data.P / data.P1 - 1f) : 0f);
			if (data.THD < 0f)
			{
				data.THD = 0f;
			}
			// Four energy counters of 4 bytes each, scaled by Device.K_W (0.1).
			data.WPp = Modbus.ToDouble(frame, offset, Device.K_W, signed: false);
			offset += 4;
			data.WPm = Modbus.ToDouble(frame, offset, Device.K_W, signed: false);
			offset += 4;
			data.WQp = Modbus.ToDouble(frame, offset, Device.K_W, signed: false);
			offset += 4;
			data.WQm = Modbus.ToDouble(frame, offset, Device.K_W, signed: false);
			offset += 4;
			data.Ext1 = Modbus.RawFloat(frame, ref offset);
			data.Ext2 = Modbus.RawFloat(frame, ref offset);
			data.Ext3 = Modbus.RawFloat(frame, ref offset);
			data.Ext4 = Modbus.RawFloat(frame, ref offset);
			data.Ext5 = Modbus.RawFloat(frame, ref offset);
			data.Ext6 = Modbus.RawFloat(frame, ref offset);
			data.Ext7 = Modbus.RawFloat(frame, ref offset);
			data.Ext8 = Modbus.RawFloat(frame, ref offset);
			data.Ext9 = Modbus.RawFloat(frame, ref offset);
			data.Ext10 = Modbus.RawFloat(frame, ref offset);
			return true;
		}

		/// <summary>
		/// Reads waveform samples for the graph tab from non-Panel devices: 80 registers of signed
		/// 16-bit samples for each curve switched on in the settings. Curves 0 to 2 read the blocks
		/// at 40240, 40320 and 40400; curves 3 to 5 those at 40000, 40080 and 40160. A failure
		/// calls OnFailure and skips the remaining curves; hidden curves keep their old points.
		/// </summary>
		private void ReadSamples()
		{
			byte[] frame = new byte[256];
			byte[] startHigh = new byte[6] { 157, 157, 157, 156, 156, 156 };
			byte[] startLow = new byte[6] { 48, 128, 208, 64, 144, 224 };
			graphTab1.pointsLen = 80;
			for (int i = 0; i < 6; i++)
			{
				if (!Config.graph.showCurve[i])
				{
					continue;
				}
				frame[0] = 1;
				frame[1] = 100;
				frame[2] = startHigh[i];
				frame[3] = startLow[i];
				frame[4] = 0;
				frame[5] = 80;
				if (!WriteModbus(frame, 6))
				{
					OnFailure();
					break;
				}
				bytesSent += 8L;
				if (!ReadModbus(frame, out var count))
				{
					OnFailure();
					break;
				}
				bytesRead += count;
				for (int j = 0; j < 80; j++)
				{
					// Sample j is the register at offset 3 + 2j.
					graphTab1.points[i][j] = Modbus.ToShort(frame, j * 2 + 3);
				}
			}
		}

		/// <summary>
		/// Panel variant of ReadSamples: each curve is 161 packed 10-bit samples plus a float
		/// factor, converted to scaled values. A reply other than 219 bytes (3 + 214 + 2) ends the
		/// loop without calling OnFailure.
		/// </summary>
		private void ReadSamplesPanel()
		{
			byte[] frame = new byte[256];
			float adcFactor = 0.7833333f;
			float dividerLowArm = 1.15f;
			float burden = 47.5f;
			float sqrt2 = 1.4142135f;
			// Divisors built from the constants above, one for voltage channels and one for
			// current channels.
			float voltageDivisor = adcFactor * (4000f + dividerLowArm) / (dividerLowArm * sqrt2);
			float currentDivisor = adcFactor * 2000f / (burden * sqrt2);
			float fullScale = 32767f;
			graphTab1.pointsLen = 161;
			for (int i = 0; i < 6; i++)
			{
				if (!Config.graph.showCurve[i])
				{
					continue;
				}
				// Curves 0 to 2 use blocks 3 to 5, and curves 3 to 5 use blocks 0 to 2. Block b
				// starts at register 30000 + 107b, so block 3 starts at 30321.
				int block = ((i < 3) ? (i + 3) : (i - 3));
				int register = 30000 + 107 * block;
				frame[0] = 1;
				frame[1] = 100;
				frame[2] = (byte)(register >> 8);
				frame[3] = (byte)register;
				frame[4] = 0;
				frame[5] = 107;
				if (!WriteModbus(frame, 6))
				{
					OnFailure();
					break;
				}
				bytesSent += 8L;
				if (!ReadModbus(frame, out var count))
				{
					OnFailure();
					break;
				}
				bytesRead += count;
				if (count != 219)
				{
					break;
				}
				// The factor is a float at offset 3, read in host byte order through BitConverter.
				// Blocks 0 to 2 divide by the current divisor, blocks 3 to 5 by the voltage
				// divisor, and all by 511.
				float scale = BitConverter.ToSingle(frame, 3) * fullScale / ((block < 3) ? currentDivisor : voltageDivisor) / 511f;
				for (int j = 0; j < 161; j++)
				{
					// Sample j has its low 8 bits at 7 + j and its top 2 bits in frame[175 + j/4]
					// at bit (j%4)*2. Shifting into the top of a short and back by 6 sign-extends
					// the 10-bit value: high 3 with low 0xFF gives -1, and high 1 with low 0 gives
					// 256.
					byte lowBits = frame[7 + j];
					byte highBits = (byte)((frame[175 + j / 4] >> j % 4 * 2) & 3);
					graphTab1.points[i][j] = ((short)((highBits << 14) | (lowBits << 6)) >> 6) * scale;
				}
			}
		}

		/// <summary>
		/// Fills the six phasors of the graph (even indexes are voltages A, B, C, odd indexes the
		/// matching currents) and the angles between phases in modbusData. Old firmware builds them
		/// from magnitudes and powers already read by ReadMeters; newer firmware reads six x,y
		/// pairs. RunTest calls it after the meter read, since both paths use the latest
		/// modbusData.
		/// </summary>
		private void ReadVectors()
		{
			if (Device.softVer < 33619974)
			{
				for (int i = 0; i < 6; i++)
				{
					graphTab1.UIvectors[i] = new Vector(0.0, 0.0);
				}
				// With only line voltages, Uab points up and Ubc is placed by the triangle angle.
				// The third vector is minus their sum, so the three close; the currents stay zero.
				if (modbusData.Ua1 + modbusData.Ub1 + modbusData.Uc1 == 0f)
				{
					if (modbusData.Uab1 + modbusData.Ubc1 + modbusData.Uca1 != 0f)
					{
						graphTab1.UIvectors[0] = new Vector(0.0, modbusData.Uab1);
						double angle = GetAngleFromABC(modbusData.Uab1, modbusData.Ubc1, modbusData.Uca1);
						graphTab1.UIvectors[2] = new Vector(modbusData.Ubc1 * Math.Sin(angle), (0f - modbusData.Ubc1) * Math.Cos(angle));
						graphTab1.UIvectors[4] = Vector.Add(graphTab1.UIvectors[0], graphTab1.UIvectors[2]);
						graphTab1.UIvectors[4] = Vector.Multiply(-1.0, graphTab1.UIvectors[4]);
					}
				}
				else
				{
					// With phase voltages, Ua points up and Ub and Uc are placed by the angles
					// their sides form with the line voltages. Balanced 230 V phases with 398.4 V
					// lines give a cosine of -0.5, so Ub sits 120° clockwise from Ua and Uc 120°
					// counter-clockwise.
					graphTab1.UIvectors[0] = new Vector(0.0, modbusData.Ua1);
					double angle = GetAngleFromABC(modbusData.Ua1, modbusData.Ub1, modbusData.Uab1);
					graphTab1.UIvectors[2] = new Vector(modbusData.Ub1 * Math.Sin(angle), modbusData.Ub1 * Math.Cos(angle));
					angle = GetAngleFromABC(modbusData.Ua1, modbusData.Uc1, modbusData.Uca1);
					graphTab1.UIvectors[4] = new Vector((0f - modbusData.Uc1) * Math.Sin(angle), modbusData.Uc1 * Math.Cos(angle));
					// Each current starts as its phase voltage rotated back by the P,Q angle from
					// GetAngleFromPQ.
					angle = GetAngleFromPQ(modbusData.Pa1, modbusData.Qa1);
					graphTab1.UIvectors[1] = graphTab1.VectorRotate(graphTab1.UIvectors[0], 0.0 - angle);
					angle = GetAngleFromPQ(modbusData.Pb1, modbusData.Qb1);
					graphTab1.UIvectors[3] = graphTab1.VectorRotate(graphTab1.UIvectors[2], 0.0 - angle);
					angle = GetAngleFromPQ(modbusData.Pc1, modbusData.Qc1);
					graphTab1.UIvectors[5] = graphTab1.VectorRotate(graphTab1.UIvectors[4], 0.0 - angle);
				}
				// Voltages are scaled by 100. Currents start as copies of voltage vectors of
				// length U, so scaling by 1000·I/U gives them length 1000·I; Ia1 5 gives 5000.
				graphTab1.UIvectors[0] = Vector.Multiply(100.0, graphTab1.UIvectors[0]);
				graphTab1.UIvectors[2] = Vector.Multiply(100.0, graphTab1.UIvectors[2]);
				graphTab1.UIvectors[4] = Vector.Multiply(100.0, graphTab1.UIvectors[4]);
				graphTab1.UIvectors[1] = Vector.Multiply(1000.0 * modbusData.Ia1 / modbusData.Ua1, graphTab1.UIvectors[1]);
				graphTab1.UIvectors[3] = Vector.Multiply(1000.0 * modbusData.Ib1 / modbusData.Ub1, graphTab1.UIvectors[3]);
				graphTab1.UIvectors[5] = Vector.Multiply(1000.0 * modbusData.Ic1 / modbusData.Uc1, graphTab1.UIvectors[5]);
			}
			else
			{
				byte[] frame = new byte[256];
				frame[0] = 1;
				frame[1] = 100;
				frame[2] = 158;
				frame[3] = 68;
				frame[4] = 0;
				frame[5] = 12;
				if (!WriteModbus(frame, 6))
				{
					OnFailure();
					return;
				}
				bytesSent += 8L;
				if (!ReadModbus(frame, out var count))
				{
					OnFailure();
					return;
				}
				bytesRead += count;
				// A reply other than 29 bytes (3 + 24 + 2) zeroes all vectors and skips the angle
				// update.
				if (count != 29)
				{
					for (int j = 0; j < 6; j++)
					{
						graphTab1.UIvectors[j] = new Vector(0.0, 0.0);
					}
					return;
				}
				int index = 3;
				for (int k = 0; k < 6; k++)
				{
					short x = Modbus.ToShort(frame, index);
					index += 2;
					short y = Modbus.ToShort(frame, index);
					index += 2;
					graphTab1.UIvectors[k] = new Vector(x, y);
				}
			}
			// Each angle is the signed angle in degrees from the later phase to the earlier one; a
			// balanced set gives 120 for each pair.
			modbusData.angleAB = (float)Vector.AngleBetween(graphTab1.UIvectors[2], graphTab1.UIvectors[0]);
			modbusData.angleBC = (float)Vector.AngleBetween(graphTab1.UIvectors[4], graphTab1.UIvectors[2]);
			modbusData.angleCA = (float)Vector.AngleBetween(graphTab1.UIvectors[0], graphTab1.UIvectors[4]);
			// An angle that involves a zero voltage becomes NaN. Phase voltages decide when any is
			// nonzero, line voltages otherwise, and PrintData shows NaN as 0.
			if (modbusData.Ua1 + modbusData.Ub1 + modbusData.Uc1 == 0f)
			{
				if (modbusData.Uab1 == 0f || modbusData.Ubc1 == 0f)
				{
					modbusData.angleAB = float.NaN;
				}
				if (modbusData.Ubc1 == 0f || modbusData.Uca1 == 0f)
				{
					modbusData.angleBC = float.NaN;
				}
				if (modbusData.Uca1 == 0f || modbusData.Uab1 == 0f)
				{
					modbusData.angleCA = float.NaN;
				}
			}
			else
			{
				if (modbusData.Ua1 == 0f || modbusData.Ub1 == 0f)
				{
					modbusData.angleAB = float.NaN;
				}
				if (modbusData.Ub1 == 0f || modbusData.Uc1 == 0f)
				{
					modbusData.angleBC = float.NaN;
				}
				if (modbusData.Ua1 == 0f || modbusData.Uc1 == 0f)
				{
					modbusData.angleCA = float.NaN;
				}
			}
		}

		/// <summary>
		/// Reads transformer coefficients (9 registers from bytes 234, 107) into coeffs before
		/// polling starts; Panels keep their previous coefficients. A failed exchange leaves coeffs
		/// all zero, so ReadMeters derives scales from its reply. A reply of a length other than 23
		/// sets fixed factors 0.01, 0.001 and 0.1.
		/// </summary>
		private void ReadCoeffInfo()
		{
			byte[] frame = new byte[256];
			if (Device.id == Device.PID.Panel)
			{
				return;
			}
			coeffs = default(Modbus.TransformCoeffs);
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 234;
			frame[3] = 107;
			frame[4] = 0;
			frame[5] = 9;
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
			}
			else if (!ReadModbus(frame, out var count))
			{
				OnFailure();
			}
			else if (count != 23)
			{
				coeffs.U = 0.01f;
				coeffs.I = 0.001f;
				coeffs.P = 0.1f;
				coeffs.UUnit = 0;
				coeffs.IUnit = 0;
				coeffs.PUnit = 0;
			}
			else
			{
				// A 23-byte reply (3 + 18 + 2) is decoded big-endian from offset 3 into the
				// struct.
				Modbus.CreateStructBE(frame, 3, ref coeffs);
			}
		}

		/// <summary>
		/// Reads the description text of one DIO with function 20 (read file record): reference
		/// type 6, file 3, the DIO index as record number, length 0. Returns "ERROR" on any
		/// failure.
		/// </summary>
		private string ReadDioName(int index)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 20;
			frame[2] = 7;
			frame[3] = 6;
			frame[4] = 0;
			frame[5] = 3;
			frame[6] = 0;
			frame[7] = (byte)index;
			frame[8] = 0;
			frame[9] = 0;
			if (!WriteModbus(frame, 10))
			{
				OnFailure();
				return "ERROR";
			}
			bytesSent += 12L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return "ERROR";
			}
			bytesRead += count;
			// The reply must keep function 20 and be exactly frame[3] + 6 bytes long. That covers
			// address, function, data length, the sub-response length in frame[3] (which counts
			// the reference type and the text) and 2 trailing bytes.
			if (frame[1] != 20)
			{
				return "ERROR";
			}
			if (frame[3] + 6 != count)
			{
				return "ERROR";
			}
			// The text runs from offset 5 for frame[3] minus one bytes, leaving out the
			// reference-type byte. It is decoded with the system's default ANSI code page.
			count = frame[3] - 1;
			return Encoding.Default.GetString(frame, 5, count);
		}

		/// <summary>
		/// Loads the configuration of all 32 DIO channels into diocfg and redraws the type,
		/// description and colours of the DIO grid. It clears state and quality so that PrintDIO
		/// repaints them. It is called when polling starts and by the DIO journal reader for
		/// channel names.
		/// </summary>
		private void ReadDioConfig()
		{
			byte[] frame = new byte[256];
			byte[] config = new byte[36];
			// -1 differs from any voltage, so PrintDIO rewrites each AC value on its next pass.
			for (int i = 0; i < lastACTS.Length; i++)
			{
				lastACTS[i] = -1;
			}
			// Old firmware has a fixed layout: 0 to 7 are legacy TU pairs, two per external
			// device; 8 to 15 hardware TS; 16 to 21 setpoints without a source; 22 to 31 external
			// TS.
			if (Device.softVer < 16973829 && Device.id != Device.PID.Panel)
			{
				for (int j = 0; j < 8; j++)
				{
					diocfg[j].control.enabled = 1;
					diocfg[j].control.id = DIO.TDIOID.idTU;
					diocfg[j].control.description = "";
					diocfg[j].tu.mode = -1;
					diocfg[j].tu.index_unused = 0;
					diocfg[j].tu.extDevIndex = (byte)(j / 2);
					diocfg[j].tu.indexTU = (byte)(j & 1);
				}
				for (int k = 8; k < 16; k++)
				{
					diocfg[k].control.enabled = 1;
					diocfg[k].control.id = DIO.TDIOID.idTS;
					diocfg[k].control.description = "";
					diocfg[k].ts.hw = 1;
					diocfg[k].ts.hw_ts = (byte)(k - 8);
					diocfg[k].ts.power_type = -1;
				}
				for (int l = 16; l < 22; l++)
				{
					diocfg[l].control.enabled = 1;
					diocfg[l].control.id = DIO.TDIOID.idSetpoint;
					diocfg[l].control.description = "";
					diocfg[l].sp.sourse = -1;
				}
				for (int m = 22; m < 32; m++)
				{
					diocfg[m].control.enabled = 1;
					diocfg[m].control.id = DIO.TDIOID.idTS;
					diocfg[m].control.description = "";
					diocfg[m].ts.hw = 0;
					diocfg[m].ts.extDevIndex = -1;
					diocfg[m].ts.extTSIndex = (byte)(m - 22);
				}
			}
			else
			{
				int requestIndex = 0;
				int dioIndex = 0;
				bool polling = started;
				// Each frame asks for four 36-byte configurations (18 registers each) with four
				// 7-byte file-record sub-requests. The loop checks started, so a stop of polling
				// interrupts it between frames; a read made while idle, as the DIO journal's,
				// runs to the end.
				while (requestIndex < 32 && started == polling)
				{
					int length = 0;
					frame[length++] = 1;
					frame[length++] = 20;
					frame[length++] = 28;
					for (int n = 0; n < 4; n++)
					{
						frame[length++] = 6;
						frame[length++] = 0;
						frame[length++] = 2;
						frame[length++] = 0;
						frame[length++] = (byte)requestIndex;
						frame[length++] = 0;
						frame[length++] = 18;
						requestIndex++;
					}
					if (!WriteModbus(frame, length))
					{
						OnFailure();
						return;
					}
					bytesSent += length + 2;
					if (!ReadModbus(frame, out length))
					{
						OnFailure();
						return;
					}
					bytesRead += length;
					// The reply must be 157 bytes: 3 header bytes, four 38-byte sub-responses
					// (length, reference type, 36 config bytes) and 2 trailing bytes. Any failure
					// returns before the grid refresh, leaving the grid as it was.
					if (length != 157)
					{
						return;
					}
					for (int slot = 0; slot < 4; slot++)
					{
						// The config of slot s starts at 5 + 38s, that is at 5, 43, 81 and 119.
						Array.Copy(frame, 5 + (config.Length + 2) * slot, config, 0, config.Length);
						// Each slot starts as idNone, then SetDIOCfg decodes its 36 bytes into the
						// entry.
						diocfg[dioIndex].control.id = DIO.TDIOID.idNone;
						DIO.DIOMethods.SetDIOCfg(config, ref diocfg[dioIndex]);
						diocfg[dioIndex].control.description = "";
						// A name is fetched only for enabled entries with a type and a nonzero
						// description index, at one extra request each.
						if (diocfg[dioIndex].control.enabled != 0 && diocfg[dioIndex].control.id != DIO.TDIOID.idNone && diocfg[dioIndex].control.descrIndex != 0)
						{
							diocfg[dioIndex].control.description = ReadDioName(dioIndex);
						}
						dioIndex++;
					}
				}
			}
			dgDIO.SuspendLayout();
			for (int row = 0; row < 32; row++)
			{
				string dioName = GetDioName(row);
				dgDIO.Rows[row].Cells[0].Value = (row + 1).ToString();
				dgDIO.Rows[row].Cells[1].Value = dioName;
				dgDIO.Rows[row].Cells[2].Value = "";
				dgDIO.Rows[row].Cells[3].Value = "";
				dgDIO.Rows[row].Cells[4].Value = diocfg[row].control.description;
				foreach (DataGridViewCell cell in dgDIO.Rows[row].Cells)
				{
					// Disabled and ERROR rows are grey; the others alternate colours as in the
					// constructor.
					if (dioName == "Disabled" || dioName == "ERROR")
					{
						cell.Style.BackColor = Color.FromArgb(208, 208, 208);
					}
					else
					{
						cell.Style.BackColor = (((row & 1) == 0) ? Color.FromArgb(220, 240, 255) : Color.FromArgb(255, 255, 255));
					}
				}
				// State and quality of -1 differ from any value read, so PrintDIO repaints every
				// row. newDIOState quality stays -1 until ReadDioData or ReadMetersPanel fills it.
				lastDIOState[row].state = -1;
				lastDIOState[row].quality = -1;
				lastDIOState[row].type = -1;
				lastDIOState[row].description = "";
				newDIOState[row].state = -1;
				newDIOState[row].quality = -1;
				newDIOState[row].type = -1;
				newDIOState[row].description = "";
			}
			dgDIO.ResumeLayout();
		}

		/// <summary>
		/// Reads eight registers (bytes 158, 32) holding the AC voltages of the hardware inputs
		/// into newACTS, each register high byte first, so bytes 0x01, 0x2C give 300. Only a
		/// 21-byte reply is used; any other length zeroes all eight. RunTest calls it while the
		/// service tab is shown, and ReadDioData calls it as well.
		/// </summary>
		private void ReadAcTs()
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 158;
			frame[3] = 32;
			frame[4] = 0;
			frame[5] = 8;
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return;
			}
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return;
			}
			bytesRead += count;
			if (count != 21)
			{
				for (int i = 0; i < 8; i++)
				{
					newACTS[i] = 0;
				}
				return;
			}
			for (int j = 0; j < 8; j++)
			{
				ushort value = frame[3 + j * 2];
				value = (ushort)(value * 256);
				value = (ushort)(value + frame[4 + j * 2]);
				newACTS[j] = value;
			}
		}

		/// <summary>
		/// Reads the 32-bit DIO quality mask (two registers at bytes 158, 65) into newDIOState,
		/// then the AC voltages through ReadAcTs. Old firmware and Panels are skipped; Panels get
		/// their quality from ReadMetersPanel.
		/// </summary>
		private void ReadDioData()
		{
			byte[] frame = new byte[256];
			if (Device.softVer < 16973829 || Device.id == Device.PID.Panel)
			{
				return;
			}
			frame[0] = 1;
			frame[1] = 100;
			frame[2] = 158;
			frame[3] = 65;
			frame[4] = 0;
			frame[5] = 2;
			if (!WriteModbus(frame, 6))
			{
				OnFailure();
				return;
			}
			bytesSent += 8L;
			if (!ReadModbus(frame, out var count))
			{
				OnFailure();
				return;
			}
			bytesRead += count;
			// A reply other than 9 bytes keeps the previous qualities and skips the AC read.
			if (count != 9)
			{
				return;
			}
			// The first register is the low 16 bits, each register high byte first. Bytes 00 01 80
			// 00 give 0x80000001, meaning DIO 1 and DIO 32 are valid.
			ulong qualityMask = frame[4];
			qualityMask |= (ulong)frame[3] << 8;
			qualityMask |= (ulong)frame[6] << 16;
			qualityMask |= (ulong)frame[5] << 24;
			for (int i = 0; i < 32; i++)
			{
				newDIOState[i].quality = (((qualityMask & (1uL << i)) != 0L) ? 1 : 0);
			}
			ReadAcTs();
		}

		/// <summary>
		/// Polling loop on its own thread, started by BtnStartTest_Click. Each pass reads the
		/// meters, updates the graph data and the time shift, does the reads for the visible tab
		/// and the statistics, then sleeps 10 ms. When started is cleared it closes the device and
		/// sets testEnd.
		/// </summary>
		private void RunTest()
		{
			// A 1 ms timer resolution keeps the 10 ms sleep close to 10 ms; it is released after
			// the loop.
			TimeBeginPeriod(1);
			graphTab1.SetStartPoint();
			// testEnd false tells the stop branch of BtnStartTest_Click to wait for this loop.
			testEnd = false;
			while (started)
			{
				if (Device.id == Device.PID.Panel)
				{
					// A failed meter read skips the rest of the pass without sleeping; OnFailure
					// ends the loop after three failures in a row.
					if (!ReadMetersPanel())
					{
						continue;
					}
				}
				else if (!ReadMeters())
				{
					continue;
				}
				graphTab1.UpdateMetersData(modbusData);
				// On USB, 5 ms are added to the device milliseconds before the carry below, so 997
				// becomes 1002, then one more second and 2 ms.
				if (Config.connect == ConnectType.USB)
				{
					modbusData.ms += 5;
				}
				if (modbusData.ms >= 1000)
				{
					modbusData.time++;
					modbusData.ms -= 1000;
				}
				// Device time is seconds since the epoch plus milliseconds; delta_ms is positive
				// when the device clock runs ahead of the PC.
				DateTime utcNow = DateTime.UtcNow;
				stamp = UtcStart.AddSeconds(modbusData.time + modbusData.ms / 1000.0);
				delta_ms = (int)stamp.Subtract(utcNow).TotalMilliseconds;
				if (show_graph)
				{
					if (Device.id == Device.PID.Panel)
					{
						ReadSamplesPanel();
					}
					else
					{
						ReadSamples();
					}
				}
				// Vectors are read on every pass, not only on the graph tab, because ReadVectors
				// also sets the phase angles that PrintData shows.
				ReadVectors();
				if (show_service)
				{
					ReadAcTs();
				}
				if (show_dio)
				{
					ReadDioData();
				}
				if (show_energy)
				{
					ReadEnergy();
				}
				// Statistics are read on every pass, whatever tab is shown.
				ReadStatistic();
				Thread.Sleep(10);
			}
			CloseDevice();
			testEnd = true;
			TimeEndPeriod(1);
		}

		/// <summary>
		/// Toggles polling. Start resets the counters, opens the device, locks the controls, reads
		/// coefficients, DIO configuration and angle type on the UI thread, then launches RunTest.
		/// Stop clears started, waits for RunTest to finish and closes the device; TimerTick then
		/// unlocks the controls.
		/// </summary>
		private void BtnStartTest_Click(object sender, EventArgs e)
		{
			if (!started)
			{
				text_update = DateTime.Now;
				stat_update = DateTime.Now;
				bytesSent = 0L;
				bytesRead = 0L;
				errorCount = 0;
				sumErrorCount = 0;
				try
				{
					OpenDevice();
				}
				catch (Exception ex)
				{
					Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				btnStartTest.Text = Locale.MainForm.BtStopText;
				started = true;
				foreach (Button button in buttons)
				{
					button.Enabled = false;
				}
				btCfg.Enabled = false;
				cbDevice.Enabled = false;
				btUpdate.Enabled = false;
				// These reads run before the worker starts, so ReadMeters sees coeffs and
				// angle_type from its first pass.
				ReadCoeffInfo();
				ReadDioConfig();
				GetAngleType();
				startTime = DateTime.Now;
				Thread thread = new Thread(RunTest);
				thread.Start();
				// The timer drives rendering on the UI thread; the designer also enables it.
				timer.Enabled = true;
				app_log.add_record("Data polling started");
			}
			else
			{
				started = false;
				// Blocks the UI thread in 10 ms steps until RunTest sets testEnd.
				while (!testEnd)
				{
					Thread.Sleep(10);
				}
				CloseDevice();
				app_log.add_record("Data polling stopped");
			}
		}

		/// <summary>
		/// Updates the state and quality cells of the DIO grid from modbusData.DIO, newACTS and
		/// newDIOState, writing a cell only when its value has changed since the last pass.
		/// PrintData calls it while the DIO tab is shown.
		/// </summary>
		private void PrintDIO()
		{
			for (int i = 0; i < 32; i++)
			{
				if (diocfg[i].control.id == DIO.TDIOID.idNone || diocfg[i].control.enabled == 0)
				{
					continue;
				}
				int partner;
				// Channels pair up as 0–1, 2–3 and so on; partner is the other member of the pair,
				// used for double-point colouring.
				if ((i & 1) == 0)
				{
					partner = i + 1;
				}
				else
				{
					partner = i - 1;
				}
				int state = (((modbusData.DIO & (1uL << i)) != 0L) ? 1 : 0);
				int partnerState = (((modbusData.DIO & (1uL << partner)) != 0L) ? 1 : 0);
				// The state cell reads ON or OFF, red for 1 and green for 0. AC hardware TS also
				// show the voltage, unless the power type is -1 and the voltage is 0.
				if (lastDIOState[i].state != state)
				{
					lastDIOState[i].state = state;
					DataGridViewCell stateCell = dgDIO.Rows[i].Cells[2];
					string stateText = ((state != 0) ? "ON" : "OFF");
					if (diocfg[i].control.id == DIO.TDIOID.idTS && diocfg[i].ts.hw != 0 && diocfg[i].ts.power_type != 0)
					{
						int hw_ts = diocfg[i].ts.hw_ts;
						if (hw_ts < lastACTS.Length && (diocfg[i].ts.power_type != -1 || newACTS[hw_ts] != 0))
						{
							stateText = stateText + " " + newACTS[hw_ts] + "V";
						}
					}
					stateCell.Value = stateText;
					if (state == 1)
					{
						stateCell.Style.BackColor = Color.FromArgb(255, 16, 16);
					}
					else
					{
						stateCell.Style.BackColor = Color.FromArgb(16, 255, 16);
					}
					// Double-point channels: equal states in a pair paint both cells yellow, and
					// differing states repaint both cells in their own colours.
					if (diocfg[i].ts.dpProcess != 0)
					{
						if (state == partnerState)
						{
							stateCell.Style.BackColor = Color.FromArgb(255, 255, 16);
							stateCell = dgDIO.Rows[partner].Cells[2];
							stateCell.Style.BackColor = Color.FromArgb(255, 255, 16);
						}
						else
						{
							if (state == 1)
							{
								stateCell.Style.BackColor = Color.FromArgb(255, 16, 16);
							}
							else
							{
								stateCell.Style.BackColor = Color.FromArgb(16, 255, 16);
							}
							stateCell = dgDIO.Rows[partner].Cells[2];
							if (partnerState == 1)
							{
								stateCell.Style.BackColor = Color.FromArgb(255, 16, 16);
							}
							else
							{
								stateCell.Style.BackColor = Color.FromArgb(16, 255, 16);
							}
						}
					}
				}
				// A voltage change on its own also rewrites the state text, and the shown value is
				// then stored in lastACTS.
				if (diocfg[i].control.id == DIO.TDIOID.idTS && diocfg[i].ts.hw != 0 && diocfg[i].ts.power_type != 0)
				{
					int hw_ts = diocfg[i].ts.hw_ts;
					if (hw_ts < lastACTS.Length && lastACTS[hw_ts] != newACTS[hw_ts])
					{
						string stateText = (((modbusData.DIO & (1uL << i)) != 0L) ? "ON" : "OFF");
						if (diocfg[i].ts.power_type != -1 || newACTS[hw_ts] != 0)
						{
							stateText = stateText + " " + newACTS[hw_ts] + "V";
						}
						dgDIO.Rows[i].Cells[2].Value = stateText;
						lastACTS[hw_ts] = newACTS[hw_ts];
					}
				}
				// Quality 0 shows Invalid on red; quality 1 shows OK on the row's normal colour.
				int quality = newDIOState[i].quality;
				if (lastDIOState[i].quality != quality)
				{
					lastDIOState[i].quality = quality;
					DataGridViewCell qualityCell = dgDIO.Rows[i].Cells[3];
					qualityCell.Value = ((quality == 0) ? "Invalid" : "OK");
					if (quality == 1)
					{
						if ((i & 1) == 0)
						{
							qualityCell.Style.BackColor = Color.FromArgb(220, 240, 255);
						}
						else
						{
							qualityCell.Style.BackColor = Color.FromArgb(255, 255, 255);
						}
					}
					else
					{
						qualityCell.Style.BackColor = Color.FromArgb(255, 64, 64);
					}
				}
			}
		}

		/// <summary>
		/// Renders the measurement tab text from modbusData, the traffic counters and the device
		/// timestamp, at most once per 100 ms, then the DIO and diagnostic tabs when they are
		/// shown. Units come from the coeffs unit codes, and the power-factor label and format from
		/// Device.angle_type.
		/// </summary>
		private void PrintData()
		{
			// External values that were not read are NaN and print as "-".
			string printExt(float val)
			{
				return (!float.IsNaN(val)) ? $"{val,-20:0.000}" : "-";
			}
			DateTime now = DateTime.Now;
			TimeSpan timeSpan = now.Subtract(text_update);
			// If the clock is set back, the difference turns negative; resetting text_update stops
			// rendering from being held off until the clock catches up.
			if (timeSpan.TotalMilliseconds < 0.0)
			{
				text_update = DateTime.Now;
			}
			now = DateTime.Now;
			timeSpan = now.Subtract(text_update);
			if (timeSpan.TotalMilliseconds < 100.0)
			{
				return;
			}
			text_update = DateTime.Now;
			timeSpan = startTime.Subtract(DateTime.Now);
			// Milliseconds since start; speed is in bytes per second, so 5000 bytes over 2000 ms
			// gives 2500.
			long totalMilliseconds = -(int)timeSpan.TotalMilliseconds;
			int speed;
			if (totalMilliseconds != 0)
			{
				speed = (int)((bytesSent + bytesRead) * 1000 / totalMilliseconds);
			}
			else
			{
				speed = 0;
			}
			// Unit codes 0 to 2 give plain, kilo or mega units; an unknown code prints no unit.
			string unitU = coeffs.UUnit switch
			{
				0 => Locale.Units.V,
				1 => Locale.Units.PrefixKilo + Locale.Units.V,
				2 => Locale.Units.PrefixMega + Locale.Units.V,
				_ => "",
			};
			string unitI = coeffs.IUnit switch
			{
				0 => Locale.Units.A,
				1 => Locale.Units.PrefixKilo + Locale.Units.A,
				2 => Locale.Units.PrefixMega + Locale.Units.A,
				_ => "",
			};
			// Power codes go up to tera; an unknown code leaves P, Q and S without units.
			string prefixP = coeffs.PUnit switch
			{
				0 => "",
				1 => Locale.Units.PrefixKilo,
				2 => Locale.Units.PrefixMega,
				3 => Locale.Units.PrefixGiga,
				4 => Locale.Units.PrefixTera,
				_ => null,
			};
			string unitP;
			string unitQ;
			string unitS;
			if (prefixP != null)
			{
				unitP = prefixP + Locale.Units.Watt;
				unitQ = prefixP + Locale.Units.Var;
				unitS = prefixP + Locale.Units.VA;
			}
			else
			{
				unitP = "";
				unitQ = "";
				unitS = "";
			}
			StringBuilder stringBuilder = new StringBuilder();
			Modbus.Data data = modbusData;
			stringBuilder.Append($"{Locale.MetersTable.HeadTx + ":",-17}\t{bytesSent}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.HeadRx + ":",-17}\t{bytesRead}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.HeadErrors + ":",-17}\t{sumErrorCount}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.HeadSpeed + ":",-17}\t{speed} {Locale.Units.Bps}\r\n");
			stringBuilder.AppendLine();
			stringBuilder.Append("      \t");
			stringBuilder.Append(Locale.MetersTable.Phase + " A/AB\t");
			stringBuilder.Append(Locale.MetersTable.Phase + " B/BC\t");
			stringBuilder.Append(Locale.MetersTable.Phase + " C/CA\t");
			stringBuilder.Append(Locale.MetersTable.Average + "\t");
			stringBuilder.Append(Locale.MetersTable.Units + "\r\n");
			stringBuilder.AppendLine();
			stringBuilder.Append(string.Format("I \t{0:0.0000}\t\t{1:0.0000}\t\t{2:0.0000}\t\t{3:0.0000}\t\t{4}\r\n", data.Ia, data.Ib, data.Ic, data.I, unitI));
			stringBuilder.Append(string.Format("U \t{0:0.00}\t\t{1:0.00}\t\t{2:0.00}\t\t{3:0.00}\t\t{4}\r\n", data.Ua, data.Ub, data.Uc, data.U, unitU));
			stringBuilder.Append(string.Format("UL\t{0:0.00}\t\t{1:0.00}\t\t{2:0.00}\t\t{3:0.00}\t\t{4}\r\n", data.Uab, data.Ubc, data.Uca, data.Ul, unitU));
			stringBuilder.Append(string.Format("P \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Pa, data.Pb, data.Pc, data.P, unitP));
			stringBuilder.Append(string.Format("Q \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Qa, data.Qb, data.Qc, data.Q, unitQ));
			stringBuilder.Append(string.Format("S \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Sa, data.Sb, data.Sc, data.S, unitS));
			stringBuilder.AppendLine();
			stringBuilder.Append(string.Format("I1 \t{0:0.0000}\t\t{1:0.0000}\t\t{2:0.0000}\t\t{3:0.0000}\t\t{4}\r\n", data.Ia1, data.Ib1, data.Ic1, data.I1, unitI));
			stringBuilder.Append(string.Format("U1 \t{0:0.00}\t\t{1:0.00}\t\t{2:0.00}\t\t{3:0.00}\t\t{4}\r\n", data.Ua1, data.Ub1, data.Uc1, data.U1, unitU));
			stringBuilder.Append(string.Format("UL1\t{0:0.00}\t\t{1:0.00}\t\t{2:0.00}\t\t{3:0.00}\t\t{4}\r\n", data.Uab1, data.Ubc1, data.Uca1, data.Ul1, unitU));
			stringBuilder.Append(string.Format("P1 \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Pa1, data.Pb1, data.Pc1, data.P1, unitP));
			stringBuilder.Append(string.Format("Q1 \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Qa1, data.Qb1, data.Qc1, data.Q1, unitQ));
			stringBuilder.Append(string.Format("S1 \t{0:0.0}\t\t{1:0.0}\t\t{2:0.0}\t\t{3:0.0}\t\t{4}\r\n", data.Sa1, data.Sb1, data.Sc1, data.S1, unitS));
			// angle_type 1 uses the label tg, 2 uses φ with two decimals, and anything else cos.
			string angleName = "cos";
			string format = "0.000";
			if (Device.angle_type == 1)
			{
				angleName = "tg";
			}
			if (Device.angle_type == 2)
			{
				angleName = "φ";
				format = "0.00";
			}
			float angleAB = modbusData.angleAB;
			if (float.IsNaN(angleAB))
			{
				angleAB = 0f;
			}
			float angleBC = modbusData.angleBC;
			if (float.IsNaN(angleBC))
			{
				angleBC = 0f;
			}
			float angleCA = modbusData.angleCA;
			if (float.IsNaN(angleCA))
			{
				angleCA = 0f;
			}
			string cosA = modbusData.cosa.ToString(format);
			string cosB = modbusData.cosb.ToString(format);
			string cosC = modbusData.cosc.ToString(format);
			string cosAvg = modbusData.cos.ToString(format);
			stringBuilder.AppendLine();
			stringBuilder.Append($"{angleName}(A) \t{cosA}\t\tφ(Uab)  \t{angleAB:0.00}\t\tWP+  \t{modbusData.WPp:0.0}\r\n");
			stringBuilder.Append($"{angleName}(B) \t{cosB}\t\tφ(Ubc)  \t{angleBC:0.00}\t\tWP-  \t{modbusData.WPm:0.0}\r\n");
			stringBuilder.Append($"{angleName}(C) \t{cosC}\t\tφ(Uca)  \t{angleCA:0.00}\t\tWQ+  \t{modbusData.WQp:0.0}\r\n");
			stringBuilder.Append($"{angleName} {Locale.MetersTable.Avg}\t{cosAvg}\t\t        \t        \t\tWQ-  \t{modbusData.WQm:0.0}\r\n");
			stringBuilder.AppendLine();
			stringBuilder.Append($"F, {Locale.Units.Hz}\t{modbusData.F:0.000}\t\tT, °C\t{modbusData.T:0.0}\r\n");
			stringBuilder.AppendLine();
			stringBuilder.Append($"{Locale.MetersTable.Ku}U\t{modbusData.KuU:0.000}\t\tU0\t{modbusData.Uz:0.00}\t\tI0\t{modbusData.Iz:0.000}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.Ku}I\t{modbusData.KuI:0.000}\t\tU1\t{modbusData.Up:0.00}\t\tI1\t{modbusData.Ip:0.000}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.Kd}U\t{modbusData.KdU:0.000}\t\tU2\t{modbusData.Un:0.00}\t\tI2\t{modbusData.In:0.000}\r\n");
			stringBuilder.Append($"{Locale.MetersTable.Kd}I\t{modbusData.KdI:0.000}\r\n");
			stringBuilder.Append($"THD\t{modbusData.THD:0.000}\t\tP0\t{modbusData.P0:0.0}\t\tQ0\t{modbusData.Q0:0.0}\r\n");
			stringBuilder.AppendLine();
			// Device-specific block: older ENIP2M, SFP and Monster firmware show four extra
			// values, KP shows three labelled La to Lc, and ids outside the listed ones get a
			// warning line.
			switch (Device.id)
			{
			case Device.PID.ENIP2M:
			case Device.PID.SFP:
			case Device.PID.Monster:
				if (Device.softVer < 50331658)
				{
					stringBuilder.Append(Locale.Brand.DeviceNameEnmv + "-2\r\n");
					stringBuilder.Append($"Ua\t{modbusData.E_Ua:0.00}\t\tUb\t{modbusData.E_Ub:0.00}\t\tUc\t{modbusData.E_Uc:0.00}\r\n");
					stringBuilder.Append($"I0\t{modbusData.E_I0:0.0000}\r\n\r\n");
				}
				break;
			case Device.PID.KP:
				stringBuilder.Append($"La\t{modbusData.E_Ua:0.00}\t\tLb\t{modbusData.E_Ub:0.00}\t\tLc\t{modbusData.E_Uc:0.00}\r\n\r\n");
				break;
			case Device.PID.Panel:
				break;
			default:
				stringBuilder.AppendLine("Unknown device type! (print_data)");
				break;
			}
			// External values appear for Panels and for firmware that reads them.
			if (Device.id == Device.PID.Panel || Device.softVer >= 50331658)
			{
				stringBuilder.Append(Locale.MetersTable.ExtDevices + "\r\n");
				stringBuilder.Append("Ext1\t" + printExt(modbusData.Ext1) + " \tExt5\t" + printExt(modbusData.Ext5) + " \tExt9\t" + printExt(modbusData.Ext9) + "\r\n");
				stringBuilder.Append("Ext2\t" + printExt(modbusData.Ext2) + " \tExt6\t" + printExt(modbusData.Ext6) + " \tExt10\t" + printExt(modbusData.Ext10) + "\r\n");
				stringBuilder.Append("Ext3\t" + printExt(modbusData.Ext3) + " \tExt7\t" + printExt(modbusData.Ext7) + " \r\n");
				stringBuilder.Append("Ext4\t" + printExt(modbusData.Ext4) + " \tExt8\t" + printExt(modbusData.Ext8) + " \r\n");
			}
			stringBuilder.AppendLine();
			// Timestamp with three-digit milliseconds and the device-minus-PC shift.
			stringBuilder.Append($"{Locale.MetersTable.TimeStamp}:\t{stamp}:{modbusData.ms:000}\t{Locale.MetersTable.TimeShift}: {delta_ms:0}\r\n");
			tbStatus.Text = stringBuilder.ToString();
			if (show_dio)
			{
				PrintDIO();
			}
			if (show_statistic)
			{
				PrintDiagnostic();
			}
		}

		/// <summary>
		/// Runs every 10 ms on the UI thread and copies a pending status text to the status bar.
		/// While idle, it restores the start button and controls once after polling ends, however
		/// it ended; while polling, it renders the text, the energy table and the graph.
		/// </summary>
		private void TimerTick(object sender, EventArgs e)
		{
			if (Program.statusTextUpdate)
			{
				Program.statusTextUpdate = false;
				lStatus.Text = Program.statusText;
			}
			if (!started)
			{
				// A start button that does not yet show the start text marks the first tick after
				// polling ended.
				if (btnStartTest.Text != Locale.MainForm.BtStartText)
				{
					btnStartTest.Text = Locale.MainForm.BtStartText;
					foreach (Button button in buttons)
					{
						button.Enabled = true;
					}
					btCfg.Enabled = true;
					if (Config.connect != ConnectType.COM)
					{
						btCfg.Enabled = true;
						cbDevice.Enabled = true;
					}
					btUpdate.Enabled = true;
				}
				return;
			}
			PrintData();
			if (show_energy)
			{
				energyTab1.UpdateTable();
			}
			graphTab1.GraphDraw();
		}

		/// <summary>
		/// Handles two messages before normal processing. A device change rescans the USB list when
		/// idle and when scanning is allowed, which MainForm_Load turns on at its end. A
		/// free-connection broadcast from another process naming the path this instance polls stops
		/// polling.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			if (msg.Msg == WM_DEVICECHANGE)
			{
				Trace.WriteLine(msg);
				if (!started && Config.connect == ConnectType.USB && Device.scanWndProcEnabled)
				{
					ScanDevices();
				}
			}
			if (msg.Msg == WM_ES_FREE_CONNECTION && msg.WParam != (IntPtr)PROCESS_ID && started && msg.LParam == (IntPtr)deviceHash)
			{
				started = false;
			}
			base.WndProc(ref msg);
		}

		/// <summary>
		/// Sends one output command for the DIO chosen in the up-down control (1 to 32, sent as 0
		/// to 31) after opening the device and logging in. It then closes the device and appends
		/// the result to the command log.
		/// </summary>
		private void BtTU_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			int dioIndex = (int)udTUDIOIndex.Value - 1;
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			try
			{
				Authorize();
			}
			catch (Exception ex)
			{
				CloseDevice();
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			byte coil = (byte)dioIndex;
			int count;
			// Old ENIP2M and Monster firmware get standard function 5 (write single coil) with the
			// DIO index as the coil and value 0xFF00, which means on; no direction or duration is
			// sent.
			if ((Device.id == Device.PID.ENIP2M || Device.id == Device.PID.Monster) && Device.softVer < 16777219)
			{
				frame[0] = 1;
				frame[1] = 5;
				frame[2] = 0;
				frame[3] = coil;
				frame[4] = byte.MaxValue;
				frame[5] = 0;
				count = 6;
			}
			else
			{
				// Otherwise function 101 writes one register of 2 bytes at bytes 156, 65: the
				// index with the direction flag, then the duration in seconds from udTimeTU (0 to
				// 255).
				frame[0] = 1;
				frame[1] = 101;
				frame[2] = 156;
				frame[3] = 65;
				frame[4] = 0;
				frame[5] = 1;
				frame[6] = 2;
				frame[7] = (byte)dioIndex;
				// The newer command packs the DIO index and the close flag into one byte. Below
				// 2.5.0.7 there are 4 index bits and the flag is bit 4; otherwise there are 7
				// index bits and the flag is bit 7. Closing DIO 3 gives 0x82.
				if (Device.softVer < 33882119)
				{
					frame[7] &= 0xF;
					if (rbSetTU.Checked)
					{
						frame[7] |= 0x10;
					}
				}
				else
				{
					frame[7] &= 0x7F;
					if (rbSetTU.Checked)
					{
						frame[7] |= 0x80;
					}
				}
				frame[8] = (byte)udTimeTU.Value;
				count = 9;
			}
			// The log prefix labels even indexes ON and odd indexes OFF.
			string logPrefix = $"{Locale.MainForm.DO} {((dioIndex % 2 == 0) ? "ON" : "OFF")} (DIO {dioIndex + 1}):\t";
			if (!WriteModbus(frame, count))
			{
				CloseDevice();
				tbTULog.Text = tbTULog.Text + logPrefix + Locale.Errors.TuReqFiled + "\r\n";
				return;
			}
			// The reply wait is raised to 5000 ms before reading.
			Device.SetReadTimeout(5000);
			int replyLength;
			if (!ReadModbus(frame, out replyLength))
			{
				CloseDevice();
				tbTULog.Text = tbTULog.Text + logPrefix + Locale.Errors.TuAnsFiled + "\r\n";
				return;
			}
			CloseDevice();
			// For an exception reply, codes 1, 2 and 4 are the standard Modbus exception codes for
			// illegal function, illegal data address and device failure; other codes are printed
			// with their number.
			if ((frame[1] & 0x80) != 0)
			{
				switch (frame[2])
				{
				case 1:
					tbTULog.Text = tbTULog.Text + logPrefix + Locale.Errors.TuCmdBad + "\r\n";
					break;
				case 2:
					tbTULog.Text = tbTULog.Text + logPrefix + Locale.Errors.TuAdrNotFound + "\r\n";
					break;
				case 4:
					tbTULog.Text = tbTULog.Text + logPrefix + Locale.Errors.TuCmdFiled + "\r\n";
					break;
				default:
					tbTULog.Text += $"{logPrefix}{Locale.Errors.TuErr} ({frame[2]})\r\n";
					break;
				}
			}
			else
			{
				tbTULog.Text = tbTULog.Text + logPrefix + Locale.MainForm.TuDone + "\r\n";
			}
		}

		/// <summary>
		/// Moves the caret to the end and scrolls, so appended lines stay in view.
		/// </summary>
		private void TbTULog_TextChanged(object sender, EventArgs e)
		{
			tbTULog.SelectionStart = tbTULog.Text.Length;
			tbTULog.ScrollToCaret();
		}

		/// <summary>
		/// Reads quantity DIO journal records, starting at read_count, with one function 20
		/// request. Each record gets its own sub-request (file 0, the record number, recordSize/2
		/// registers); the records are decoded into rec and read_count is advanced. Records are 16
		/// bytes on newer firmware, with a quality mask, and 12 on older firmware. Returns false on
		/// any error and shows a message for malformed replies.
		/// </summary>
		private bool ReadTsRecords(TTSrec[] rec, ref int read_count, int quantity)
		{
			byte[] frame = new byte[256];
			int recordSize;
			if (Device.softVer >= 33554438)
			{
				recordSize = 16;
			}
			else
			{
				recordSize = 12;
			}
			frame[0] = 1;
			frame[1] = 20;
			frame[2] = (byte)(7 * quantity);
			int pos = 3;
			int part = 0;
			while (part < quantity)
			{
				frame[pos++] = 6;
				frame[pos++] = 0;
				frame[pos++] = 0;
				frame[pos++] = (byte)((read_count + part) >> 8);
				frame[pos++] = (byte)(read_count + part);
				frame[pos++] = 0;
				frame[pos++] = (byte)(recordSize / 2);
				// Each sub-request takes 7 bytes, so at most 35 fit (3 + 7·35 = 248); a 36th would
				// reach 255 and aborts the request.
				if (pos >= 250)
				{
					Program.Message(Locale.Errors.BadRequest, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				part++;
			}
			if (!WriteModbus(frame, pos))
			{
				return false;
			}
			if (!ReadModbus(frame, out var count))
			{
				return false;
			}
			// Expected length is 3 header bytes, plus a length byte, a reference type and the
			// record for each record, plus 2 trailing bytes. Ten 16-byte records give 10·18 + 5 =
			// 185.
			if (count != quantity * (recordSize + 2) + 5)
			{
				Program.Message(Locale.Errors.WrongAnsLen, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			pos = 3;
			int recIndex = read_count;
			while (recIndex < read_count + quantity)
			{
				if (frame[pos++] != recordSize + 1)
				{
					Program.Message(Locale.Errors.IncorrectAns, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				if (frame[pos++] != 6)
				{
					Program.Message(Locale.Errors.IncorrectAns, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				// Record fields are little-endian: the DIO state mask, the quality mask when
				// present, a 2-byte event word, milliseconds, then seconds.
				rec[recIndex].DIO = frame[pos++];
				rec[recIndex].DIO |= (uint)(frame[pos++] << 8);
				rec[recIndex].DIO |= (uint)(frame[pos++] << 16);
				rec[recIndex].DIO |= (uint)(frame[pos++] << 24);
				if (Device.softVer >= 33554438)
				{
					rec[recIndex].quality = frame[pos++];
					rec[recIndex].quality |= (uint)(frame[pos++] << 8);
					rec[recIndex].quality |= (uint)(frame[pos++] << 16);
					rec[recIndex].quality |= (uint)(frame[pos++] << 24);
				}
				else
				{
					// Without a quality mask in the record every DIO counts as valid.
					rec[recIndex].quality = uint.MaxValue;
				}
				// Old event word: bit 15 is device off, bit 14 external unsync, bit 13 no time,
				// and bits 0 to 4 the DIO index. The index is mapped to a type by the fixed old
				// layout, and reserv carries the position within its group.
				if (Device.softVer < 16973829)
				{
					int word = frame[pos++];
					word |= frame[pos++] << 8;
					if ((word & 0x8000) != 0)
					{
						rec[recIndex].flagOFF = 1;
					}
					if ((word & 0x4000) != 0)
					{
						rec[recIndex].flagExtUnsync = 1;
					}
					if ((word & 0x2000) != 0)
					{
						rec[recIndex].flagExtNoTime = 1;
					}
					rec[recIndex].index = word & 0x1F;
					if (rec[recIndex].index < 8)
					{
						rec[recIndex].ID = (int)DIO.TDIOID.idTU;
						rec[recIndex].reserv = rec[recIndex].index;
					}
					else if (rec[recIndex].index < 16)
					{
						rec[recIndex].ID = (int)DIO.TDIOID.idTS;
						rec[recIndex].reserv = rec[recIndex].index - 8;
					}
					else if (rec[recIndex].index < 22)
					{
						rec[recIndex].ID = (int)DIO.TDIOID.idSetpoint;
					}
					else
					{
						rec[recIndex].ID = (int)DIO.TDIOID.idTS;
						rec[recIndex].reserv = 128;
					}
				}
				else
				{
					// New event word: in the low byte, bits 0 to 2 are the type id and bits 3 to 7
					// the DIO index, so 0x52 gives id 2 and index 10. In the high byte, bits 0 to
					// 2 are the three flags and the rest is reserv.
					rec[recIndex].ID = frame[pos] & 7;
					rec[recIndex].index = frame[pos] >> 3;
					pos++;
					rec[recIndex].flagOFF = (((frame[pos] & 1) != 0) ? 1 : 0);
					rec[recIndex].flagExtUnsync = (((frame[pos] & 2) != 0) ? 1 : 0);
					rec[recIndex].flagExtNoTime = (((frame[pos] & 4) != 0) ? 1 : 0);
					rec[recIndex].reserv = frame[pos] >> 3;
					pos++;
				}
				rec[recIndex].ms = frame[pos++];
				rec[recIndex].ms |= (ushort)(frame[pos++] << 8);
				// Bit 15 of the millisecond field marks a bad time; only the low 10 bits (0 to
				// 1023) are kept.
				if ((rec[recIndex].ms & 0x8000) != 0)
				{
					rec[recIndex].flagTimeBad = 1;
				}
				rec[recIndex].ms = (ushort)(rec[recIndex].ms & 0x3FF);
				rec[recIndex].sec = frame[pos++];
				rec[recIndex].sec |= (uint)(frame[pos++] << 8);
				rec[recIndex].sec |= (uint)(frame[pos++] << 16);
				rec[recIndex].sec |= (uint)(frame[pos++] << 24);
				recIndex++;
			}
			read_count += quantity;
			return true;
		}

		/// <summary>
		/// Reads the whole DIO journal into dgLog. It gets the record count (function 3 at bytes
		/// 234, 99), reads the records in batches of ten, reads DIO names through ReadDioConfig,
		/// then builds one coloured row per record. The count is capped at 200 records on newer
		/// firmware and 300 on older.
		/// </summary>
		private void BtReadTSLog_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 3;
			frame[2] = 234;
			frame[3] = 99;
			frame[4] = 0;
			frame[5] = 1;
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!WriteModbus(frame, 6))
			{
				CloseDevice();
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				return;
			}
			int countHigh = frame[3];
			// Count register, high byte first.
			int recordCount = (countHigh << 8 | frame[4]);
			if (Device.softVer >= 33554438)
			{
				if (recordCount > 200)
				{
					recordCount = 200;
				}
			}
			else if (recordCount > 300)
			{
				recordCount = 300;
			}
			if (recordCount == 0)
			{
				dgLog.Rows.Clear();
				dgLog.Columns.Clear();
				dgLog.Columns.Add("cl1", "");
				dgLog.Rows.Add();
				dgLog.Rows[0].Cells[0].Value = Locale.Logs.LogDioEmpty;
				dgLog.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				CloseDevice();
				return;
			}
			// Switches the grid's compare handler to the DIO journal one.
			dgLog.SortCompare += DgTSSortCompare;
			dgLog.SortCompare -= DgEventSortCompare;
			dgLog.Columns.Clear();
			dgLog.Columns.Add("clNr", "№");
			dgLog.Columns.Add("clEvent", Locale.Logs.HeadEvent);
			dgLog.Columns.Add("clDescr", Locale.Logs.HeadDescription);
			dgLog.Columns.Add("clTime", Locale.Logs.HeadTime);
			dgLog.Columns.Add("clDIO", Locale.Logs.HeadState);
			dgLog.Columns.Add("clFlags", Locale.Logs.HeadFlags);
			dgLog.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgLog.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgLog.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgLog.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgLog.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgLog.Columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgLog.Columns[0].Width = 50;
			dgLog.Columns[1].Width = 80;
			dgLog.Columns[2].Width = 100;
			dgLog.Columns[3].Width = 150;
			dgLog.Columns[4].Width = 90;
			dgLog.Columns[5].Width = 80;
			dgLog.Columns[0].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[2].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[3].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[4].SortMode = DataGridViewColumnSortMode.NotSortable;
			dgLog.Columns[5].SortMode = DataGridViewColumnSortMode.NotSortable;
			TTSrec[] rec = new TTSrec[512];
			dgLog.Rows.Clear();
			dgLog.Update();
			int read_count = 0;
			// Reads batches of ten while more than ten remain, then the remainder: 23 records are
			// read as 10, 10, 3, and exactly 20 as 10, 10.
			while (recordCount - read_count > 10)
			{
				if (!ReadTsRecords(rec, ref read_count, 10))
				{
					CloseDevice();
					return;
				}
			}
			if (read_count < recordCount && !ReadTsRecords(rec, ref read_count, recordCount - read_count))
			{
				CloseDevice();
				return;
			}
			// DIO names come from the current configuration, read while the device is still open
			// and polling is off.
			ReadDioConfig();
			CloseDevice();
			DataGridViewRow[] rows = new DataGridViewRow[recordCount];
			object[] values = new object[6];
			for (int i = 0; i < recordCount; i++)
			{
				rows[i] = new DataGridViewRow();
				DateTime time = UtcStart.AddSeconds(rec[i].sec);
				string flags = "";
				if (rec[i].flagOFF != 0)
				{
					flags += "Device OFF! ";
				}
				if (rec[i].flagExtNoTime != 0)
				{
					flags += "No time! ";
				}
				if (rec[i].flagExtUnsync != 0)
				{
					flags += "ExtDev Unsync! ";
				}
				// A record whose quality bit for its own DIO is clear is flagged invalid; any flag
				// greys the whole row.
				if ((rec[i].quality & (1 << rec[i].index)) == 0)
				{
					flags += "DIO Invalid! ";
				}
				// The state mask is shown as eight hex digits.
				string dioMask = "0x" + Convert.ToString(rec[i].DIO, 16).PadLeft(8, '0');
				string state = ((rec[i].DIO & (1 << rec[i].index)) != 0) ? "ON" : "OFF";
				string eventName = "DIO" + (rec[i].index + 1) + " -> " + state;
				string[] diagNames = new string[11]
				{
					"ErrADC", "ErrEth", "ErrRTC", "ErrBat", "ErrPass", "ErrBus", "ErrSync", "ErrExtDev", "ErrExtTU", "ErrLinkP1",
					"ErrLinkP2"
				};
				string diagEvent = "";
				if (rec[i].ID == (int)DIO.TDIOID.idDiagnostic)
				{
					// For diagnostic events, reserv bits 0 to 3 select the error name and bit 4
					// gives its new state; a bit past the table prints Error.
					int diagBit = rec[i].reserv & 0xF;
					diagEvent = ((diagBit >= diagNames.Length) ? " Error" : (" " + diagNames[diagBit] + " -> " + (((rec[i].reserv & 0x10) == 0) ? "OFF" : "ON")));
				}
				values[0] = i + 1;
				values[1] = eventName;
				// The description column holds the DIO type name, or the diagnostic event text.
				values[2] = ((diagEvent == "") ? GetDioName(rec[i].index) : diagEvent);
				values[3] = $"{time}:{rec[i].ms:000}";
				values[4] = dioMask;
				values[5] = flags;
				// ID 0 rows are report-control-block events. flagOFF selects between GI and
				// integrity, and flags is cleared so the row is colored as idNone rather than
				// grayed as flagged.
				if (rec[i].ID == (int)DIO.TDIOID.idNone)
				{
					values[1] = "RcbEvent";
					string rcbText = ((rec[i].flagOFF == 0) ? "Integrity. " : "GI. ");
					rcbText = rcbText + "RCB: " + (rec[i].index + 1);
					values[2] = rcbText;
					values[5] = "";
					flags = "";
				}
				rows[i].CreateCells(dgLog, values);
				foreach (DataGridViewCell cell in rows[i].Cells)
				{
					if (flags != "")
					{
						cell.Style.BackColor = Color.FromArgb(210, 210, 210);
						continue;
					}
					switch ((DIO.TDIOID)rec[i].ID)
					{
					case DIO.TDIOID.idNone:
						cell.Style.BackColor = Color.FromArgb(127, 207, 255);
						break;
					case DIO.TDIOID.idTU:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(223, 64, 64) : Color.FromArgb(64, 223, 64));
						break;
					case DIO.TDIOID.idTS:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(255, 127, 144) : Color.FromArgb(127, 255, 144));
						break;
					case DIO.TDIOID.idSetpoint:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(255, 127, 0) : Color.FromArgb(127, 255, 0));
						break;
					case DIO.TDIOID.idLogic:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(255, 95, 96) : Color.FromArgb(95, 255, 96));
						break;
					case DIO.TDIOID.idGOOSE:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(165, 0, 96) : Color.FromArgb(0, 165, 96));
						break;
					case DIO.TDIOID.idDiagnostic:
						cell.Style.BackColor = ((state == "ON") ? Color.FromArgb(224, 95, 48) : Color.FromArgb(95, 224, 48));
						break;
					default:
						cell.Style.BackColor = Color.FromArgb(210, 210, 210);
						break;
					}
				}
			}
			// Rows are built first and added in one call.
			dgLog.Rows.AddRange(rows);
		}

		/// <summary>
		/// Each flag is true only for its own page, so switching tabs changes which optional reads
		/// RunTest does on its next pass.
		/// </summary>
		private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			show_energy = tabControl1.SelectedTab.Name == "tabPageEnergy";
			show_dio = tabControl1.SelectedTab.Name == "tabPageDIO";
			show_graph = tabControl1.SelectedTab.Name == "tabPageGraph";
			show_statistic = tabControl1.SelectedTab.Name == "tabPageStat";
			show_service = tabControl1.SelectedTab.Name == "tabPageService";
		}

		/// <summary>
		/// Clears the DIO journal on the device after login, by writing a fixed two-byte value with
		/// function 6 to the register the journal count is read from. It then shows the
		/// empty-journal placeholder.
		/// </summary>
		private void BtClearTSLog_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 6;
			frame[2] = 234;
			frame[3] = 99;
			frame[4] = 69;
			frame[5] = 83;
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			try
			{
				Authorize();
			}
			catch (Exception ex)
			{
				CloseDevice();
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!WriteModbus(frame, 6))
			{
				CloseDevice();
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				return;
			}
			CloseDevice();
			// An exception reply sets the high bit of the function; the journal stays as it was.
			if ((frame[1] & 0x80) != 0)
			{
				Program.ErrorMessage(Locale.Errors.IncorrectAns);
				return;
			}
			dgLog.Rows.Clear();
			dgLog.Columns.Clear();
			dgLog.Columns.Add("cl1", "");
			dgLog.Rows.Add();
			dgLog.Rows[0].Cells[0].Value = Locale.Logs.LogDioEmpty;
			dgLog.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		}

		/// <summary>
		/// Reads the device event journal into dgLog, newest first. Newer firmware first needs a
		/// login and supplies 40 timestamp slots in four event categories (file 4, record 0). Then
		/// every record of the main event log is read, one request each. When both sources are
		/// empty, a placeholder is shown.
		/// </summary>
		private void BtReadEventLog_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			int recordCount = 0;
			Dictionary<EventID, string> eventNames = new Dictionary<EventID, string>
			{
				{
					EventID.Reset,
					Locale.Logs.EventReset
				},
				{
					EventID.On,
					Locale.Logs.EventOn
				},
				{
					EventID.Off,
					Locale.Logs.EventOff
				},
				{
					EventID.FwUpdate,
					Locale.Logs.EventFwUpdate
				},
				{
					EventID.SettingsChange,
					Locale.Logs.EventSettingsChange
				},
				{
					EventID.AuthErr,
					Locale.Logs.EventAuthErr
				},
				{
					EventID.AuthBlock,
					Locale.Logs.EventAuthBlock
				},
				{
					EventID.Unknown,
					Locale.Logs.EventUnknown
				}
			};
			dgLog.Rows.Clear();
			dgLog.Update();
			List<TEventRec> events = new List<TEventRec>();
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (Device.softVer >= 33948680)
			{
				try
				{
					Authorize();
				}
				catch (Exception ex)
				{
					CloseDevice();
					Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				frame[0] = 1;
				frame[1] = 20;
				frame[2] = 7;
				frame[3] = 6;
				frame[4] = 0;
				frame[5] = 4;
				frame[6] = 0;
				frame[7] = 0;
				frame[8] = 0;
				frame[9] = 160;
				if (!WriteModbus(frame, 10))
				{
					CloseDevice();
					return;
				}
				if (!ReadModbus(frame, out var length))
				{
					CloseDevice();
					return;
				}
				// A 167-byte reply leaves 160 bytes of data at offset 5: 40 timestamps read in
				// host byte order.
				if (length != 167)
				{
					CloseDevice();
					Program.Message(Locale.Errors.WrongAnsLen, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// Slots 0 to 9 are firmware updates, 10 to 19 settings changes, 20 to 29 login
				// errors and 30 to 39 login blocks; a zero timestamp marks an empty slot.
				for (int i = 0; i < 40; i++)
				{
					uint seconds = BitConverter.ToUInt32(frame, 5 + i * 4);
					if (seconds != 0)
					{
						TEventRec entry = default(TEventRec);
						switch (i / 10)
						{
						case 0:
							entry.id = EventID.FwUpdate;
							break;
						case 1:
							entry.id = EventID.SettingsChange;
							break;
						case 2:
							entry.id = EventID.AuthErr;
							break;
						case 3:
							entry.id = EventID.AuthBlock;
							break;
						default:
							entry.id = EventID.Unknown;
							break;
						}
						entry.time = seconds;
						events.Add(entry);
					}
				}
			}
			frame[0] = 1;
			frame[1] = 3;
			frame[2] = 234;
			frame[3] = 100;
			frame[4] = 0;
			frame[5] = 1;
			if (!WriteModbus(frame, 6))
			{
				CloseDevice();
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				return;
			}
			// Record count from function 3 at bytes 234, 100, high byte first.
			recordCount = frame[3] << 8 | frame[4];
			if (recordCount == 0 && events.Count == 0)
			{
				dgLog.Rows.Clear();
				dgLog.Columns.Clear();
				dgLog.Columns.Add("cl1", "");
				dgLog.Rows.Add();
				dgLog.Rows[0].Cells[0].Value = Locale.Logs.LogEventsEmpty;
				dgLog.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				CloseDevice();
				return;
			}
			// One function 20 request per record (file 1, record j, 4 registers); each reply must
			// be 15 bytes.
			for (int j = 0; j < recordCount; j++)
			{
				frame[0] = 1;
				frame[1] = 20;
				frame[2] = 7;
				frame[3] = 6;
				frame[4] = 0;
				frame[5] = 1;
				frame[6] = (byte)(j >> 8);
				frame[7] = (byte)j;
				frame[8] = 0;
				frame[9] = 4;
				if (!WriteModbus(frame, 10))
				{
					CloseDevice();
					return;
				}
				if (!ReadModbus(frame, out var length))
				{
					CloseDevice();
					return;
				}
				if (length != 15)
				{
					CloseDevice();
					Program.Message(Locale.Errors.WrongAnsLen, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				TEventRec entry = default(TEventRec);
				// The event code is in bytes 5 and 6, little-endian, and codes above 5 map to
				// Unknown. The seconds are in bytes 9 to 12, also little-endian.
				switch ((ushort)(frame[5] | (frame[6] << 8)))
				{
				case 0:
					entry.id = EventID.Reset;
					break;
				case 1:
					entry.id = EventID.On;
					break;
				case 2:
					entry.id = EventID.Off;
					break;
				case 3:
					entry.id = EventID.FwUpdate;
					break;
				case 4:
					entry.id = EventID.SettingsChange;
					break;
				case 5:
					entry.id = EventID.AuthBlock;
					break;
				default:
					entry.id = EventID.Unknown;
					break;
				}
				entry.time = (uint)(frame[9] | (frame[10] << 8) | (frame[11] << 16) | (frame[12] << 24));
				events.Add(entry);
			}
			dgLog.SortCompare -= DgTSSortCompare;
			dgLog.SortCompare += DgEventSortCompare;
			dgLog.Columns.Clear();
			dgLog.Columns.Add("clNr", "№");
			dgLog.Columns.Add("clEvent", Locale.Logs.HeadEvent);
			dgLog.Columns.Add("clTime", Locale.Logs.HeadTime);
			dgLog.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dgLog.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dgLog.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgLog.Columns[0].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[1].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[2].SortMode = DataGridViewColumnSortMode.Automatic;
			dgLog.Columns[0].MinimumWidth = 40;
			dgLog.Columns[1].MinimumWidth = 100;
			dgLog.Columns[2].MinimumWidth = 150;
			dgLog.Rows.Clear();
			// Sorted by time descending, so entries from both sources interleave and numbering
			// starts at the newest.
			events.Sort((TEventRec x, TEventRec y) => y.time.CompareTo(x.time));
			for (int k = 0; k < events.Count; k++)
			{
				dgLog.Rows.Add();
				dgLog.Rows[k].Cells[0].Value = k + 1;
				// eventNames has an entry for every EventID assigned above, so the lookup always
				// finds a name.
				dgLog.Rows[k].Cells[1].Value = eventNames[events[k].id];
				DataGridViewCell timeCell = dgLog.Rows[k].Cells[2];
				string format = "{0:0}";
				DateTime time = UtcStart.AddSeconds(events[k].time);
				// string.Format with {0:0} on a string argument prints the string unchanged.
				timeCell.Value = string.Format(format, time.ToString());
				foreach (DataGridViewCell cell in dgLog.Rows[k].Cells)
				{
					switch (events[k].id)
					{
					case EventID.FwUpdate:
						cell.Style.BackColor = Color.FromArgb(210, 210, 255);
						break;
					case EventID.SettingsChange:
						cell.Style.BackColor = Color.FromArgb(210, 255, 255);
						break;
					case EventID.Reset:
						cell.Style.BackColor = Color.FromArgb(255, 255, 170);
						break;
					case EventID.On:
						cell.Style.BackColor = Color.FromArgb(210, 255, 200);
						break;
					case EventID.Off:
						cell.Style.BackColor = Color.FromArgb(255, 200, 210);
						break;
					case EventID.AuthBlock:
						cell.Style.BackColor = Color.FromArgb(255, 100, 100);
						break;
					case EventID.AuthErr:
						cell.Style.BackColor = Color.FromArgb(255, 200, 150);
						break;
					default:
						cell.Style.BackColor = Color.FromArgb(255, 100, 100);
						break;
					}
				}
			}
			CloseDevice();
		}

		/// <summary>
		/// Writes whichever journal dgLog shows to a CSV file, using the default ANSI encoding and
		/// forcing the .csv extension. The file starts with a separator hint line and a header row,
		/// then one line per row with every value in quotes and a trailing comma.
		/// </summary>
		private void BtLogExport_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "CSV|*.csv";
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string fileName = saveFileDialog.FileName;
			fileName = Path.ChangeExtension(fileName, ".csv");
			List<string> lines = new List<string>();
			string header = "";
			for (int i = 0; i < dgLog.ColumnCount; i++)
			{
				header = header + "\"" + dgLog.Columns[i].HeaderText + "\",";
			}
			lines.Add("sep=,");
			lines.Add(header);
			for (int j = 0; j < dgLog.RowCount; j++)
			{
				string line = "";
				for (int k = 0; k < dgLog.ColumnCount; k++)
				{
					line = line + "\"" + dgLog.Rows[j].Cells[k].Value?.ToString() + "\",";
				}
				lines.Add(line);
			}
			try
			{
				File.WriteAllLines(fileName, lines.ToArray(), Encoding.Default);
				Program.Message(Locale.Logs.ExportOK, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				Program.ErrorMessage(ex.Message);
			}
		}

		/// <summary>
		/// Applies the connection type from the settings: picks the transport object, sets the
		/// combo box style and rescans. Manual TCP also refreshes the device info; auto-scanned TCP
		/// and USB use a drop-down list.
		/// </summary>
		private void SetTransport()
		{
			if (Config.connect == ConnectType.COM)
			{
				cbDevice.DropDownStyle = ComboBoxStyle.Simple;
				cbDevice.Enabled = false;
				btCfg.Enabled = true;
				Device.transport = Device.comTransport;
				ScanDevices();
			}
			else if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				cbDevice.DropDownStyle = ComboBoxStyle.Simple;
				cbDevice.Text = Config.ip;
				cbDevice.Enabled = true;
				btnStartTest.Enabled = true;
				Device.transport = Device.tcpTransport;
				Device.tcpTransport.currentIf = Config.ethInterface;
				ScanDevices();
				UpdateDeviceInfo();
			}
			else
			{
				cbDevice.DropDownStyle = ComboBoxStyle.DropDownList;
				if (Config.connect == ConnectType.USB)
				{
					Device.transport = Device.usbTransport;
				}
				else
				{
					Device.transport = Device.tcpTransport;
					Device.tcpTransport.currentIf = Config.ethInterface;
				}
				ScanDevices();
			}
		}

		/// <summary>
		/// Restores the saved tab and the log window, sets up the transport, reselects the last
		/// device and sets the paint styles. Only at the end does it allow USB device-change
		/// rescans in WndProc.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Each tab is selected once in turn before the saved one, so every page has been shown
			// once.
			for (int i = 0; i < tabControl1.TabCount; i++)
			{
				tabControl1.SelectedIndex = i;
			}
			tabControl1.SelectedIndex = Config.currentPage;
			if (Config.logOn)
			{
				app_log.Show();
				app_log.Visible = true;
				app_log.Left = Left + Width;
				app_log.Top = Top;
			}
			if (Config.connect == ConnectType.USB || Config.connect == ConnectType.COM)
			{
				SetTransport();
			}
			else
			{
				Device.transport = Device.tcpTransport;
				Device.tcpTransport.currentIf = Config.ethInterface;
				// Auto-scanned TCP starts with a placeholder and disabled controls until the
				// update button runs a scan.
				if (Config.autoscan)
				{
					cbDevice.DropDownStyle = ComboBoxStyle.DropDownList;
					cbDevice.Items.Clear();
					cbDevice.Items.Add(Locale.Errors.DevicesNotFount);
					cbDevice.Enabled = false;
					btnStartTest.Enabled = false;
					foreach (Button button in buttons)
					{
						button.Enabled = false;
					}
				}
				else
				{
					cbDevice.DropDownStyle = ComboBoxStyle.Simple;
					cbDevice.Text = Config.ip;
				}
			}
			if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				selectedDevice = 0;
			}
			else
			{
				// The last used device is reselected when it is still listed; otherwise the first
				// entry is selected.
				int index = cbDevice.Items.IndexOf(Config.lastDevice);
				if (index < 0)
				{
					cbDevice.SelectedIndex = 0;
				}
				else
				{
					cbDevice.SelectedIndex = index;
				}
				selectedDevice = cbDevice.SelectedIndex;
			}
			SetStyle(ControlStyles.ContainerControl, value: false);
			SetStyle(ControlStyles.UserPaint, value: true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
			SetStyle(ControlStyles.ResizeRedraw, value: true);
			Device.scanWndProcEnabled = true;
		}

		/// <summary>
		/// Clearing started ends RunTest, and the current tab is saved with the settings.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			started = false;
			Config.currentPage = tabControl1.SelectedIndex;
			ENIPTestConfig.Save();
			app_log.Visible = false;
			app_log.Hide();
		}

		/// <summary>
		/// While the form is resized with the service tab shown, that tab is replaced by a bitmap
		/// snapshot in imageServiceTab, and OnResizeEnd swaps the live control back. The previous
		/// snapshot is disposed before a new one is assigned.
		/// </summary>
		protected override void OnResizeBegin(EventArgs e)
		{
			if (tabControl1.SelectedTab == tabPageService)
			{
				int width = serviceTab.Width;
				serviceTab.Dock = DockStyle.None;
				serviceTab.Left = 0;
				serviceTab.Top = 0;
				serviceTab.Width = width;
				if (serviceTab.Width > width)
				{
					width = serviceTab.Width;
				}
				Bitmap image = new Bitmap(width, serviceTab.Height);
				serviceTab.DrawToBitmap(image, serviceTab.Bounds);
				imageServiceTab.Dock = DockStyle.None;
				imageServiceTab.Image?.Dispose();
				imageServiceTab.Image = image;
				imageServiceTab.Left = 0;
				imageServiceTab.Top = 0;
				imageServiceTab.Width = serviceTab.Width;
				imageServiceTab.Height = serviceTab.Height;
				imageServiceTab.Visible = true;
				serviceTab.Visible = false;
			}
			base.OnResizeBegin(e);
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			if (tabControl1.SelectedTab == tabPageService)
			{
				serviceTab.Dock = DockStyle.Fill;
				serviceTab.Visible = true;
				imageServiceTab.Visible = false;
			}
			base.OnResizeEnd(e);
		}

		/// <summary>
		/// Sets the device clock to the PC's UTC time after login. Function 101 writes three
		/// registers at bytes 156, 64: seconds since the epoch (4 bytes, high byte first) and
		/// milliseconds (2 bytes).
		/// </summary>
		private void BtSync_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			try
			{
				Authorize();
			}
			catch (Exception ex)
			{
				CloseDevice();
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			DateTime utcNow = DateTime.UtcNow;
			TimeSpan timeSpan = utcNow.Subtract(UtcStart);
			double totalSeconds = timeSpan.TotalSeconds;
			uint seconds = (uint)totalSeconds;
			// Milliseconds are the fractional part of the seconds, so .2505 gives 250.
			ushort ms = (ushort)((totalSeconds - (double)seconds) * 1000.0);
			frame[0] = 1;
			frame[1] = 101;
			frame[2] = 156;
			frame[3] = 64;
			frame[4] = 0;
			frame[5] = 3;
			frame[6] = 6;
			frame[7] = (byte)(seconds >> 24);
			frame[8] = (byte)(seconds >> 16);
			frame[9] = (byte)(seconds >> 8);
			frame[10] = (byte)seconds;
			frame[11] = (byte)(ms >> 8);
			frame[12] = (byte)ms;
			if (!WriteModbus(frame, 13))
			{
				CloseDevice();
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				return;
			}
			CloseDevice();
			if ((frame[1] & 0x80) != 0)
			{
				tbTULog.Text = tbTULog.Text + Locale.MainForm.TimeSyncError + "\r\n";
			}
			else
			{
				tbTULog.Text += $"{Locale.MainForm.TimeSyncOK} (UTC: {utcNow}:{ms.ToString().PadLeft(3, '0')})\r\n";
			}
		}

		/// <summary>
		/// Sends a fixed one-register write with function 101 to the register at bytes 250, 24,
		/// without logging in, and reports whether the reply was an exception.
		/// </summary>
		private void BtUSBCOM_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 101;
			frame[2] = 250;
			frame[3] = 24;
			frame[4] = 0;
			frame[5] = 1;
			frame[6] = 2;
			frame[7] = 69;
			frame[8] = 83;
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!WriteModbus(frame, 9))
			{
				CloseDevice();
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				return;
			}
			CloseDevice();
			if ((frame[1] & 0x80) != 0)
			{
				tbTULog.Text = tbTULog.Text + Locale.MainForm.UsbComError + "\r\n";
			}
			else
			{
				tbTULog.Text = tbTULog.Text + Locale.MainForm.UsbComOK + "\r\n";
			}
		}

		/// <summary>
		/// Same write shape as BtUSBCOM_Click, to the register at bytes 250, 25, after login;
		/// success means the reply keeps function 101.
		/// </summary>
		private void BtRstEnergy_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 101;
			frame[2] = 250;
			frame[3] = 25;
			frame[4] = 0;
			frame[5] = 1;
			frame[6] = 2;
			frame[7] = 69;
			frame[8] = 83;
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.ErrorMessage(ex.Message);
				return;
			}
			try
			{
				Authorize();
			}
			catch (Exception ex)
			{
				CloseDevice();
				Program.ErrorMessage(ex.Message);
				return;
			}
			if (!WriteModbus(frame, 9))
			{
				CloseDevice();
				Program.ErrorMessage(Locale.Errors.ReqSendFiled);
				return;
			}
			if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				Program.ErrorMessage(Locale.Errors.AnsReadFiled);
				return;
			}
			CloseDevice();
			if (frame[1] == 101)
			{
				tbTULog.Text = tbTULog.Text + Locale.MainForm.EnergyResetOK + "\r\n";
			}
			else
			{
				tbTULog.Text = tbTULog.Text + Locale.Errors.EnergyResetFiled + "\r\n";
			}
		}

		/// <summary>
		/// Toggles the log window, placing it at the right edge of the form.
		/// </summary>
		private void BtLog_Click(object sender, EventArgs e)
		{
			if (app_log.Visible)
			{
				app_log.Visible = false;
				app_log.Hide();
				return;
			}
			app_log.Show();
			app_log.Visible = true;
			app_log.Left = Left + Width;
			app_log.Top = Top;
		}

		/// <summary>
		/// Rescans and refreshes the device info, only while polling is off.
		/// </summary>
		private void BtUpdate_Click(object sender, EventArgs e)
		{
			if (!started)
			{
				ScanDevices();
				UpdateDeviceInfo();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the reboot write after login: function 6 to the register at bytes 250, 18, or for
		/// Panels the function 101 form with the same value. Any received reply counts as success;
		/// its content is not examined.
		/// </summary>
		private void BtDevReset_Click(object sender, EventArgs e)
		{
			byte[] frame = new byte[256];
			frame[0] = 1;
			frame[1] = 6;
			frame[2] = 250;
			frame[3] = 18;
			frame[4] = 69;
			frame[5] = 83;
			int count = 6;
			if (Device.id == Device.PID.Panel)
			{
				frame[0] = 1;
				frame[1] = 101;
				frame[2] = 250;
				frame[3] = 18;
				frame[4] = 0;
				frame[5] = 1;
				frame[6] = 2;
				frame[7] = 69;
				frame[8] = 83;
				count = 9;
			}
			try
			{
				OpenDevice();
			}
			catch (Exception ex)
			{
				Program.ErrorMessage(ex.Message);
				return;
			}
			try
			{
				Authorize();
			}
			catch (Exception ex)
			{
				CloseDevice();
				Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (!WriteModbus(frame, count))
			{
				CloseDevice();
				Program.ErrorMessage(Locale.Errors.ResetReqFiled);
			}
			else if (!ReadModbus(frame, out var _))
			{
				CloseDevice();
				Program.ErrorMessage(Locale.Errors.ResetAnsFiled);
			}
			else
			{
				CloseDevice();
				tbTULog.Text = tbTULog.Text + Locale.MainForm.ResetOK + "\r\n";
			}
		}

		/// <summary>
		/// Rows with even indexes (0, 2, …) of the info grid are tinted as they are painted.
		/// </summary>
		private void DgInfo_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if ((e.RowIndex & 1) == 0)
			{
				dgInfo.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.FromArgb(230, 245, 255);
			}
		}

		/// <summary>
		/// Edits a copy of the settings, and on OK the copy becomes the source. A language change
		/// saves, starts a new process and closes this form. Otherwise the transport is reapplied
		/// and the previously shown device is reselected if it is still listed.
		/// </summary>
		private void BtCfg_Click(object sender, EventArgs e)
		{
			ENIPTestConfig newConfig = ENIPTestConfig.Clone();
			string language = Config.language;
			FormConfig formConfig = new FormConfig(newConfig);
			if (formConfig.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			ENIPTestConfig.source = newConfig;
			if (language != Config.language)
			{
				Config.currentPage = tabControl1.SelectedIndex;
				ENIPTestConfig.Save();
				Process.Start(Application.ExecutablePath);
				Close();
				return;
			}
			string device = cbDevice.Text;
			SetTransport();
			if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				selectedDevice = 0;
				return;
			}
			int index = cbDevice.Items.IndexOf(device);
			if (index < 0)
			{
				cbDevice.SelectedIndex = 0;
			}
			else
			{
				cbDevice.SelectedIndex = index;
			}
			selectedDevice = cbDevice.SelectedIndex;
		}

		/// <summary>
		/// In manual TCP mode the typed address is written back to the settings at once.
		/// </summary>
		private void CbDevice_TextChanged(object sender, EventArgs e)
		{
			if (Config.connect == ConnectType.TCP && !Config.autoscan)
			{
				Config.ip = cbDevice.Text;
			}
		}

		private void BtAbout_Click(object sender, EventArgs e)
		{
			EsApplication.ShowAboutBox();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout: creates the controls, binds their texts to
		/// LocaleBindingSource, wires the event handlers and starts the 10 ms timer.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.lStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnStartTest = new System.Windows.Forms.Button();
			this.LocaleBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.btAbout = new System.Windows.Forms.Button();
			this.btCfg = new System.Windows.Forms.Button();
			this.btUpdate = new System.Windows.Forms.Button();
			this.panel5 = new System.Windows.Forms.Panel();
			this.cbDevice = new System.Windows.Forms.ComboBox();
			this.btLog = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageMeasurments = new System.Windows.Forms.TabPage();
			this.tbStatus = new System.Windows.Forms.RichTextBox();
			this.tabPageEnergy = new System.Windows.Forms.TabPage();
			this.energyTab1 = new EnipTest.Controls.EnergyTab();
			this.tabPageDIO = new System.Windows.Forms.TabPage();
			this.dgDIO = new System.Windows.Forms.DataGridView();
			this.clIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clState = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clQuality = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tabPageGraph = new System.Windows.Forms.TabPage();
			this.graphTab1 = new EnipTest.Controls.GraphTab();
			this.tabPageCmd = new System.Windows.Forms.TabPage();
			this.scCommand = new System.Windows.Forms.SplitContainer();
			this.udTUDIOIndex = new System.Windows.Forms.NumericUpDown();
			this.lbDIONr = new System.Windows.Forms.Label();
			this.btTU = new System.Windows.Forms.Button();
			this.rbResetTU = new System.Windows.Forms.RadioButton();
			this.rbSetTU = new System.Windows.Forms.RadioButton();
			this.lbTimeTU = new System.Windows.Forms.Label();
			this.udTimeTU = new System.Windows.Forms.NumericUpDown();
			this.btDevReset = new System.Windows.Forms.Button();
			this.btRstEnergy = new System.Windows.Forms.Button();
			this.btUSBCOM = new System.Windows.Forms.Button();
			this.btSync = new System.Windows.Forms.Button();
			this.tbTULog = new System.Windows.Forms.TextBox();
			this.tabPageLogs = new System.Windows.Forms.TabPage();
			this.dgLog = new System.Windows.Forms.DataGridView();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btReadEventLog = new System.Windows.Forms.Button();
			this.btLogExport = new System.Windows.Forms.Button();
			this.btReadTSLog = new System.Windows.Forms.Button();
			this.btClearTSLog = new System.Windows.Forms.Button();
			this.tabPageStat = new System.Windows.Forms.TabPage();
			this.diagnosticTab1 = new EnipTest.Controls.DiagnosticTab();
			this.tabPageInfo = new System.Windows.Forms.TabPage();
			this.dgInfo = new System.Windows.Forms.DataGridView();
			this.tabPageService = new System.Windows.Forms.TabPage();
			this.serviceTab = new ServiceTab();
			this.imageServiceTab = new System.Windows.Forms.PictureBox();
			this.statusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.LocaleBindingSource).BeginInit();
			this.panel1.SuspendLayout();
			this.panel5.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageMeasurments.SuspendLayout();
			this.tabPageEnergy.SuspendLayout();
			this.tabPageDIO.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgDIO).BeginInit();
			this.tabPageGraph.SuspendLayout();
			this.tabPageCmd.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.scCommand).BeginInit();
			this.scCommand.Panel1.SuspendLayout();
			this.scCommand.Panel2.SuspendLayout();
			this.scCommand.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.udTUDIOIndex).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.udTimeTU).BeginInit();
			this.tabPageLogs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgLog).BeginInit();
			this.panel4.SuspendLayout();
			this.tabPageStat.SuspendLayout();
			this.tabPageInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgInfo).BeginInit();
			this.tabPageService.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.imageServiceTab).BeginInit();
			base.SuspendLayout();
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[1] { this.lStatus });
			this.statusStrip1.Location = new System.Drawing.Point(0, 689);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(634, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			this.lStatus.Name = "lStatus";
			this.lStatus.Size = new System.Drawing.Size(116, 17);
			this.lStatus.Text = "Status: disconnected";
			this.btnStartTest.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtStartText", true));
			this.btnStartTest.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnStartTest.Location = new System.Drawing.Point(0, 0);
			this.btnStartTest.Name = "btnStartTest";
			this.btnStartTest.Size = new System.Drawing.Size(66, 29);
			this.btnStartTest.TabIndex = 0;
			this.btnStartTest.Text = "Start";
			this.btnStartTest.UseVisualStyleBackColor = true;
			this.btnStartTest.Click += new System.EventHandler(BtnStartTest_Click);
			this.LocaleBindingSource.DataSource = typeof(LocaleMainForm);
			this.timer.Enabled = true;
			this.timer.Interval = 10;
			this.timer.Tick += new System.EventHandler(TimerTick);
			this.panel1.Controls.Add(this.btAbout);
			this.panel1.Controls.Add(this.btCfg);
			this.panel1.Controls.Add(this.btUpdate);
			this.panel1.Controls.Add(this.panel5);
			this.panel1.Controls.Add(this.btLog);
			this.panel1.Controls.Add(this.btnStartTest);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 660);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(634, 29);
			this.panel1.TabIndex = 1;
			this.btAbout.Dock = System.Windows.Forms.DockStyle.Left;
			this.btAbout.Image = (System.Drawing.Image)resources.GetObject("btAbout.Image");
			this.btAbout.Location = new System.Drawing.Point(403, 0);
			this.btAbout.Name = "btAbout";
			this.btAbout.Size = new System.Drawing.Size(29, 29);
			this.btAbout.TabIndex = 4;
			this.btAbout.UseVisualStyleBackColor = true;
			this.btAbout.Click += new System.EventHandler(BtAbout_Click);
			this.btCfg.Dock = System.Windows.Forms.DockStyle.Left;
			this.btCfg.Image = (System.Drawing.Image)resources.GetObject("btCfg.Image");
			this.btCfg.Location = new System.Drawing.Point(374, 0);
			this.btCfg.Name = "btCfg";
			this.btCfg.Size = new System.Drawing.Size(29, 29);
			this.btCfg.TabIndex = 3;
			this.btCfg.UseVisualStyleBackColor = true;
			this.btCfg.Click += new System.EventHandler(BtCfg_Click);
			this.btUpdate.Dock = System.Windows.Forms.DockStyle.Left;
			this.btUpdate.Image = (System.Drawing.Image)resources.GetObject("btUpdate.Image");
			this.btUpdate.Location = new System.Drawing.Point(345, 0);
			this.btUpdate.Name = "btUpdate";
			this.btUpdate.Size = new System.Drawing.Size(29, 29);
			this.btUpdate.TabIndex = 2;
			this.btUpdate.UseVisualStyleBackColor = true;
			this.btUpdate.Click += new System.EventHandler(BtUpdate_Click);
			this.panel5.Controls.Add(this.cbDevice);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel5.Location = new System.Drawing.Point(66, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(279, 29);
			this.panel5.TabIndex = 1;
			this.cbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.cbDevice.FormattingEnabled = true;
			this.cbDevice.Location = new System.Drawing.Point(6, 4);
			this.cbDevice.Name = "cbDevice";
			this.cbDevice.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cbDevice.Size = new System.Drawing.Size(270, 21);
			this.cbDevice.TabIndex = 0;
			this.cbDevice.SelectedIndexChanged += new System.EventHandler(CbDevice_SelectedIndexChanged);
			this.cbDevice.TextChanged += new System.EventHandler(CbDevice_TextChanged);
			this.btLog.Dock = System.Windows.Forms.DockStyle.Right;
			this.btLog.Location = new System.Drawing.Point(600, 0);
			this.btLog.Name = "btLog";
			this.btLog.Size = new System.Drawing.Size(34, 29);
			this.btLog.TabIndex = 5;
			this.btLog.Text = "Log";
			this.btLog.UseVisualStyleBackColor = true;
			this.btLog.Visible = false;
			this.btLog.Click += new System.EventHandler(BtLog_Click);
			this.tabControl1.Controls.Add(this.tabPageMeasurments);
			this.tabControl1.Controls.Add(this.tabPageEnergy);
			this.tabControl1.Controls.Add(this.tabPageDIO);
			this.tabControl1.Controls.Add(this.tabPageGraph);
			this.tabControl1.Controls.Add(this.tabPageCmd);
			this.tabControl1.Controls.Add(this.tabPageLogs);
			this.tabControl1.Controls.Add(this.tabPageStat);
			this.tabControl1.Controls.Add(this.tabPageInfo);
			this.tabControl1.Controls.Add(this.tabPageService);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.HotTrack = true;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(634, 660);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(TabControl1_SelectedIndexChanged);
			this.tabPageMeasurments.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageMeasurments.Controls.Add(this.tbStatus);
			this.tabPageMeasurments.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabMeasurements", true));
			this.tabPageMeasurments.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabPageMeasurments.Location = new System.Drawing.Point(4, 22);
			this.tabPageMeasurments.Name = "tabPageMeasurments";
			this.tabPageMeasurments.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageMeasurments.Size = new System.Drawing.Size(626, 634);
			this.tabPageMeasurments.TabIndex = 0;
			this.tabPageMeasurments.Text = "Measurements";
			this.tbStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbStatus.Location = new System.Drawing.Point(3, 3);
			this.tbStatus.Name = "tbStatus";
			this.tbStatus.Size = new System.Drawing.Size(620, 628);
			this.tbStatus.TabIndex = 1;
			this.tbStatus.Text = "";
			this.tabPageEnergy.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageEnergy.Controls.Add(this.energyTab1);
			this.tabPageEnergy.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabEnergy", true));
			this.tabPageEnergy.Location = new System.Drawing.Point(4, 22);
			this.tabPageEnergy.Name = "tabPageEnergy";
			this.tabPageEnergy.Size = new System.Drawing.Size(626, 634);
			this.tabPageEnergy.TabIndex = 9;
			this.tabPageEnergy.Text = "Energy";
			this.energyTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.energyTab1.Location = new System.Drawing.Point(0, 0);
			this.energyTab1.Name = "energyTab1";
			this.energyTab1.Size = new System.Drawing.Size(626, 634);
			this.energyTab1.TabIndex = 0;
			this.energyTab1.TabStop = false;
			this.tabPageDIO.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageDIO.Controls.Add(this.dgDIO);
			this.tabPageDIO.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabDIO", true));
			this.tabPageDIO.Location = new System.Drawing.Point(4, 22);
			this.tabPageDIO.Name = "tabPageDIO";
			this.tabPageDIO.Size = new System.Drawing.Size(626, 634);
			this.tabPageDIO.TabIndex = 8;
			this.tabPageDIO.Text = "Discretes";
			this.dgDIO.AllowDrop = true;
			this.dgDIO.AllowUserToAddRows = false;
			this.dgDIO.AllowUserToDeleteRows = false;
			this.dgDIO.AllowUserToResizeColumns = false;
			this.dgDIO.AllowUserToResizeRows = false;
			this.dgDIO.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgDIO.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgDIO.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[5] { this.clIndex, this.clType, this.clState, this.clQuality, this.clDescription });
			this.dgDIO.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgDIO.Location = new System.Drawing.Point(0, 0);
			this.dgDIO.Name = "dgDIO";
			this.dgDIO.RowHeadersVisible = false;
			this.dgDIO.RowTemplate.Height = 19;
			this.dgDIO.Size = new System.Drawing.Size(626, 634);
			this.dgDIO.TabIndex = 0;
			this.clIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.clIndex.HeaderText = "№";
			this.clIndex.Name = "clIndex";
			this.clIndex.ReadOnly = true;
			this.clIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.clIndex.Width = 40;
			this.clType.FillWeight = 30f;
			this.clType.HeaderText = "Type";
			this.clType.Name = "clType";
			this.clType.ReadOnly = true;
			this.clType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.clState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.clState.HeaderText = "State";
			this.clState.Name = "clState";
			this.clState.ReadOnly = true;
			this.clState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.clState.Width = 70;
			this.clQuality.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.clQuality.HeaderText = "Quality";
			this.clQuality.Name = "clQuality";
			this.clQuality.ReadOnly = true;
			this.clQuality.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.clQuality.Width = 60;
			this.clDescription.HeaderText = "Description";
			this.clDescription.Name = "clDescription";
			this.clDescription.ReadOnly = true;
			this.clDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.tabPageGraph.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageGraph.Controls.Add(this.graphTab1);
			this.tabPageGraph.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabGraph", true));
			this.tabPageGraph.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabPageGraph.Location = new System.Drawing.Point(4, 22);
			this.tabPageGraph.Name = "tabPageGraph";
			this.tabPageGraph.Size = new System.Drawing.Size(626, 634);
			this.tabPageGraph.TabIndex = 4;
			this.tabPageGraph.Text = "Graphs";
			this.graphTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphTab1.Location = new System.Drawing.Point(0, 0);
			this.graphTab1.Name = "graphTab1";
			this.graphTab1.Size = new System.Drawing.Size(626, 634);
			this.graphTab1.TabIndex = 0;
			this.tabPageCmd.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageCmd.Controls.Add(this.scCommand);
			this.tabPageCmd.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabCommands", true));
			this.tabPageCmd.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabPageCmd.Location = new System.Drawing.Point(4, 22);
			this.tabPageCmd.Name = "tabPageCmd";
			this.tabPageCmd.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageCmd.Size = new System.Drawing.Size(626, 634);
			this.tabPageCmd.TabIndex = 1;
			this.tabPageCmd.Text = "Commands";
			this.scCommand.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scCommand.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.scCommand.IsSplitterFixed = true;
			this.scCommand.Location = new System.Drawing.Point(3, 3);
			this.scCommand.Name = "scCommand";
			this.scCommand.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.scCommand.Panel1.Controls.Add(this.udTUDIOIndex);
			this.scCommand.Panel1.Controls.Add(this.lbDIONr);
			this.scCommand.Panel1.Controls.Add(this.btTU);
			this.scCommand.Panel1.Controls.Add(this.rbResetTU);
			this.scCommand.Panel1.Controls.Add(this.rbSetTU);
			this.scCommand.Panel1.Controls.Add(this.lbTimeTU);
			this.scCommand.Panel1.Controls.Add(this.udTimeTU);
			this.scCommand.Panel1.Controls.Add(this.btDevReset);
			this.scCommand.Panel1.Controls.Add(this.btRstEnergy);
			this.scCommand.Panel1.Controls.Add(this.btUSBCOM);
			this.scCommand.Panel1.Controls.Add(this.btSync);
			this.scCommand.Panel1MinSize = 60;
			this.scCommand.Panel2.Controls.Add(this.tbTULog);
			this.scCommand.Size = new System.Drawing.Size(620, 628);
			this.scCommand.SplitterDistance = 60;
			this.scCommand.TabIndex = 0;
			this.udTUDIOIndex.Location = new System.Drawing.Point(121, 8);
			this.udTUDIOIndex.Maximum = new decimal(new int[4] { 32, 0, 0, 0 });
			this.udTUDIOIndex.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
			this.udTUDIOIndex.Name = "udTUDIOIndex";
			this.udTUDIOIndex.Size = new System.Drawing.Size(59, 20);
			this.udTUDIOIndex.TabIndex = 2;
			this.udTUDIOIndex.Value = new decimal(new int[4] { 1, 0, 0, 0 });
			this.lbDIONr.AutoSize = true;
			this.lbDIONr.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbDIONr", true));
			this.lbDIONr.Location = new System.Drawing.Point(5, 10);
			this.lbDIONr.Name = "lbDIONr";
			this.lbDIONr.Size = new System.Drawing.Size(64, 13);
			this.lbDIONr.TabIndex = 0;
			this.lbDIONr.Text = "DIO number";
			this.btTU.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtTU", true));
			this.btTU.Location = new System.Drawing.Point(291, 5);
			this.btTU.Name = "btTU";
			this.btTU.Size = new System.Drawing.Size(102, 23);
			this.btTU.TabIndex = 6;
			this.btTU.Text = "Set DO state";
			this.btTU.UseVisualStyleBackColor = true;
			this.btTU.Click += new System.EventHandler(BtTU_Click);
			this.rbResetTU.AutoSize = true;
			this.rbResetTU.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "RbResetTU", true));
			this.rbResetTU.Location = new System.Drawing.Point(198, 35);
			this.rbResetTU.Name = "rbResetTU";
			this.rbResetTU.Size = new System.Drawing.Size(51, 17);
			this.rbResetTU.TabIndex = 5;
			this.rbResetTU.Text = "Open";
			this.rbResetTU.UseVisualStyleBackColor = true;
			this.rbSetTU.AutoSize = true;
			this.rbSetTU.Checked = true;
			this.rbSetTU.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "RbSetTU", true));
			this.rbSetTU.Location = new System.Drawing.Point(198, 8);
			this.rbSetTU.Name = "rbSetTU";
			this.rbSetTU.Size = new System.Drawing.Size(51, 17);
			this.rbSetTU.TabIndex = 4;
			this.rbSetTU.TabStop = true;
			this.rbSetTU.Text = "Close";
			this.rbSetTU.UseVisualStyleBackColor = true;
			this.lbTimeTU.AutoSize = true;
			this.lbTimeTU.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbTimeTU", true));
			this.lbTimeTU.Location = new System.Drawing.Point(5, 37);
			this.lbTimeTU.Name = "lbTimeTU";
			this.lbTimeTU.Size = new System.Drawing.Size(58, 13);
			this.lbTimeTU.TabIndex = 1;
			this.lbTimeTU.Text = "Duration, s";
			this.udTimeTU.Location = new System.Drawing.Point(121, 34);
			this.udTimeTU.Maximum = new decimal(new int[4] { 255, 0, 0, 0 });
			this.udTimeTU.Name = "udTimeTU";
			this.udTimeTU.Size = new System.Drawing.Size(59, 20);
			this.udTimeTU.TabIndex = 3;
			this.udTimeTU.Value = new decimal(new int[4] { 2, 0, 0, 0 });
			this.btDevReset.AccessibleDescription = "";
			this.btDevReset.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtDevReset", true));
			this.btDevReset.Location = new System.Drawing.Point(507, 32);
			this.btDevReset.Name = "btDevReset";
			this.btDevReset.Size = new System.Drawing.Size(102, 23);
			this.btDevReset.TabIndex = 10;
			this.btDevReset.Text = "Reboot";
			this.btDevReset.UseVisualStyleBackColor = true;
			this.btDevReset.Click += new System.EventHandler(BtDevReset_Click);
			this.btRstEnergy.AccessibleDescription = "";
			this.btRstEnergy.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRstEnergy", true));
			this.btRstEnergy.Location = new System.Drawing.Point(507, 5);
			this.btRstEnergy.Name = "btRstEnergy";
			this.btRstEnergy.Size = new System.Drawing.Size(102, 23);
			this.btRstEnergy.TabIndex = 8;
			this.btRstEnergy.Text = "Reset energy";
			this.btRstEnergy.UseVisualStyleBackColor = true;
			this.btRstEnergy.Click += new System.EventHandler(BtRstEnergy_Click);
			this.btUSBCOM.Location = new System.Drawing.Point(399, 32);
			this.btUSBCOM.Name = "btUSBCOM";
			this.btUSBCOM.Size = new System.Drawing.Size(102, 23);
			this.btUSBCOM.TabIndex = 9;
			this.btUSBCOM.Text = "USB-COM";
			this.btUSBCOM.UseVisualStyleBackColor = true;
			this.btUSBCOM.Click += new System.EventHandler(BtUSBCOM_Click);
			this.btSync.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtSyncTime", true));
			this.btSync.Location = new System.Drawing.Point(399, 5);
			this.btSync.Name = "btSync";
			this.btSync.Size = new System.Drawing.Size(102, 23);
			this.btSync.TabIndex = 7;
			this.btSync.Text = "Sync time";
			this.btSync.UseVisualStyleBackColor = true;
			this.btSync.Click += new System.EventHandler(BtSync_Click);
			this.tbTULog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbTULog.Location = new System.Drawing.Point(0, 0);
			this.tbTULog.Multiline = true;
			this.tbTULog.Name = "tbTULog";
			this.tbTULog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbTULog.Size = new System.Drawing.Size(620, 564);
			this.tbTULog.TabIndex = 0;
			this.tbTULog.TextChanged += new System.EventHandler(TbTULog_TextChanged);
			this.tabPageLogs.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageLogs.Controls.Add(this.dgLog);
			this.tabPageLogs.Controls.Add(this.panel4);
			this.tabPageLogs.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabLogs", true));
			this.tabPageLogs.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabPageLogs.Location = new System.Drawing.Point(4, 22);
			this.tabPageLogs.Name = "tabPageLogs";
			this.tabPageLogs.Size = new System.Drawing.Size(626, 634);
			this.tabPageLogs.TabIndex = 2;
			this.tabPageLogs.Text = "Journals";
			this.dgLog.AllowUserToAddRows = false;
			this.dgLog.AllowUserToResizeRows = false;
			this.dgLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgLog.Location = new System.Drawing.Point(0, 30);
			this.dgLog.Name = "dgLog";
			this.dgLog.RowHeadersVisible = false;
			this.dgLog.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgLog.Size = new System.Drawing.Size(626, 604);
			this.dgLog.TabIndex = 1;
			this.panel4.Controls.Add(this.btReadEventLog);
			this.panel4.Controls.Add(this.btLogExport);
			this.panel4.Controls.Add(this.btReadTSLog);
			this.panel4.Controls.Add(this.btClearTSLog);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(626, 30);
			this.panel4.TabIndex = 0;
			this.btReadEventLog.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtReadEventLog", true));
			this.btReadEventLog.Location = new System.Drawing.Point(315, 3);
			this.btReadEventLog.Name = "btReadEventLog";
			this.btReadEventLog.Size = new System.Drawing.Size(150, 23);
			this.btReadEventLog.TabIndex = 2;
			this.btReadEventLog.Text = "Read events journal";
			this.btReadEventLog.UseVisualStyleBackColor = true;
			this.btReadEventLog.Click += new System.EventHandler(BtReadEventLog_Click);
			this.btLogExport.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtExportCSV", true));
			this.btLogExport.Location = new System.Drawing.Point(471, 3);
			this.btLogExport.Name = "btLogExport";
			this.btLogExport.Size = new System.Drawing.Size(150, 23);
			this.btLogExport.TabIndex = 3;
			this.btLogExport.Text = "Export CSV";
			this.btLogExport.UseVisualStyleBackColor = true;
			this.btLogExport.Click += new System.EventHandler(BtLogExport_Click);
			this.btReadTSLog.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtReadDIOLog", true));
			this.btReadTSLog.Location = new System.Drawing.Point(3, 3);
			this.btReadTSLog.Name = "btReadTSLog";
			this.btReadTSLog.Size = new System.Drawing.Size(150, 23);
			this.btReadTSLog.TabIndex = 0;
			this.btReadTSLog.Text = "Read DIO journal";
			this.btReadTSLog.UseVisualStyleBackColor = true;
			this.btReadTSLog.Click += new System.EventHandler(BtReadTSLog_Click);
			this.btClearTSLog.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtClearDIOLog", true));
			this.btClearTSLog.Location = new System.Drawing.Point(159, 3);
			this.btClearTSLog.Name = "btClearTSLog";
			this.btClearTSLog.Size = new System.Drawing.Size(150, 23);
			this.btClearTSLog.TabIndex = 1;
			this.btClearTSLog.Text = "Clear DIO journal";
			this.btClearTSLog.UseVisualStyleBackColor = true;
			this.btClearTSLog.Click += new System.EventHandler(BtClearTSLog_Click);
			this.tabPageStat.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageStat.Controls.Add(this.diagnosticTab1);
			this.tabPageStat.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabDiagnostic", true));
			this.tabPageStat.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tabPageStat.Location = new System.Drawing.Point(4, 22);
			this.tabPageStat.Name = "tabPageStat";
			this.tabPageStat.Size = new System.Drawing.Size(626, 634);
			this.tabPageStat.TabIndex = 5;
			this.tabPageStat.Text = "Diagnostic";
			this.diagnosticTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagnosticTab1.Location = new System.Drawing.Point(0, 0);
			this.diagnosticTab1.Name = "diagnosticTab1";
			this.diagnosticTab1.Size = new System.Drawing.Size(626, 634);
			this.diagnosticTab1.TabIndex = 0;
			this.tabPageInfo.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageInfo.Controls.Add(this.dgInfo);
			this.tabPageInfo.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabInfo", true));
			this.tabPageInfo.Location = new System.Drawing.Point(4, 22);
			this.tabPageInfo.Name = "tabPageInfo";
			this.tabPageInfo.Size = new System.Drawing.Size(626, 634);
			this.tabPageInfo.TabIndex = 7;
			this.tabPageInfo.Text = "Info";
			this.dgInfo.AllowUserToAddRows = false;
			this.dgInfo.AllowUserToDeleteRows = false;
			this.dgInfo.AllowUserToResizeRows = false;
			this.dgInfo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgInfo.ColumnHeadersVisible = false;
			this.dgInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgInfo.Location = new System.Drawing.Point(0, 0);
			this.dgInfo.Name = "dgInfo";
			this.dgInfo.ReadOnly = true;
			this.dgInfo.RowHeadersVisible = false;
			this.dgInfo.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgInfo.Size = new System.Drawing.Size(626, 634);
			this.dgInfo.TabIndex = 0;
			this.dgInfo.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(DgInfo_CellPainting);
			this.tabPageService.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageService.Controls.Add(this.serviceTab);
			this.tabPageService.Controls.Add(this.imageServiceTab);
			this.tabPageService.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "TabService", true));
			this.tabPageService.Location = new System.Drawing.Point(4, 22);
			this.tabPageService.Name = "tabPageService";
			this.tabPageService.Size = new System.Drawing.Size(626, 634);
			this.tabPageService.TabIndex = 10;
			this.tabPageService.Text = "Service";
			this.serviceTab.BackColor = System.Drawing.SystemColors.Control;
			this.serviceTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.serviceTab.Location = new System.Drawing.Point(0, 39);
			this.serviceTab.Name = "serviceTab";
			this.serviceTab.Size = new System.Drawing.Size(626, 595);
			this.serviceTab.TabIndex = 0;
			this.imageServiceTab.BackColor = System.Drawing.SystemColors.Control;
			this.imageServiceTab.Dock = System.Windows.Forms.DockStyle.Top;
			this.imageServiceTab.Location = new System.Drawing.Point(0, 0);
			this.imageServiceTab.Name = "imageServiceTab";
			this.imageServiceTab.Size = new System.Drawing.Size(626, 39);
			this.imageServiceTab.TabIndex = 1;
			this.imageServiceTab.TabStop = false;
			this.imageServiceTab.Visible = false;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(634, 711);
			base.Controls.Add(this.tabControl1);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.statusStrip1);
			this.DoubleBuffered = true;
			base.MinimumSize = new System.Drawing.Size(600, 200);
			base.Name = "MainForm";
			this.Text = "XXXX Test v.3.0 (00.00.0000)";
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(MainForm_FormClosing);
			base.Load += new System.EventHandler(MainForm_Load);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.LocaleBindingSource).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPageMeasurments.ResumeLayout(false);
			this.tabPageEnergy.ResumeLayout(false);
			this.tabPageDIO.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dgDIO).EndInit();
			this.tabPageGraph.ResumeLayout(false);
			this.tabPageCmd.ResumeLayout(false);
			this.scCommand.Panel1.ResumeLayout(false);
			this.scCommand.Panel1.PerformLayout();
			this.scCommand.Panel2.ResumeLayout(false);
			this.scCommand.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.scCommand).EndInit();
			this.scCommand.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.udTUDIOIndex).EndInit();
			((System.ComponentModel.ISupportInitialize)this.udTimeTU).EndInit();
			this.tabPageLogs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dgLog).EndInit();
			this.panel4.ResumeLayout(false);
			this.tabPageStat.ResumeLayout(false);
			this.tabPageInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dgInfo).EndInit();
			this.tabPageService.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.imageServiceTab).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
