/*
 * Runs a modal dialog that adds a system user or edits an existing one, depending on whether a
 * user ID was supplied. The constructors fill the role list from Roles and the cmbSSKPD list from
 * KPD, and cache those DataSets in ds_role and ds_kpd so the save handler can turn the chosen
 * display texts back into IDs. On save, the input is checked locally and the account is checked
 * for duplicates through Users.IsHasAccount. Two packets are then sent in order, "WP17" carrying
 * the user fields and "WP18" carrying the cmbSSKPD ID, each built by OrgPackSrv and posted through
 * HttpNetProvider.SyncNetPost. A missing or received reply can also flip the shared
 * EnterpriseInfo.CurrentYJMS flag between "N" and "Y" after the user confirms.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using PeldaLin.IEDP.MsgService;
using OrgPackService;

namespace PeldaLin.IEDP.UserAdmin
{
    /// <summary>系统用户添加/修改窗体</summary>
    public class UserAdd : System.Windows.Forms.Form
    {
        #region 内部变量定义
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblCheckPwd;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtCheckPwd;
        private System.Windows.Forms.TextBox txtAccount;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cmbModule;
        private System.Windows.Forms.Label lblModule;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbSSKPD;
        private System.Windows.Forms.Label label7;

        #endregion

        #region 内部变量定义

        /// <summary>
        /// Holds the stored password loaded in edit mode; the edit constructor copies it into both
        /// password boxes.
        /// </summary>
        private string _password = "";
        /// <summary>
        /// An empty string means add mode; any other value is the ID of the user being edited, and
        /// it selects the add or update branch on save and in Load.
        /// </summary>
        private string _ID = "";
        /// <summary>
        /// Role rows cached by GetRoles or GetBJRoles; GetRoleIDBYName searches this same set, so
        /// the combo items and the lookup always come from the last rebuild.
        /// </summary>
        private System.Data.DataSet ds_role = null;
        /// <summary>
        /// Rows cached by GetKPD; GetKPDIDBYName matches cmbSSKPD texts against the KPDMC column of
        /// these rows.
        /// </summary>
        private System.Data.DataSet ds_kpd = null;
        private System.ComponentModel.Container components = null;

        #endregion
        //构造函数
        public UserAdd()
        {
            // Controls must exist, and the cmbSSKPD SelectedIndexChanged handler must be wired,
            // before the lists are filled below.
            InitializeComponent();

            // This role list is rebuilt again when GetKPD sets the cmbSSKPD selection, because
            // that change raises cmbSSKPD_SelectedIndexChanged.
            GetRoles();

            // Selecting index 0 ("本级开票点") here switches the role list to the GetBJRoles set.
            GetKPD();
        }

        /// <summary>
        /// Add-mode constructor that preselects a cmbSSKPD entry; kpdmc must hold at least one
        /// element, or indexing it throws.
        /// </summary>
        public UserAdd(string[] kpdmc)
        {
            InitializeComponent();

            GetRoles();

            GetKPD();

            // On this DropDownList combo, the text selects the matching item only if that name is
            // in the list; otherwise the GetKPD default stays selected.
            this.cmbSSKPD.Text = kpdmc[0];
        }

        //构造函数
        public UserAdd(string ID)
        {
            InitializeComponent();

            // Set before the lists are filled, because GetRoles and GetKPD read _ID to preselect
            // the user's assigned role and cmbSSKPD entry.
            _ID = ID;

            // Only the first row of table 0 is used; the field values are trimmed before they are
            // shown.
            System.Data.DataSet dsUsers = Users.getUsers(_ID);

            int num = dsUsers.Tables[0].Rows.Count;
            // With no matching row, the fields and both combo lists stay empty, so saving stops at
            // the role selection check.
            if (num > 0)
            {
                this.txtAccount.Text = dsUsers.Tables[0].Rows[0]["UserName"].ToString().Trim();
                this.txtName.Text = dsUsers.Tables[0].Rows[0]["Description"].ToString().Trim();
                this._password = dsUsers.Tables[0].Rows[0]["password"].ToString().Trim();
                // Putting the stored password into both boxes lets the confirmation check pass
                // when the user leaves it unchanged.
                this.txtPassword.Text = this._password;
                this.txtCheckPwd.Text = this._password;

                // Runs after _ID is set, so the assigned role and cmbSSKPD entry are selected
                // after each list is filled.
                GetRoles();

                GetKPD();
            }

        }

        #region Dispose
        /// <summary>
        /// Standard form disposal: components is only disposed on the managed path, then the base
        /// form cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 窗体布局
        /// <summary>
        /// Designer layout. cmbSSKPD, label6 and label7 start hidden, yet the cmbSSKPD
        /// SelectedIndexChanged handler is wired here, so later selection changes in code still
        /// rebuild the role list.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtCheckPwd = new System.Windows.Forms.TextBox();
            this.lblCheckPwd = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblAccount = new System.Windows.Forms.Label();
            this.cmbModule = new System.Windows.Forms.ComboBox();
            this.lblModule = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbSSKPD = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(16, 60);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(77, 23);
            this.lblName.TabIndex = 9;
            this.lblName.Text = "姓名：";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAccount
            // 
            this.txtAccount.BackColor = System.Drawing.SystemColors.Window;
            this.txtAccount.Location = new System.Drawing.Point(99, 23);
            this.txtAccount.MaxLength = 32;
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(216, 21);
            this.txtAccount.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(240, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "退出(&X)";
            this.btnCancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // txtCheckPwd
            // 
            this.txtCheckPwd.Location = new System.Drawing.Point(99, 134);
            this.txtCheckPwd.MaxLength = 32;
            this.txtCheckPwd.Name = "txtCheckPwd";
            this.txtCheckPwd.PasswordChar = '*';
            this.txtCheckPwd.Size = new System.Drawing.Size(216, 21);
            this.txtCheckPwd.TabIndex = 3;
            // 
            // lblCheckPwd
            // 
            this.lblCheckPwd.Location = new System.Drawing.Point(16, 134);
            this.lblCheckPwd.Name = "lblCheckPwd";
            this.lblCheckPwd.Size = new System.Drawing.Size(77, 23);
            this.lblCheckPwd.TabIndex = 4;
            this.lblCheckPwd.Text = "确认密码：";
            this.lblCheckPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(99, 97);
            this.txtPassword.MaxLength = 32;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(216, 21);
            this.txtPassword.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(16, 97);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(77, 23);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "密码：";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(99, 60);
            this.txtName.MaxLength = 64;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(216, 21);
            this.txtName.TabIndex = 1;
            // 
            // lblAccount
            // 
            this.lblAccount.Location = new System.Drawing.Point(16, 23);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(77, 23);
            this.lblAccount.TabIndex = 0;
            this.lblAccount.Text = "登录帐号：";
            this.lblAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbModule
            // 
            this.cmbModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModule.FormattingEnabled = true;
            this.cmbModule.Location = new System.Drawing.Point(99, 171);
            this.cmbModule.Name = "cmbModule";
            this.cmbModule.Size = new System.Drawing.Size(216, 20);
            this.cmbModule.TabIndex = 4;
            // 
            // lblModule
            // 
            this.lblModule.Location = new System.Drawing.Point(16, 171);
            this.lblModule.Name = "lblModule";
            this.lblModule.Size = new System.Drawing.Size(77, 23);
            this.lblModule.TabIndex = 13;
            this.lblModule.Text = "权限：";
            this.lblModule.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(159, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "保存(&S)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(321, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(19, 23);
            this.label1.TabIndex = 15;
            this.label1.Text = "*";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(321, 170);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 23);
            this.label2.TabIndex = 16;
            this.label2.Text = "*";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(321, 133);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(19, 23);
            this.label3.TabIndex = 17;
            this.label3.Text = "*";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.Red;
            this.label4.Location = new System.Drawing.Point(321, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(19, 23);
            this.label4.TabIndex = 18;
            this.label4.Text = "*";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.Red;
            this.label5.Location = new System.Drawing.Point(321, 59);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 23);
            this.label5.TabIndex = 19;
            this.label5.Text = "*";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(12, 245);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 23);
            this.label6.TabIndex = 20;
            this.label6.Text = "所属开票点：";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.Visible = false;
            // 
            // cmbSSKPD
            // 
            this.cmbSSKPD.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSSKPD.FormattingEnabled = true;
            this.cmbSSKPD.Location = new System.Drawing.Point(99, 245);
            this.cmbSSKPD.Name = "cmbSSKPD";
            this.cmbSSKPD.Size = new System.Drawing.Size(216, 20);
            this.cmbSSKPD.TabIndex = 14;
            this.cmbSSKPD.Visible = false;
            this.cmbSSKPD.SelectedIndexChanged += new System.EventHandler(this.cmbSSKPD_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.Color.Red;
            this.label7.Location = new System.Drawing.Point(321, 245);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(19, 23);
            this.label7.TabIndex = 22;
            this.label7.Text = "*";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label7.Visible = false;
            // 
            // UserAdd
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(348, 269);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cmbSSKPD);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblModule);
            this.Controls.Add(this.cmbModule);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtAccount);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtCheckPwd);
            this.Controls.Add(this.lblCheckPwd);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblAccount);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserAdd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "用户信息";
            this.Load += new System.EventHandler(this.UserAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region 保存

        /// <summary>
        /// Validates input, rejects duplicate accounts, then sends the user packet and the cmbSSKPD
        /// packet in sequence; any failing step returns with the dialog still open.
        /// </summary>
        private void btn_ok_Click(object sender, System.EventArgs e)
        {
            // Resetting to None keeps the modal dialog open on each early return; only the final
            // assignment after the add or update branch sets OK.
            this.DialogResult = DialogResult.None;
            if (this.txtAccount.Text.Trim() == "")
            {
                MessageDialog.Show(1120101);
                this.txtAccount.Focus();

                return;
            }
            //防止登录SQL注入
            if (this.txtAccount.Text.IndexOf("%") != -1 || this.txtAccount.Text.IndexOf("'") != -1 || this.txtAccount.Text.IndexOf("--") != -1 || this.txtAccount.Text.IndexOf("&") != -1 || this.txtAccount.Text.IndexOf("{") != -1 || this.txtAccount.Text.IndexOf("}") != -1)
            {
                // Raised when the raw account text contains %, a single quote, --, &, { or }; for
                // example "ab--c" is rejected, while "abc" goes on to the next check.
                MessageDialog.Show(1120102);
                return;
            }

            // Name, password and account are checked only for being empty or whitespace after
            // trimming.
            if (this.txtName.Text.Trim() == "")
            {
                MessageDialog.Show(1120103);
                this.txtName.Focus();

                return;
            }
            if (this.txtPassword.Text.Trim() == "")
            {
                MessageBox.Show("请输入密码！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.txtPassword.Focus();

                return;
            }
            if (this.txtName.Text.IndexOf("'") != -1)
            {
                this.txtName.Text.Replace("'", "''");
            }
            // The comparison uses the untrimmed texts, so "abc " and "abc" count as different.
            if (this.txtPassword.Text != this.txtCheckPwd.Text)
            {
                MessageDialog.Show(1120104);
                this.txtPassword.Focus();

                return;
            }
            // Stays -1 only when the role list is empty, for example when the edit constructor
            // found no user row.
            if (this.cmbModule.SelectedIndex == -1)
            {
                MessageDialog.Show(1120105);
                this.cmbModule.Focus();

                return;
            }

            // In add mode "-1" is passed as the ID, so IsHasAccount always receives a non-empty ID
            // string together with the trimmed account.
            string text = "";
            if (this._ID == string.Empty)
            {
                text = "-1";
            }
            else
            {
                text = this._ID;
            }
            // A true result shows the duplicate message and leaves the dialog open for another
            // account name.
            if (Users.IsHasAccount(text, this.txtAccount.Text.Trim()))
            {
                MessageDialog.Show(1120106);
                this.txtAccount.Focus();

                return;
            }
            // A non-empty _ID takes the update branch; otherwise the add branch runs. Both send
            // "WP17" and then "WP18".
            if (this._ID != string.Empty)
            {
                // Any exception in either packet step is caught below; after that, the dialog
                // still falls through to DialogResult.OK and closes.
                try
                {
                    //修改用户
                    {
                        string message;
                        string Detail;
                        // The update list order is: ID, name with single quotes doubled, account,
                        // confirmation password, role ID, cmbSSKPD ID, all under the key "Up". For
                        // example, a chosen role whose row ID is 3 is sent as "3".
                        Hashtable senddata = new Hashtable();
                        List<string> InDataFPHM = new List<string>();
                        InDataFPHM.Add(this._ID);
                        InDataFPHM.Add(this.txtName.Text.Replace("'", "''").Trim());
                        InDataFPHM.Add(this.txtAccount.Text.Trim());
                        InDataFPHM.Add(this.txtCheckPwd.Text.Trim());
                        InDataFPHM.Add(this.GetRoleIDBYName(this.cmbModule.SelectedItem.ToString()).ToString());
                        InDataFPHM.Add(this.GetKPDIDBYName(this.cmbSSKPD.SelectedItem.ToString()).ToString());
                        senddata.Add("Up", InDataFPHM);
                        // A null packet returns without any message, and the dialog stays open.
                        byte[] msg = OrgPackSrv.BuiTirPack("WP17", out Detail, senddata);
                        if (msg == null)
                        {
                            return;
                        }

                        //向服务器上传消息,切换到应急模式要先验证能不能切换
                        byte[] Retmsg = HttpNetProvider.SyncNetPost(msg);
                        // A null reply means the post got no answer. The user may switch
                        // CurrentYJMS to "Y" when Users.GetYJMSBZ() is "Y" and the mode is "N",
                        // but this save still reports failure and stops.
                        if (Retmsg == null)
                        {
                            if ("Y".Equals(Users.GetYJMSBZ()))
                            {
                                if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    DialogResult dr = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?",
                                                                      "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                        return;
                                    }
                                    // The switch only changes the shared flag; the current packet
                                    // is not resent, and the send-failure message below still
                                    // follows.
                                    EnterpriseInfo.CurrentYJMS = "Y";
                                }
                            }

                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return;
                        }

                        //服务器联通才判断
                        if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                        {
                            // A reply arrived while CurrentYJMS is "Y", so the user is offered a
                            // return to "N". Cancel aborts the save before the reply is processed,
                            // even though the server answered.
                            DialogResult dr = MessageBox.Show("服务已联通，是否切换为正常在线模式?",
                                                              "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                return;
                            }
                            EnterpriseInfo.CurrentYJMS = "N";
                        }

                        //处理返回结果
                        bool Tip = OrgPackSrv.ProceByReturnTirPack(Retmsg, out message, out Detail);
                        // A false result from the reply parser fails this step, so the "WP18"
                        // packet is never sent.
                        if (!Tip)
                        {
                            MessageBox.Show("用户信息修改失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "修改失败！");

                            return;
                        }
                    }

                    //修改用户权限
                    {
                        string message;
                        string Detail;
                        string strsendResult;
                        // Unlike "WP17", this packet is built from the bare cmbSSKPD ID string,
                        // and the combo text is resolved through GetKPDIDBYName.
                        byte[] msg = OrgPackSrv.BuiTirPack("WP18", out Detail, this.GetKPDIDBYName(cmbSSKPD.Text));
                        if (msg == null)
                        {
                            MessageBox.Show(Detail, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        //向服务器上传消息,切换到应急模式要先验证能不能切换
                        byte[] Retmsg = HttpNetProvider.SyncNetPost(msg);
                        // Same reply handling as the first step; if this step fails, the "WP17"
                        // change sent above is not undone here.
                        if (Retmsg == null)
                        {
                            if ("Y".Equals(Users.GetYJMSBZ()))
                            {
                                if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    DialogResult dr = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?",
                                                                      "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                        return;
                                    }
                                    EnterpriseInfo.CurrentYJMS = "Y";
                                }
                            }

                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return;
                        }

                        //服务器联通才判断
                        if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                        {
                            // The mode prompt can appear again here if the flag was switched back
                            // to "Y" elsewhere between the two posts.
                            DialogResult dr = MessageBox.Show("服务已联通，是否切换为正常在线模式?",
                                                              "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                return;
                            }
                            EnterpriseInfo.CurrentYJMS = "N";
                        }

                        //处理返回结果
                        bool Tip = OrgPackSrv.ProceByReturnTirPack(Retmsg, out message, out strsendResult);
                        if (!Tip)
                        {
                            // The text returned by the server is shown when it is non-empty;
                            // otherwise a generic update failure message is used.
                            MessageBox.Show(string.IsNullOrEmpty(strsendResult) ? "用户信息修改失败！" : strsendResult, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        // Success is reported and logged only after both packets were sent and
                        // both replies parsed as successful.
                        MessageBox.Show("修改成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "修改成功！");
                    }
                }
                catch (Exception exp)
                {
                    // The full exception text is written to the log and also passed to the message
                    // dialog.
                    LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "修改失败！" + exp.ToString());
                    MessageDialog.Show(1120109, exp.ToString());
                }

            }
            else
            {
                // Add branch: the same two-step flow as the update branch, but with no ID in the
                // list and "In" as the Hashtable key.
                try
                {
                    //添加用户
                    {
                        string message;
                        string Detail;
                        Hashtable senddata = new Hashtable();
                        List<string> InDataFPHM = new List<string>();
                        // The add list has five entries in this order: name with single quotes
                        // doubled, account, password, role ID, cmbSSKPD ID.
                        InDataFPHM.Add(this.txtName.Text.Replace("'", "''").Trim());
                        InDataFPHM.Add(this.txtAccount.Text.Trim());
                        // Unlike the update branch, the password box is sent as typed, without
                        // trimming.
                        InDataFPHM.Add(this.txtPassword.Text);
                        InDataFPHM.Add(this.GetRoleIDBYName(this.cmbModule.SelectedItem.ToString()).ToString());
                        InDataFPHM.Add(this.GetKPDIDBYName(this.cmbSSKPD.SelectedItem.ToString()).ToString());
                        senddata.Add("In", InDataFPHM);
                        byte[] msg = OrgPackSrv.BuiTirPack("WP17", out Detail, senddata);
                        if (msg == null)
                        {
                            return;
                        }

                        //向服务器上传消息,切换到应急模式要先验证能不能切换
                        byte[] Retmsg = HttpNetProvider.SyncNetPost(msg);
                        if (Retmsg == null)
                        {
                            if ("Y".Equals(Users.GetYJMSBZ()))
                            {
                                if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    DialogResult dr = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?",
                                                                      "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                        return;
                                    }
                                    EnterpriseInfo.CurrentYJMS = "Y";
                                }
                            }

                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return;
                        }

                        //服务器联通才判断
                        if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                        {
                            DialogResult dr = MessageBox.Show("服务已联通，是否切换为正常在线模式?",
                                                              "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                return;
                            }
                            EnterpriseInfo.CurrentYJMS = "N";
                        }

                        //处理返回结果
                        bool Tip = OrgPackSrv.ProceByReturnTirPack(Retmsg, out message, out Detail);
                        if (!Tip)
                        {
                            MessageBox.Show("用户信息添加失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "添加失败！");

                            return;
                        }
                    }

                    //添加用户权限
                    {
                        string message;
                        string Detail;
                        string strsendResult;
                        // This packet is the same as the one in the update branch, built from the
                        // current cmbSSKPD text.
                        byte[] msg = OrgPackSrv.BuiTirPack("WP18", out Detail, this.GetKPDIDBYName(cmbSSKPD.Text));
                        if (msg == null)
                        {
                            MessageBox.Show(Detail, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        //向服务器上传消息,切换到应急模式要先验证能不能切换
                        byte[] Retmsg = HttpNetProvider.SyncNetPost(msg);
                        if (Retmsg == null)
                        {
                            if ("Y".Equals(Users.GetYJMSBZ()))
                            {
                                if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    DialogResult dr = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?",
                                                                      "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                        return;
                                    }
                                    EnterpriseInfo.CurrentYJMS = "Y";
                                }
                            }

                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return;
                        }

                        //服务器联通才判断
                        if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                        {
                            DialogResult dr = MessageBox.Show("服务已联通，是否切换为正常在线模式?",
                                                              "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dr == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                return;
                            }
                            EnterpriseInfo.CurrentYJMS = "N";
                        }

                        //处理返回结果
                        bool Tip = OrgPackSrv.ProceByReturnTirPack(Retmsg, out message, out strsendResult);
                        if (!Tip)
                        {
                            // The server text is preferred when present; otherwise a generic add
                            // failure message is shown.
                            MessageBox.Show(string.IsNullOrEmpty(strsendResult) ? "用户信息添加失败！" : strsendResult, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        // Reached only when both the user packet and the cmbSSKPD packet
                        // succeeded.
                        MessageBox.Show("添加成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "添加成功！");
                    }
                }
                catch (Exception exp)
                {
                    // Execution continues after this handler, so the dialog still closes with OK
                    // after an exception.
                    LogService.WriteLog(LogType.LOGTYPE_XT, this.txtAccount.Text.Trim() + "添加失败！" + exp.ToString());
                    MessageDialog.Show(1120113, exp.ToString());
                }
            }

            // Reached after either branch completes, or after its exception handler runs; early
            // returns inside the branches skip it.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        #region 退出
        /// <summary>
        /// btnCancel also carries DialogResult.Cancel from the designer, so the caller sees Cancel.
        /// </summary>
        private void btn_cancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 窗口加载
        /// <summary>
        /// Runs once before the dialog first shows, after the constructor has filled the fields.
        /// </summary>
        private void UserAdd_Load(object sender, System.EventArgs e)
        {
            // Edit mode only reapplies the masking and background color already set in the
            // designer.
            if (this._ID != string.Empty)
            {
                this.txtPassword.PasswordChar = '*';
                this.txtCheckPwd.PasswordChar = '*';
                this.txtAccount.BackColor = SystemColors.Window;
            }
            this.txtAccount.Focus();
        }
        #endregion

        #region 获取权限
        /// <summary>
        /// Rebuilds cmbModule from Roles.getRoles(), one item per row's trimmed description, and
        /// replaces ds_role so that GetRoleIDBYName matches against these rows.
        /// </summary>
        private void GetRoles()
        {
            this.cmbModule.Items.Clear();
            this.ds_role = Roles.getRoles();
            // Combo index i corresponds to row i of ds_role, because nothing else is added to the
            // list.
            for (int num = this.ds_role.Tables[0].Rows.Count, i = 0; i < num; i++)
            {
                this.cmbModule.Items.AddRange(new object[]
				{
					this.ds_role.Tables[0].Rows[i]["description"].ToString().Trim()
				});
            }

            // Needs at least one role row; on an empty list, setting index 0 throws.
            this.cmbModule.SelectedIndex = 0;

            // In edit mode, the first assigned role's description replaces the default selection
            // when it matches an item.
            if (this._ID != string.Empty)
            {
                System.Data.DataSet designatterRoles = Roles.getAssignRoles(this._ID);
                if (designatterRoles.Tables[0].Rows.Count > 0)
                {
                    this.cmbModule.SelectedItem = designatterRoles.Tables[0].Rows[0]["description"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Same as GetRoles, but filled from Roles.getBJRoles(); used while "本级开票点" is selected in
        /// cmbSSKPD.
        /// </summary>
        private void GetBJRoles()
        {
            this.cmbModule.Items.Clear();
            this.ds_role = Roles.getBJRoles();
            for (int num = this.ds_role.Tables[0].Rows.Count, i = 0; i < num; i++)
            {
                this.cmbModule.Items.AddRange(new object[]
				{
					this.ds_role.Tables[0].Rows[i]["description"].ToString().Trim()
				});
            }

            this.cmbModule.SelectedIndex = 0;

            if (this._ID != string.Empty)
            {
                System.Data.DataSet designatterRoles = Roles.getAssignRoles(this._ID);
                if (designatterRoles.Tables[0].Rows.Count > 0)
                {
                    this.cmbModule.SelectedItem = designatterRoles.Tables[0].Rows[0]["description"].ToString().Trim();
                }
            }
        }
        #endregion

        #region 获取开票点
        /// <summary>
        /// Rebuilds cmbSSKPD with a fixed first entry followed by each KPD row's trimmed KPDMC, and
        /// caches the rows in ds_kpd.
        /// </summary>
        private void GetKPD()
        {
            this.cmbSSKPD.Items.Clear();
            this.ds_kpd = KPD.getKPD();
            // Because of this fixed entry, combo index i+1 corresponds to ds_kpd row i, and the
            // entry itself has no row of its own.
            this.cmbSSKPD.Items.Add("本级开票点");
            for (int num = this.ds_kpd.Tables[0].Rows.Count, i = 0; i < num; i++)
            {
                this.cmbSSKPD.Items.AddRange(new object[]
				{
					this.ds_kpd.Tables[0].Rows[i]["KPDMC"].ToString().Trim()
				});
            }

            // Clearing the list leaves the index at -1, so setting 0 changes the selection and
            // raises cmbSSKPD_SelectedIndexChanged, which loads the GetBJRoles list.
            this.cmbSSKPD.SelectedIndex = 0;

            // In edit mode, selecting the assigned KPDMC, if it sits at a different index, raises
            // the handler again and switches to GetRoles.
            if (this._ID != string.Empty)
            {
                System.Data.DataSet designatterRoles = KPD.getAssignKPD(this._ID);
                if (designatterRoles.Tables[0].Rows.Count > 0)
                {
                    this.cmbSSKPD.SelectedItem = designatterRoles.Tables[0].Rows[0]["KPDMC"].ToString().Trim();
                }
            }
        }
        #endregion

        #region 通过权限名获取权限值
        /// <summary>
        /// Linear search through ds_role for the first row whose trimmed description equals name;
        /// that row's ID is converted to int.
        /// </summary>
        private int GetRoleIDBYName(string name)
        {
            // Returned when no row matches, so the packet then carries "-1" as the role ID.
            int result = -1;
            for (int num = this.ds_role.Tables[0].Rows.Count, i = 0; i < num; i++)
            {
                if (name == this.ds_role.Tables[0].Rows[i]["description"].ToString().Trim())
                {
                    result = System.Convert.ToInt32(this.ds_role.Tables[0].Rows[i]["ID"]);
                    return result;
                }
            }
            return result;
        }
        #endregion

        #region 通过开票点名称获取开票点编码
        /// <summary>
        /// First matching KPDMC row wins, and its trimmed KPDID is returned.
        /// </summary>
        private string GetKPDIDBYName(string name)
        {
            string result = string.Empty;
            for (int num = this.ds_kpd.Tables[0].Rows.Count, i = 0; i < num; i++)
            {
                if (name == this.ds_kpd.Tables[0].Rows[i]["KPDMC"].ToString().Trim())
                {
                    result = this.ds_kpd.Tables[0].Rows[i]["KPDID"].ToString().Trim();
                    return result;
                }
            }

            // Names without a row, such as the fixed "本级开票点" entry, map to
            // EnterpriseInfo.CurrentKPDID.
            result = EnterpriseInfo.CurrentKPDID;

            return result;

        }

        #endregion

        #region 开票点选择
        /// <summary>
        /// Switches the role list to match the cmbSSKPD choice; each rebuild resets ds_role, the
        /// role selection and the assigned role.
        /// </summary>
        private void cmbSSKPD_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the fixed "本级开票点" entry added by GetKPD; any other index is a row from
            // ds_kpd.
            if (cmbSSKPD.SelectedIndex == 0)
            {
                GetBJRoles();
            }
            else
            {
                GetRoles();
            }
        }
        #endregion

    }
}
