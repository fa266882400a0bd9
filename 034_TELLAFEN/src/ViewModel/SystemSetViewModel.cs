/*
 * View model for the system settings dialog, which covers company details (number, name, security
 * code) and network settings (proxy options and data server address). The constructor reads both
 * records from the base service and copies them into properties that raise change notifications
 * for binding. The save command is only executable when all three company fields are non-empty. It
 * writes the network settings and the company record, then reports the combined result in a
 * message box. The test command asks the service to check connectivity with the proxy settings
 * currently typed. Every service call opens a ServiceRetriever and closes it in a finally block.
 */
using System;
using System.Collections.ObjectModel;

using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using TELLAFEN.AppCode;
using InternalServiceManager.Interface;
using System.Windows.Input;
using System.Windows;

using System.Windows.Controls;

namespace TELLAFEN.ViewModel
{
    /// <summary>
    /// SystemSet的ViewModel
    /// </summary>
    internal class SystemSetViewModel : ViewModelBase
    {
        //企业编号
        private string qyh;
        //企业名称
        private string qymc;
        //安全码
        private string aqm;

        //是否使用代理
        private bool proxyenable;
        //代理类型
        private string proxytype;
        //代理服务器地址
        private string proxyserver;
        //代理服务器端口
        private string proxyport;
        //代理服务器登录账户
        private string auth;
        //代理服务器登录口令
        private string authpass;
        //代理服务器登录域
        private string domain;

        //数据服务器地址
        private string dataserver;

        /// <summary>
        /// 企业业务类型
        /// </summary>
        private ObservableCollection<Code> ywlx;
        /// <summary>
        /// 企业业务类型
        /// </summary>
        public ObservableCollection<Code> YWLX
        {
            get { return ywlx; }
            set
            {
                // Like every property in this class, the setter stores the value and then raises
                // PropertyChanged with the property's own name, which bindings use to refresh.
                ywlx = value;
                OnPropertyChanged("YWLX");
            }
        }

        /// <summary>
        /// 是否代理
        /// </summary>
        public bool PROXYENABLE
        {
            get { return proxyenable; }
            set
            {
                proxyenable = value;
                OnPropertyChanged("PROXYENABLE");
            }
        }

        /// <summary>
        /// 代理类型
        /// </summary>
        public string PROXYTYPE
        {
            get { return proxytype; }
            set
            {
                proxytype = value;
                OnPropertyChanged("PROXYTYPE");
            }
        }

        /// <summary>
        /// 代理服务器地址
        /// </summary>
        public string PROXYSERVER
        {
            get { return proxyserver; }
            set
            {
                proxyserver = value;
                OnPropertyChanged("PROXYSERVER");
            }
        }

        /// <summary>
        /// 代理服务器端口
        /// </summary>
        public string PROXYPORT
        {
            get { return proxyport; }
            set
            {
                proxyport = value;
                OnPropertyChanged("PROXYPORT");
            }
        }

        /// <summary>
        /// 代理服务器登录账户
        /// </summary>
        public string AUTH
        {
            get { return auth; }
            set
            {
                auth = value;
                OnPropertyChanged("AUTH");
            }
        }

        /// <summary>
        /// 代理服务器登录口令
        /// </summary>
        public string AUTHPASS
        {
            get { return authpass; }
            set
            {
                authpass = value;
                OnPropertyChanged("AUTHPASS");
            }
        }

        /// <summary>
        /// 域
        /// </summary>
        public string DOMAIN
        {
            get { return domain; }
            set
            {
                domain = value;
                OnPropertyChanged("DOMAIN");
            }
        }

        /// <summary>
        /// 数据服务器地址
        /// </summary>
        public string DATASERVER
        {
            get { return dataserver; }
            set
            {
                dataserver = value;
                OnPropertyChanged("DATASERVER");
            }
        }

        /// <summary>
        /// 企业号
        /// </summary>
        public string QYH
        {
            get { return qyh; }
            set
            {
                qyh = value;
                OnPropertyChanged("QYH");
            }
        }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string QYMC
        {
            get { return qymc; }
            set
            {
                qymc = value;
                OnPropertyChanged("QYMC");
            }
        }

        /// <summary>
        /// 安全码
        /// </summary>
        public string AQM
        {
            get { return aqm; }
            set
            {
                aqm = value;
                OnPropertyChanged("AQM");
            }
        }

        private DelegateCommand saveQyxxCommand;
        /// <summary>
        /// 保存企业信息
        /// </summary>
        public ICommand SaveQyxxCommand
        {
            get
            {
                // Created on first access and then reused, with SaveCanExecute as its guard.
                if (saveQyxxCommand == null)
                    saveQyxxCommand = new DelegateCommand(SaveExecuted, SaveCanExecute);
                return saveQyxxCommand;
            }
        }

