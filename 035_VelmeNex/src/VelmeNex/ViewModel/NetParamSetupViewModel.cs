/*
 * Backs a network-settings form. Its bindable properties hold the proxy settings, the
 * TELLAFENServer address and an update-history flag, and each one raises a change notification
 * when set. The constructor loads the stored NetParamsMananger.NetParams into the backing fields.
 * Saving checks the proxy server and port, builds a fresh NetParams with unused proxy fields
 * blanked, and passes it to NetParamsMananger.Save. Testing runs the same checks and passes the
 * server address and a proxy built from the form to PacketManager.NetworkTest, with every outcome
 * shown in a message box.
 */
using System;
using System.Windows;
using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using InternalServiceManager.Service.BAL;

namespace VelmeNex.ViewModel
{

    /// <summary>
    /// Holds unsaved form state. Nothing is written back until OnSave succeeds, so edits made in
    /// the view are lost unless saved.
    /// </summary>
    class NetParamSetupViewModel : ViewModelBase
    {
        private bool proxyEnable;

        /// <summary>
        /// When false, OnSave blanks every proxy field, and OnTestNetwork sends no NetParams at
        /// all.
        /// </summary>
        public bool ProxyEnable
        {
            get { return proxyEnable; }
            set
            {
                proxyEnable = value;
                OnPropertyChanged("ProxyEnable");
            }
        }
        /// <summary>
        /// Chooses between the browser-proxy option, which stores no server details, and an
        /// explicit server that must pass validation.
        /// </summary>
        private string proxyType;

        public string ProxyType
        {
            get { return proxyType; }
            set
            {
                proxyType = value;
                OnPropertyChanged("ProxyType");
            }
        }

        private string proxyServer;

        public string ProxyServer
        {
            get { return proxyServer; }
            set
            {
                proxyServer = value;
                OnPropertyChanged("ProxyServer");
            }
        }
        /// <summary>
        /// Kept as text so that an empty port can be stored; only OnSave and OnTestNetwork check
        /// that a nonblank value parses as an int.
        /// </summary>
        private string proxyPort;

