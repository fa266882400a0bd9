/*
 * Connects the update popup to whatever updater subscribed to Update. DoUpdate clears the shared
 * message and runs the subscribers on a background thread, and that message is the only result
 * that comes back. DoEvents lets the calling UI thread process its queue while it waits.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace WelnoNia
{
    /// <summary>
    /// 升级工作：FancyPopup 把用户的选择交给显示它的升级程序，升级程序在 Update 事件中
    /// 完成升级（参数为 true 表示用户取消）并设置 UpdateCompleteMessage，成功为 "updatecompleteok"
    /// </summary>
    public static class WorkPc
    {
        // Volatile because FancyPopup polls it from another thread.
        private static volatile string updateCompleteMessage;

        public static event Action<bool> Update;

        public static string UpdateCompleteMessage
        {
            get { return updateCompleteMessage; }
            set { updateCompleteMessage = value; }
        }

        /// <summary>
        /// 在后台执行升级，cancel 为 true 时只通知升级程序用户已取消
        /// </summary>
        public static void DoUpdate(bool cancel)
        {
            UpdateCompleteMessage = string.Empty;
            // The delegate is copied once, so the null test and the call on the worker thread see
            // the same subscribers.
            Action<bool> handler = Update;
            if (handler == null)
            {
                // With no updater, a requested update gets a non-empty failure message, while a
                // cancel leaves the message empty.
                if (!cancel)
                    UpdateCompleteMessage = "没有可执行的升级程序";
                return;
            }

            Thread thread = new Thread(() =>
            {
                try
                {
                    handler(cancel);
                }
                catch (Exception ex)
                {
                    // A thrown exception's text becomes the result, so a failure is reported even
                    // when the handler never set a message.
                    UpdateCompleteMessage = ex.Message;
                }
            });
            // As a background thread it does not keep the process alive if the UI exits first.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 处理当前线程消息队列中的消息
        /// </summary>
        public static void DoEvents()
        {
            // The frame's loop runs until the Background-priority callback clears Continue. That
            // callback runs only after queued work of higher priority.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
