using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace EnipTest
{
    /// <summary>
    /// Settings dialog. It edits the config object it is given only when OK is pressed; Cancel
    /// leaves that object untouched.
    /// </summary>
    public partial class FormConfig : Form
    {
        private readonly ENIPTestConfig config;

        public FormConfig(ENIPTestConfig config)
        {
            InitializeComponent();
            LocaleBindingSource.DataSource = Locale.Config;
            Text = Locale.Config.FormHeader;
            lbRestart.Text = Locale.Config.RequiresRestart;
            this.config = config;

            // The two values Locale.GetDefaultLanguage can return.
            cbLanguage.Items.AddRange(new object[] { Locale.Config.LanguageRU, "English" });
            cbLanguage.SelectedItem = config.language;
            tbPass.Text = config.pass;

            rbUSB.Checked = config.connect == ConnectType.USB;
            rbEthernet.Checked = config.connect == ConnectType.TCP;
            rbCOM.Checked = config.connect == ConnectType.COM;
            cbSearchDevices.Checked = config.autoscan;
            tbIP.Text = config.ip;

            // The same interfaces TCPTransport.OpenFindsocket matches by name: up and not loopback.
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                    cbNetworkInterface.Items.Add(n.Name);
            }
            if (cbNetworkInterface.Items.Count == 0)
                cbNetworkInterface.Items.Add(Locale.Config.NoActiveNetworkInterfaces);
            cbNetworkInterface.SelectedItem = config.ethInterface;
            if (cbNetworkInterface.SelectedIndex < 0)
                cbNetworkInterface.SelectedIndex = 0;
            // Items follow the order of EthConnectType and ComParity.
            cbNetworkConnectionType.SelectedIndex = (int)config.ethConnectType;

            // The port name stays editable, since a port may have a name that is not listed.
            cbComName.Items.AddRange(SerialPort.GetPortNames());
            cbComName.Text = config.com;
            cbComSpeed.Text = config.comSpeed.ToString();
            cbComParity.SelectedIndex = (int)config.comParity;
            udAddress.Value = config.modbusAddr;
            udRxTimeout.Value = config.addTimeout;
            udModbusTimeout.Value = config.modbusTimeout;

            UpdateControls(this, EventArgs.Empty);
        }

        /// <summary>
        /// Enables only the controls the chosen link reads: the interface for discovery, type and
        /// address for a fixed TCP address, the port settings for the serial link. The Modbus
        /// address and receive timeout serve the serial link and the TCP RS485 mode.
        /// </summary>
        private void UpdateControls(object sender, EventArgs e)
        {
            bool eth = rbEthernet.Checked;
            bool fixedIp = eth && !cbSearchDevices.Checked;
            bool rs485 = fixedIp && cbNetworkConnectionType.SelectedIndex == (int)EthConnectType.RS485;

            cbSearchDevices.Enabled = eth;
            cbNetworkInterface.Enabled = eth && cbSearchDevices.Checked;
            cbNetworkConnectionType.Enabled = fixedIp;
            tbIP.Enabled = fixedIp;
            cbComName.Enabled = rbCOM.Checked;
            cbComSpeed.Enabled = rbCOM.Checked;
            cbComParity.Enabled = rbCOM.Checked;
            udAddress.Enabled = rbCOM.Checked || rs485;
            udRxTimeout.Enabled = rbCOM.Checked || rs485;
            udModbusTimeout.Enabled = rbCOM.Checked;
        }

        private void BtOK_Click(object sender, EventArgs e)
        {
            config.language = cbLanguage.Text;
            config.pass = tbPass.Text;
            if (rbEthernet.Checked)
                config.connect = ConnectType.TCP;
            else if (rbCOM.Checked)
                config.connect = ConnectType.COM;
            else
                config.connect = ConnectType.USB;
            config.autoscan = cbSearchDevices.Checked;
            config.ethInterface = cbNetworkInterface.Text;
            config.ethConnectType = (EthConnectType)cbNetworkConnectionType.SelectedIndex;
            config.ip = tbIP.Text;
            config.com = cbComName.Text;
            // Text that is not a number gives 0, as an unset speed loads.
            int.TryParse(cbComSpeed.Text, out config.comSpeed);
            config.comParity = (ComParity)cbComParity.SelectedIndex;
            config.modbusAddr = (int)udAddress.Value;
            config.addTimeout = (uint)udRxTimeout.Value;
            config.modbusTimeout = (uint)udModbusTimeout.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
