/*
 * Modal dialog that takes a new password twice and closes with OK only when the first box is not
 * empty and both entries match; the caller then reads NewPassword. Cancel or closing the window
 * leaves the result other than OK.
 */
using System;
using System.Windows.Forms;

namespace PeldaLin.IEDP.Client
{
    /// <summary>
    /// 首次登录设置新口令：两次输入一致才返回 OK
    /// </summary>
    public class ChangePassForm : Form
    {
        private Label lblNewPassword;
        private Label lblCheckPassword;
        private TextBox txtNewPassword;
        private TextBox txtCheckPassword;
        private Button btnOK;
        private Button btnCancel;

        public ChangePassForm(string userName)
        {
            InitializeComponent();
            this.Text = "设置新口令 - " + userName;
        }

        public string NewPassword
        {
            get { return this.txtNewPassword.Text; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the length is checked, so a password made only of spaces passes.
            if (this.txtNewPassword.Text.Length == 0)
            {
                MessageBox.Show("请输入新口令！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (this.txtNewPassword.Text != this.txtCheckPassword.Text)
            {
                MessageBox.Show("两次输入的口令不一致，请重新输入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // ShowDialog returns this value to LoginForm; Cancel needs no handler because
            // btnCancel.DialogResult closes the form by itself.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblNewPassword = new Label();
            this.lblCheckPassword = new Label();
            this.txtNewPassword = new TextBox();
            this.txtCheckPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.AutoSize = true;
            this.lblNewPassword.Location = new System.Drawing.Point(20, 25);
            this.lblNewPassword.Name = "lblNewPassword";
            this.lblNewPassword.Text = "新 口 令：";
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.Location = new System.Drawing.Point(100, 22);
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.PasswordChar = '*';
            this.txtNewPassword.Size = new System.Drawing.Size(160, 21);
            this.txtNewPassword.TabIndex = 0;
            // 
            // lblCheckPassword
            // 
            this.lblCheckPassword.AutoSize = true;
            this.lblCheckPassword.Location = new System.Drawing.Point(20, 60);
            this.lblCheckPassword.Name = "lblCheckPassword";
            this.lblCheckPassword.Text = "确认口令：";
            // 
            // txtCheckPassword
            // 
            this.txtCheckPassword.Location = new System.Drawing.Point(100, 57);
            this.txtCheckPassword.Name = "txtCheckPassword";
            this.txtCheckPassword.PasswordChar = '*';
            this.txtCheckPassword.Size = new System.Drawing.Size(160, 21);
            this.txtCheckPassword.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(100, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(185, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消(&C)";
            // 
            // ChangePassForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(290, 145);
            this.Controls.Add(this.lblNewPassword);
            this.Controls.Add(this.txtNewPassword);
            this.Controls.Add(this.lblCheckPassword);
            this.Controls.Add(this.txtCheckPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePassForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
