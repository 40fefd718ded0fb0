/*
 * Shows energy readings for four periods in a fixed grid. The constructor builds a label column
 * plus one column per period, and six rows: four energy values, then UTC and local time.
 * UpdateTable copies the public energy array into that grid. Callers fill energy[0..3] in column
 * order (30 min, 1 day, 1 month, now) and then call UpdateTable, since nothing refreshes the grid
 * on its own.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace EnipTest.Controls
{
    public partial class EnergyTab : UserControl
    {
        /// <summary>
        /// Entry i feeds grid column i + 1. Entries start as all-zero structs, so UpdateTable
        /// before any fill shows zeros and the 1970 start time.
        /// </summary>
        public TEnergy[] energy = new TEnergy[4];

        public EnergyTab()
        {
            InitializeComponent();
            dgEnergy.Columns.Clear();
            dgEnergy.Columns.Clear();
            dgEnergy.Columns.Add("clRowHead", "");
            dgEnergy.Columns.Add("cl30Min", Locale.MainForm.EnergyHead30Min);
            dgEnergy.Columns.Add("cl1Day", Locale.MainForm.EnergyHead1Day);
            dgEnergy.Columns.Add("cl1Month", Locale.MainForm.EnergyHead1Month);
            dgEnergy.Columns.Add("clNow", Locale.MainForm.EnergyHeadNow);
            dgEnergy.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dgEnergy.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgEnergy.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgEnergy.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgEnergy.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Колонка параметров не сортируемая и имеет фиксированную ширину
            dgEnergy.Columns[0].Width = 120;
            dgEnergy.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgEnergy.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgEnergy.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgEnergy.Columns[3].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgEnergy.Columns[4].SortMode = DataGridViewColumnSortMode.NotSortable;
                // Первая строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[0].Cells[0].Value = Locale.MainForm.EnergyHeadWPp;
                // Вторая строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[1].Cells[0].Value = Locale.MainForm.EnergyHeadWPm;
                // Третья строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[2].Cells[0].Value = Locale.MainForm.EnergyHeadWQp;
                // Четвертая строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[3].Cells[0].Value = Locale.MainForm.EnergyHeadWQm;
                // Пятая строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[4].Cells[0].Value = Locale.MainForm.EnergyHeadTimeUTC;
                // Шестая строка
            dgEnergy.Rows.Add();
            dgEnergy.Rows[5].Cells[0].Value = Locale.MainForm.EnergyHeadTimeLocal;

            // Put 0 in every value cell so the grid shows numbers before the first UpdateTable,
            // while column 0 keeps its labels.
            for (int i = 0; i < dgEnergy.Rows.Count; i++)
            {
                for (int j = 1; j < dgEnergy.Columns.Count; j++)
                {
                    dgEnergy.Rows[i].Cells[j].Value = 0;
                }
            }

            // DoubleBuffered is not public on DataGridView, so it is set through reflection to
            // reduce flicker when the cells are rewritten.
            typeof(DataGridView).InvokeMember(
              "DoubleBuffered",
               System.Reflection.BindingFlags.NonPublic |
               System.Reflection.BindingFlags.Instance |
               System.Reflection.BindingFlags.SetProperty,
               null, dgEnergy, new object[] { true });
        }

        public void UpdateTable()
        {
            for (int i = 0; i < 4; i++)
            {
                // Raw counters are scaled by Device.K_W before display.
                dgEnergy.Rows[0].Cells[i + 1].Value = energy[i].Pp * Device.K_W;
                dgEnergy.Rows[1].Cells[i + 1].Value = energy[i].Pm * Device.K_W;
                dgEnergy.Rows[2].Cells[i + 1].Value = energy[i].Qp * Device.K_W;
                dgEnergy.Rows[3].Cells[i + 1].Value = energy[i].Qm * Device.K_W;

                // time counts seconds from 1970-01-01, so 86400 gives midnight of 1970-01-02. The
                // Kind is Unspecified, which ToLocalTime treats as UTC, so row 5 is shifted by the
                // machine's offset. Row 4 holds a string and row 5 holds a DateTime.
                DateTime dtij = new DateTime(1970, 1, 1);
                dtij = dtij.AddSeconds((double)energy[i].time);
                dgEnergy.Rows[4].Cells[i + 1].Value = dtij.ToString();
                dgEnergy.Rows[5].Cells[i + 1].Value = dtij.ToLocalTime();
            }
        }

        /// <summary>
        /// Five UInt32 fields stored in declared order with no padding, 20 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct TEnergy
        {
            public UInt32 Pp;
            public UInt32 Pm;
            public UInt32 Qp;
            public UInt32 Qm;
            public UInt32 time;
        }
    }
}
