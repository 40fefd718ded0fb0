using System;
using System.Windows.Forms;

namespace EnipTest
{
    public static class Program
    {
        /// <summary>
        /// Status bar text; MainForm's timer shows it when statusTextUpdate is set.
        /// </summary>
        public static string statusText = "";
        public static volatile bool statusTextUpdate;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ENIPTestConfig.Load();
            Application.Run(new MainForm());
        }

        public static void SetStatus(string text)
        {
            statusText = text;
            statusTextUpdate = true;
        }

        public static DialogResult Message(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Locale.Brand.ProgrammName, buttons, icon);
        }

        public static DialogResult ErrorMessage(string text)
        {
            return Message(text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
