/*
 * Shows the update result. On failure it appends WorkPc.UpdateCompleteMessage, which is read once
 * in the constructor, so the message has to be set before the window is built.
 */
using System.Windows;

namespace WelnoNia
{
    /// <summary>
    /// 升级结果窗口
    /// </summary>
    public partial class CompleWin : Window
    {
        public CompleWin(bool success)
        {
            InitializeComponent();
            resultText.Text = success ? "升级完成" : "升级失败：" + WorkPc.UpdateCompleteMessage;
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
