/*
 * Starts the invoicing client. It builds the local database from the IEDP.sql script beside the
 * executable, loads the message list, runs the setup wizard when no invoicing point is registered,
 * shows the login dialog and then runs the workbench. Any failed or cancelled step ends Main
 * without opening the workbench. IsRegistered and CreateSetupWizard are public so the add-in's
 * Init can repeat the same registration steps.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.MsgService;
using PeldaLin.IEDP.SetupRgn;

namespace PeldaLin.IEDP.Client
{
    public static class Program
    {
        /// <summary>
        /// 网络发票开具系统：读配置、建库、读消息列表，开票点未注册时先运行初始化向导，然后登录进入工作台；
        /// 登录后在后台同步基础信息(核定信息、发票模板、公共信息)
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window is created, because WinForms throws if
            // SetCompatibleTextRenderingDefault runs after the first window, and that includes the
            // message boxes below.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!DataProviderService.CreateDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IEDP.sql")))
            {
                MessageBox.Show("创建本地数据库失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!MessageDialog.ReadMsgList())
                return;

            if (!IsRegistered())
            {
                using (SetupWizard wizard = CreateSetupWizard())
                {
                    Application.Run(wizard);
                }
                // The wizard can be closed without registering, so the check is repeated and the
                // client exits instead of showing the login.
                if (!IsRegistered())
                    return;
            }

            using (LoginForm login = new LoginForm())
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return;
            }
            // A background thread does not keep the process alive, so closing the workbench ends
            // the program even while the sync is still running.
            new Thread(FPManage.SyncJcxx) { IsBackground = true }.Start();
            Application.Run(new EdpWorkbench());
        }

        /// <summary>
        /// 开票点已注册：IEDP_ZC 中有开票点(WP01 注册成功后写入)
        /// </summary>
        public static bool IsRegistered()
        {
            EnterpriseInfo.ResetBizInfos();
            return !string.IsNullOrEmpty(EnterpriseInfo.CurrentKPDID);
        }

        /// <summary>
        /// 初始化向导：向导会把网络参数重写为它收到的服务器地址，故传入配置中的 DataServer
        /// </summary>
        public static SetupWizard CreateSetupWizard()
        {
            NetParamSection net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            // A missing NetParamSection gives the wizard an empty server address.
            string url = net == null ? string.Empty : net.DataServer;
            return new SetupWizard(url, string.Empty, string.Empty);
        }
    }
}
