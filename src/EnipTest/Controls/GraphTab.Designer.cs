namespace EnipTest.Controls
{
    partial class GraphTab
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
            this.pCfg = new System.Windows.Forms.Panel();
            this.udUpdateTime = new System.Windows.Forms.NumericUpDown();
            this.lbUpdateTime = new System.Windows.Forms.Label();
            this.LocaleBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btExportGraph = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lbMinValue = new System.Windows.Forms.Label();
            this.lbMaxValue = new System.Windows.Forms.Label();
            this.lbDrawTime = new System.Windows.Forms.Label();
            this.lbPointsCnt = new System.Windows.Forms.Label();
            this.cbRotateVectors = new System.Windows.Forms.CheckBox();
            this.btClearGraph = new System.Windows.Forms.Button();
            this.btLoadGraph = new System.Windows.Forms.Button();
            this.btSaveGraph = new System.Windows.Forms.Button();
            this.cbShowLegend = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbGraph = new System.Windows.Forms.ComboBox();
            this.cbFilterConst = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.glChart1 = new GLChart.GLChart();
            this.pCfg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udUpdateTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pCfg
            // 
            this.pCfg.Controls.Add(this.udUpdateTime);
            this.pCfg.Controls.Add(this.lbUpdateTime);
            this.pCfg.Controls.Add(this.btExportGraph);
            this.pCfg.Controls.Add(this.groupBox4);
            this.pCfg.Controls.Add(this.cbRotateVectors);
            this.pCfg.Controls.Add(this.btClearGraph);
            this.pCfg.Controls.Add(this.btLoadGraph);
            this.pCfg.Controls.Add(this.btSaveGraph);
            this.pCfg.Controls.Add(this.cbShowLegend);
            this.pCfg.Controls.Add(this.label6);
            this.pCfg.Controls.Add(this.cbGraph);
            this.pCfg.Controls.Add(this.cbFilterConst);
            this.pCfg.Dock = System.Windows.Forms.DockStyle.Top;
            this.pCfg.Location = new System.Drawing.Point(0, 0);
            this.pCfg.Name = "pCfg";
            this.pCfg.Size = new System.Drawing.Size(457, 134);
            this.pCfg.TabIndex = 0;
            this.pCfg.Visible = false;
            // 
            // udUpdateTime
            // 
            this.udUpdateTime.Location = new System.Drawing.Point(148, 106);
            this.udUpdateTime.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.udUpdateTime.Name = "udUpdateTime";
            this.udUpdateTime.Size = new System.Drawing.Size(105, 20);
            this.udUpdateTime.TabIndex = 29;
            this.udUpdateTime.ValueChanged += new System.EventHandler(this.UdUpdateTime_ValueChanged);
            // 
            // lbUpdateTime
            // 
            this.lbUpdateTime.AutoSize = true;
            this.lbUpdateTime.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbUpdateTime", true));
            this.lbUpdateTime.Location = new System.Drawing.Point(3, 108);
            this.lbUpdateTime.Name = "lbUpdateTime";
            this.lbUpdateTime.Size = new System.Drawing.Size(83, 13);
            this.lbUpdateTime.TabIndex = 28;
            this.lbUpdateTime.Text = "Update time, ms";
            // 
            // LocaleBindingSource
            // 
            this.LocaleBindingSource.DataSource = typeof(LocaleGraph);
            // 
            // btExportGraph
            // 
            this.btExportGraph.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtExport", true));
            this.btExportGraph.Location = new System.Drawing.Point(259, 78);
            this.btExportGraph.Name = "btExportGraph";
            this.btExportGraph.Size = new System.Drawing.Size(75, 23);
            this.btExportGraph.TabIndex = 27;
            this.btExportGraph.Text = "Export";
            this.btExportGraph.UseVisualStyleBackColor = true;
            this.btExportGraph.Click += new System.EventHandler(this.BtExportGraph_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lbMinValue);
            this.groupBox4.Controls.Add(this.lbMaxValue);
            this.groupBox4.Controls.Add(this.lbDrawTime);
            this.groupBox4.Controls.Add(this.lbPointsCnt);
            this.groupBox4.Location = new System.Drawing.Point(340, 1);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(200, 105);
            this.groupBox4.TabIndex = 26;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Statistic";
            // 
            // lbMinValue
            // 
            this.lbMinValue.AutoSize = true;
            this.lbMinValue.Location = new System.Drawing.Point(6, 84);
            this.lbMinValue.Name = "lbMinValue";
            this.lbMinValue.Size = new System.Drawing.Size(27, 13);
            this.lbMinValue.TabIndex = 3;
            this.lbMinValue.Text = "Min:";
            // 
            // lbMaxValue
            // 
            this.lbMaxValue.AutoSize = true;
            this.lbMaxValue.Location = new System.Drawing.Point(6, 62);
            this.lbMaxValue.Name = "lbMaxValue";
            this.lbMaxValue.Size = new System.Drawing.Size(30, 13);
            this.lbMaxValue.TabIndex = 2;
            this.lbMaxValue.Text = "Max:";
            // 
            // lbDrawTime
            // 
            this.lbDrawTime.AutoSize = true;
            this.lbDrawTime.Location = new System.Drawing.Point(6, 40);
            this.lbDrawTime.Name = "lbDrawTime";
            this.lbDrawTime.Size = new System.Drawing.Size(76, 13);
            this.lbDrawTime.TabIndex = 1;
            this.lbDrawTime.Text = "Draw time, ms:";
            // 
            // lbPointsCnt
            // 
            this.lbPointsCnt.AutoSize = true;
            this.lbPointsCnt.Location = new System.Drawing.Point(6, 18);
            this.lbPointsCnt.Name = "lbPointsCnt";
            this.lbPointsCnt.Size = new System.Drawing.Size(69, 13);
            this.lbPointsCnt.TabIndex = 0;
            this.lbPointsCnt.Text = "Points count:";
            // 
            // cbRotateVectors
            // 
            this.cbRotateVectors.AutoSize = true;
            this.cbRotateVectors.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "CbVectorsRotation", true));
            this.cbRotateVectors.Location = new System.Drawing.Point(6, 83);
            this.cbRotateVectors.Name = "cbRotateVectors";
            this.cbRotateVectors.Size = new System.Drawing.Size(100, 17);
            this.cbRotateVectors.TabIndex = 25;
            this.cbRotateVectors.Text = "Vectors rotation";
            this.cbRotateVectors.UseVisualStyleBackColor = true;
            this.cbRotateVectors.CheckedChanged += new System.EventHandler(this.CbRotateVectors_CheckedChanged);
            // 
            // btClearGraph
            // 
            this.btClearGraph.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtClearGraph", true));
            this.btClearGraph.Location = new System.Drawing.Point(259, 54);
            this.btClearGraph.Name = "btClearGraph";
            this.btClearGraph.Size = new System.Drawing.Size(75, 23);
            this.btClearGraph.TabIndex = 24;
            this.btClearGraph.Text = "Clear graph";
            this.btClearGraph.UseVisualStyleBackColor = true;
            this.btClearGraph.Click += new System.EventHandler(this.BtClearGraph_Click);
            // 
            // btLoadGraph
            // 
            this.btLoadGraph.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtLoadGraph", true));
            this.btLoadGraph.Location = new System.Drawing.Point(259, 30);
            this.btLoadGraph.Name = "btLoadGraph";
            this.btLoadGraph.Size = new System.Drawing.Size(75, 23);
            this.btLoadGraph.TabIndex = 23;
            this.btLoadGraph.Text = "Load graph";
            this.btLoadGraph.UseVisualStyleBackColor = true;
            this.btLoadGraph.Click += new System.EventHandler(this.BtLoadGraph_Click);
            // 
            // btSaveGraph
            // 
            this.btSaveGraph.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtSaveGraph", true));
            this.btSaveGraph.Location = new System.Drawing.Point(259, 6);
            this.btSaveGraph.Name = "btSaveGraph";
            this.btSaveGraph.Size = new System.Drawing.Size(75, 23);
            this.btSaveGraph.TabIndex = 22;
            this.btSaveGraph.Text = "Save graph";
            this.btSaveGraph.UseVisualStyleBackColor = true;
            this.btSaveGraph.Click += new System.EventHandler(this.BtSaveGraph_Click);
            // 
            // cbShowLegend
            // 
            this.cbShowLegend.AutoSize = true;
            this.cbShowLegend.Checked = true;
            this.cbShowLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowLegend.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "CbShowLegend", true));
            this.cbShowLegend.Location = new System.Drawing.Point(6, 37);
            this.cbShowLegend.Name = "cbShowLegend";
            this.cbShowLegend.Size = new System.Drawing.Size(88, 17);
            this.cbShowLegend.TabIndex = 21;
            this.cbShowLegend.Text = "Show legend";
            this.cbShowLegend.UseVisualStyleBackColor = true;
            this.cbShowLegend.CheckedChanged += new System.EventHandler(this.CbShowLegend_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbGraphType", true));
            this.label6.Location = new System.Drawing.Point(3, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(62, 13);
            this.label6.TabIndex = 19;
            this.label6.Text = "Graph type:";
            // 
            // cbGraph
            // 
            this.cbGraph.DisplayMember = "1";
            this.cbGraph.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGraph.FormattingEnabled = true;
            this.cbGraph.Location = new System.Drawing.Point(84, 6);
            this.cbGraph.Name = "cbGraph";
            this.cbGraph.Size = new System.Drawing.Size(169, 21);
            this.cbGraph.TabIndex = 18;
            this.cbGraph.SelectedIndexChanged += new System.EventHandler(this.CbGraph_SelectedIndexChanged);
            // 
            // cbFilterConst
            // 
            this.cbFilterConst.AutoSize = true;
            this.cbFilterConst.Checked = true;
            this.cbFilterConst.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFilterConst.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "CbFilterConst", true));
            this.cbFilterConst.Location = new System.Drawing.Point(6, 60);
            this.cbFilterConst.Name = "cbFilterConst";
            this.cbFilterConst.Size = new System.Drawing.Size(147, 17);
            this.cbFilterConst.TabIndex = 17;
            this.cbFilterConst.Text = "Filter constant constituent";
            this.cbFilterConst.UseVisualStyleBackColor = true;
            this.cbFilterConst.CheckedChanged += new System.EventHandler(this.CbFilterConst_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(71, 140);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(84, 56);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureBox1_Paint);
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PictureBox1_MouseClick);
            // 
            // glChart1
            // 
            this.glChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glChart1.Location = new System.Drawing.Point(0, 134);
            this.glChart1.Name = "glChart1";
            this.glChart1.Size = new System.Drawing.Size(457, 303);
            this.glChart1.TabIndex = 1;
            // 
            // GraphTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.glChart1);
            this.Controls.Add(this.pCfg);
            this.Name = "GraphTab";
            this.Size = new System.Drawing.Size(457, 437);
            this.pCfg.ResumeLayout(false);
            this.pCfg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udUpdateTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private GLChart.GLChart glChart1;
        public System.Windows.Forms.Panel pCfg;
        private System.Windows.Forms.CheckBox cbRotateVectors;
        private System.Windows.Forms.Button btClearGraph;
        private System.Windows.Forms.Button btLoadGraph;
        private System.Windows.Forms.Button btSaveGraph;
        private System.Windows.Forms.CheckBox cbShowLegend;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbGraph;
        private System.Windows.Forms.CheckBox cbFilterConst;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label lbMinValue;
        private System.Windows.Forms.Label lbMaxValue;
        private System.Windows.Forms.Label lbDrawTime;
        private System.Windows.Forms.Label lbPointsCnt;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btExportGraph;
        private System.Windows.Forms.BindingSource LocaleBindingSource;
        private System.Windows.Forms.NumericUpDown udUpdateTime;
        private System.Windows.Forms.Label lbUpdateTime;
    }
}
