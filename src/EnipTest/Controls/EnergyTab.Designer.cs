namespace EnipTest.Controls
{
    partial class EnergyTab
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
            System.Windows.Forms.DataGridViewCellStyle alternatingCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgEnergy = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgEnergy)).BeginInit();
            this.SuspendLayout();
            // 
            // dgEnergy
            // 
            this.dgEnergy.AllowUserToAddRows = false;
            this.dgEnergy.AllowUserToDeleteRows = false;
            this.dgEnergy.AllowUserToResizeColumns = false;
            this.dgEnergy.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = System.Drawing.Color.FromArgb(225, 235, 255);
            this.dgEnergy.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            this.dgEnergy.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgEnergy.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgEnergy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgEnergy.Location = new System.Drawing.Point(0, 0);
            this.dgEnergy.Name = "dgEnergy";
            this.dgEnergy.ReadOnly = true;
            this.dgEnergy.RowHeadersVisible = false;
            this.dgEnergy.RowHeadersWidth = 100;
            this.dgEnergy.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsCellStyle.BackColor = System.Drawing.Color.White;
            rowsCellStyle.ForeColor = System.Drawing.Color.Black;
            this.dgEnergy.RowsDefaultCellStyle = rowsCellStyle;
            this.dgEnergy.Size = new System.Drawing.Size(650, 343);
            this.dgEnergy.TabIndex = 0;
            // 
            // EnergyTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgEnergy);
            this.Name = "EnergyTab";
            this.Size = new System.Drawing.Size(650, 343);
            ((System.ComponentModel.ISupportInitialize)(this.dgEnergy)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgEnergy;
    }
}
