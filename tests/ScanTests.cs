/*
 * Tests device discovery in three cases. A fixed-address scan reads the info block into the device
 * list and the info table. When the block is unusable, the read is retried once and then reports
 * an error. A USB scan is checked both when nothing is found and while another thread holds the
 * named USB mutex. InfoBlock also builds the block used by the service tab test.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EnipTest.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// The 24-byte info block, raw little-endian as Device.EnipInfo lays it out.
        /// </summary>
        internal static byte[] InfoBlock(byte devType, uint serial, byte[] version, uint revision = 0,
            byte powerType = 1, byte pwrPcbType = 1, byte freqDi = 0, ushort uQuant = 40, ushort iQuant = 1000)
        {
            return new byte[] { devType, 1, powerType, 23 }
                .Concat(BitConverter.GetBytes(serial)).Concat(version).Concat(BitConverter.GetBytes(revision))
                .Concat(BitConverter.GetBytes((ushort)100)).Concat(new[] { pwrPcbType, freqDi })
                .Concat(BitConverter.GetBytes(uQuant)).Concat(BitConverter.GetBytes(iQuant)).ToArray();
        }

        [Fact]
        public void FixedAddressScanListsDeviceWithItsInfoTable()
        {
            byte[] info = InfoBlock((byte)Device.ENIPDevType.Eth, 123456, new byte[] { 3, 0, 0, 10 }, 0x80000005, freqDi: 0x05);
            using (var dev = new DeviceAnswer(r => r[1] == 100 && DeviceAnswer.Register(r) == 0 ? DeviceAnswer.Block(100, info) : null))
            {
                // Only a function 100 read of register 0 is answered.
                string[] list = Device.tcpTransport.UpdateSingleDevice(dev.Address);

                Assert.Equal(new[] { Locale.Brand.DeviceName2M + " S/N 123456" }, list);
                Assert.Equal(Device.PID.ENIP2M, Device.IDs[0]);
                var rows = Device.InfoTables[0].Rows.Cast<System.Data.DataRow>().ToDictionary(r => (string)r[0], r => (string)r[1]);
                Assert.Equal("ЭНИП-2-45/380-220-A3E4-11(220)-60HZ", rows[Locale.Device.DeviceCode]);
                // Revision 0x80000005 is shown as "rev. 5+".
                Assert.Equal("3.0.0.10 rev. 5+", rows[Locale.Device.FirmwareVersion]);
                Assert.Equal("2.3", rows[Locale.Device.HardwareVersion]);
                Assert.Equal("60" + Locale.Units.Hz, rows[Locale.Device.NominalF]);
            }
        }

        [Fact]
        public void InfoReadRetriesOnceThenReportsError()
        {
            int asked = 0;
            // Every request gets a 4-byte block, which is shorter than the 24-byte info block.
            using (var dev = new DeviceAnswer(r => { asked++; return DeviceAnswer.Block(100, new byte[4]); }))
            {
                string[] list = Device.tcpTransport.UpdateSingleDevice(dev.Address);

                // Two requests are made, the first read and one retry. After that, the serial
                // shows Error and the table holds a single no-info row.
                Assert.Equal(2, asked);
                Assert.EndsWith(" S/N Error", list[0]);
                Assert.Equal(Locale.Errors.NoInfo, Device.InfoTables[0].Rows[0][0]);
            }
        }

        [Fact]
        public void UsbScanFindsNoDeviceAndMutexHeldElsewhereBlocksIt()
        {
            ENIPTestConfig.source = new ENIPTestConfig { connect = ConnectType.USB };
            using (var form = new MainForm())
            {
                string Scan()
                {
                    // SetTransport rescans and places its result in the first item of the combo
                    // box.
                    Reflect.Call(form, "SetTransport");
                    return (string)Reflect.Get<ComboBox>(form, "cbDevice").Items[0];
                }

                Assert.Equal(Locale.Errors.DevicesNotFount, Scan());
                using (var held = new ManualResetEvent(false))
                using (var release = new ManualResetEvent(false))
                {
                    // A Mutex must be released by the thread that acquired it, so a separate
                    // thread holds it until release is set. Waiting on held makes sure the mutex
                    // is taken before the scan runs.
                    var holder = new Thread(() =>
                    {
                        using (var m = new Mutex(false, "ESGLOBALUSBMUTEX"))
                        {
                            m.WaitOne();
                            held.Set();
                            release.WaitOne();
                            m.ReleaseMutex();
                        }
                    });
                    holder.Start();
                    held.WaitOne();
                    Assert.Equal(Locale.Errors.UsbBlocked, Scan());
                    release.Set();
                    holder.Join();
                }
            }
        }
    }
}
