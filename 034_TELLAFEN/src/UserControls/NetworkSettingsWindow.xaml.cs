/*
 * A popup for network and proxy settings whose fields bind to a NetParamSetupViewModel set as
 * DataContext. Save passes straight to the view model's OnSave, and Close shuts the window. Click
 * and selection handlers enable or disable the proxy controls to match the chosen options.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

using TELLAFEN.Controls;
using TELLAFEN.ViewModel;

namespace TELLAFEN.UserControls
{
    public partial class NetworkSettingsWindow : PopupWindow
    {
        private NetParamSetupViewModel npsVM = null;

        public NetworkSettingsWindow()
        {
            InitializeComponent();

            this.ToolbarCommands.Add(SaveCommand);
            this.ToolbarCommands.Add(CloseCommand);

            this.CommandBindings.Add(new CommandBinding(PopupWindow.SaveCommand, (o, e) => { npsVM.OnSave(); },
                (o, e) => { e.CanExecute = true; }));

            this.CommandBindings.Add(new CommandBinding(PopupWindow.CloseCommand,
                (o, e) => { this.Close(); },
                (o, e) => { e.CanExecute = true; }));

            // Created after the command bindings but inside the constructor, so npsVM is set
            // before Save can run.
            npsVM = new NetParamSetupViewModel();
            this.DataContext = npsVM;
        }

        private void ChkProxyEnable_Click(object sender, RoutedEventArgs e)
        {
            bool? activeflag = chkProxyEnable.IsChecked;
            // The group box is enabled only when the box is checked; unchecked and null
            // (indeterminate) both disable it.
            if (activeflag.GetValueOrDefault()
              && activeflag.HasValue)
                this.dlGroupBox.IsEnabled = true;
            else
                this.dlGroupBox.IsEnabled = false;
        }

        private void TELLAFENChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbxTELLAFENServer.Focus();
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            ComboBoxItem cbi = cb.SelectedItem as ComboBoxItem;
            // Returns with no change if the selected item is not a ComboBoxItem or its Tag is not
            // a string.
            if (cbi == null) return;

            string proxyType = cbi.Tag as string;
            if (proxyType == null) return;

            // The "IE" proxy type disables all five manual proxy fields, and any other tag enables
            // them again.
            if(proxyType == "IE")
            {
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
