namespace PeldaLin.IEDP.FPManagement
{
    partial class HTXX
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
            this.cmbHYFL = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFKDWSBH = new DevExpress.XtraEditors.TextEdit();
            this.txtHTSM = new DevExpress.XtraEditors.TextEdit();
            this.txtFKDWMC = new DevExpress.XtraEditors.TextEdit();
            this.txtHTBH = new DevExpress.XtraEditors.TextEdit();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbQYSJ = new DevExpress.XtraEditors.DateEdit();
            this.txtHTJE = new DevExpress.XtraEditors.TextEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.meBZ = new DevExpress.XtraEditors.MemoEdit();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.cmbLYSJ = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbHYFL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFKDWSBH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTSM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFKDWMC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTBH.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbQYSJ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTJE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meBZ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLYSJ.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbHYFL
            // 
            this.cmbHYFL.Location = new System.Drawing.Point(126, 31);
            this.cmbHYFL.Name = "cmbHYFL";
            this.cmbHYFL.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbHYFL.Size = new System.Drawing.Size(365, 21);
            this.cmbHYFL.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(61, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 59;
            this.label2.Text = "行业名称:";
            // 
            // txtFKDWSBH
            // 
            this.txtFKDWSBH.Location = new System.Drawing.Point(126, 175);
            this.txtFKDWSBH.Name = "txtFKDWSBH";
            this.txtFKDWSBH.Size = new System.Drawing.Size(365, 21);
            this.txtFKDWSBH.TabIndex = 4;
            // 
            // txtHTSM
            // 
            this.txtHTSM.Location = new System.Drawing.Point(126, 103);
            this.txtHTSM.Name = "txtHTSM";
            this.txtHTSM.Size = new System.Drawing.Size(365, 21);
            this.txtHTSM.TabIndex = 2;
            // 
            // txtFKDWMC
            // 
            this.txtFKDWMC.Location = new System.Drawing.Point(126, 139);
            this.txtFKDWMC.Name = "txtFKDWMC";
            this.txtFKDWMC.Size = new System.Drawing.Size(365, 21);
            this.txtFKDWMC.TabIndex = 3;
            // 
            // txtHTBH
            // 
            this.txtHTBH.Location = new System.Drawing.Point(126, 67);
            this.txtHTBH.Name = "txtHTBH";
            this.txtHTBH.Size = new System.Drawing.Size(365, 21);
            this.txtHTBH.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(25, 180);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 12);
            this.label6.TabIndex = 64;
            this.label6.Text = "付款单位识别号:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(61, 108);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 12);
            this.label5.TabIndex = 63;
            this.label5.Text = "合同说明:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(37, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 12);
            this.label4.TabIndex = 62;
            this.label4.Text = "付款单位名称:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(61, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 61;
            this.label3.Text = "合同编号:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(61, 216);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 70;
            this.label1.Text = "签约时间:";
            // 
            // cmbQYSJ
            // 
            this.cmbQYSJ.EditValue = null;
            this.cmbQYSJ.Location = new System.Drawing.Point(126, 211);
            this.cmbQYSJ.Name = "cmbQYSJ";
            this.cmbQYSJ.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbQYSJ.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbQYSJ.Size = new System.Drawing.Size(365, 21);
            this.cmbQYSJ.TabIndex = 5;
            // 
            // txtHTJE
            // 
            this.txtHTJE.Location = new System.Drawing.Point(126, 247);
            this.txtHTJE.Name = "txtHTJE";
            this.txtHTJE.Size = new System.Drawing.Size(141, 21);
            this.txtHTJE.TabIndex = 6;
            this.txtHTJE.TextChanged += new System.EventHandler(this.txtHTJE_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(61, 252);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 70;
            this.label7.Text = "合同金额:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(288, 252);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(59, 12);
            this.label8.TabIndex = 70;
            this.label8.Text = "履约时间:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(84, 284);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(35, 12);
            this.label9.TabIndex = 70;
            this.label9.Text = "备注:";
            // 
            // meBZ
            // 
            this.meBZ.Location = new System.Drawing.Point(126, 283);
            this.meBZ.Name = "meBZ";
            this.meBZ.Size = new System.Drawing.Size(365, 96);
            this.meBZ.TabIndex = 8;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.Red;
            this.label10.Location = new System.Drawing.Point(49, 216);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(11, 12);
            this.label10.TabIndex = 70;
            this.label10.Text = "*";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.ForeColor = System.Drawing.Color.Red;
            this.label11.Location = new System.Drawing.Point(13, 180);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(11, 12);
            this.label11.TabIndex = 70;
            this.label11.Text = "*";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.ForeColor = System.Drawing.Color.Red;
            this.label12.Location = new System.Drawing.Point(25, 144);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(11, 12);
            this.label12.TabIndex = 70;
            this.label12.Text = "*";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.Color.Red;
            this.label13.Location = new System.Drawing.Point(49, 108);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(11, 12);
            this.label13.TabIndex = 70;
            this.label13.Text = "*";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ForeColor = System.Drawing.Color.Red;
            this.label14.Location = new System.Drawing.Point(49, 72);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(11, 12);
            this.label14.TabIndex = 70;
            this.label14.Text = "*";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.ForeColor = System.Drawing.Color.Red;
            this.label15.Location = new System.Drawing.Point(49, 36);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(11, 12);
            this.label15.TabIndex = 70;
            this.label15.Text = "*";
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(267, 407);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(65, 23);
            this.btnExit.TabIndex = 10;
            this.btnExit.Text = "退出(&Q)";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(190, 407);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(65, 23);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cmbLYSJ
            // 
            this.cmbLYSJ.Location = new System.Drawing.Point(350, 247);
            this.cmbLYSJ.Name = "cmbLYSJ";
            this.cmbLYSJ.Size = new System.Drawing.Size(141, 21);
            this.cmbLYSJ.TabIndex = 7;
            // 
            // HTXX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(507, 457);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.meBZ);
            this.Controls.Add(this.cmbLYSJ);
            this.Controls.Add(this.txtHTJE);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbQYSJ);
            this.Controls.Add(this.txtFKDWSBH);
            this.Controls.Add(this.txtHTSM);
            this.Controls.Add(this.txtFKDWMC);
            this.Controls.Add(this.txtHTBH);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbHYFL);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "HTXX";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "合同信息";
            this.Load += new System.EventHandler(this.HTXX_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cmbHYFL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFKDWSBH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTSM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFKDWMC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTBH.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbQYSJ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHTJE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meBZ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLYSJ.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.ImageComboBoxEdit cmbHYFL;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.TextEdit txtFKDWSBH;
        private DevExpress.XtraEditors.TextEdit txtHTSM;
        private DevExpress.XtraEditors.TextEdit txtFKDWMC;
        private DevExpress.XtraEditors.TextEdit txtHTBH;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.DateEdit cmbQYSJ;
        private DevExpress.XtraEditors.TextEdit txtHTJE;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private DevExpress.XtraEditors.MemoEdit meBZ;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnSave;
        private DevExpress.XtraEditors.TextEdit cmbLYSJ;
    }
}
