/*
 * Sets up a popup window for managing app roles: the constructor puts Save and Close on the
 * toolbar, binds Save to the view model's Save and Close to closing the window, then makes a new
 * view model the data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELLAFEN.UserControls
{
    /// <summary>
    /// Interaction logic for AppRoleManagerWindow.xaml
    /// </summary>
    public partial class AppRoleManagerWindow : TELLAFEN.Controls.PopupWindow
    {
         TELLAFEN.ViewModel.AppRoleManagerViewModel arVM= null;
         public AppRoleManagerWindow()
        {
            InitializeComponent();

            ToolbarCommands.Add(SaveCommand);
            ToolbarCommands.Add(CloseCommand);
         
            // The handler reads arVM only when Save runs, so assigning it further down still
            // works; CanExecute is always true, so Save stays enabled.
            this.CommandBindings.Add(new CommandBinding(SaveCommand,
                   (o, e) => { arVM.Save(); }, (o, e) => { e.CanExecute = true; }));

            this.CommandBindings.Add(new CommandBinding(CloseCommand,
                (o, e) => { Close(); }, (o, e) => { e.CanExecute = true; }));

            arVM = new TELLAFEN.ViewModel.AppRoleManagerViewModel();
            this.DataContext = arVM; 
        }
    }
}
