namespace PeldaLin.IEDP.FPManagement
{
    partial class FPXXSC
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnCon = new System.Windows.Forms.Button();
            this.btnSC = new System.Windows.Forms.Button();
            this.btnEXIT = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tab1 = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtFPHM = new DevExpress.XtraEditors.TextEdit();
            this.txtKPFMC = new DevExpress.XtraEditors.TextEdit();
            this.txtKPFSBH = new DevExpress.XtraEditors.TextEdit();
            this.txtKPR = new DevExpress.XtraEditors.TextEdit();
            this.txtKPJE = new DevExpress.XtraEditors.TextEdit();
            this.cmbFPMC = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.dtKPRQ = new DevExpress.XtraEditors.DateEdit();
            this.cmbSPFMC = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkSFHZ = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtLZFPDM = new DevExpress.XtraEditors.TextEdit();
            this.txtHZYY = new System.Windows.Forms.TextBox();
            this.txtLZFPHM = new DevExpress.XtraEditors.TextEdit();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.chkSFZF = new System.Windows.Forms.CheckBox();
            this.chkSFMS = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbSPFSBH = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbFPDM = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tab2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.txtFPZH = new DevExpress.XtraEditors.TextEdit();
            this.txtFPQH = new DevExpress.XtraEditors.TextEdit();
            this.cmbKB_FPMC = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.cmbKB_FPDM = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tab1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPHM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPFMC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPFSBH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPJE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFPMC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtKPRQ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSPFMC.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtLZFPDM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLZFPHM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSPFSBH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFPDM.Properties)).BeginInit();
            this.tab2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPZH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPQH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbKB_FPMC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbKB_FPDM.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this.label19);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 401);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(748, 54);
            this.panel2.TabIndex = 1;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label20.ForeColor = System.Drawing.Color.Red;
            this.label20.Location = new System.Drawing.Point(16, 32);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(363, 12);
            this.label20.TabIndex = 3;
            this.label20.Text = "2、上传成功后需按照税务机关要求生成提交验旧缴销传递单。";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label19.ForeColor = System.Drawing.Color.Red;
            this.label19.Location = new System.Drawing.Point(16, 9);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(220, 12);
            this.label19.TabIndex = 3;
            this.label19.Text = "1、本模块只适于手写版发票的上传。";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnCon);
            this.panel4.Controls.Add(this.btnSC);
            this.panel4.Controls.Add(this.btnEXIT);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(471, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(277, 54);
            this.panel4.TabIndex = 2;
            // 
            // btnCon
            // 
            this.btnCon.Location = new System.Drawing.Point(105, 16);
            this.btnCon.Name = "btnCon";
            this.btnCon.Size = new System.Drawing.Size(75, 23);
            this.btnCon.TabIndex = 0;
            this.btnCon.Text = "下一张";
            this.btnCon.UseVisualStyleBackColor = true;
            this.btnCon.Click += new System.EventHandler(this.btnCon_Click);
            // 
            // btnSC
            // 
            this.btnSC.Location = new System.Drawing.Point(15, 16);
            this.btnSC.Name = "btnSC";
            this.btnSC.Size = new System.Drawing.Size(75, 23);
            this.btnSC.TabIndex = 0;
            this.btnSC.Text = "上传";
            this.btnSC.UseVisualStyleBackColor = true;
            this.btnSC.Click += new System.EventHandler(this.btnSC_Click);
            // 
            // btnEXIT
            // 
            this.btnEXIT.Location = new System.Drawing.Point(195, 15);
            this.btnEXIT.Name = "btnEXIT";
            this.btnEXIT.Size = new System.Drawing.Size(75, 23);
            this.btnEXIT.TabIndex = 1;
            this.btnEXIT.Text = "退出";
            this.btnEXIT.UseVisualStyleBackColor = true;
            this.btnEXIT.Click += new System.EventHandler(this.btnEXIT_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tabControl1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(748, 401);
            this.panel3.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tab1);
            this.tabControl1.Controls.Add(this.tab2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(748, 401);
            this.tabControl1.TabIndex = 1;
            // 
            // tab1
            // 
            this.tab1.Controls.Add(this.panel1);
            this.tab1.Location = new System.Drawing.Point(4, 22);
            this.tab1.Name = "tab1";
            this.tab1.Padding = new System.Windows.Forms.Padding(3);
            this.tab1.Size = new System.Drawing.Size(740, 375);
            this.tab1.TabIndex = 0;
            this.tab1.Text = "发票开具信息";
            this.tab1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.txtFPHM);
            this.panel1.Controls.Add(this.txtKPFMC);
            this.panel1.Controls.Add(this.txtKPFSBH);
            this.panel1.Controls.Add(this.txtKPR);
            this.panel1.Controls.Add(this.txtKPJE);
            this.panel1.Controls.Add(this.cmbFPMC);
            this.panel1.Controls.Add(this.dtKPRQ);
            this.panel1.Controls.Add(this.cmbSPFMC);
            this.panel1.Controls.Add(this.chkSFHZ);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.chkSFZF);
            this.panel1.Controls.Add(this.chkSFMS);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.cmbSPFSBH);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cmbFPDM);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(734, 369);
            this.panel1.TabIndex = 0;
            // 
            // txtFPHM
            // 
            this.txtFPHM.EditValue = "";
            this.txtFPHM.Location = new System.Drawing.Point(368, 47);
            this.txtFPHM.Name = "txtFPHM";
            this.txtFPHM.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtFPHM.Properties.Appearance.Options.UseBackColor = true;
            this.txtFPHM.Properties.Mask.EditMask = "\\d{8}|\\d{10}";
            this.txtFPHM.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtFPHM.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtFPHM.Size = new System.Drawing.Size(130, 21);
            this.txtFPHM.TabIndex = 36;
            this.txtFPHM.Tag = "3";
            this.txtFPHM.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtFPHM_InvalidValue);
            // 
            // txtKPFMC
            // 
            this.txtKPFMC.EditValue = "";
            this.txtKPFMC.Location = new System.Drawing.Point(369, 109);
            this.txtKPFMC.Name = "txtKPFMC";
            this.txtKPFMC.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.txtKPFMC.Properties.Appearance.Options.UseBackColor = true;
            this.txtKPFMC.Properties.ReadOnly = true;
            this.txtKPFMC.Size = new System.Drawing.Size(130, 21);
            this.txtKPFMC.TabIndex = 36;
            this.txtKPFMC.Tag = "3";
            // 
            // txtKPFSBH
            // 
            this.txtKPFSBH.EditValue = "";
            this.txtKPFSBH.Location = new System.Drawing.Point(109, 109);
            this.txtKPFSBH.Name = "txtKPFSBH";
            this.txtKPFSBH.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.txtKPFSBH.Properties.Appearance.Options.UseBackColor = true;
            this.txtKPFSBH.Properties.ReadOnly = true;
            this.txtKPFSBH.Size = new System.Drawing.Size(130, 21);
            this.txtKPFSBH.TabIndex = 36;
            this.txtKPFSBH.Tag = "3";
            // 
            // txtKPR
            // 
            this.txtKPR.EditValue = "";
            this.txtKPR.Location = new System.Drawing.Point(369, 140);
            this.txtKPR.Name = "txtKPR";
            this.txtKPR.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtKPR.Properties.Appearance.Options.UseBackColor = true;
            this.txtKPR.Size = new System.Drawing.Size(130, 21);
            this.txtKPR.TabIndex = 36;
            this.txtKPR.Tag = "3";
            // 
            // txtKPJE
            // 
            this.txtKPJE.EditValue = "";
            this.txtKPJE.Location = new System.Drawing.Point(109, 139);
            this.txtKPJE.Name = "txtKPJE";
            this.txtKPJE.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtKPJE.Properties.Appearance.Options.UseBackColor = true;
            this.txtKPJE.Properties.Mask.EditMask = "F";
            this.txtKPJE.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.txtKPJE.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtKPJE.Size = new System.Drawing.Size(131, 21);
            this.txtKPJE.TabIndex = 35;
            this.txtKPJE.Tag = "3";
            // 
            // cmbFPMC
            // 
            this.cmbFPMC.Location = new System.Drawing.Point(110, 16);
            this.cmbFPMC.Name = "cmbFPMC";
            this.cmbFPMC.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cmbFPMC.Properties.Appearance.Options.UseBackColor = true;
            this.cmbFPMC.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbFPMC.Size = new System.Drawing.Size(389, 21);
            this.cmbFPMC.TabIndex = 34;
            this.cmbFPMC.SelectedIndexChanged += new System.EventHandler(this.cmbFPMC_SelectedIndexChanged);
            // 
            // dtKPRQ
            // 
            this.dtKPRQ.EditValue = null;
            this.dtKPRQ.Location = new System.Drawing.Point(109, 171);
            this.dtKPRQ.Name = "dtKPRQ";
            this.dtKPRQ.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.dtKPRQ.Properties.Appearance.Options.UseBackColor = true;
            this.dtKPRQ.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dtKPRQ.Properties.DisplayFormat.FormatString = "yyyy-MM-dd";
            this.dtKPRQ.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.dtKPRQ.Properties.EditFormat.FormatString = "yyyy-MM-dd";
            this.dtKPRQ.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.dtKPRQ.Size = new System.Drawing.Size(130, 21);
            this.dtKPRQ.TabIndex = 33;
            // 
            // cmbSPFMC
            // 
            this.cmbSPFMC.Location = new System.Drawing.Point(369, 77);
            this.cmbSPFMC.Name = "cmbSPFMC";
            this.cmbSPFMC.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cmbSPFMC.Properties.Appearance.Options.UseBackColor = true;
            this.cmbSPFMC.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbSPFMC.Size = new System.Drawing.Size(130, 21);
            this.cmbSPFMC.TabIndex = 30;
            this.cmbSPFMC.Tag = "2";
            this.cmbSPFMC.SelectedIndexChanged += new System.EventHandler(this.cmbSPFSBH_SelectedIndexChanged);
            // 
            // chkSFHZ
            // 
            this.chkSFHZ.AutoSize = true;
            this.chkSFHZ.Location = new System.Drawing.Point(14, 207);
            this.chkSFHZ.Name = "chkSFHZ";
            this.chkSFHZ.Size = new System.Drawing.Size(96, 16);
            this.chkSFHZ.TabIndex = 29;
            this.chkSFHZ.Text = "是否红字发票";
            this.chkSFHZ.UseVisualStyleBackColor = true;
            this.chkSFHZ.CheckedChanged += new System.EventHandler(this.chkSFHZ_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtLZFPDM);
            this.groupBox1.Controls.Add(this.txtHZYY);
            this.groupBox1.Controls.Add(this.txtLZFPHM);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Location = new System.Drawing.Point(14, 220);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(505, 79);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            // 
            // txtLZFPDM
            // 
            this.txtLZFPDM.EditValue = "";
            this.txtLZFPDM.Location = new System.Drawing.Point(95, 16);
            this.txtLZFPDM.Name = "txtLZFPDM";
            this.txtLZFPDM.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.txtLZFPDM.Properties.Appearance.Options.UseBackColor = true;
            this.txtLZFPDM.Properties.Mask.EditMask = "\\d{12}|\\d{10}";
            this.txtLZFPDM.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtLZFPDM.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtLZFPDM.Size = new System.Drawing.Size(130, 21);
            this.txtLZFPDM.TabIndex = 36;
            this.txtLZFPDM.Tag = "3";
            this.txtLZFPDM.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtLZFPDM_InvalidValue);
            this.txtLZFPDM.TextChanged += new System.EventHandler(this.txtLZFPDM_TextChanged);
            // 
            // txtHZYY
            // 
            this.txtHZYY.Location = new System.Drawing.Point(95, 47);
            this.txtHZYY.Name = "txtHZYY";
            this.txtHZYY.Size = new System.Drawing.Size(390, 21);
            this.txtHZYY.TabIndex = 27;
            // 
            // txtLZFPHM
            // 
            this.txtLZFPHM.EditValue = "";
            this.txtLZFPHM.Location = new System.Drawing.Point(354, 15);
            this.txtLZFPHM.Name = "txtLZFPHM";
            this.txtLZFPHM.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.txtLZFPHM.Properties.Appearance.Options.UseBackColor = true;
            this.txtLZFPHM.Properties.Mask.EditMask = "\\d{8}|\\d{10}";
            this.txtLZFPHM.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtLZFPHM.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtLZFPHM.Size = new System.Drawing.Size(130, 21);
            this.txtLZFPHM.TabIndex = 36;
            this.txtLZFPHM.Tag = "3";
            this.txtLZFPHM.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtLZFPHM_InvalidValue);
            this.txtLZFPHM.TextChanged += new System.EventHandler(this.txtLZFPHM_TextChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 50);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(89, 12);
            this.label13.TabIndex = 26;
            this.label13.Text = "开具红字原因：";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(267, 20);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(89, 12);
            this.label12.TabIndex = 24;
            this.label12.Text = "蓝字发票号码：";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 20);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(89, 12);
            this.label11.TabIndex = 22;
            this.label11.Text = "蓝字发票代码：";
            // 
            // chkSFZF
            // 
            this.chkSFZF.AutoSize = true;
            this.chkSFZF.Location = new System.Drawing.Point(295, 178);
            this.chkSFZF.Name = "chkSFZF";
            this.chkSFZF.Size = new System.Drawing.Size(96, 16);
            this.chkSFZF.TabIndex = 28;
            this.chkSFZF.Text = "是否作废发票";
            this.chkSFZF.UseVisualStyleBackColor = true;
            // 
            // chkSFMS
            // 
            this.chkSFMS.AutoSize = true;
            this.chkSFMS.Location = new System.Drawing.Point(404, 178);
            this.chkSFMS.Name = "chkSFMS";
            this.chkSFMS.Size = new System.Drawing.Size(96, 16);
            this.chkSFMS.TabIndex = 28;
            this.chkSFMS.Text = "是否免税发票";
            this.chkSFMS.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(45, 176);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 26;
            this.label10.Text = "开票日期：";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(317, 144);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 24;
            this.label8.Text = "开票人：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(45, 144);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 22;
            this.label9.Text = "开票金额：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(293, 113);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 12);
            this.label6.TabIndex = 20;
            this.label6.Text = "开票方名称：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(21, 111);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(89, 12);
            this.label7.TabIndex = 18;
            this.label7.Text = "开票方识别号：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(293, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 16;
            this.label3.Text = "受票方名称：";
            // 
            // cmbSPFSBH
            // 
            this.cmbSPFSBH.Location = new System.Drawing.Point(110, 77);
            this.cmbSPFSBH.Name = "cmbSPFSBH";
            this.cmbSPFSBH.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSPFSBH.Properties.Appearance.Options.UseBackColor = true;
            this.cmbSPFSBH.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbSPFSBH.Size = new System.Drawing.Size(130, 21);
            this.cmbSPFSBH.TabIndex = 15;
            this.cmbSPFSBH.Tag = "1";
            this.cmbSPFSBH.SelectedIndexChanged += new System.EventHandler(this.cmbSPFSBH_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(21, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 12);
            this.label5.TabIndex = 14;
            this.label5.Text = "受票方识别号：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(305, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 12;
            this.label4.Text = "发票号码：";
            // 
            // cmbFPDM
            // 
            this.cmbFPDM.Location = new System.Drawing.Point(110, 47);
            this.cmbFPDM.Name = "cmbFPDM";
            this.cmbFPDM.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cmbFPDM.Properties.Appearance.Options.UseBackColor = true;
            this.cmbFPDM.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbFPDM.Properties.Mask.EditMask = "\\d{12}|\\d{10}";
            this.cmbFPDM.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.cmbFPDM.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.cmbFPDM.Size = new System.Drawing.Size(130, 21);
            this.cmbFPDM.TabIndex = 11;
            this.cmbFPDM.SelectedIndexChanged += new System.EventHandler(this.cmbFPDM_SelectedIndexChanged);
            this.cmbFPDM.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.cmbFPDM_InvalidValue);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(45, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "发票代码：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(45, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "发票名称：";
            // 
            // tab2
            // 
            this.tab2.Controls.Add(this.tableLayoutPanel1);
            this.tab2.Location = new System.Drawing.Point(4, 22);
            this.tab2.Name = "tab2";
            this.tab2.Padding = new System.Windows.Forms.Padding(3);
            this.tab2.Size = new System.Drawing.Size(740, 375);
            this.tab2.TabIndex = 1;
            this.tab2.Text = "空白发票信息";
            this.tab2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 530F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.panel5, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 350F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(734, 369);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.Control;
            this.panel5.Controls.Add(this.txtFPZH);
            this.panel5.Controls.Add(this.txtFPQH);
            this.panel5.Controls.Add(this.cmbKB_FPMC);
            this.panel5.Controls.Add(this.cmbKB_FPDM);
            this.panel5.Controls.Add(this.label17);
            this.panel5.Controls.Add(this.label16);
            this.panel5.Controls.Add(this.label14);
            this.panel5.Controls.Add(this.label15);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Margin = new System.Windows.Forms.Padding(0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(530, 350);
            this.panel5.TabIndex = 0;
            // 
            // txtFPZH
            // 
            this.txtFPZH.Location = new System.Drawing.Point(368, 54);
            this.txtFPZH.Name = "txtFPZH";
            this.txtFPZH.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtFPZH.Properties.Appearance.Options.UseBackColor = true;
            this.txtFPZH.Properties.Mask.EditMask = "\\d{8}|\\d{10}";
            this.txtFPZH.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtFPZH.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtFPZH.Size = new System.Drawing.Size(130, 21);
            this.txtFPZH.TabIndex = 38;
            this.txtFPZH.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtFPHM_InvalidValue);
            // 
            // txtFPQH
            // 
            this.txtFPQH.Location = new System.Drawing.Point(109, 54);
            this.txtFPQH.Name = "txtFPQH";
            this.txtFPQH.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtFPQH.Properties.Appearance.Options.UseBackColor = true;
            this.txtFPQH.Properties.Mask.EditMask = "\\d{8}|\\d{10}";
            this.txtFPQH.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtFPQH.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.txtFPQH.Size = new System.Drawing.Size(138, 21);
            this.txtFPQH.TabIndex = 37;
            this.txtFPQH.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtFPHM_InvalidValue);
            // 
            // cmbKB_FPMC
            // 
            this.cmbKB_FPMC.Location = new System.Drawing.Point(109, 23);
            this.cmbKB_FPMC.Name = "cmbKB_FPMC";
            this.cmbKB_FPMC.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cmbKB_FPMC.Properties.Appearance.Options.UseBackColor = true;
            this.cmbKB_FPMC.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbKB_FPMC.Size = new System.Drawing.Size(138, 21);
            this.cmbKB_FPMC.TabIndex = 35;
            this.cmbKB_FPMC.SelectedIndexChanged += new System.EventHandler(this.cmbKB_FPMC_SelectedIndexChanged);
            // 
            // cmbKB_FPDM
            // 
            this.cmbKB_FPDM.Location = new System.Drawing.Point(368, 23);
            this.cmbKB_FPDM.Name = "cmbKB_FPDM";
            this.cmbKB_FPDM.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.cmbKB_FPDM.Properties.Appearance.Options.UseBackColor = true;
            this.cmbKB_FPDM.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbKB_FPDM.Properties.Mask.EditMask = "\\d{12}|\\d{10}";
            this.cmbKB_FPDM.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.cmbKB_FPDM.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.cmbKB_FPDM.Size = new System.Drawing.Size(130, 21);
            this.cmbKB_FPDM.TabIndex = 24;
            this.cmbKB_FPDM.SelectedIndexChanged += new System.EventHandler(this.cmbKB_FPDM_SelectedIndexChanged);
            this.cmbKB_FPDM.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.cmbFPDM_InvalidValue);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(44, 59);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 12);
            this.label17.TabIndex = 20;
            this.label17.Text = "发票起号：";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(304, 61);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(65, 12);
            this.label16.TabIndex = 18;
            this.label16.Text = "发票止号：";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(304, 28);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(65, 12);
            this.label14.TabIndex = 16;
            this.label14.Text = "发票代码：";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(44, 28);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 14;
            this.label15.Text = "发票名称：";
            // 
            // FPXXSC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Name = "FPXXSC";
            this.Size = new System.Drawing.Size(748, 455);
            this.Load += new System.EventHandler(this.FPXXSC_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tab1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPHM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPFMC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPFSBH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtKPJE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFPMC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtKPRQ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSPFMC.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtLZFPDM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLZFPHM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSPFSBH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFPDM.Properties)).EndInit();
            this.tab2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPZH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFPQH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbKB_FPMC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbKB_FPDM.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnEXIT;
        private System.Windows.Forms.Button btnSC;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tab1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkSFHZ;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtHZYY;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox chkSFMS;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.ComboBoxEdit cmbSPFSBH;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.ComboBoxEdit cmbFPDM;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tab2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel5;
        private DevExpress.XtraEditors.ComboBoxEdit cmbKB_FPDM;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private DevExpress.XtraEditors.DateEdit dtKPRQ;
        private DevExpress.XtraEditors.ComboBoxEdit cmbSPFMC;
        private DevExpress.XtraEditors.ImageComboBoxEdit cmbFPMC;
        private DevExpress.XtraEditors.ImageComboBoxEdit cmbKB_FPMC;
        private System.Windows.Forms.CheckBox chkSFZF;
        private DevExpress.XtraEditors.TextEdit txtKPFMC;
        private DevExpress.XtraEditors.TextEdit txtKPFSBH;
        private DevExpress.XtraEditors.TextEdit txtKPR;
        private DevExpress.XtraEditors.TextEdit txtKPJE;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private DevExpress.XtraEditors.TextEdit txtFPHM;
        private DevExpress.XtraEditors.TextEdit txtFPZH;
        private DevExpress.XtraEditors.TextEdit txtFPQH;
        private DevExpress.XtraEditors.TextEdit txtLZFPDM;
        private DevExpress.XtraEditors.TextEdit txtLZFPHM;
        private System.Windows.Forms.Button btnCon;
    }
}
