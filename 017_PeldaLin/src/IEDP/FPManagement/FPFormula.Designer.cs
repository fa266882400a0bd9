namespace PeldaLin.IEDP.FPManagement
{
    partial class FPFormula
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
            this.tvItems = new System.Windows.Forms.TreeView();
            this.pnlItems = new System.Windows.Forms.Panel();
            this.gpOperator = new System.Windows.Forms.GroupBox();
            this.btnNumUpper = new System.Windows.Forms.Button();
            this.btnAvg = new System.Windows.Forms.Button();
            this.btnSum = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnDivide = new System.Windows.Forms.Button();
            this.btnMultiply = new System.Windows.Forms.Button();
            this.btnSubstract = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.gbGrid = new System.Windows.Forms.GroupBox();
            this.flpGrid = new System.Windows.Forms.FlowLayoutPanel();
            this.gbPM = new System.Windows.Forms.GroupBox();
            this.flpPM = new System.Windows.Forms.FlowLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbxFormula = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new System.Windows.Forms.Button();
            this.lbxGridCell = new DevExpress.XtraEditors.ListBoxControl();
            this.pnlItems.SuspendLayout();
            this.gpOperator.SuspendLayout();
            this.gbGrid.SuspendLayout();
            this.gbPM.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbxFormula.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxGridCell)).BeginInit();
            this.SuspendLayout();
            // 
            // tvItems
            // 
            this.tvItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tvItems.FullRowSelect = true;
            this.tvItems.HideSelection = false;
            this.tvItems.HotTracking = true;
            this.tvItems.Location = new System.Drawing.Point(1, 2);
            this.tvItems.Name = "tvItems";
            this.tvItems.Size = new System.Drawing.Size(135, 538);
            this.tvItems.TabIndex = 0;
            this.tvItems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvItems_AfterSelect);
            this.tvItems.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvItems_BeforeSelect);
            // 
            // pnlItems
            // 
            this.pnlItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlItems.BackColor = System.Drawing.Color.Transparent;
            this.pnlItems.Controls.Add(this.gpOperator);
            this.pnlItems.Controls.Add(this.gbGrid);
            this.pnlItems.Controls.Add(this.gbPM);
            this.pnlItems.Location = new System.Drawing.Point(143, 2);
            this.pnlItems.Name = "pnlItems";
            this.pnlItems.Size = new System.Drawing.Size(579, 409);
            this.pnlItems.TabIndex = 1;
            // 
            // gpOperator
            // 
            this.gpOperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpOperator.Controls.Add(this.btnNumUpper);
            this.gpOperator.Controls.Add(this.btnAvg);
            this.gpOperator.Controls.Add(this.btnSum);
            this.gpOperator.Controls.Add(this.btnReset);
            this.gpOperator.Controls.Add(this.btnDivide);
            this.gpOperator.Controls.Add(this.btnMultiply);
            this.gpOperator.Controls.Add(this.btnSubstract);
            this.gpOperator.Controls.Add(this.btnAdd);
            this.gpOperator.Location = new System.Drawing.Point(0, 345);
            this.gpOperator.Name = "gpOperator";
            this.gpOperator.Size = new System.Drawing.Size(576, 55);
            this.gpOperator.TabIndex = 2;
            this.gpOperator.TabStop = false;
            this.gpOperator.Text = "运算符";
            // 
            // btnNumUpper
            // 
            this.btnNumUpper.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnNumUpper.Location = new System.Drawing.Point(418, 20);
            this.btnNumUpper.Name = "btnNumUpper";
            this.btnNumUpper.Size = new System.Drawing.Size(64, 23);
            this.btnNumUpper.TabIndex = 7;
            this.btnNumUpper.Text = "数字大写";
            this.btnNumUpper.UseVisualStyleBackColor = true;
            this.btnNumUpper.Click += new System.EventHandler(this.btnNumUpper_Click);
            // 
            // btnAvg
            // 
            this.btnAvg.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAvg.Location = new System.Drawing.Point(340, 20);
            this.btnAvg.Name = "btnAvg";
            this.btnAvg.Size = new System.Drawing.Size(64, 23);
            this.btnAvg.TabIndex = 6;
            this.btnAvg.Text = "平均值↓";
            this.btnAvg.UseVisualStyleBackColor = true;
            this.btnAvg.Click += new System.EventHandler(this.btnAvg_Click);
            // 
            // btnSum
            // 
            this.btnSum.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSum.Location = new System.Drawing.Point(262, 20);
            this.btnSum.Name = "btnSum";
            this.btnSum.Size = new System.Drawing.Size(64, 23);
            this.btnSum.TabIndex = 5;
            this.btnSum.Text = "合计↓";
            this.btnSum.UseVisualStyleBackColor = true;
            this.btnSum.Click += new System.EventHandler(this.btnSum_Click);
            // 
            // btnReset
            // 
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnReset.Location = new System.Drawing.Point(496, 20);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(68, 23);
            this.btnReset.TabIndex = 4;
            this.btnReset.Text = "清空";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnDivide
            // 
            this.btnDivide.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDivide.Location = new System.Drawing.Point(198, 20);
            this.btnDivide.Name = "btnDivide";
            this.btnDivide.Size = new System.Drawing.Size(50, 23);
            this.btnDivide.TabIndex = 3;
            this.btnDivide.Text = "除";
            this.btnDivide.UseVisualStyleBackColor = true;
            this.btnDivide.Click += new System.EventHandler(this.btnDivide_Click);
            // 
            // btnMultiply
            // 
            this.btnMultiply.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnMultiply.Location = new System.Drawing.Point(134, 20);
            this.btnMultiply.Name = "btnMultiply";
            this.btnMultiply.Size = new System.Drawing.Size(50, 23);
            this.btnMultiply.TabIndex = 2;
            this.btnMultiply.Text = "乘";
            this.btnMultiply.UseVisualStyleBackColor = true;
            this.btnMultiply.Click += new System.EventHandler(this.btnMultiply_Click);
            // 
            // btnSubstract
            // 
            this.btnSubstract.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSubstract.Location = new System.Drawing.Point(70, 20);
            this.btnSubstract.Name = "btnSubstract";
            this.btnSubstract.Size = new System.Drawing.Size(50, 23);
            this.btnSubstract.TabIndex = 1;
            this.btnSubstract.Text = "减";
            this.btnSubstract.UseVisualStyleBackColor = true;
            this.btnSubstract.Click += new System.EventHandler(this.btnSubstract_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAdd.Location = new System.Drawing.Point(6, 20);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(50, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "加";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // gbGrid
            // 
            this.gbGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbGrid.AutoSize = true;
            this.gbGrid.Controls.Add(this.flpGrid);
            this.gbGrid.Location = new System.Drawing.Point(0, 222);
            this.gbGrid.Name = "gbGrid";
            this.gbGrid.Size = new System.Drawing.Size(576, 117);
            this.gbGrid.TabIndex = 1;
            this.gbGrid.TabStop = false;
            this.gbGrid.Text = "表格列";
            // 
            // flpGrid
            // 
            this.flpGrid.BackColor = System.Drawing.Color.Transparent;
            this.flpGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpGrid.Location = new System.Drawing.Point(3, 17);
            this.flpGrid.Name = "flpGrid";
            this.flpGrid.Size = new System.Drawing.Size(570, 97);
            this.flpGrid.TabIndex = 1;
            // 
            // gbPM
            // 
            this.gbPM.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbPM.AutoSize = true;
            this.gbPM.BackColor = System.Drawing.Color.Transparent;
            this.gbPM.Controls.Add(this.flpPM);
            this.gbPM.Location = new System.Drawing.Point(0, 4);
            this.gbPM.Name = "gbPM";
            this.gbPM.Size = new System.Drawing.Size(576, 212);
            this.gbPM.TabIndex = 0;
            this.gbPM.TabStop = false;
            this.gbPM.Text = "票面元素";
            // 
            // flpPM
            // 
            this.flpPM.AutoScroll = true;
            this.flpPM.BackColor = System.Drawing.Color.Transparent;
            this.flpPM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpPM.Location = new System.Drawing.Point(3, 17);
            this.flpPM.Name = "flpPM";
            this.flpPM.Size = new System.Drawing.Size(570, 192);
            this.flpPM.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.tbxFormula);
            this.panel2.Location = new System.Drawing.Point(143, 417);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(579, 94);
            this.panel2.TabIndex = 2;
            // 
            // tbxFormula
            // 
            this.tbxFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbxFormula.Location = new System.Drawing.Point(0, 0);
            this.tbxFormula.Name = "tbxFormula";
            this.tbxFormula.Size = new System.Drawing.Size(579, 94);
            this.tbxFormula.TabIndex = 0;
            this.tbxFormula.TextChanged += new System.EventHandler(this.tbxFormula_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Location = new System.Drawing.Point(632, 517);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "关闭(&Q)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lbxGridCell
            // 
            this.lbxGridCell.ItemHeight = 12;
            this.lbxGridCell.Location = new System.Drawing.Point(453, 403);
            this.lbxGridCell.Name = "lbxGridCell";
            this.lbxGridCell.Size = new System.Drawing.Size(193, 134);
            this.lbxGridCell.TabIndex = 7;
            this.lbxGridCell.Visible = false;
            this.lbxGridCell.DoubleClick += new System.EventHandler(this.lbxGridCell_DoubleClick);
            // 
            // FPFormula
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(734, 554);
            this.Controls.Add(this.lbxGridCell);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pnlItems);
            this.Controls.Add(this.tvItems);
            this.MinimumSize = new System.Drawing.Size(740, 579);
            this.Name = "FPFormula";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "编辑公式";
            this.Load += new System.EventHandler(this.FPFormula_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FPFormula_FormClosing);
            this.pnlItems.ResumeLayout(false);
            this.pnlItems.PerformLayout();
            this.gpOperator.ResumeLayout(false);
            this.gbGrid.ResumeLayout(false);
            this.gbPM.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbxFormula.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxGridCell)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TreeView tvItems;
        private System.Windows.Forms.Panel pnlItems;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.MemoEdit tbxFormula;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox gpOperator;
        private System.Windows.Forms.GroupBox gbGrid;
        private System.Windows.Forms.GroupBox gbPM;
        private System.Windows.Forms.FlowLayoutPanel flpGrid;
        private System.Windows.Forms.FlowLayoutPanel flpPM;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDivide;
        private System.Windows.Forms.Button btnMultiply;
        private System.Windows.Forms.Button btnSubstract;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnAvg;
        private System.Windows.Forms.Button btnSum;
        private DevExpress.XtraEditors.ListBoxControl lbxGridCell;
        private System.Windows.Forms.Button btnNumUpper;
    }
}
