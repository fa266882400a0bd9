using System.Windows;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 登录等待窗口
    /// Shown on its own thread while the login calls run.
    /// </summary>
    public partial class LoadingBusyIndicWin : Window
    {
        public LoadingBusyIndicWin()
        {
            InitializeComponent();
        }
    }
}
