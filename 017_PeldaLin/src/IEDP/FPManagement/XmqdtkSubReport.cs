/*
 * Detail band of a report that prints one table row per record of a DataTable, with five bordered
 * cells for item, unit, unit price, quantity and amount. The constructor builds the layout, and
 * BindData must then be given the table so that each cell's Text follows its column.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 项目清单填开单的项目明细(项目名称、计量单位、单价、数量、金额)
    /// </summary>
    public class XmqdtkSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell txtXM;
        private XRTableCell txtJLDW;
        private XRTableCell txtDJ;
        private XRTableCell txtSL;
        private XRTableCell txtJE;
        private DetailBand Detail;

        public XmqdtkSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table needs columns XM, JLDW, DJ, SL and JE, one per cell.
        /// </summary>
        public void BindData(DataTable dt)
        {
            // Setting DataSource makes the detail band repeat for each row, and the bindings that
            // follow fill the cells from the current row.
            this.DataSource = dt;
            txtXM.DataBindings.Add("Text", dt, "XM");
            txtJLDW.DataBindings.Add("Text", dt, "JLDW");
            txtDJ.DataBindings.Add("Text", dt, "DJ");
            txtSL.DataBindings.Add("Text", dt, "SL");
            txtJE.DataBindings.Add("Text", dt, "JE");
        }

        /// <summary>
        /// The cells sit side by side at x = 0, 236, 356, 476 and 596, with widths 236 + 4 × 120 =
        /// 716, the table width. Only the last cell has a right border, so neighbouring cells share
        /// one dividing line.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand();
            this.xrTable1 = new XRTable();
            this.xrTableRow1 = new XRTableRow();
            this.txtXM = new XRTableCell();
            this.txtJLDW = new XRTableCell();
            this.txtDJ = new XRTableCell();
            this.txtSL = new XRTableCell();
            this.txtJE = new XRTableCell();
            ((ISupportInitialize)this.xrTable1).BeginInit();
            ((ISupportInitialize)this).BeginInit();

            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1 });
            this.Detail.Height = 31;
            this.Detail.Name = "Detail";

            this.xrTable1.Location = new Point(0, 0);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1 });
            this.xrTable1.Size = new Size(716, 30);

            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.txtXM, this.txtJLDW, this.txtDJ, this.txtSL, this.txtJE });
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Size = new Size(716, 30);

            this.txtXM.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtXM.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtXM.Location = new Point(0, 0);
            this.txtXM.Name = "txtXM";
            this.txtXM.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtXM.ParentStyleUsing.UseBorders = false;
            this.txtXM.ParentStyleUsing.UseFont = false;
            this.txtXM.Size = new Size(236, 30);
            this.txtXM.TextAlignment = TextAlignment.MiddleCenter;

            this.txtJLDW.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtJLDW.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtJLDW.Location = new Point(236, 0);
            this.txtJLDW.Name = "txtJLDW";
            this.txtJLDW.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtJLDW.ParentStyleUsing.UseBorders = false;
            this.txtJLDW.ParentStyleUsing.UseFont = false;
            this.txtJLDW.Size = new Size(120, 30);
            this.txtJLDW.TextAlignment = TextAlignment.MiddleCenter;

            this.txtDJ.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtDJ.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtDJ.Location = new Point(356, 0);
            this.txtDJ.Name = "txtDJ";
            this.txtDJ.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtDJ.ParentStyleUsing.UseBorders = false;
            this.txtDJ.ParentStyleUsing.UseFont = false;
            this.txtDJ.Size = new Size(120, 30);
            this.txtDJ.TextAlignment = TextAlignment.MiddleCenter;

            this.txtSL.Borders = BorderSide.Left | BorderSide.Bottom;
            this.txtSL.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtSL.Location = new Point(476, 0);
            this.txtSL.Name = "txtSL";
            this.txtSL.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtSL.ParentStyleUsing.UseBorders = false;
            this.txtSL.ParentStyleUsing.UseFont = false;
            this.txtSL.Size = new Size(120, 30);
            this.txtSL.TextAlignment = TextAlignment.MiddleCenter;

            this.txtJE.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.txtJE.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtJE.Location = new Point(596, 0);
            this.txtJE.Name = "txtJE";
            this.txtJE.Padding = new PaddingInfo(2, 2, 0, 0, 100f);
            this.txtJE.ParentStyleUsing.UseBorders = false;
            this.txtJE.ParentStyleUsing.UseFont = false;
            this.txtJE.Size = new Size(120, 30);
            this.txtJE.TextAlignment = TextAlignment.MiddleCenter;

            this.Bands.AddRange(new Band[] { this.Detail });
            this.Margins = new System.Drawing.Printing.Margins(100, 19, 100, 100);
            ((ISupportInitialize)this.xrTable1).EndInit();
            ((ISupportInitialize)this).EndInit();
        }
    }
}
