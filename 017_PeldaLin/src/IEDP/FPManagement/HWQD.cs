/*
 * Dialog showing the item lines of one issued invoice, identified by the KPID passed to the
 * constructor. Load queries FPManage.GetDZMXXX and fills a two-column grid. The header label takes
 * its code, number and buyer from the first returned row.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 货物清单：显示已开具发票的项目明细
    /// </summary>
    public class HWQD : Form
    {
        private DataGridView dgvXM;
        private Label lblFP;
        private Button btnClose;
        private string kpid;

        public HWQD(string kpid)
        {
            // A null kpid fails later in Load, where Replace is called on it.
            this.kpid = kpid;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgvXM = new DataGridView();
            this.lblFP = new Label();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvXM)).BeginInit();
            this.SuspendLayout();
            this.lblFP.Location = new System.Drawing.Point(12, 9);
            this.lblFP.Size = new System.Drawing.Size(460, 20);
            this.lblFP.Name = "lblFP";
            this.dgvXM.AllowUserToAddRows = false;
            this.dgvXM.AllowUserToDeleteRows = false;
            this.dgvXM.ReadOnly = true;
            this.dgvXM.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvXM.Location = new System.Drawing.Point(12, 32);
            this.dgvXM.Size = new System.Drawing.Size(460, 220);
            this.dgvXM.Name = "dgvXM";
            this.btnClose.Location = new System.Drawing.Point(397, 262);
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(484, 297);
            this.Controls.Add(this.lblFP);
            this.Controls.Add(this.dgvXM);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "HWQD";
            this.Text = "货物清单";
            this.Load += new EventHandler(this.HWQD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvXM)).EndInit();
            this.ResumeLayout(false);
        }

        private void HWQD_Load(object sender, EventArgs e)
        {
            // Builds a parenthesized quoted list with single quotes doubled. For example, a'b
            // becomes ('a''b').
            DataSet ds = FPManage.GetDZMXXX("('" + kpid.Replace("'", "''") + "')");
            DataTable dt = new DataTable();
            dt.Columns.Add("项目名称");
            dt.Columns.Add("金额");
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Rows with no item name are left out of the grid.
                if (dr["XM"] == DBNull.Value)
                {
                    continue;
                }
                dt.Rows.Add(dr["XM"], dr["JE"]);
            }
            // The header reads the first row even when that row was skipped from the grid for a
            // null XM.
            if (ds.Tables[0].Rows.Count > 0)
            {
                lblFP.Text = "发票代码：" + ds.Tables[0].Rows[0]["FP_DM"] + "  发票号码：" + ds.Tables[0].Rows[0]["FPHM"]
                    + "  受票方：" + ds.Tables[0].Rows[0]["SPF_MC"];
            }
            dgvXM.DataSource = dt;
        }
    }
}
