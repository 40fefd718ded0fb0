using System;
using System.Data;
using System.Windows.Forms;


namespace EnipTest.Controls
{
    /// <summary>
    /// Serial number and constants are read from the device-info block (Device.GetInfo). MAC,
    /// calibration coefficients and analog outputs have no request in the code, so their
    /// controls are laid out without handlers; MainForm hides every write button.
    /// </summary>
    public partial class ServiceTab : UserControl
    {
        /// <summary>
        /// The constants from the last successful Read constants.
        /// </summary>
        private MainForm.Tconst_device constDevice;

        public ServiceTab()
        {
            InitializeComponent();
            LocaleBindingSource.DataSource = Locale.MainForm;
        }

        /// <summary>
        /// Opens the device as MainForm's command buttons do, requests the info block and closes
        /// the device. Returns false after showing the message when the device cannot be opened.
        /// On a failed request the table holds a single error row.
        /// </summary>
        private static bool ReadInfo(out DataTable table, out Device.EnipInfo info)
        {
            table = null;
            info = new Device.EnipInfo();
            try
            {
                MainForm.mainFormRef.OpenDevice();
            }
            catch (Exception ex)
            {
                Program.Message(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            Device.GetInfo(out table, out info);
            MainForm.mainFormRef.CloseDevice();
            return true;
        }

        private void BtReadSerial_Click(object sender, EventArgs e)
        {
            if (!ReadInfo(out DataTable table, out _))
            {
                return;
            }
            if (table.Rows.Count < 2)
            {
                Program.ErrorMessage(Locale.Errors.ReadSnFiled);
                return;
            }
            // Row 1 is the serial as GetInfo shows it, SerialNotSet when unset.
            tbSerial.Text = table.Rows[1][1].ToString();
        }

        private void BtReadConst_Click(object sender, EventArgs e)
        {
            if (!ReadInfo(out DataTable table, out Device.EnipInfo info))
            {
                return;
            }
            if (table.Rows.Count < 2)
            {
                Program.ErrorMessage(Locale.Errors.ConstReadErr);
                return;
            }
            constDevice.U_quant = info.UQuant;
            constDevice.I_quant = info.IQuant;
            constDevice.PowerType = info.powerType;
            constDevice.DevType = info.devType;
            // Bits 2 and above of freq60_DiRating hold the DI rating.
            constDevice.DiRating = (ushort)(info.freq60_DiRating >> 2);

            tbNomenclature.Text = info.ID;
            // GetInfo's table names the quanta: row 6 is the nominal current, row 7 the voltage.
            tbNominalI.Text = table.Rows[6][1].ToString();
            tbNominalU.Text = table.Rows[7][1].ToString();
            // Power codes 1 to 5 as GetInfo decodes them; any other code is the 110-220 V supply.
            string[] powerTypes =
            {
                Locale.MainForm.Power220V,
                Locale.MainForm.Power110V,
                Locale.MainForm.Power24V,
                Locale.MainForm.Power12V,
                Locale.MainForm.PowerMeasureCircuit,
            };
            tbPowerType.Text = (constDevice.PowerType >= 1 && constDevice.PowerType <= 5)
                ? powerTypes[constDevice.PowerType - 1]
                : Locale.MainForm.Power220V;
            // The same device type to modification match as GetInfo's order code; the panel and
            // Enmi types have no modification.
            switch ((Device.ENIPDevType)constDevice.DevType)
            {
                case Device.ENIPDevType.RS1:
                    tbModification.Text = Locale.MainForm.ModificationA1E0;
                    break;
                case Device.ENIPDevType.RS2:
                    tbModification.Text = Locale.MainForm.ModificationA2E0;
                    break;
                case Device.ENIPDevType.Eth:
                    tbModification.Text = Locale.MainForm.ModificationA3E4;
                    break;
                case Device.ENIPDevType.Eth2:
                    tbModification.Text = Locale.MainForm.ModificationA2E4x2;
                    break;
                case Device.ENIPDevType.Opto2:
                    tbModification.Text = Locale.MainForm.ModificationA2E4x2FX;
                    break;
                case Device.ENIPDevType.KPFull:
                    tbModification.Text = Locale.MainForm.ModificationA2E0Base;
                    break;
                case Device.ENIPDevType.KPCut:
                    tbModification.Text = Locale.MainForm.ModificationA2E0Min;
                    break;
                case Device.ENIPDevType.SFP:
                    tbModification.Text = Locale.MainForm.ModificationA2SFP;
                    break;
                case Device.ENIPDevType.Micro:
                    tbModification.Text = Locale.MainForm.ModificationMicro;
                    break;
                case Device.ENIPDevType.Rs2NoDI:
                    tbModification.Text = Locale.MainForm.ModificationA2E0Nodi;
                    break;
                default:
                    tbModification.Text = "?";
                    break;
            }
            // As in GetInfo's order code: rating 1 is 220 V, 2 is 110 V, any other shows nothing.
            switch (constDevice.DiRating)
            {
                case 1:
                    tbDiRating.Text = "220 " + Locale.Units.V;
                    break;
                case 2:
                    tbDiRating.Text = "110 " + Locale.Units.V;
                    break;
                default:
                    tbDiRating.Text = "";
                    break;
            }
        }
    }
}
