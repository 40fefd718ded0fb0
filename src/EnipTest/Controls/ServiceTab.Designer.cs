namespace EnipTest.Controls
{
    partial class ServiceTab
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
            this.gbSerial = new System.Windows.Forms.GroupBox();
            this.tbSerial = new System.Windows.Forms.TextBox();
            this.btReadSerial = new System.Windows.Forms.Button();
            this.btWriteSerial = new System.Windows.Forms.Button();
            this.gbMAC = new System.Windows.Forms.GroupBox();
            this.tbMAC = new System.Windows.Forms.TextBox();
            this.btReadMAC = new System.Windows.Forms.Button();
            this.btWriteMAC = new System.Windows.Forms.Button();
            this.gbCoeffs = new System.Windows.Forms.GroupBox();
            this.lbCoeffDate = new System.Windows.Forms.Label();
            this.tbCoeffDate = new System.Windows.Forms.TextBox();
            this.btReadCoeff = new System.Windows.Forms.Button();
            this.btWriteCoeff = new System.Windows.Forms.Button();
            this.gbConsts = new System.Windows.Forms.GroupBox();
            this.lbNomenclature = new System.Windows.Forms.Label();
            this.tbNomenclature = new System.Windows.Forms.TextBox();
            this.lbNominalU = new System.Windows.Forms.Label();
            this.tbNominalU = new System.Windows.Forms.TextBox();
            this.lbNominalI = new System.Windows.Forms.Label();
            this.tbNominalI = new System.Windows.Forms.TextBox();
            this.lbPowerType = new System.Windows.Forms.Label();
            this.tbPowerType = new System.Windows.Forms.TextBox();
            this.lbModification = new System.Windows.Forms.Label();
            this.tbModification = new System.Windows.Forms.TextBox();
            this.lbDiRating = new System.Windows.Forms.Label();
            this.tbDiRating = new System.Windows.Forms.TextBox();
            this.btReadConst = new System.Windows.Forms.Button();
            this.btWriteConst = new System.Windows.Forms.Button();
            this.gbLoop = new System.Windows.Forms.GroupBox();
            this.lbLoopIndex = new System.Windows.Forms.Label();
            this.udLoopIndex = new System.Windows.Forms.NumericUpDown();
            this.lbLoopMode = new System.Windows.Forms.Label();
            this.cbLoopMode = new System.Windows.Forms.ComboBox();
            this.btLReadLoop = new System.Windows.Forms.Button();
            this.btWriteLoop = new System.Windows.Forms.Button();
            this.lbLoopsManualSetting = new System.Windows.Forms.Label();
            this.lbLoopValue = new System.Windows.Forms.Label();
            this.udLoopValue = new System.Windows.Forms.NumericUpDown();
            this.cbLoopSetUseCalibration = new System.Windows.Forms.CheckBox();
            this.btLoopManualSet = new System.Windows.Forms.Button();
            this.btLoopManualReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).BeginInit();
            this.gbSerial.SuspendLayout();
            this.gbMAC.SuspendLayout();
            this.gbCoeffs.SuspendLayout();
            this.gbConsts.SuspendLayout();
            this.gbLoop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLoopIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLoopValue)).BeginInit();
            this.SuspendLayout();
            // 
            // LocaleBindingSource
            // 
            this.LocaleBindingSource.DataSource = typeof(LocaleMainForm);
            // 
            // gbSerial
            // 
            this.gbSerial.Controls.Add(this.tbSerial);
            this.gbSerial.Controls.Add(this.btReadSerial);
            this.gbSerial.Controls.Add(this.btWriteSerial);
            this.gbSerial.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbSerial", true));
            this.gbSerial.Location = new System.Drawing.Point(6, 6);
            this.gbSerial.Name = "gbSerial";
            this.gbSerial.Size = new System.Drawing.Size(300, 52);
            this.gbSerial.TabIndex = 0;
            this.gbSerial.TabStop = false;
            this.gbSerial.Text = "Серийный номер";
            // 
            // tbSerial
            // 
            this.tbSerial.Location = new System.Drawing.Point(10, 20);
            this.tbSerial.Name = "tbSerial";
            this.tbSerial.Size = new System.Drawing.Size(120, 20);
            this.tbSerial.TabIndex = 0;
            // 
            // btReadSerial
            // 
            this.btReadSerial.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRead", true));
            this.btReadSerial.Location = new System.Drawing.Point(136, 18);
            this.btReadSerial.Name = "btReadSerial";
            this.btReadSerial.Size = new System.Drawing.Size(75, 23);
            this.btReadSerial.TabIndex = 1;
            this.btReadSerial.Text = "Считать";
            this.btReadSerial.UseVisualStyleBackColor = true;
            this.btReadSerial.Click += new System.EventHandler(this.BtReadSerial_Click);
            // 
            // btWriteSerial
            // 
            this.btWriteSerial.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtWrite", true));
            this.btWriteSerial.Location = new System.Drawing.Point(217, 18);
            this.btWriteSerial.Name = "btWriteSerial";
            this.btWriteSerial.Size = new System.Drawing.Size(75, 23);
            this.btWriteSerial.TabIndex = 2;
            this.btWriteSerial.Text = "Записать";
            this.btWriteSerial.UseVisualStyleBackColor = true;
            // 
            // gbMAC
            // 
            this.gbMAC.Controls.Add(this.tbMAC);
            this.gbMAC.Controls.Add(this.btReadMAC);
            this.gbMAC.Controls.Add(this.btWriteMAC);
            this.gbMAC.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbMAC", true));
            this.gbMAC.Location = new System.Drawing.Point(316, 6);
            this.gbMAC.Name = "gbMAC";
            this.gbMAC.Size = new System.Drawing.Size(300, 52);
            this.gbMAC.TabIndex = 1;
            this.gbMAC.TabStop = false;
            this.gbMAC.Text = "MAC-адрес";
            // 
            // tbMAC
            // 
            this.tbMAC.Location = new System.Drawing.Point(10, 20);
            this.tbMAC.Name = "tbMAC";
            this.tbMAC.Size = new System.Drawing.Size(120, 20);
            this.tbMAC.TabIndex = 0;
            // 
            // btReadMAC
            // 
            this.btReadMAC.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRead", true));
            this.btReadMAC.Location = new System.Drawing.Point(136, 18);
            this.btReadMAC.Name = "btReadMAC";
            this.btReadMAC.Size = new System.Drawing.Size(75, 23);
            this.btReadMAC.TabIndex = 1;
            this.btReadMAC.Text = "Считать";
            this.btReadMAC.UseVisualStyleBackColor = true;
            // 
            // btWriteMAC
            // 
            this.btWriteMAC.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtWrite", true));
            this.btWriteMAC.Location = new System.Drawing.Point(217, 18);
            this.btWriteMAC.Name = "btWriteMAC";
            this.btWriteMAC.Size = new System.Drawing.Size(75, 23);
            this.btWriteMAC.TabIndex = 2;
            this.btWriteMAC.Text = "Записать";
            this.btWriteMAC.UseVisualStyleBackColor = true;
            // 
            // gbCoeffs
            // 
            this.gbCoeffs.Controls.Add(this.lbCoeffDate);
            this.gbCoeffs.Controls.Add(this.tbCoeffDate);
            this.gbCoeffs.Controls.Add(this.btReadCoeff);
            this.gbCoeffs.Controls.Add(this.btWriteCoeff);
            this.gbCoeffs.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbCoeffs", true));
            this.gbCoeffs.Location = new System.Drawing.Point(6, 64);
            this.gbCoeffs.Name = "gbCoeffs";
            this.gbCoeffs.Size = new System.Drawing.Size(610, 52);
            this.gbCoeffs.TabIndex = 2;
            this.gbCoeffs.TabStop = false;
            this.gbCoeffs.Text = "Калибровочные коэффициенты";
            // 
            // lbCoeffDate
            // 
            this.lbCoeffDate.AutoSize = true;
            this.lbCoeffDate.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbCoeffDate", true));
            this.lbCoeffDate.Location = new System.Drawing.Point(10, 23);
            this.lbCoeffDate.Name = "lbCoeffDate";
            this.lbCoeffDate.Size = new System.Drawing.Size(91, 13);
            this.lbCoeffDate.TabIndex = 0;
            this.lbCoeffDate.Text = "Дата изменения:";
            // 
            // tbCoeffDate
            // 
            this.tbCoeffDate.Location = new System.Drawing.Point(136, 20);
            this.tbCoeffDate.Name = "tbCoeffDate";
            this.tbCoeffDate.ReadOnly = true;
            this.tbCoeffDate.Size = new System.Drawing.Size(200, 20);
            this.tbCoeffDate.TabIndex = 1;
            // 
            // btReadCoeff
            // 
            this.btReadCoeff.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRead", true));
            this.btReadCoeff.Location = new System.Drawing.Point(448, 18);
            this.btReadCoeff.Name = "btReadCoeff";
            this.btReadCoeff.Size = new System.Drawing.Size(75, 23);
            this.btReadCoeff.TabIndex = 2;
            this.btReadCoeff.Text = "Считать";
            this.btReadCoeff.UseVisualStyleBackColor = true;
            // 
            // btWriteCoeff
            // 
            this.btWriteCoeff.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtWrite", true));
            this.btWriteCoeff.Location = new System.Drawing.Point(529, 18);
            this.btWriteCoeff.Name = "btWriteCoeff";
            this.btWriteCoeff.Size = new System.Drawing.Size(75, 23);
            this.btWriteCoeff.TabIndex = 3;
            this.btWriteCoeff.Text = "Записать";
            this.btWriteCoeff.UseVisualStyleBackColor = true;
            // 
            // gbConsts
            // 
            this.gbConsts.Controls.Add(this.lbNomenclature);
            this.gbConsts.Controls.Add(this.tbNomenclature);
            this.gbConsts.Controls.Add(this.lbNominalU);
            this.gbConsts.Controls.Add(this.tbNominalU);
            this.gbConsts.Controls.Add(this.lbNominalI);
            this.gbConsts.Controls.Add(this.tbNominalI);
            this.gbConsts.Controls.Add(this.lbPowerType);
            this.gbConsts.Controls.Add(this.tbPowerType);
            this.gbConsts.Controls.Add(this.lbModification);
            this.gbConsts.Controls.Add(this.tbModification);
            this.gbConsts.Controls.Add(this.lbDiRating);
            this.gbConsts.Controls.Add(this.tbDiRating);
            this.gbConsts.Controls.Add(this.btReadConst);
            this.gbConsts.Controls.Add(this.btWriteConst);
            this.gbConsts.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbConsts", true));
            this.gbConsts.Location = new System.Drawing.Point(6, 122);
            this.gbConsts.Name = "gbConsts";
            this.gbConsts.Size = new System.Drawing.Size(610, 182);
            this.gbConsts.TabIndex = 3;
            this.gbConsts.TabStop = false;
            this.gbConsts.Text = "Константы";
            // 
            // lbNomenclature
            // 
            this.lbNomenclature.AutoSize = true;
            this.lbNomenclature.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbNomenclature", true));
            this.lbNomenclature.Location = new System.Drawing.Point(10, 23);
            this.lbNomenclature.Name = "lbNomenclature";
            this.lbNomenclature.Size = new System.Drawing.Size(101, 13);
            this.lbNomenclature.TabIndex = 0;
            this.lbNomenclature.Text = "Полная кодировка:";
            // 
            // tbNomenclature
            // 
            this.tbNomenclature.Location = new System.Drawing.Point(220, 20);
            this.tbNomenclature.Name = "tbNomenclature";
            this.tbNomenclature.ReadOnly = true;
            this.tbNomenclature.Size = new System.Drawing.Size(300, 20);
            this.tbNomenclature.TabIndex = 1;
            // 
            // lbNominalU
            // 
            this.lbNominalU.AutoSize = true;
            this.lbNominalU.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbNominalU", true));
            this.lbNominalU.Location = new System.Drawing.Point(10, 49);
            this.lbNominalU.Name = "lbNominalU";
            this.lbNominalU.Size = new System.Drawing.Size(190, 13);
            this.lbNominalU.TabIndex = 2;
            this.lbNominalU.Text = "Номинальное фазное напряжение, В";
            // 
            // tbNominalU
            // 
            this.tbNominalU.Location = new System.Drawing.Point(220, 46);
            this.tbNominalU.Name = "tbNominalU";
            this.tbNominalU.ReadOnly = true;
            this.tbNominalU.Size = new System.Drawing.Size(300, 20);
            this.tbNominalU.TabIndex = 3;
            // 
            // lbNominalI
            // 
            this.lbNominalI.AutoSize = true;
            this.lbNominalI.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbNominalI", true));
            this.lbNominalI.Location = new System.Drawing.Point(10, 75);
            this.lbNominalI.Name = "lbNominalI";
            this.lbNominalI.Size = new System.Drawing.Size(110, 13);
            this.lbNominalI.TabIndex = 4;
            this.lbNominalI.Text = "Номинальный ток, А";
            // 
            // tbNominalI
            // 
            this.tbNominalI.Location = new System.Drawing.Point(220, 72);
            this.tbNominalI.Name = "tbNominalI";
            this.tbNominalI.ReadOnly = true;
            this.tbNominalI.Size = new System.Drawing.Size(300, 20);
            this.tbNominalI.TabIndex = 5;
            // 
            // lbPowerType
            // 
            this.lbPowerType.AutoSize = true;
            this.lbPowerType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbPowerType", true));
            this.lbPowerType.Location = new System.Drawing.Point(10, 101);
            this.lbPowerType.Name = "lbPowerType";
            this.lbPowerType.Size = new System.Drawing.Size(70, 13);
            this.lbPowerType.TabIndex = 6;
            this.lbPowerType.Text = "Тип питания";
            // 
            // tbPowerType
            // 
            this.tbPowerType.Location = new System.Drawing.Point(220, 98);
            this.tbPowerType.Name = "tbPowerType";
            this.tbPowerType.ReadOnly = true;
            this.tbPowerType.Size = new System.Drawing.Size(300, 20);
            this.tbPowerType.TabIndex = 7;
            // 
            // lbModification
            // 
            this.lbModification.AutoSize = true;
            this.lbModification.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbModification", true));
            this.lbModification.Location = new System.Drawing.Point(10, 127);
            this.lbModification.Name = "lbModification";
            this.lbModification.Size = new System.Drawing.Size(75, 13);
            this.lbModification.TabIndex = 8;
            this.lbModification.Text = "Модификация";
            // 
            // tbModification
            // 
            this.tbModification.Location = new System.Drawing.Point(220, 124);
            this.tbModification.Name = "tbModification";
            this.tbModification.ReadOnly = true;
            this.tbModification.Size = new System.Drawing.Size(300, 20);
            this.tbModification.TabIndex = 9;
            // 
            // lbDiRating
            // 
            this.lbDiRating.AutoSize = true;
            this.lbDiRating.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbDiRating", true));
            this.lbDiRating.Location = new System.Drawing.Point(10, 153);
            this.lbDiRating.Name = "lbDiRating";
            this.lbDiRating.Size = new System.Drawing.Size(155, 13);
            this.lbDiRating.TabIndex = 10;
            this.lbDiRating.Text = "Номинальное напряжение ТС";
            // 
            // tbDiRating
            // 
            this.tbDiRating.Location = new System.Drawing.Point(220, 150);
            this.tbDiRating.Name = "tbDiRating";
            this.tbDiRating.ReadOnly = true;
            this.tbDiRating.Size = new System.Drawing.Size(300, 20);
            this.tbDiRating.TabIndex = 11;
            // 
            // btReadConst
            // 
            this.btReadConst.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRead", true));
            this.btReadConst.Location = new System.Drawing.Point(529, 18);
            this.btReadConst.Name = "btReadConst";
            this.btReadConst.Size = new System.Drawing.Size(75, 23);
            this.btReadConst.TabIndex = 12;
            this.btReadConst.Text = "Считать";
            this.btReadConst.UseVisualStyleBackColor = true;
            this.btReadConst.Click += new System.EventHandler(this.BtReadConst_Click);
            // 
            // btWriteConst
            // 
            this.btWriteConst.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtWrite", true));
            this.btWriteConst.Location = new System.Drawing.Point(529, 47);
            this.btWriteConst.Name = "btWriteConst";
            this.btWriteConst.Size = new System.Drawing.Size(75, 23);
            this.btWriteConst.TabIndex = 13;
            this.btWriteConst.Text = "Записать";
            this.btWriteConst.UseVisualStyleBackColor = true;
            // 
            // gbLoop
            // 
            this.gbLoop.Controls.Add(this.lbLoopIndex);
            this.gbLoop.Controls.Add(this.udLoopIndex);
            this.gbLoop.Controls.Add(this.lbLoopMode);
            this.gbLoop.Controls.Add(this.cbLoopMode);
            this.gbLoop.Controls.Add(this.btLReadLoop);
            this.gbLoop.Controls.Add(this.btWriteLoop);
            this.gbLoop.Controls.Add(this.lbLoopsManualSetting);
            this.gbLoop.Controls.Add(this.lbLoopValue);
            this.gbLoop.Controls.Add(this.udLoopValue);
            this.gbLoop.Controls.Add(this.cbLoopSetUseCalibration);
            this.gbLoop.Controls.Add(this.btLoopManualSet);
            this.gbLoop.Controls.Add(this.btLoopManualReset);
            this.gbLoop.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "GbLoop", true));
            this.gbLoop.Location = new System.Drawing.Point(6, 310);
            this.gbLoop.Name = "gbLoop";
            this.gbLoop.Size = new System.Drawing.Size(610, 110);
            this.gbLoop.TabIndex = 4;
            this.gbLoop.TabStop = false;
            this.gbLoop.Text = "Аналоговые выходы";
            // 
            // lbLoopIndex
            // 
            this.lbLoopIndex.AutoSize = true;
            this.lbLoopIndex.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbLoopIndex", true));
            this.lbLoopIndex.Location = new System.Drawing.Point(10, 23);
            this.lbLoopIndex.Name = "lbLoopIndex";
            this.lbLoopIndex.Size = new System.Drawing.Size(77, 13);
            this.lbLoopIndex.TabIndex = 0;
            this.lbLoopIndex.Text = "Номер выхода";
            // 
            // udLoopIndex
            // 
            this.udLoopIndex.Location = new System.Drawing.Point(136, 20);
            this.udLoopIndex.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udLoopIndex.Name = "udLoopIndex";
            this.udLoopIndex.Size = new System.Drawing.Size(60, 20);
            this.udLoopIndex.TabIndex = 1;
            this.udLoopIndex.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lbLoopMode
            // 
            this.lbLoopMode.AutoSize = true;
            this.lbLoopMode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbLoopMode", true));
            this.lbLoopMode.Location = new System.Drawing.Point(210, 23);
            this.lbLoopMode.Name = "lbLoopMode";
            this.lbLoopMode.Size = new System.Drawing.Size(42, 13);
            this.lbLoopMode.TabIndex = 2;
            this.lbLoopMode.Text = "Режим";
            // 
            // cbLoopMode
            // 
            this.cbLoopMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLoopMode.FormattingEnabled = true;
            this.cbLoopMode.Location = new System.Drawing.Point(270, 20);
            this.cbLoopMode.Name = "cbLoopMode";
            this.cbLoopMode.Size = new System.Drawing.Size(160, 21);
            this.cbLoopMode.TabIndex = 3;
            // 
            // btLReadLoop
            // 
            this.btLReadLoop.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtRead", true));
            this.btLReadLoop.Location = new System.Drawing.Point(448, 18);
            this.btLReadLoop.Name = "btLReadLoop";
            this.btLReadLoop.Size = new System.Drawing.Size(75, 23);
            this.btLReadLoop.TabIndex = 4;
            this.btLReadLoop.Text = "Считать";
            this.btLReadLoop.UseVisualStyleBackColor = true;
            // 
            // btWriteLoop
            // 
            this.btWriteLoop.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtWrite", true));
            this.btWriteLoop.Location = new System.Drawing.Point(529, 18);
            this.btWriteLoop.Name = "btWriteLoop";
            this.btWriteLoop.Size = new System.Drawing.Size(75, 23);
            this.btWriteLoop.TabIndex = 5;
            this.btWriteLoop.Text = "Записать";
            this.btWriteLoop.UseVisualStyleBackColor = true;
            // 
            // lbLoopsManualSetting
            // 
            this.lbLoopsManualSetting.AutoSize = true;
            this.lbLoopsManualSetting.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbLoopsManualSetting", true));
            this.lbLoopsManualSetting.Location = new System.Drawing.Point(10, 55);
            this.lbLoopsManualSetting.Name = "lbLoopsManualSetting";
            this.lbLoopsManualSetting.Size = new System.Drawing.Size(139, 13);
            this.lbLoopsManualSetting.TabIndex = 6;
            this.lbLoopsManualSetting.Text = "Ручная установка выходов";
            // 
            // lbLoopValue
            // 
            this.lbLoopValue.AutoSize = true;
            this.lbLoopValue.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "LbLoopValue", true));
            this.lbLoopValue.Location = new System.Drawing.Point(10, 81);
            this.lbLoopValue.Name = "lbLoopValue";
            this.lbLoopValue.Size = new System.Drawing.Size(55, 13);
            this.lbLoopValue.TabIndex = 7;
            this.lbLoopValue.Text = "Значение";
            // 
            // udLoopValue
            // 
            this.udLoopValue.Location = new System.Drawing.Point(136, 78);
            this.udLoopValue.Name = "udLoopValue";
            this.udLoopValue.Size = new System.Drawing.Size(60, 20);
            this.udLoopValue.TabIndex = 8;
            // 
            // cbLoopSetUseCalibration
            // 
            this.cbLoopSetUseCalibration.AutoSize = true;
            this.cbLoopSetUseCalibration.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "CbLoopSetUseCalibration", true));
            this.cbLoopSetUseCalibration.Location = new System.Drawing.Point(210, 79);
            this.cbLoopSetUseCalibration.Name = "cbLoopSetUseCalibration";
            this.cbLoopSetUseCalibration.Size = new System.Drawing.Size(140, 17);
            this.cbLoopSetUseCalibration.TabIndex = 9;
            this.cbLoopSetUseCalibration.Text = "Учитывать калибровку";
            this.cbLoopSetUseCalibration.UseVisualStyleBackColor = true;
            // 
            // btLoopManualSet
            // 
            this.btLoopManualSet.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtLoopSet", true));
            this.btLoopManualSet.Location = new System.Drawing.Point(448, 76);
            this.btLoopManualSet.Name = "btLoopManualSet";
            this.btLoopManualSet.Size = new System.Drawing.Size(75, 23);
            this.btLoopManualSet.TabIndex = 10;
            this.btLoopManualSet.Text = "Задать";
            this.btLoopManualSet.UseVisualStyleBackColor = true;
            // 
            // btLoopManualReset
            // 
            this.btLoopManualReset.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.LocaleBindingSource, "BtLoopReset", true));
            this.btLoopManualReset.Location = new System.Drawing.Point(529, 76);
            this.btLoopManualReset.Name = "btLoopManualReset";
            this.btLoopManualReset.Size = new System.Drawing.Size(75, 23);
            this.btLoopManualReset.TabIndex = 11;
            this.btLoopManualReset.Text = "Сбросить";
            this.btLoopManualReset.UseVisualStyleBackColor = true;
            // 
            // ServiceTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSerial);
            this.Controls.Add(this.gbMAC);
            this.Controls.Add(this.gbCoeffs);
            this.Controls.Add(this.gbConsts);
            this.Controls.Add(this.gbLoop);
            this.Name = "ServiceTab";
            this.Size = new System.Drawing.Size(626, 595);
            ((System.ComponentModel.ISupportInitialize)(this.LocaleBindingSource)).EndInit();
            this.gbSerial.ResumeLayout(false);
            this.gbSerial.PerformLayout();
            this.gbMAC.ResumeLayout(false);
            this.gbMAC.PerformLayout();
            this.gbCoeffs.ResumeLayout(false);
            this.gbCoeffs.PerformLayout();
            this.gbConsts.ResumeLayout(false);
            this.gbConsts.PerformLayout();
            this.gbLoop.ResumeLayout(false);
            this.gbLoop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLoopIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLoopValue)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.BindingSource LocaleBindingSource;
        private System.Windows.Forms.GroupBox gbSerial;
        private System.Windows.Forms.TextBox tbSerial;
        public System.Windows.Forms.Button btReadSerial;
        public System.Windows.Forms.Button btWriteSerial;
        private System.Windows.Forms.GroupBox gbMAC;
        private System.Windows.Forms.TextBox tbMAC;
        public System.Windows.Forms.Button btReadMAC;
        public System.Windows.Forms.Button btWriteMAC;
        private System.Windows.Forms.GroupBox gbCoeffs;
        private System.Windows.Forms.Label lbCoeffDate;
        private System.Windows.Forms.TextBox tbCoeffDate;
        public System.Windows.Forms.Button btReadCoeff;
        public System.Windows.Forms.Button btWriteCoeff;
        private System.Windows.Forms.GroupBox gbConsts;
        private System.Windows.Forms.Label lbNomenclature;
        private System.Windows.Forms.TextBox tbNomenclature;
        private System.Windows.Forms.Label lbNominalU;
        private System.Windows.Forms.TextBox tbNominalU;
        private System.Windows.Forms.Label lbNominalI;
        private System.Windows.Forms.TextBox tbNominalI;
        private System.Windows.Forms.Label lbPowerType;
        private System.Windows.Forms.TextBox tbPowerType;
        private System.Windows.Forms.Label lbModification;
        private System.Windows.Forms.TextBox tbModification;
        private System.Windows.Forms.Label lbDiRating;
        private System.Windows.Forms.TextBox tbDiRating;
        public System.Windows.Forms.Button btReadConst;
        public System.Windows.Forms.Button btWriteConst;
        private System.Windows.Forms.GroupBox gbLoop;
        private System.Windows.Forms.Label lbLoopIndex;
        private System.Windows.Forms.NumericUpDown udLoopIndex;
        private System.Windows.Forms.Label lbLoopMode;
        private System.Windows.Forms.ComboBox cbLoopMode;
        public System.Windows.Forms.Button btLReadLoop;
        public System.Windows.Forms.Button btWriteLoop;
        private System.Windows.Forms.Label lbLoopsManualSetting;
        private System.Windows.Forms.Label lbLoopValue;
        private System.Windows.Forms.NumericUpDown udLoopValue;
        private System.Windows.Forms.CheckBox cbLoopSetUseCalibration;
        public System.Windows.Forms.Button btLoopManualSet;
        public System.Windows.Forms.Button btLoopManualReset;
    }
}
