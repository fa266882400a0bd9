/*
 * Drives the WinForms client the way a user would: the first-run setup wizard against a tax server
 * started in this process, login with password checks and a first-login password change, the
 * workbench menu for each role, and module tabs opened and closed. Every test runs its UI code
 * through Ui.Run on a separate STA thread. Ui.Answer starts a timer that answers modal dialogs
 * while the code waits in them, and it records the message box texts. Results are copied into
 * locals inside the Run lambda and asserted after it returns. Tests that need a registered point
 * call AddPointWithClerks first, because the database of the "IEDP database" collection is shared
 * and keeps its rows between tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PeldaLin.IEDP;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.Client;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.SetupRgn;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// The IEDP client as a user meets it: first-run wizard against the TaxServer stand-in,
    /// login, the workbench menu of the user's role, a module opened from it and closed.
    /// </summary>
    [Collection("IEDP database")]
    public class ClientTests
    {
        /// <summary>
        /// The point ID given to both seeded clerks. The wizard test expects
        /// EnterpriseInfo.CurrentKPDID to hold this value after syncing with the server.
        /// </summary>
        private const string Kpd = "11010100000001001";
        private readonly IedpDatabase db;

        /// <summary>
        /// xUnit passes in the IedpDatabase of the collection, so every class in the "IEDP
        /// database" collection works on the same database.
        /// </summary>
        public ClientTests(IedpDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Leaves a freshly registered point with clerk ID 1 "admin" in role 10 and clerk ID 2
        /// "kpy01" in role 20. Later asserts depend on these IDs and roles:
        /// SysInfo.CurrentOperatorID "2" after kpy01 logs in, and the extra system menu that only
        /// role 10 gets.
        /// </summary>
        private void AddPointWithClerks()
        {
            db.RegisterAtANewServer();
            db.AddClerk(1, "admin", "admin1", 10, Kpd);
            db.AddClerk(2, "kpy01", "kpy1", 20, Kpd);
        }

        [Fact]
        public void FirstRunWizardRegistersThePointAndDownloadsItsClerks()
        {
            // Empties the registration, taxpayer, user and role tables and clears the
            // EnterpriseInfo value, so the client starts out unregistered, as the following assert
            // checks.
            foreach (string table in new[] { "IEDP_ZC", "IEDP_KJYWR_ZC", "IEDP_KJYWRJCXX", "IEDP_Users", "IEDP_UserRole" })
                db.Exec("delete from " + table);
            EnterpriseInfo.CurrentNSRDZDAH = null;
            Assert.False(Program.IsRegistered());

            ApplicationCfg cfg = Singleton<ApplicationCfg>.Instance;
            NetParamSection net = cfg.GetCustomSection<NetParamSection>("NetParamSection");
            // Copies every writable property of the live NetParamSection into a new object. The
            // finally block uses this copy to restore the configuration after DataServer has been
            // pointed at the local server.
            NetParamSection saved = new NetParamSection();
            foreach (PropertyInfo p in typeof(NetParamSection).GetProperties().Where(p => p.CanWrite))
                p.SetValue(saved, p.GetValue(net, null), null);
            // The server's Url becomes DataServer, so the wizard's network calls go to this
            // process.
            TaxServer.TaxServer server = IedpDatabase.StartTaxServer();
            net.DataServer = server.Url;
            try
            {
                List<string> messages = new List<string>();
                bool success = false;
                // success is captured on the UI thread and asserted afterwards, so a failure
                // message can list every message box text the wizard showed.
                Ui.Run(() =>
                {
                    // Answer is set up before the wizard is created, so the confirmation boxes
                    // shown during the steps are answered Yes and their texts recorded.
                    using (Ui.Answer(messages))
                    using (SetupWizard wizard = Program.CreateSetupWizard())
                    {
                        wizard.Show();
                        Ui.Find<TextBox>(wizard, "txtNSRSBHZC").Text = "110101000000001";
                        Ui.Find<TextBox>(wizard, "txtNSRMCZC").Text = "北京测试商贸有限公司";
                        Ui.Find<TextBox>(wizard, "txtZCM").Text = "ZC0001-8A3F";
                        Wizards.Wizard steps = Ui.Find<Wizards.Wizard>(wizard, "initWizard");
                        // For each button in the wizard control, its rectangle is mapped to screen
                        // coordinates and then to wizard client coordinates, and must lie fully
                        // inside the wizard's client area. The button text is the failure message.
                        Assert.All(steps.Controls.OfType<Button>(), b => Assert.True(wizard.ClientRectangle.Contains(wizard.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), b.Text));
                        Ui.Next(steps);   // 开票点注册
                        Ui.Next(steps);   // 完成: confirm, save, WP01, WP02 and WP18 on the worker thread
                        // Keeps processing window messages for up to 30 seconds, until the success
                        // message appears or more than one message has arrived. Pump does not fail
                        // on timeout: SyncSuccess decides.
                        Ui.Pump(() => messages.Contains("初始化成功！") || messages.Count > 1, 30000);
                        success = wizard.SyncSuccess;
                    }
                });
                Assert.True(success, string.Join(" | ", messages));
            }
            finally
            {
                // Runs even if the wizard throws, so later tests see the original DataServer and
                // no server left running.
                cfg.SetSection("NetParamSection", saved);
                server.Stop();
            }

            Assert.True(Program.IsRegistered());
            Assert.Equal(Kpd, EnterpriseInfo.CurrentKPDID);
            Assert.Equal("11010100000001", EnterpriseInfo.CurrentNSRDZDAH);
            Assert.Equal("北京测试商贸有限公司", EnterpriseInfo.CurrentKJYWRMC);
            Assert.Equal("国家税务局东城分局", EnterpriseInfo.CurrentNSR_SWJG_MC_GS);
            // The clerks downloaded by the wizard must match the seeded names and roles, and they
            // arrive with NULL passwords.
            DataTable users = Singleton<DataProviderService>.Instance.GetTable(
                "select u.UserName, r.RoleID, u.Password from IEDP_Users u join IEDP_UserRole r on r.UserID = u.ID order by u.UserName");
            Assert.Equal(new[] { "admin", "kpy01" }, users.Rows.Cast<DataRow>().Select(r => r["UserName"].ToString()));
            Assert.Equal(new[] { "10", "20" }, users.Rows.Cast<DataRow>().Select(r => r["RoleID"].ToString()));
            Assert.True(users.Rows.Cast<DataRow>().All(r => r["Password"] == DBNull.Value));
        }

        [Fact]
        public void FirstLoginAsksForANewPasswordAndLogsInWithIt()
        {
            AddPointWithClerks();
            // Clerk 3 has a NULL password. Logging in with an empty password must open the
            // new-password dialog, which the Answer handler fills with matching values and
            // confirms.
            db.AddClerk(3, "kpy02", null, 20, Kpd);
            List<string> messages = new List<string>();
            DialogResult result = DialogResult.None;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages, dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtNewPassword").Text = "new2";
                    Ui.Find<TextBox>(dialog, "txtCheckPassword").Text = "new2";
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                }))
                using (LoginForm login = new LoginForm())
                {
                    result = Login(login, "kpy02", "");
                }
            });
            // The login succeeds with no message boxes. Afterwards the new password authenticates
            // (result 1) and the operator ID is the clerk's ID 3.
            Assert.Equal(DialogResult.OK, result);
            Assert.Empty(messages);
            LogInService service = Singleton<LogInService>.Instance;
            Assert.Equal("kpy02", service.CurrentUser.UserName);
            Assert.Equal(1, service.Authentication(new User("kpy02", "new2")));
            Assert.Equal("3", SysInfo.CurrentOperatorID);
        }

        [Fact]
        public void LoginOpensTheWorkbenchWithTheMenuOfTheUsersRole()
        {
            AddPointWithClerks();
            string[] clerkMenu = null, adminMenu = null;
            Ui.Run(() =>
            {
                // Each login uses a new LoginForm. A successful login sets the SysInfo operator
                // and saves the last login user, which the second form then shows pre-filled.
                using (LoginForm login = new LoginForm())
                    Assert.Equal(DialogResult.OK, Login(login, "kpy01", "kpy1"));
                Assert.Equal("2", SysInfo.CurrentOperatorID);
                Assert.Equal("kpy01", SysInfo.CurrentOperator);
                Assert.Equal("kpy01", Singleton<LogInService>.Instance.GetLastLoginUser());
                using (EdpWorkbench workbench = new EdpWorkbench())
                    clerkMenu = MenuOf(workbench);

                using (LoginForm login = new LoginForm())
                {
                    login.Show();
                    Assert.Equal("kpy01", Ui.Find<TextBox>(login, "txtUserName").Text);
                    Assert.Equal(DialogResult.OK, Login(login, "admin", "admin1"));
                }
                using (EdpWorkbench workbench = new EdpWorkbench())
                    adminMenu = MenuOf(workbench);
            });
            // Entries have the form "top/sub,sub". The clerk sees two top menus, and the second
            // one has no items. The admin sees one extra top menu first, then exactly the clerk's
            // menus.
            Assert.Equal(new[] { "发票管理(&F)/发票开具(&K),常用开票项目维护(&M),发票验旧汇总(&Y),网络发票验旧(&W),合同信息(&H),发票模板维护(&T)", "数据上传(&D)/" }, clerkMenu);
            Assert.Equal("系统管理(&S)/用户管理(&U),操作日志(&L),数据备份与恢复(&B)", adminMenu[0]);
            Assert.Equal(clerkMenu, adminMenu.Skip(1));
            // Logging in as admin (ID 1) leaves its login column set to "Y".
            Assert.Equal("Y", Singleton<DataProviderService>.Instance.GetScalar("select login from IEDP_Users where ID=1"));
        }

        [Fact]
        public void AWrongPasswordKeepsTheLoginFormOpen()
        {
            AddPointWithClerks();
            // CurrentUser is cleared first, so the final null check proves that the failed login
            // set no user.
            Singleton<LogInService>.Instance.CurrentUser = null;
            List<string> messages = new List<string>();
            bool stillShown = false;
            DialogResult result = DialogResult.None;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (LoginForm login = new LoginForm())
                {
                    result = Login(login, "kpy01", "wrong");
                    stillShown = login.Visible;
                }
            });
            // DialogResult stays None because the form stays open. The error box is answered and
            // its text recorded.
            Assert.Equal(DialogResult.None, result);
            Assert.True(stillShown);
            Assert.Equal(new[] { "用户名或口令错误！" }, messages);
            Assert.Null(Singleton<LogInService>.Instance.CurrentUser);
        }

        [Fact]
        public void AModuleFromTheMenuOpensInATabThatEdpWorkbenchCloseCloses()
        {
            AddPointWithClerks();
            List<string> messages = new List<string>();
            int pagesOpen = -1, pagesAfterClose = -1;
            string title = null, screen = null;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                {
                    using (LoginForm login = new LoginForm())
                        Assert.Equal(DialogResult.OK, Login(login, "kpy01", "kpy1"));
                    using (EdpWorkbench workbench = new EdpWorkbench())
                    {
                        workbench.Show();
                        // Clicking the menu item opens one tab in tabModules whose only control is
                        // the module screen. Passing that control to EdpWorkbench.Close removes
                        // its tab.
                        ToolStripMenuItem invoices = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "发票管理(&F)");
                        invoices.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "发票开具(&K)").PerformClick();
                        TabControl pages = Ui.Find<TabControl>(workbench, "tabModules");
                        pagesOpen = pages.TabCount;
                        title = pages.SelectedTab.Text;
                        screen = pages.SelectedTab.Controls.Cast<Control>().Single().GetType().Name;
                        EdpWorkbench.Close(pages.SelectedTab.Controls[0]);
                        pagesAfterClose = pages.TabCount;
                    }
                }
            });
            Assert.Equal(1, pagesOpen);
            Assert.Equal("发票开具", title);
            Assert.Equal("FPList", screen);
            Assert.Equal(0, pagesAfterClose);
        }

        [Fact]
        public void AnAdminScreensTabClosesFromItsHeadersMenuAndReopensAfresh()
        {
            AddPointWithClerks();
            List<string> messages = new List<string>();
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                {
                    using (LoginForm login = new LoginForm())
                        Assert.Equal(DialogResult.OK, Login(login, "admin", "admin1"));
                    using (EdpWorkbench workbench = new EdpWorkbench())
                    {
                        workbench.Show();
                        TabControl pages = Ui.Find<TabControl>(workbench, "tabModules");
                        // tabMenu is private, so it is read through reflection to check that it
                        // opens and to click its close item.
                        ContextMenuStrip menu = (ContextMenuStrip)typeof(EdpWorkbench).GetField("tabMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(workbench);
                        ToolStripItem[] screens = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "系统管理(&S)").DropDownItems.Cast<ToolStripItem>().ToArray();
                        // Opens every screen of the system menu. Three tabs are expected, as the
                        // reopen check below confirms.
                        foreach (ToolStripItem item in screens) item.PerformClick();
                        Control[] opened = pages.TabPages.Cast<TabPage>().Select(p => p.Controls[0]).ToArray();
                        // Closes the tabs one at a time, always through the first header.
                        // OnMouseUp is protected, so it is invoked through reflection with a right
                        // click 5 pixels inside the header's top-left corner; this must show the
                        // tab menu.
                        foreach (Control screen in opened)
                        {
                            Rectangle header = pages.GetTabRect(0);
                            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(pages, new object[] { new MouseEventArgs(MouseButtons.Right, 1, header.X + 5, header.Y + 5, 0) });
                            Assert.True(menu.Visible);
                            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "关闭").PerformClick();
                            // After each close, either no tab is left or the tab now selected is
                            // showing its screen.
                            Assert.True(pages.TabCount == 0 || pages.SelectedTab.Visible, "the tab left selected shows its screen");
                        }
                        Assert.Equal(0, pages.TabCount);
                        // Closed screens must be disposed. Clicking the menu items again must
                        // build three new screen controls, none of which is one of the earlier
                        // ones.
                        Assert.All(opened, c => Assert.True(c.IsDisposed));
                        foreach (ToolStripItem item in screens) item.PerformClick();
                        Assert.Equal(3, pages.TabCount);
                        Assert.Empty(opened.Intersect(pages.TabPages.Cast<TabPage>().Select(p => p.Controls[0])));
                    }
                }
            });
            Assert.Empty(messages);
        }

        /// <summary>
        /// Shows the form, fills in the fields and clicks login. The returned DialogResult is OK
        /// when the form accepted the login, and None when it stayed open.
        /// </summary>
        private static DialogResult Login(LoginForm login, string userName, string password)
        {
            login.Show();
            Ui.Find<TextBox>(login, "txtUserName").Text = userName;
            Ui.Find<TextBox>(login, "txtPassword").Text = password;
            Ui.Find<Button>(login, "btnLogin").PerformClick();
            return login.DialogResult;
        }

        /// <summary>Each top menu as "name/sub,sub,...".</summary>
        private static string[] MenuOf(EdpWorkbench workbench)
        {
            // For example, a top item "A" with sub-items "x" and "y" gives "A/x,y", and a top item
            // with no sub-items gives "A/".
            return workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
                .Select(i => i.Text + "/" + string.Join(",", i.DropDownItems.Cast<ToolStripItem>().Select(s => s.Text)))
                .ToArray();
        }
    }

    /// <summary>
    /// Test helper: runs WinForms code on its own STA thread and answers the dialogs it opens.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// WinForms needs an STA thread, so the action runs on a new one. Any forms it leaves open
        /// are disposed on that same thread. The thread gets 120 seconds to finish, and an
        /// exception it caught is rethrown here with the original as InnerException, so asserts
        /// made inside the action fail the test.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                // Mono's WinForms keeps the windows of a finished thread as zombies that upset
                // the windows of later tests: close what this thread left open.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "UI thread timed out");
            if (error != null)
                throw new Exception(error.Message, error);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches child controls at every depth. Single throws when no control or several
            // controls have the name, so a renamed control fails the test loudly.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks the wizard's Next button.</summary>
        public static void Next(Wizards.Wizard wizard)
        {
            // The button is found by its text prefix. Single throws if no button, or more than
            // one, matches.
            wizard.Controls.OfType<Button>().Single(b => b.Text.StartsWith("下一步")).PerformClick();
        }

        public static void Pump(Func<bool> until, int milliseconds)
        {
            // Checks the condition, then runs DoEvents and sleeps 20 ms, until the condition holds
            // or the deadline passes. Which of the two ended the wait is not returned, so the
            // caller must check for itself.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// While the returned timer lives, message boxes are answered Yes/OK (or as reply says) and
        /// their texts collected; any other modal dialog goes to the handler.
        /// </summary>
        public static IDisposable Answer(List<string> messages, Action<Form> dialog = null, Func<string, DialogResult> reply = null)
        {
            // A WinForms timer ticks through the message loop of the thread that created it. It
            // therefore fires only while that thread pumps messages, for example inside a modal
            // dialog's own loop or in Pump.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal)
                        continue;
                    // Message boxes are recognised by the internal type name and private field of
                    // the WinForms implementation the tests run on. A different implementation has
                    // neither, and the field read would fail.
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        lock (messages)
                            messages.Add(text);
                        // Setting DialogResult on a modal form ends its modal loop. reply can
                        // choose a different answer depending on the text.
                        form.DialogResult = reply == null ? DialogResult.Yes : reply(text);
                    }
                    else if (dialog != null)
                    {
                        // The handler receives every other modal form on each tick for as long as
                        // that form stays open.
                        dialog(form);
                    }
                }
            };
            timer.Start();
            // Disposing the timer stops it, which ends the answering. That is why it is returned
            // as an IDisposable for a using block.
            return timer;
        }
    }
}
