/*
 * Edits the network and proxy settings held by the base service and can test them without saving.
 * The constructor copies the stored NetParams into the backing fields. OnSave and OnTestNetwork
 * build a new NetParams from those fields using the same rules: a disabled proxy, or an empty or
 * fixed browser-proxy type, sends empty proxy details, and any other type requires a server string
 * that parses as an absolute URI and a port that is empty or an integer. OnSave persists the
 * result with SaveNetParams, and OnTestNetwork only passes it to NetworkTestWithParam. Each
 * service call opens a retriever and closes it in finally.
 */
using System;
using RALNEZO.AppLib.WPF.MVVM;
using System.Windows.Input;
using TELLAFEN.AppCode;
using InternalServiceManager.Interface;
using System.Windows;
using Entity;
using System.AddIn.Hosting;

namespace TELLAFEN.ViewModel
{
    class NetParamSetupViewModel : ViewModelBase
    {
        private bool proxyEnable;
        /// <summary>
        /// Every setter in this class raises OnPropertyChanged with the property's name, so a bound
        /// view reflects changes made from code.
        /// </summary>
        public bool ProxyEnable
        {
            get { return proxyEnable; }
            set { proxyEnable = value; OnPropertyChanged("ProxyEnable");}
        }

        private string proxyType;
        public string ProxyType
        {
            get { return proxyType; }
            set { proxyType = value; OnPropertyChanged("ProxyType"); }
        }

        private string proxyServer;
        public string ProxyServer
        {
            get { return proxyServer; }
            set { proxyServer = value; OnPropertyChanged("ProxyServer"); }
        }

