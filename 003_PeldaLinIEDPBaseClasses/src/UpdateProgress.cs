/*
 * Shows a ProgressUi around long work on the calling thread: Begin opens it, SetMessage changes
 * its text and End closes it. The state is ThreadStatic, so each thread has its own form. A second
 * Begin before End is ignored, and SetMessage or End without a Begin returns quietly.
 * Application.DoEvents lets the form paint while the caller keeps the thread busy.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 长时间操作的进度提示：Begin 显示进度窗体，SetMessage 更新提示，End 关闭
    /// </summary>
    public static class UpdateProgress
    {
        [ThreadStatic]
        private static ThreadLocalData data;

        public static void Begin()
        {
            if (data == null)
                data = new ThreadLocalData();
            if (data.IsRuning)
                return;
            data.IsRuning = true;
            data.WorkthreadId = (uint)Thread.CurrentThread.ManagedThreadId;
            data.ProgressForm = new ProgressUi();
            data.ProgressForm.Show();
            Application.DoEvents();
        }

        public static void SetMessage(string msg)
        {
            if (data == null || data.ProgressForm == null)
                return;
            data.ProgressForm.Message = msg;
            Application.DoEvents();
        }

        public static void End()
        {
            if (data == null || !data.IsRuning)
                return;
            data.ProgressForm.Close();
            data.ProgressForm = null;
            data.IsRuning = false;
        }
    }
}
