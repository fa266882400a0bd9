namespace PeldaLin.IEDP.FPManagement
{
    partial class XmqdtkReport
    {
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel txtFP_HM;
        private DevExpress.XtraReports.UI.XRTable xrTable9;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRLabel txtFPDM;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRLabel txtSPF_MC;
        private DevExpress.XtraReports.UI.XRLabel txtSPF_SBH;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel txtKPF_MC;
        private DevExpress.XtraReports.UI.XRLabel txtKPF_SBH;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel txtJE_DX;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel txtJE_XX;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel txtBZ;
        private DevExpress.XtraReports.UI.Subreport subreport1;
        private XmqdtkSubReport xmqdtkSubReport1;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;

        private void InitializeComponent()
        {
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.subreport1 = new DevExpress.XtraReports.UI.Subreport();
            this.xmqdtkSubReport1 = new XmqdtkSubReport();
            this.xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtBZ = new DevExpress.XtraReports.UI.XRLabel();
            this.txtJE_DX = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtJE_XX = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtSPF_MC = new DevExpress.XtraReports.UI.XRLabel();
            this.txtSPF_SBH = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtKPF_MC = new DevExpress.XtraReports.UI.XRLabel();
            this.txtKPF_SBH = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtFPDM = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtFP_HM = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTable9 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xmqdtkSubReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.subreport1,
            this.xrLabel10,
            this.txtBZ,
            this.txtJE_DX,
            this.xrLabel7,
            this.txtJE_XX,
            this.xrLabel3,
            this.xrLabel12,
            this.txtSPF_MC,
            this.txtSPF_SBH,
            this.xrLabel9,
            this.xrLabel8,
            this.txtKPF_MC,
            this.txtKPF_SBH,
            this.xrLabel5,
            this.txtFPDM,
            this.xrLabel2,
            this.xrLabel1,
            this.xrLabel4,
            this.txtFP_HM,
            this.xrTable9});
            this.ReportHeader.Height = 610;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // subreport1
            // 
            this.subreport1.Location = new System.Drawing.Point(17, 217);
            this.subreport1.Name = "subreport1";
            this.subreport1.ReportSource = this.xmqdtkSubReport1;
            // 
            // xrLabel10
            // 
            this.xrLabel10.Location = new System.Drawing.Point(17, 290);
            this.xrLabel10.Name = "xrLabel10";
            this.xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel10.Size = new System.Drawing.Size(133, 25);
            this.xrLabel10.Text = "备注：";
            this.xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtBZ
            // 
            this.txtBZ.Location = new System.Drawing.Point(150, 290);
            this.txtBZ.Name = "txtBZ";
            this.txtBZ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtBZ.Size = new System.Drawing.Size(583, 25);
            this.txtBZ.Text = "txtJE_XX";
            this.txtBZ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtJE_DX
            // 
            this.txtJE_DX.Location = new System.Drawing.Point(526, 256);
            this.txtJE_DX.Name = "txtJE_DX";
            this.txtJE_DX.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJE_DX.Size = new System.Drawing.Size(208, 25);
            this.txtJE_DX.Text = "txtJE_DX";
            this.txtJE_DX.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Location = new System.Drawing.Point(417, 256);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel7.Size = new System.Drawing.Size(108, 25);
            this.xrLabel7.Text = "金额大写：";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtJE_XX
            // 
            this.txtJE_XX.Location = new System.Drawing.Point(150, 256);
            this.txtJE_XX.Name = "txtJE_XX";
            this.txtJE_XX.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJE_XX.Size = new System.Drawing.Size(183, 25);
            this.txtJE_XX.Text = "txtJE_XX";
            this.txtJE_XX.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Location = new System.Drawing.Point(17, 256);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.Size = new System.Drawing.Size(133, 25);
            this.xrLabel3.Text = "金额小写：";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel12
            // 
            this.xrLabel12.Location = new System.Drawing.Point(375, 125);
            this.xrLabel12.Name = "xrLabel12";
            this.xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel12.Size = new System.Drawing.Size(108, 25);
            this.xrLabel12.Text = "受票方名称：";
            this.xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtSPF_MC
            // 
            this.txtSPF_MC.Location = new System.Drawing.Point(483, 125);
            this.txtSPF_MC.Name = "txtSPF_MC";
            this.txtSPF_MC.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtSPF_MC.Size = new System.Drawing.Size(208, 25);
            this.txtSPF_MC.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtSPF_SBH
            // 
            this.txtSPF_SBH.Location = new System.Drawing.Point(150, 125);
            this.txtSPF_SBH.Name = "txtSPF_SBH";
            this.txtSPF_SBH.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtSPF_SBH.Size = new System.Drawing.Size(183, 25);
            this.txtSPF_SBH.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel9
            // 
            this.xrLabel9.Location = new System.Drawing.Point(17, 125);
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel9.Size = new System.Drawing.Size(133, 25);
            this.xrLabel9.Text = "受票方识别号：";
            this.xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel8
            // 
            this.xrLabel8.Location = new System.Drawing.Point(375, 92);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel8.Size = new System.Drawing.Size(108, 25);
            this.xrLabel8.Text = "开票方名称：";
            this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtKPF_MC
            // 
            this.txtKPF_MC.Location = new System.Drawing.Point(483, 92);
            this.txtKPF_MC.Name = "txtKPF_MC";
            this.txtKPF_MC.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPF_MC.Size = new System.Drawing.Size(208, 25);
            this.txtKPF_MC.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtKPF_SBH
            // 
            this.txtKPF_SBH.Location = new System.Drawing.Point(150, 92);
            this.txtKPF_SBH.Name = "txtKPF_SBH";
            this.txtKPF_SBH.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPF_SBH.Size = new System.Drawing.Size(183, 25);
            this.txtKPF_SBH.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Location = new System.Drawing.Point(17, 92);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel5.Size = new System.Drawing.Size(133, 25);
            this.xrLabel5.Text = "开票方识别号：";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtFPDM
            // 
            this.txtFPDM.Location = new System.Drawing.Point(125, 58);
            this.txtFPDM.Name = "txtFPDM";
            this.txtFPDM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFPDM.Size = new System.Drawing.Size(183, 25);
            this.txtFPDM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Location = new System.Drawing.Point(17, 58);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel2.Size = new System.Drawing.Size(108, 25);
            this.xrLabel2.Text = "发票代码：";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.Location = new System.Drawing.Point(175, 0);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.ParentStyleUsing.UseFont = false;
            this.xrLabel1.Size = new System.Drawing.Size(409, 50);
            this.xrLabel1.Text = "项目清单填开";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Location = new System.Drawing.Point(375, 58);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.Size = new System.Drawing.Size(108, 25);
            this.xrLabel4.Text = "发票号码：";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // txtFP_HM
            // 
            this.txtFP_HM.Location = new System.Drawing.Point(483, 58);
            this.txtFP_HM.Name = "txtFP_HM";
            this.txtFP_HM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFP_HM.Size = new System.Drawing.Size(183, 25);
            this.txtFP_HM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            // 
            // xrTable9
            // 
            this.xrTable9.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTable9.Location = new System.Drawing.Point(17, 167);
            this.xrTable9.Name = "xrTable9";
            this.xrTable9.ParentStyleUsing.UseBorders = false;
            this.xrTable9.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10});
            this.xrTable9.Size = new System.Drawing.Size(716, 50);
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.xrTableCell14,
            this.xrTableCell18,
            this.xrTableCell20,
            this.xrTableCell26});
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Size = new System.Drawing.Size(716, 50);
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Location = new System.Drawing.Point(0, 0);
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell13.Size = new System.Drawing.Size(282, 50);
            this.xrTableCell13.Text = "项目名称";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell14
            // 
            this.xrTableCell14.Location = new System.Drawing.Point(282, 0);
            this.xrTableCell14.Name = "xrTableCell14";
            this.xrTableCell14.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell14.Size = new System.Drawing.Size(109, 50);
            this.xrTableCell14.Text = "计量单位";
            this.xrTableCell14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell18
            // 
            this.xrTableCell18.Location = new System.Drawing.Point(391, 0);
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell18.Size = new System.Drawing.Size(100, 50);
            this.xrTableCell18.Text = "单价";
            this.xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell20
            // 
            this.xrTableCell20.Location = new System.Drawing.Point(491, 0);
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell20.Size = new System.Drawing.Size(108, 50);
            this.xrTableCell20.Text = "数量";
            this.xrTableCell20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTableCell26
            // 
            this.xrTableCell26.Location = new System.Drawing.Point(599, 0);
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrTableCell26.Size = new System.Drawing.Size(117, 50);
            this.xrTableCell26.Text = "金额";
            this.xrTableCell26.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // XmqdtkReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.ReportHeader});
            this.Margins = new System.Drawing.Printing.Margins(49, 54, 100, 100);
            ((System.ComponentModel.ISupportInitialize)(this.xmqdtkSubReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
