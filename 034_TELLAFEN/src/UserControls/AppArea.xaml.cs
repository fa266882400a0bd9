/*
 * Code-behind for the applications panel. On first load it lists installed and app-store products,
 * discovers add-ins in the Pipeline folder, and starts a notice-count refresh. Opening an app
 * activates its add-in, fills a host context with the user, roles and proxy settings, and shows
 * the add-in's view in a main-window tab. Closing a tab asks the add-in to close and then shuts it
 * down. dicAddin, keyed by app name, links these two paths, and mainWin and tabMain must be set by
 * the Loaded handler before an open can work. Installing hands the download request to an update
 * service over named pipes.
 */
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Microsoft.Win32;
using RALNEZO.AppLib.WCF;
using System.Net.Sockets;
using TELLAFEN.AppCode;
using TELLAFEN.Controls;
using TELLAFEN.ViewModel;
using System.Windows.Documents;
using System.ServiceModel;
using Entity;
using RALNEZO.CyriMex;
using System.Net.NetworkInformation;
using System.Security.Principal;
using RALNEZO.CyriMex.HostContext;
using System.Net.Mail;

namespace TELLAFEN.UserControls
{
    /// <summary>
    /// AppArea.xaml 的交互逻辑
    /// </summary>
    public partial class AppArea : UserControl
    {
        /// <summary>
        /// Both are assigned in appArea_Loaded from the application's MainWin.
        /// OpenPlugCommand_Executed does nothing while mainWin is null.
        /// </summary>
        private MainWin mainWin;

        private TELLAFEN.Controls.TabControl tabMain;

        /// <summary>
        /// Replaced on each successful open up to Init, so it refers to the most recently opened
        /// add-in.
        /// </summary>
        private TELLAFEN.AppCode.HostContext hostContext;

        /// <summary>
        /// App name mapped to its activated add-in view. Entries are written when an app opens and
        /// removed only when its tab closes successfully.
        /// </summary>
        private Dictionary<string, HostView> dicAddin = new Dictionary<string, HostView>();

        /// <summary>
        /// Guards the one-time setup in appArea_Loaded.
        /// </summary>
        private bool isLoad = false;

