// 操作日志：工作台菜单装载的界面，列出 IEDP_log (LogService.ReadLog)，按 ColumServ 的列设置显示。
// Written for the missing view that owns ColumnSetDialog: the dialog applies the columns with
// window message 1040 to this control; where that message is not delivered (Mono's user32
// stand-in drops SendMessage) the columns are applied again when the dialog closes with OK.
using System;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.LogServices;

namespace PeldaLin.IEDP.EventView
{
    /// <summary>操作日志界面</summary>
    public class LogView : UserControl
    {
        /// <summary>ColumnSetDialog 应用列设置时发来的消息</summary>
        internal const int WM_COLUMNSET = 1040;

        private ToolStrip toolBar;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnColumns;
        private DataGridView dgLog;

        /// <summary>
        /// The grid and its columns are built first, so LoadLog binds rows to columns that already
        /// exist.
        /// </summary>
        public LogView()
        {
            InitializeComponent();
            LoadLog();
        }

        #region 日志与列
        private void LoadLog()
        {
            // AutoGenerateColumns is off, so only the columns built by ApplyColumns show data,
            // each matched by DataPropertyName to a selected field name.
            this.dgLog.DataSource = LogService.ReadLog("select ID,Ticket,Type,Descript,OprDate from IEDP_log order by ID desc");
        }

        /// <summary>按列设置的顺序重建列</summary>
        private void ApplyColumns()
        {
            // Clearing first lets repeated calls rebuild from scratch in the current list order
            // instead of adding duplicate columns.
            this.dgLog.Columns.Clear();
            foreach (OrmSet set in Singleton<ColumServ>.Instance.CurrentColumsSets)
            {
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.Name = set.Field;
                col.DataPropertyName = set.Field;
                col.HeaderText = set.Label;
                // Descript gets a width of 400 pixels and every other field gets 120.
                col.Width = set.Field == "Descript" ? 400 : 120;
                // Unchecked fields stay in the grid as hidden columns instead of being removed.
                col.Visible = set.IsCheck;
                this.dgLog.Columns.Add(col);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // After the columns are rebuilt, the message still goes on to the base handler.
            if (m.Msg == WM_COLUMNSET)
            {
                ApplyColumns();
            }
            base.WndProc(ref m);
        }
        #endregion

        #region 按钮
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadLog();
        }

        private void btnColumns_Click(object sender, EventArgs e)
        {
            using (ColumnSetDialog dlg = new ColumnSetDialog(this))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Rebuilds again on OK for hosts where the window message never arrives; where
                    // it does arrive, the second rebuild gives the same columns.
                    ApplyColumns();
                }
            }
        }
        #endregion

        #region 界面布局
        /// <summary>
        /// ApplyColumns runs last, after the grid's initialization has ended.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolBar = new ToolStrip();
            this.btnRefresh = new ToolStripButton();
            this.btnColumns = new ToolStripButton();
            this.dgLog = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgLog)).BeginInit();
            this.SuspendLayout();

            this.btnRefresh.Text = "刷新(&R)";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            this.btnColumns.Text = "添加/删除列(&C)";
            this.btnColumns.Click += new EventHandler(this.btnColumns_Click);
            this.toolBar.Items.AddRange(new ToolStripItem[] { this.btnRefresh, this.btnColumns });

            this.dgLog.Dock = DockStyle.Fill;
            this.dgLog.ReadOnly = true;
            this.dgLog.AllowUserToAddRows = false;
            this.dgLog.AllowUserToDeleteRows = false;
            this.dgLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgLog.AutoGenerateColumns = false;

            this.Controls.Add(this.dgLog);
            this.Controls.Add(this.toolBar);
            this.Name = "LogView";
            this.Size = new System.Drawing.Size(800, 400);
            ((System.ComponentModel.ISupportInitialize)(this.dgLog)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            ApplyColumns();
        }
        #endregion
    }
}
