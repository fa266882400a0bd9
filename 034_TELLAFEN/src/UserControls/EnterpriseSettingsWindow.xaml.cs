/*
 * Shows a popup for enterprise settings bound to a new EnterpriseSetupViewModel. With no current
 * user it offers a Save command that saves the view model and then reloads the account list; with
 * a signed-in user the code and name boxes are read-only and there is no Save. Close is always
 * offered, and the account list is filled on open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RALNEZO.AppLib.WPF;
using TELLAFEN.ViewModel;
using TELLAFEN.Controls;
using TELLAFEN.AppCode;
using Entity;
using InternalServiceManager.Interface;


namespace TELLAFEN.UserControls
{
    /// <summary>
    /// EnterpriseSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EnterpriseSettingsWindow : PopupWindow
    {
        private EnterpriseSetupViewModel esVM = null;
        public EnterpriseSettingsWindow()
        {
            InitializeComponent();
            if (TELLAFENContext.CurrentUser == null)
            {
                ToolbarCommands.Add(PopupWindow.SaveCommand);
                // The delegate reads esVM only when Save runs, so it sees the view model assigned
                // later in the constructor.
                CommandBindings.Add(new CommandBinding(PopupWindow.SaveCommand, delegate
                {
                    esVM.Save();
                    RefreshQYXH();
                }, delegate(object o, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }));
            }
            else
            {
                //企业设置只可查看，不可更改
                txtCode.IsReadOnly = true;
                txtName.IsReadOnly = true;
            }

            ToolbarCommands.Add(PopupWindow.CloseCommand);
            CommandBindings.Add(new CommandBinding(PopupWindow.CloseCommand, delegate { this.Close(); }, delegate(object o, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }));
            esVM = new EnterpriseSetupViewModel();
            this.DataContext = esVM;

            RefreshQYXH();
        }
        /// <summary>
        /// 刷新企业账号列表
        /// </summary>
        private void RefreshQYXH()
        {
            Entity.User user = TELLAFENContext.CurrentUser;
            // Only a user whose RoleID is "00" gets the list; otherwise the ItemsSource is left as
            // it is.
            if (user != null && user.RoleID == "00")//管理员
            {
                ServiceRetriever r = new ServiceRetriever();
                try
                {
                    IBaseService s = r.GetBaseService();
                    lvQYZH.ItemsSource = s.GetZhxxList(TELLAFENContext.QYXX.QYH);//企业号
                }
                finally
                {
                    // The service is closed in finally, even when fetching the list throws.
                    r.CloseBaseService();
                }
            }
        }

        private void TELLAFENChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtCode.Focus();
        }
    }
}