        public AppArea()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Install uses two pipes. It sends the request to the update service on
        /// "tellafenUpdatePipServer", then listens on "TELLAFEN" for the service's reply. InstallState is -1
        /// while pending, 1 after "DOWNLOADOK" and 0 on any failure.
        /// </summary>
        private void InstallPlugCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var appItem = e.Parameter as AppBase;
            NamedPipeClientStream pipe = null;
            //通知升级下载服务开始下载指定的组件
            bool connected = false;
            // The state is -1 while the request is pending.
            appItem.InstallState = -1;
            //先检查是否有升级下载服务，防止万一, 通过连接服务的命名管理进行判断
            try
            {
                // The client impersonation level lets the service act with the caller's identity.
                // Connect waits up to 2000 ms and throws if no service pipe exists, which leads to
                // the "service unavailable" branch.
                pipe = new NamedPipeClientStream(".", "tellafenUpdatePipServer", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                //指定服务端连接
                var sw = new StreamWriter(pipe);
                var sr = new StreamReader(pipe);

                pipe.Connect(2000);

                sw.AutoFlush = true;

                //通知升级下载服务升级组件
                string requestString = "download:" +
                        string.Join("|",
                            new string[]
                            {
                                appItem.AppID,
                                appItem.Address,
                                appItem.MD5,
                                appItem.Size.ToString()
                            });

                // The request is one line of the form "download:" followed by AppID, Address, MD5
                // and Size joined with "|".
                sw.WriteLine(requestString);
                // Set only after the line was written, so any failure before this point counts as
                // the service being absent.
                connected = true;
            }
            catch
            {
            }
            finally
            {
                // The request pipe is closed right away. The reply comes back on a separate pipe
                // that this process serves.
                if (pipe != null)
                    pipe.Close();
            }

            if (connected)
            {
                AutoResetEvent syncEvent = new AutoResetEvent(false);
                // The reply listener runs on a background thread so the UI thread is not blocked
                // while the download happens. Any exception there leaves InstallState at -1.
                Thread thread = new Thread(() =>
                {
                    //2. 连接通知UpdateFileDownService服务，让其升级指定的Addin
                    NamedPipeServerStream pipeServer = new NamedPipeServerStream("TELLAFEN", PipeDirection.InOut);


                    try
                    {
                        pipeServer.WaitForConnection();
                        var sr = new StreamReader(pipeServer);
                        string read = sr.ReadLine();
                        // Any reply other than exactly "DOWNLOADOK", including null on end of
                        // stream, is treated as a failure. The error box is marshalled to the UI
                        // thread.
                        if (read == "DOWNLOADOK")
                        {
                            appItem.InstallState = 1;
                        }
                        else
                        {
                            Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBox.Show("安装过程中出现错误！", "信息提示", MessageBoxButton.OK,
                                                    MessageBoxImage.Error);
                                }));

                            appItem.InstallState = 0;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (pipeServer != null)
                            pipeServer.Close();
                    }
                });
                thread.IsBackground = true;
                Thread.Sleep(1000);
                thread.Start();
            }
            else
            {
                //如果没有任何一个升级下载服务，提示用户强制安装没有启动服务
                MessageBox.Show("当前升级下载服务不可用，请启动升级下载服务", "信息提示", MessageBoxButton.OK,
                                MessageBoxImage.Error);
                appItem.InstallState = 0;
            }
        }

        /// <summary>
        /// Opens an installed app in a main-window tab. If the app already has a tab, that tab is
        /// shown and selected instead. Otherwise the add-in is activated and initialized while a
        /// busy window spins on its own thread, and the tab is revealed on success or removed with
        /// an error message.
        /// </summary>
        private void OpenPlugCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainWin == null)
                return;
            var appItem = e.Parameter as InstalledApp;
            // Tabs are matched by Tag, which holds the app name, so each app has at most one tab.
            foreach (TELLAFEN.Controls.TabItem item in tabMain.Items)
            {
                if (item.Tag != null && item.Tag.ToString() == appItem.Name)
                {
                    item.Visibility = Visibility.Visible;
                    item.IsSelected = true;
                    return;
                }
            }
            object viewContent = null;

            bool plugloadcompleted = false;
            string biztip = "正在加载应用,请稍候...";

            var ev = new AutoResetEvent(false);
            // The busy window needs its own STA thread and message pump (App.DoEvents), because
            // the UI thread stays blocked below while the add-in loads. biztip is re-read on each
            // pass, so later assignments update the shown text.
            var waitThead = new Thread(() =>
            {
                BusyIndicWin win = new BusyIndicWin();
                win.Show();
                while (!plugloadcompleted)
                {
                    win.SetBusyText(biztip);
                    App.DoEvents();
                }
                win.Close();
                ev.Set();
            });
            waitThead.SetApartmentState(ApartmentState.STA);
            waitThead.IsBackground = true;
            waitThead.Start();

            string result = string.Empty;
                                    
            var plugTokens = TELLAFENContext.AddInTokens;
            AddInToken token = null;
            var errorText = string.Empty;
            HostView hostview = null;
            TELLAFEN.Controls.TabItem tabItem = new TELLAFEN.Controls.TabItem();
            try
            {
                RALNEZO.CyriMex.HostContext.NetParams netparam = null;
                // The first token whose name equals the app name wins. If none matches, errorText
                // stays set and nothing is activated.
                for (int i = 0; i < plugTokens.Count; i++)
                {
                    if (plugTokens[i].Name == appItem.Name)
                    {
                        token = plugTokens[i];
                        break;
                    }
                }

                if(token == null)
                {
                    errorText = "不能初始化应用，请检查应用是否已正确安装!";
                }
                else
                {
                    biztip = "正在初始化应用,请稍候...";
                    // Activating the add-in loads it with full trust. The view is stored before
                    // initialization, replacing any earlier view for the same name.
                    hostview = token.Activate<HostView>(AddInSecurityLevel.FullTrust);
                    dicAddin[token.Name] = hostview;

                    tabItem.Header = appItem.DisplayName;
                    tabItem.Tag = appItem.Name;
                    // The tab is added while hidden so hostContext.CurrentTab refers to a tab
                    // already in the control. It becomes visible only if loading succeeds.
                    tabItem.Visibility = Visibility.Hidden;
                    tabMain.Items.Add(tabItem);

                    Entity.Role[] roles = null;




                    ServiceRetriever serviceRetriever = new ServiceRetriever();
                    try
                    {
                        // Proxy settings and roles come from the base service. The finally block
                        // closes the service even when a call throws, and that exception then
                        // reaches the outer catch.
                        var service = serviceRetriever.GetBaseService();
                        var netParam = service.GetNetParams();


                        if (netParam != null)
                        {
                            netparam = new RALNEZO.CyriMex.HostContext.NetParams();
                            netparam.ProxyEnable = netParam.ProxyEnable;
                            netparam.ProxyServer = netParam.ProxyServer;
                            netparam.ProxyPort = netParam.ProxyPort;
                            netparam.UserName = netParam.Auth;
                            netparam.Password = netParam.AuthPass;
                            netparam.Domain = netParam.Domain;
                            var proxyType = netParam.ProxyType;
                            // Proxy types are mapped as follows: empty becomes "None", "http代理"
                            // becomes "Http", "使用浏览器代理" becomes "IE", and anything else becomes
                            // "None".
                            if (string.IsNullOrEmpty(proxyType))
                                netparam.ProxyType = "None";
                            else
                            {
                                switch (proxyType.ToLower())
                                {
                                    case "http代理":
                                        netparam.ProxyType = "Http";
                                        break;
                                    case "使用浏览器代理":
                                        netparam.ProxyType = "IE";
                                        break;
                                    default:
                                        netparam.ProxyType = "None";
                                        break;
                                }
                            }

                            
                        }

                        roles = service.GetUserAppRoles(appItem.AppID, TELLAFENContext.CurrentUser.UserID);
                    }
                    finally
                    {
                        serviceRetriever.CloseBaseService();
                    }

                   
                    //初始化客户端框架
                    hostContext = new TELLAFEN.AppCode.HostContext();

                    var user = new RALNEZO.CyriMex.HostContext.User();
                    user.UserName = TELLAFENContext.CurrentUser.UserName;
                    user.Password = TELLAFENContext.CurrentUser.Password;
                    user.RealName = TELLAFENContext.CurrentUser.RealName;
                    user.Email = TELLAFENContext.CurrentUser.Email;
                    user.CellPhone = TELLAFENContext.CurrentUser.CellPhone;

                    hostContext.AuthInfo = new RALNEZO.CyriMex.HostContext.AuthInfo();
                    hostContext.AuthInfo.EnterpriseID = TELLAFENContext.QYXX.QYH;
                    hostContext.AuthInfo.EnterpriseName = TELLAFENContext.QYXX.QYMC;
                    hostContext.AuthInfo.User = user;
                    hostContext.AuthInfo.Session = TELLAFENContext.LoginInfo.Session;
                    hostContext.AuthInfo.Online = TELLAFENContext.LoginInfo.Online;
                    hostContext.ServerAddressList = TELLAFENContext.HostServerAddressList;

                    // If the service returned no roles, AuthInfo.Role is left unset.
                    if (roles != null)
                    {
                        var hostRoles = new RALNEZO.CyriMex.HostContext.Role[roles.Length];
                        for (int i = 0; i < roles.Length; i++)
                        {
                            hostRoles[i] = new RALNEZO.CyriMex.HostContext.Role();
                            hostRoles[i].RoleID = roles[i].RoleID;
                            hostRoles[i].RoleName = roles[i].RoleName;
                        }
                        hostContext.AuthInfo.Role = hostRoles;
                    }
                    hostContext.NetParams = netparam;
                    hostContext.CurrentTab = tabItem;
                    // Captures the calling thread's context so the add-in can post work back to
                    // this thread.
                    hostContext.SyncContext = SynchronizationContext.Current;
                    // Run is called only when Init reports success. A failed Init without a
                    // message falls back to the generic text.
                    var returnValue = hostview.Init(hostContext);
                    if (returnValue.Success)
                    {
                        biztip = "正在启动应用,请稍候...";
                        viewContent = hostview.Run();

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(returnValue.Message))
                        {
                            errorText = returnValue.Message;
                        }
                        else
                        {
                            errorText = "应用初始化错误，详情请咨询应用开发商";
                        }
                    }
                }


            }
            catch(Exception ex)
            {
                // Any failure during lookup, activation, the service calls or Init ends up as
                // errorText, which decides the outcome below.
                errorText = ex.Message;
            }

            // The order matters: the flag stops the busy loop, and WaitOne blocks until the busy
            // window has closed before the result is shown.
            plugloadcompleted = true;

            ev.WaitOne();
            if (string.IsNullOrEmpty(errorText))
            {
                tabItem.IsSelected = true;
                tabItem.Content = viewContent;
                tabItem.Visibility = Visibility.Visible;
            }
            else
            {
                // On failure the placeholder tab is removed from the tab control.
                tabMain.RemoveTabItem(tabItem);
                MessageBox.Show(errorText, "应用加载错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
        }


        
        /// <summary>
        /// One-time setup of the panel. It binds the installed and store product lists, caches
        /// add-in tokens, hooks tab closing, starts the notice-count refresh and plays the intro
        /// animation.
        /// </summary>
        private void appArea_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control re-enters the visual
            // tree, so setup runs only once.
            if (isLoad)
                return;
            mainWin = Application.Current.MainWindow as MainWin;
            tabMain = mainWin.TabMain;
            
            //初始化已安装数据
            var vm = new AppProductViewModel();
            vm.LoadInstalledApps();
            vm.LoadAppFromAppStore();

            //初始化plugins
            var pipelineRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pipeline");
            // Tokens come from the pipeline store under BaseDirectory\Pipeline and are cached in
            // TELLAFENContext for OpenPlugCommand_Executed.
            IList<AddInToken> tokens = AddInStore.FindAddIns(typeof(RALNEZO.CyriMex.HostView), pipelineRoot);

            TELLAFENContext.AddInTokens = tokens;

            myApps.ItemsSource = vm.InstalledApps;
            appStore.ItemsSource = vm.AppsInAppStore;

            // Subscribed once, thanks to the isLoad guard, so each closing tab is handled once.
            tabMain.TabItemClosing += tabMain_TabItemClosing;

            // The worker thread only posts back to the UI context it was started with. The
            // activation and count calls therefore run on the UI thread, after the rest of this
            // handler has finished.
            var t1 = new Thread((data) =>
                               {
                                   var currentPlug = default(HostView);
                                   var apps = (ObservableCollection<InstalledApp>)myApps.ItemsSource;
                                   var context = (SynchronizationContext)data;
                                   context.Post(_ =>
                                       {
                                           foreach (var app in apps)
                                           {
                                               foreach (var token in tokens)
                                               {
                                                   if (app.Name == token.Name)
                                                   {
                                                       try
                                                       {
                                                           // Each installed app whose name matches a token is
                                                           // activated briefly to read its notice count for the
                                                           // current user. It is then shut down. A failure for
                                                           // one app is ignored and the loop moves on.
                                                           currentPlug = token.Activate<HostView>(AddInSecurityLevel.FullTrust);
                                                           app.MessageCount = currentPlug.GetNoticeCount(TELLAFENContext.CurrentUser.UserName);
                                                           var controller = AddInController.GetAddInController(currentPlug);
                                                           controller.Shutdown();
                                                       }
                                                       catch { }
                                                   }
                                               }
                                           }
                                       }, null);
                               }) { IsBackground = true };
            t1.Start(SynchronizationContext.Current);
            var storyboard = this.FindResource("ToMyAppsAnimcation") as Storyboard;
            storyboard.Begin();
            isLoad = true;

        }

        /// <summary>
        /// Lets a tab close only when its add-in agrees. On success the add-in is shut down and
        /// dropped from dicAddin. Tabs without a Tag, or whose name is not in dicAddin, close
        /// without any checks.
        /// </summary>
        private void tabMain_TabItemClosing(object sender, TabItemCancelEventArgs e)
        {
            //关闭相应的视图，回收AppDomain
            var tabItem = e.TabItem;
            if (tabItem == null || tabItem.Tag == null)
                return;
            var appName = tabItem.Tag.ToString();

            if (dicAddin.ContainsKey(appName))
            {
                var hostView = dicAddin[appName];
                try
                {
                    //首先调用Close方法，如果失败，取消关闭Tab
                    var retValue = hostView.Close();
                    // Shutting down through AddInController unloads the add-in's isolation
                    // boundary. The dictionary entry is removed only after that.
                    if (retValue.Success)
                    {
                        //回收AppDomain
                        if (hostView != null)
                        {
                            AddInController controller =
                                AddInController.GetAddInController(hostView);
                            controller.Shutdown();

                            //中dicAddin中移除
                            dicAddin.Remove(appName);




                        }
                    }
                    else
                    {
                        // A refused Close keeps the tab open and shows the add-in's message, or a
                        // default text. An exception from Close or Shutdown is swallowed without
                        // setting Cancel.
                        e.Cancel = true;
                        if (!string.IsNullOrEmpty(retValue.Message))
                        {
                            MessageBox.Show(retValue.Message, "错误信息", MessageBoxButton.OK,
                                            MessageBoxImage.Error);
                        }
                        else
                        {
                            MessageBox.Show("应用暂时不能关闭", "错误信息", MessageBoxButton.OK,
                             MessageBoxImage.Error);
                        }


                    }
                }
                catch
                { }




            }
        }

        private void AppToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            var storyboard = this.FindResource("ToAppStoreAnimcation") as Storyboard;
            storyboard.Begin();
        }

        private void AppToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            var storyboard = this.FindResource("ToMyAppsAnimcation") as Storyboard;
            storyboard.Begin();
        }

        /// <summary>
        /// 得到本机已经安装的产品ID
        /// </summary>
        /// <returns>返回产品ID数组</returns>
        string[] GetInstallProducIds()
        {
            // Collects the ProductID value of each subkey under HKLM\SOFTWARE\ZQTINSTALLCOMPS.
            // Subkeys without a ProductID are skipped.
            List<string> results = new List<string>();
            RegistryKey root = null;
            try
            {
                // OpenSubKey returns null when the key is missing. The call on root then throws
                // and the method returns null.
                root = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZQTINSTALLCOMPS");
                var subkeys = root.GetSubKeyNames();
                foreach (var subkey in subkeys)
                {
                    var upgradecomp = root.OpenSubKey(subkey);
                    var value = upgradecomp.GetValue("ProductID");
                    if (value != null)
                        results.Add(value.ToString());
                    if (upgradecomp != null)
                        upgradecomp.Close();
                }
            }
            catch
            {
                // Any registry failure gives null rather than a partial list.
                return null;
            }
            finally
            {
                if (root != null)
                    root.Close();
            }

            // An existing root key with no matching subkeys gives an empty array.
            return results.ToArray();
        }
    }

}
