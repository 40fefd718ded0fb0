namespace EnipTest
{
    partial class FormConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LocaleBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lbLanguage = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.lbRestart = new System.Windows.Forms.Label();
            this.lbPass = new System.Windows.Forms.Label();
            this.tbPass = new System.Windows.Forms.TextBox();
            this.gbConnection = new System.Windows.Forms.GroupBox();
            this.lbInterface = new System.Windows.Forms.Label();
            this.rbUSB = new System.Windows.Forms.RadioButton();
            this.rbEthernet = new System.Windows.Forms.RadioButton();
            this.rbCOM = new System.Windows.Forms.RadioButton();
            this.cbSearchDevices = new System.Windows.Forms.CheckBox();
            this.tbIP = new System.Windows.Forms.TextBox();
            this.lbNetworkInterface = new System.Windows.Forms.Label();
            this.cbNetworkInterface = new System.Windows.Forms.ComboBox();
            this.lbNetworkConnectionType = new System.Windows.Forms.Label();
            this.cbNetworkConnectionType = new System.Windows.Forms.ComboBox();
            this.lbCOMName = new System.Windows.Forms.Label();
            this.cbComName = new System.Windows.Forms.ComboBox();
            this.lbCOMSpeed = new System.Windows.Forms.Label();
            this.cbComSpeed = new System.Windows.Forms.ComboBox();
            this.lbCOMParity = new System.Windows.Forms.Label();
            this.cbComParity = new System.Windows.Forms.ComboBox();
            this.lbAddress = new System.Windows.Forms.Label();
            this.udAddress = new System.Windows.Forms.NumericUpDown();
            this.lbRxTimeout = new System.Windows.Forms.Label();
            this.udRxTimeout = new System.Windows.Forms.NumericUpDown();
            this.lbModbusTimeout = new System.Windows.Forms.Label();
            this.udModbusTimeout = new System.Windows.Forms.NumericUpDown();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).BeginInit();
            this.gbConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRxTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udModbusTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // LocaleBindingSource
            // 
            this.LocaleBindingSource.DataSource = typeof(LocaleConfig);
            // 
            // lbLanguage
            // 
            this.lbLanguage.AutoSize = true;
            this.lbLanguage.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbLanguage", true));
            this.lbLanguage.Location = new System.Drawing.Point(12, 15);
            this.lbLanguage.Name = "lbLanguage";
            this.lbLanguage.Size = new System.Drawing.Size(55, 13);
            this.lbLanguage.TabIndex = 0;
            this.lbLanguage.Text = "Language";
            // 
            // cbLanguage
            // 
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Location = new System.Drawing.Point(252, 12);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(100, 21);
            this.cbLanguage.TabIndex = 1;
            // 
            // lbRestart
            // 
            this.lbRestart.AutoSize = true;
            this.lbRestart.Location = new System.Drawing.Point(358, 15);
            this.lbRestart.Name = "lbRestart";
            this.lbRestart.Size = new System.Drawing.Size(90, 13);
            this.lbRestart.TabIndex = 2;
            this.lbRestart.Text = "(requires restart)";
            // 
            // lbPass
            // 
            this.lbPass.AutoSize = true;
            this.lbPass.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbPass", true));
            this.lbPass.Location = new System.Drawing.Point(12, 42);
            this.lbPass.Name = "lbPass";
            this.lbPass.Size = new System.Drawing.Size(53, 13);
            this.lbPass.TabIndex = 3;
            this.lbPass.Text = "Password";
            // 
            // tbPass
            // 
            this.tbPass.Location = new System.Drawing.Point(252, 39);
            this.tbPass.Name = "tbPass";
            this.tbPass.Size = new System.Drawing.Size(200, 20);
            this.tbPass.TabIndex = 4;
            // 
            // gbConnection
            // 
            this.gbConnection.Controls.Add(this.lbInterface);
            this.gbConnection.Controls.Add(this.rbUSB);
            this.gbConnection.Controls.Add(this.rbEthernet);
            this.gbConnection.Controls.Add(this.rbCOM);
            this.gbConnection.Controls.Add(this.cbSearchDevices);
            this.gbConnection.Controls.Add(this.tbIP);
            this.gbConnection.Controls.Add(this.lbNetworkInterface);
            this.gbConnection.Controls.Add(this.cbNetworkInterface);
            this.gbConnection.Controls.Add(this.lbNetworkConnectionType);
            this.gbConnection.Controls.Add(this.cbNetworkConnectionType);
            this.gbConnection.Controls.Add(this.lbCOMName);
            this.gbConnection.Controls.Add(this.cbComName);
            this.gbConnection.Controls.Add(this.lbCOMSpeed);
            this.gbConnection.Controls.Add(this.cbComSpeed);
            this.gbConnection.Controls.Add(this.lbCOMParity);
            this.gbConnection.Controls.Add(this.cbComParity);
            this.gbConnection.Controls.Add(this.lbAddress);
            this.gbConnection.Controls.Add(this.udAddress);
            this.gbConnection.Controls.Add(this.lbRxTimeout);
            this.gbConnection.Controls.Add(this.udRxTimeout);
            this.gbConnection.Controls.Add(this.lbModbusTimeout);
            this.gbConnection.Controls.Add(this.udModbusTimeout);
            this.gbConnection.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbConnection", true));
            this.gbConnection.Location = new System.Drawing.Point(12, 68);
            this.gbConnection.Name = "gbConnection";
            this.gbConnection.Size = new System.Drawing.Size(470, 295);
            this.gbConnection.TabIndex = 5;
            this.gbConnection.TabStop = false;
            this.gbConnection.Text = "Connection";
            // 
            // lbInterface
            // 
            this.lbInterface.AutoSize = true;
            this.lbInterface.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbInterface", true));
            this.lbInterface.Location = new System.Drawing.Point(10, 24);
            this.lbInterface.Name = "lbInterface";
            this.lbInterface.Size = new System.Drawing.Size(49, 13);
            this.lbInterface.TabIndex = 0;
            this.lbInterface.Text = "Interface";
            // 
            // rbUSB
            // 
            this.rbUSB.AutoSize = true;
            this.rbUSB.Location = new System.Drawing.Point(240, 22);
            this.rbUSB.Name = "rbUSB";
            this.rbUSB.Size = new System.Drawing.Size(47, 17);
            this.rbUSB.TabIndex = 1;
            this.rbUSB.TabStop = true;
            this.rbUSB.Text = "USB";
            this.rbUSB.UseVisualStyleBackColor = true;
            this.rbUSB.CheckedChanged += new System.EventHandler(this.UpdateControls);
            // 
            // rbEthernet
            // 
            this.rbEthernet.AutoSize = true;
            this.rbEthernet.Location = new System.Drawing.Point(293, 22);
            this.rbEthernet.Name = "rbEthernet";
            this.rbEthernet.Size = new System.Drawing.Size(65, 17);
            this.rbEthernet.TabIndex = 2;
            this.rbEthernet.TabStop = true;
            this.rbEthernet.Text = "Ethernet";
            this.rbEthernet.UseVisualStyleBackColor = true;
            this.rbEthernet.CheckedChanged += new System.EventHandler(this.UpdateControls);
            // 
            // rbCOM
            // 
            this.rbCOM.AutoSize = true;
            this.rbCOM.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "RbCOM", true));
            this.rbCOM.Location = new System.Drawing.Point(370, 22);
            this.rbCOM.Name = "rbCOM";
            this.rbCOM.Size = new System.Drawing.Size(73, 17);
            this.rbCOM.TabIndex = 3;
            this.rbCOM.TabStop = true;
            this.rbCOM.Text = "COM port";
            this.rbCOM.UseVisualStyleBackColor = true;
            this.rbCOM.CheckedChanged += new System.EventHandler(this.UpdateControls);
            // 
            // cbSearchDevices
            // 
            this.cbSearchDevices.AutoSize = true;
            this.cbSearchDevices.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbSearchDevices", true));
            this.cbSearchDevices.Location = new System.Drawing.Point(13, 50);
            this.cbSearchDevices.Name = "cbSearchDevices";
            this.cbSearchDevices.Size = new System.Drawing.Size(100, 17);
            this.cbSearchDevices.TabIndex = 4;
            this.cbSearchDevices.Text = "Search devices";
            this.cbSearchDevices.UseVisualStyleBackColor = true;
            this.cbSearchDevices.CheckedChanged += new System.EventHandler(this.UpdateControls);
            // 
            // tbIP
            // 
            this.tbIP.Location = new System.Drawing.Point(240, 48);
            this.tbIP.Name = "tbIP";
            this.tbIP.Size = new System.Drawing.Size(200, 20);
            this.tbIP.TabIndex = 5;
            // 
            // lbNetworkInterface
            // 
            this.lbNetworkInterface.AutoSize = true;
            this.lbNetworkInterface.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbNetworkInterface", true));
            this.lbNetworkInterface.Location = new System.Drawing.Point(10, 78);
            this.lbNetworkInterface.Name = "lbNetworkInterface";
            this.lbNetworkInterface.Size = new System.Drawing.Size(92, 13);
            this.lbNetworkInterface.TabIndex = 6;
            this.lbNetworkInterface.Text = "Network interface";
            // 
            // cbNetworkInterface
            // 
            this.cbNetworkInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNetworkInterface.FormattingEnabled = true;
            this.cbNetworkInterface.Location = new System.Drawing.Point(240, 75);
            this.cbNetworkInterface.Name = "cbNetworkInterface";
            this.cbNetworkInterface.Size = new System.Drawing.Size(200, 21);
            this.cbNetworkInterface.TabIndex = 7;
            // 
            // lbNetworkConnectionType
            // 
            this.lbNetworkConnectionType.AutoSize = true;
            this.lbNetworkConnectionType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbNetworkConnectionType", true));
            this.lbNetworkConnectionType.Location = new System.Drawing.Point(10, 105);
            this.lbNetworkConnectionType.Name = "lbNetworkConnectionType";
            this.lbNetworkConnectionType.Size = new System.Drawing.Size(87, 13);
            this.lbNetworkConnectionType.TabIndex = 8;
            this.lbNetworkConnectionType.Text = "Connection type";
            // 
            // cbNetworkConnectionType
            // 
            this.cbNetworkConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNetworkConnectionType.FormattingEnabled = true;
            this.cbNetworkConnectionType.Items.AddRange(new object[] {
            "HTTP",
            "Client",
            "RS485"});
            this.cbNetworkConnectionType.Location = new System.Drawing.Point(240, 102);
            this.cbNetworkConnectionType.Name = "cbNetworkConnectionType";
            this.cbNetworkConnectionType.Size = new System.Drawing.Size(200, 21);
            this.cbNetworkConnectionType.TabIndex = 9;
            this.cbNetworkConnectionType.SelectedIndexChanged += new System.EventHandler(this.UpdateControls);
            // 
            // lbCOMName
            // 
            this.lbCOMName.AutoSize = true;
            this.lbCOMName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbCOMName", true));
            this.lbCOMName.Location = new System.Drawing.Point(10, 132);
            this.lbCOMName.Name = "lbCOMName";
            this.lbCOMName.Size = new System.Drawing.Size(26, 13);
            this.lbCOMName.TabIndex = 10;
            this.lbCOMName.Text = "Port";
            // 
            // cbComName
            // 
            this.cbComName.FormattingEnabled = true;
            this.cbComName.Location = new System.Drawing.Point(240, 129);
            this.cbComName.Name = "cbComName";
            this.cbComName.Size = new System.Drawing.Size(200, 21);
            this.cbComName.TabIndex = 11;
            // 
            // lbCOMSpeed
            // 
            this.lbCOMSpeed.AutoSize = true;
            this.lbCOMSpeed.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbCOMSpeed", true));
            this.lbCOMSpeed.Location = new System.Drawing.Point(10, 159);
            this.lbCOMSpeed.Name = "lbCOMSpeed";
            this.lbCOMSpeed.Size = new System.Drawing.Size(38, 13);
            this.lbCOMSpeed.TabIndex = 12;
            this.lbCOMSpeed.Text = "Speed";
            // 
            // cbComSpeed
            // 
            this.cbComSpeed.FormattingEnabled = true;
            this.cbComSpeed.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.cbComSpeed.Location = new System.Drawing.Point(240, 156);
            this.cbComSpeed.Name = "cbComSpeed";
            this.cbComSpeed.Size = new System.Drawing.Size(100, 21);
            this.cbComSpeed.TabIndex = 13;
            // 
            // lbCOMParity
            // 
            this.lbCOMParity.AutoSize = true;
            this.lbCOMParity.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbCOMParity", true));
            this.lbCOMParity.Location = new System.Drawing.Point(10, 186);
            this.lbCOMParity.Name = "lbCOMParity";
            this.lbCOMParity.Size = new System.Drawing.Size(33, 13);
            this.lbCOMParity.TabIndex = 14;
            this.lbCOMParity.Text = "Parity";
            // 
            // cbComParity
            // 
            this.cbComParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbComParity.FormattingEnabled = true;
            this.cbComParity.Items.AddRange(new object[] {
            "Auto",
            "None",
            "Even",
            "Odd"});
            this.cbComParity.Location = new System.Drawing.Point(240, 183);
            this.cbComParity.Name = "cbComParity";
            this.cbComParity.Size = new System.Drawing.Size(100, 21);
            this.cbComParity.TabIndex = 15;
            // 
            // lbAddress
            // 
            this.lbAddress.AutoSize = true;
            this.lbAddress.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbAddress", true));
            this.lbAddress.Location = new System.Drawing.Point(10, 213);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(45, 13);
            this.lbAddress.TabIndex = 16;
            this.lbAddress.Text = "Address";
            // 
            // udAddress
            // 
            this.udAddress.Location = new System.Drawing.Point(240, 211);
            this.udAddress.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.udAddress.Name = "udAddress";
            this.udAddress.Size = new System.Drawing.Size(100, 20);
            this.udAddress.TabIndex = 17;
            // 
            // lbRxTimeout
            // 
            this.lbRxTimeout.AutoSize = true;
            this.lbRxTimeout.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbRxTimeout", true));
            this.lbRxTimeout.Location = new System.Drawing.Point(10, 240);
            this.lbRxTimeout.Name = "lbRxTimeout";
            this.lbRxTimeout.Size = new System.Drawing.Size(110, 13);
            this.lbRxTimeout.TabIndex = 18;
            this.lbRxTimeout.Text = "Additional rx timeout, ms";
            // 
            // udRxTimeout
            // 
            this.udRxTimeout.Location = new System.Drawing.Point(240, 238);
            this.udRxTimeout.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.udRxTimeout.Name = "udRxTimeout";
            this.udRxTimeout.Size = new System.Drawing.Size(100, 20);
            this.udRxTimeout.TabIndex = 19;
            // 
            // lbModbusTimeout
            // 
            this.lbModbusTimeout.AutoSize = true;
            this.lbModbusTimeout.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbModbusTimeout", true));
            this.lbModbusTimeout.Location = new System.Drawing.Point(10, 267);
            this.lbModbusTimeout.Name = "lbModbusTimeout";
            this.lbModbusTimeout.Size = new System.Drawing.Size(110, 13);
            this.lbModbusTimeout.TabIndex = 20;
            this.lbModbusTimeout.Text = "Additional modbus timeout, ms";
            // 
            // udModbusTimeout
            // 
            this.udModbusTimeout.Location = new System.Drawing.Point(240, 265);
            this.udModbusTimeout.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.udModbusTimeout.Name = "udModbusTimeout";
            this.udModbusTimeout.Size = new System.Drawing.Size(100, 20);
            this.udModbusTimeout.TabIndex = 21;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(326, 373);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 6;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.BtOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "Cancel", true));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(407, 373);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 7;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // FormConfig
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(494, 408);
            this.Controls.Add(this.lbLanguage);
            this.Controls.Add(this.cbLanguage);
            this.Controls.Add(this.lbRestart);
            this.Controls.Add(this.lbPass);
            this.Controls.Add(this.tbPass);
            this.Controls.Add(this.gbConnection);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).EndInit();
            this.gbConnection.ResumeLayout(false);
            this.gbConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRxTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udModbusTimeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.BindingSource LocaleBindingSource;
        private System.Windows.Forms.Label lbLanguage;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.Label lbRestart;
        private System.Windows.Forms.Label lbPass;
        private System.Windows.Forms.TextBox tbPass;
        private System.Windows.Forms.GroupBox gbConnection;
        private System.Windows.Forms.Label lbInterface;
        private System.Windows.Forms.RadioButton rbUSB;
        private System.Windows.Forms.RadioButton rbEthernet;
        private System.Windows.Forms.RadioButton rbCOM;
        private System.Windows.Forms.CheckBox cbSearchDevices;
        private System.Windows.Forms.TextBox tbIP;
        private System.Windows.Forms.Label lbNetworkInterface;
        private System.Windows.Forms.ComboBox cbNetworkInterface;
        private System.Windows.Forms.Label lbNetworkConnectionType;
        private System.Windows.Forms.ComboBox cbNetworkConnectionType;
        private System.Windows.Forms.Label lbCOMName;
        private System.Windows.Forms.ComboBox cbComName;
        private System.Windows.Forms.Label lbCOMSpeed;
        private System.Windows.Forms.ComboBox cbComSpeed;
        private System.Windows.Forms.Label lbCOMParity;
        private System.Windows.Forms.ComboBox cbComParity;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.NumericUpDown udAddress;
        private System.Windows.Forms.Label lbRxTimeout;
        private System.Windows.Forms.NumericUpDown udRxTimeout;
        private System.Windows.Forms.Label lbModbusTimeout;
        private System.Windows.Forms.NumericUpDown udModbusTimeout;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
    }
}
