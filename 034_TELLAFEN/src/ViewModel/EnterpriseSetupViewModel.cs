using System;
using System.Windows;

using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using InternalServiceManager.Interface;
using TELLAFEN.AppCode;

namespace TELLAFEN.ViewModel
{
    /// <summary>
    /// 企业设置ViewModel
    /// Loads the stored enterprise code and name through BaseService for the settings window and
    /// saves them after validation.
    /// </summary>
    class EnterpriseSetupViewModel : ViewModelBase
    {
        private string qyh;
        private string qymc;
        private string errmsg;
        /// <summary>
        /// The stored security code; the window doesn't show it, so it is saved back unchanged.
        /// </summary>
        private string aqm;

        public string QYH
        {
            get { return qyh; }
            set { qyh = value; OnPropertyChanged("QYH"); }
        }

        public string QYMC
        {
            get { return qymc; }
            set { qymc = value; OnPropertyChanged("QYMC"); }
        }

        public string ErrMsg
        {
            get { return errmsg; }
            private set { errmsg = value; OnPropertyChanged("ErrMsg"); }
        }

        /// <summary>
        /// Service errors propagate to the caller. The connection is closed either way.
        /// </summary>
        public EnterpriseSetupViewModel()
        {
            QYXX qyxx = null;
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                qyxx = proxy.GetQyxx();
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
            if (qyxx != null)
            {
                QYH = qyxx.QYH;
                QYMC = qyxx.QYMC;
                aqm = qyxx.AQM;
            }
            else
            {
                QYH = string.Empty;
                QYMC = string.Empty;
            }
        }

        /// <summary>
        /// 保存企业信息
        /// Returns true only when SaveQyxx reports success. Blank fields set ErrMsg and send
        /// nothing; a false result or any exception shows the failure box.
        /// </summary>
        public bool Save()
        {
            ErrMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(QYH))
            {
                ErrMsg = "企业号不能为空";
                return false;
            }

            if (string.IsNullOrWhiteSpace(QYMC))
            {
                ErrMsg = "企业名称不能为空";
                return false;
            }

            QYXX qyxx = new QYXX();
            qyxx.QYH = QYH.Trim();
            qyxx.QYMC = QYMC.Trim();
            qyxx.AQM = aqm;
            ServiceRetriever serviceRetriever = new ServiceRetriever();
            try
            {
                IBaseService proxy = serviceRetriever.GetBaseService();
                if (proxy.SaveQyxx(qyxx))
                {
                    MessageBox.Show("保存成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }
            catch
            {
                MessageBox.Show("保存失败！", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
            return true;
        }
    }
}
