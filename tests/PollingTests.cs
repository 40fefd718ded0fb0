/*
 * Tests the main form's polling reads against a scripted Modbus device. The cases cover meter
 * registers scaled by ratios and quanta, the graph history filled by a polling pass, old-firmware
 * and panel meter layouts, energy records, diagnostic statistics and the DIO configuration grid.
 * OpenForm opens the form on the script's address and then sets the firmware version and device
 * id, which lets each test choose the read path the form takes. MeterRegisters and DioConfigAnswer
 * are shared, and the journal tests use DioConfigAnswer too.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DIO;
using EnipTest.Controls;
using Xunit;

namespace EnipTest.Tests
{
    public class PollingTests
    {
        /// <summary>
        /// The default softVer 50331658 is 0x0300000A. The combo box is made Simple so its Text can
        /// take the address. The version and id are written after OpenDevice, so they are the last
        /// values set before any read.
        /// </summary>
        internal static MainForm OpenForm(DeviceAnswer dev, uint softVer = 50331658, Device.PID id = Device.PID.ENIP2M)
        {
            // A scan left by another test would reset the version on each open.
            Device.Infos = null;
            var form = new MainForm();
            var device = Reflect.Get<ComboBox>(form, "cbDevice");
            device.DropDownStyle = ComboBoxStyle.Simple;
            device.Text = dev.Address;
            form.OpenDevice();
            Device.softVer = softVer;
            Device.id = id;
            return form;
        }

        /// <summary>
        /// Returns count registers that are all zero except the ones set below. The ratios KU, KI,
        /// QU and QI at 78–81 set the scales noted on the first three values.
        /// </summary>
        private static int[] MeterRegisters(int count)
        {
            var r = new int[count];
            r[0] = 2200;            // Ua, x U = KU*QU/1000 = 0.1
            r[8] = 5000;            // Ia, x I = KI*QI/1e6 = 0.001
            r[12] = 0xFE0C;         // Pa = -500, x P = KU*KI/1000 * QU*QI/100 = 1
            r[48] = -1000;          // cos a, signed x0.001
            r[52] = 50000;          // F x0.001
            r[64] = 0x1170;         // WP+ = 70000, low word first, x K_W = 1
            r[65] = 0x0001;
            r[72] = 0x0003;         // DIO
            r[73] = 0x0005;
            r[77] = 0xFFF1;         // T = -1.5
            r[78] = 1;              // KU
            r[79] = 1;              // KI
            r[80] = 100 | 0x80;     // QU: bit 7 of its low byte is ignored
            r[81] = 1000;           // QI
            r[89] = 0x0011;         // diagnostic bits
            return r;
        }

        [Fact]
        public void MetersAreScaledFromRatiosAndQuanta()
        {
            int[] regs = MeterRegisters(112);
            byte[] ext1 = BitConverter.GetBytes(1.5f);
            // Ext1 is packed so the reply bytes match BitConverter's byte order for 1.5f, and the
            // form reads it back unscaled.
            regs[92] = ext1[0] << 8 | ext1[1];
            regs[93] = ext1[2] << 8 | ext1[3];
            // Any request for register 16000 with 112 in the low byte of its count is answered as
            // function 100.
            using (var dev = new DeviceAnswer(r => DeviceAnswer.Register(r) == 16000 && r[5] == 112 ? DeviceAnswer.Registers(100, regs) : null))
            using (var form = OpenForm(dev))
            {
                Assert.True((bool)Reflect.Call(form, "ReadMeters"));
                var d = form.modbusData;
                // 220 = 2200 × 0.1, 5 = 5000 × 0.001, -500 = signed 0xFE0C × 1, -1 = -1000 ×
                // 0.001, 50 = 50000 × 0.001, and -1.5 = 0xFFF1 (-15) × 0.1.
                Assert.Equal(220f, d.Ua, 3);
                Assert.Equal(5f, d.Ia, 3);
                Assert.Equal(-500f, d.Pa, 3);
                Assert.Equal(-1f, d.cosa, 3);
                Assert.Equal(50f, d.F, 3);
                Assert.Equal(-1.5f, d.T, 3);
                // WPp comes from the words 0x1170 and 0x0001. DIO joins 0x0003 and 0x0005, low
                // word first.
                Assert.Equal(70000.0, d.WPp, 6);
                Assert.Equal(0x00050003u, d.DIO);
                Assert.Equal(0x11, d.diagnostic);
                Assert.Equal(1.5f, d.Ext1);
            }
        }

        /// <summary>
        /// The polling pass hands each meter read to the Graph tab's history; the tab's CSV export,
        /// and Save, Clear and Load, give the polled values back.
        /// </summary>
        [Fact]
        public void PollingFillsTheGraphHistoryThatExportAndLoadGiveBack()
        {
            int[] regs = MeterRegisters(112);
            regs[1] = 2215;         // Ub
            regs[2] = 2190;         // Uc
            regs[3] = 2205;         // U
            // Every other read of the pass gets zero registers.
            using (var dev = new DeviceAnswer(r => r[1] == 100 ? DeviceAnswer.Registers(100, DeviceAnswer.Register(r) == 16000 ? regs : new int[r[5]]) : null))
            using (var form = OpenForm(dev))
            {
                var graph = Reflect.Get<GraphTab>(form, "graphTab1");
                // U is selected before polling, so the history is exported under mode U.
                Reflect.Get<ComboBox>(graph, "cbGraph").SelectedItem = "U";
                // The pass keeps reading while started is true. It runs on its own thread for
                // about 500 ms, then clearing the flag ends it and Join waits for the last read to
                // finish.
                Reflect.Set(form, "started", true);
                var pass = new Thread(() => Reflect.Call(form, "RunTest"));
                pass.Start();
                Thread.Sleep(500);
                Reflect.Set(form, "started", false);
                pass.Join();

                // The export file name is the program name without spaces, followed by the mode.
                string file = Locale.Brand.ProgrammName.Replace(" ", "") + ".Points.U.csv";
                string[] Export()
                {
                    // Reflect.Messages returns the messages the click raises, and the export is
                    // then read back from disk.
                    Reflect.Messages(() => Reflect.Call(graph, "BtExportGraph_Click", null, EventArgs.Empty));
                    return File.ReadAllLines(file);
                }
                string[] rows = Export();
                // A header plus at least two polled points.
                Assert.True(rows.Length > 2);
                // Each point row ends with Ua, Ub, Uc and U: 2200, 2215, 2190 and 2205, each ×
                // 0.1.
                Assert.All(rows.Skip(1), row => Assert.EndsWith("\"220.00\";\"221.50\";\"219.00\";\"220.50\"", row));

                Reflect.Call(graph, "BtSaveGraph_Click", null, EventArgs.Empty);
                Reflect.Call(graph, "BtClearGraph_Click", null, EventArgs.Empty);
                // After Save and then Clear, only the header remains.
                Assert.Single(Export());
                // Loading from another mode switches back to the stored one and keeps the history.
                Reflect.Get<ComboBox>(graph, "cbGraph").SelectedItem = "I";
                Reflect.Call(graph, "BtLoadGraph_Click", null, EventArgs.Empty);
                // Load returns exactly the rows exported before the clear.
                Assert.Equal(rows, Export());
                File.Delete(file);
                File.Delete("GraphPoints.bin");
            }
        }

        [Fact]
        public void OldFirmwareReadsFunction3AndPanelReadsRawFloats()
        {
            // Firmware 0x01000002 reads with function 3 from register 0, and only a 92-register
            // read is answered. Ext1 lies beyond those registers and comes back NaN.
            using (var dev = new DeviceAnswer(r => r[1] == 3 && DeviceAnswer.Register(r) == 0 && r[5] == 92 ? DeviceAnswer.Registers(3, MeterRegisters(92)) : null))
            using (var form = OpenForm(dev, softVer: 0x01000002))
            {
                Assert.True((bool)Reflect.Call(form, "ReadMeters"));
                Assert.Equal(220f, form.modbusData.Ua, 3);
                Assert.True(float.IsNaN(form.modbusData.Ext1));
                Assert.Equal(0f, form.modbusData.P0);
            }

            // Panel block: 2 floats, unit word, reserved word, DIO, quality, time, ms, T, then floats.
            var data = new System.Collections.Generic.List<byte>();
            // F writes little-endian floats, and W writes big-endian 16-bit words.
            void F(float v) => data.AddRange(BitConverter.GetBytes(v));
            void W(int v) => data.AddRange(new[] { (byte)(v >> 8), (byte)v });
            // The word values are: unit 0x0201, reserved 0, DIO 0x0001 and 0 (low word first),
            // quality 0xFFFF and 0, time 0 and 0, ms 0, and T 215 × 0.1 = 21.5.
            F(0); F(0); W(0x0201); W(0); W(0x0001); W(0); W(0xFFFF); W(0); W(0); W(0); W(0); W(215);
            foreach (float v in new float[] { 230, 231, 232, 400, 401, 402, 1, 2, 3, 100, 200, 300, 0, 0, 0,
                                              230, 231, 232, 400, 401, 402, 1, 2, 3, 100, 200, 300, 0, 0, 0, 50 })
                F(v);
            // The block is 8 + 20 + 31 × 4 = 152 bytes, padded to 248, which is the 124 registers
            // the read at 17000 asks for.
            while (data.Count < 248)
                data.Add(0);
            using (var dev = new DeviceAnswer(r => DeviceAnswer.Register(r) == 17000 && r[5] == 124 ? DeviceAnswer.Block(100, data.ToArray()) : null))
            using (var form = OpenForm(dev, id: Device.PID.Panel))
            {
                Assert.True((bool)Reflect.Call(form, "ReadMetersPanel"));
                var d = form.modbusData;
                Assert.Equal(231f, d.U, 3);
                Assert.Equal(600f, d.P, 3);
                Assert.Equal(1f, d.cos, 3);
                Assert.Equal(50f, d.F);
                Assert.Equal(21.5f, d.T, 3);
                Assert.Equal(1u, d.DIO);
                // The quality word 0xFFFF covers bits 0–15, DIO 15 among them.
                Assert.Equal(1, form.newDIOState[15].quality);
                Assert.Equal(0.1, Device.K_W);
            }
        }

        [Fact]
        public void EnergyFillsTheEnergyTab()
        {
            // Twenty little-endian counters: 10, 20, … 200. Each record takes 5 counters, with Pp
            // first and time fifth. So record 0 has Pp 10 and time 50, and record 3 has Pp 160
            // from counter 16.
            var data = Enumerable.Range(0, 20).SelectMany(i => BitConverter.GetBytes((uint)(i + 1) * 10)).ToArray();
            // Answers a function 102 request whose next two bytes are 0 and 4. The data follows
            // the address and function directly, with no byte count.
            using (var dev = new DeviceAnswer(r => r[1] == 102 && r[2] == 0 && r[3] == 4 ? new byte[] { 1, 102 }.Concat(data).ToArray() : null))
            using (var form = OpenForm(dev))
            {
                Device.K_W = 0.5;
                form.ReadEnergy();
                var energy = Reflect.Get<EnergyTab>(form, "energyTab1");
                Assert.Equal(10u, energy.energy[0].Pp);
                Assert.Equal(50u, energy.energy[0].time);
                Assert.Equal(160u, energy.energy[3].Pp);
                energy.UpdateTable();
                var grid = Reflect.Get<DataGridView>(energy, "dgEnergy");
                Assert.Equal(80.0, grid.Rows[0].Cells[4].Value);
            }
        }

        [Fact]
        public void StatisticsFillTheDiagnosticReport()
        {
            // The device's little-endian memory, sent as 16-bit registers.
            var mem = new System.Collections.Generic.List<byte>();
            // Eight counters holding 1–8; RsRx[3] reads back the fourth of them, 4.
            for (int i = 0; i < 8; i++)
                mem.AddRange(BitConverter.GetBytes((ulong)(i + 1)));
            mem.AddRange(BitConverter.GetBytes(1000UL));       // EthRx
            mem.AddRange(BitConverter.GetBytes(2000UL));       // EthTx
            // 90061 s = 86400 + 3600 + 60 + 1.
            mem.AddRange(BitConverter.GetBytes(90061u));       // Uptime 1d 01h 01m 01s
            mem.AddRange(BitConverter.GetBytes(0u));
            mem.AddRange(BitConverter.GetBytes(7u));           // DiCount
            mem.AddRange(BitConverter.GetBytes(3u));           // DoCount
            mem.AddRange(BitConverter.GetBytes((ushort)125));  // ConvTimeAv 12.5 us
            mem.AddRange(new byte[6]);
            mem.AddRange(BitConverter.GetBytes(4u));           // AdcErrorCnt
            mem.AddRange(BitConverter.GetBytes((ushort)0));
            mem.AddRange(BitConverter.GetBytes((ushort)1));    // one external device
            mem.AddRange(new byte[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            mem.AddRange(BitConverter.GetBytes(2000u));
            // Each register takes its high byte from the odd memory byte, so the form has to swap
            // the two bytes of each register to rebuild the memory. The 136 bytes make the 68
            // registers that the read at 41000 asks for.
            int[] regs = Enumerable.Range(0, mem.Count / 2).Select(i => mem[2 * i + 1] << 8 | mem[2 * i]).ToArray();
            using (var dev = new DeviceAnswer(r => DeviceAnswer.Register(r) == 41000 && r[5] == 68 ? DeviceAnswer.Registers(100, regs) : null))
            using (var form = OpenForm(dev))
            {
                Reflect.Call(form, "ReadStatistic");
                Assert.Equal(1000UL, form.diagnostic.EthRx);
                Assert.Equal(4UL, form.diagnostic.RsRx[3]);
                Assert.Equal(4u, form.diagnostic.AdcErrorCnt);

                Reflect.Call(form, "PrintDiagnostic");
                string report = Reflect.Get<DiagnosticTab>(form, "diagnosticTab1").tbStat.Text;
                Assert.Contains("UpTime:\t1" + Locale.Units.Day + " 01" + Locale.Units.Hour, report);
                Assert.Contains(Locale.Diag.TSCount + ":\t7", report);
                Assert.Contains(Locale.Brand.DeviceNameEnmv + "2", report);
                Assert.Contains(Locale.Diag.ExtNoAnswer, report);
                Assert.Contains("10 ms", report);
            }
        }

        /// <summary>
        /// One 36-byte DIO configuration record: id, enabled, description index, then its block.
        /// </summary>
        private static byte[] DioRecord(int index)
        {
            // Bytes that are not set stay zero, so any index other than 0 or 1 gives a record with
            // enabled 0. The grid shows such records as Disabled.
            var rec = new byte[36];
            if (index == 0)
            {
                rec[0] = (byte)TDIOID.idTU; rec[1] = 1; rec[2] = 1;   // Int TU1, described
                rec[4] = 1;
            }
            else if (index == 1)
            {
                rec[0] = (byte)TDIOID.idTS; rec[1] = 1;               // HW TS3 DC
                rec[4] = 1; rec[5] = 2; rec[6] = 0;
            }
            return rec;
        }

        /// <summary>
        /// The meter's DIO configuration (file 2), descriptions (file 3), quality mask and TS
        /// voltages.
        /// </summary>
        internal static byte[] DioConfigAnswer(byte[] r)
        {
            // Function 20 read of file 2, built for exactly four sub-requests. The record number
            // is taken from byte 7 + 7k of each one. Each entry is 37 bytes: the reference byte
            // plus the 36-byte record.
            if (r[1] == 20 && r[5] == 2)
            {
                var data = new System.Collections.Generic.List<byte>();
                for (int k = 0; k < 4; k++)
                    data.AddRange(new byte[] { 37, 6 }.Concat(DioRecord(r[7 + 7 * k])));
                return DeviceAnswer.Block(20, data.ToArray());
            }
            // File 3 returns the description text for the requested record number, encoded with
            // Encoding.Default. The byte count is the text length + 2 and the entry length is the
            // text length + 1.
            if (r[1] == 20 && r[5] == 3)
            {
                byte[] text = System.Text.Encoding.Default.GetBytes("Выключатель " + r[7]);
                return new byte[] { 1, 20, (byte)(text.Length + 2), (byte)(text.Length + 1), 6 }.Concat(text).ToArray();
            }
            // Two registers, low word first, give a mask of 2, so only DIO 1's bit is set.
            // newDIOState[1].quality later reflects this.
            if (DeviceAnswer.Register(r) == 40513)
                return DeviceAnswer.Registers(100, 0x0002, 0);
            if (DeviceAnswer.Register(r) == 40480)
                return DeviceAnswer.Registers(100, new int[8]);
            return null;
        }

        [Fact]
        public void DioConfigurationNamesAndStatesFillTheDioGrid()
        {
            using (var dev = new DeviceAnswer(DioConfigAnswer))
            using (var form = OpenForm(dev))
            {
                Reflect.Set(form, "started", true);
                Reflect.Call(form, "ReadDioConfig");
                Reflect.Call(form, "ReadDioData");
                // Bit 1 is set, so DIO 1 is ON and DIO 0 is OFF.
                form.modbusData.DIO = 0x2;
                Reflect.Call(form, "PrintDIO");
                var grid = Reflect.Get<DataGridView>(form, "dgDIO");
                Assert.Equal("Int TU1", grid.Rows[0].Cells[1].Value);
                // Record 0's description comes from the file 3 answer for record number 0.
                Assert.Equal("Выключатель 0", grid.Rows[0].Cells[4].Value);
                Assert.Equal("HW TS3 DC", grid.Rows[1].Cells[1].Value);
                Assert.Equal("Disabled", grid.Rows[2].Cells[1].Value);
                Assert.Equal("OFF", grid.Rows[0].Cells[2].Value);
                Assert.Equal("ON", grid.Rows[1].Cells[2].Value);
                Assert.Equal(1, form.newDIOState[1].quality);
                Assert.Equal(0, form.newDIOState[0].quality);
            }
        }
    }
}
