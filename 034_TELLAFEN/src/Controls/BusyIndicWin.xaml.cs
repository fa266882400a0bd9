using System.Windows;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 等待窗口
    /// Shown on its own thread while an app loads; the loader updates the text as it goes.
    /// </summary>
    public partial class BusyIndicWin : Window
    {
        public BusyIndicWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置等待提示
        /// </summary>
        public void SetBusyText(string text)
        {
            if (tbBusyText.Text != text)
                tbBusyText.Text = text;
        }
    }
}
