namespace PeldaLin.IEDP.FPManagement
{
    partial class FPYJHZ
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.txtNSRSBH = new System.Windows.Forms.TextBox();
            this.txtNSRMC = new System.Windows.Forms.TextBox();
            this.txtFPQH = new System.Windows.Forms.TextBox();
            this.txtFPZH = new System.Windows.Forms.TextBox();
            this.textBox12 = new System.Windows.Forms.TextBox();
            this.textBox13 = new System.Windows.Forms.TextBox();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.textBox15 = new System.Windows.Forms.TextBox();
            this.textBox16 = new System.Windows.Forms.TextBox();
            this.txtZCFS = new System.Windows.Forms.TextBox();
            this.txtZCJE = new System.Windows.Forms.TextBox();
            this.txtZCSE = new System.Windows.Forms.TextBox();
            this.textBox20 = new System.Windows.Forms.TextBox();
            this.textBox21 = new System.Windows.Forms.TextBox();
            this.textBox22 = new System.Windows.Forms.TextBox();
            this.textBox23 = new System.Windows.Forms.TextBox();
            this.txtZFFS = new System.Windows.Forms.TextBox();
            this.txtCZFS = new System.Windows.Forms.TextBox();
            this.txtHXFS = new System.Windows.Forms.TextBox();
            this.txtHJFS = new System.Windows.Forms.TextBox();
            this.txtZFJE = new System.Windows.Forms.TextBox();
            this.txtCZJE = new System.Windows.Forms.TextBox();
            this.txtHXJE = new System.Windows.Forms.TextBox();
            this.txtHJJE = new System.Windows.Forms.TextBox();
            this.txtZFSE = new System.Windows.Forms.TextBox();
            this.txtCZSE = new System.Windows.Forms.TextBox();
            this.txtHXSE = new System.Windows.Forms.TextBox();
            this.txtHJSE = new System.Windows.Forms.TextBox();
            this.btnGen = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.cmbFPDM = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbHZBH = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.txtKPRQ_Z = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtKPRQ_Q = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtNSRSBH
            // 
            this.txtNSRSBH.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtNSRSBH.Font = new System.Drawing.Font("宋体", 9F);
            this.txtNSRSBH.Location = new System.Drawing.Point(127, 132);
            this.txtNSRSBH.Multiline = true;
            this.txtNSRSBH.Name = "txtNSRSBH";
            this.txtNSRSBH.ReadOnly = true;
            this.txtNSRSBH.Size = new System.Drawing.Size(270, 21);
            this.txtNSRSBH.TabIndex = 1;
            // 
            // txtNSRMC
            // 
            this.txtNSRMC.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtNSRMC.Font = new System.Drawing.Font("宋体", 9F);
            this.txtNSRMC.Location = new System.Drawing.Point(515, 132);
            this.txtNSRMC.Multiline = true;
            this.txtNSRMC.Name = "txtNSRMC";
            this.txtNSRMC.ReadOnly = true;
            this.txtNSRMC.Size = new System.Drawing.Size(270, 21);
            this.txtNSRMC.TabIndex = 1;
            // 
            // txtFPQH
            // 
            this.txtFPQH.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtFPQH.Location = new System.Drawing.Point(515, 169);
            this.txtFPQH.Name = "txtFPQH";
            this.txtFPQH.ReadOnly = true;
            this.txtFPQH.Size = new System.Drawing.Size(120, 21);
            this.txtFPQH.TabIndex = 3;
            // 
            // txtFPZH
            // 
            this.txtFPZH.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtFPZH.Location = new System.Drawing.Point(665, 169);
            this.txtFPZH.Name = "txtFPZH";
            this.txtFPZH.Size = new System.Drawing.Size(120, 21);
            this.txtFPZH.TabIndex = 3;
            // 
            // textBox12
            // 
            this.textBox12.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox12.Location = new System.Drawing.Point(3, 16);
            this.textBox12.Name = "textBox12";
            this.textBox12.ReadOnly = true;
            this.textBox12.Size = new System.Drawing.Size(236, 21);
            this.textBox12.TabIndex = 5;
            this.textBox12.Text = "项 目";
            this.textBox12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox13
            // 
            this.textBox13.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox13.Location = new System.Drawing.Point(238, 16);
            this.textBox13.Name = "textBox13";
            this.textBox13.ReadOnly = true;
            this.textBox13.Size = new System.Drawing.Size(100, 21);
            this.textBox13.TabIndex = 6;
            this.textBox13.Text = "份 数";
            this.textBox13.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox14
            // 
            this.textBox14.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox14.Location = new System.Drawing.Point(337, 16);
            this.textBox14.Name = "textBox14";
            this.textBox14.ReadOnly = true;
            this.textBox14.Size = new System.Drawing.Size(188, 21);
            this.textBox14.TabIndex = 7;
            this.textBox14.Text = "金 额";
            this.textBox14.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox15
            // 
            this.textBox15.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox15.Location = new System.Drawing.Point(524, 16);
            this.textBox15.Name = "textBox15";
            this.textBox15.ReadOnly = true;
            this.textBox15.Size = new System.Drawing.Size(229, 21);
            this.textBox15.TabIndex = 8;
            this.textBox15.Text = "税 额";
            this.textBox15.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox16
            // 
            this.textBox16.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox16.Location = new System.Drawing.Point(3, 36);
            this.textBox16.Name = "textBox16";
            this.textBox16.ReadOnly = true;
            this.textBox16.Size = new System.Drawing.Size(236, 21);
            this.textBox16.TabIndex = 9;
            this.textBox16.Text = "正常开具";
            this.textBox16.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZCFS
            // 
            this.txtZCFS.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZCFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtZCFS.ForeColor = System.Drawing.Color.Red;
            this.txtZCFS.Location = new System.Drawing.Point(238, 36);
            this.txtZCFS.Name = "txtZCFS";
            this.txtZCFS.ReadOnly = true;
            this.txtZCFS.Size = new System.Drawing.Size(100, 21);
            this.txtZCFS.TabIndex = 10;
            this.txtZCFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZCJE
            // 
            this.txtZCJE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZCJE.Location = new System.Drawing.Point(337, 36);
            this.txtZCJE.Name = "txtZCJE";
            this.txtZCJE.ReadOnly = true;
            this.txtZCJE.Size = new System.Drawing.Size(188, 21);
            this.txtZCJE.TabIndex = 11;
            this.txtZCJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZCSE
            // 
            this.txtZCSE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZCSE.Location = new System.Drawing.Point(524, 36);
            this.txtZCSE.Name = "txtZCSE";
            this.txtZCSE.ReadOnly = true;
            this.txtZCSE.Size = new System.Drawing.Size(229, 21);
            this.txtZCSE.TabIndex = 12;
            this.txtZCSE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox20
            // 
            this.textBox20.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox20.Location = new System.Drawing.Point(3, 56);
            this.textBox20.Name = "textBox20";
            this.textBox20.ReadOnly = true;
            this.textBox20.Size = new System.Drawing.Size(236, 21);
            this.textBox20.TabIndex = 9;
            this.textBox20.Text = "作废发票";
            this.textBox20.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox21
            // 
            this.textBox21.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox21.Location = new System.Drawing.Point(3, 76);
            this.textBox21.Name = "textBox21";
            this.textBox21.ReadOnly = true;
            this.textBox21.Size = new System.Drawing.Size(236, 21);
            this.textBox21.TabIndex = 9;
            this.textBox21.Text = "红字发票";
            this.textBox21.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox22
            // 
            this.textBox22.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox22.Location = new System.Drawing.Point(3, 96);
            this.textBox22.Name = "textBox22";
            this.textBox22.ReadOnly = true;
            this.textBox22.Size = new System.Drawing.Size(236, 21);
            this.textBox22.TabIndex = 9;
            this.textBox22.Text = "空白剪角作废";
            this.textBox22.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox23
            // 
            this.textBox23.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox23.Location = new System.Drawing.Point(3, 116);
            this.textBox23.Name = "textBox23";
            this.textBox23.ReadOnly = true;
            this.textBox23.Size = new System.Drawing.Size(236, 21);
            this.textBox23.TabIndex = 9;
            this.textBox23.Text = "合计";
            this.textBox23.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZFFS
            // 
            this.txtZFFS.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZFFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtZFFS.ForeColor = System.Drawing.Color.Red;
            this.txtZFFS.Location = new System.Drawing.Point(238, 56);
            this.txtZFFS.Name = "txtZFFS";
            this.txtZFFS.ReadOnly = true;
            this.txtZFFS.Size = new System.Drawing.Size(100, 21);
            this.txtZFFS.TabIndex = 10;
            this.txtZFFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCZFS
            // 
            this.txtCZFS.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtCZFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtCZFS.ForeColor = System.Drawing.Color.Red;
            this.txtCZFS.Location = new System.Drawing.Point(238, 76);
            this.txtCZFS.Name = "txtCZFS";
            this.txtCZFS.ReadOnly = true;
            this.txtCZFS.Size = new System.Drawing.Size(100, 21);
            this.txtCZFS.TabIndex = 10;
            this.txtCZFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHXFS
            // 
            this.txtHXFS.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHXFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtHXFS.ForeColor = System.Drawing.Color.Red;
            this.txtHXFS.Location = new System.Drawing.Point(238, 96);
            this.txtHXFS.Name = "txtHXFS";
            this.txtHXFS.ReadOnly = true;
            this.txtHXFS.Size = new System.Drawing.Size(100, 21);
            this.txtHXFS.TabIndex = 10;
            this.txtHXFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHJFS
            // 
            this.txtHJFS.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHJFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtHJFS.Location = new System.Drawing.Point(238, 116);
            this.txtHJFS.Name = "txtHJFS";
            this.txtHJFS.ReadOnly = true;
            this.txtHJFS.Size = new System.Drawing.Size(100, 21);
            this.txtHJFS.TabIndex = 10;
            this.txtHJFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZFJE
            // 
            this.txtZFJE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZFJE.Location = new System.Drawing.Point(337, 56);
            this.txtZFJE.Name = "txtZFJE";
            this.txtZFJE.ReadOnly = true;
            this.txtZFJE.Size = new System.Drawing.Size(188, 21);
            this.txtZFJE.TabIndex = 11;
            this.txtZFJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCZJE
            // 
            this.txtCZJE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtCZJE.Location = new System.Drawing.Point(337, 76);
            this.txtCZJE.Name = "txtCZJE";
            this.txtCZJE.ReadOnly = true;
            this.txtCZJE.Size = new System.Drawing.Size(188, 21);
            this.txtCZJE.TabIndex = 11;
            this.txtCZJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHXJE
            // 
            this.txtHXJE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHXJE.Location = new System.Drawing.Point(337, 96);
            this.txtHXJE.Name = "txtHXJE";
            this.txtHXJE.ReadOnly = true;
            this.txtHXJE.Size = new System.Drawing.Size(188, 21);
            this.txtHXJE.TabIndex = 11;
            this.txtHXJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHJJE
            // 
            this.txtHJJE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHJJE.Location = new System.Drawing.Point(337, 116);
            this.txtHJJE.Name = "txtHJJE";
            this.txtHJJE.ReadOnly = true;
            this.txtHJJE.Size = new System.Drawing.Size(188, 21);
            this.txtHJJE.TabIndex = 11;
            this.txtHJJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZFSE
            // 
            this.txtZFSE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtZFSE.Location = new System.Drawing.Point(524, 56);
            this.txtZFSE.Name = "txtZFSE";
            this.txtZFSE.ReadOnly = true;
            this.txtZFSE.Size = new System.Drawing.Size(229, 21);
            this.txtZFSE.TabIndex = 12;
            this.txtZFSE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCZSE
            // 
            this.txtCZSE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtCZSE.Location = new System.Drawing.Point(524, 76);
            this.txtCZSE.Name = "txtCZSE";
            this.txtCZSE.ReadOnly = true;
            this.txtCZSE.Size = new System.Drawing.Size(229, 21);
            this.txtCZSE.TabIndex = 12;
            this.txtCZSE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHXSE
            // 
            this.txtHXSE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHXSE.Location = new System.Drawing.Point(524, 96);
            this.txtHXSE.Name = "txtHXSE";
            this.txtHXSE.ReadOnly = true;
            this.txtHXSE.Size = new System.Drawing.Size(229, 21);
            this.txtHXSE.TabIndex = 12;
            this.txtHXSE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHJSE
            // 
            this.txtHJSE.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtHJSE.Location = new System.Drawing.Point(524, 116);
            this.txtHJSE.Name = "txtHJSE";
            this.txtHJSE.ReadOnly = true;
            this.txtHJSE.Size = new System.Drawing.Size(229, 21);
            this.txtHJSE.TabIndex = 12;
            this.txtHJSE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnGen
            // 
            this.btnGen.Location = new System.Drawing.Point(528, 12);
            this.btnGen.Name = "btnGen";
            this.btnGen.Size = new System.Drawing.Size(65, 23);
            this.btnGen.TabIndex = 13;
            this.btnGen.Text = "生成(&C)";
            this.btnGen.UseVisualStyleBackColor = true;
            this.btnGen.Click += new System.EventHandler(this.btnGen_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(603, 11);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(65, 23);
            this.btnSubmit.TabIndex = 13;
            this.btnSubmit.Text = "提交(&S)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(678, 10);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(65, 23);
            this.btnCancle.TabIndex = 13;
            this.btnCancle.Text = "退出(&Q)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // cmbFPDM
            // 
            this.cmbFPDM.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbFPDM.FormattingEnabled = true;
            this.cmbFPDM.Location = new System.Drawing.Point(127, 169);
            this.cmbFPDM.Name = "cmbFPDM";
            this.cmbFPDM.Size = new System.Drawing.Size(270, 20);
            this.cmbFPDM.TabIndex = 14;
            this.cmbFPDM.SelectedIndexChanged += new System.EventHandler(this.cmbFPDM_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.txtHJSE);
            this.panel1.Controls.Add(this.txtHXSE);
            this.panel1.Controls.Add(this.txtCZSE);
            this.panel1.Controls.Add(this.txtZFSE);
            this.panel1.Controls.Add(this.txtZCSE);
            this.panel1.Controls.Add(this.textBox12);
            this.panel1.Controls.Add(this.txtHJJE);
            this.panel1.Controls.Add(this.textBox13);
            this.panel1.Controls.Add(this.txtHXJE);
            this.panel1.Controls.Add(this.textBox14);
            this.panel1.Controls.Add(this.txtCZJE);
            this.panel1.Controls.Add(this.textBox15);
            this.panel1.Controls.Add(this.txtZFJE);
            this.panel1.Controls.Add(this.textBox16);
            this.panel1.Controls.Add(this.txtZCJE);
            this.panel1.Controls.Add(this.textBox20);
            this.panel1.Controls.Add(this.txtHJFS);
            this.panel1.Controls.Add(this.textBox21);
            this.panel1.Controls.Add(this.txtHXFS);
            this.panel1.Controls.Add(this.textBox22);
            this.panel1.Controls.Add(this.txtCZFS);
            this.panel1.Controls.Add(this.textBox23);
            this.panel1.Controls.Add(this.txtZFFS);
            this.panel1.Controls.Add(this.txtZCFS);
            this.panel1.Location = new System.Drawing.Point(32, 236);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(762, 142);
            this.panel1.TabIndex = 15;
            // 
            // cmbHZBH
            // 
            this.cmbHZBH.FormattingEnabled = true;
            this.cmbHZBH.Location = new System.Drawing.Point(257, 12);
            this.cmbHZBH.Name = "cmbHZBH";
            this.cmbHZBH.Size = new System.Drawing.Size(220, 20);
            this.cmbHZBH.TabIndex = 1;
            this.cmbHZBH.SelectedIndexChanged += new System.EventHandler(this.cmbHZBH_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(186, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "汇总清单：";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.btnCancle);
            this.panel2.Controls.Add(this.btnSubmit);
            this.panel2.Controls.Add(this.textBox1);
            this.panel2.Controls.Add(this.btnGen);
            this.panel2.Controls.Add(this.cmbHZBH);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 409);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(810, 181);
            this.panel2.TabIndex = 18;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox1.Location = new System.Drawing.Point(58, 94);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(14, 21);
            this.textBox1.TabIndex = 3;
            this.textBox1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(327, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(169, 19);
            this.label2.TabIndex = 19;
            this.label2.Text = "网络发票验旧清单";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(32, 142);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 20;
            this.label3.Text = "纳税人识别号：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(432, 142);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 21;
            this.label4.Text = "纳税人名称：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(56, 174);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 22;
            this.label5.Text = "发票代码：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(44, 206);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 12);
            this.label6.TabIndex = 23;
            this.label6.Text = "开具日期起：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(433, 206);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 24;
            this.label7.Text = "开具日期止：";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(643, 174);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 12);
            this.label8.TabIndex = 24;
            this.label8.Text = "止";
            // 
            // txtKPRQ_Z
            // 
            this.txtKPRQ_Z.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtKPRQ_Z.Location = new System.Drawing.Point(515, 202);
            this.txtKPRQ_Z.Name = "txtKPRQ_Z";
            this.txtKPRQ_Z.ReadOnly = true;
            this.txtKPRQ_Z.Size = new System.Drawing.Size(270, 21);
            this.txtKPRQ_Z.TabIndex = 3;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Location = new System.Drawing.Point(444, 174);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 24;
            this.label9.Text = "发票号码：";
            // 
            // txtKPRQ_Q
            // 
            this.txtKPRQ_Q.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtKPRQ_Q.Location = new System.Drawing.Point(127, 202);
            this.txtKPRQ_Q.Name = "txtKPRQ_Q";
            this.txtKPRQ_Q.ReadOnly = true;
            this.txtKPRQ_Q.Size = new System.Drawing.Size(270, 21);
            this.txtKPRQ_Q.TabIndex = 3;
            // 
            // FPYJHZ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(810, 590);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtFPZH);
            this.Controls.Add(this.txtKPRQ_Q);
            this.Controls.Add(this.txtKPRQ_Z);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtFPQH);
            this.Controls.Add(this.cmbFPDM);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.txtNSRMC);
            this.Controls.Add(this.txtNSRSBH);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FPYJHZ";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "发票验旧汇总";
            this.Load += new System.EventHandler(this.FPYJHZ_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtNSRSBH;
        private System.Windows.Forms.TextBox txtNSRMC;
        private System.Windows.Forms.TextBox txtFPQH;
        private System.Windows.Forms.TextBox txtFPZH;
        private System.Windows.Forms.TextBox textBox12;
        private System.Windows.Forms.TextBox textBox13;
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.TextBox textBox15;
        private System.Windows.Forms.TextBox textBox16;
        private System.Windows.Forms.TextBox txtZCFS;
        private System.Windows.Forms.TextBox txtZCJE;
        private System.Windows.Forms.TextBox txtZCSE;
        private System.Windows.Forms.TextBox textBox20;
        private System.Windows.Forms.TextBox textBox21;
        private System.Windows.Forms.TextBox textBox22;
        private System.Windows.Forms.TextBox textBox23;
        private System.Windows.Forms.TextBox txtZFFS;
        private System.Windows.Forms.TextBox txtCZFS;
        private System.Windows.Forms.TextBox txtHXFS;
        private System.Windows.Forms.TextBox txtHJFS;
        private System.Windows.Forms.TextBox txtZFJE;
        private System.Windows.Forms.TextBox txtCZJE;
        private System.Windows.Forms.TextBox txtHXJE;
        private System.Windows.Forms.TextBox txtHJJE;
        private System.Windows.Forms.TextBox txtZFSE;
        private System.Windows.Forms.TextBox txtCZSE;
        private System.Windows.Forms.TextBox txtHXSE;
        private System.Windows.Forms.TextBox txtHJSE;
        private System.Windows.Forms.Button btnGen;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.ComboBox cmbFPDM;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbHZBH;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtKPRQ_Z;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtKPRQ_Q;
    }
}
