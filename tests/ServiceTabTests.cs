/*
 * Checks the service tab's constants read. A KPCut info block with serial uint.MaxValue, power
 * type 5 and the given quanta fills the tab's text boxes. A 4-byte block makes the same click
 * report one read error.
 */
using System;
using System.Windows.Forms;
using EnipTest.Controls;
using Xunit;

namespace EnipTest.Tests
{
    public class ServiceTabTests
    {
        [Fact]
        public void ReadConstantsMapsTheInfoBlockAndReportsAFailedRead()
        {
            byte[] info = ScanTests.InfoBlock((byte)Device.ENIPDevType.KPCut, uint.MaxValue, new byte[] { 3, 0, 0, 10 },
                powerType: 5, freqDi: 2 << 2, uQuant: 168, iQuant: 200);
            // Read by the answer lambda on each request: true sends the info block, false sends a
            // 4-byte block.
            bool answer = true;
            using (var dev = new DeviceAnswer(r => DeviceAnswer.Block(100, answer ? info : new byte[4])))
            using (var form = PollingTests.OpenForm(dev))
            {
                var tab = Reflect.Get<ServiceTab>(form, "serviceTab");
                Reflect.Call(tab, "BtReadConst_Click", null, EventArgs.Empty);
                Reflect.Call(tab, "BtReadSerial_Click", null, EventArgs.Empty);

                // uint.MaxValue as the serial is shown as not set.
                Assert.Equal(Locale.Device.SerialNotSet, Reflect.Get<TextBox>(tab, "tbSerial").Text);
                Assert.Equal("ЭНИП-2-11/0-?-A2E0-3211(110)", Reflect.Get<TextBox>(tab, "tbNomenclature").Text);
                Assert.Equal("230/400 " + Locale.Units.V, Reflect.Get<TextBox>(tab, "tbNominalU").Text);
                Assert.Equal("1 A", Reflect.Get<TextBox>(tab, "tbNominalI").Text);
                Assert.Equal(Locale.MainForm.PowerMeasureCircuit, Reflect.Get<TextBox>(tab, "tbPowerType").Text);
                Assert.Equal(Locale.MainForm.ModificationA2E0Min, Reflect.Get<TextBox>(tab, "tbModification").Text);
                // freqDi 2 << 2 = 8 gives the 110 V DI rating.
                Assert.Equal("110 " + Locale.Units.V, Reflect.Get<TextBox>(tab, "tbDiRating").Text);

                answer = false;
                Assert.Equal(new[] { Locale.Errors.ConstReadErr },
                    Reflect.Messages(() => Reflect.Call(tab, "BtReadConst_Click", null, EventArgs.Empty)));
            }
        }
    }
}
