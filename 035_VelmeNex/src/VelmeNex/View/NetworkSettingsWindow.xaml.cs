/*
 * Code-behind for a popup dialog that edits network parameters through a NetParamSetupViewModel,
 * which it sets as its DataContext. The constructor adds Save and Close to the toolbar and binds
 * them: Save calls the view model's OnSave, Close closes the window, and both can always execute.
 * The event handlers only switch which input controls are enabled, based on the proxy checkbox and
 * on the Tag of the selected proxy type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELLAFEN.Controls;
using VelmeNex.ViewModel;

namespace VelmeNex.View {
    /// <summary>
    /// NetworkSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkSettingsWindow :PopupWindow {   
        NetParamSetupViewModel npsVM = null;
        public NetworkSettingsWindow() {
            InitializeComponent();
            ToolbarCommands.Add(PopupWindow.SaveCommand);
            ToolbarCommands.Add(PopupWindow.CloseCommand);

            // The Save handler reads npsVM when the command runs, not when it is bound, so the
            // assignment further down is already in place before any click.
            this.CommandBindings.Add(new CommandBinding(PopupWindow.SaveCommand,
                (o, e) => {
                    npsVM.OnSave();
                }, (o, e) => {
                    e.CanExecute = true;
                }));
            this.CommandBindings.Add(new CommandBinding(PopupWindow.CloseCommand,
                (o, e) => {
                    Close();
                }, (o, e) => {
                    e.CanExecute = true;
                }));


            npsVM = new NetParamSetupViewModel();
            this.DataContext = npsVM;
        }

        //使用代理服务器的checkbox click
        private void ChkProxyEnable_Click(object sender, RoutedEventArgs e) { 
            bool? result= chkProxyEnable.IsChecked;
            // Only an explicit true enables the group; false and an indeterminate null both
            // disable it.
            if (result.GetValueOrDefault() && result.HasValue) {
                dlGroupBox.IsEnabled = true;
            }
            else {
                dlGroupBox.IsEnabled = false;
            }
        }
        private void PopupWindow_Loaded(object sender, RoutedEventArgs e) {
            //设置可操作文本框焦点
            tbxTELLAFENServer.Focus();
        }

        private void cmbType_SelectionChanged(object sender,SelectionChangedEventArgs e) {
            ComboBox item = (ComboBox)sender;
            ComboBoxItem si = item.SelectedItem as ComboBoxItem;
            // A selection that is not a ComboBoxItem, or that has no string Tag, leaves the fields
            // as they are.
            if (si == null) {
                return;
            }
            string skey = si.Tag as string;
            if (skey == null) {
                return;
            }
            // Tag "IE" disables the address, port, user name, password and domain fields; any
            // other string tag enables all five.
            if (skey == "IE") {
                txtAddress.IsEnabled = false;
                txtPort.IsEnabled = false;               
                txtUserName.IsEnabled = false;
                txtPwd.IsEnabled = false;
                txtDomain.IsEnabled = false;
            } else {
                txtAddress.IsEnabled = true;
                txtPort.IsEnabled = true;
                txtUserName.IsEnabled = true;
                txtPwd.IsEnabled = true;
                txtDomain.IsEnabled = true;
            }
        }
    }
}
