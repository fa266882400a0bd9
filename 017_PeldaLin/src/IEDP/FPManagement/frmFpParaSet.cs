/*
 * Dialog that edits the row of iedp_fp_location with id 1: two millimetre offsets and two flags
 * stored as "1" or "0". Load calls InitLocation and then reads the values through FPSystemInfo.
 * Save writes them back with a parameterised update and calls InitLocation again before closing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 打印设置：打印位置微调(左边距、上边距，毫米)、打印前确认、打印前选择打印机(iedp_fp_location)
    /// </summary>
    public class frmFpParaSet : Form
    {
        private NumericUpDown numX;
        private NumericUpDown numY;
        private CheckBox chkDYQR;
        private CheckBox chkDYJXZ;
        private Button btnSave;
        private Button btnCancel;

        public frmFpParaSet()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Label lblX = new Label();
            Label lblY = new Label();
            this.numX = new NumericUpDown();
            this.numY = new NumericUpDown();
            this.chkDYQR = new CheckBox();
            this.chkDYJXZ = new CheckBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            lblX.Location = new System.Drawing.Point(12, 15);
            lblX.Size = new System.Drawing.Size(110, 20);
            lblX.Text = "左边距调整(毫米)：";
            this.numX.Location = new System.Drawing.Point(125, 12);
            this.numX.Size = new System.Drawing.Size(80, 21);
            this.numX.Minimum = -100;
            this.numX.Maximum = 100;
            this.numX.Name = "numX";
            lblY.Location = new System.Drawing.Point(12, 45);
            lblY.Size = new System.Drawing.Size(110, 20);
            lblY.Text = "上边距调整(毫米)：";
            this.numY.Location = new System.Drawing.Point(125, 42);
            this.numY.Size = new System.Drawing.Size(80, 21);
            this.numY.Minimum = -100;
            this.numY.Maximum = 100;
            this.numY.Name = "numY";
            this.chkDYQR.Location = new System.Drawing.Point(12, 72);
            this.chkDYQR.Size = new System.Drawing.Size(200, 20);
            this.chkDYQR.Text = "打印前确认";
            this.chkDYQR.Name = "chkDYQR";
            this.chkDYJXZ.Location = new System.Drawing.Point(12, 96);
            this.chkDYJXZ.Size = new System.Drawing.Size(200, 20);
            this.chkDYJXZ.Text = "打印前选择打印机";
            this.chkDYJXZ.Name = "chkDYJXZ";
            this.btnSave.Location = new System.Drawing.Point(56, 128);
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.Location = new System.Drawing.Point(137, 128);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "退出(&C)";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnSave;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 163);
            this.Controls.Add(lblX);
            this.Controls.Add(this.numX);
            this.Controls.Add(lblY);
            this.Controls.Add(this.numY);
            this.Controls.Add(this.chkDYQR);
            this.Controls.Add(this.chkDYJXZ);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "frmFpParaSet";
            this.Text = "打印设置";
            this.Load += new EventHandler(this.frmFpParaSet_Load);
            this.ResumeLayout(false);
        }

        private void frmFpParaSet_Load(object sender, EventArgs e)
        {
            FPSystemInfo.InitLocation();
            // The NumericUpDown limits are −100 to 100, so a stored value outside that range makes
            // this assignment throw.
            numX.Value = FPSystemInfo.X;
            numY.Value = FPSystemInfo.Y;
            chkDYQR.Checked = FPSystemInfo.DYQR == "1";
            chkDYJXZ.Checked = FPSystemInfo.DYJXZ == "1";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            IDbDataParameter[] pa = new IDbDataParameter[4];
            // The order must match @p0 to @p3 in the update: x, y, DYQR, DYJXZ.
            object[] values = { (int)numX.Value, (int)numY.Value, chkDYQR.Checked ? "1" : "0", chkDYJXZ.Checked ? "1" : "0" };
            for (int i = 0; i < pa.Length; i++)
            {
                pa[i] = dps.GetDbFactory().CreateParameter();
                pa[i].ParameterName = "@p" + i;
                pa[i].Value = values[i];
            }
            // A result of 0 is treated as a failed save: the dialog stays open and InitLocation is
            // not called again.
            if (dps.DoUpdateParameter("update iedp_fp_location set x=@p0,y=@p1,DYQR=@p2,DYJXZ=@p3 where id=1", pa) == 0)
            {
                MessageBox.Show("保存打印设置失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FPSystemInfo.InitLocation();
            MessageBox.Show("保存成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.Close();
        }
    }
}
