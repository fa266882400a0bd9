/*
 * Shows a given XtraReport in a PrintControl with Print and Exit buttons. The report is built into
 * pages when the form loads, and Print sends it to the printer.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 报表打印预览：显示报表的页面，可打印
    /// </summary>
    public class printPreview : Form
    {
        private DevExpress.XtraPrinting.Control.PrintControl printControl1;
        private Panel panel1;
        private Button btnPrint;
        private Button btnExit;
        private XtraReport report;

        public printPreview(XtraReport report)
        {
            this.report = report;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.printControl1 = new DevExpress.XtraPrinting.Control.PrintControl();
            this.panel1 = new Panel();
            this.btnPrint = new Button();
            this.btnExit = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.printControl1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.printControl1.Dock = DockStyle.Fill;
            this.printControl1.IsMetric = true;
            this.printControl1.Name = "printControl1";
            this.printControl1.ShowPageMargins = false;
            this.printControl1.TabIndex = 0;
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(942, 50);
            this.btnPrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnPrint.Location = new System.Drawing.Point(741, 14);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 1;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            this.btnExit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExit.DialogResult = DialogResult.Cancel;
            this.btnExit.Location = new System.Drawing.Point(822, 14);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "退出(&E)";
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(942, 600);
            this.Controls.Add(this.printControl1);
            this.Controls.Add(this.panel1);
            this.Name = "printPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "打印预览";
            this.Load += new EventHandler(this.printPreview_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void printPreview_Load(object sender, EventArgs e)
        {
            // CreateDocument must run before the PrintingSystem is attached, or the control has no
            // pages to show.
            report.CreateDocument();
            printControl1.PrintingSystem = report.PrintingSystem;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            report.Print();
        }
    }
}
