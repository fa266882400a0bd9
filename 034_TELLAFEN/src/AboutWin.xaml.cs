using System.Windows.Input;
using TELLAFEN.Controls;

namespace TELLAFEN
{
    /// <summary>
    /// AboutWin.xaml 的交互逻辑
    /// Shows the program name and the version of this assembly.
    /// </summary>
    public partial class AboutWin : PopupWindow
    {
        public AboutWin()
        {
            InitializeComponent();

            ToolbarCommands.Add(CloseCommand);
            CommandBindings.Add(new CommandBinding(CloseCommand, (o, e) => { Close(); }, (o, e) => { e.CanExecute = true; }));

            tbProduct.Text = "TELLAFEN";
            tbVersion.Text = "版本：" + typeof(AboutWin).Assembly.GetName().Version;
        }
    }
}
