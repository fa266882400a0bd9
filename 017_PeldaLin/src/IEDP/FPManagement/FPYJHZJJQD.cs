/*
 * Read-only dialog that lists the number ranges held in a DataSet it is given. The constructor
 * stores the set, and the Load handler copies its first table into a grid with display headings.
 * The handler also sums the FS column and shows the range count and the copy total in the label.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧汇总明细：汇总中空白剪角作废的号段清单
    /// </summary>
    public class FPYJHZJJQD : Form
    {
        private DataGridView dgvHD;
        private Label lblHJ;
        private Button btnClose;
        private DataSet dsHD;

        public FPYJHZJJQD(DataSet ds)
        {
            // Load reads Tables[0] with columns FP_DM, FPQH, FPZH, FS and RKRQ, so the set must
            // hold at least that table.
            this.dsHD = ds;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgvHD = new DataGridView();
            this.lblHJ = new Label();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHD)).BeginInit();
            this.SuspendLayout();
            this.dgvHD.AllowUserToAddRows = false;
            this.dgvHD.AllowUserToDeleteRows = false;
            this.dgvHD.ReadOnly = true;
            this.dgvHD.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvHD.Location = new System.Drawing.Point(12, 12);
            this.dgvHD.Size = new System.Drawing.Size(500, 220);
            this.dgvHD.Name = "dgvHD";
            this.lblHJ.Location = new System.Drawing.Point(12, 244);
            this.lblHJ.Size = new System.Drawing.Size(400, 20);
            this.lblHJ.Name = "lblHJ";
            this.btnClose.Location = new System.Drawing.Point(437, 240);
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(524, 275);
            this.Controls.Add(this.dgvHD);
            this.Controls.Add(this.lblHJ);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FPYJHZJJQD";
            this.Text = "空白剪角作废明细";
            this.Load += new EventHandler(this.FPYJHZJJQD_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvHD)).EndInit();
            this.ResumeLayout(false);
        }

        private void FPYJHZJJQD_Load(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("发票代码");
            dt.Columns.Add("发票起号");
            dt.Columns.Add("发票止号");
            dt.Columns.Add("份数");
            dt.Columns.Add("入库日期");
            int fs = 0;
            foreach (DataRow dr in dsHD.Tables[0].Rows)
            {
                // A null RKRQ is shown as blank instead of being passed to the date conversion.
                dt.Rows.Add(dr["FP_DM"], dr["FPQH"], dr["FPZH"], dr["FS"],
                    dr["RKRQ"] == DBNull.Value ? "" : Convert.ToDateTime(dr["RKRQ"]).ToString("yyyy-MM-dd"));
                // FS must be numeric here; for example, ranges of 25 and 50 copies show "共 2
                // 个号段，75 份".
                fs += Convert.ToInt32(dr["FS"]);
            }
            dgvHD.DataSource = dt;
            lblHJ.Text = "共 " + dt.Rows.Count + " 个号段，" + fs + " 份";
        }
    }
}
