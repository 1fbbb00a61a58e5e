namespace FoilPrint106
{
    public partial class FoilPrint106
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FoilPrint106));
            this.timerPrintCmdDispatch = new System.Windows.Forms.Timer(this.components);
            this.btnLoadPicture = new System.Windows.Forms.Button();
            this.gBoxPicture = new System.Windows.Forms.GroupBox();
            this.ChkAirON = new System.Windows.Forms.CheckBox();
            this.btnOffset = new System.Windows.Forms.Button();
            this.picBoxImage = new System.Windows.Forms.PictureBox();
            this.btnInfo = new System.Windows.Forms.Button();
            this.txtOffsetInMm = new System.Windows.Forms.TextBox();
            this.LabOffsetUnit = new System.Windows.Forms.Label();
            this.ChkNegative = new System.Windows.Forms.CheckBox();
            this.btnRotate90deg = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnToPrinter = new System.Windows.Forms.Button();
            this.gBoxSettings = new System.Windows.Forms.GroupBox();
            this.btnSaveSettings = new System.Windows.Forms.Button();
            this.LabTemperature = new System.Windows.Forms.Label();
            this.LabSpeed = new System.Windows.Forms.Label();
            this.LabTempUnit = new System.Windows.Forms.Label();
            this.txtTemperature = new System.Windows.Forms.TextBox();
            this.LabSpeedUnit = new System.Windows.Forms.Label();
            this.txtSpeed = new System.Windows.Forms.TextBox();
            this.LabPressUnit = new System.Windows.Forms.Label();
            this.txtPressure = new System.Windows.Forms.TextBox();
            this.LabPressure = new System.Windows.Forms.Label();
            this.LabHpUnit = new System.Windows.Forms.Label();
            this.txtHeatingPower = new System.Windows.Forms.TextBox();
            this.LabHeatingPower = new System.Windows.Forms.Label();
            this.LabPrinterType = new System.Windows.Forms.Label();
            this.cmbPrinters = new System.Windows.Forms.ComboBox();
            this.LabLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.btnLoadDates = new System.Windows.Forms.Button();
            this.btnSaveDates = new System.Windows.Forms.Button();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.ToolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ToolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.openBmpFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.timerCheckUsbConnection = new System.Windows.Forms.Timer(this.components);
            this.LabPrintingDir = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.LabVenderText = new System.Windows.Forms.Label();
            this.saveSettingsDialog = new System.Windows.Forms.SaveFileDialog();
            this.openSettingsDialog = new System.Windows.Forms.OpenFileDialog();
            this.LabArrowImage = new System.Windows.Forms.Label();
            this.gBoxPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxImage)).BeginInit();
            this.gBoxSettings.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerPrintCmdDispatch
            // 
            this.timerPrintCmdDispatch.Enabled = true;
            this.timerPrintCmdDispatch.Interval = 1;
            this.timerPrintCmdDispatch.Tick += new System.EventHandler(this.timerPrintCommand_Tick);
            // 
            // btnLoadPicture
            // 
            this.btnLoadPicture.Location = new System.Drawing.Point(15, 19);
            this.btnLoadPicture.Name = "btnLoadPicture";
            this.btnLoadPicture.Size = new System.Drawing.Size(151, 35);
            this.btnLoadPicture.TabIndex = 4;
            this.btnLoadPicture.Text = "Load binary BMP file";
            this.btnLoadPicture.UseVisualStyleBackColor = true;
            this.btnLoadPicture.Click += new System.EventHandler(this.btnLoadPicture_Click);
            // 
            // gBoxPicture
            // 
            this.gBoxPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gBoxPicture.Controls.Add(this.ChkAirON);
            this.gBoxPicture.Controls.Add(this.btnOffset);
            this.gBoxPicture.Controls.Add(this.picBoxImage);
            this.gBoxPicture.Controls.Add(this.btnInfo);
            this.gBoxPicture.Controls.Add(this.txtOffsetInMm);
            this.gBoxPicture.Controls.Add(this.LabOffsetUnit);
            this.gBoxPicture.Controls.Add(this.ChkNegative);
            this.gBoxPicture.Controls.Add(this.btnRotate90deg);
            this.gBoxPicture.Controls.Add(this.txtFileName);
            this.gBoxPicture.Controls.Add(this.btnLoadPicture);
            this.gBoxPicture.Enabled = false;
            this.gBoxPicture.Location = new System.Drawing.Point(268, 12);
            this.gBoxPicture.Name = "gBoxPicture";
            this.gBoxPicture.Size = new System.Drawing.Size(827, 412);
            this.gBoxPicture.TabIndex = 5;
            this.gBoxPicture.TabStop = false;
            this.gBoxPicture.Text = "Picture";
            // 
            // ChkAirON
            // 
            this.ChkAirON.AutoSize = true;
            this.ChkAirON.Location = new System.Drawing.Point(543, 67);
            this.ChkAirON.Name = "ChkAirON";
            this.ChkAirON.Size = new System.Drawing.Size(54, 17);
            this.ChkAirON.TabIndex = 36;
            this.ChkAirON.Text = "AirON";
            this.ChkAirON.UseVisualStyleBackColor = true;
            // 
            // btnOffset
            // 
            this.btnOffset.Enabled = false;
            this.btnOffset.Location = new System.Drawing.Point(272, 60);
            this.btnOffset.Name = "btnOffset";
            this.btnOffset.Size = new System.Drawing.Size(108, 34);
            this.btnOffset.TabIndex = 20;
            this.btnOffset.Text = "Offset";
            this.btnOffset.UseVisualStyleBackColor = true;
            this.btnOffset.Click += new System.EventHandler(this.btnOffset_Click);
            // 
            // picBoxImage
            // 
            this.picBoxImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picBoxImage.Location = new System.Drawing.Point(15, 106);
            this.picBoxImage.Margin = new System.Windows.Forms.Padding(2);
            this.picBoxImage.Name = "picBoxImage";
            this.picBoxImage.Size = new System.Drawing.Size(800, 295);
            this.picBoxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBoxImage.TabIndex = 19;
            this.picBoxImage.TabStop = false;
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInfo.Location = new System.Drawing.Point(707, 59);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(109, 35);
            this.btnInfo.TabIndex = 35;
            this.btnInfo.Text = "Info";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // txtOffsetInMm
            // 
            this.txtOffsetInMm.Enabled = false;
            this.txtOffsetInMm.Location = new System.Drawing.Point(387, 67);
            this.txtOffsetInMm.MaxLength = 5;
            this.txtOffsetInMm.Name = "txtOffsetInMm";
            this.txtOffsetInMm.ReadOnly = true;
            this.txtOffsetInMm.Size = new System.Drawing.Size(39, 20);
            this.txtOffsetInMm.TabIndex = 18;
            this.txtOffsetInMm.Text = "0";
            // 
            // LabOffsetUnit
            // 
            this.LabOffsetUnit.AutoSize = true;
            this.LabOffsetUnit.Location = new System.Drawing.Point(431, 71);
            this.LabOffsetUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabOffsetUnit.Name = "LabOffsetUnit";
            this.LabOffsetUnit.Size = new System.Drawing.Size(23, 13);
            this.LabOffsetUnit.TabIndex = 17;
            this.LabOffsetUnit.Text = "mm";
            // 
            // ChkNegative
            // 
            this.ChkNegative.AutoSize = true;
            this.ChkNegative.Enabled = false;
            this.ChkNegative.Location = new System.Drawing.Point(172, 67);
            this.ChkNegative.Margin = new System.Windows.Forms.Padding(2);
            this.ChkNegative.Name = "ChkNegative";
            this.ChkNegative.Size = new System.Drawing.Size(69, 17);
            this.ChkNegative.TabIndex = 14;
            this.ChkNegative.Text = "Negative";
            this.ChkNegative.UseVisualStyleBackColor = true;
            this.ChkNegative.CheckedChanged += new System.EventHandler(this.ChkNegative_CheckedChanged);
            // 
            // btnRotate90deg
            // 
            this.btnRotate90deg.Enabled = false;
            this.btnRotate90deg.Location = new System.Drawing.Point(15, 60);
            this.btnRotate90deg.Margin = new System.Windows.Forms.Padding(2);
            this.btnRotate90deg.Name = "btnRotate90deg";
            this.btnRotate90deg.Size = new System.Drawing.Size(151, 35);
            this.btnRotate90deg.TabIndex = 13;
            this.btnRotate90deg.Text = "Rotate 90 deg";
            this.btnRotate90deg.UseVisualStyleBackColor = true;
            this.btnRotate90deg.Click += new System.EventHandler(this.btnRotate90deg_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(171, 26);
            this.txtFileName.Margin = new System.Windows.Forms.Padding(2);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(645, 20);
            this.txtFileName.TabIndex = 5;
            // 
            // btnToPrinter
            // 
            this.btnToPrinter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnToPrinter.Enabled = false;
            this.btnToPrinter.Location = new System.Drawing.Point(995, 445);
            this.btnToPrinter.Margin = new System.Windows.Forms.Padding(2);
            this.btnToPrinter.Name = "btnToPrinter";
            this.btnToPrinter.Size = new System.Drawing.Size(100, 35);
            this.btnToPrinter.TabIndex = 25;
            this.btnToPrinter.Text = "To printer";
            this.btnToPrinter.UseVisualStyleBackColor = true;
            this.btnToPrinter.Click += new System.EventHandler(this.btnToPrinter_Click);
            // 
            // gBoxSettings
            // 
            this.gBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gBoxSettings.Controls.Add(this.btnSaveSettings);
            this.gBoxSettings.Controls.Add(this.LabTemperature);
            this.gBoxSettings.Controls.Add(this.LabSpeed);
            this.gBoxSettings.Controls.Add(this.LabTempUnit);
            this.gBoxSettings.Controls.Add(this.txtTemperature);
            this.gBoxSettings.Controls.Add(this.LabSpeedUnit);
            this.gBoxSettings.Controls.Add(this.txtSpeed);
            this.gBoxSettings.Controls.Add(this.LabPressUnit);
            this.gBoxSettings.Controls.Add(this.txtPressure);
            this.gBoxSettings.Controls.Add(this.LabPressure);
            this.gBoxSettings.Controls.Add(this.LabHpUnit);
            this.gBoxSettings.Controls.Add(this.txtHeatingPower);
            this.gBoxSettings.Controls.Add(this.LabHeatingPower);
            this.gBoxSettings.Enabled = false;
            this.gBoxSettings.Location = new System.Drawing.Point(12, 131);
            this.gBoxSettings.Margin = new System.Windows.Forms.Padding(2);
            this.gBoxSettings.Name = "gBoxSettings";
            this.gBoxSettings.Padding = new System.Windows.Forms.Padding(2);
            this.gBoxSettings.Size = new System.Drawing.Size(240, 293);
            this.gBoxSettings.TabIndex = 26;
            this.gBoxSettings.TabStop = false;
            this.gBoxSettings.Text = "Settings";
            // 
            // btnSaveSettings
            // 
            this.btnSaveSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveSettings.Enabled = false;
            this.btnSaveSettings.Location = new System.Drawing.Point(57, 246);
            this.btnSaveSettings.Margin = new System.Windows.Forms.Padding(2);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(128, 35);
            this.btnSaveSettings.TabIndex = 12;
            this.btnSaveSettings.Text = "Save settings";
            this.btnSaveSettings.UseVisualStyleBackColor = true;
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // LabTemperature
            // 
            this.LabTemperature.AutoSize = true;
            this.LabTemperature.Location = new System.Drawing.Point(14, 120);
            this.LabTemperature.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabTemperature.Name = "LabTemperature";
            this.LabTemperature.Size = new System.Drawing.Size(67, 13);
            this.LabTemperature.TabIndex = 11;
            this.LabTemperature.Text = "Temperature";
            // 
            // LabSpeed
            // 
            this.LabSpeed.AutoSize = true;
            this.LabSpeed.Location = new System.Drawing.Point(14, 90);
            this.LabSpeed.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabSpeed.Name = "LabSpeed";
            this.LabSpeed.Size = new System.Drawing.Size(38, 13);
            this.LabSpeed.TabIndex = 10;
            this.LabSpeed.Text = "Speed";
            // 
            // LabTempUnit
            // 
            this.LabTempUnit.AutoSize = true;
            this.LabTempUnit.Location = new System.Drawing.Point(176, 120);
            this.LabTempUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabTempUnit.Name = "LabTempUnit";
            this.LabTempUnit.Size = new System.Drawing.Size(16, 13);
            this.LabTempUnit.TabIndex = 9;
            this.LabTempUnit.Text = "'C";
            // 
            // txtTemperature
            // 
            this.txtTemperature.Enabled = false;
            this.txtTemperature.Location = new System.Drawing.Point(127, 117);
            this.txtTemperature.Margin = new System.Windows.Forms.Padding(2);
            this.txtTemperature.MaxLength = 3;
            this.txtTemperature.Name = "txtTemperature";
            this.txtTemperature.ReadOnly = true;
            this.txtTemperature.Size = new System.Drawing.Size(45, 20);
            this.txtTemperature.TabIndex = 8;
            this.txtTemperature.Text = "0";
            // 
            // LabSpeedUnit
            // 
            this.LabSpeedUnit.AutoSize = true;
            this.LabSpeedUnit.Location = new System.Drawing.Point(176, 90);
            this.LabSpeedUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabSpeedUnit.Name = "LabSpeedUnit";
            this.LabSpeedUnit.Size = new System.Drawing.Size(15, 13);
            this.LabSpeedUnit.TabIndex = 7;
            this.LabSpeedUnit.Text = "%";
            // 
            // txtSpeed
            // 
            this.txtSpeed.Location = new System.Drawing.Point(127, 87);
            this.txtSpeed.Margin = new System.Windows.Forms.Padding(2);
            this.txtSpeed.MaxLength = 3;
            this.txtSpeed.Name = "txtSpeed";
            this.txtSpeed.Size = new System.Drawing.Size(45, 20);
            this.txtSpeed.TabIndex = 6;
            this.txtSpeed.Text = "50";
            this.txtSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSpeed_KeyPress);
            // 
            // LabPressUnit
            // 
            this.LabPressUnit.AutoSize = true;
            this.LabPressUnit.Location = new System.Drawing.Point(176, 60);
            this.LabPressUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabPressUnit.Name = "LabPressUnit";
            this.LabPressUnit.Size = new System.Drawing.Size(15, 13);
            this.LabPressUnit.TabIndex = 5;
            this.LabPressUnit.Text = "%";
            // 
            // txtPressure
            // 
            this.txtPressure.Location = new System.Drawing.Point(127, 57);
            this.txtPressure.Margin = new System.Windows.Forms.Padding(2);
            this.txtPressure.MaxLength = 3;
            this.txtPressure.Name = "txtPressure";
            this.txtPressure.Size = new System.Drawing.Size(45, 20);
            this.txtPressure.TabIndex = 4;
            this.txtPressure.Text = "50";
            this.txtPressure.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPressure_KeyPress);
            // 
            // LabPressure
            // 
            this.LabPressure.AutoSize = true;
            this.LabPressure.Location = new System.Drawing.Point(14, 60);
            this.LabPressure.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabPressure.Name = "LabPressure";
            this.LabPressure.Size = new System.Drawing.Size(48, 13);
            this.LabPressure.TabIndex = 3;
            this.LabPressure.Text = "Pressure";
            // 
            // LabHpUnit
            // 
            this.LabHpUnit.AutoSize = true;
            this.LabHpUnit.Location = new System.Drawing.Point(176, 30);
            this.LabHpUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabHpUnit.Name = "LabHpUnit";
            this.LabHpUnit.Size = new System.Drawing.Size(15, 13);
            this.LabHpUnit.TabIndex = 2;
            this.LabHpUnit.Text = "%";
            // 
            // txtHeatingPower
            // 
            this.txtHeatingPower.Location = new System.Drawing.Point(127, 27);
            this.txtHeatingPower.Margin = new System.Windows.Forms.Padding(2);
            this.txtHeatingPower.MaxLength = 3;
            this.txtHeatingPower.Name = "txtHeatingPower";
            this.txtHeatingPower.Size = new System.Drawing.Size(45, 20);
            this.txtHeatingPower.TabIndex = 1;
            this.txtHeatingPower.Text = "50";
            this.txtHeatingPower.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtHeatingPower_KeyPress);
            // 
            // LabHeatingPower
            // 
            this.LabHeatingPower.AutoSize = true;
            this.LabHeatingPower.Location = new System.Drawing.Point(14, 30);
            this.LabHeatingPower.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabHeatingPower.Name = "LabHeatingPower";
            this.LabHeatingPower.Size = new System.Drawing.Size(76, 13);
            this.LabHeatingPower.TabIndex = 0;
            this.LabHeatingPower.Text = "Heating power";
            // 
            // LabPrinterType
            // 
            this.LabPrinterType.AutoSize = true;
            this.LabPrinterType.Location = new System.Drawing.Point(11, 69);
            this.LabPrinterType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabPrinterType.Name = "LabPrinterType";
            this.LabPrinterType.Size = new System.Drawing.Size(64, 13);
            this.LabPrinterType.TabIndex = 28;
            this.LabPrinterType.Text = "Printer Type";
            // 
            // cmbPrinters
            // 
            this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinters.FormattingEnabled = true;
            this.cmbPrinters.Location = new System.Drawing.Point(11, 86);
            this.cmbPrinters.Margin = new System.Windows.Forms.Padding(2);
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.Size = new System.Drawing.Size(241, 21);
            this.cmbPrinters.TabIndex = 27;
            this.cmbPrinters.SelectedIndexChanged += new System.EventHandler(this.cmbPrinters_SelectedIndexChanged);
            // 
            // LabLanguage
            // 
            this.LabLanguage.AutoSize = true;
            this.LabLanguage.Location = new System.Drawing.Point(11, 14);
            this.LabLanguage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LabLanguage.Name = "LabLanguage";
            this.LabLanguage.Size = new System.Drawing.Size(55, 13);
            this.LabLanguage.TabIndex = 31;
            this.LabLanguage.Text = "Language";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(12, 31);
            this.cmbLanguage.Margin = new System.Windows.Forms.Padding(2);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(240, 21);
            this.cmbLanguage.TabIndex = 30;
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // btnLoadDates
            // 
            this.btnLoadDates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLoadDates.Enabled = false;
            this.btnLoadDates.Location = new System.Drawing.Point(139, 445);
            this.btnLoadDates.Margin = new System.Windows.Forms.Padding(2);
            this.btnLoadDates.Name = "btnLoadDates";
            this.btnLoadDates.Size = new System.Drawing.Size(113, 35);
            this.btnLoadDates.TabIndex = 33;
            this.btnLoadDates.Text = "Load dates";
            this.btnLoadDates.UseVisualStyleBackColor = true;
            this.btnLoadDates.Click += new System.EventHandler(this.btnLoadDates_Click);
            // 
            // btnSaveDates
            // 
            this.btnSaveDates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSaveDates.Enabled = false;
            this.btnSaveDates.Location = new System.Drawing.Point(12, 445);
            this.btnSaveDates.Margin = new System.Windows.Forms.Padding(2);
            this.btnSaveDates.Name = "btnSaveDates";
            this.btnSaveDates.Size = new System.Drawing.Size(112, 35);
            this.btnSaveDates.TabIndex = 32;
            this.btnSaveDates.Text = "Save dates";
            this.btnSaveDates.UseVisualStyleBackColor = true;
            this.btnSaveDates.Click += new System.EventHandler(this.btnSaveDates_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripStatusLabel1,
            this.ToolStripStatusLabel2});
            this.statusStrip.Location = new System.Drawing.Point(0, 494);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1124, 22);
            this.statusStrip.TabIndex = 36;
            this.statusStrip.Text = "statusStrip";
            // 
            // ToolStripStatusLabel1
            // 
            this.ToolStripStatusLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.ToolStripStatusLabel1.Name = "ToolStripStatusLabel1";
            this.ToolStripStatusLabel1.Size = new System.Drawing.Size(81, 17);
            this.ToolStripStatusLabel1.Text = "Status: Offline";
            // 
            // ToolStripStatusLabel2
            // 
            this.ToolStripStatusLabel2.Name = "ToolStripStatusLabel2";
            this.ToolStripStatusLabel2.Size = new System.Drawing.Size(16, 17);
            this.ToolStripStatusLabel2.Text = "...";
            // 
            // openBmpFileDialog
            // 
            this.openBmpFileDialog.FileName = "openFileDialog1";
            // 
            // timerCheckUsbConnection
            // 
            this.timerCheckUsbConnection.Enabled = true;
            this.timerCheckUsbConnection.Interval = 1000;
            this.timerCheckUsbConnection.Tick += new System.EventHandler(this.timerCheckUsbConnection_Tick);
            // 
            // LabPrintingDir
            // 
            this.LabPrintingDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LabPrintingDir.AutoSize = true;
            this.LabPrintingDir.Location = new System.Drawing.Point(715, 427);
            this.LabPrintingDir.Name = "LabPrintingDir";
            this.LabPrintingDir.Size = new System.Drawing.Size(85, 13);
            this.LabPrintingDir.TabIndex = 37;
            this.LabPrintingDir.Text = "Printing direction";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(268, 448);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(710, 31);
            this.progressBar.TabIndex = 38;
            // 
            // LabVenderText
            // 
            this.LabVenderText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LabVenderText.AutoSize = true;
            this.LabVenderText.Location = new System.Drawing.Point(1015, 499);
            this.LabVenderText.Name = "LabVenderText";
            this.LabVenderText.Size = new System.Drawing.Size(80, 13);
            this.LabVenderText.TabIndex = 39;
            this.LabVenderText.Text = "Made in Russia";
            // 
            // openSettingsDialog
            // 
            this.openSettingsDialog.FileName = "openFileDialog1";
            // 
            // LabArrowImage
            // 
            this.LabArrowImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LabArrowImage.Image = ((System.Drawing.Image)(resources.GetObject("LabArrowImage.Image")));
            this.LabArrowImage.Location = new System.Drawing.Point(525, 425);
            this.LabArrowImage.Name = "LabArrowImage";
            this.LabArrowImage.Size = new System.Drawing.Size(193, 20);
            this.LabArrowImage.TabIndex = 40;
            // 
            // FoilPrint106
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1124, 516);
            this.Controls.Add(this.LabArrowImage);
            this.Controls.Add(this.LabVenderText);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.LabPrintingDir);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.btnLoadDates);
            this.Controls.Add(this.btnSaveDates);
            this.Controls.Add(this.LabLanguage);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.LabPrinterType);
            this.Controls.Add(this.cmbPrinters);
            this.Controls.Add(this.gBoxSettings);
            this.Controls.Add(this.btnToPrinter);
            this.Controls.Add(this.gBoxPicture);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FoilPrint106";
            this.Text = "Foil Print 106 ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FoilPrint106_FormClosing);
            this.Load += new System.EventHandler(this.FoilPrint106_Load);
            this.gBoxPicture.ResumeLayout(false);
            this.gBoxPicture.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxImage)).EndInit();
            this.gBoxSettings.ResumeLayout(false);
            this.gBoxSettings.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Timer timerPrintCmdDispatch;
        private System.Windows.Forms.Button btnLoadPicture;
        private System.Windows.Forms.GroupBox gBoxPicture;
        internal System.Windows.Forms.TextBox txtOffsetInMm;
        internal System.Windows.Forms.Label LabOffsetUnit;
        internal System.Windows.Forms.CheckBox ChkNegative;
        internal System.Windows.Forms.Button btnRotate90deg;
        internal System.Windows.Forms.TextBox txtFileName;
        internal System.Windows.Forms.Button btnToPrinter;
        internal System.Windows.Forms.GroupBox gBoxSettings;
        internal System.Windows.Forms.Button btnSaveSettings;
        internal System.Windows.Forms.Label LabTemperature;
        internal System.Windows.Forms.Label LabSpeed;
        internal System.Windows.Forms.Label LabTempUnit;
        internal System.Windows.Forms.TextBox txtTemperature;
        internal System.Windows.Forms.Label LabSpeedUnit;
        internal System.Windows.Forms.TextBox txtSpeed;
        internal System.Windows.Forms.Label LabPressUnit;
        internal System.Windows.Forms.TextBox txtPressure;
        internal System.Windows.Forms.Label LabPressure;
        internal System.Windows.Forms.Label LabHpUnit;
        internal System.Windows.Forms.TextBox txtHeatingPower;
        internal System.Windows.Forms.Label LabHeatingPower;
        internal System.Windows.Forms.Label LabPrinterType;
        internal System.Windows.Forms.ComboBox cmbPrinters;
        internal System.Windows.Forms.Label LabLanguage;
        internal System.Windows.Forms.ComboBox cmbLanguage;
        internal System.Windows.Forms.Button btnLoadDates;
        internal System.Windows.Forms.Button btnSaveDates;
        internal System.Windows.Forms.PictureBox picBoxImage;
        internal System.Windows.Forms.Button btnInfo;
        internal System.Windows.Forms.StatusStrip statusStrip;
        internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel1;
        internal System.Windows.Forms.ToolStripStatusLabel ToolStripStatusLabel2;
        private System.Windows.Forms.OpenFileDialog openBmpFileDialog;
        private System.Windows.Forms.Timer timerCheckUsbConnection;
        private System.Windows.Forms.Button btnOffset;
        private System.Windows.Forms.Label LabPrintingDir;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label LabVenderText;
        private System.Windows.Forms.SaveFileDialog saveSettingsDialog;
        private System.Windows.Forms.OpenFileDialog openSettingsDialog;
        private System.Windows.Forms.Label LabArrowImage;
        private System.Windows.Forms.CheckBox ChkAirON;
    }
}
