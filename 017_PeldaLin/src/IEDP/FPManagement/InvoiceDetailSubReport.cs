/*
 * DevExpress report with one detail band holding a single-row table of four cells. The constructor
 * only builds the layout. BindData then sets the report's data source and binds each cell's Text
 * to a column by name, so every row of the table prints as one bordered line.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace PeldaLin.IEDP.FPManagement
{
    public class InvoiceDetailSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private XRTable xrTable6;
        private XRTableRow xrTableRow6;
        private XRTableCell txtKPXM;
        private XRTableCell txtKPR;
        private XRTableCell txtHJJE;
        private XRTableCell txtFS;
        private DetailBand Detail;

        public InvoiceDetailSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table needs columns XM, KPR, HJJE and FS, one per cell.
        /// </summary>
        public void BindData(DataTable dt)
        {
            // The report and the cell bindings use the same table, so the detail band repeats once
            // per row.
            this.DataSource = dt;
            // Bindings match column names exactly; a name that is not in the table fails when the
            // binding is resolved.
            txtKPXM.DataBindings.Add("Text", dt, "XM");
            txtKPR.DataBindings.Add("Text", dt, "KPR");
            txtHJJE.DataBindings.Add("Text", dt, "HJJE");
            txtFS.DataBindings.Add("Text", dt, "FS");
        }

        /// <summary>
        /// Cell widths 265+204+123+124 fill the 716 table; only the last cell has a right border.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand();
            this.xrTable6 = new XRTable();
            this.xrTableRow6 = new XRTableRow();
            this.txtKPXM = new XRTableCell();
            this.txtKPR = new XRTableCell();
            this.txtHJJE = new XRTableCell();
            this.txtFS = new XRTableCell();
            ((ISupportInitialize)this.xrTable6).BeginInit();
            ((ISupportInitialize)this).BeginInit();

            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable6 });
            this.Detail.Height = 43;
            this.Detail.Name = "Detail";

            this.xrTable6.Location = new Point(0, 0);
            this.xrTable6.Name = "xrTable6";
            this.xrTable6.Rows.AddRange(new XRTableRow[] { this.xrTableRow6 });
            this.xrTable6.Size = new Size(716, 42);

            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.txtKPXM, this.txtKPR, this.txtHJJE, this.txtFS });
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Size = new Size(716, 42);

            this.txtKPXM.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtKPXM.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtKPXM.Location = new Point(0, 0);
            this.txtKPXM.Name = "txtKPXM";
            this.txtKPXM.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtKPXM.ParentStyleUsing.UseBorders = false;
            this.txtKPXM.ParentStyleUsing.UseFont = false;
            this.txtKPXM.Size = new Size(265, 42);
            this.txtKPXM.TextAlignment = TextAlignment.MiddleCenter;

            this.txtKPR.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtKPR.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtKPR.Location = new Point(265, 0);
            this.txtKPR.Name = "txtKPR";
            this.txtKPR.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtKPR.ParentStyleUsing.UseBorders = false;
            this.txtKPR.ParentStyleUsing.UseFont = false;
            this.txtKPR.Size = new Size(204, 42);
            this.txtKPR.TextAlignment = TextAlignment.MiddleCenter;

            this.txtHJJE.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtHJJE.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtHJJE.Location = new Point(469, 0);
            this.txtHJJE.Name = "txtHJJE";
            this.txtHJJE.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtHJJE.ParentStyleUsing.UseBorders = false;
            this.txtHJJE.ParentStyleUsing.UseFont = false;
            this.txtHJJE.Size = new Size(123, 42);
            this.txtHJJE.TextAlignment = TextAlignment.MiddleCenter;

            this.txtFS.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.txtFS.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtFS.Location = new Point(592, 0);
            this.txtFS.Name = "txtFS";
            this.txtFS.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtFS.ParentStyleUsing.UseBorders = false;
            this.txtFS.ParentStyleUsing.UseFont = false;
            this.txtFS.Size = new Size(124, 42);
            this.txtFS.TextAlignment = TextAlignment.MiddleCenter;

            this.Bands.AddRange(new Band[] { this.Detail });
            this.Margins = new System.Drawing.Printing.Margins(100, 19, 100, 100);
            ((ISupportInitialize)this.xrTable6).EndInit();
            ((ISupportInitialize)this).EndInit();
        }
    }
}