        private string proxyPort;
        public string ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; OnPropertyChanged("ProxyPort"); }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; OnPropertyChanged("UserName"); }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; OnPropertyChanged("Password"); }
        }

        private string domain;
        public string Domain
        {
            get { return domain; }
            set { domain = value; OnPropertyChanged("Domain"); }
        }

        private string tellafenServer;
        public string TELLAFENServer
        {
            get { return tellafenServer; }
            set { tellafenServer = value; OnPropertyChanged("TELLAFENServer"); }
        }

        private bool isSaveUpdateHistory;
        public bool IsSaveUpdateHistory
        {
            get { return isSaveUpdateHistory; }
            set { isSaveUpdateHistory = value; OnPropertyChanged("IsSaveUpdateHistory"); }
        }


        /// <summary>
        /// Writes the backing fields directly, so no change notifications fire here. If the service
        /// returns null, every field keeps its default (false or null), and a service exception
        /// propagates after the retriever is closed.
        /// </summary>
        public NetParamSetupViewModel()
        {
            ServiceRetriever retriever = new ServiceRetriever();
            try
            {
                IBaseService service = retriever.GetBaseService();
                NetParams param = service.GetNetParams();
                if (param!=null)
                {
                    this.proxyType = param.ProxyType;
                    this.proxyEnable = param.ProxyEnable;
                    this.proxyServer = param.ProxyServer;
                    this.proxyPort = param.ProxyPort;
                    // The stored names differ from the view-model names: Auth maps to UserName,
                    // AuthPass to Password and ZTQServer to TELLAFENServer.
                    this.userName = param.Auth;
                    this.password = param.AuthPass;
                    this.domain = param.Domain;
                    this.tellafenServer = param.ZTQServer;
                    this.isSaveUpdateHistory = param.IsSaveUpdateHistory;
                }
            }
            finally
            {
                retriever.CloseBaseService();
            }
        }

        private DelegateCommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                    saveCommand = new DelegateCommand(OnSave, SaveCanExecute);
                return saveCommand;
            }
        }

        /// <summary>
        /// Always returns true, so saving is never disabled; validation happens inside OnSave
        /// instead.
        /// </summary>
        private bool SaveCanExecute()
        { return true; }

        /// <summary>
        /// A validation failure shows a message and returns before the service is opened, so
        /// nothing is saved.
        /// </summary>
        public void OnSave()
        {
            NetParams param = new NetParams();
            if (this.proxyEnable)
            {
                param.ProxyEnable = true;
                param.ProxyType = this.proxyType;
                // An empty type or the fixed type string keeps only ProxyType and blanks the
                // server, port and credentials.
                if (string.IsNullOrEmpty(this.proxyType) || this.proxyType.ToLower() == "使用浏览器代理")
                {
                    param.ProxyServer = string.Empty;
                    param.ProxyPort = string.Empty;
                    param.Auth = string.Empty;
                    param.AuthPass = string.Empty;
                    param.Domain = string.Empty;
                }
                else
                {
                    try
                    {
                        Uri serverIP = new Uri(this.proxyServer ?? string.Empty);
                    }
                    catch (UriFormatException)
                    {
                        MessageBox.Show("代理服务器地址错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    int port;
                    // An empty port is accepted. Otherwise the text only has to parse as an Int32,
                    // so "8080" passes, "80a" fails, and a negative number or one above 65535 also
                    // passes.
                    if (!string.IsNullOrEmpty(this.proxyPort) && !int.TryParse(this.proxyPort, out port))
                    {
                        MessageBox.Show("代理服务器端口错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    param.ProxyServer = this.proxyServer;
                    param.ProxyPort = this.proxyPort;
                    param.Auth = this.userName;
                    param.AuthPass = this.password;
                    param.Domain = this.domain;
                }
            }
            else
            {
                // Proxy fields are written as empty strings rather than left null when the proxy
                // is off.
                param.ProxyEnable = false;
                param.ProxyType = string.Empty;
                param.ProxyServer = string.Empty;
                param.ProxyPort = string.Empty;
                param.Auth = string.Empty;
                param.AuthPass = string.Empty;
                param.Domain = string.Empty;
            }
            // These two values are saved whatever the proxy settings are.
            param.ZTQServer = this.tellafenServer;
            param.IsSaveUpdateHistory = this.isSaveUpdateHistory;
            ServiceRetriever retriever = new ServiceRetriever();
            try
            {
                IBaseService service = retriever.GetBaseService();
                // A false result and a thrown exception both show the same failure message; the
                // retriever is closed in either case.
                if (service.SaveNetParams(param))
                {
                    MessageBox.Show("保存成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error );
                }
            }
            catch
            {
                MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                retriever.CloseBaseService();
            }

        }


        private DelegateCommand testNetworkCommand;
        public ICommand TestNetworkCommand
        {
            get
            {
                if (testNetworkCommand == null)
                    testNetworkCommand = new DelegateCommand(OnTestNetwork, () => { return true; });
                return testNetworkCommand;
            }
        }

        /// <summary>
        /// Sends the same proxy fields and server as OnSave but persists nothing and leaves
        /// IsSaveUpdateHistory unset. When the proxy is disabled, only ProxyEnable and ZTQServer
        /// are set and the other fields keep the defaults of a new NetParams.
        /// </summary>
        private void OnTestNetwork()
        {
            NetParams param = new NetParams();
            // Starts as false so that only the enabled branch below turns the proxy on.
            param.ProxyEnable = false;
            if (this.ProxyEnable)
            {
                param.ProxyEnable = true;
                param.ProxyType = this.proxyType;
                if (string.IsNullOrEmpty(this.proxyType)
                    || this.proxyType.ToLower() == "使用浏览器代理")
                {
                    param.ProxyServer = string.Empty;
                    param.ProxyPort = string.Empty;
                    param.Auth = string.Empty;
                    param.AuthPass = string.Empty;
                    param.Domain = string.Empty;
                }
                else
                {
                    try
                    {
                        Uri serverIP = new Uri(this.proxyServer ?? string.Empty);
                    }
                    catch (UriFormatException)
                    {
                        MessageBox.Show("代理服务器地址错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    int port;
                    if (!string.IsNullOrEmpty(this.proxyPort) && !int.TryParse(this.proxyPort, out port))
                    {
                        MessageBox.Show("代理服务器端口错误！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    param.ProxyServer = this.proxyServer;
                    param.ProxyPort = this.proxyPort;
                    param.Auth = this.userName;
                    param.AuthPass = this.password;
                    param.Domain = this.domain;
                }
            }
            param.ZTQServer = this.tellafenServer;


            ServiceRetriever retriever = new ServiceRetriever();
            try
            {
                IBaseService service = retriever.GetBaseService();
                // True shows success; false or any exception from the service shows the same
                // connection-failure message.
                if (service.NetworkTestWithParam(param))
                {
                    MessageBox.Show("网络连接成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("网络连接失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch
            {
                MessageBox.Show("网络连接失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                retriever.CloseBaseService();
            }
        }
    }
}
