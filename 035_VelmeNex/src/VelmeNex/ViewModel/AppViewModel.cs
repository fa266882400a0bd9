/*
 * Exposes commands that open the enterprise and network setup dialogs, the about box, exit and a
 * user-switching restart. Exit and restart both read the registered-app table from BaseService and
 * confirm with the user, listing each app's title. They then kill each app's process, wait for it
 * to end and remove it from the table. If every process ends, exit calls Quit and shuts the
 * application down. Restart instead calls ClearUser and Quit, then starts the apps again: the
 * first at once, and the rest only after BaseService reports a logged-in user.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RALNEZO.AppLib.WPF.MVVM;
using VelmeNex.View;
using TELLAFEN;

namespace VelmeNex.ViewModel {
    internal class AppViewModel : ViewModelBase {
        private ICommand enterpriseSetupCommand;
        private ICommand networkSetupCommand;
        private ICommand exitCommand;
        private ICommand restartCommand;
        private ICommand aboutCommand;
        /// <summary>
        /// Each command is built on first read and cached in its field, so every binding gets the
        /// same instance; each one reports that it can always execute.
        /// </summary>
        public ICommand EnterpriseSetupCommand {
            get {
                if (enterpriseSetupCommand == null) {
                    enterpriseSetupCommand = new DelegateCommand(new Action(OnEnterpriseSetup), () => {
                        return true;
                    });
                }
                return enterpriseSetupCommand;
            }
        }
        public ICommand NetworkSetupCommand {
            get {
                if (networkSetupCommand == null) {
                    networkSetupCommand = new DelegateCommand(new Action(OnNetworkSetup), () => {
                        return true;
                    });
                }
                return networkSetupCommand;
            }
        }

        public ICommand RestartCommand {
            get {
                if (restartCommand == null) {
                    // new Action(OnRestart) selects the parameterless overload below, not the
                    // public OnRestart(object, EventArgs).
                    restartCommand = new DelegateCommand(new Action(OnRestart), () => {
                        return true;
                    });
                }
                return restartCommand;
            }
        }

        public ICommand ExitCommand {
            get {
                if (exitCommand == null) {
                    exitCommand = new DelegateCommand(new Action(OnExit), () => {
                        return true;
                    });
                }
                return exitCommand;
            }
        }
        
        public ICommand AboutCommand {
            get {
                if (aboutCommand == null) {
                    // About has no handler method; the dialog is created and shown modally inline.
                    aboutCommand = new DelegateCommand(() => {
                        AboutWin win = new AboutWin();
                        win.ShowDialog();
                    }, () => {
                        return true;
                    });
                }
                return aboutCommand;
            }
        }

        #region 方法
        /// <summary>
        /// Same kill-and-relaunch sequence as the parameterless OnRestart, but with no login or
        /// empty-table checks, no confirmation and a 20 second wait per process. The relaunch also
        /// runs on the calling thread, so the ten-second polling loop blocks that thread until a
        /// user has logged in.
        /// </summary>
        public void OnRestart(object source,EventArgs e) {
            System.Collections.Hashtable regapps = InternalServiceManager.Service.BaseService.RegApps;
            bool killed = true;
            string applicationName = string.Empty;
            // Any exception inside, for example from an entry whose value is not a RegApp, is
            // swallowed and ends the method without a message.
            try {
                foreach (System.Collections.DictionaryEntry item in regapps) {
                    InternalServiceManager.Interface.RegApp app = item.Value as InternalServiceManager.Interface.RegApp;
                    int appProcessId = app.ProcessId;
                    System.Diagnostics.Process process = null;
                    try {
                        // GetProcessById throws for an id with no running process; the empty catch
                        // leaves process null, so the app counts as already gone, is removed and
                        // the loop moves on.
                        process = System.Diagnostics.Process.GetProcessById(appProcessId);
                    } catch { };
                    if (process == null) {
                        InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                        killed = true;
                        continue;
                    }
                    process.Kill();
                    // A process that has not ended within 20 seconds stops the loop with its title
                    // kept for the error box; apps later in the table are left running.
                    killed = process.WaitForExit(20000);
                    if (killed == true) {
                        InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                    } else {
                        applicationName = app.ApplicationTitle;
                        break;
                    }
                }
                if (killed == true) {
                    InternalServiceManager.Service.BaseService.ClearUser();
                    InternalServiceManager.Service.BaseService.Quit();
                    bool runed = false;
                    bool logined = false;
                    foreach (System.Collections.DictionaryEntry item in regapps) {
                        // The first entry whose Start succeeds is launched at once; a failed Start
                        // leaves runed false, so the next entry is tried in its place. Every later
                        // entry waits until LoginedUsers is non-empty, polling every 10 seconds.
                        // The sleep runs once more after a login is seen, so the second app starts
                        // about 10 seconds after the login and the ones after it start without
                        // waiting.
                        if (runed == false) {
                            try {
                                System.Diagnostics.Process.Start((item.Value as InternalServiceManager.Interface.RegApp).ApplicationPath);
                                runed = true;
                            } catch {
                            }
                        } else {
                            while (logined == false) {
                                if (InternalServiceManager.Service.BaseService.LoginedUsers.Count > 0) {
                                    logined = true;
                                }           
                                Thread.Sleep(10000);                     
                            } 
                            if (logined == true) {
                                System.Diagnostics.Process.Start((item.Value as InternalServiceManager.Interface.RegApp).ApplicationPath);
                            }  
                        }                        
                    }
                } else {
                    MessageBox.Show(applicationName + "暂时不能退出！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            } catch {
            }
        }
        /// <summary>
        /// Both setup windows are shown modally, so the command call returns only after the dialog
        /// closes.
        /// </summary>
        private void OnEnterpriseSetup() {
            EnterpriseSettingsWindow win = new EnterpriseSettingsWindow();
            win.ShowDialog();
        }
        private void OnNetworkSetup() {
            NetworkSettingsWindow win = new NetworkSettingsWindow();
            win.ShowDialog();
        }
        private void OnExit() {
            //判断有没有系统打开，提示操作结果，杀掉进程退出
            System.Collections.Hashtable regapps= InternalServiceManager.Service.BaseService.RegApps;
            if (regapps.Count == 0) {
                Application.Current.Shutdown();
            }
            // The confirmation text is a header line, a blank line, the ApplicationTitle of every
            // registered app one per line, another blank line and the final question.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine("以下系统将被关闭，请确认是否还有工作未完成：");
            builder.AppendLine();
            foreach (System.Collections.DictionaryEntry item in regapps) {
                builder.AppendLine((item.Value as InternalServiceManager.Interface.RegApp).ApplicationTitle);
            }
            builder.AppendLine();
            builder.Append("确定退出吗？");

            // Only OK proceeds; Cancel leaves all apps running and the application open.
            if (MessageBox.Show(builder.ToString(), "提示信息", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK) {
                try {
                    // killed starts true, so a table whose processes are all already gone still
                    // counts as success.
                    bool killed = true;
                    string applicationName = string.Empty;
                    foreach (System.Collections.DictionaryEntry item in regapps) {
                        InternalServiceManager.Interface.RegApp app = item.Value as InternalServiceManager.Interface.RegApp;
                        int appProcessId = app.ProcessId;
                        System.Diagnostics.Process process = null;
                        try {
                            process = System.Diagnostics.Process.GetProcessById(appProcessId);
                        } catch { };
                        if (process == null) {
                            InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                            killed = true;
                            continue;
                        }
                        process.Kill();
                        // Each process gets up to 10 seconds here. A timeout stops the loop and
                        // names that app in the error box; apps killed before it stay removed from
                        // the table.
                        killed = process.WaitForExit(10000);
                        if (killed == true) {
                            InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                        } else {
                            applicationName = app.ApplicationTitle;
                            break;
                        }
                    }
                    // BaseService.Quit runs before this application's own Shutdown.
                    if (killed == true) {
                        InternalServiceManager.Service.BaseService.Quit();
                        Application.Current.Shutdown();
                    } else {
                        MessageBox.Show(applicationName + "暂时不能退出！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                } catch {
                }
            }

        }
        /// <summary>
        /// Switches user without exiting the client. It needs at least one logged-in user and at
        /// least one registered app; if either is missing, a message box reports it and the method
        /// returns before anything is killed.
        /// </summary>
        private void OnRestart() {
            //确认系统在线，更换用户重新登录系统都不需要退出客户端
            if (InternalServiceManager.Service.BaseService.LoginedUsers.Count == 0) {
                MessageBox.Show("还没有用户登录系统！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            System.Collections.Hashtable regapps = InternalServiceManager.Service.BaseService.RegApps;
            if (regapps.Count == 0) {
                MessageBox.Show("所有系统已退出，请重新启动！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine("以下系统将被重新启动，请确认是否还有工作未完成：");
            builder.AppendLine();
            foreach (System.Collections.DictionaryEntry item in regapps) {
                builder.AppendLine((item.Value as InternalServiceManager.Interface.RegApp).ApplicationTitle);
            }
            builder.AppendLine();
            builder.Append("确定更换用户吗？");

            if (MessageBox.Show(builder.ToString(), "提示信息", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK) {
                try {
                    // killed starts false, but the early return on an empty table means the loop
                    // runs and sets it at least once.
                    bool killed = false;
                    string applicationName=string.Empty;
                    foreach (System.Collections.DictionaryEntry item in regapps) {
                        InternalServiceManager.Interface.RegApp app = item.Value as InternalServiceManager.Interface.RegApp;
                        int appProcessId = app.ProcessId;
                        System.Diagnostics.Process process = null;
                        try {
                            process = System.Diagnostics.Process.GetProcessById(appProcessId);
                        } catch { };
                        if (process == null) {
                            InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                            killed = true;
                            continue;
                        }
                        process.Kill();
                        killed = process.WaitForExit(10000);
                        if (killed == true) {
                            InternalServiceManager.Service.BaseService.RemoveApp(appProcessId);
                        } else {
                            applicationName= app.ApplicationTitle;
                            break;
                        }
                    }
                    if (killed == true) {
                        // ClearUser comes before Quit, so the login check in the relaunch below
                        // waits for a new login.
                        InternalServiceManager.Service.BaseService.ClearUser();
                        InternalServiceManager.Service.BaseService.Quit();
                        bool runed = false;
                        bool logined = false;
                        // The relaunch runs on a background thread so the ten-second polling
                        // sleeps do not block the UI thread, and the thread does not keep the
                        // process alive once the application shuts down.
                        Thread relaunch = new Thread(() => {
                            try {
                                foreach (System.Collections.DictionaryEntry item in regapps) {
                                    // Same order as the public overload: the first successful
                                    // start happens at once, and later apps start only after a
                                    // login is detected; any exception ends the relaunch silently.
                                    if (runed == false) {
                                        try {
                                            System.Diagnostics.Process.Start((item.Value as InternalServiceManager.Interface.RegApp).ApplicationPath);
                                            runed = true;
                                        } catch {
                                        }
                                    } else {
                                        while (logined == false) {
                                            if (InternalServiceManager.Service.BaseService.LoginedUsers.Count > 0) {
                                                logined = true;
                                            }
                                            Thread.Sleep(10000);
                                        }
                                        if (logined == true) {
                                            System.Diagnostics.Process.Start((item.Value as InternalServiceManager.Interface.RegApp).ApplicationPath);
                                        }
                                    }
                                }
                            } catch {
                            }
                        });
                        relaunch.IsBackground = true;
                        relaunch.Start();
                    } else {
                        // Names the app whose process did not end within 10 seconds; no user is
                        // cleared and nothing is relaunched.
                        MessageBox.Show(applicationName + "暂时不能退出！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                } catch {
                }
            }
        }
        #endregion
    }
}
