using System.Windows.Forms;


namespace EnipTest.Controls
{
    /// <summary>
    /// Shows the diagnostic report that MainForm.PrintDiagnostic writes into tbStat.
    /// </summary>
    public partial class DiagnosticTab : UserControl
    {
        public DiagnosticTab()
        {
            InitializeComponent();
        }
    }
}
