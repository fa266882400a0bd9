/*
 * Runs the invoicing client as an application of the host portal. Init repeats the standalone
 * startup through Program's helpers: database, message list, registration, login and background
 * sync. It reports failures as ReturnValue messages instead of message boxes. Run, called after a
 * successful Init, builds the workbench as a child control inside a WindowsFormsHost, and Close
 * closes that same instance. GetRoles and SetUserRoles map between the host's role objects and the
 * local role tables, and Backup copies the SQLite database file.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.Client;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.MsgService;
using PeldaLin.IEDP.SetupRgn;
using PeldaLin.IEDP.UserAdmin;
using RALNEZO.CyriMex;
using RALNEZO.CyriMex.HostContext;

namespace PeldaLin.IEDP.AddIn
{
    /// <summary>
    /// 网络发票开具系统作为门户(TELLAFEN)的应用：初始化时记下宿主上下文并如独立运行时一样建库、读消息列表、
    /// 注册开票点、登录，登录后在后台同步基础信息；执行时把工作台放进宿主的标签页
    /// </summary>
    [AddIn("IEDP", Version = "1.0.0", Description = "网络发票开具")]
    public class EdpAddIn : AddInView
    {
        private EdpWorkbench workbench;

        /// <summary>
        /// 初始化
        /// </summary>
        public override ReturnValue Init(IHostContext context)
        {
            // This is stored before any other step, so it is set even when Init returns a failure
            // below.
            EnterpriseInfo.IHostContext = context;

            if (!DataProviderService.CreateDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IEDP.sql")))
                return Result(false, "创建本地数据库失败！");
            if (!MessageDialog.ReadMsgList())
                return Result(false, "加载MsgList.XML失败，您可能需要重新安装系统！");

            if (!Program.IsRegistered())
            {
                using (SetupWizard wizard = Program.CreateSetupWizard())
                {
                    // Shown modally; Init goes on once the wizard closes, whether or not the point
                    // was registered.
                    wizard.ShowDialog();
                }
                if (!Program.IsRegistered())
                    return Result(false, "开票点尚未注册！");
            }

            using (LoginForm login = new LoginForm())
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return Result(false, "用户未登录！");
            }
            // This starts only after a successful login, as in the standalone client, and as a
            // background thread it does not keep the host process alive.
            new Thread(FPManage.SyncJcxx) { IsBackground = true }.Start();
            return Result(true, string.Empty);
        }

        /// <summary>
        /// 执行：工作台不作顶层窗体，经 WindowsFormsHost 放进宿主的标签页
        /// </summary>
        public override System.Windows.FrameworkElement Run()
        {
            this.workbench = new EdpWorkbench();
            // TopLevel must be false before a Form can be the child of another control. With no
            // border and docked to fill, the form takes the whole WindowsFormsHost area.
            this.workbench.TopLevel = false;
            this.workbench.FormBorderStyle = FormBorderStyle.None;
            this.workbench.WindowState = FormWindowState.Normal;
            this.workbench.Dock = DockStyle.Fill;
            this.workbench.Visible = true;

            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = this.workbench;
            return host;
        }

        /// <summary>
        /// 获取权限集：本系统的角色(管理员、开票员)
        /// </summary>
        public override Role[] GetRoles()
        {
            DataSet ds = Roles.getRoles();
            List<Role> roles = new List<Role>();
            // Each row of the first table becomes one Role. Values go through ToString, so a
            // DBNull gives an empty string.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                Role role = new Role();
                role.RoleID = row["ID"].ToString();
                role.RoleName = row["RoleName"].ToString();
                roles.Add(role);
            }
            return roles.ToArray();
        }

        /// <summary>
        /// 设置用户角色：同名开票员的角色换成宿主分配的角色
        /// </summary>
        public override ReturnValue SetUserRoles(UserRole[] userRoles)
        {
            // Users are handled in order, and the method stops at the first unknown user name, so
            // users before it already have their new roles and users after it are left unchanged.
            foreach (UserRole userRole in userRoles)
            {
                string userId = GetUserID(userRole.User.UserName);
                if (userId == null)
                    return Result(false, "用户[" + userRole.User.UserName + "]不是本开票点的开票员！");

                // All roles currently assigned are removed before the host's roles are added, so
                // the result matches the host's list, and an empty Roles array leaves the user
                // with no roles.
                foreach (DataRow row in Roles.getAssignRoles(userId).Tables[0].Rows)
                {
                    Roles.delUserRoles(userId, row["ID"].ToString());
                }
                foreach (Role role in userRole.Roles)
                {
                    Roles.assignRoles(userId, role.RoleID);
                }
            }
            return Result(true, string.Empty);
        }

        /// <summary>
        /// 获取未读通知数量：本系统没有待办通知
        /// </summary>
        public override int GetNoticeCount(string userName)
        {
            return 0;
        }

        /// <summary>
        /// 关闭：关闭工作台
        /// </summary>
        public override ReturnValue Close()
        {
            // Run may never have been called, or the workbench may already be closed; both cases
            // are skipped.
            if (this.workbench != null && !this.workbench.IsDisposed)
                this.workbench.Close();
            return Result(true, string.Empty);
        }

        /// <summary>
        /// 备份：把本地数据库复制到自动备份目录(DataBaseSection.DataBaseAutoBackPath，未设置时为程序目录上一级的
        /// DataBackup)，文件名为 发票数据备份_yyyyMMddHHmmss.bak
        /// </summary>
        public override ReturnValue Backup()
        {
            try
            {
                DataBaseSection section = Singleton<ApplicationCfg>.Instance.GetCustomSection<DataBaseSection>("DataBaseSection");
                string dir = section.DataBaseAutoBackPath;
                // Example: with the base directory C:\App\bin\, trimming the trailing separator
                // gives C:\App\bin, its parent is C:\App, and the backup folder is
                // C:\App\DataBackup.
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/')), "DataBackup");
                Directory.CreateDirectory(dir);

                // The source file is the Data Source of the connection string, so the backup
                // copies whatever file that names.
                string dbFile = new SQLiteConnectionStringBuilder(Singleton<DataProviderService>.Instance.GetConnectionString()).DataSource;
                // The timestamp goes down to the second, and the overwrite flag on the copy
                // replaces a backup made within the same second.
                string file = Path.Combine(dir, "发票数据备份_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak");
                File.Copy(dbFile, file, true);
                return Result(true, file);
            }
            catch (Exception ex)
            {
                return Result(false, "数据备份失败！" + ex.Message);
            }
        }

        /// <summary>
        /// 开票员的 ID，没有该用户时为 null
        /// </summary>
        private static string GetUserID(string userName)
        {
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            IDbDataParameter p = dps.GetDbFactory().CreateParameter();
            p.ParameterName = "@UserName";
            p.Value = userName;
            // The user name is passed as a parameter, not built into the SQL; when several rows
            // match, the first one is used.
            DataSet ds = dps.DoDataSet("select ID from IEDP_Users where UserName=@UserName", new IDbDataParameter[] { p });
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return null;
            return ds.Tables[0].Rows[0]["ID"].ToString();
        }

        private static ReturnValue Result(bool success, string message)
        {
            ReturnValue ret = new ReturnValue();
            ret.Success = success;
            ret.Message = message;
            return ret;
        }
    }
}
