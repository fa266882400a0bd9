namespace PeldaLin.IEDP.FPManagement
{
    partial class YJXXCDDReport
    {
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel txtNSRSBH;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel txtNSRMC;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel txtHZBH;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel txtFP_DM;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel txtFPHM;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel txtKPRQ;
        private DevExpress.XtraReports.UI.XRLabel txtZT;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell txtZCKJ_FS;
        private DevExpress.XtraReports.UI.XRTableCell txtZCKJ_JE;
        private DevExpress.XtraReports.UI.XRTableCell txtZCKJ_SE;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell txtTKZF_FS;
        private DevExpress.XtraReports.UI.XRTableCell txtTKZF_JE;
        private DevExpress.XtraReports.UI.XRTableCell txtTKZF_SE;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell txtHZFP_FS;
        private DevExpress.XtraReports.UI.XRTableCell txtHZFP_JE;
        private DevExpress.XtraReports.UI.XRTableCell txtHZFP_SE;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell txtJJFP_FS;
        private DevExpress.XtraReports.UI.XRTableCell txtJJFP_JE;
        private DevExpress.XtraReports.UI.XRTableCell txtJJFP_SE;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell txtHJ_FS;
        private DevExpress.XtraReports.UI.XRTableCell txtHJ_JE;
        private DevExpress.XtraReports.UI.XRTableCell txtHJ_SE;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;

        private void InitializeComponent()
        {
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtNSRSBH = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtNSRMC = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtHZBH = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtFP_DM = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtFPHM = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtKPRQ = new DevExpress.XtraReports.UI.XRLabel();
            this.txtZT = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtZCKJ_FS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtZCKJ_JE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtZCKJ_SE = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtTKZF_FS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtTKZF_JE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtTKZF_SE = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHZFP_FS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHZFP_JE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHZFP_SE = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJJFP_FS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJJFP_JE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJJFP_SE = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHJ_FS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHJ_JE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtHJ_SE = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel1,
            this.xrLabel2,
            this.txtNSRSBH,
            this.xrLabel3,
            this.txtNSRMC,
            this.xrLabel4,
            this.txtHZBH,
            this.xrLabel5,
            this.txtFP_DM,
            this.xrLabel6,
            this.txtFPHM,
            this.xrLabel7,
            this.txtKPRQ,
            this.txtZT,
            this.xrTable1});
            this.ReportHeader.Height = 400;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.Location = new System.Drawing.Point(175, 0);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.ParentStyleUsing.UseFont = false;
            this.xrLabel1.Size = new System.Drawing.Size(409, 50);
            this.xrLabel1.Text = "发票验旧传递单";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Location = new System.Drawing.Point(17, 58);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel2.Size = new System.Drawing.Size(133, 25);
            this.xrLabel2.Text = "纳税人识别号：";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtNSRSBH
            // 
            this.txtNSRSBH.Location = new System.Drawing.Point(150, 58);
            this.txtNSRSBH.Name = "txtNSRSBH";
            this.txtNSRSBH.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtNSRSBH.Size = new System.Drawing.Size(217, 25);
            this.txtNSRSBH.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Location = new System.Drawing.Point(375, 58);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.Size = new System.Drawing.Size(108, 25);
            this.xrLabel3.Text = "纳税人名称：";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtNSRMC
            // 
            this.txtNSRMC.Location = new System.Drawing.Point(483, 58);
            this.txtNSRMC.Name = "txtNSRMC";
            this.txtNSRMC.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtNSRMC.Size = new System.Drawing.Size(250, 25);
            this.txtNSRMC.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Location = new System.Drawing.Point(17, 92);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.Size = new System.Drawing.Size(133, 25);
            this.xrLabel4.Text = "汇总编号：";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtHZBH
            // 
            this.txtHZBH.Location = new System.Drawing.Point(150, 92);
            this.txtHZBH.Name = "txtHZBH";
            this.txtHZBH.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHZBH.Size = new System.Drawing.Size(217, 25);
            this.txtHZBH.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Location = new System.Drawing.Point(375, 92);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel5.Size = new System.Drawing.Size(108, 25);
            this.xrLabel5.Text = "发票代码：";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtFP_DM
            // 
            this.txtFP_DM.Location = new System.Drawing.Point(483, 92);
            this.txtFP_DM.Name = "txtFP_DM";
            this.txtFP_DM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFP_DM.Size = new System.Drawing.Size(250, 25);
            this.txtFP_DM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Location = new System.Drawing.Point(17, 125);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel6.Size = new System.Drawing.Size(133, 25);
            this.xrLabel6.Text = "发票号码：";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtFPHM
            // 
            this.txtFPHM.Location = new System.Drawing.Point(150, 125);
            this.txtFPHM.Name = "txtFPHM";
            this.txtFPHM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFPHM.Size = new System.Drawing.Size(217, 25);
            this.txtFPHM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Location = new System.Drawing.Point(375, 125);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel7.Size = new System.Drawing.Size(108, 25);
            this.xrLabel7.Text = "开票日期：";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtKPRQ
            // 
            this.txtKPRQ.Location = new System.Drawing.Point(483, 125);
            this.txtKPRQ.Name = "txtKPRQ";
            this.txtKPRQ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPRQ.Size = new System.Drawing.Size(250, 25);
            this.txtKPRQ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtZT
            // 
            this.txtZT.Location = new System.Drawing.Point(17, 367);
            this.txtZT.Name = "txtZT";
            this.txtZT.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtZT.Size = new System.Drawing.Size(300, 25);
            this.txtZT.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrTable1
            // 
            this.xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTable1.Location = new System.Drawing.Point(17, 167);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.ParentStyleUsing.UseBorders = false;
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow2,
            this.xrTableRow3,
            this.xrTableRow4,
            this.xrTableRow5,
            this.xrTableRow6});
            this.xrTable1.Size = new System.Drawing.Size(716, 180);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell2,
            this.xrTableCell3,
            this.xrTableCell4});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell1.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell1.Text = "项 目";
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Location = new System.Drawing.Point(250, 0);
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell2.Size = new System.Drawing.Size(150, 30);
            this.xrTableCell2.Text = "份 数";
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell3
            // 
            this.xrTableCell3.Location = new System.Drawing.Point(400, 0);
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell3.Size = new System.Drawing.Size(158, 30);
            this.xrTableCell3.Text = "金 额";
            this.xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Location = new System.Drawing.Point(558, 0);
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell4.Size = new System.Drawing.Size(158, 30);
            this.xrTableCell4.Text = "税 额";
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.txtZCKJ_FS,
            this.txtZCKJ_JE,
            this.txtZCKJ_SE});
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell5.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell5.Text = "正常开具";
            this.xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtZCKJ_FS
            // 
            this.txtZCKJ_FS.Location = new System.Drawing.Point(250, 0);
            this.txtZCKJ_FS.Name = "txtZCKJ_FS";
            this.txtZCKJ_FS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtZCKJ_FS.Size = new System.Drawing.Size(150, 30);
            this.txtZCKJ_FS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtZCKJ_JE
            // 
            this.txtZCKJ_JE.Location = new System.Drawing.Point(400, 0);
            this.txtZCKJ_JE.Name = "txtZCKJ_JE";
            this.txtZCKJ_JE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtZCKJ_JE.Size = new System.Drawing.Size(158, 30);
            this.txtZCKJ_JE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtZCKJ_SE
            // 
            this.txtZCKJ_SE.Location = new System.Drawing.Point(558, 0);
            this.txtZCKJ_SE.Name = "txtZCKJ_SE";
            this.txtZCKJ_SE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtZCKJ_SE.Size = new System.Drawing.Size(158, 30);
            this.txtZCKJ_SE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell9,
            this.txtTKZF_FS,
            this.txtTKZF_JE,
            this.txtTKZF_SE});
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell9.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell9.Text = "作废发票";
            this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtTKZF_FS
            // 
            this.txtTKZF_FS.Location = new System.Drawing.Point(250, 0);
            this.txtTKZF_FS.Name = "txtTKZF_FS";
            this.txtTKZF_FS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtTKZF_FS.Size = new System.Drawing.Size(150, 30);
            this.txtTKZF_FS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtTKZF_JE
            // 
            this.txtTKZF_JE.Location = new System.Drawing.Point(400, 0);
            this.txtTKZF_JE.Name = "txtTKZF_JE";
            this.txtTKZF_JE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtTKZF_JE.Size = new System.Drawing.Size(158, 30);
            this.txtTKZF_JE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtTKZF_SE
            // 
            this.txtTKZF_SE.Location = new System.Drawing.Point(558, 0);
            this.txtTKZF_SE.Name = "txtTKZF_SE";
            this.txtTKZF_SE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtTKZF_SE.Size = new System.Drawing.Size(158, 30);
            this.txtTKZF_SE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.txtHZFP_FS,
            this.txtHZFP_JE,
            this.txtHZFP_SE});
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell13.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell13.Text = "红字发票";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHZFP_FS
            // 
            this.txtHZFP_FS.Location = new System.Drawing.Point(250, 0);
            this.txtHZFP_FS.Name = "txtHZFP_FS";
            this.txtHZFP_FS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHZFP_FS.Size = new System.Drawing.Size(150, 30);
            this.txtHZFP_FS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHZFP_JE
            // 
            this.txtHZFP_JE.Location = new System.Drawing.Point(400, 0);
            this.txtHZFP_JE.Name = "txtHZFP_JE";
            this.txtHZFP_JE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHZFP_JE.Size = new System.Drawing.Size(158, 30);
            this.txtHZFP_JE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHZFP_SE
            // 
            this.txtHZFP_SE.Location = new System.Drawing.Point(558, 0);
            this.txtHZFP_SE.Name = "txtHZFP_SE";
            this.txtHZFP_SE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHZFP_SE.Size = new System.Drawing.Size(158, 30);
            this.txtHZFP_SE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell17,
            this.txtJJFP_FS,
            this.txtJJFP_JE,
            this.txtJJFP_SE});
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell17
            // 
            this.xrTableCell17.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell17.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell17.Text = "空白剪角作废";
            this.xrTableCell17.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtJJFP_FS
            // 
            this.txtJJFP_FS.Location = new System.Drawing.Point(250, 0);
            this.txtJJFP_FS.Name = "txtJJFP_FS";
            this.txtJJFP_FS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJJFP_FS.Size = new System.Drawing.Size(150, 30);
            this.txtJJFP_FS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtJJFP_JE
            // 
            this.txtJJFP_JE.Location = new System.Drawing.Point(400, 0);
            this.txtJJFP_JE.Name = "txtJJFP_JE";
            this.txtJJFP_JE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJJFP_JE.Size = new System.Drawing.Size(158, 30);
            this.txtJJFP_JE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtJJFP_SE
            // 
            this.txtJJFP_SE.Location = new System.Drawing.Point(558, 0);
            this.txtJJFP_SE.Name = "txtJJFP_SE";
            this.txtJJFP_SE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJJFP_SE.Size = new System.Drawing.Size(158, 30);
            this.txtJJFP_SE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell21,
            this.txtHJ_FS,
            this.txtHJ_JE,
            this.txtHJ_SE});
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Size = new System.Drawing.Size(716, 30);
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell21.Size = new System.Drawing.Size(250, 30);
            this.xrTableCell21.Text = "合 计";
            this.xrTableCell21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHJ_FS
            // 
            this.txtHJ_FS.Location = new System.Drawing.Point(250, 0);
            this.txtHJ_FS.Name = "txtHJ_FS";
            this.txtHJ_FS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHJ_FS.Size = new System.Drawing.Size(150, 30);
            this.txtHJ_FS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHJ_JE
            // 
            this.txtHJ_JE.Location = new System.Drawing.Point(400, 0);
            this.txtHJ_JE.Name = "txtHJ_JE";
            this.txtHJ_JE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHJ_JE.Size = new System.Drawing.Size(158, 30);
            this.txtHJ_JE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtHJ_SE
            // 
            this.txtHJ_SE.Location = new System.Drawing.Point(558, 0);
            this.txtHJ_SE.Name = "txtHJ_SE";
            this.txtHJ_SE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtHJ_SE.Size = new System.Drawing.Size(158, 30);
            this.txtHJ_SE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // YJXXCDDReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.ReportHeader});
            this.Margins = new System.Drawing.Printing.Margins(49, 54, 100, 100);
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
