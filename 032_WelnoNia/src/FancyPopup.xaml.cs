/*
 * Drives an upgrade confirmation popup. InitShow resets it to the prompt with both buttons
 * enabled. Confirming stops two named processes, starts WorkPc.DoUpdate(false) and blocks in a
 * one-second loop that shows elapsed seconds until WorkPc.UpdateCompleteMessage becomes non-empty.
 * It then hides and opens a CompleWin whose flag depends on that message. Cancelling hides the
 * popup and calls WorkPc.DoUpdate(true) instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Diagnostics;
using System.Windows.Threading;
using WelnoNia;

namespace WelnoNia
{
    public partial class FancyPopup
    {
        public FancyPopup()
        {
            InitializeComponent();
         
        }

        public void InitShow()
        {
            tiptext.Text = "当前产品将要进行升级";
            tipContent.Visibility = Visibility.Visible;
            waittip.Visibility = Visibility.Hidden;

            ConfirmBtn.IsEnabled = true;
            cancelBtn.IsEnabled = true;
        }

        void ValidProcExit()
        {
            // Only the first matching process of each name is killed, and any exception from Kill
            // is swallowed so the update goes ahead regardless.
            Process[] procs = Process.GetProcessesByName("TELLAFEN");
            if (procs.Length > 0)
            {
                try
                {
                    procs[0].Kill();
                }
                catch
                { }
            }

            Process[] procs1 = Process.GetProcessesByName("VelmeNex");
            if (procs1.Length > 0)
            {
                try
                {
                    procs1[0].Kill();
                }
                catch
                { }
            }
        }

        void ExcutUpdate()
        {
            // Both buttons are disabled before the long wait, so neither click handler can run
            // again while the update is in progress.
            ConfirmBtn.IsEnabled = false;
            cancelBtn.IsEnabled = false;

            ValidProcExit();

            tiptext.Text = "正在升级，请勿做任何操作，等待升级完成";
            tipContent.Visibility = Visibility.Hidden;
            waittip.Visibility = Visibility.Visible;

            

            waittip.Text = "正在升级，请耐心等待...";
            WorkPc.DoUpdate(false);


            ManualResetEvent waitset = new ManualResetEvent(false);
            // Polls the completion message with no sleep and sets waitset once the message is
            // non-empty. The thread is a background thread so it does not keep the process alive.
            Thread threadshow=new Thread(
                () =>
                {
                    while (true)
                    {
                        if (String.IsNullOrEmpty(WorkPc.UpdateCompleteMessage) == false)
                            break;
                    }
                    waitset.Set();
                    
                });

            threadshow.IsBackground = true;

            threadshow.Start();

            int waitsecond = 1;

            // Each 1000 ms timeout shows the current counter and then increments it, so after the
            // third timeout the text ends in 3秒.
            while (waitset.WaitOne(1000) == false)
            {
                waittip.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        waittip.Text = string.Format("正在升级，请耐心等待...{0}秒", waitsecond);
                    })
                    );

                Interlocked.Increment(ref waitsecond);
                WorkPc.DoEvents();

            }


        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            ExcutUpdate();
            Hide();

            // Any message other than exactly "updatecompleteok", including null, opens the
            // completion window with false.
            if (WorkPc.UpdateCompleteMessage == "updatecompleteok")
            {
                CompleWin wind = new CompleWin(true);
                
                wind.ShowDialog();
            }
            else
            {
                CompleWin wind = new CompleWin(false);
                wind.ShowDialog();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            WorkPc.DoUpdate(true);
        }
    }
}
