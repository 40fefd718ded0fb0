namespace EnipTest.Controls
{
    partial class DiagnosticTab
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
            this.tbStat = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbStat
            // 
            this.tbStat.BackColor = System.Drawing.SystemColors.Window;
            this.tbStat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbStat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbStat.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbStat.Location = new System.Drawing.Point(0, 0);
            this.tbStat.Multiline = true;
            this.tbStat.Name = "tbStat";
            this.tbStat.ReadOnly = true;
            this.tbStat.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbStat.Size = new System.Drawing.Size(626, 634);
            this.tbStat.TabIndex = 0;
            this.tbStat.WordWrap = false;
            // 
            // DiagnosticTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbStat);
            this.Name = "DiagnosticTab";
            this.Size = new System.Drawing.Size(626, 634);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.TextBox tbStat;
    }
}
