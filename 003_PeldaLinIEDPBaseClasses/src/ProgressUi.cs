/*
 * A fixed-border, always-on-top form with a label and a marquee progress bar, centred on screen
 * and kept out of the taskbar. ControlBox is off, so the user gets no close button and the owner
 * must close the form. Message reads and writes the label text, which starts as a waiting notice.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 进度条窗体
    /// </summary>
    public class ProgressUi : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        public ProgressUi()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 70);
            TopMost = true;
            lblMessage.SetBounds(12, 10, 336, 20);
            lblMessage.Text = "正在处理，请稍候...";
            progressBar.SetBounds(12, 38, 336, 18);
            progressBar.Style = ProgressBarStyle.Marquee;
            Controls.Add(lblMessage);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }
    }
}
