/*
 * A DevExpress report whose only band is a detail band holding a one-row table of seven bordered,
 * centred cells. BindData makes the table a data source and ties each cell's Text to a column, so
 * the row is printed once for each row of the table.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using PeldaLin.IEDP.GlobalInfo;
namespace PeldaLin.IEDP.FPManagement
{
	public class DZJZQDSubRpt1 : DevExpress.XtraReports.UI.XtraReport
	{
        private DevExpress.XtraReports.UI.XRTable xrTable6;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell txtKPXM;
        private DevExpress.XtraReports.UI.XRTableCell txtXMSM;
        private DevExpress.XtraReports.UI.XRTableCell txtFP_DM;
        private DevExpress.XtraReports.UI.XRTableCell txtFPHM;
        private DevExpress.XtraReports.UI.XRTableCell txtJE;
        private DevExpress.XtraReports.UI.XRTableCell txtFKF;
        private DevExpress.XtraReports.UI.XRTableCell txtKPR;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        public DZJZQDSubRpt1()
		{
			// The cells only exist after this call, so BindData must run after construction.
			InitializeComponent();
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData(DataTable dt)
        {
            // Setting DataSource is what makes the detail band repeat per row; the cell bindings
            // alone only choose which column each cell shows.
            this.DataSource = dt;
            txtKPXM.DataBindings.Add("Text", dt, "XM");
            txtXMSM.DataBindings.Add("Text", dt, "");
            txtFP_DM.DataBindings.Add("Text", dt, "FP_DM");
            txtFPHM.DataBindings.Add("Text", dt, "FPHM");
            txtJE.DataBindings.Add("Text", dt, "JE");
            txtFKF.DataBindings.Add("Text", dt, "SPF_MC");
            txtKPR.DataBindings.Add("Text", dt, "KPR");
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable6 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.txtKPXM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtXMSM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtFP_DM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtFPHM = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtJE = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtFKF = new DevExpress.XtraReports.UI.XRTableCell();
            this.txtKPR = new DevExpress.XtraReports.UI.XRTableCell();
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
            this.txtXMSM,
            this.txtFP_DM,
            this.txtFPHM,
            this.txtJE,
            this.txtFKF,
            this.txtKPR});
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Size = new System.Drawing.Size(716, 42);
            // 
            // txtKPXM
            // 
            this.txtKPXM.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtKPXM.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtKPXM.Location = new System.Drawing.Point(0, 0);
            this.txtKPXM.Name = "txtKPXM";
            this.txtKPXM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPXM.ParentStyleUsing.UseBorders = false;
            this.txtKPXM.ParentStyleUsing.UseFont = false;
            this.txtKPXM.Size = new System.Drawing.Size(143, 42);
            this.txtKPXM.Text = "txtKPXM";
            this.txtKPXM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtXMSM
            // 
            this.txtXMSM.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtXMSM.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtXMSM.Location = new System.Drawing.Point(143, 0);
            this.txtXMSM.Name = "txtXMSM";
            this.txtXMSM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtXMSM.ParentStyleUsing.UseBorders = false;
            this.txtXMSM.ParentStyleUsing.UseFont = false;
            this.txtXMSM.Size = new System.Drawing.Size(101, 42);
            this.txtXMSM.Text = "txtXMSM";
            this.txtXMSM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtFP_DM
            // 
            this.txtFP_DM.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtFP_DM.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFP_DM.Location = new System.Drawing.Point(244, 0);
            this.txtFP_DM.Name = "txtFP_DM";
            this.txtFP_DM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFP_DM.ParentStyleUsing.UseBorders = false;
            this.txtFP_DM.ParentStyleUsing.UseFont = false;
            this.txtFP_DM.Size = new System.Drawing.Size(101, 42);
            this.txtFP_DM.Text = "txtFP_DM";
            this.txtFP_DM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtFPHM
            // 
            this.txtFPHM.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtFPHM.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFPHM.Location = new System.Drawing.Point(345, 0);
            this.txtFPHM.Name = "txtFPHM";
            this.txtFPHM.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFPHM.ParentStyleUsing.UseBorders = false;
            this.txtFPHM.ParentStyleUsing.UseFont = false;
            this.txtFPHM.Size = new System.Drawing.Size(83, 42);
            this.txtFPHM.Text = "txtFPHM";
            this.txtFPHM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtJE
            // 
            this.txtJE.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtJE.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtJE.Location = new System.Drawing.Point(428, 0);
            this.txtJE.Name = "txtJE";
            this.txtJE.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtJE.ParentStyleUsing.UseBorders = false;
            this.txtJE.ParentStyleUsing.UseFont = false;
            this.txtJE.Size = new System.Drawing.Size(75, 42);
            this.txtJE.Text = "txtJE";
            this.txtJE.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtFKF
            // 
            this.txtFKF.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtFKF.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFKF.Location = new System.Drawing.Point(504, 0);
            this.txtFKF.Name = "txtFKF";
            this.txtFKF.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtFKF.ParentStyleUsing.UseBorders = false;
            this.txtFKF.ParentStyleUsing.UseFont = false;
            this.txtFKF.Size = new System.Drawing.Size(134, 42);
            this.txtFKF.Text = "txtFKF";
            this.txtFKF.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // txtKPR
            // 
            this.txtKPR.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.txtKPR.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtKPR.Location = new System.Drawing.Point(639, 0);
            this.txtKPR.Name = "txtKPR";
            this.txtKPR.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtKPR.ParentStyleUsing.UseBorders = false;
            this.txtKPR.ParentStyleUsing.UseFont = false;
            this.txtKPR.Size = new System.Drawing.Size(77, 42);
            this.txtKPR.Text = "txtKPR";
            this.txtKPR.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // DZJZQDSubRpt1
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail});
            ((System.ComponentModel.ISupportInitialize)(this.xrTable6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
	}
}
