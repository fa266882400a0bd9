using System.Windows;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 主窗体基类（登录窗口、主窗口）
    /// Opens centred on the screen.
    /// </summary>
    public class TELLAFENWindow : Window
    {
        public TELLAFENWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
