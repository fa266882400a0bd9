namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    partial class FrmDbFileList
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dPickStart = new System.Windows.Forms.DateTimePicker();
            this.dPickEnd = new System.Windows.Forms.DateTimePicker();
            this.combDateType = new System.Windows.Forms.ComboBox();
            this.btnShowLog = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgView = new System.Windows.Forms.DataGridView();
            this.serial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.backupTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.backupPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgView)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "备份日期：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(171, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "从：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(317, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "到：";
            // 
            // dPickStart
            // 
            this.dPickStart.Enabled = false;
            this.dPickStart.Location = new System.Drawing.Point(200, 29);
            this.dPickStart.Name = "dPickStart";
            this.dPickStart.Size = new System.Drawing.Size(109, 21);
            this.dPickStart.TabIndex = 1;
            // 
            // dPickEnd
            // 
            this.dPickEnd.Enabled = false;
            this.dPickEnd.Location = new System.Drawing.Point(345, 28);
            this.dPickEnd.Name = "dPickEnd";
            this.dPickEnd.Size = new System.Drawing.Size(109, 21);
            this.dPickEnd.TabIndex = 1;
            // 
            // combDateType
            // 
            this.combDateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combDateType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.combDateType.FormattingEnabled = true;
            this.combDateType.Location = new System.Drawing.Point(76, 29);
            this.combDateType.Name = "combDateType";
            this.combDateType.Size = new System.Drawing.Size(78, 20);
            this.combDateType.TabIndex = 2;
            this.combDateType.SelectedIndexChanged += new System.EventHandler(this.combDateType_SelectedIndexChanged);
            // 
            // btnShowLog
            // 
            this.btnShowLog.Location = new System.Drawing.Point(493, 26);
            this.btnShowLog.Name = "btnShowLog";
            this.btnShowLog.Size = new System.Drawing.Size(83, 23);
            this.btnShowLog.TabIndex = 3;
            this.btnShowLog.Text = "查询备份(&S)";
            this.btnShowLog.UseVisualStyleBackColor = true;
            this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dgView);
            this.groupBox1.Location = new System.Drawing.Point(12, 62);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 254);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "备份日志";
            // 
            // dgView
            // 
            this.dgView.AllowUserToAddRows = false;
            this.dgView.AllowUserToDeleteRows = false;
            this.dgView.AllowUserToResizeColumns = false;
            this.dgView.AllowUserToResizeRows = false;
            this.dgView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dgView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.serial,
            this.backupTime,
            this.backupPath,
            this.Column1});
            this.dgView.GridColor = System.Drawing.SystemColors.Control;
            this.dgView.Location = new System.Drawing.Point(6, 20);
            this.dgView.MultiSelect = false;
            this.dgView.Name = "dgView";
            this.dgView.RowHeadersWidth = 20;
            this.dgView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgView.RowTemplate.Height = 23;
            this.dgView.Size = new System.Drawing.Size(556, 228);
            this.dgView.TabIndex = 4;
            // 
            // serial
            // 
            this.serial.HeaderText = "序号";
            this.serial.Name = "serial";
            this.serial.ReadOnly = true;
            this.serial.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.serial.Width = 54;
            // 
            // backupTime
            // 
            this.backupTime.DataPropertyName = "DATETIME";
            this.backupTime.HeaderText = "备份时间";
            this.backupTime.Name = "backupTime";
            this.backupTime.ReadOnly = true;
            this.backupTime.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.backupTime.Width = 78;
            // 
            // backupPath
            // 
            this.backupPath.DataPropertyName = "PATH";
            this.backupPath.HeaderText = "备份文件名";
            this.backupPath.Name = "backupPath";
            this.backupPath.ReadOnly = true;
            this.backupPath.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.backupPath.Width = 90;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "DATETIMESpecified";
            this.Column1.HeaderText = "未知";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Visible = false;
            this.Column1.Width = 54;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(399, 334);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "确定(&C)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(497, 334);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmDbFileList
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(592, 373);
            this.Controls.Add(this.btnShowLog);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.combDateType);
            this.Controls.Add(this.dPickEnd);
            this.Controls.Add(this.dPickStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 400);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "FrmDbFileList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "还原点选择";
            this.Load += new System.EventHandler(this.FrmDbFileList_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dPickStart;
        private System.Windows.Forms.DateTimePicker dPickEnd;
        private System.Windows.Forms.ComboBox combDateType;
        private System.Windows.Forms.Button btnShowLog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridView dgView;
        private System.Windows.Forms.DataGridViewTextBoxColumn serial;
        private System.Windows.Forms.DataGridViewTextBoxColumn backupTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn backupPath;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
    }
}
