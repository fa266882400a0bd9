namespace PeldaLin.IEDP.FPManagement
{
	partial class CYKPXMWH : global::System.Windows.Forms.UserControl
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.repositoryItemCheckEdit3 = new global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.gridControl1 = new global::DevExpress.XtraGrid.GridControl();
			this.gridView1 = new global::DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColumn1 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn3 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn2 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.DJ = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn4 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemCheckEdit1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.HYFLDM = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemImageComboBox1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.repositoryItemComboBox1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.repositoryItemImageComboBox2 = new global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.repositoryItemImageComboBox3 = new global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.panel2 = new global::System.Windows.Forms.Panel();
			this.panel1 = new global::System.Windows.Forms.Panel();
			this.button1 = new global::System.Windows.Forms.Button();
			this.btCheckOut = new global::System.Windows.Forms.Button();
			this.btCheckIn = new global::System.Windows.Forms.Button();
			this.btnAdd = new global::System.Windows.Forms.Button();
			this.btnExit = new global::System.Windows.Forms.Button();
			this.btnDel = new global::System.Windows.Forms.Button();
			this.btnSave = new global::System.Windows.Forms.Button();
			this.panel3 = new global::System.Windows.Forms.Panel();
			this.gridColumn5 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn6 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn7 = new global::DevExpress.XtraGrid.Columns.GridColumn();
			this.openFileDialog1 = new global::System.Windows.Forms.OpenFileDialog();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox3)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			base.SuspendLayout();
			this.repositoryItemCheckEdit3.AutoHeight = false;
			this.repositoryItemCheckEdit3.Name = "repositoryItemCheckEdit3";
			this.gridControl1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.gridControl1.EmbeddedNavigator.Name = "";
			this.gridControl1.Location = new global::System.Drawing.Point(0, 0);
			this.gridControl1.LookAndFeel.SkinName = "The Asphalt World";
			this.gridControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridControl1.MainView = this.gridView1;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.RepositoryItems.AddRange(new global::DevExpress.XtraEditors.Repository.RepositoryItem[]
			{
				this.repositoryItemCheckEdit1,
				this.repositoryItemImageComboBox1,
				this.repositoryItemComboBox1,
				this.repositoryItemImageComboBox2,
				this.repositoryItemImageComboBox3
			});
			this.gridControl1.Size = new global::System.Drawing.Size(767, 544);
			this.gridControl1.TabIndex = 10;
			this.gridControl1.ViewCollection.AddRange(new global::DevExpress.XtraGrid.Views.Base.BaseView[]
			{
				this.gridView1
			});
			this.gridView1.Appearance.FocusedRow.BackColor = global::System.Drawing.Color.FromArgb(231, 242, 254);
			this.gridView1.Appearance.FocusedRow.ForeColor = global::System.Drawing.Color.Black;
			this.gridView1.Appearance.FocusedRow.Options.UseBackColor = true;
			this.gridView1.Appearance.FocusedRow.Options.UseForeColor = true;
			this.gridView1.Appearance.HideSelectionRow.BackColor = global::System.Drawing.Color.FromArgb(231, 242, 254);
			this.gridView1.Appearance.HideSelectionRow.ForeColor = global::System.Drawing.Color.Black;
			this.gridView1.Appearance.HideSelectionRow.Options.UseBackColor = true;
			this.gridView1.Appearance.HideSelectionRow.Options.UseForeColor = true;
			this.gridView1.Columns.AddRange(new global::DevExpress.XtraGrid.Columns.GridColumn[]
			{
				this.gridColumn1,
				this.gridColumn3,
				this.gridColumn2,
				this.DJ,
				this.gridColumn4,
				this.HYFLDM
			});
			this.gridView1.GridControl = this.gridControl1;
			this.gridView1.IndicatorWidth = 40;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsCustomization.AllowColumnMoving = false;
			this.gridView1.OptionsCustomization.AllowFilter = false;
			this.gridView1.OptionsCustomization.AllowGroup = false;
			this.gridView1.OptionsCustomization.AllowSort = false;
			this.gridView1.OptionsSelection.MultiSelect = true;
			this.gridView1.OptionsView.ShowGroupPanel = false;
			this.gridView1.CustomDrawRowIndicator += new global::DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridView1_CustomDrawRowIndicator);
			this.gridView1.CellValueChanged += new global::DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView1_CellValueChanged);
			this.gridColumn1.Caption = "项目名称";
			this.gridColumn1.FieldName = "KPXM";
			this.gridColumn1.Name = "gridColumn1";
			this.gridColumn1.Visible = true;
			this.gridColumn1.VisibleIndex = 0;
			this.gridColumn1.Width = 213;
			this.gridColumn3.Caption = "规格型号/等级";
			this.gridColumn3.FieldName = "GG";
			this.gridColumn3.Name = "gridColumn3";
			this.gridColumn3.Visible = true;
			this.gridColumn3.VisibleIndex = 2;
			this.gridColumn3.Width = 111;
			this.gridColumn2.Caption = "单位";
			this.gridColumn2.FieldName = "JLDW";
			this.gridColumn2.Name = "gridColumn2";
			this.gridColumn2.Visible = true;
			this.gridColumn2.VisibleIndex = 3;
			this.gridColumn2.Width = 102;
			this.DJ.Caption = "单价";
			this.DJ.DisplayFormat.FormatString = "{0:N2}";
			this.DJ.DisplayFormat.FormatType = global::DevExpress.Utils.FormatType.Numeric;
			this.DJ.FieldName = "DJ";
			this.DJ.Name = "DJ";
			this.DJ.Visible = true;
			this.DJ.VisibleIndex = 4;
			this.DJ.Width = 99;
			this.gridColumn4.Caption = "是否有效";
			this.gridColumn4.ColumnEdit = this.repositoryItemCheckEdit1;
			this.gridColumn4.FieldName = "YXBZ";
			this.gridColumn4.Name = "gridColumn4";
			this.gridColumn4.Visible = true;
			this.gridColumn4.VisibleIndex = 5;
			this.gridColumn4.Width = 73;
			this.repositoryItemCheckEdit1.AutoHeight = false;
			this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
			this.HYFLDM.Caption = "行业名称";
			this.HYFLDM.ColumnEdit = this.repositoryItemImageComboBox1;
			this.HYFLDM.FieldName = "HYFL_DM";
			this.HYFLDM.Name = "HYFLDM";
			this.HYFLDM.Visible = true;
			this.HYFLDM.VisibleIndex = 1;
			this.HYFLDM.Width = 125;
			this.repositoryItemImageComboBox1.AutoHeight = false;
			this.repositoryItemImageComboBox1.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
			this.repositoryItemComboBox1.AutoHeight = false;
			this.repositoryItemComboBox1.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
			this.repositoryItemImageComboBox2.AutoHeight = false;
			this.repositoryItemImageComboBox2.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			this.repositoryItemImageComboBox2.Name = "repositoryItemImageComboBox2";
			this.repositoryItemImageComboBox3.AutoHeight = false;
			this.repositoryItemImageComboBox3.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			this.repositoryItemImageComboBox3.Name = "repositoryItemImageComboBox3";
			this.panel2.BackColor = global::System.Drawing.Color.Transparent;
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new global::System.Drawing.Point(0, 544);
			this.panel2.Name = "panel2";
			this.panel2.Size = new global::System.Drawing.Size(767, 45);
			this.panel2.TabIndex = 19;
			this.panel1.Anchor = (global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Controls.Add(this.btCheckOut);
			this.panel1.Controls.Add(this.btCheckIn);
			this.panel1.Controls.Add(this.btnAdd);
			this.panel1.Controls.Add(this.btnExit);
			this.panel1.Controls.Add(this.btnDel);
			this.panel1.Controls.Add(this.btnSave);
			this.panel1.Location = new global::System.Drawing.Point(152, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new global::System.Drawing.Size(583, 42);
			this.panel1.TabIndex = 16;
			this.button1.Location = new global::System.Drawing.Point(44, 11);
			this.button1.Name = "button1";
			this.button1.Size = new global::System.Drawing.Size(65, 23);
			this.button1.TabIndex = 18;
			this.button1.Text = "模板下载";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new global::System.EventHandler(this.button1_Click);
			this.btCheckOut.Location = new global::System.Drawing.Point(434, 11);
			this.btCheckOut.Name = "btCheckOut";
			this.btCheckOut.Size = new global::System.Drawing.Size(65, 23);
			this.btCheckOut.TabIndex = 17;
			this.btCheckOut.Text = "导出";
			this.btCheckOut.UseVisualStyleBackColor = true;
			this.btCheckOut.Click += new global::System.EventHandler(this.btCheckOut_Click);
			this.btCheckIn.Location = new global::System.Drawing.Point(356, 11);
			this.btCheckIn.Name = "btCheckIn";
			this.btCheckIn.Size = new global::System.Drawing.Size(65, 23);
			this.btCheckIn.TabIndex = 16;
			this.btCheckIn.Text = "导入";
			this.btCheckIn.UseVisualStyleBackColor = true;
			this.btCheckIn.Click += new global::System.EventHandler(this.btCheckIn_Click);
			this.btnAdd.Location = new global::System.Drawing.Point(122, 11);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new global::System.Drawing.Size(65, 23);
			this.btnAdd.TabIndex = 10;
			this.btnAdd.Text = "增加";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new global::System.EventHandler(this.btnAdd_Click);
			this.btnExit.Location = new global::System.Drawing.Point(512, 11);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new global::System.Drawing.Size(65, 23);
			this.btnExit.TabIndex = 13;
			this.btnExit.Text = "退出";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new global::System.EventHandler(this.btnExit_Click);
			this.btnDel.Location = new global::System.Drawing.Point(200, 11);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new global::System.Drawing.Size(65, 23);
			this.btnDel.TabIndex = 11;
			this.btnDel.Text = "删除";
			this.btnDel.UseVisualStyleBackColor = true;
			this.btnDel.Click += new global::System.EventHandler(this.btnDel_Click);
			this.btnSave.Location = new global::System.Drawing.Point(285, 11);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new global::System.Drawing.Size(65, 23);
			this.btnSave.TabIndex = 12;
			this.btnSave.Text = "保存";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new global::System.EventHandler(this.btnSave_Click);
			this.panel3.Controls.Add(this.gridControl1);
			this.panel3.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new global::System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new global::System.Drawing.Size(767, 544);
			this.panel3.TabIndex = 20;
			this.gridColumn5.Caption = "常用受票方号";
			this.gridColumn5.FieldName = "KHXX_Number";
			this.gridColumn5.Name = "gridColumn5";
			this.gridColumn5.Visible = true;
			this.gridColumn5.VisibleIndex = 0;
			this.gridColumn5.Width = 146;
			this.gridColumn6.Caption = "常用受票方名称";
			this.gridColumn6.FieldName = "KHXX_MC";
			this.gridColumn6.Name = "gridColumn6";
			this.gridColumn6.Visible = true;
			this.gridColumn6.VisibleIndex = 1;
			this.gridColumn6.Width = 146;
			this.gridColumn7.Caption = "是否有效";
			this.gridColumn7.ColumnEdit = this.repositoryItemCheckEdit3;
			this.gridColumn7.FieldName = "YXBZ";
			this.gridColumn7.Name = "gridColumn7";
			this.gridColumn7.Visible = true;
			this.gridColumn7.VisibleIndex = 2;
			this.gridColumn7.Width = 60;
			this.openFileDialog1.FileOk += new global::System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = global::System.Drawing.Color.WhiteSmoke;
			base.Controls.Add(this.panel3);
			base.Controls.Add(this.panel2);
			base.Name = "CYKPXMWH";
			base.Size = new global::System.Drawing.Size(767, 589);
			base.Load += new global::System.EventHandler(this.CYKPXMWH_Load);
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).EndInit();
			((global::System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox3)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private global::System.ComponentModel.IContainer components = null;

		private global::DevExpress.XtraGrid.GridControl gridControl1;

		private global::DevExpress.XtraGrid.Views.Grid.GridView gridView1;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn1;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn2;

		private global::DevExpress.XtraGrid.Columns.GridColumn DJ;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn4;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;

		private global::System.Windows.Forms.Panel panel2;

		private global::System.Windows.Forms.Button btnExit;

		private global::System.Windows.Forms.Button btnSave;

		private global::System.Windows.Forms.Button btnDel;

		private global::System.Windows.Forms.Button btnAdd;

		private global::System.Windows.Forms.Panel panel3;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn5;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn6;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn7;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;

		private global::System.Windows.Forms.Panel panel1;

		private global::System.Windows.Forms.Button btCheckOut;

		private global::System.Windows.Forms.Button btCheckIn;

		private global::System.Windows.Forms.OpenFileDialog openFileDialog1;

		private global::DevExpress.XtraGrid.Columns.GridColumn gridColumn3;

		private global::System.Windows.Forms.Button button1;

		private global::DevExpress.XtraGrid.Columns.GridColumn HYFLDM;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox2;

		private global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox3;

		private global::System.Data.DataSet dsHY;
	}
}
