/*
 * Tests for the user administration, log view and database backup screens, sharing one
 * IedpDatabase fixture through an xUnit collection, so they never run in parallel with other tests
 * in that collection. xUnit builds a new instance per test, and each constructor clears the user,
 * role, address, log and IEDP_ZC tables, starts a TaxServer and points NetParamSection.DataServer
 * at its Url; Dispose restores the setting and stops the server. Test bodies run inside Ui.Run and
 * reach a screen's private controls and handlers by reflection through Get and Call. A
 * ModalHandler is created before the screen to answer its modal dialogs. Results are checked in
 * grids, captured message texts, local tables and, for server-side effects, a WP18 post followed
 * by a read of IEDP_Users.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using OrgPackService;
using PeldaLin.GARVODOR.BackUpWorkControl;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.EventView;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.LogServices;
using PeldaLin.IEDP.MsgService;
using PeldaLin.IEDP.UserAdmin;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// User administration (033), log columns (012) and backup restore points (002), driven through
    /// their screens: controls are set and the forms' own handlers called. Message boxes and the
    /// dialogs the screens open are modal; a ModalHandler timer, which runs inside their modal
    /// loops, records each message box and closes it, and acts on the dialogs.
    /// </summary>
    [Collection("IEDP database")]
    public class AdminTests : IDisposable
    {
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        /// <summary>
        /// The DataServer value from before the constructor repointed it; Dispose writes it back so
        /// the shared configuration singleton ends each test as it started.
        /// </summary>
        private readonly string dataServer;

        /// <summary>
        /// The deletes give every test the same empty starting tables; tests that need registration
        /// data call db.Register themselves, and the log and backup tests do not.
        /// </summary>
        public AdminTests(IedpDatabase db)
        {
            this.db = db;
            foreach (string table in new[] { "IEDP_ZC", "IEDP_Users", "IEDP_UserRole", "IEDP_KPAddress", "IEDP_log" })
                db.Exec("delete from " + table);

            server = IedpDatabase.StartTaxServer();
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            // From here on, any post that reads NetParamSection.DataServer goes to this test's
            // server rather than the configured one.
            net.DataServer = server.Url;

            // Asserted in the constructor, so a failed message-list load fails each test at setup
            // instead of somewhere inside a screen.
            Assert.True(MessageDialog.ReadMsgList());
            Singleton<LogInService>.Instance.CurrentUser = new User("admin", "admin");
        }

        /// <summary>
        /// Table contents are left as the test made them; the next test's constructor clears them.
        /// </summary>
        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
        }

        #region helpers
        /// <summary>
        /// Builds the packet for serviceId, posts it synchronously and returns whether the reply
        /// parses as success. message first receives any build message and is then overwritten by
        /// the reply's message; the reply code is dropped. A null reply fails the test here rather
        /// than reaching the parser.
        /// </summary>
        private static bool Post(string serviceId, object param, out string message)
        {
            string code;
            byte[] reply = HttpNetProvider.SyncNetPost(OrgPackSrv.BuiTirPack(serviceId, out message, param));
            Assert.NotNull(reply);
            return OrgPackSrv.ProceByReturnTirPack(reply, out code, out message);
        }

        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        /// <summary>
        /// Reads a private instance field by name. A wrong name gives a null FieldInfo and so a
        /// NullReferenceException; a wrong T gives an InvalidCastException.
        /// </summary>
        private static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Invokes a private handler as if the control had raised it, with a null sender and
        /// EventArgs.Empty. This only fits handlers whose second parameter accepts EventArgs, and
        /// an exception inside the handler comes back wrapped in TargetInvocationException.
        /// </summary>
        private static void Call(object target, string handler)
        {
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// The tests pass bad or mismatched values here to trip the form's own checks.
        /// </summary>
        private static void Fill(UserAdd form, string account, string name, string password, string check)
        {
            Get<TextBox>(form, "txtAccount").Text = account;
            Get<TextBox>(form, "txtName").Text = name;
            Get<TextBox>(form, "txtPassword").Text = password;
            Get<TextBox>(form, "txtCheckPwd").Text = check;
        }

        /// <summary>A form that holds a module control, as a workbench tab would.</summary>
        private static Form Host(Control control)
        {
            Form form = new Form();
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // Show creates the window handles, so the hosted control's Load runs before the test
            // calls any of its handlers.
            form.Show();
            return form;
        }

        /// <summary>
        /// Closes each message box that opens (its text is kept in Shown) and runs the action given
        /// for a dialog type once that dialog is open. Each tick starts a fresh timer before an
        /// action, so boxes that the action itself opens are closed too.
        /// </summary>
        private sealed class ModalHandler : IDisposable
        {
            /// <summary>
            /// Text of each closed box, in the order the ticks found them.
            /// </summary>
            public readonly List<string> Shown = new List<string>();
            private readonly Dictionary<Type, Action<Form>> actions = new Dictionary<Type, Action<Form>>();
            /// <summary>
            /// Forms already handled. Without this set, a dialog's action would run again on every
            /// tick, and a box still closing could be recorded twice.
            /// </summary>
            private readonly HashSet<Form> seen = new HashSet<Form>();
            /// <summary>
            /// Includes the timers that Tick starts, so Dispose reaches all of them.
            /// </summary>
            private readonly List<Timer> timers = new List<Timer>();

            public ModalHandler() { Start(); }

            public ModalHandler On<T>(Action<T> action) where T : Form
            {
                // A later On for the same form type replaces the earlier action.
                actions[typeof(T)] = f => action((T)f);
                return this;
            }

            /// <summary>
            /// A WinForms Timer ticks through the message loop of the thread that created it, so it
            /// keeps firing inside a modal ShowDialog or MessageBox loop on that thread; the
            /// interval is 50 ms.
            /// </summary>
            private void Start()
            {
                Timer timer = new Timer();
                timer.Interval = 50;
                timer.Tick += Tick;
                timers.Add(timer);
                timer.Start();
            }

            private void Tick(object sender, EventArgs e)
            {
                // OpenForms is copied first, because closing a box or opening a dialog inside the
                // loop changes that collection during enumeration.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || !seen.Add(form)) continue;
                    // Matched by type name, so the box class need not be referenced. If the
                    // msgbox_text field is absent, the caption in form.Text is recorded instead.
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        Shown.Add(text == null ? form.Text : (string)text.GetValue(form));
                        form.Close();
                    }
                    else
                    {
                        Action<Form> action;
                        if (actions.TryGetValue(form.GetType(), out action))
                        {
                            Start();
                            action(form);
                        }
                    }
                }
            }

            /// <summary>
            /// Stopping every timer keeps handlers from acting on forms after the test has
            /// finished.
            /// </summary>
            public void Dispose()
            {
                foreach (Timer timer in timers) timer.Dispose();
            }
        }
        #endregion

        [Fact]
        public void AddedClerkIsUploadedAndSavedWithItsRole()
        {
            Ui.Run(() =>
            {
                db.Register();
                using (ModalHandler boxes = new ModalHandler())
                using (UserAdd form = new UserAdd())
                {
                    Fill(form, "sy02", "收银员二", "pw02", "pw02");
                    // The success box opens inside this handler and is closed by the
                    // ModalHandler's timer, so the call returns before the asserts run.
                    Call(form, "btn_ok_Click");

                    Assert.Equal(new[] { "添加成功！" }, boxes.Shown);
                    // OK shows the form accepted the entry and set its own result.
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                // WP17 stored the clerk on the server; WP18 brought it back with its server id and role.
                DataTable users = Table("select u.ID,u.Description,u.SSKPDID,r.RoleID from IEDP_Users u join IEDP_UserRole r on r.UserID=u.ID where u.UserName='sy02'");
                Assert.Equal(1, users.Rows.Count);
                Assert.Equal("收银员二", users.Rows[0]["Description"]);
                Assert.Equal(EnterpriseInfo.CurrentKPDID, users.Rows[0]["SSKPDID"]);
                // RoleID is converted first, because the column may come back as int or long and
                // 20L would not equal an int.
                Assert.Equal(20L, Convert.ToInt64(users.Rows[0]["RoleID"]));
                // The success text is logged with the account name in front of it.
                Assert.Equal(1, Table("select * from IEDP_log where Descript='sy02添加成功！'").Rows.Count);
            });
        }

        [Fact]
        public void ClerkRefusedByTheFormsChecksIsNotSaved()
        {
            Ui.Run(() =>
            {
                db.Register();
                using (ModalHandler boxes = new ModalHandler())
                using (UserAdd form = new UserAdd())
                {
                    // Account containing %; its box is expected to carry [1120102].
                    Fill(form, "sy%03", "收银员三", "pw03", "pw03");
                    Call(form, "btn_ok_Click");
                    // Confirmation differs from the password; expected box [1120104].
                    Fill(form, "sy03", "收银员三", "pw03", "pw3");
                    Call(form, "btn_ok_Click");
                    Fill(form, "kpy01", "收银员三", "pw03", "pw03"); // kpy01 came down with WP18
                    Call(form, "btn_ok_Click");

                    // Each refused attempt adds exactly one box, and DialogResult stays None
                    // because the form never accepted an entry.
                    Assert.Equal(3, boxes.Shown.Count);
                    Assert.Contains("[1120102]", boxes.Shown[0]);
                    Assert.Contains("[1120104]", boxes.Shown[1]);
                    Assert.Contains("[1120106]", boxes.Shown[2]);
                    Assert.Equal(DialogResult.None, form.DialogResult);
                }

                // Nothing went to the server either: a fresh download brings no new clerk.
                string message;
                // After a fresh download, only admin and kpy01 exist, so none of the three refused
                // clerks reached the server.
                Assert.True(Post("WP18", "", out message), message);
                Assert.Equal(new[] { "admin", "kpy01" },
                    Table("select UserName from IEDP_Users order by UserName").Rows.Cast<DataRow>().Select(r => (string)r[0]));
            });
        }

        [Fact]
        public void RefusedEntryKeepsTheClerkDialogOpenWithItsInput()
        {
            Ui.Run(() =>
            {
                db.Register();
                bool open = false;
                using (ModalHandler boxes = new ModalHandler())
                using (UserManage manage = new UserManage())
                using (Form host = Host(manage))
                {
                    // The add dialog is modal under btnAdd_Click, so its steps run from the
                    // handler. The first OK is sent with an empty name and should be refused. Then
                    // 300 ms later, after the refusal box has been closed, the dialog state is
                    // sampled and the name filled in for a second OK that is accepted.
                    boxes.On<UserAdd>(form =>
                    {
                        Fill(form, "sy04", "", "pw04", "pw04");
                        Get<Button>(form, "btnOK").PerformClick();
                        // PerformClick returns only after the refusal box is closed. A separate
                        // timer then gives the dialog time to settle before its state is checked.
                        Timer later = new Timer { Interval = 300, Enabled = true };
                        later.Tick += delegate
                        {
                            // Disposed on its first tick so that it acts only once.
                            later.Dispose();
                            // open is true only if the dialog stayed visible and kept the typed
                            // account through the refusal.
                            open = form.Visible && Get<TextBox>(form, "txtAccount").Text == "sy04";
                            Get<TextBox>(form, "txtName").Text = "收银员四";
                            Get<Button>(form, "btnOK").PerformClick();
                        };
                    });
                    // Returns once the accepted second OK has ended the modal dialog.
                    Call(manage, "btnAdd_Click");

                    Assert.True(open);
                    // Box 0 is the refusal for the empty name; box 1 is the later success.
                    Assert.Contains("[1120103]", boxes.Shown[0]);
                    Assert.Equal("添加成功！", boxes.Shown[1]);
                    Assert.Single(Table("select * from IEDP_Users where UserName='sy04'").Rows);
                }
            });
        }

        [Fact]
        public void UserManageEditsAndDeletesAClerk()
        {
            Ui.Run(() =>
            {
                db.Register();
                using (ModalHandler boxes = new ModalHandler())
                using (UserManage manage = new UserManage())
                using (Form host = Host(manage))
                {
                    DataGridView grid = Get<DataGridView>(manage, "dgUsers");
                    DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["UserName"].Value == "kpy01");
                    string id = row.Cells["ID"].Value.ToString();
                    // The current cell marks kpy01's row as the one that btnEdit_Click acts on.
                    grid.CurrentCell = row.Cells["UserName"];

                    // The edit reuses the UserAdd form, keeping the account kpy01 and changing the
                    // description and password.
                    boxes.On<UserAdd>(form =>
                    {
                        Fill(form, "kpy01", "开票员甲", "new01", "new01");
                        Call(form, "btn_ok_Click");
                    });
                    Call(manage, "btnEdit_Click");

                    Assert.Equal(new[] { "修改成功！" }, boxes.Shown);
                    Assert.Equal("开票员甲", Table("select Description from IEDP_Users where ID=" + id).Rows[0][0]);
                    Assert.Equal("开票员甲", grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["ID"].Value.ToString() == id).Cells["Description"].Value);

                    // The row is found again by ID rather than reusing the earlier row object,
                    // since the grid may have been refilled after the edit.
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["ID"].Value.ToString() == id).Cells["UserName"];
                    Call(manage, "btnDelete_Click");

                    // Still a single entry, the edit's success text, so the delete itself showed
                    // no message box.
                    Assert.Single(boxes.Shown);
                    Assert.Empty(Table("select * from IEDP_Users where ID=" + id).Rows);
                    // The role row is removed together with the user row.
                    Assert.Empty(Table("select * from IEDP_UserRole where UserID=" + id).Rows);
                    Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => r.Cells["ID"].Value.ToString() == id);
                }

                // The server dropped it too: the next download does not bring it back.
                string message;
                // Only admin comes back from the server, so the server deleted kpy01 as well.
                Assert.True(Post("WP18", "", out message), message);
                Assert.Equal(new[] { "admin" },
                    Table("select UserName from IEDP_Users order by UserName").Rows.Cast<DataRow>().Select(r => (string)r[0]));
            });
        }

        [Fact]
        public void ChosenLogColumnsAreAppliedToTheLogView()
        {
            Ui.Run(() =>
            {
                EnterpriseInfo.CurrentNSRDZDAH = "11010100000001";
                LogService.WriteLog(LogType.LOGTYPE_XT, "sy02添加成功！");
                List<OrmSet> sets = Singleton<ColumServ>.Instance.CurrentColumsSets;
                // A copy of the live list, so the finally block can restore its entries after the
                // dialog unchecks and reorders them.
                List<OrmSet> saved = sets.ToList();
                try
                {
                    using (ModalHandler boxes = new ModalHandler())
                    using (LogView view = new LogView())
                    using (Form host = Host(view))
                    {
                        DataGridView grid = Get<DataGridView>(view, "dgLog");
                        Assert.Equal("sy02添加成功！", grid.Rows[0].Cells["Descript"].Value);

                        boxes.On<ColumnSetDialog>(dialog =>
                        {
                            CheckedListBoxControl list = Get<CheckedListBoxControl>(dialog, "listColumns");
                            list.Items[0].CheckState = CheckState.Unchecked; // 事件编号
                            list.SelectedIndex = 3;                            // 事件描述 up one
                            // Both handlers take DevExpress item-click arguments, not EventArgs,
                            // so they are invoked with two nulls; Call would pass EventArgs.Empty
                            // and the invoke would fail.
                            dialog.GetType().GetMethod("btnMoveUp_ItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                            dialog.GetType().GetMethod("btnOk_ItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                        });
                        Call(view, "btnColumns_Click");

                        // Unchecking the first entry hid ID, and moving index 3 up places Descript
                        // before Type. The expected order is ID, Ticket, Descript, Type, OprDate.
                        Assert.False(grid.Columns["ID"].Visible);
                        Assert.True(grid.Columns["Descript"].Visible);
                        Assert.Equal("sy02添加成功！", grid.Rows[0].Cells["Descript"].Value);
                        Assert.Equal(new[] { "ID", "Ticket", "Descript", "Type", "OprDate" },
                            grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                        // Applying the columns shows no message box.
                        Assert.Empty(boxes.Shown);
                    }
                }
                finally
                {
                    sets.Clear();
                    // Every restored entry is set checked, in the saved order, which matches the
                    // start state only if all columns were checked before the test.
                    foreach (OrmSet set in saved) { set.IsCheck = true; sets.Add(set); }
                }
            });
        }

        [Fact]
        public void RestorePointPickedFromTheBackupLogIsCopiedBack()
        {
            Ui.Run(() =>
            {
                // TrimEnd drops the trailing '/' so that GetDirectoryName returns the parent of
                // the base folder. For example, /app/bin/ becomes /app/bin, then /app, giving
                // /app/DataBackup. The folder is deleted first so that only this test's two
                // backups are offered.
                string backupDir = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')), "DataBackup");
                if (Directory.Exists(backupDir)) Directory.Delete(backupDir, true);
                EnterpriseInfo.CurrentNSRDZDAH = "11010100000001";
                try
                {
                    using (ModalHandler boxes = new ModalHandler())
                    using (DbBackupControl backup = new DbBackupControl())
                    using (Form host = Host(backup))
                    {
                        Call(backup, "btnBackup_Click");
                        db.Exec("insert into IEDP_log (Ticket,Descript) values ('t','after first backup')");
                        System.Threading.Thread.Sleep(1100); // backup files are named by the second
                        Call(backup, "btnBackup_Click");
                        // Each insert follows one backup, so the restored rows show which point
                        // was copied back.
                        db.Exec("insert into IEDP_log (Ticket,Descript) values ('t','after second backup')");

                        string picked = null;
                        List<string> offered = null;
                        boxes.On<FrmDbFileList>(list =>
                        {
                            DataGridView grid = Get<DataGridView>(list, "dgView");
                            offered = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["backupPath"].Value).ToList();
                            grid.ClearSelection();
                            // Row 1 is the older point, given the newest-first order asserted
                            // below.
                            grid.Rows[1].Selected = true;  // the older restore point
                            Call(list, "btnOk_Click");
                            picked = list.GetFileName;
                        });
                        Call(backup, "btnRestore_Click");

                        Assert.Equal(new[] { "数据备份成功！", "数据备份成功！", "数据恢复成功！" }, boxes.Shown);
                        Assert.Equal(2, offered.Count);
                        Assert.True(string.CompareOrdinal(offered[0], offered[1]) > 0, "newest restore point first");
                        Assert.Equal(offered[1], picked);
                    }
                    // Checked after the control and its host are disposed. Restoring the older
                    // point removes both rows, since each was inserted after that backup.
                    Assert.Empty(Table("select * from IEDP_log where Descript like 'after%'").Rows);
                }
                finally
                {
                    // Removed even on failure, so the next run starts with no restore points.
                    if (Directory.Exists(backupDir)) Directory.Delete(backupDir, true);
                }
            });
        }
    }
}
