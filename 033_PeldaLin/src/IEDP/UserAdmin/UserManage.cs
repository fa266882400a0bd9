// 用户管理：工作台菜单“系统管理/用户管理”装载的界面(本开票点的开票员列表)。
// Written for the missing user-administration module: it lists Users.getEnableUsers of the
// current invoicing point and opens UserAdd to add or edit; delete uploads WP17 "De" and then
// removes the clerk locally with Users.delUser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using OrgPackService;

namespace PeldaLin.IEDP.UserAdmin
{
    /// <summary>用户管理界面</summary>
    public class UserManage : UserControl
    {
        private ToolStrip toolBar;
        private ToolStripButton btnAdd;
        private ToolStripButton btnEdit;
        private ToolStripButton btnDelete;
        /// <summary>
        /// A read-only, single-row grid. Its columns bind by name to fields of the user table, and
        /// the ID column is hidden but still read by SelectedID.
        /// </summary>
        private DataGridView dgUsers;

        public UserManage()
        {
            InitializeComponent();
            // The list is filled as soon as the control is built by the workbench.
            LoadUsers();
        }

        #region 开票员列表
        private void LoadUsers()
        {
            // The first table of getEnableUsers for the current invoicing point is rebound. This
            // is called again after every add, edit and delete so the grid reflects the change.
            this.dgUsers.DataSource = Users.getEnableUsers(EnterpriseInfo.CurrentKPDID).Tables[0];
        }

        private string SelectedID()
        {
            // With no current row it returns null, and every caller stops on null.
            if (this.dgUsers.CurrentRow == null)
            {
                MessageBox.Show("请选择用户！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }
            return this.dgUsers.CurrentRow.Cells["ID"].Value.ToString();
        }
        #endregion

        #region 添加、修改、删除
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The dialog is disposed and the list reloaded however the dialog was closed.
            using (UserAdd frm = new UserAdd())
            {
                frm.ShowDialog(this);
            }
            LoadUsers();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            string id = SelectedID();
            if (id == null) return;
            // Passing the ID opens UserAdd on that existing clerk.
            using (UserAdd frm = new UserAdd(id))
            {
                frm.ShowDialog(this);
            }
            LoadUsers();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            string id = SelectedID();
            if (id == null) return;
            // A logged-in clerk is refused before anything is sent to the server.
            if (Users.IsLogin(id))
            {
                MessageBox.Show("该用户已登录，不能删除！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            string message;
            string Detail;
            Hashtable senddata = new Hashtable();
            // The WP17 package carries a single ID under the "De" key.
            senddata.Add("De", new List<string>(new string[] { id }));
            byte[] msg = OrgPackSrv.BuiTirPack("WP17", out Detail, senddata);
            // A package that could not be built and a failed post both end in the same "send
            // failed" message.
            byte[] Retmsg = msg == null ? null : HttpNetProvider.SyncNetPost(msg);
            if (Retmsg == null)
            {
                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The clerk is removed locally only after the server's reply is accepted. A rejection
            // shows the reply's Detail and keeps the record.
            if (!OrgPackSrv.ProceByReturnTirPack(Retmsg, out message, out Detail))
            {
                MessageBox.Show(Detail, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The account name is read before delUser and LoadUsers rebind the grid, while the
            // current row is still the deleted clerk.
            string account = this.dgUsers.CurrentRow.Cells["UserName"].Value.ToString();
            Users.delUser(id);
            LogService.WriteLog(LogType.LOGTYPE_XT, account + "删除成功！");
            LoadUsers();
        }
        #endregion

        #region 界面布局
        private void InitializeComponent()
        {
            this.toolBar = new ToolStrip();
            this.btnAdd = new ToolStripButton();
            this.btnEdit = new ToolStripButton();
            this.btnDelete = new ToolStripButton();
            this.dgUsers = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgUsers)).BeginInit();
            this.SuspendLayout();

            this.btnAdd.Text = "添加(&A)";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnEdit.Text = "修改(&E)";
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.toolBar.Items.AddRange(new ToolStripItem[] { this.btnAdd, this.btnEdit, this.btnDelete });

            this.dgUsers.Dock = DockStyle.Fill;
            this.dgUsers.ReadOnly = true;
            this.dgUsers.AllowUserToAddRows = false;
            this.dgUsers.AllowUserToDeleteRows = false;
            this.dgUsers.MultiSelect = false;
            this.dgUsers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgUsers.AutoGenerateColumns = false;
            this.dgUsers.Columns.Add(Column("ID", "编号", false));
            this.dgUsers.Columns.Add(Column("UserName", "登录帐号", true));
            this.dgUsers.Columns.Add(Column("Description", "姓名", true));
            this.dgUsers.Columns.Add(Column("Quanxian", "权限", true));
            this.dgUsers.Columns.Add(Column("SSKPDMC", "所属开票点", true));

            this.Controls.Add(this.dgUsers);
            this.Controls.Add(this.toolBar);
            this.Name = "UserManage";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.dgUsers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Name and DataPropertyName are both set to the field, so Cells["ID"] and
        /// Cells["UserName"] find the column that binds to the table field of that name. Every
        /// column is 150 wide.
        /// </summary>
        private static DataGridViewTextBoxColumn Column(string field, string header, bool visible)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Name = field;
            col.DataPropertyName = field;
            col.HeaderText = header;
            col.Visible = visible;
            col.Width = 150;
            return col;
        }
        #endregion
    }
}
