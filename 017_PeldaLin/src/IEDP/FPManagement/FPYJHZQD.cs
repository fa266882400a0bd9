/*
 * Read-only dialog listing one group of issued invoices from a DataSet it is given. Load copies
 * each row of the first table into a grid with display headings, formats KPRQ as a date, and adds
 * HJJE into a decimal total. The label then shows the invoice count and that total.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧汇总明细：汇总中一类已开发票(正常开具、作废、红字)的清单
    /// </summary>
    public class FPYJHZQD : Form
    {
        private DataGridView dgvFP;
        private Label lblHJ;
        private Button btnClose;
        private DataSet dsFP;

        public FPYJHZQD(DataSet ds)
        {
            // Load reads Tables[0], which must have FP_DM, FPHM, KPRQ, SPF_MC, HJJE and SE
            // columns.
            this.dsFP = ds;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgvFP = new DataGridView();
            this.lblHJ = new Label();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFP)).BeginInit();
            this.SuspendLayout();
            this.dgvFP.AllowUserToAddRows = false;
            this.dgvFP.AllowUserToDeleteRows = false;
            this.dgvFP.ReadOnly = true;
            this.dgvFP.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFP.Location = new System.Drawing.Point(12, 12);
            this.dgvFP.Size = new System.Drawing.Size(600, 260);
            this.dgvFP.Name = "dgvFP";
            this.lblHJ.Location = new System.Drawing.Point(12, 284);
            this.lblHJ.Size = new System.Drawing.Size(500, 20);
            this.lblHJ.Name = "lblHJ";
            this.btnClose.Location = new System.Drawing.Point(537, 280);
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(624, 315);
            this.Controls.Add(this.dgvFP);
            this.Controls.Add(this.lblHJ);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FPYJHZQD";
            this.Text = "发票明细";
            this.Load += new EventHandler(this.FPYJHZQD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFP)).EndInit();
            this.ResumeLayout(false);
        }

        private void FPYJHZQD_Load(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("发票代码");
            dt.Columns.Add("发票号码");
            dt.Columns.Add("开票日期");
            dt.Columns.Add("受票方名称");
            dt.Columns.Add("金额");
            dt.Columns.Add("税额");
            decimal hjje = 0;
            foreach (DataRow dr in dsFP.Tables[0].Rows)
            {
                // KPRQ is converted with no DBNull check, so every row needs a date.
                dt.Rows.Add(dr["FP_DM"], dr["FPHM"], Convert.ToDateTime(dr["KPRQ"]).ToString("yyyy-MM-dd"), dr["SPF_MC"], dr["HJJE"], dr["SE"]);
                // Only HJJE is totalled, and SE is shown but not summed. For example, 100.5 and 20
                // give "金额合计 120.50".
                hjje += Convert.ToDecimal(dr["HJJE"]);
            }
            dgvFP.DataSource = dt;
            lblHJ.Text = "共 " + dt.Rows.Count + " 份，金额合计 " + hjje.ToString("0.00");
        }
    }
}
