// Stand-in for the maker's shared library Es.Common (it can't be had): the program's log window.
// Only the members EnipTest calls.
using System;
using System.Windows.Forms;

namespace Es.Common
{
    public class log : Form
    {
        private readonly ListBox list = new ListBox();

        public log()
        {
            Text = "Log";
            Width = 400;
            Height = 500;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            list.Dock = DockStyle.Fill;
            list.HorizontalScrollbar = true;
            Controls.Add(list);
        }

        /// <summary>
        /// Appends a time-stamped line; safe to call from any thread.
        /// </summary>
        public void add_record(string text)
        {
            string line = DateTime.Now.ToString("HH:mm:ss.fff") + "  " + text;
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke((Action)(() => Append(line)));
            }
            else
            {
                Append(line);
            }
        }

        private void Append(string line)
        {
            list.Items.Add(line);
            list.TopIndex = list.Items.Count - 1;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing by the user only hides the window, so MainForm can show it again.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
