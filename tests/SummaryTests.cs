/*
 * Drives the invoice summary screens as a user would. Most private fields and handlers are reached
 * by reflection, and each message box is answered through Ui.Answer with its text collected in
 * messages. Every test first issues invoices with Issue and, where needed, Reverse. It then
 * generates and submits or deletes a summary on FPYJHZ, FPYJHZXX or the slip window, and checks
 * the IEDP tables and the server's record of the submission. The constructor empties the invoice
 * and summary tables, starts a tax server, points the network section's DataServer at it and
 * registers a clerk. Dispose undoes the settings the constructor changed, stops the server and
 * removes the spool folder.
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
using PeldaLin.IEDP;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Verification summaries (017) after invoices were issued through FPList and FPKJ: the local
    /// summary (FPYJHZ, from the workbench menu) submitted with WP07, the server-made slip
    /// (FPYJHZXX, WP21-WP23) submitted and deleted on its slip window (FPSCYJJXCDDDetail, WP24/WP39),
    /// against the TaxServer stand-in.
    /// </summary>
    [Collection("IEDP database")]
    public class SummaryTests : IDisposable
    {
        /// <summary>
        /// Taxpayer number the server is asked about in SummarySubmitted.
        /// </summary>
        private const string Nsr = "11010100000001";
        /// <summary>
        /// Passed to AddClerk for the clerk the tests issue as.
        /// </summary>
        private const string Kpd = "11010100000001001";
        /// <summary>
        /// The only invoice code the summary list is expected to offer; Reverse also passes it to
        /// FPKJ.
        /// </summary>
        private const string Fpdm = "111001771001";
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        private readonly string dataServer;
        private readonly string spool;
        /// <summary>
        /// Texts of the message boxes answered inside Ui.Answer scopes, in the order shown; a test
        /// clears it right before the step whose messages it compares.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public SummaryTests(IedpDatabase db)
        {
            this.db = db;
            // The signed-in user and operator are static, and operator ID 2 matches the clerk
            // added below with AddClerk(2, "kpy01", ...).
            Singleton<LogInService>.Instance.CurrentUser = new User("kpy01", "kpy1");
            SysInfo.CurrentOperatorID = "2";
            SysInfo.CurrentOperatorName = "开票员一";
            // The database fixture is shared by the whole collection, so these tables are emptied
            // to make each test's invoice numbers start again at 00000001 and its row counts start
            // from zero.
            foreach (string table in new[] { "IEDP_FP_KJXX", "IEDP_FP_KJXX_KZ", "IEDP_FP_KJXX_XM", "IEDP_FP_KJXX_MB", "IEDP_FP_BDXX",
                "IEDP_FP_HXKC", "IEDP_FP_KC", "IEDP_FP_YJHZXX", "IEDP_FP_YJHZFPMX" })
                db.Exec("delete from " + table);

            server = IedpDatabase.StartTaxServer();
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            // The configured DataServer is kept so Dispose can put it back; until then every
            // request goes to this test's server.
            dataServer = net.DataServer;
            net.DataServer = server.Url;
            db.Register();
            db.AddClerk(2, "kpy01", "kpy1", 20, Kpd);
            // Set here and again in Dispose, so neither this class nor the next one is affected by
            // a value a test left behind.
            EnterpriseInfo.CurrentYJMS = "N";

            // A folder unique to this instance, published through POSPRINT_SPOOL and deleted with
            // its contents in Dispose.
            spool = Path.Combine(Path.GetTempPath(), "SummaryTests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("POSPRINT_SPOOL", spool);
        }

        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
            EnterpriseInfo.CurrentYJMS = "N";
            Environment.SetEnvironmentVariable("POSPRINT_SPOOL", null);
            if (Directory.Exists(spool))
                Directory.Delete(spool, true);
        }

        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        private static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name. A misspelt name makes GetField return null
            // and the call throws, and a wrong T fails the cast, so either mistake fails the test
            // at once.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void Click(object owner, string button)
        {
            // PerformClick runs the button's Click handlers just as a user's click would.
            Field<Button>(owner, button).PerformClick();
        }

        /// <summary>Issues one invoice from the invoice type list: buyer, one item line, 开具.</summary>
        private void Issue(string item, string quantity, string price)
        {
            // The form is filled inside a callback on the UI loop, where an exception would not
            // reach the test; it is kept here and rethrown after Ui.Run returns.
            Exception failure = null;
            Ui.Run(() =>
            {
                // The answer callback is guarded so that only the first FPKJ seen gets filled in
                // and clicked.
                bool done = false;
                using (Ui.Answer(messages, dialog =>
                {
                    FPKJ form = dialog as FPKJ;
                    if (form == null || done)
                        return;
                    done = true;
                    // The filling is posted to the dialog's message queue, so it runs once the
                    // dialog is up, outside the callback.
                    form.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            FPKJControl face = Field<FPKJControl>(form, "fpKJControl");
                            face.GetControls("SPF_MC")[0].Text = "北京示范科技有限公司";
                            face.GetControls("XM")[0].Text = item;
                            face.GetControls("DW")[0].Text = "次";
                            face.GetControls("SL")[0].Text = quantity;
                            face.GetControls("DJ")[0].Text = price;
                            Click(form, "btnKJ");
                        }
                        catch (Exception e) { failure = e; }
                        // The dialog is closed even after a failure, so the code that opened it
                        // can return and Ui.Run can finish.
                        form.Close();
                    }));
                }))
                using (Form host = new Form())
                {
                    FPList list = new FPList();
                    host.Controls.Add(list);
                    host.Show();
                    ListView types = Field<ListView>(list, "listView1");
                    // The first invoice type is selected and the private double-click handler is
                    // called directly; this is expected to show the FPKJ dialog handled above.
                    types.Items[0].Selected = true;
                    typeof(FPList).GetMethod("listView1_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { types, EventArgs.Empty });
                }
            });
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        /// <summary>Reverses an issued invoice with a red-letter one (FPKJ in reversal mode).</summary>
        private void Reverse(string fphm)
        {
            // The reversal needs the KPID of the invoice being reversed; only the first matching
            // row is read.
            string kpid = Table("select KPID from IEDP_FP_KJXX where FPHM='" + fphm + "'").Rows[0][0].ToString();
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (FPKJ form = new FPKJ(Fpdm, fphm, "10101", "5191", kpid, FPBillType.ChongZhang, "MB10101"))
                {
                    form.Show();
                    // A reversal reason is chosen before 开具 is clicked.
                    Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "cmbCZYY").Text = "开票有误";
                    Click(form, "btnKJ");
                }
            });
        }

        /// <summary>
        /// Opens 发票验旧汇总 from the workbench menu (a dialog) and runs the hand on it; message
        /// boxes are answered and collected.
        /// </summary>
        private void RunSummaryDialog(Action<FPYJHZ> hand)
        {
            Exception failure = null;
            // Stays false if the menu item never showed an FPYJHZ, and the assertion below then
            // fails instead of the test passing with the hand never run.
            bool opened = false;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages, dialog =>
                {
                    FPYJHZ form = dialog as FPYJHZ;
                    if (form == null || opened)
                        return;
                    opened = true;
                    form.BeginInvoke(new Action(() =>
                    {
                        try { hand(form); }
                        catch (Exception e) { failure = e; }
                        form.Close();
                    }));
                }))
                using (EdpWorkbench workbench = new EdpWorkbench())
                {
                    workbench.Show();
                    // Single throws if the menu text is missing or appears twice.
                    ToolStripMenuItem invoices = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "发票管理(&F)");
                    invoices.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "发票验旧汇总(&Y)").PerformClick();
                }
            });
            Assert.True(opened);
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        [Fact]
        public void ASummaryCountsTheIssuedInvoicesByKindAndTheServerAcceptsIt()
        {
            // Invoices 00000001 (2 × 100 = 200) and 00000002 (1 × 50.5 = 50.5), then a red-letter
            // 00000003 that reverses the first.
            Issue("代理服务费", "2", "100");
            Issue("咨询服务费", "1", "50.5");
            Reverse("00000001");
            // All three invoices, including the reversal, count as uploaded before the summary is
            // made.
            Assert.Equal(3, Table("select * from IEDP_FP_KJXX where SCZT=1").Rows.Count);
            messages.Clear();

            string[] counts = null;
            string hzbh = null;
            RunSummaryDialog(form =>
            {
                ComboBox codes = Field<ComboBox>(form, "cmbFPDM");
                // Only the one invoice code in use is offered, and choosing it fills the range
                // from 00000001 to 00000003.
                Assert.Equal(new object[] { Fpdm }, codes.Items.Cast<object>());
                codes.SelectedIndex = 0;
                Assert.Equal("00000001", Field<TextBox>(form, "txtFPQH").Text);
                Assert.Equal("00000003", Field<TextBox>(form, "txtFPZH").Text);
                Click(form, "btnGen");
                counts = new[] { "txtZCFS", "txtZCJE", "txtZFFS", "txtCZFS", "txtCZJE", "txtHJFS", "txtHJJE", "txtKPRQ_Q", "txtKPRQ_Z" }
                    .Select(t => Field<TextBox>(form, t).Text).ToArray();
                // The summary number lives in a private field once btnGen has run; it is read
                // before submitting so the rows can be found by it later.
                hzbh = Field<string>(form, "hzbh");
                Click(form, "btnSubmit");
            });

            Assert.Equal(new[] { "生成成功！", "提交汇总验旧成功！" }, messages);
            // Worked figures: normal count 2 for 200 + 50.5 = 250.5, none voided, one reversal of
            // -200, and in all 3 invoices totalling 250.5 - 200 = 50.5.
            Assert.Equal(new[] { "2", "250.5", "0", "1", "-200", "3", "50.5" }, counts.Take(7));
            Assert.Equal(counts[7], counts[8]);   // all issued today: the period starts and ends that day
            DataRow summary = Table("select * from IEDP_FP_YJHZXX").Rows.Cast<DataRow>().Single();
            Assert.Equal(hzbh, summary["HZBH"]);
            Assert.Equal(true, summary["SCBZ"]);
            // The normal invoices are stored as a comma-joined list of numbers and the reversal in
            // a field of its own.
            Assert.Equal("00000001,00000002", summary["ZCKJ_HM"]);
            Assert.Equal("00000003", summary["HZFP_HM"]);
            // Each of the three invoices is stamped with the summary number.
            Assert.Equal(3, Table("select * from IEDP_FP_KJXX where HZBH='" + hzbh + "'").Rows.Count);
            Assert.True(server.SummarySubmitted(Nsr, hzbh));
        }

        [Fact]
        public void TheServerRefusesASummaryWhoseAmountsDoNotMatchItsRecord()
        {
            Issue("代理服务费", "2", "100");
            messages.Clear();
            RunSummaryDialog(form =>
            {
                Field<ComboBox>(form, "cmbFPDM").SelectedIndex = 0;
                Click(form, "btnGen");
                string hzbh = Field<string>(form, "hzbh");
                // The stored normal amount is changed after generation, so what gets submitted no
                // longer agrees with the invoices behind it.
                db.Exec("update IEDP_FP_YJHZXX set ZCKJ_JE=20 where HZBH=@p0", hzbh);
                Click(form, "btnSubmit");
            });

            Assert.Equal(new[] { "生成成功！", "发票汇总信息局端处理失败！" }, messages);
            // A refused summary stays in the table with its SCBZ flag still false.
            Assert.Equal(false, Table("select SCBZ from IEDP_FP_YJHZXX").Rows[0][0]);
        }

        [Fact]
        public void WithNothingIssuedBothSummaryScreensSayThereIsNothingToSummarise()
        {
            RunSummaryDialog(form =>
            {
                // With no invoices the code list is empty, and 生成 shows a message instead of
                // making a row.
                Assert.Empty(Field<ComboBox>(form, "cmbFPDM").Items);
                Click(form, "btnGen");
            });
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (Form host = new Form())
                {
                    FPYJHZXX screen = new FPYJHZXX();
                    host.Controls.Add(screen);
                    host.Show();
                    Assert.Empty(Field<DevExpress.XtraEditors.ComboBoxEdit>(screen, "cmbFP").Properties.Items);
                    Click(screen, "btnGen");
                }
            });

            // One message from each screen, in the order they were used, and no summary row
            // created.
            Assert.Equal(new[] { "没有验旧汇总发票！", "没有需要验旧汇总的发票！" }, messages);
            Assert.Equal(0, Table("select * from IEDP_FP_YJHZXX").Rows.Count);
        }

        [Fact]
        public void ASlipMadeByTheServerIsSubmittedAndDeletedOnItsWindow()
        {
            Issue("代理服务费", "2", "100");
            Issue("咨询服务费", "1", "50.5");
            messages.Clear();

            // 网络发票验旧 from the workbench menu: the code from WP21, its range from WP22, the slip
            // from WP23; 退出 closes its tab
            string[] shown = null;
            // Starts at -1 so a run that never reaches the exit click cannot pass as zero tabs.
            int pagesAfterExit = -1;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (EdpWorkbench workbench = new EdpWorkbench())
                {
                    workbench.Show();
                    ToolStripMenuItem invoices = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "发票管理(&F)");
                    invoices.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "网络发票验旧(&W)").PerformClick();
                    TabControl pages = Ui.Find<TabControl>(workbench, "tabModules");
                    FPYJHZXX screen = (FPYJHZXX)pages.SelectedTab.Controls[0];
                    DevExpress.XtraEditors.ComboBoxEdit codes = Field<DevExpress.XtraEditors.ComboBoxEdit>(screen, "cmbFP");
                    codes.SelectedIndex = 0;
                    Click(screen, "btnGen");
                    // Entries starting with "txt" are read as text box names; anything else, here
                    // the combo's text, is taken as the value itself.
                    shown = new[] { codes.Text, "txtFPQH", "txtFPZH", "txtZCFS", "txtZCJE", "txtHJFS" }
                        .Select(t => t.StartsWith("txt") ? Field<TextBox>(screen, t).Text : t).ToArray();
                    Field<TextBox>(screen, "txtFPQH").Focus();
                    Click(screen, "btnCancle");
                    pagesAfterExit = pages.TabCount;
                }
            });
            Assert.Equal(new[] { "发票验旧汇总生成成功！" }, messages);
            Assert.Equal(0, pagesAfterExit);
            // This screen shows the normal amount with two decimals, 250.50, where FPYJHZ showed
            // 250.5.
            Assert.Equal(new[] { Fpdm, "00000001", "00000002", "2", "250.50", "2" }, shown);
            DataRow slip = Table("select * from IEDP_FP_YJHZXX").Rows.Cast<DataRow>().Single();
            string hzbh = slip["HZBH"].ToString();
            // A generated but unsubmitted slip has ZTDM "00"; the server does not yet show it as
            // submitted.
            Assert.Equal("00", slip["ZTDM"]);
            Assert.Equal("0", slip["SWJGLX"]);
            // Each invoice gets a detail row of kind '00' under the slip's number.
            Assert.Equal(2, Table("select * from IEDP_FP_YJHZFPMX where HZBH='" + hzbh + "' and KJLX='00'").Rows.Count);
            Assert.Equal(2, Table("select * from IEDP_FP_KJXX where HZBH='" + hzbh + "'").Rows.Count);
            Assert.False(server.SummarySubmitted(Nsr, hzbh));

            // the slip's window: its report in the preview, 提交 (WP24)
            messages.Clear();
            int pages = 0;
            RunSlip(hzbh, CDDOperateType.Produce, form =>
            {
                DevExpress.XtraReports.UI.XtraReport report = Field<DevExpress.XtraReports.UI.XtraReport>(form, "report");
                Assert.IsType<YJXXCDDReport>(report);
                // PageCount is a non-public property of the printing system and is read by
                // reflection.
                pages = (int)typeof(DevExpress.XtraPrinting.PrintingSystem).GetProperty("PageCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(report.PrintingSystem, null);
                Click(form, "btnSubmit");
            });
            Assert.Equal(1, pages);
            Assert.Equal(new[] { "请确认是否提交传递单？", "发票验旧传递单提交成功！" }, messages);
            // Submitting moves the slip's ZTDM from "00" to "01".
            Assert.Equal("01", Table("select ZTDM from IEDP_FP_YJHZXX").Rows[0][0]);
            Assert.True(server.SummarySubmitted(Nsr, hzbh));

            // 删除 (WP39): gone here and at the server, the invoices free to summarise again
            messages.Clear();
            RunSlip(hzbh, CDDOperateType.Delete, form => Click(form, "btnDelete"));
            Assert.Equal(new[] { "请确认是否删除传递单？", "发票验旧传递单删除成功！" }, messages);
            Assert.Equal(0, Table("select * from IEDP_FP_YJHZXX").Rows.Count);
            Assert.Equal(0, Table("select * from IEDP_FP_YJHZFPMX").Rows.Count);
            // Deleting the slip also clears HZBH on the invoices, which is what makes them free to
            // summarise again.
            Assert.Equal(0, Table("select * from IEDP_FP_KJXX where HZBH is not null").Rows.Count);
            // After the deletion the server returns null for this number, where before it returned
            // false and then true.
            Assert.Null(server.SummarySubmitted(Nsr, hzbh));
        }

        private void RunSlip(string hzbh, CDDOperateType op, Action<FPSCYJJXCDDDetail> hand)
        {
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (FPSCYJJXCDDDetail form = new FPSCYJJXCDDDetail(FPManage.GetYJJXCDDByHzbh(hzbh), "YJ", hzbh, op))
                {
                    form.Show();
                    hand(form);
                }
            });
        }
    }
}
