namespace PeldaLin.IEDP.FPManagement
{
    partial class FPXXDR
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitializeComponent()
        {
            this.repositoryItemCheckEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemImageComboBox5 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridControl2 = new DevExpress.XtraGrid.GridControl();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.SCZT = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rItemImageComboBoxSCZT = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.TTXX = new DevExpress.XtraGrid.Columns.GridColumn();
            this.NSRSBH = new DevExpress.XtraGrid.Columns.GridColumn();
            this.FPZL_DM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.FP_DM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.FPHM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KPRQ = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemDateEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.HJJE = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KJZT_DM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rItemImageComboBoxKJZTDM = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.KPR = new DevExpress.XtraGrid.Columns.GridColumn();
            this.SPF_SBH = new DevExpress.XtraGrid.Columns.GridColumn();
            this.SPF_MC = new DevExpress.XtraGrid.Columns.GridColumn();
            this.SFMSFP = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rItemImageComboBoxSFMSFP = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.SFHZFP = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rItemImageComboBoxSFHZFP = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.DYLZ_FPDM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.DYLZ_FPHM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KJHZYY = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.btCheckIn = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnUpLoad = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.xtraTabControlFPXXDR = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageFPKJXX = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPageFPKBXX = new DevExpress.XtraTab.XtraTabPage();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.KB_SCZT = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rItemImageComboBoxKBSCZT = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.KB_TTXX = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KB_NSRSBH = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KB_FPZLDM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KB_FPDM = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KB_FPQH = new DevExpress.XtraGrid.Columns.GridColumn();
            this.KB_FPZH = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.rItemImageComboBoxHXYYDM = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.panelProgressBar = new System.Windows.Forms.Panel();
            this.pbCompletionRate = new DevExpress.XtraEditors.ProgressBarControl();
            this.labBT = new System.Windows.Forms.Label();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn11 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn12 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn13 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSCZT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxKJZTDM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSFMSFP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSFHZFP)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControlFPXXDR)).BeginInit();
            this.xtraTabControlFPXXDR.SuspendLayout();
            this.xtraTabPageFPKJXX.SuspendLayout();
            this.xtraTabPageFPKBXX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxKBSCZT)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxHXYYDM)).BeginInit();
            this.panelProgressBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCompletionRate.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // repositoryItemCheckEdit3
            // 
            this.repositoryItemCheckEdit3.AutoHeight = false;
            this.repositoryItemCheckEdit3.Name = "repositoryItemCheckEdit3";
            // 
            // repositoryItemImageComboBox5
            // 
            this.repositoryItemImageComboBox5.AutoHeight = false;
            this.repositoryItemImageComboBox5.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox5.Name = "repositoryItemImageComboBox5";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "备注信息";
            this.gridColumn3.FieldName = "BZXX";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 0;
            this.gridColumn3.Width = 109;
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "是否有效";
            this.gridColumn4.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumn4.FieldName = "YXBZ";
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 1;
            this.gridColumn4.Width = 60;
            // 
            // gridControl2
            // 
            this.gridControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl2.EmbeddedNavigator.Name = "";
            this.gridControl2.Location = new System.Drawing.Point(0, 0);
            this.gridControl2.LookAndFeel.SkinName = "The Asphalt World";
            this.gridControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl2.MainView = this.gridView2;
            this.gridControl2.Name = "gridControl2";
            this.gridControl2.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rItemImageComboBoxKJZTDM,
            this.rItemImageComboBoxSFMSFP,
            this.rItemImageComboBoxSFHZFP,
            this.rItemImageComboBoxSCZT,
            this.repositoryItemDateEdit1});
            this.gridControl2.Size = new System.Drawing.Size(758, 504);
            this.gridControl2.TabIndex = 6;
            this.gridControl2.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView2});
            // 
            // gridView2
            // 
            this.gridView2.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(231, 242, 254);
            this.gridView2.Appearance.FocusedRow.ForeColor = System.Drawing.Color.Black;
            this.gridView2.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridView2.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridView2.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(231, 242, 254);
            this.gridView2.Appearance.HideSelectionRow.ForeColor = System.Drawing.Color.Black;
            this.gridView2.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.gridView2.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.SCZT,
            this.TTXX,
            this.NSRSBH,
            this.FPZL_DM,
            this.FP_DM,
            this.FPHM,
            this.KPRQ,
            this.HJJE,
            this.KJZT_DM,
            this.KPR,
            this.SPF_SBH,
            this.SPF_MC,
            this.SFMSFP,
            this.SFHZFP,
            this.DYLZ_FPDM,
            this.DYLZ_FPHM,
            this.KJHZYY});
            this.gridView2.GridControl = this.gridControl2;
            this.gridView2.IndicatorWidth = 40;
            this.gridView2.Name = "gridView2";
            this.gridView2.OptionsCustomization.AllowColumnMoving = false;
            this.gridView2.OptionsCustomization.AllowFilter = false;
            this.gridView2.OptionsCustomization.AllowGroup = false;
            this.gridView2.OptionsCustomization.AllowSort = false;
            this.gridView2.OptionsMenu.EnableColumnMenu = false;
            this.gridView2.OptionsMenu.EnableFooterMenu = false;
            this.gridView2.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView2.OptionsView.ColumnAutoWidth = false;
            this.gridView2.OptionsView.ShowFooter = true;
            this.gridView2.OptionsView.ShowGroupPanel = false;
            this.gridView2.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridView2_CustomDrawRowIndicator);
            this.gridView2.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.gridView2_RowStyle);
            this.gridView2.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridView2_ShowingEditor);
            this.gridView2.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView2_CellValueChanging);
            // 
            // SCZT
            // 
            this.SCZT.Caption = "上传状态";
            this.SCZT.ColumnEdit = this.rItemImageComboBoxSCZT;
            this.SCZT.FieldName = "SCZT";
            this.SCZT.Name = "SCZT";
            this.SCZT.OptionsColumn.AllowEdit = false;
            this.SCZT.Tag = "NULL";
            this.SCZT.Visible = true;
            this.SCZT.VisibleIndex = 0;
            this.SCZT.Width = 64;
            // 
            // rItemImageComboBoxSCZT
            // 
            this.rItemImageComboBoxSCZT.AutoHeight = false;
            this.rItemImageComboBoxSCZT.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxSCZT.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("未上传", "00", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("成功", "10", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("失败", "99", -1)});
            this.rItemImageComboBoxSCZT.Name = "rItemImageComboBoxSCZT";
            // 
            // TTXX
            // 
            this.TTXX.Caption = "提示信息";
            this.TTXX.FieldName = "TTXX";
            this.TTXX.Name = "TTXX";
            this.TTXX.OptionsColumn.AllowEdit = false;
            this.TTXX.Tag = "NULL";
            this.TTXX.Visible = true;
            this.TTXX.VisibleIndex = 1;
            // 
            // NSRSBH
            // 
            this.NSRSBH.Caption = "纳税人识别号";
            this.NSRSBH.FieldName = "NSRSBH";
            this.NSRSBH.Name = "NSRSBH";
            this.NSRSBH.SummaryItem.DisplayFormat = "合计份数：{0}";
            this.NSRSBH.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Count;
            this.NSRSBH.Tag = "最大20位，非空";
            this.NSRSBH.Visible = true;
            this.NSRSBH.VisibleIndex = 2;
            this.NSRSBH.Width = 120;
            // 
            // FPZL_DM
            // 
            this.FPZL_DM.Caption = "发票种类代码";
            this.FPZL_DM.FieldName = "FPZL_DM";
            this.FPZL_DM.Name = "FPZL_DM";
            this.FPZL_DM.Tag = "5位数字或字母，非空";
            this.FPZL_DM.Visible = true;
            this.FPZL_DM.VisibleIndex = 3;
            this.FPZL_DM.Width = 90;
            // 
            // FP_DM
            // 
            this.FP_DM.Caption = "发票代码";
            this.FP_DM.FieldName = "FP_DM";
            this.FP_DM.Name = "FP_DM";
            this.FP_DM.Tag = "12位数字，非空";
            this.FP_DM.Visible = true;
            this.FP_DM.VisibleIndex = 4;
            this.FP_DM.Width = 100;
            // 
            // FPHM
            // 
            this.FPHM.Caption = "发票号码";
            this.FPHM.FieldName = "FPHM";
            this.FPHM.Name = "FPHM";
            this.FPHM.Tag = "8位数字，非空";
            this.FPHM.Visible = true;
            this.FPHM.VisibleIndex = 5;
            this.FPHM.Width = 90;
            // 
            // KPRQ
            // 
            this.KPRQ.Caption = "开票日期";
            this.KPRQ.ColumnEdit = this.repositoryItemDateEdit1;
            this.KPRQ.DisplayFormat.FormatString = "yyyy-MM-dd";
            this.KPRQ.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.KPRQ.FieldName = "KPRQ";
            this.KPRQ.Name = "KPRQ";
            this.KPRQ.Tag = "yyyy-MM-dd，非空";
            this.KPRQ.Visible = true;
            this.KPRQ.VisibleIndex = 6;
            this.KPRQ.Width = 80;
            // 
            // repositoryItemDateEdit1
            // 
            this.repositoryItemDateEdit1.AutoHeight = false;
            this.repositoryItemDateEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDateEdit1.DisplayFormat.FormatString = "yyyy-MM-dd";
            this.repositoryItemDateEdit1.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemDateEdit1.EditFormat.FormatString = "yyyy-MM-dd";
            this.repositoryItemDateEdit1.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
            // 
            // HJJE
            // 
            this.HJJE.Caption = "合计金额";
            this.HJJE.DisplayFormat.FormatString = "f";
            this.HJJE.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.HJJE.FieldName = "HJJE";
            this.HJJE.Name = "HJJE";
            this.HJJE.Tag = "精度:18，2位小数，非空";
            this.HJJE.Visible = true;
            this.HJJE.VisibleIndex = 7;
            this.HJJE.Width = 80;
            // 
            // KJZT_DM
            // 
            this.KJZT_DM.Caption = "开具状态代码";
            this.KJZT_DM.ColumnEdit = this.rItemImageComboBoxKJZTDM;
            this.KJZT_DM.FieldName = "KJZT_DM";
            this.KJZT_DM.Name = "KJZT_DM";
            this.KJZT_DM.Tag = "正常开具:10，作废:20，非空";
            this.KJZT_DM.Visible = true;
            this.KJZT_DM.VisibleIndex = 8;
            this.KJZT_DM.Width = 90;
            // 
            // rItemImageComboBoxKJZTDM
            // 
            this.rItemImageComboBoxKJZTDM.AutoHeight = false;
            this.rItemImageComboBoxKJZTDM.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxKJZTDM.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("正常开具", "10", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("作废", "20", -1)});
            this.rItemImageComboBoxKJZTDM.Name = "rItemImageComboBoxKJZTDM";
            // 
            // KPR
            // 
            this.KPR.Caption = "开票人";
            this.KPR.FieldName = "KPR";
            this.KPR.Name = "KPR";
            this.KPR.Tag = "最大长度:30，非空";
            this.KPR.Visible = true;
            this.KPR.VisibleIndex = 9;
            this.KPR.Width = 80;
            // 
            // SPF_SBH
            // 
            this.SPF_SBH.Caption = "受票方识别号";
            this.SPF_SBH.FieldName = "SPF_SBH";
            this.SPF_SBH.Name = "SPF_SBH";
            this.SPF_SBH.Tag = "最大长度:20，可空";
            this.SPF_SBH.Visible = true;
            this.SPF_SBH.VisibleIndex = 10;
            this.SPF_SBH.Width = 100;
            // 
            // SPF_MC
            // 
            this.SPF_MC.Caption = "受票方名称";
            this.SPF_MC.FieldName = "SPF_MC";
            this.SPF_MC.Name = "SPF_MC";
            this.SPF_MC.Tag = "最大长度:80，非空";
            this.SPF_MC.Visible = true;
            this.SPF_MC.VisibleIndex = 11;
            this.SPF_MC.Width = 100;
            // 
            // SFMSFP
            // 
            this.SFMSFP.Caption = "是否免税发票";
            this.SFMSFP.ColumnEdit = this.rItemImageComboBoxSFMSFP;
            this.SFMSFP.FieldName = "SFMSFP";
            this.SFMSFP.Name = "SFMSFP";
            this.SFMSFP.Tag = "是:Y，否:N，非空";
            this.SFMSFP.Visible = true;
            this.SFMSFP.VisibleIndex = 12;
            this.SFMSFP.Width = 90;
            // 
            // rItemImageComboBoxSFMSFP
            // 
            this.rItemImageComboBoxSFMSFP.AutoHeight = false;
            this.rItemImageComboBoxSFMSFP.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxSFMSFP.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("是", "Y", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("否", "N", -1)});
            this.rItemImageComboBoxSFMSFP.Name = "rItemImageComboBoxSFMSFP";
            // 
            // SFHZFP
            // 
            this.SFHZFP.Caption = "是否红字发票";
            this.SFHZFP.ColumnEdit = this.rItemImageComboBoxSFHZFP;
            this.SFHZFP.FieldName = "SFHZFP";
            this.SFHZFP.Name = "SFHZFP";
            this.SFHZFP.Tag = "是:Y，否:N，非空";
            this.SFHZFP.Visible = true;
            this.SFHZFP.VisibleIndex = 13;
            this.SFHZFP.Width = 90;
            // 
            // rItemImageComboBoxSFHZFP
            // 
            this.rItemImageComboBoxSFHZFP.AutoHeight = false;
            this.rItemImageComboBoxSFHZFP.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxSFHZFP.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("是", "Y", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("否", "N", -1)});
            this.rItemImageComboBoxSFHZFP.Name = "rItemImageComboBoxSFHZFP";
            // 
            // DYLZ_FPDM
            // 
            this.DYLZ_FPDM.Caption = "对应蓝字发票代码";
            this.DYLZ_FPDM.FieldName = "DYLZ_FPDM";
            this.DYLZ_FPDM.Name = "DYLZ_FPDM";
            this.DYLZ_FPDM.Tag = "是红字发票，必须填写该项";
            this.DYLZ_FPDM.Visible = true;
            this.DYLZ_FPDM.VisibleIndex = 14;
            this.DYLZ_FPDM.Width = 110;
            // 
            // DYLZ_FPHM
            // 
            this.DYLZ_FPHM.Caption = "对应蓝字发票号码";
            this.DYLZ_FPHM.FieldName = "DYLZ_FPHM";
            this.DYLZ_FPHM.Name = "DYLZ_FPHM";
            this.DYLZ_FPHM.Tag = "是红字发票，必须填写该项";
            this.DYLZ_FPHM.Visible = true;
            this.DYLZ_FPHM.VisibleIndex = 15;
            this.DYLZ_FPHM.Width = 110;
            // 
            // KJHZYY
            // 
            this.KJHZYY.Caption = "开具红字原因";
            this.KJHZYY.FieldName = "KJHZYY";
            this.KJHZYY.Name = "KJHZYY";
            this.KJHZYY.Tag = "是红字发票，填写该项，最大长度:60";
            this.KJHZYY.Visible = true;
            this.KJHZYY.VisibleIndex = 16;
            this.KJHZYY.Width = 100;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this.label19);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 535);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(767, 54);
            this.panel2.TabIndex = 17;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label20.ForeColor = System.Drawing.Color.Red;
            this.label20.Location = new System.Drawing.Point(16, 33);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(363, 12);
            this.label20.TabIndex = 16;
            this.label20.Text = "2、上传成功后需按照税务机关要求生成提交验旧缴销传递单。";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label19.ForeColor = System.Drawing.Color.Red;
            this.label19.Location = new System.Drawing.Point(16, 10);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(259, 12);
            this.label19.TabIndex = 15;
            this.label19.Text = "1、本模块只适于自有开票系统发票的上传。";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
            | System.Windows.Forms.AnchorStyles.None)));
            this.panel1.Controls.Add(this.btnTemplate);
            this.panel1.Controls.Add(this.btCheckIn);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.btnUpLoad);
            this.panel1.Location = new System.Drawing.Point(414, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(351, 52);
            this.panel1.TabIndex = 14;
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new System.Drawing.Point(123, 15);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(65, 23);
            this.btnTemplate.TabIndex = 19;
            this.btnTemplate.Text = "模板下载";
            this.btnTemplate.UseVisualStyleBackColor = true;
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // btCheckIn
            // 
            this.btCheckIn.Location = new System.Drawing.Point(194, 15);
            this.btCheckIn.Name = "btCheckIn";
            this.btCheckIn.Size = new System.Drawing.Size(65, 23);
            this.btCheckIn.TabIndex = 16;
            this.btCheckIn.Text = "导入";
            this.btCheckIn.UseVisualStyleBackColor = true;
            this.btCheckIn.Click += new System.EventHandler(this.btCheckIn_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(265, 15);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(65, 23);
            this.btnExit.TabIndex = 13;
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnUpLoad
            // 
            this.btnUpLoad.Location = new System.Drawing.Point(52, 15);
            this.btnUpLoad.Name = "btnUpLoad";
            this.btnUpLoad.Size = new System.Drawing.Size(65, 23);
            this.btnUpLoad.TabIndex = 11;
            this.btnUpLoad.Text = "上传";
            this.btnUpLoad.UseVisualStyleBackColor = true;
            this.btnUpLoad.Click += new System.EventHandler(this.btnUpLoad_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.xtraTabControlFPXXDR);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(767, 535);
            this.panel3.TabIndex = 18;
            // 
            // xtraTabControlFPXXDR
            // 
            this.xtraTabControlFPXXDR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControlFPXXDR.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControlFPXXDR.Name = "xtraTabControlFPXXDR";
            this.xtraTabControlFPXXDR.SelectedTabPage = this.xtraTabPageFPKJXX;
            this.xtraTabControlFPXXDR.Size = new System.Drawing.Size(767, 535);
            this.xtraTabControlFPXXDR.TabIndex = 7;
            this.xtraTabControlFPXXDR.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageFPKJXX,
            this.xtraTabPageFPKBXX});
            this.xtraTabControlFPXXDR.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControlFPXXDR_SelectedPageChanged);
            // 
            // xtraTabPageFPKJXX
            // 
            this.xtraTabPageFPKJXX.Controls.Add(this.gridControl2);
            this.xtraTabPageFPKJXX.Name = "xtraTabPageFPKJXX";
            this.xtraTabPageFPKJXX.Size = new System.Drawing.Size(758, 504);
            this.xtraTabPageFPKJXX.Text = "未上传发票开具信息";
            // 
            // xtraTabPageFPKBXX
            // 
            this.xtraTabPageFPKBXX.Controls.Add(this.gridControl1);
            this.xtraTabPageFPKBXX.Name = "xtraTabPageFPKBXX";
            this.xtraTabPageFPKBXX.Size = new System.Drawing.Size(758, 504);
            this.xtraTabPageFPKBXX.Text = "未上传空白发票信息";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Name = "";
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.LookAndFeel.SkinName = "The Asphalt World";
            this.gridControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit4,
            this.repositoryItemCheckEdit2,
            this.rItemImageComboBoxKBSCZT,
            this.rItemImageComboBoxHXYYDM});
            this.gridControl1.Size = new System.Drawing.Size(758, 504);
            this.gridControl1.TabIndex = 7;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(231, 242, 254);
            this.gridView1.Appearance.FocusedRow.ForeColor = System.Drawing.Color.Black;
            this.gridView1.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridView1.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gridView1.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(231, 242, 254);
            this.gridView1.Appearance.HideSelectionRow.ForeColor = System.Drawing.Color.Black;
            this.gridView1.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.gridView1.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.KB_SCZT,
            this.KB_TTXX,
            this.KB_NSRSBH,
            this.KB_FPZLDM,
            this.KB_FPDM,
            this.KB_FPQH,
            this.KB_FPZH});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.IndicatorWidth = 40;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsCustomization.AllowColumnMoving = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsCustomization.AllowGroup = false;
            this.gridView1.OptionsCustomization.AllowSort = false;
            this.gridView1.OptionsMenu.EnableColumnMenu = false;
            this.gridView1.OptionsMenu.EnableFooterMenu = false;
            this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView1.OptionsView.ShowFooter = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.gridView1_CustomDrawRowIndicator);
            this.gridView1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridView1_ShowingEditor);
            // 
            // KB_SCZT
            // 
            this.KB_SCZT.Caption = "上传状态";
            this.KB_SCZT.ColumnEdit = this.rItemImageComboBoxKBSCZT;
            this.KB_SCZT.FieldName = "SCZT";
            this.KB_SCZT.Name = "KB_SCZT";
            this.KB_SCZT.OptionsColumn.AllowEdit = false;
            this.KB_SCZT.Tag = "NULL";
            this.KB_SCZT.Visible = true;
            this.KB_SCZT.VisibleIndex = 0;
            this.KB_SCZT.Width = 58;
            // 
            // rItemImageComboBoxKBSCZT
            // 
            this.rItemImageComboBoxKBSCZT.AutoHeight = false;
            this.rItemImageComboBoxKBSCZT.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxKBSCZT.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("未上传", "00", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("成功", "10", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("失败", "99", -1)});
            this.rItemImageComboBoxKBSCZT.Name = "rItemImageComboBoxKBSCZT";
            // 
            // KB_TTXX
            // 
            this.KB_TTXX.Caption = "提示信息";
            this.KB_TTXX.FieldName = "TTXX";
            this.KB_TTXX.Name = "KB_TTXX";
            this.KB_TTXX.OptionsColumn.AllowEdit = false;
            this.KB_TTXX.Tag = "NULL";
            this.KB_TTXX.Visible = true;
            this.KB_TTXX.VisibleIndex = 1;
            this.KB_TTXX.Width = 100;
            // 
            // KB_NSRSBH
            // 
            this.KB_NSRSBH.Caption = "纳税人识别号";
            this.KB_NSRSBH.FieldName = "NSRSBH";
            this.KB_NSRSBH.Name = "KB_NSRSBH";
            this.KB_NSRSBH.Tag = "最大长度20位，非空";
            this.KB_NSRSBH.Visible = true;
            this.KB_NSRSBH.VisibleIndex = 2;
            this.KB_NSRSBH.Width = 120;
            // 
            // KB_FPZLDM
            // 
            this.KB_FPZLDM.Caption = "发票种类代码";
            this.KB_FPZLDM.FieldName = "FPZL_DM";
            this.KB_FPZLDM.Name = "KB_FPZLDM";
            this.KB_FPZLDM.Tag = "5位数字，非空";
            this.KB_FPZLDM.Visible = true;
            this.KB_FPZLDM.VisibleIndex = 3;
            this.KB_FPZLDM.Width = 70;
            // 
            // KB_FPDM
            // 
            this.KB_FPDM.AppearanceCell.Options.UseTextOptions = true;
            this.KB_FPDM.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.KB_FPDM.Caption = "发票代码";
            this.KB_FPDM.FieldName = "FP_DM";
            this.KB_FPDM.Name = "KB_FPDM";
            this.KB_FPDM.Tag = "12位数字，非空";
            this.KB_FPDM.Visible = true;
            this.KB_FPDM.VisibleIndex = 4;
            this.KB_FPDM.Width = 110;
            // 
            // KB_FPQH
            // 
            this.KB_FPQH.AppearanceCell.Options.UseTextOptions = true;
            this.KB_FPQH.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.KB_FPQH.Caption = "发票起号";
            this.KB_FPQH.FieldName = "FPQH";
            this.KB_FPQH.Name = "KB_FPQH";
            this.KB_FPQH.Tag = "8位数字，非空";
            this.KB_FPQH.Visible = true;
            this.KB_FPQH.VisibleIndex = 5;
            this.KB_FPQH.Width = 90;
            // 
            // KB_FPZH
            // 
            this.KB_FPZH.AppearanceCell.Options.UseTextOptions = true;
            this.KB_FPZH.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.KB_FPZH.Caption = "发票止号";
            this.KB_FPZH.FieldName = "FPZH";
            this.KB_FPZH.Name = "KB_FPZH";
            this.KB_FPZH.Tag = "8位数字，非空";
            this.KB_FPZH.Visible = true;
            this.KB_FPZH.VisibleIndex = 6;
            this.KB_FPZH.Width = 90;
            // 
            // repositoryItemCheckEdit4
            // 
            this.repositoryItemCheckEdit4.AutoHeight = false;
            this.repositoryItemCheckEdit4.Name = "repositoryItemCheckEdit4";
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // rItemImageComboBoxHXYYDM
            // 
            this.rItemImageComboBoxHXYYDM.AutoHeight = false;
            this.rItemImageComboBoxHXYYDM.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rItemImageComboBoxHXYYDM.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("遗失", "10", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("损毁", "20", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("被盗", "30", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("其他", "90", -1)});
            this.rItemImageComboBoxHXYYDM.Name = "rItemImageComboBoxHXYYDM";
            // 
            // panelProgressBar
            // 
            this.panelProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProgressBar.BackColor = System.Drawing.Color.Lavender;
            this.panelProgressBar.Controls.Add(this.pbCompletionRate);
            this.panelProgressBar.Controls.Add(this.labBT);
            this.panelProgressBar.Location = new System.Drawing.Point(262, 184);
            this.panelProgressBar.MaximumSize = new System.Drawing.Size(346, 72);
            this.panelProgressBar.MinimumSize = new System.Drawing.Size(346, 72);
            this.panelProgressBar.Name = "panelProgressBar";
            this.panelProgressBar.Size = new System.Drawing.Size(346, 72);
            this.panelProgressBar.TabIndex = 7;
            // 
            // pbCompletionRate
            // 
            this.pbCompletionRate.Location = new System.Drawing.Point(12, 41);
            this.pbCompletionRate.Name = "pbCompletionRate";
            this.pbCompletionRate.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pbCompletionRate.Properties.Maximum = 1000;
            this.pbCompletionRate.Properties.ShowTitle = true;
            this.pbCompletionRate.Properties.Step = 1;
            this.pbCompletionRate.Size = new System.Drawing.Size(322, 18);
            this.pbCompletionRate.TabIndex = 1;
            this.pbCompletionRate.TabStop = false;
            // 
            // labBT
            // 
            this.labBT.AutoSize = true;
            this.labBT.Location = new System.Drawing.Point(12, 17);
            this.labBT.Name = "labBT";
            this.labBT.Size = new System.Drawing.Size(35, 12);
            this.labBT.TabIndex = 0;
            this.labBT.Text = "labBT";
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "作废";
            this.gridColumn5.ColumnEdit = this.repositoryItemCheckEdit3;
            this.gridColumn5.FieldName = "SFZFFP";
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 0;
            this.gridColumn5.Width = 42;
            // 
            // gridColumn9
            // 
            this.gridColumn9.Caption = "作废原因";
            this.gridColumn9.FieldName = "ZFYY";
            this.gridColumn9.Name = "gridColumn9";
            this.gridColumn9.Visible = true;
            this.gridColumn9.VisibleIndex = 1;
            this.gridColumn9.Width = 120;
            // 
            // gridColumn6
            // 
            this.gridColumn6.Caption = "发票代码";
            this.gridColumn6.FieldName = "FP_DM";
            this.gridColumn6.Name = "gridColumn6";
            this.gridColumn6.OptionsColumn.AllowEdit = false;
            this.gridColumn6.OptionsColumn.ReadOnly = true;
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 2;
            this.gridColumn6.Width = 100;
            // 
            // gridColumn7
            // 
            this.gridColumn7.Caption = "发票名称";
            this.gridColumn7.ColumnEdit = this.repositoryItemImageComboBox5;
            this.gridColumn7.FieldName = "FPZL_DM";
            this.gridColumn7.Name = "gridColumn7";
            this.gridColumn7.OptionsColumn.AllowEdit = false;
            this.gridColumn7.OptionsColumn.ReadOnly = true;
            this.gridColumn7.Visible = true;
            this.gridColumn7.VisibleIndex = 3;
            this.gridColumn7.Width = 120;
            // 
            // gridColumn8
            // 
            this.gridColumn8.Caption = "发票号码";
            this.gridColumn8.FieldName = "FPHM";
            this.gridColumn8.Name = "gridColumn8";
            this.gridColumn8.OptionsColumn.AllowEdit = false;
            this.gridColumn8.OptionsColumn.ReadOnly = true;
            this.gridColumn8.Visible = true;
            this.gridColumn8.VisibleIndex = 4;
            this.gridColumn8.Width = 100;
            // 
            // gridColumn10
            // 
            this.gridColumn10.Caption = "受票方识别号";
            this.gridColumn10.FieldName = "SPF_SBH";
            this.gridColumn10.Name = "gridColumn10";
            this.gridColumn10.OptionsColumn.AllowEdit = false;
            this.gridColumn10.OptionsColumn.ReadOnly = true;
            this.gridColumn10.Visible = true;
            this.gridColumn10.VisibleIndex = 5;
            this.gridColumn10.Width = 100;
            // 
            // gridColumn11
            // 
            this.gridColumn11.Caption = "受票方名称";
            this.gridColumn11.FieldName = "SPF_MC";
            this.gridColumn11.Name = "gridColumn11";
            this.gridColumn11.OptionsColumn.AllowEdit = false;
            this.gridColumn11.OptionsColumn.ReadOnly = true;
            this.gridColumn11.Visible = true;
            this.gridColumn11.VisibleIndex = 6;
            this.gridColumn11.Width = 120;
            // 
            // gridColumn12
            // 
            this.gridColumn12.Caption = "开具金额";
            this.gridColumn12.FieldName = "HJJE";
            this.gridColumn12.Name = "gridColumn12";
            this.gridColumn12.OptionsColumn.AllowEdit = false;
            this.gridColumn12.OptionsColumn.ReadOnly = true;
            this.gridColumn12.Visible = true;
            this.gridColumn12.VisibleIndex = 7;
            this.gridColumn12.Width = 80;
            // 
            // gridColumn13
            // 
            this.gridColumn13.Caption = "发票状态";
            this.gridColumn13.FieldName = "KJZT";
            this.gridColumn13.Name = "gridColumn13";
            this.gridColumn13.OptionsColumn.ReadOnly = true;
            this.gridColumn13.Visible = true;
            this.gridColumn13.VisibleIndex = 8;
            this.gridColumn13.Width = 80;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // FPXXDR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panelProgressBar);
            this.Name = "FPXXDR";
            this.Size = new System.Drawing.Size(767, 589);
            this.Load += new System.EventHandler(this.FPXXDR_Load);
            this.SizeChanged += new System.EventHandler(this.FPXXDR_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSCZT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxKJZTDM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSFMSFP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxSFHZFP)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControlFPXXDR)).EndInit();
            this.xtraTabControlFPXXDR.ResumeLayout(false);
            this.xtraTabPageFPKJXX.ResumeLayout(false);
            this.xtraTabPageFPKBXX.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxKBSCZT)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rItemImageComboBoxHXYYDM)).EndInit();
            this.panelProgressBar.ResumeLayout(false);
            this.panelProgressBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCompletionRate.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.GridControl gridControl2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.Columns.GridColumn DYLZ_FPDM;
        private DevExpress.XtraGrid.Columns.GridColumn SFMSFP;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn11;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn12;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn13;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private System.Windows.Forms.Button btnUpLoad;
        private System.Windows.Forms.Button btnExit;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btCheckIn;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnTemplate;
        private DevExpress.XtraTab.XtraTabControl xtraTabControlFPXXDR;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageFPKJXX;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageFPKBXX;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn KB_NSRSBH;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit4;
        private DevExpress.XtraGrid.Columns.GridColumn NSRSBH;
        private DevExpress.XtraGrid.Columns.GridColumn FPZL_DM;
        private DevExpress.XtraGrid.Columns.GridColumn FP_DM;
        private DevExpress.XtraGrid.Columns.GridColumn FPHM;
        private DevExpress.XtraGrid.Columns.GridColumn KPRQ;
        private DevExpress.XtraGrid.Columns.GridColumn HJJE;
        private DevExpress.XtraGrid.Columns.GridColumn KJZT_DM;
        private DevExpress.XtraGrid.Columns.GridColumn KPR;
        private DevExpress.XtraGrid.Columns.GridColumn SPF_SBH;
        private DevExpress.XtraGrid.Columns.GridColumn SPF_MC;
        private DevExpress.XtraGrid.Columns.GridColumn SFHZFP;
        private DevExpress.XtraGrid.Columns.GridColumn DYLZ_FPHM;
        private DevExpress.XtraGrid.Columns.GridColumn KJHZYY;
        private DevExpress.XtraGrid.Columns.GridColumn KB_FPZLDM;
        private DevExpress.XtraGrid.Columns.GridColumn KB_FPDM;
        private DevExpress.XtraGrid.Columns.GridColumn KB_FPQH;
        private DevExpress.XtraGrid.Columns.GridColumn KB_FPZH;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxKJZTDM;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxSFMSFP;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxSFHZFP;
        private System.Windows.Forms.Panel panelProgressBar;
        private DevExpress.XtraEditors.ProgressBarControl pbCompletionRate;
        private System.Windows.Forms.Label labBT;
        private DevExpress.XtraGrid.Columns.GridColumn SCZT;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxSCZT;
        private DevExpress.XtraGrid.Columns.GridColumn TTXX;
        private DevExpress.XtraGrid.Columns.GridColumn KB_SCZT;
        private DevExpress.XtraGrid.Columns.GridColumn KB_TTXX;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxKBSCZT;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox rItemImageComboBoxHXYYDM;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit repositoryItemDateEdit1;
    }
}
