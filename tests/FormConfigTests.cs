using System.Windows.Forms;
using Xunit;

namespace EnipTest.Tests
{
    public class FormConfigTests
    {
        /// <summary>
        /// Shows the dialog, chooses the serial link and fixed-address fields, then presses a button.
        /// </summary>
        private static DialogResult Edit(ENIPTestConfig config, string button)
        {
            using (var dialog = new FormConfig(config))
            {
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Reflect.Get<RadioButton>(dialog, "rbCOM").Checked = true;
                    Assert.True(Reflect.Get<ComboBox>(dialog, "cbComName").Enabled);
                    Assert.False(Reflect.Get<TextBox>(dialog, "tbIP").Enabled);
                    Reflect.Get<ComboBox>(dialog, "cbComName").Text = "/tmp/enip-pty";
                    Reflect.Get<ComboBox>(dialog, "cbComSpeed").Text = "9600";
                    Reflect.Get<ComboBox>(dialog, "cbComParity").SelectedIndex = (int)ComParity.None;
                    Reflect.Get<NumericUpDown>(dialog, "udAddress").Value = 7;
                    Reflect.Get<TextBox>(dialog, "tbPass").Text = "secret";
                    Reflect.Get<Button>(dialog, button).PerformClick();
                };
                timer.Start();
                return dialog.ShowDialog();
            }
        }

        [Fact]
        public void OkWritesTheControlsBackAndCancelLeavesTheConfig()
        {
            var config = new ENIPTestConfig { connect = ConnectType.TCP, ip = "127.0.0.1:5020", comSpeed = 19200, comParity = ComParity.Even, modbusAddr = 1 };

            Assert.Equal(DialogResult.Cancel, Edit(config, "btCancel"));
            Assert.Equal(ConnectType.TCP, config.connect);
            Assert.Equal("admin", config.pass);
            Assert.Equal(19200, config.comSpeed);

            Assert.Equal(DialogResult.OK, Edit(config, "btOK"));
            Assert.Equal(ConnectType.COM, config.connect);
            Assert.Equal("/tmp/enip-pty", config.com);
            Assert.Equal(9600, config.comSpeed);
            Assert.Equal(ComParity.None, config.comParity);
            Assert.Equal(7, config.modbusAddr);
            Assert.Equal("secret", config.pass);
            Assert.Equal("127.0.0.1:5020", config.ip);
        }

        /// <summary>
        /// MainForm replaces the source with the edited copy on OK; the Graph tab's later choices
        /// must land in that new source, which is the one saved.
        /// </summary>
        [Fact]
        public void GraphChoiceAfterSettingsGoesToTheNewSource()
        {
            ENIPTestConfig.source = new ENIPTestConfig();
            using (var tab = new EnipTest.Controls.GraphTab())
            {
                ENIPTestConfig.source = ENIPTestConfig.Clone();
                var mode = Reflect.Get<ComboBox>(tab, "cbGraph");
                mode.SelectedIndex = 1;
                Assert.Equal(mode.Text, ENIPTestConfig.source.graph.type);
            }
        }
    }
}
