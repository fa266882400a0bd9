/*
 * Shows a progress splash form on its own background thread while the application's foreground
 * form is disabled. Begin picks that form as parent, disables it and starts a thread that creates
 * the splash form and runs a Win32 message loop for it. SetMessage passes status text to that
 * thread through Invoke. End posts a quit message to stop the loop, then re-enables the parent.
 * Static fields carry the form, its thread id and the running flag between calls, so SetMessage
 * and End do nothing unless Begin ran first.
 */
namespace PeldaLin.IEDP.FPManagement
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public static class SplashWindow
    {

        private static System.Threading.Thread workThread2;
        private static System.Threading.ThreadStart workStart2;
        private static string dispMessage;
        private static bool isruning=false;
        private static SplashFormNew progressForm;
        /// <summary>
        /// Win32 id of the splash thread; it stays zero until ShowP reads it, and End waits for
        /// that.
        /// </summary>
        private static uint workthreadId;
        private static System.Windows.Forms.Form parentFrm;

        [DllImport("User32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern System.IntPtr GetForegroundWindow();

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "GetMessage")]
        private static extern bool GetMessage(ref MSG msg, System.IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "TranslateMessage")]
        private static extern bool TranslateMessage(ref MSG msg);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "DispatchMessage")]
        private static extern bool DispatchMessage(ref MSG msg);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "PostThreadMessage")]
        private static extern bool PostThreadMessage(uint idThread, uint Msg, int wParam, uint lParam);

        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessId(System.IntPtr hwnd, uint lpdwProcessId);

        /// <summary>
        /// Created once in the static constructor and run on the splash thread through Invoke.
        /// </summary>
        private static RefreshMsgInvk refreshMsgMethod;
        private static SetVisibleInvk setVisibleMethod;
       
            

        private static void RefreshMessage()
        {
            if (progressForm.Visible)
            {
                progressForm.SetStatusText(dispMessage);
            }
        }

        static SplashWindow()
        {
            refreshMsgMethod = new RefreshMsgInvk(SetMsgMethod);
            setVisibleMethod = new SetVisibleInvk(SetProcActiv); 
        }

        private static void ShowP()
        {
            progressForm = new SplashFormNew();
            progressForm.Show();
            // With 0 as the second argument, only the id of the thread that owns the handle is
            // returned, which End needs in order to post to this loop.
            workthreadId = GetWindowThreadProcessId(progressForm.Handle, 0);
            MSG lpMsg = new MSG();
            while (true)
            {
                // GetMessage returns false only on WM_QUIT, which End posts, so the form lives
                // until then.
                if (!GetMessage(ref lpMsg, System.IntPtr.Zero, 0, 0))
                {
                    break;
                }
                TranslateMessage(ref lpMsg);
                DispatchMessage(ref lpMsg);
            }
            // Clearing the field tells End, which spins until it is null, that the loop has ended.
            progressForm = null;
        }

        private static Form GetIedpTop()
        {
            System.IntPtr wnd = GetForegroundWindow();
            if(wnd != System.IntPtr.Zero) {
                // Only this application's forms can match, so a foreign foreground window gives no
                // parent.
                foreach(System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms) {
                    try {
                        if(f.Handle == wnd)
                            return f;
                    }
                    catch {
                        // An exception while reading a handle ends the search with no parent.
                        return null;
                    }
                }
            }
            return null;
        }

        public static void Begin()
        {
            if (isruning) return;
            parentFrm = GetIedpTop();
            if (parentFrm != null) {
                parentFrm.Enabled = false;
                // Activating the disabled parent brings the splash form to the front instead.
                parentFrm.Activated += new EventHandler(ActivProgress);
                parentFrm.FormClosed += new FormClosedEventHandler(ParentClosed);
			}
            try
            {
                workStart2 = new System.Threading.ThreadStart(ShowP);
                workThread2 = new System.Threading.Thread(workStart2);
                workThread2.IsBackground = true;
                // Reset before Start so End waits for the new thread's id rather than using an old
                // one.
                workthreadId = 0;
                workThread2.Start();
                isruning = true;
            }
            catch { }
        }

        public static void SetMessage(string Message)
        {
            if (!isruning) return;
            dispMessage = Message;
            // Begin returns before the thread has created the form, so this pumps the caller's
            // messages until a handle exists for Invoke.
            while (progressForm == null || !progressForm.IsHandleCreated)
                Application.DoEvents();
            progressForm.Invoke(refreshMsgMethod);
        }

        private static void SetMsgMethod()
        {
            progressForm.SetStatusText(dispMessage);
        }

        private static void ActivProgress(object sender, EventArgs ags)
        {
            // Invoke is needed because the form belongs to the splash thread.
            if(progressForm!=null)
                progressForm.Invoke(setVisibleMethod);
        }

        private static void SetProcActiv()
        {
            progressForm.Activate();
        }

        public static void End()
        {
            if (!isruning) return;
            // Waits until ShowP has recorded its thread id so the quit message reaches that loop.
            while (workthreadId == 0)
                Application.DoEvents();
            // 0x12 is WM_QUIT, which makes GetMessage in ShowP return false.
            PostThreadMessage(workthreadId, 0x12, 0, 0);
            // Waits for ShowP to leave its loop before the parent is re-enabled.
            while (progressForm != null)
                Application.DoEvents();
            isruning = false;
            if (parentFrm != null) {
                parentFrm.Enabled = true;
                parentFrm.Cursor = System.Windows.Forms.Cursors.Default;
                try {
                    parentFrm.Activate();
                }
                catch {
                }
            }
        }

        /// <summary>
        /// Closing the parent also closes the splash through End.
        /// </summary>
        private static void ParentClosed(object sender, FormClosedEventArgs args)
        {
            SplashWindow.End();
        }
    }
}
