/*
 * Builds a small always-on-top wait dialog, centred on screen, whose only content is a centred
 * status label that SetStatusText replaces.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 等待提示窗体(SplashWindow 使用)
    /// </summary>
    public class SplashFormNew : Form
    {
        private Label lblStatus = new Label();

        public SplashFormNew()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            // With no control box the title bar has no close button, so the code that shows the
            // form must close it.
            ControlBox = false;
            ShowInTaskbar = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 60);
            TopMost = true;
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            lblStatus.Text = "正在处理，请稍候...";
            Controls.Add(lblStatus);
        }

        /// <summary>
        /// 设置提示文本
        /// </summary>
        public void SetStatusText(string text)
        {
            // As with any WinForms control, call this from the thread that created the form.
            lblStatus.Text = text;
        }
    }
}
