/*
 * A DevExpress sub-report whose only detail band holds one table row of five cells, repeated for
 * each row of the DataTable given to BindData. The cells sit side by side at x = 0, 181, 315, 490
 * and 598, and their widths add up to the table's 716.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace PeldaLin.IEDP.FPManagement {
    public class DZJZQDHZSubRpt : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.XRTable xrTable6;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell txtKPXM;
        private DevExpress.XtraReports.UI.XRTableCell txtKPR;
        private DevExpress.XtraReports.UI.XRTableCell txtFKF_MC;
        private DevExpress.XtraReports.UI.XRTableCell txtFS;
        private DevExpress.XtraReports.UI.XRTableCell txtJE;
        private DevExpress.XtraReports.UI.DetailBand Detail;

        private void InitializeComponent() {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable6 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.txtKPXM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtKPR = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtFKF_MC = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtFS = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJE = new DevExpress.XtraReports.UI.XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable6});
            this.Detail.Height = 43;
            this.Detail.Name = "Detail";
            // 
            // xrTable6
            // 
            this.xrTable6.Location = new System.Drawing.Point(0, 0);
            this.xrTable6.Name = "xrTable6";
            this.xrTable6.ParentStyleUsing.UseBorders = false;
            this.xrTable6.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6});
            this.xrTable6.Size = new System.Drawing.Size(716, 42);
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.txtKPXM,
            this.txtKPR,
            this.txtFKF_MC,
            this.txtFS,
            this.txtJE});
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Size = new System.Drawing.Size(716, 42);
            // 
            // txtKPXM
            // 
            this.txtKPXM.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtKPXM.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtKPXM.Location = new System.Drawing.Point(0, 0);
            this.txtKPXM.Name = "txtKPXM";
            this.txtKPXM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPXM.ParentStyleUsing.UseBorders = false;
            this.txtKPXM.ParentStyleUsing.UseFont = false;
            this.txtKPXM.Size = new System.Drawing.Size(181, 42);
            this.txtKPXM.Text = "txtKPXM";
            this.txtKPXM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // txtKPR
            // 
            this.txtKPR.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtKPR.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtKPR.Location = new System.Drawing.Point(181, 0);
            this.txtKPR.Name = "txtKPR";
            this.txtKPR.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPR.ParentStyleUsing.UseBorders = false;
            this.txtKPR.ParentStyleUsing.UseFont = false;
            this.txtKPR.Size = new System.Drawing.Size(134, 42);
            this.txtKPR.Text = "txtKPR";
            this.txtKPR.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // txtFKF_MC
            // 
            this.txtFKF_MC.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtFKF_MC.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtFKF_MC.Location = new System.Drawing.Point(315, 0);
            this.txtFKF_MC.Name = "txtFKF_MC";
            this.txtFKF_MC.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFKF_MC.ParentStyleUsing.UseBorders = false;
            this.txtFKF_MC.ParentStyleUsing.UseFont = false;
            this.txtFKF_MC.Size = new System.Drawing.Size(175, 42);
            this.txtFKF_MC.Text = "txtFKF_MC";
            this.txtFKF_MC.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // txtFS
            // 
            this.txtFS.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtFS.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtFS.Location = new System.Drawing.Point(490, 0);
            this.txtFS.Name = "txtFS";
            this.txtFS.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFS.ParentStyleUsing.UseBorders = false;
            this.txtFS.ParentStyleUsing.UseFont = false;
            this.txtFS.Size = new System.Drawing.Size(108, 42);
            this.txtFS.Text = "txtFS";
            this.txtFS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            // 
            // txtJE
            // 
            this.txtJE.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.txtJE.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtJE.Location = new System.Drawing.Point(598, 0);
            this.txtJE.Name = "txtJE";
            this.txtJE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJE.ParentStyleUsing.UseBorders = false;
            this.txtJE.ParentStyleUsing.UseFont = false;
            this.txtJE.Size = new System.Drawing.Size(118, 42);
            this.txtJE.Text = "txtJE";
            this.txtJE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail});
            this.Margins = new System.Drawing.Printing.Margins(100, 20, 100, 100);
            ((System.ComponentModel.ISupportInitialize)(this.xrTable6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        public DZJZQDHZSubRpt() {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DataSource makes the detail band repeat once per table row, and each binding
        /// fills one cell's Text from that row; dt must have the columns XM, SPF_MC, FS, HJJE and
        /// KPR.
        /// </summary>
        public void BindData(DataTable dt) {
            this.DataSource = dt;
            this.txtKPXM.DataBindings.Add("Text", dt, "XM");
            this.txtFKF_MC.DataBindings.Add("Text", dt, "SPF_MC");
            this.txtFS.DataBindings.Add("Text", dt, "FS");
            this.txtJE.DataBindings.Add("Text", dt, "HJJE");
            this.txtKPR.DataBindings.Add("Text", dt, "KPR");
        }
    }
}
