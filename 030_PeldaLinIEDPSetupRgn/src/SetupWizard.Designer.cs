namespace PeldaLin.IEDP.SetupRgn
{
    partial class SetupWizard
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupWizard));
            this.marqueeProgressBarControl1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.initWizard = new Wizards.Wizard();
            this.pageStart = new Wizards.WizardPage();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pageFinish = new Wizards.WizardPage();
            this.pgBarXXX = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pageNsrxx = new Wizards.WizardPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtNsrsbh = new System.Windows.Forms.TextBox();
            this.txtNsrmc = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.pageTxmm = new Wizards.WizardPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panNSRXX = new System.Windows.Forms.Panel();
            this.LxCheckBox = new System.Windows.Forms.CheckBox();
            this.ZxCheckBox = new System.Windows.Forms.CheckBox();
            this.txtZCM = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.txtNSRMCZC = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.labNSRSBH = new System.Windows.Forms.Label();
            this.txtNSRSBHZC = new System.Windows.Forms.TextBox();
            this.cmbRZFS = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.initWizard.SuspendLayout();
            this.pageStart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pageFinish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgBarXXX.Properties)).BeginInit();
            this.pageNsrxx.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.pageTxmm.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panNSRXX.SuspendLayout();
            this.SuspendLayout();
            // 
            // marqueeProgressBarControl1
            // 
            this.marqueeProgressBarControl1.EditValue = 0;
            this.marqueeProgressBarControl1.Location = new System.Drawing.Point(0, 0);
            this.marqueeProgressBarControl1.Name = "marqueeProgressBarControl1";
            this.marqueeProgressBarControl1.Properties.ProgressAnimationMode = DevExpress.Utils.Drawing.ProgressAnimationMode.Default;
            this.marqueeProgressBarControl1.Properties.Stopped = false;
            this.marqueeProgressBarControl1.Size = new System.Drawing.Size(100, 18);
            this.marqueeProgressBarControl1.TabIndex = 0;
            this.marqueeProgressBarControl1.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // initWizard
            // 
            this.initWizard.Controls.Add(this.pageTxmm);
            this.initWizard.Controls.Add(this.pageStart);
            this.initWizard.Controls.Add(this.pageFinish);
            this.initWizard.Controls.Add(this.pageNsrxx);
            this.initWizard.HeaderImage = global::SetupRgn.Properties.Resources.logotop;
            this.initWizard.Location = new System.Drawing.Point(0, 0);
            this.initWizard.Name = "initWizard";
            this.initWizard.Pages.AddRange(new Wizards.WizardPage[] {
            this.pageStart,
            this.pageTxmm,
            this.pageFinish});
            this.initWizard.Size = new System.Drawing.Size(428, 399);
            this.initWizard.TabIndex = 0;
            this.initWizard.WelcomeImage = global::SetupRgn.Properties.Resources.logol;
            this.initWizard.BeforeSwitchPages += new Wizards.Wizard.BeforeSwitchPagesEventHandler(this.initWizard_BeforeSwitchPages);
            this.initWizard.AfterSwitchPages += new Wizards.Wizard.AfterSwitchPagesEventHandler(this.initWizard_AfterSwitchPages);
            this.initWizard.Cancel += new System.ComponentModel.CancelEventHandler(this.initWizard_Cancel);
            this.initWizard.Finish += new System.EventHandler(this.initWizard_Finish);
            // 
            // pageStart
            // 
            this.pageStart.BackColor = System.Drawing.SystemColors.Control;
            this.pageStart.Controls.Add(this.label7);
            this.pageStart.Controls.Add(this.label6);
            this.pageStart.Controls.Add(this.label3);
            this.pageStart.Controls.Add(this.label2);
            this.pageStart.Controls.Add(this.label1);
            this.pageStart.Controls.Add(this.pictureBox1);
            this.pageStart.Location = new System.Drawing.Point(0, 0);
            this.pageStart.Name = "pageStart";
            this.pageStart.Size = new System.Drawing.Size(428, 351);
            this.pageStart.Style = Wizards.WizardPageStyle.Custom;
            this.pageStart.TabIndex = 11;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(212, 126);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 5;
            this.label7.Text = "纳税人信息、";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(212, 151);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 12);
            this.label6.TabIndex = 4;
            this.label6.Text = "认证方式的设置，";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(212, 177);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(149, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "请点击“下一步”继续……";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(212, 103);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "下面进行网络参数、";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(212, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "欢迎您使用网络发票软件。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SetupRgn.Properties.Resources.logol;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(170, 372);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pageFinish
            // 
            this.pageFinish.BackColor = System.Drawing.SystemColors.Control;
            this.pageFinish.Controls.Add(this.pgBarXXX);
            this.pageFinish.Controls.Add(this.lblInfo);
            this.pageFinish.Location = new System.Drawing.Point(0, 0);
            this.pageFinish.Name = "pageFinish";
            this.pageFinish.Size = new System.Drawing.Size(432, 355);
            this.pageFinish.Style = Wizards.WizardPageStyle.Finish;
            this.pageFinish.TabIndex = 15;
            // 
            // pgBarXXX
            // 
            this.pgBarXXX.EditValue = 0;
            this.pgBarXXX.Location = new System.Drawing.Point(176, 98);
            this.pgBarXXX.Name = "pgBarXXX";
            this.pgBarXXX.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.pgBarXXX.Properties.ProgressAnimationMode = DevExpress.Utils.Drawing.ProgressAnimationMode.Default;
            this.pgBarXXX.Properties.Stopped = false;
            this.pgBarXXX.Size = new System.Drawing.Size(255, 18);
            this.pgBarXXX.TabIndex = 4;
            this.pgBarXXX.TabStop = false;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblInfo.Location = new System.Drawing.Point(192, 59);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(57, 12);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "提示信息";
            this.lblInfo.Visible = false;
            // 
            // pageNsrxx
            // 
            this.pageNsrxx.Controls.Add(this.groupBox2);
            this.pageNsrxx.Location = new System.Drawing.Point(0, 0);
            this.pageNsrxx.Name = "pageNsrxx";
            this.pageNsrxx.Size = new System.Drawing.Size(480, 403);
            this.pageNsrxx.TabIndex = 13;
            this.pageNsrxx.Title = "设置纳税人信息";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtNsrsbh);
            this.groupBox2.Controls.Add(this.txtNsrmc);
            this.groupBox2.Controls.Add(this.label24);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Location = new System.Drawing.Point(20, 87);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(436, 303);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "纳税人信息设置";
            // 
            // txtNsrsbh
            // 
            this.txtNsrsbh.Location = new System.Drawing.Point(141, 111);
            this.txtNsrsbh.Name = "txtNsrsbh";
            this.txtNsrsbh.Size = new System.Drawing.Size(245, 21);
            this.txtNsrsbh.TabIndex = 0;
            this.txtNsrsbh.TextChanged += new System.EventHandler(this.txtNsrsbh_TextChanged);
            // 
            // txtNsrmc
            // 
            this.txtNsrmc.Location = new System.Drawing.Point(141, 157);
            this.txtNsrmc.Name = "txtNsrmc";
            this.txtNsrmc.Size = new System.Drawing.Size(245, 21);
            this.txtNsrmc.TabIndex = 1;
            this.txtNsrmc.TextChanged += new System.EventHandler(this.txtNsrmc_TextChanged);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(46, 159);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(77, 12);
            this.label24.TabIndex = 25;
            this.label24.Text = "纳税人名称：";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(13, 114);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(113, 12);
            this.label13.TabIndex = 24;
            this.label13.Text = "纳税人电子档案号：";
            // 
            // pageTxmm
            // 
            this.pageTxmm.Controls.Add(this.groupBox1);
            this.pageTxmm.Location = new System.Drawing.Point(0, 0);
            this.pageTxmm.Name = "pageTxmm";
            this.pageTxmm.Size = new System.Drawing.Size(428, 351);
            this.pageTxmm.TabIndex = 16;
            this.pageTxmm.Title = "开票点注册";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panNSRXX);
            this.groupBox1.Controls.Add(this.cmbRZFS);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Location = new System.Drawing.Point(25, 83);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(436, 317);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "认证注册";
            // 
            // panNSRXX
            // 
            this.panNSRXX.Controls.Add(this.LxCheckBox);
            this.panNSRXX.Controls.Add(this.ZxCheckBox);
            this.panNSRXX.Controls.Add(this.txtZCM);
            this.panNSRXX.Controls.Add(this.label17);
            this.panNSRXX.Controls.Add(this.label18);
            this.panNSRXX.Controls.Add(this.txtNSRMCZC);
            this.panNSRXX.Controls.Add(this.label16);
            this.panNSRXX.Controls.Add(this.labNSRSBH);
            this.panNSRXX.Controls.Add(this.txtNSRSBHZC);
            this.panNSRXX.Location = new System.Drawing.Point(15, 48);
            this.panNSRXX.Name = "panNSRXX";
            this.panNSRXX.Size = new System.Drawing.Size(374, 217);
            this.panNSRXX.TabIndex = 14;
            // 
            // LxCheckBox
            // 
            this.LxCheckBox.AutoSize = true;
            this.LxCheckBox.Location = new System.Drawing.Point(181, 166);
            this.LxCheckBox.Name = "LxCheckBox";
            this.LxCheckBox.Size = new System.Drawing.Size(48, 16);
            this.LxCheckBox.TabIndex = 19;
            this.LxCheckBox.Text = "离线";
            this.LxCheckBox.UseVisualStyleBackColor = true;
            this.LxCheckBox.Visible = false;
            this.LxCheckBox.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // ZxCheckBox
            // 
            this.ZxCheckBox.AutoSize = true;
            this.ZxCheckBox.Checked = true;
            this.ZxCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ZxCheckBox.Location = new System.Drawing.Point(96, 166);
            this.ZxCheckBox.Name = "ZxCheckBox";
            this.ZxCheckBox.Size = new System.Drawing.Size(48, 16);
            this.ZxCheckBox.TabIndex = 18;
            this.ZxCheckBox.Text = "在线";
            this.ZxCheckBox.UseVisualStyleBackColor = true;
            this.ZxCheckBox.Visible = false;
            this.ZxCheckBox.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // txtZCM
            // 
            this.txtZCM.Location = new System.Drawing.Point(96, 128);
            this.txtZCM.Name = "txtZCM";
            this.txtZCM.PasswordChar = '*';
            this.txtZCM.Size = new System.Drawing.Size(278, 21);
            this.txtZCM.TabIndex = 17;
            this.txtZCM.TextChanged += new System.EventHandler(this.txtZCM_TextChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(26, 170);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 12);
            this.label17.TabIndex = 6;
            this.label17.Text = "开具方式：";
            this.label17.Visible = false;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(37, 133);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(53, 12);
            this.label18.TabIndex = 16;
            this.label18.Text = "注册码：";
            // 
            // txtNSRMCZC
            // 
            this.txtNSRMCZC.Location = new System.Drawing.Point(96, 73);
            this.txtNSRMCZC.Name = "txtNSRMCZC";
            this.txtNSRMCZC.Size = new System.Drawing.Size(278, 21);
            this.txtNSRMCZC.TabIndex = 5;
            this.txtNSRMCZC.TextChanged += new System.EventHandler(this.txtNSRMCZC_TextChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(14, 77);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(77, 12);
            this.label16.TabIndex = 4;
            this.label16.Text = "纳税人名称：";
            // 
            // labNSRSBH
            // 
            this.labNSRSBH.AutoSize = true;
            this.labNSRSBH.Location = new System.Drawing.Point(4, 20);
            this.labNSRSBH.Name = "labNSRSBH";
            this.labNSRSBH.Size = new System.Drawing.Size(89, 12);
            this.labNSRSBH.TabIndex = 2;
            this.labNSRSBH.Text = "纳税人识别号：";
            // 
            // txtNSRSBHZC
            // 
            this.txtNSRSBHZC.Location = new System.Drawing.Point(96, 16);
            this.txtNSRSBHZC.Name = "txtNSRSBHZC";
            this.txtNSRSBHZC.Size = new System.Drawing.Size(278, 21);
            this.txtNSRSBHZC.TabIndex = 3;
            this.txtNSRSBHZC.TextChanged += new System.EventHandler(this.txtNSRSBHZC_TextChanged);
            // 
            // cmbRZFS
            // 
            this.cmbRZFS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRZFS.FormattingEnabled = true;
            this.cmbRZFS.Location = new System.Drawing.Point(115, 29);
            this.cmbRZFS.Name = "cmbRZFS";
            this.cmbRZFS.Size = new System.Drawing.Size(274, 20);
            this.cmbRZFS.TabIndex = 13;
            this.cmbRZFS.Visible = false;
            this.cmbRZFS.SelectedIndexChanged += new System.EventHandler(this.cmbRZFS_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(39, 33);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 12;
            this.label15.Text = "认证方式：";
            this.label15.Visible = false;
            // 
            // SetupWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(428, 399);
            this.ControlBox = false;
            this.Controls.Add(this.initWizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetupWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统初始化";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SetupWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.initWizard.ResumeLayout(false);
            this.pageStart.ResumeLayout(false);
            this.pageStart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pageFinish.ResumeLayout(false);
            this.pageFinish.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pgBarXXX.Properties)).EndInit();
            this.pageNsrxx.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.pageTxmm.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panNSRXX.ResumeLayout(false);
            this.panNSRXX.PerformLayout();
            this.ResumeLayout(false);
        }

        private Wizards.Wizard initWizard;
        private Wizards.WizardPage pageStart;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Wizards.WizardPage pageNsrxx;
        private Wizards.WizardPage pageFinish;
        private System.Windows.Forms.Label lblInfo;
        private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgressBarControl1;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtNsrsbh;
        private System.Windows.Forms.TextBox txtNsrmc;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private Wizards.WizardPage pageTxmm;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtNSRSBHZC;
        private System.Windows.Forms.Label labNSRSBH;
        private System.Windows.Forms.ComboBox cmbRZFS;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Panel panNSRXX;
        private DevExpress.XtraEditors.MarqueeProgressBarControl pgBarXXX;
        private System.Windows.Forms.TextBox txtZCM;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtNSRMCZC;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox LxCheckBox;
        private System.Windows.Forms.CheckBox ZxCheckBox;
    }
}
