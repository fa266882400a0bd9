/*
 * Login dialog that looks the user up in IEDP_Users, lets a user whose password check returns 1
 * set a new one through ChangePassForm, then authenticates through the LogInService singleton. On
 * success it fills the SysInfo operator fields, marks the user logged in, saves the name for the
 * next start and closes with OK. Each failure shows a message and leaves the dialog open for
 * another try.
 */
using System;
using System.Data;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;

namespace PeldaLin.IEDP.Client
{
    /// <summary>
    /// 用户登录：首次登录(口令为空)先设置新口令；登录成功后记下当前用户并返回 OK
    /// </summary>
    public class LoginForm : Form
    {
        private Label lblUserName;
        private Label lblPassword;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private Button btnLogin;
        private Button btnExit;

        public LoginForm()
        {
            InitializeComponent();
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            // The last user name is filled in and focus moves to the password box, so a returning
            // user only types the password.
            this.txtUserName.Text = Singleton<LogInService>.Instance.GetLastLoginUser();
            if (this.txtUserName.Text.Length > 0)
                this.ActiveControl = this.txtPassword;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The name is trimmed for lookup and login, but the password is used exactly as typed.
            string userName = this.txtUserName.Text.Trim();
            if (userName.Length == 0)
            {
                MessageBox.Show("请输入用户名！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.txtUserName.Focus();
                return;
            }
            DataRow clerk = GetClerk(userName);
            // An unknown name gets the same message as a wrong password, so the two cases look
            // alike to the user.
            if (clerk == null)
            {
                MessageBox.Show("用户名或口令错误！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            LogInService service = Singleton<LogInService>.Instance;
            User user = new User(userName, this.txtPassword.Text);
            // A result of 1 is handled as a first login; any other value goes straight to
            // Authentication with the typed password.
            if (service.JudgePwdExit(user) == 1)
            {
                // 首次登录：用户尚无口令，须先设置新口令
                string newPassword;
                using (ChangePassForm dlg = new ChangePassForm(userName))
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    newPassword = dlg.NewPassword;
                }
                // From here user carries the new password, so Authentication below checks the
                // password just set.
                user = new User(userName, newPassword);
                // The operator ID is set before ChangePass runs and again after a successful
                // login.
                SysInfo.CurrentOperatorID = clerk["ID"].ToString();
                string msg = string.Empty;
                // On failure msg holds the service's reason, which is shown as it is.
                if (!service.ChangePass(user, ref msg))
                {
                    MessageBox.Show(msg, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // A result of 0 is a rejection; the password box is cleared so the user retypes it.
            if (service.Authentication(user) == 0)
            {
                MessageBox.Show("用户名或口令错误！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.txtPassword.Text = string.Empty;
                this.txtPassword.Focus();
                return;
            }

            // The session fields are set only after authentication passes, so a failed try leaves
            // them untouched apart from the ID set during a first login.
            service.CurrentUser = user;
            SysInfo.CurrentOperatorID = clerk["ID"].ToString();
            SysInfo.CurrentOperator = userName;
            SysInfo.CurrentOperatorName = clerk["Description"].ToString();
            service.SetLoginStatus(user, true);
            service.SaveLoginUser(userName);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 按用户名取开票员(ID、姓名)
        /// </summary>
        private static DataRow GetClerk(string userName)
        {
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            IDbDataParameter p = dps.GetDbFactory().CreateParameter();
            p.ParameterName = "@UserName";
            p.Value = userName;
            // The user name goes in as the @UserName parameter instead of being joined into the
            // SQL text.
            DataSet ds = dps.DoDataSet("select ID,Description from IEDP_Users where UserName=@UserName", new IDbDataParameter[] { p });
            // No table or no row both yield null; if several rows match, the first one is used.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return null;
            return ds.Tables[0].Rows[0];
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Cancel tells the caller that no one logged in.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblUserName = new Label();
            this.lblPassword = new Label();
            this.txtUserName = new TextBox();
            this.txtPassword = new TextBox();
            this.btnLogin = new Button();
            this.btnExit = new Button();
            this.SuspendLayout();
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(30, 30);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "用户名：";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(100, 27);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(160, 21);
            this.txtUserName.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(30, 65);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "口  令：";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(100, 62);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(160, 21);
            this.txtPassword.TabIndex = 1;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(100, 105);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 25);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "登录(&L)";
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(185, 105);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "退出(&X)";
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(300, 150);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.Load += new EventHandler(this.LoginForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
