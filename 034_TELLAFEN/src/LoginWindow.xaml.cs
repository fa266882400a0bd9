/*
 * Runs the login screen. On load it asks the base service from a ServiceRetriever for the QYXX
 * record and shows its QYMC and QYH in the header. If there is none, it opens
 * EnterpriseSettingsWindow; otherwise it fills in the user name saved in user.tmp. The login
 * button reads QYXX again, passes its QYH to Login, and on success stores LoginInfo, CurrentUser
 * and QYXX in TELLAFENContext, rewrites user.tmp, shows MainWin and closes itself. While the
 * service calls run, a separate STA thread shows a LoadingBusyIndicWin until a shared flag is set,
 * and the login handler waits on an AutoResetEvent for that window to close before it shows
 * anything else.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ServiceModel.Description;
using TELLAFEN.Controls;
using TELLAFEN.AppCode;
using System.IO;
using Entity;
using InternalServiceManager.Interface;
using TELLAFEN.UserControls;


namespace TELLAFEN
{
    public partial class LoginWindow : TELLAFENWindow
    {
        /// <summary>
        /// Full path of the file holding the remembered user name. The constructor sets it, the
        /// Loaded handler reads it, and a successful login writes it.
        /// </summary>
        private string userTempFile = null;

        public LoginWindow()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(LoginWindow_Loaded);
            // Building the path from the application base directory keeps user.tmp beside the
            // executable, whatever the current working directory is.
            userTempFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.tmp");

            //在后台线程中重建pipeline，加快插件的加载速度
            Thread backGroundThread = new Thread(() =>
            {
                string pipelinePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pipeline");
                // Rebuild refreshes the add-in store cache under the Pipeline folder. Doing it on
                // its own highest-priority thread lets it run while the login screen is up instead
                // of holding up the constructor.
                System.AddIn.Hosting.AddInStore.Rebuild(pipelinePath);
            });
            backGroundThread.Priority = ThreadPriority.Highest;
            backGroundThread.Start();
        }

        /// <summary>
        /// Returns the first binding whose command is a RoutedCommand with the given Name, or null
        /// when none matches. Bindings whose command is not a RoutedCommand are skipped.
        /// </summary>
        private CommandBinding FindSysCmd(string cmdName)
        {
            foreach (CommandBinding cmdBinding in this.CommandBindings)
            {
                RoutedCommand cmd = cmdBinding.Command as RoutedCommand;
                if (cmd == null)
                {
                    continue;
                }
                if (cmd.Name == cmdName)
                {
                    return cmdBinding;
                }
            }
            return null;
        }

        /// <summary>
        /// Puts focus where typing is next needed: on the user name box while it is empty,
        /// otherwise on the password box.
        /// </summary>
        private void SetFocus()
        {
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                txtUserName.Focus();
            }
            else
            {
                txtPwd.Focus();
            }
        }

        /// <summary>
        /// Reloads QYXX into TELLAFENContext and the header labels. If the service returns null,
        /// the labels keep their previous text. The service is closed even when the call throws.
        /// </summary>
        private void RefreshQYXX()//刷新企业信息
        {
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                TELLAFENContext.QYXX = bs.GetQyxx();
                if (TELLAFENContext.QYXX != null)
                {
                    tbxCorpName.Text = TELLAFENContext.QYXX.QYMC;
                    tbxCorpCode.Text = "纳税人识别号：" + TELLAFENContext.QYXX.QYH;
                }
            }
            finally
            {
                sr.CloseBaseService();
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Only the user name is checked here; an empty password is passed straight on to
            // Login.
            if (string.IsNullOrEmpty(this.txtUserName.Text) || this.txtUserName.Text.Trim().Length == 0)
            {
                MessageBox.Show("请输入用户名！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            int errCode = 0;//0-登录成功；1-没有维护企业信息；2-用户名或密码错误。

            bool islogonfineished = false;
            // The event lets the handler below wait until the busy window has actually been closed
            // on its own thread.
            AutoResetEvent ev = new AutoResetEvent(false);
            Thread logobusythread = new Thread(() =>
            {
                LoadingBusyIndicWin win = new LoadingBusyIndicWin();
                win.Show();
                // App.DoEvents keeps this thread's busy window responsive while the thread polls
                // the flag that the login handler sets.
                while (!islogonfineished) { App.DoEvents(); }
                win.Close();
                ev.Set();
            });
            // A WPF window needs an STA thread. IsBackground lets the process exit without waiting
            // for this thread.
            logobusythread.SetApartmentState(ApartmentState.STA);
            logobusythread.IsBackground = true;
            logobusythread.Start();

            QYXX qyxx = null;
            User user = null;
            LoginInfo loginInfo = null;
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                //先获取企业信息
                qyxx = bs.GetQyxx();
                // Without QYXX there is no corp code to pass to Login, so the attempt stops with
                // code 1.
                if (qyxx == null)
                {
                    errCode = 1;
                }
                else
                {
                    string corpCode = qyxx.QYH;
                    loginInfo = bs.Login(corpCode, this.txtUserName.Text, this.txtPwd.Password);
                }
            }
            catch
            {
                // Setting the flag before rethrowing lets the busy thread close its window; on
                // this path nothing waits on the event.
                islogonfineished = true;
                throw;
            }
            finally
            {
                sr.CloseBaseService();
            }

            if (errCode == 0)
            {
                // errCode is still 0 here only when Login was called, so loginInfo holds its
                // result.
                if (!loginInfo.Success)
                {
                    errCode = 2;
                }
                else
                {
                    user = loginInfo.User;
                    TELLAFENContext.LoginInfo = loginInfo;
                    TELLAFENContext.CurrentUser = user;
                    TELLAFENContext.QYXX = qyxx;
                    try
                    {
                        //更新用户登录信息
                        if (this.cbRemeberMe.IsChecked.GetValueOrDefault() && this.cbRemeberMe.IsChecked.HasValue)
                        {
                            File.WriteAllText(userTempFile, user.UserName);
                        }
                        else
                        {
                            File.WriteAllText(userTempFile, string.Empty);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Both outcomes set the flag and then wait on the event, so the busy window is gone
            // before MainWin or a message box appears.
            islogonfineished = true;
            ev.WaitOne();
            if (errCode == 0)
            {
                // MainWin becomes the application's main window before this login window is
                // closed.
                App.Current.MainWindow = new MainWin();
                App.Current.MainWindow.Show();

                this.Close();
            }
            else
            {
                if (errCode == 1)
                {
                    MessageBox.Show("请先设置企业信息！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Once the settings dialog closes, RefreshQYXX updates the header; the user
                    // then has to press login again.
                    EnterpriseSettingsWindow esw = new EnterpriseSettingsWindow();
                    esw.Owner = this;
                    esw.ShowDialog();
                    this.RefreshQYXX();
                }
                else
                {
                    MessageBox.Show("用户名或密码错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// If no QYXX exists, the settings dialog opens at once with a taskbar entry, and the
        /// method returns without reading user.tmp.
        /// </summary>
        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                TELLAFENContext.QYXX = bs.GetQyxx();
                if (TELLAFENContext.QYXX == null)//企业信息都没有时要求先设置。
                {
                    EnterpriseSettingsWindow esw = new EnterpriseSettingsWindow();
                    esw.Owner = this;
                    esw.ShowInTaskbar = true;
                    esw.ShowDialog();
                    this.RefreshQYXX();
                    SetFocus();

                    sr.CloseBaseService();

                    return;
                }
                else
                {
                    tbxCorpName.Text = TELLAFENContext.QYXX.QYMC;
                    tbxCorpCode.Text = "纳税人识别号：" + TELLAFENContext.QYXX.QYH;
                }
            }
            finally
            {
                sr.CloseBaseService();
            }

            this.txtUserName.Focus();

            //填充上一次保存的用户名
            try
            {
                // A missing or unreadable file is ignored by the empty catch, and a blank file
                // returns early; both leave focus on the empty name box.
                string userName = File.ReadAllText(userTempFile);
                if (string.IsNullOrEmpty(userName))
                {
                    return;
                }
                this.txtUserName.Text = userName.Trim();
                // With a name restored, focus moves on to the password box.
                this.txtPwd.Focus();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Lets the user edit QYXX at any time, then refreshes the header and restores focus.
        /// </summary>
        private void EnterpriseSetup_Click(object sender, RoutedEventArgs e)
        {
            EnterpriseSettingsWindow esw = new EnterpriseSettingsWindow();
            esw.Owner = this;
            esw.ShowDialog();
            this.RefreshQYXX();
            SetFocus();
        }

        private void NetworkSetup_Click(object sender, RoutedEventArgs e)
        {
            NetworkSettingsWindow nsw = new NetworkSettingsWindow();
            nsw.Owner = this;
            nsw.ShowDialog();
            // Network settings don't appear in the header, so only focus is restored here.
            SetFocus();
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            // Opens the button's context menu on a normal click, not only on a right click.
            this.btnSettings.ContextMenu.IsOpen = true;
        }
    }
}