        public string ProxyPort
        {
            get { return proxyPort; }
            set
            {
                proxyPort = value;
                OnPropertyChanged("ProxyPort");
            }
        }
        private string userName;

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }
        private string password;

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
        }
        private string domain;

        public string Domain
        {
            get { return domain; }
            set
            {
                domain = value;
                OnPropertyChanged("Domain");
            }
        }
        private string tellafenServer;

        public string TELLAFENServer
        {
            get { return tellafenServer; }
            set
            {
                tellafenServer = value;
                OnPropertyChanged("TELLAFENServer");
            }
        }

        /// <summary>
        /// Copied into the saved NetParams whether or not the proxy is enabled.
        /// </summary>
        private bool issaveUpdatehistory;

        public bool IsSaveUpdateHistory
        {
            get { return issaveUpdatehistory; }
            set { issaveUpdatehistory = value; OnPropertyChanged("IsSaveUpdateHistory"); }
        }

        /// <summary>
        /// Created on first access and then cached, so bindings always get the same command
        /// instance.
        /// </summary>
        private DelegateCommand saveCommand;
        private DelegateCommand testNetworkCommand;
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                    saveCommand = new DelegateCommand(OnSave, SaveCanExecute);

                return saveCommand;
            }
        }

        public System.Windows.Input.ICommand TestNetworkCommand
        {
            get
            {
                if (testNetworkCommand == null)
                    testNetworkCommand = new DelegateCommand(OnTestNetwork, () => { return true; });

                return testNetworkCommand;
            }
        }

        /// <summary>
        /// Assigns the fields directly, so no PropertyChanged is raised. If no settings are stored,
        /// every field keeps its default of null or false.
        /// </summary>
        public NetParamSetupViewModel()
        {
            var netparams = NetParamsMananger.NetParams;
            if (netparams != null)
            {
                proxyType = netparams.ProxyType;
                proxyEnable = netparams.ProxyEnable;
                proxyServer = netparams.ProxyServer;
                proxyPort = netparams.ProxyPort;
                userName = netparams.Auth;
                password = netparams.AuthPass;
                domain = netparams.Domain;
                tellafenServer = netparams.ZTQServer;
                issaveUpdatehistory = netparams.IsSaveUpdateHistory;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so the save button is never disabled and all validation
        /// happens inside OnSave.
        /// </summary>
        private bool SaveCanExecute()
        {

            return true;
        }

        public void OnSave()
        {
            // Built fresh rather than by editing NetParamsMananger.NetParams, so a validation
            // failure returns without touching the stored settings.
            NetParams netparams = new NetParams();
            if (proxyEnable)
            {
                netparams.ProxyEnable = true;
                netparams.ProxyType = proxyType;
                netparams.IsSaveUpdateHistory = issaveUpdatehistory;
                // When the proxy is enabled, proxyType and proxyPort may still be null. An empty
                // type or the browser-proxy option means the server, port and credentials are
                // stored empty.
                if (string.IsNullOrWhiteSpace(proxyType) || proxyType.ToLower() == "使用浏览器代理")
                {
                    netparams.ProxyServer = string.Empty;
                    netparams.ProxyPort = string.Empty;
                    netparams.Auth = string.Empty;
                    netparams.AuthPass = string.Empty;
                    netparams.Domain = string.Empty;
                }
                else
                {
                    // The Uri is built only as a check and then discarded. Null becomes an empty
                    // string, which the constructor rejects, and a bare host such as proxy.local
                    // also fails because an absolute URI with a scheme is required.
                    try
                    {
                        Uri uri = new Uri(proxyServer ?? string.Empty);
                    }
                    catch (UriFormatException)
                    {
                        MessageBox.Show("代理服务器地址错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    // An empty port is allowed through. A value such as "80a" fails TryParse and
                    // stops the save, while "8080" passes and is stored as the original text,
                    // since the parsed number is unused.
                    int port;
                    if (!string.IsNullOrWhiteSpace(proxyPort) && !int.TryParse(proxyPort, out port))
                    {
                        MessageBox.Show("代理服务器端口错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    netparams.ProxyServer = proxyServer;
                    netparams.ProxyPort = proxyPort;
                    netparams.Auth = userName;
                    netparams.AuthPass = password;
                    netparams.Domain = domain;
                }
            }
            else
            {
                // With the proxy disabled, all proxy fields are stored blank rather than null,
                // whatever the form held.
                netparams.ProxyEnable = false;
                netparams.ProxyType = string.Empty;
                netparams.ProxyServer = string.Empty;
                netparams.ProxyPort = string.Empty;
                netparams.Auth = string.Empty;
                netparams.AuthPass = string.Empty;
                netparams.Domain = string.Empty;
            }
            // Set on both branches, so the server address and history flag are saved even when the
            // proxy is off.
            netparams.ZTQServer = tellafenServer;
            netparams.IsSaveUpdateHistory = issaveUpdatehistory;
            // A false return from Save and an exception both lead to the same failure message, so
            // the user never sees the underlying error.
            try
            {
                if (NetParamsMananger.Save(netparams))
                {
                    MessageBox.Show("保存成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch
            {
                MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Repeats OnSave's branching and validation, but only to build a temporary proxy for one
        /// connection test; nothing is saved.
        /// </summary>
        private void OnTestNetwork()
        {
            // Stays null when the proxy is disabled, and ToWebProxyInfo receives that null.
            NetParams netparams = null;
            if (ProxyEnable)
            {
                netparams = new NetParams();
                netparams.ProxyEnable = true;
                netparams.ProxyType = proxyType;
                if (string.IsNullOrWhiteSpace(proxyType) || proxyType.ToLower() == "使用浏览器代理")
                {
                    netparams.ProxyServer = string.Empty;
                    netparams.ProxyPort = string.Empty;
                    netparams.Auth = string.Empty;
                    netparams.AuthPass = string.Empty;
                    netparams.Domain = string.Empty;
                }
                else
                {
                    // Same check as in OnSave: an invalid server address or port ends the test
                    // before any network call.
                    try
                    {
                        Uri uri = new Uri(proxyServer ?? string.Empty);
                    }
                    catch (UriFormatException)
                    {
                        MessageBox.Show("代理服务器地址错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    int port;
                    if (!string.IsNullOrWhiteSpace(proxyPort) && !int.TryParse(proxyPort, out port))
                    {
                        MessageBox.Show("代理服务器端口错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    netparams.ProxyServer = proxyServer;
                    netparams.ProxyPort = proxyPort;
                    netparams.Auth = userName;
                    netparams.AuthPass = password;
                    netparams.Domain = domain;
                }
                // Set only inside the proxy branch; the test call below uses tellafenServer
                // directly.
                netparams.ZTQServer = tellafenServer;
            }
            // tellafenServer is passed directly, so the server is tested even when no NetParams was
            // built.
            if (PacketManager.NetworkTest(tellafenServer, NetParamsMananger.ToWebProxyInfo(netparams)))
            {
                MessageBox.Show("网络连接成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("网络连接失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


    }
}