        private DelegateCommand testNetworkCommand;
        /// <summary>
        /// 测试网络命令
        /// </summary>
        public ICommand TestNetworkCommand
        {
            get
            {
                // The test command can always run, even when the proxy is off.
                if (testNetworkCommand == null)
                    testNetworkCommand = new DelegateCommand(OnTestNetwork, () =>
                    {
                        return true;
                    });
                return testNetworkCommand;
            }
        }

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand CancleCommand
        {
            get
            {
                // A new command is built on each get; its parameter must be the window to close.
                return new DelegateCommand<Window>((win) =>
                {
                    win.Close();
                });
            }
        }

        /// <summary>
        /// 装载企业信息
        /// </summary>
        public SystemSetViewModel()
        {
            // Errors from the service are not caught here, so they reach whoever creates the view
            // model; the service is still closed.
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                QYXX qyxx = proxy.GetQyxx();
                if (qyxx != null)
                {
                    QYH = qyxx.QYH;
                    QYMC = qyxx.QYMC;
                    AQM = qyxx.AQM;
                }
                else
                {
                    // Empty strings keep SaveCanExecute false until the user fills in all three
                    // company fields.
                    QYH = string.Empty;
                    QYMC = string.Empty;
                    AQM = string.Empty;
                }
                // When no network settings are returned, the proxy fields keep their defaults:
                // false for PROXYENABLE and null for the strings.
                NetParams netParams = proxy.GetNetParams();
                if (netParams != null)
                {
                    this.PROXYTYPE = netParams.ProxyType;
                    this.PROXYENABLE = netParams.ProxyEnable;
                    this.PROXYSERVER = netParams.ProxyServer;
                    this.PROXYPORT = netParams.ProxyPort;
                    this.AUTH = netParams.Auth;
                    this.AUTHPASS = netParams.AuthPass;
                    this.DOMAIN = netParams.Domain;
                    this.DATASERVER = netParams.ZTQServer;
                }
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
        }

        /// <summary>
        /// 保存命令可执行方法
        /// </summary>
        /// <returns></returns>
        private bool SaveCanExecute()
        {
            // All three company fields must be non-null and non-empty; the proxy and data server
            // fields are not checked.
            return !string.IsNullOrEmpty(this.QYH) && !string.IsNullOrEmpty(this.QYMC) && !string.IsNullOrEmpty(this.AQM);
        }

        /// <summary>
        /// 保存企业信息命令执行方法
        /// </summary>
        private void SaveExecuted()
        {
            QYXX domain = new QYXX();
            domain.QYH = this.QYH;
            domain.QYMC = this.QYMC;
            domain.AQM = this.AQM;

            // When the proxy is off, every proxy field is saved as an empty string, which discards
            // any proxy values that were typed.
            NetParams np = new NetParams();
            if (this.PROXYENABLE)
            {
                np.ProxyEnable = true;
                np.ProxyType = this.PROXYTYPE;
                np.ProxyServer = this.PROXYSERVER;
                np.ProxyPort = this.PROXYPORT;
                np.Auth = this.AUTH;
                np.AuthPass = this.AUTHPASS;
                np.Domain = this.DOMAIN;
            }
            else
            {
                np.ProxyEnable = false;
                np.ProxyType = String.Empty;
                np.ProxyServer = String.Empty;
                np.ProxyPort = String.Empty;
                np.Auth = String.Empty;
                np.AuthPass = String.Empty;
                np.Domain = String.Empty;
            }
            // The data server address is copied in both cases.
            np.ZTQServer = this.DATASERVER;

            ServiceRetriever serviceRetriever = new ServiceRetriever();

            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();

                // Network settings are saved first and unconditionally; SaveQyxx is then always
                // called as well, because it comes first in the condition.
                bool save1 = proxy.SaveNetParams(np);

                // Success is reported only when both saves return true; a false from either one
                // shows the failure message.
                if (proxy.SaveQyxx(domain) && save1)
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
                // An exception from either save, or from opening the service, shows the same
                // failure message as a false result.
                MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
        }

        /// <summary>
        /// 测试网络链接
        /// </summary>
        private void OnTestNetwork()
        {
            // When the proxy is off, null is passed to the test, so the data server address typed
            // in the form is not sent either.
            NetParams np = null;
            if (this.PROXYENABLE)
            {
                np = new NetParams();
                np.ProxyEnable = true;
                np.ProxyType = this.PROXYTYPE;
                np.ProxyServer = this.PROXYSERVER;
                np.ProxyPort = this.PROXYPORT;
                np.Auth = this.AUTH;
                np.AuthPass = this.AUTHPASS;
                np.Domain = this.DOMAIN;
                np.ZTQServer = this.DATASERVER;
            }

            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                // The test uses the current form values without saving them.
                if (proxy.NetworkTestWithParam(np))
                    MessageBox.Show("网络连接成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("网络连接失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch
            {
                // An exception during the test is reported the same way as a failed connection.
                MessageBox.Show("网络连接失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
        }
    }
}
