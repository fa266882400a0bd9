/*
 * Code-behind for the enterprise settings popup. It offers Save only while the registered-app list
 * is empty, and otherwise makes the code and name boxes read-only. It always adds Close, then sets
 * a new EnterpriseSetupViewModel as the DataContext.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VelmeNex.ViewModel;
using TELLAFEN.Controls;

namespace VelmeNex.View
{
    public partial class EnterpriseSettingsWindow : PopupWindow
    { 
        private EnterpriseSetupViewModel esVM = null;

        public EnterpriseSettingsWindow()
        {
            InitializeComponent();

            if (InternalServiceManager.Service.BaseService.RegApps.Count == 0)
            {
                ToolbarCommands.Add(SaveCommand);
                // The handler reads esVM only when the command runs, which is after the
                // constructor assigns it below.
                CommandBindings.Add(new CommandBinding(SaveCommand,
                    (o, e) => { esVM.Save(); },
                    (o, e) => { e.CanExecute = true; }
                    ));
            }
            else            
            {
                txtCode.IsReadOnly = true;
                txtName.IsReadOnly = true;
            }

            ToolbarCommands.Add(CloseCommand);
            CommandBindings.Add(new CommandBinding(CloseCommand,
                    (o, e) => { this.Close(); },
                    (o, e) => { e.CanExecute = true; }
                    ));

            esVM = new EnterpriseSetupViewModel();
            this.DataContext = esVM;
        }

        private void PopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtCode.Focus();
        }
    }
}
