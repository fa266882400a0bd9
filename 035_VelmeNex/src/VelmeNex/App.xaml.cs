/*
 * Runs a single-instance WPF tray application. The constructor exits at once if a named mutex is
 * already held; startup then builds the tray icon, subscribes to BaseService events, hosts
 * BaseService as a WCF service and creates the timers. Add-in manifests under a directory read
 * from the registry are registered through AppManager at startup, and again whenever a watcher
 * sees one created or changed. When BaseService reports a new login, the handler syncs data for
 * each logged-in user and arms the information and feedback timers, which start disabled. Exit
 * closes the host and releases the timers and the tray icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Microsoft.Win32;

using Entity;

using InternalServiceManager.Service;
using InternalServiceManager.Service.BAL;
using InternalServiceManager.Interface;

using VelmeNex.AppCode;
using VelmeNex.ViewModel;
using VelmeNex.View;
using TELLAFEN;
using System.Security.Permissions;

namespace VelmeNex
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 用互斥量控制多个应用唯一实例的运行
        /// </summary>
        private Mutex mutex;
        /// <summary>
        /// WCF host for BaseService, opened in Application_Startup and closed in Application_Exit;
        /// it stays null if opening fails.
        /// </summary>
        private ServiceHost host;
        /// <summary>
        /// Runs SyncInfomation for each logged-in user. It is created with due time -1 (disabled)
        /// and armed by BaseService_NewUserLogin.
        /// </summary>
        private Timer informationTimer;
        private Timer newsTimer;
        /// <summary>
        /// Uploads users for each logged-in user, first after 60.5 seconds and then every 10
        /// minutes, whether or not anyone has logged in.
        /// </summary>
        private Timer updateUserTimer;
        /// <summary>
        /// Pulls feedback for each logged-in user. It is created disabled and rescheduled by both
        /// the login handler and BaseService_CSMessageSync.
        /// </summary>
        private Timer csMsgTimer;
        /// <summary>
        /// Periodically calls InitFl.FixService.ChkServiceSt; failures are only traced.
        /// </summary>
        private Timer updateServiceCheckTimer;
        /// <summary>
        /// Tray icon created in startup; Application_Exit disposes it outside the try block.
        /// </summary>
        private H.NotifyIcon.TaskbarIcon taskbarIcon;

        /// <summary>
        /// Win32 imports; SwitchToThisWindow brings a registered client's main window forward on a
        /// tray double-click.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern byte SetForegroundWindow(IntPtr hwnd);

        [DllImport("User32.dll")]
        private static extern bool SwitchToThisWindow(IntPtr hwnd, bool fAltTab);

        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            // Set by the Mutex constructor: true only when this process created the named mutex
            // and so is the first instance.
            bool isCreate;
            // Held in a field for the life of the app, so the named mutex stays in place while
            // this instance runs.
            mutex = new Mutex(true, "{C3AB2EE0-FD2E-42CA-9119-108DD793CAAF}", out isCreate);
            if (!isCreate)
            {
                // A second launch ends here with exit code -1, before any resources or windows are
                // created.
                Environment.Exit(-1);
            }

            //将当前目录设置为本程序所在的目录
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // The working directory is set before this so relative paths used later resolve
            // against the install folder, not the launch location.
            InitializeComponent();
        }

        /// <summary>
        /// 安裝程序
        /// </summary>
        /// <param name="path">安装配置文件路径</param>
        private void SetupApp(string path)
        {
            // Upserts one add-in into AppManager from its manifest file; every failure, such as a
            // half-written file during a Changed event, is swallowed, so a later event can try
            // again.
            try
            {
                ProductMenifest productInfo = ProductMenifest.Deserialize(path);
                if (productInfo == null)
                {
                    // An unreadable manifest yields null and nothing is registered.
                    return;
                }

                InstalledApp app = new InstalledApp();

                app.AppID = productInfo.ProductID;
                app.Name = productInfo.ProductTag;
                app.DisplayName = productInfo.ProductName;
                app.Description = productInfo.Description;
                app.InstallPath = productInfo.UpdateDestDir;
                app.Version = productInfo.CurrentVersion;
                app.PublishDate = productInfo.DT_PublishDate;
                app.Publisher = productInfo.Publisher;
                // InstallTime is always "now", even when an existing entry is being updated.
                app.InstallTime = DateTime.Now;
                // Taken from the registry, or the current time if the key or value is missing or
                // unparsable.
                app.UpdateTime = this.GetAppLastUpdateTime(app.AppID);

                // AppID is the key; a manifest seen twice updates its entry instead of adding a
                // duplicate.
                if (AppManager.ExistsInstallApp(app.AppID))
                {
                    AppManager.UpdateInstallApp(app);
                }
                else
                {
                    AppManager.AddInstallApp(app);
                }
            }
            catch
            {
            } 
        }

        /// <summary>
        /// The watcher raises this on a pool thread, not the UI thread, so SetupApp must not touch
        /// UI objects.
        /// </summary>
        void watcher_Created(object sender, FileSystemEventArgs e)
        {
            this.SetupApp(e.FullPath);
        }

        void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            this.SetupApp(e.FullPath);
        }

        //连接互联网后，发送提示消息
        void BaseService_CSMessageSync(object sender, CSMessageSyncArgs e)
        {
            // A null timer means startup has not yet created it, so the request is dropped rather
            // than queued.
            if (csMsgTimer == null || e == null)
            {
                return;
            }

            if (e.IsImmediate)
            {
                //立即开始，每隔15秒发送一次提示消息
                csMsgTimer.Change(0, 15000);
            }
            else
            {
                //延迟10分钟后开始，每隔20分钟发送一次提示消息
                csMsgTimer.Change(600000, 1200000);
            }
        }

        /// <summary>
        /// Raised by BaseService after a login: it checks connectivity, syncs data for all
        /// logged-in users, then arms the periodic timers.
        /// </summary>
        private void BaseService_NewUserLogin(object sender, EventArgs e)
        {
            //网络连接报错则退出
            try
            {
                // When the test fails or throws, the handler returns before any sync and before
                // arming the timers, so they keep their earlier schedule.
                if (!PacketManager.NetworkTest()) return;
            }
            catch
            {
                return;
            }

            // A single snapshot of the list is shared by the synchronous loop and the background
            // thread below.
            List<User> loginedUsers = BaseService.LoginedUsers;

            //同步基础信息
            foreach (User user in loginedUsers)
            {
                // Each call has its own try, so one failing sync is logged and the next step and
                // the next user still run.
                try
                {
                    // Uses the service-wide BaseService.QYH, while SyncCustomService below passes
                    // the user's own QYH.
                    PacketManager.SyncInfomation(BaseService.QYH, user.UserID);
                }
                catch (Exception ex)
                {
                    ExceptionManager.LogException(ex);
                }

                try
                {
                    PacketManager.SyncCustomService(user.QYH, user.UserID);
                }
                catch (Exception ex)
                {
                    ExceptionManager.LogException(ex);
                }
            }

            // The slower downloads and the upload run on a background thread so the login event
            // returns; IsBackground lets the process exit without waiting for it.
            new Thread(delegate()
            {

                Exception ex;
                //刷新通知管理信息
                foreach (User user in loginedUsers)
                {
                    try
                    {
                        PacketManager.DownloadUsers(user.QYH, user.UserID);
                    }
                    catch (Exception err)
                    {
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }

                    try
                    {
                        PacketManager.DownloadAppRoleUsers(user.QYH, user.UserID);
                    }
                    catch (Exception err)
                    { 
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }

                    try
                    {
                        PacketManager.SyncServerAddress(user.QYH, user.UserID);
                    }
                    catch (Exception err)
                    {
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }

                    try
                    {
                        PacketManager.DownloadQYZHXX(user.QYH, user.UserID);
                    }
                    catch (Exception err)
                    {
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }

                    try
                    {
                        PacketManager.SyncKFFeedback(user.UserID);
                    }
                    catch (Exception err)
                    {
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }

                    try
                    {
                        PacketManager.UploadUsers(BaseService.QYH,user.UserID);
                    }
                    catch (Exception err)
                    {
                        ex = err;
                        ExceptionManager.LogException(ex);
                    }
                }
            }){ IsBackground=true, Priority =ThreadPriority.Highest }.Start();

            //开启定时器 10分钟后开始，且每隔10分钟检查一次
            this.informationTimer.Change(600000, 600000);
            //开启定时器 3分钟后开始，且每隔20分钟发送一次提示消息
            this.csMsgTimer.Change(180000, 1200000);
        }

        /// <summary>
        /// 获取程序更新时间
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        private DateTime GetAppLastUpdateTime(string appID)
        {
            // Default returned when the key or value is absent or unparsable; an empty value makes
            // DateTime.Parse throw, which also falls back to now.
            DateTime updateTime = System.DateTime.Now;
            try
            {
                // The key is opened read-only under HKLM.
                using (RegistryKey hkML = Registry.LocalMachine)
                {
                    using (RegistryKey myKey = hkML.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS\" + appID))
                    {
                        if (myKey != null)
                        {
                            string str = myKey.GetValue("LastUpdateTime", string.Empty).ToString();
                            updateTime = DateTime.Parse(str);
                        }
                    }
                }
            }
            catch
            {
            }
            return updateTime;
        }

        //应用程序主入口
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            #region 初始化系统托盘图标
            // The dictionary supplies the context menu resource, "contextMenu", for the tray icon.
            ResourceDictionary res = new ResourceDictionary();
            //包含具体的图片信息
            res.Source = new Uri("/VelmeNex;component/Resources/AppRes.xaml", UriKind.Relative);

            //实例托盘对象
            taskbarIcon = new H.NotifyIcon.TaskbarIcon();
            //设置托盘图标
            taskbarIcon.IconSource = new BitmapImage(new Uri("pack://application:,,,/Images/logo.ico", UriKind.Absolute));
            //设置菜单
            taskbarIcon.ContextMenu = (ContextMenu)res["contextMenu"];
            //弹出窗口及菜单的激活方式
            taskbarIcon.PopupActivation = H.NotifyIcon.Core.PopupActivationMode.All;
            taskbarIcon.MenuActivation = H.NotifyIcon.Core.PopupActivationMode.LeftOrRightClick;
            taskbarIcon.Visibility = Visibility.Visible;
            //托盘图标不在可视树中，须显式创建
            taskbarIcon.ForceCreate(false);
            //提示信息
            taskbarIcon.ToolTipText = "示例省网络发票综合服务平台";
            //设置双击事件
            taskbarIcon.TrayMouseDoubleClick += new RoutedEventHandler(taskbarIcon_TrayMouseDoubleClick);
            //设置数据上下文
            AppViewModel context = new AppViewModel();
            (taskbarIcon.ContextMenu).DataContext = context;

            // Restart goes to the menu's view model, while login and message events are handled
            // here; these must be attached before the host opens so no early event is missed.
            BaseService.Restart += new EventHandler(context.OnRestart);
            BaseService.CSMessageSync += new CSMessageSyncHandler(this.BaseService_CSMessageSync);
            BaseService.NewUserLogin += new EventHandler(this.BaseService_NewUserLogin);
            #endregion

            #region 设置自动安装
            // Both stay empty if the registry key is missing, and the watcher and scan below then
            // do nothing.
            string updateDestDir = string.Empty;
            string installDir = string.Empty;
            try
            {
                using (RegistryKey hkML1 = Registry.LocalMachine)
                {
                    //同步应用安装目录
                    using (RegistryKey myKey1 = hkML1.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS\{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"))
                    {
                        if (myKey1 != null)
                        {
                            updateDestDir = myKey1.GetValue("UpdateDestDir", string.Empty).ToString();
                        }
                    }
                }

                // Add-ins are looked for under Pipeline\addins below the product's update
                // directory.
                installDir = Path.Combine(updateDestDir, "Pipeline\\addins");
            }
            catch
            {
            }

            //监听
            if (!string.IsNullOrEmpty(installDir.Trim()) && Directory.Exists(installDir))
            {
                // Watches every subdirectory for manifest.config, so a newly dropped add-in is
                // registered without a restart.
                FileSystemWatcher watcher = new FileSystemWatcher();
                watcher.Path = installDir;
                watcher.Filter = "manifest.config";
                watcher.IncludeSubdirectories = true;
                watcher.Created += new FileSystemEventHandler(watcher_Created);
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                watcher.EnableRaisingEvents = true;
            }

            //如果为系统预安装，则自动进行应用安装
            try
            {
                // Registers add-ins that were present before launch; with an empty or missing
                // directory GetFiles throws, and the catch skips the scan.
                string[] files = Directory.GetFiles(installDir, "manifest.config", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    this.SetupApp(file);
                }
            }
            catch
            {
            }
            #endregion

            #region 启动企业门户服务
            try
            {
                // Failure to open the host, for example when the endpoint is taken, shows an error
                // and shuts the app down.
                host = new ServiceHost(typeof(BaseService));
                host.Open();
            }
            catch
            {
                MessageBox.Show("示例省网络发票综合服务平台启动失败", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                this.Shutdown();
            }
            #endregion

            //网络连接测试
            new Thread(delegate()
            {
                try
                {
                    // Called on a background thread at highest priority only to warm up; its
                    // result is ignored.
                    PacketManager.NetworkTest();
                }
                catch 
                {
                }
            }){Priority=ThreadPriority.Highest, IsBackground = true}.Start();

            // Due time -1 keeps this timer idle until the login handler calls Change.
            informationTimer = new Timer(delegate(object state)
            {
                List<User> loginedUsers = BaseService.LoginedUsers;

                try
                {
                    // One failure stops the remaining users for this tick, because the try wraps
                    // the whole loop.
                    foreach (User user in loginedUsers)
                    {
                        PacketManager.SyncInfomation(BaseService.QYH,user.UserID);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.LogException(ex);
                }
            }, null, -1, 600000);

            updateUserTimer = new Timer(delegate(object state)
            {
                List<User> loginedUsers = BaseService.LoginedUsers;

                try
                {
                    foreach (User user in loginedUsers)
                    {
                        PacketManager.UploadUsers(BaseService.QYH,user.UserID);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.LogException(ex);
                }
            }, null, 60500, 600000);

            // Starts disabled; the feedback loop runs only after a login or a CSMessageSync event
            // schedules it.
            csMsgTimer = new Timer(delegate(object state)
            {
                List<User> loginedUsers = BaseService.LoginedUsers;

                try
                {
                    foreach (User user in loginedUsers)
                    {
                        PacketManager.SyncKFFeedback(user.UserID);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.LogException(ex);
                }
            }, null, -1, 1200000);

            // Example: the first service check runs 1 minute after startup, then every 3 minutes.
            this.updateServiceCheckTimer = new Timer(delegate(object state)
            {
                try
                {
                    InitFl.FixService.ChkServiceSt();
                }
                catch (Exception ex)
                {
                    Trace.TraceError("（{0}）：{1}升级服务不能启动：{2}{1}", DateTime.Now, Environment.NewLine, ex.Message);
                }
            }, null, 60000, 180000);
        }

        /// <summary>
        /// 双击托盘图标的处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void taskbarIcon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Each registered client is matched to a live process; stale ones are dropped and live
            // ones brought forward.
            Hashtable apps = BaseService.RegApps;
            if(apps.Count > 0)
            {
                foreach (DictionaryEntry pair in apps)
                {
                    RegApp app = (RegApp)pair.Value;
                    int pid = app.ProcessId;

                    Process proc = null;
                    try
                    {
                        // GetProcessById throws when no process has that id, leaving proc null.
                        proc = Process.GetProcessById(pid);
                    }
                    catch
                    {
                    }
                    
                    if (proc == null)
                    {
                        // RegApps handed out a copy, so removing the stale registration does not disturb this loop.
                        BaseService.RemoveApp(pid);
                    }
                    else
                    {
                        // Brings the client's main window to the front.
                        SwitchToThisWindow(proc.MainWindowHandle, true);
                    }
                }
            }
            else
            {
                // With no registered clients, double-clicking starts TELLAFEN.exe from the
                // product's update directory.
                string goverMentPath = string.Empty;
                try
                {
                    using (RegistryKey hkML = Registry.LocalMachine)
                    {
                        using (RegistryKey myKey = hkML.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS\{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"))
                        {
                            if (myKey != null)
                            {
                                goverMentPath = Path.Combine(myKey.GetValue("UpdateDestDir", string.Empty).ToString(), "TELLAFEN.exe");
                            }
                        }
                    }

                    // An empty path means the key was missing, so nothing is launched.
                    if (goverMentPath.Length > 0)
                    {
                        Process.Start(goverMentPath);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 应用程序退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // One try covers the host and the timers, so an exception while closing the host skips
            // all the timer disposals that follow.
            try
            {
                if (host != null)
                {
                    host.Close();
                }

                if (this.informationTimer != null)
                {
                    this.informationTimer.Dispose();
                }

                if (this.newsTimer != null)
                {
                    this.newsTimer.Dispose();
                }

                if (this.updateUserTimer != null)
                {
                    this.updateUserTimer.Dispose();
                }

                if (this.csMsgTimer != null)
                {
                    this.csMsgTimer.Dispose();
                }
            }
            catch
            {

            }
            //释放图标资源
            taskbarIcon.Dispose();
        }

        //全局异常捕获
        private void App_UnhandleException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The full exception text goes to the dialog's detail area, with the short message as
            // its headline.
            StringBuilder sb = new StringBuilder();
            ExceptionManager.FormatException(e.Exception, sb);

            string message = e.Exception.Message;
            ExceptionForm form = new ExceptionForm(message, sb.ToString());
            // Modal: the dispatcher waits here until the user closes the dialog, and only then is
            // the exception logged.
            form.ShowDialog();

            //保存日志
            ExceptionManager.LogException(e.Exception);

            // Marking it handled keeps the application running after the dialog instead of
            // terminating.
            e.Handled = true;
        }
    }
}
