/*
 * Main window that, once loaded, makes sure a current user is known, shows or hides the management
 * entries by role, and keeps a date label refreshed every minute. When the shared context holds no
 * user yet, the user and the enterprise information are fetched from the base service. Each
 * base-service call is paired with CloseBaseService in a finally block, so the connection is
 * released even if a call throws. Menu and button handlers open dialogs owned by this window, the
 * help file, or the customer service view.
 */
using System;
using System.Windows;
using TELLAFEN.AppCode;
using InternalServiceManager.Interface;
using Entity;
using TELLAFEN.ViewModel;
using System.IO;
using TELLAFEN.UserControls;
using TELLAFEN.Controls;
using System.Windows.Threading;

namespace TELLAFEN
{
    /// <summary> 
    /// 主页面
    /// </summary> 
    public partial class MainWin : TELLAFENWindow
    {
        private User user;
        /// <summary>
        /// Filled with the first entry of the customer service list on the first online-service
        /// click, then reused on later clicks.
        /// </summary>
        private CustomService cs;
        private DispatcherTimer timer;

        public MainWin()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(MainWindow_Loaded);
            Closing+=new System.ComponentModel.CancelEventHandler(MainWin_Closing);
        }

        /// <summary>
        /// Gives other classes in the assembly access to the tab control declared in XAML.
        /// </summary>
        internal TabControl TabMain {
            get { return tabMain; }
        }
                
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            user = TELLAFENContext.CurrentUser;
            ServiceRetriever sr = new ServiceRetriever();
            try {
                var bs = sr.GetBaseService();
                // The service is asked for the user only when the shared context has none, and the
                // enterprise information is loaded in the same step.
                if(user == null) {
                    TELLAFENContext.CurrentUser = bs.GetCurrentUser();
                    user = TELLAFENContext.CurrentUser;
                    TELLAFENContext.QYXX = bs.GetQyxx();
                }
                // Environment.Exit ends the process with code -1, so the role check below never
                // sees a null user.
                if(user == null) { 
                    Environment.Exit(-1);
                }
            } finally {
                sr.CloseBaseService();
            }

            var cm = (System.Windows.Controls.ContextMenu)this.Resources["SettingContextMenu"];

            // Only role ID "00" gets the user-management and app-role entries; every other role
            // has them collapsed.
            if(user.RoleID == "00" ) {
                this.userMgr.Visibility = Visibility.Visible;
                this.AppRoleMgr.Visibility = Visibility.Visible;
            } else {
                this.userMgr.Visibility = Visibility.Collapsed;
                this.AppRoleMgr.Visibility = Visibility.Collapsed;
            }

            // The label holds only the date, so the one-minute tick below updates it within a
            // minute of midnight.
            this.lblCurrentDate.Content = DateTime.Now.ToString("yyyy-MM-dd");

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMinutes(1);
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            this.lblCurrentDate.Content = DateTime.Now.ToString("yyyy-MM-dd");
        }

        private void btnOnlineService_Click(object sender, RoutedEventArgs e)
        {
            if(cs == null) {
                var csvm = new CustomServiceViewModel();
                var css = csvm.GetAllCustomService();
                // With an empty list, a notice is shown and no view is opened; cs stays null, so
                // the next click queries the list again.
                if(css.Count > 0) {
                    cs = css[0];
                } else { 
                    MessageBox.Show("暂无客服!", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            // An existing view is brought to the front rather than a second one being opened.
            var f = TELLAFENContext.CustomServiceView;
            if(f != null) { 
                f.Activate();
            } else { 
                f = new UserControls.CustomServiceView(cs.ID);
                f.Show();
            }
        }

        private void btnSystemSettings_Click(object sender, RoutedEventArgs e)
        {
            // Opens the settings menu on a normal click instead of requiring a right click.
            this.btnSystemSettings.ContextMenu.IsOpen = true;
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void userMgr_Click(object sender, RoutedEventArgs e)
        {
            var win = new UserManageWindow();
            // Owner keeps the dialog above this window, and ShowDialog blocks until the dialog is
            // closed.
            win.Owner = this;
            win.ShowDialog();
        }

        private void EnterpriseSetup_Click(object sender, RoutedEventArgs e)
        {
            var win = new EnterpriseSettingsWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        private void NetworkSetup_Click(object sender, RoutedEventArgs e)
        {
            var win = new NetworkSettingsWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        private void ChangePwd_Click(object sender, RoutedEventArgs e)
        {
            var win = new ChangePwdView();
            win.Owner = this;
            win.ShowDialog();
        }

        private void AppRoleMgr_Click(object sender, RoutedEventArgs e)
        {
            var win = new AppRoleManagerWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // The help file is looked up relative to the application's base directory, not the
            // working directory.
            var chmPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Help\help.chm");
            if(!File.Exists(chmPath)) {
                MessageBox.Show(@"帮助文件不存在", "提示信息", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
            // Process.Start hands the .chm path to the shell, which opens it with its registered
            // viewer.
            System.Diagnostics.Process.Start(chmPath);
        }

        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            var res = MessageBox.Show("您确定要更换用户吗？", "提示信息", MessageBoxButton.OKCancel, MessageBoxImage.Question);
            // The service logout runs only when the user confirms with OK; Cancel leaves
            // everything unchanged.
            if(res == MessageBoxResult.OK) {
                var sr = new ServiceRetriever();
                try {
                    var bs = sr.GetBaseService();
                    bs.Logout();
                } finally {
                    sr.CloseBaseService();
                }
            }
        }
                
        private void About_Click(object sender, RoutedEventArgs e)
        {
            var win = new AboutWin();
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// e.Cancel is never set, so closing always proceeds.
        /// </summary>
        void MainWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        { 
        }
    }
}
