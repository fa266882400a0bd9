/*
 * Holds the enterprise code and name edited in the settings window. The constructor loads the
 * stored record through the BAL manager, and Save validates, trims and writes a new record back,
 * reporting the outcome in a message box. The same checks run in SaveCanExecute for the command
 * state and in Save for direct calls, and both put the first failed rule into ErrMsg.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using InternalServiceManager.Service;
using BAL = InternalServiceManager.Service.BAL;

namespace VelmeNex.ViewModel
{
    class EnterpriseSetupViewModel : ViewModelBase
    {
        private string qyh;
        private string qymc;
        private string errmsg;

        private ObservableCollection<Code> ywlx;
        public ObservableCollection<Code> YWLX
        {
            get { return ywlx; }
            set { ywlx = value; OnPropertyChanged("YWLX"); }
        }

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

        DelegateCommand saveCommand = null;
        public ICommand SaveCommand
        {
            get
            {
                // Created lazily and cached, so every read returns the same command instance.
                if (saveCommand == null)
                    saveCommand = new DelegateCommand(OnSave, SaveCanExecute);
                return saveCommand;
            }
        }

        public ICommand CancleCommand
        {
            // A new command is built on each read; its parameter is the Window to close.
            get { return new DelegateCommand<Window>((Window win) => { win.Close(); }); }
        }

        public EnterpriseSetupViewModel()
        {
            QYXX qyxx = BAL.QYXXManager.GetQYXX();
            // With no stored record both fields start empty, so saving fails validation until both
            // are filled.
            if (qyxx != null)
            {
                QYH = qyxx.QYH;
                QYMC = qyxx.QYMC;
            }
            else
            {
                QYH = string.Empty;
                QYMC = string.Empty;
            }
        }

        private bool SaveCanExecute()
        {
            // Cleared first so a field that has become valid drops the old message; QYH is checked
            // before QYMC, so with both blank only the QYH message shows.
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

            return true;
        }

        public void OnSave()
        {
            Save();
        }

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
            // Trimmed only here, because validation has already rejected whitespace-only values,
            // e.g. " A1 " is stored as "A1".
            qyxx.QYH = QYH.Trim();
            qyxx.QYMC = QYMC.Trim();
            // A false result and any exception from saving both show the same failure box and
            // return false.
            try
            {
                if (BAL.QYXXManager.SaveQyxx(qyxx))                
                    MessageBox.Show("保存成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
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
            return true;
        }
    }
}
