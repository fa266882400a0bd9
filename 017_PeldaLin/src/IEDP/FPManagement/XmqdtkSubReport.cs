using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 项目清单填开的项目行：每行一个项目(名称、计量单位、单价、数量、金额)
    /// </summary>
    public class XmqdtkSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell txtXM;
        private DevExpress.XtraReports.UI.XRTableCell txtDW;
        private DevExpress.XtraReports.UI.XRTableCell txtDJ;
        private DevExpress.XtraReports.UI.XRTableCell txtSL;
        private DevExpress.XtraReports.UI.XRTableCell txtJE;
        private DevExpress.XtraReports.UI.DetailBand Detail;

        public XmqdtkSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 绑定数据：项目表的列 XM、DW、DJ、SL、JE
        /// </summary>
        public void BindData(DataTable dt)
        {
            this.DataSource = dt;
            txtXM.DataBindings.Add("Text", dt, "XM");
            txtDW.DataBindings.Add("Text", dt, "DW");
            txtDJ.DataBindings.Add("Text", dt, "DJ");
            txtSL.DataBindings.Add("Text", dt, "SL");
            txtJE.DataBindings.Add("Text", dt, "JE");
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.txtXM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtDW = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtDJ = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtSL = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJE = new DevExpress.XtraReports.UI.XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable1});
            this.Detail.Height = 25;
            this.Detail.Name = "Detail";
            // 
            // xrTable1
            // 
            this.xrTable1.Location = new System.Drawing.Point(0, 0);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.ParentStyleUsing.UseBorders = false;
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.xrTable1.Size = new System.Drawing.Size(716, 25);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.txtXM,
            this.txtDW,
            this.txtDJ,
            this.txtSL,
            this.txtJE});
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Size = new System.Drawing.Size(716, 25);
            // 
            // txtXM
            // 
            this.txtXM.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtXM.Location = new System.Drawing.Point(0, 0);
            this.txtXM.Name = "txtXM";
            this.txtXM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtXM.ParentStyleUsing.UseBorders = false;
            this.txtXM.Size = new System.Drawing.Size(282, 25);
            this.txtXM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // txtDW
            // 
            this.txtDW.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtDW.Location = new System.Drawing.Point(282, 0);
            this.txtDW.Name = "txtDW";
            this.txtDW.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtDW.ParentStyleUsing.UseBorders = false;
            this.txtDW.Size = new System.Drawing.Size(109, 25);
            this.txtDW.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtDJ
            // 
            this.txtDJ.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtDJ.Location = new System.Drawing.Point(391, 0);
            this.txtDJ.Name = "txtDJ";
            this.txtDJ.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtDJ.ParentStyleUsing.UseBorders = false;
            this.txtDJ.Size = new System.Drawing.Size(100, 25);
            this.txtDJ.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtSL
            // 
            this.txtSL.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtSL.Location = new System.Drawing.Point(491, 0);
            this.txtSL.Name = "txtSL";
            this.txtSL.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtSL.ParentStyleUsing.UseBorders = false;
            this.txtSL.Size = new System.Drawing.Size(108, 25);
            this.txtSL.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtJE
            // 
            this.txtJE.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtJE.Location = new System.Drawing.Point(599, 0);
            this.txtJE.Name = "txtJE";
            this.txtJE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJE.ParentStyleUsing.UseBorders = false;
            this.txtJE.Size = new System.Drawing.Size(117, 25);
            this.txtJE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // XmqdtkSubReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail});
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
