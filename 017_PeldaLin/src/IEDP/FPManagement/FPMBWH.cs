/*
 * Workbench page for editing invoice templates. The combo box lists templates from FPManage. Each
 * selection rebuilds an FPKJControl from the stored template, its custom items, its grid columns
 * and its formula. Save reads the designer's info back and either updates the selected record or
 * inserts a new client version, then reloads the list.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票模板维护(工作台页面)：选择票证模板，在设计状态的票面(FPKJControl)上添加自定义项、自定义列，编辑公式；
    /// 保存时模板未开具过发票则更新该客户端版本，开具过则另存为新的客户端版本(C_BBH加1)
    /// </summary>
    public class FPMBWH : UserControl
    {
        private Panel panelTop;
        private Label label1;
        private ComboBox cmbMB;
        private Button btnFormula;
        private Button btnSave;
        private Button btnExit;
        private Panel panelDesign;
        private FPKJControl fpKJControl;

        private IContainer components = null;

        public FPMBWH()
        {
            InitializeComponent();
        }

        private void FPMBWH_Load(object sender, EventArgs e)
        {
            InitMBList(null);
        }

        /// <summary>
        /// 填充模板列表，并选中指定的客户端模板(为空时选第一个)
        /// </summary>
        private void InitMBList(string id)
        {
            DataTable dt = FPManage.GetFPMBList().Tables[0];
            // Adds a computed display column that joins name, version and client version, so the
            // list shows e.g. name（版本1.2）.
            dt.Columns.Add("MC", typeof(string), "MB_MC+'（版本'+BBH+'.'+C_BBH+'）'");
            // The handler is detached while the data source is rebound so that binding does not
            // load a designer for an intermediate selection.
            this.cmbMB.SelectedIndexChanged -= new EventHandler(this.cmbMB_SelectedIndexChanged);
            this.cmbMB.DisplayMember = "MC";
            this.cmbMB.ValueMember = "ID";
            this.cmbMB.DataSource = dt;
            this.cmbMB.SelectedIndexChanged += new EventHandler(this.cmbMB_SelectedIndexChanged);
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("没有可维护的发票模板，请先同步发票模板！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!string.IsNullOrEmpty(id))
                this.cmbMB.SelectedValue = long.Parse(id);
            LoadDesigner();
        }

        private void cmbMB_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadDesigner();
        }

        /// <summary>
        /// 在设计状态加载选中的模板：原始模板(MBXX)加上已保存的自定义项(PM_ZDY)、自定义列(GRID_ZDY)和公式(FORMULA)
        /// </summary>
        private void LoadDesigner()
        {
            if (this.cmbMB.SelectedValue == null)
                return;
            DataRowView mb = FPManage.GetFPMBByID(Convert.ToInt64(this.cmbMB.SelectedValue));
            DesignerInfo info = new DesignerInfo();
            // The stored template text is wrapped in a root object before it is given to the
            // designer.
            info.FPMB = "{root:" + mb["MBXX"].ToString() + "}";
            info.ZdypmItem = mb["PM_ZDY"].ToString();
            info.ZdypmGridItem = mb["GRID_ZDY"].ToString();
            info.Formula = mb["FORMULA"].ToString();

            if (this.fpKJControl != null)
            {
                // The old designer is removed and disposed before a new one is built, so each load
                // starts from a fresh control.
                this.panelDesign.Controls.Remove(this.fpKJControl);
                this.fpKJControl.Dispose();
            }
            this.fpKJControl = new FPKJControl();
            this.fpKJControl.Name = "fpKJControl";
            this.panelDesign.Controls.Add(this.fpKJControl);
            this.fpKJControl.LoadDesigner(info);
        }

        private void btnFormula_Click(object sender, EventArgs e)
        {
            if (this.fpKJControl != null)
                this.fpKJControl.ShowFormulaEditor();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.fpKJControl == null)
                return;
            // Without changes nothing is written and the list is not reloaded.
            if (!this.fpKJControl.Changed)
            {
                MessageBox.Show("模板没有修改！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string id = this.cmbMB.SelectedValue.ToString();
            DesignerInfo info = this.fpKJControl.GetDesignerInfo();
            try
            {
                // If an exception is thrown by either branch, the error is shown and the method
                // returns before the list reloads.
                if (FPManage.JudgeUseMb(id))
                {
                    // 已开具过的发票仍按原版本查看和补打，修改另存为新的客户端版本
                    string whid = FPManage.GainWhid(id);
                    // The new client version is the highest existing one for this whid plus one.
                    FPManage.InsertFPMB(info, whid, int.Parse(FPManage.GainMaxBbh(whid)) + 1);
                    // With id cleared, InitMBList leaves the list on its first row after the
                    // reload, since the new record's ID is not known here.
                    id = string.Empty;
                }
                else
                {
                    // An updated record keeps its id, so the reload selects the same template
                    // again.
                    FPManage.UpdateFPMB(info, long.Parse(id));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("模板保存失败！" + ex.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show("模板保存成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            InitMBList(id);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            EdpWorkbench.Close(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbMB = new System.Windows.Forms.ComboBox();
            this.btnFormula = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.panelDesign = new System.Windows.Forms.Panel();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.label1);
            this.panelTop.Controls.Add(this.cmbMB);
            this.panelTop.Controls.Add(this.btnFormula);
            this.panelTop.Controls.Add(this.btnSave);
            this.panelTop.Controls.Add(this.btnExit);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(867, 40);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Text = "票证模板：";
            // 
            // cmbMB
            // 
            this.cmbMB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMB.Location = new System.Drawing.Point(80, 10);
            this.cmbMB.Name = "cmbMB";
            this.cmbMB.Size = new System.Drawing.Size(300, 20);
            this.cmbMB.TabIndex = 0;
            // 
            // btnFormula
            // 
            this.btnFormula.Location = new System.Drawing.Point(400, 8);
            this.btnFormula.Name = "btnFormula";
            this.btnFormula.Size = new System.Drawing.Size(90, 25);
            this.btnFormula.TabIndex = 1;
            this.btnFormula.Text = "编辑公式(&F)";
            this.btnFormula.Click += new System.EventHandler(this.btnFormula_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(500, 8);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(585, 8);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "退出(&E)";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // panelDesign
            // 
            this.panelDesign.AutoScroll = true;
            this.panelDesign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDesign.Name = "panelDesign";
            // 
            // FPMBWH
            // 
            this.Controls.Add(this.panelDesign);
            this.Controls.Add(this.panelTop);
            this.Name = "FPMBWH";
            this.Size = new System.Drawing.Size(867, 642);
            this.Load += new System.EventHandler(this.FPMBWH_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
