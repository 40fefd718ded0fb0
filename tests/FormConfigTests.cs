/*
 * Checks the settings dialog in both directions, and checks that a Graph tab choice made after
 * settings are applied is stored. Edit shows the dialog modally and, from a timer tick inside its
 * loop, sets every field and presses a button. The tests then compare the configuration object,
 * which must change only on OK. The second test resets the stored settings, swaps in a cloned
 * source as MainForm does and round-trips a graph choice through Save and Load.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EnipTest.Tests
{
    public class FormConfigTests
    {
        /// <summary>
        /// Shows the dialog, chooses the serial link, the network fields, timeouts and language, then
        /// presses a button; networkInterface is the interface the dialog showed.
        /// </summary>
        private static DialogResult Edit(ENIPTestConfig config, string button, out string networkInterface)
        {
            string shown = null;
            using (var dialog = new FormConfig(config))
            {
                // The tick runs once the modal loop of ShowDialog has started; stopping the timer
                // first limits it to one pass.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    // Choosing the serial link must enable the port name and disable the IP field.
                    Reflect.Get<RadioButton>(dialog, "rbCOM").Checked = true;
                    Assert.True(Reflect.Get<ComboBox>(dialog, "cbComName").Enabled);
                    Assert.False(Reflect.Get<TextBox>(dialog, "tbIP").Enabled);
                    Reflect.Get<ComboBox>(dialog, "cbComName").Text = "/tmp/enip-pty";
                    Reflect.Get<ComboBox>(dialog, "cbComSpeed").Text = "9600";
                    Reflect.Get<ComboBox>(dialog, "cbComParity").SelectedIndex = (int)ComParity.None;
                    Reflect.Get<NumericUpDown>(dialog, "udAddress").Value = 7;
                    Reflect.Get<TextBox>(dialog, "tbPass").Text = "secret";
                    Reflect.Get<ComboBox>(dialog, "cbNetworkConnectionType").SelectedIndex = (int)EthConnectType.RS485;
                    var nic = Reflect.Get<ComboBox>(dialog, "cbNetworkInterface");
                    // Takes the last interface the dialog lists and records its text, since the
                    // list depends on the machine.
                    nic.SelectedIndex = nic.Items.Count - 1;
                    shown = nic.Text;
                    Reflect.Get<NumericUpDown>(dialog, "udRxTimeout").Value = 30;
                    Reflect.Get<NumericUpDown>(dialog, "udModbusTimeout").Value = 40;
                    Reflect.Get<ComboBox>(dialog, "cbLanguage").SelectedItem = Locale.Config.LanguageRU;
                    // The click must end ShowDialog with the result the test expects.
                    Reflect.Get<Button>(dialog, button).PerformClick();
                };
                timer.Start();
                DialogResult result = dialog.ShowDialog();
                networkInterface = shown;
                return result;
            }
        }

        [Fact]
        public void OkWritesTheControlsBackAndCancelLeavesTheConfig()
        {
            // Fields not set here keep the class defaults, which the Cancel check expects
            // unchanged: password admin, HTTP, timeout 0.
            var config = new ENIPTestConfig { connect = ConnectType.TCP, ip = "127.0.0.1:5020", comSpeed = 19200, comParity = ComParity.Even, modbusAddr = 1, language = "English", ethInterface = "none" };

            Assert.Equal(DialogResult.Cancel, Edit(config, "btCancel", out _));
            Assert.Equal(ConnectType.TCP, config.connect);
            Assert.Equal("admin", config.pass);
            Assert.Equal(19200, config.comSpeed);
            Assert.Equal(EthConnectType.HTTP, config.ethConnectType);
            Assert.Equal("none", config.ethInterface);
            Assert.Equal(0u, config.addTimeout);
            Assert.Equal("English", config.language);

            Assert.Equal(DialogResult.OK, Edit(config, "btOK", out string networkInterface));
            Assert.Equal(ConnectType.COM, config.connect);
            Assert.Equal("/tmp/enip-pty", config.com);
            Assert.Equal(9600, config.comSpeed);
            Assert.Equal(ComParity.None, config.comParity);
            Assert.Equal(7, config.modbusAddr);
            Assert.Equal("secret", config.pass);
            // The IP field is disabled and left untouched, so the address stays as it was.
            Assert.Equal("127.0.0.1:5020", config.ip);
            Assert.Equal(EthConnectType.RS485, config.ethConnectType);
            Assert.Equal(networkInterface, config.ethInterface);
            Assert.Equal(30u, config.addTimeout);
            Assert.Equal(40u, config.modbusTimeout);
            Assert.Equal(Locale.Config.LanguageRU, config.language);
        }

        /// <summary>
        /// MainForm replaces the source with the edited copy on OK; the Graph tab's later choices
        /// must land in that new source, which is the one saved, even on the first save.
        /// </summary>
        [Fact]
        public void GraphChoiceAfterSettingsGoesToTheNewSource()
        {
            // Deleting the stored key, without failing if it is absent, makes Load start from
            // defaults as on a first run.
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\IXSANIX\\ENIP Test", false);
            ENIPTestConfig.Load();
            // The tab exists before the source is replaced, so its choice must reach the new
            // object and not one it held on to.
            using (var tab = new EnipTest.Controls.GraphTab())
            {
                ENIPTestConfig.source = ENIPTestConfig.Clone();
                var mode = Reflect.Get<ComboBox>(tab, "cbGraph");
                mode.SelectedIndex = 1;
                Assert.Equal(mode.Text, ENIPTestConfig.source.graph.type);
                // Saving and loading again shows that the choice reached the stored settings.
                ENIPTestConfig.Save();
                ENIPTestConfig.Load();
                Assert.Equal(mode.Text, ENIPTestConfig.source.graph.type);
            }
        }
    }
}
