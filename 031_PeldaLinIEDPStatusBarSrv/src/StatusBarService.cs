/*
 * Builds a bottom-docked DevExpress status bar that shows the logged-in user, the current date,
 * the software version and the enterprise, and keeps the date caption current. The private
 * constructor creates the bar and its panels, reading the current user from the login service. It
 * also hooks Application.Idle so that each idle pass rewrites the date caption and raises the
 * registered time-change callbacks. Attch must then be called to register the panels with a
 * BarManager and install the bar as its status bar.
 */
using System;
using System.Windows;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using DevExpress.XtraBars;
using System.Diagnostics;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.LoginService;

namespace PeldaLin.IEDP.StatusBarSrv
{
    /// <summary>
    /// Callback signature raised every time the date caption is refreshed.
    /// </summary>
    public delegate void TimeChange();

    public class StatusBarService
    {
        private BarStaticItem expireDatePanel = null;

        private Bar statusBar;

        private BarStaticItem userinfopanel;
        private BarStaticItem enterprisinfopanel;
        private BarStaticItem currentdatepanel;
        private BarStaticItem curversionpanel;

        /// <summary>
        /// Multicast delegate holding the subscribed callbacks; it stays null until the first one
        /// is attached.
        /// </summary>
        private TimeChange timeChaneHandler;
   
        private StatusBarService()
        {
            statusBar = new Bar();
            statusBar.CanDockStyle = BarCanDockStyle.Bottom;
            statusBar.DockCol = 0;
            statusBar.DockRow = 0;
            statusBar.OptionsBar.AllowQuickCustomization = false;
            statusBar.OptionsBar.DrawDragBorder = false;
            statusBar.OptionsBar.UseWholeRow = true;

            userinfopanel = new BarStaticItem();
            userinfopanel.Width = 400;
            userinfopanel.AutoSize = BarStaticItemSize.None;
            userinfopanel.Border = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            userinfopanel.TextAlignment = StringAlignment.Near;

            User user = Singleton<LogInService>.Instance.CurrentUser;
            // A user must already be logged in before construction; with a null user the next line
            // would throw.
            Trace.Assert(user != null);
            userinfopanel.Caption = "当前用户：" + user.UserName;

            currentdatepanel = new BarStaticItem();
            currentdatepanel.Width = 150;
            currentdatepanel.AutoSize = BarStaticItemSize.None;
            currentdatepanel.Border = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            currentdatepanel.TextAlignment = StringAlignment.Near;
            SetCurrentDispTime();

            curversionpanel = new BarStaticItem();
            curversionpanel.Width = 85;
            curversionpanel.AutoSize = BarStaticItemSize.None;
            curversionpanel.Border = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            curversionpanel.TextAlignment = StringAlignment.Near;
            curversionpanel.Caption = "软件版本："+SysInfo.VersionNo;
         

            enterprisinfopanel = new BarStaticItem();
            // Spring lets this panel take whatever width is left after the fixed 400, 150 and 85
            // pixel panels.
            enterprisinfopanel.AutoSize = BarStaticItemSize.Spring;
            enterprisinfopanel.Border = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            enterprisinfopanel.TextAlignment = StringAlignment.Near;
            enterprisinfopanel.Caption = "企业：" + GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;

            // Idle fires after each pass of the message loop, so the date and the callbacks are
            // refreshed often, not only when the day changes.
            Application.Idle += new EventHandler(IdeEvent);
        }

        private void IdeEvent(object sender, EventArgs arg)
        {
            SetCurrentDispTime();
        }

        /// <summary>
        /// Each panel is registered in the manager's Items before being placed on the bar, and the
        /// order of the AddItem calls sets the left-to-right order on screen.
        /// </summary>
        public void Attch(BarManager container)
        {
            container.Items.Add(userinfopanel);
            statusBar.AddItem(userinfopanel);

            container.Items.Add(currentdatepanel);
            statusBar.AddItem(currentdatepanel);
            if (expireDatePanel != null)
            {
                statusBar.AddItem(expireDatePanel);
            }
            container.Items.Add(curversionpanel);
            statusBar.AddItem(curversionpanel);

            container.Items.Add(enterprisinfopanel);
            statusBar.AddItem(enterprisinfopanel);

            container.Bars.Add(statusBar);
            container.StatusBar = statusBar;
        }

        public void SetMessage(string message)
        {
        }

        public void SetCurrentDispTime()
        {
            // Zero-padded year, month and day, separated by Chinese unit characters.
            currentdatepanel.Caption = "当前日期：" + System.DateTime.Now.ToString("yyyy年MM月dd日");

            if (timeChaneHandler != null)
            {
                timeChaneHandler();
            }
        }

        public void SetStatusBarVisiable(bool visiable)
        {
            statusBar.Visible = visiable;
        }

        public void AttchTimeChangeHandler(TimeChange value)
        {
            // Removing first keeps a handler from being subscribed twice if it is attached
            // repeatedly.
            timeChaneHandler -= value;
            timeChaneHandler += value;
        }

        public void Detach(TimeChange value)
        {
            // Removing a handler that was never attached leaves the delegate unchanged.
            timeChaneHandler -= value;
        }
    }
}
