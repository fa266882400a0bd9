using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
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
    /// Issuing invoices (017) as a clerk does it: the invoice type list (FPList) opens the issuing
    /// form (FPKJ) on the template from the database; the form is filled and 开具 clicked; the
    /// invoice goes to the TaxServer stand-in (WP05/WP20) or, with the server down, is kept for the
    /// upload of offline invoices.
    /// </summary>
    [Collection("IEDP database")]
    public class InvoiceTests : IDisposable
    {
        private const string Nsr = "11010100000001";
        /// <summary>
        /// Point of clerk kpy01, and the KPDID of the stock the sync brings back.
        /// </summary>
        private const string Kpd = "11010100000001001";
        private const string Fpdm = "111001771001";
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        private readonly string dataServer;
        /// <summary>
        /// Folder named in POSPRINT_SPOOL; tests read the printed output from the files that appear
        /// in it.
        /// </summary>
        private readonly string spool;
        /// <summary>
        /// PLSCTS as found, restored by Dispose after the offline test changes it.
        /// </summary>
        private readonly int plscts;
        /// <summary>
        /// Texts of every message box from all UI runs of one test, in order; most tests check
        /// membership rather than the exact list.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public InvoiceTests(IedpDatabase db)
        {
            this.db = db;
            // Sets the logged-in user and operator without the login form; ID 2 is the clerk
            // AddClerk creates below.
            Singleton<LogInService>.Instance.CurrentUser = new User("kpy01", "kpy1");
            SysInfo.CurrentOperatorID = "2";
            SysInfo.CurrentOperatorName = "开票员一";
            foreach (string table in new[] { "IEDP_FP_KJXX", "IEDP_FP_KJXX_KZ", "IEDP_FP_KJXX_XM", "IEDP_FP_KJXX_MB", "IEDP_FP_BDXX", "IEDP_FP_HXKC", "IEDP_FP_KC" })
                db.Exec("delete from " + table);

            // Started and named in DataServer before Register, which posts its setup calls to that
            // address.
            server = IedpDatabase.StartTaxServer();
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            net.DataServer = server.Url;
            db.Register();
            db.AddClerk(2, "kpy01", "kpy1", 20, Kpd);

            plscts = EnterpriseInfo.CurrentPLSCTS;
            spool = Path.Combine(Path.GetTempPath(), "InvoiceTests-" + Guid.NewGuid().ToString("N"));
            // A process-wide variable, so Dispose clears it.
            Environment.SetEnvironmentVariable("POSPRINT_SPOOL", spool);
        }

        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
            // both are saved to the configuration when set
            EnterpriseInfo.CurrentYJMS = "N";
            EnterpriseInfo.CurrentPLSCTS = plscts;
            Environment.SetEnvironmentVariable("POSPRINT_SPOOL", null);
            // Covers a test in which nothing created the folder.
            if (Directory.Exists(spool))
                Directory.Delete(spool, true);
        }

        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        /// <summary>
        /// Reads a private instance field by name; with a wrong name GetField returns null and the
        /// call throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The row-th control FPKJControl lists for an element name such as SPF_MC or XM; row 0 is
        /// the first item line.
        /// </summary>
        private static Control Face(FPKJ form, string de, int row = 0)
        {
            return Field<FPKJControl>(form, "fpKJControl").GetControls(de)[row];
        }

        /// <summary>Fills the buyer and the items (name, unit, quantity, price) and clicks 开具.</summary>
        private static void Fill(FPKJ form, string buyer, params string[][] items)
        {
            FPKJControl face = Field<FPKJControl>(form, "fpKJControl");
            // the buyer's ID fills in the name of a usual buyer, so it is left out with the name
            Face(form, "SPF_MC").Text = buyer;
            if (buyer.Length > 0)
                Face(form, "SPF_SBH").Text = "110108000000009";
            for (int i = 0; i < items.Length; i++)
            {
                // Item lines after the first need a new grid row, so the private link_Click
                // handler is called with the + picture box as sender, as a click on it would do.
                if (i > 0)
                {
                    // the grid's + button
                    PictureBox add = (PictureBox)face.Controls.Find("pbRowAdd", true).Single();
                    typeof(FPKJControl).GetMethod("link_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(face, new object[] { add, EventArgs.Empty });
                }
                Face(form, "XM", i).Text = items[i][0];
                Face(form, "DW", i).Text = items[i][1];
                Face(form, "SL", i).Text = items[i][2];
                Face(form, "DJ", i).Text = items[i][3];
            }
            Field<Button>(form, "btnKJ").PerformClick();
        }

        /// <summary>
        /// Opens the invoice type list in a window, double-clicks the type and runs the issuing
        /// form with the given hand; message boxes are answered and collected.
        /// </summary>
        private void IssueFromList(Action<FPKJ> hand)
        {
            // An exception thrown in the BeginInvoke callback would surface in the message loop,
            // not here, so it is kept and rethrown after Ui.Run returns.
            Exception failure = null;
            Ui.Run(() =>
            {
                bool done = false;
                using (Ui.Answer(messages, dialog =>
                {
                    FPKJ form = dialog as FPKJ;
                    // Only the first FPKJ seen is handled; later callbacks return at once.
                    if (form == null || done)
                        return;
                    done = true;
                    // outside the timer's tick, so that the timer answers the boxes the form shows
                    form.BeginInvoke(new Action(() =>
                    {
                        try { hand(form); }
                        catch (Exception e) { failure = e; }
                        // Runs after hand whether or not it threw, closing the form so the
                        // double-click handler returns and Ui.Run can finish.
                        form.Close();
                    }));
                }))
                using (Form host = new Form())
                {
                    FPList list = new FPList();
                    host.Controls.Add(list);
                    host.Show();
                    ListView types = Field<ListView>(list, "listView1");
                    // The first listed type must be 10101, the type these tests issue.
                    Assert.Equal("10101", types.Items[0].SubItems[1].Text);
                    types.Items[0].Selected = true;
                    // The private double-click handler opens the issuing form, which reaches the
                    // Answer callback above as a dialog.
                    typeof(FPList).GetMethod("listView1_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { types, EventArgs.Empty });
                }
            });
            // Rethrown on the test thread, with the original kept as the inner exception.
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// For an FPKJ built directly, such as a red-letter or reprint form: the form is shown,
        /// handed over, then disposed.
        /// </summary>
        private void RunForm(FPKJ form, Action<FPKJ> hand)
        {
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (form)
                {
                    form.Show();
                    hand(form);
                }
            });
        }

        private static string Content(string kpid)
        {
            return FPManage.GetKJXX(kpid);
        }

        [Fact]
        public void IssuingAnInvoiceSavesItSendsItAndPrintsIt()
        {
            // Two items, 2 × 100 = 200.00 and 1 × 50.5 = 50.50, give a total of 250.50, issued as
            // the first number 00000001.
            IssueFromList(form => Fill(form, "北京示范科技有限公司",
                new[] { "代理服务费", "次", "2", "100" }, new[] { "咨询服务费", "小时", "1", "50.5" }));

            Assert.Contains("发票开具成功！", messages);
            DataTable kjxx = Table("select * from IEDP_FP_KJXX");
            Assert.Equal(1, kjxx.Rows.Count);
            DataRow fp = kjxx.Rows[0];
            string kpid = fp["KPID"].ToString();
            Assert.Equal(Fpdm, fp["FP_DM"]);
            Assert.Equal("00000001", fp["FPHM"]);
            Assert.Equal(250.50m, Convert.ToDecimal(fp["HJJE"]));
            Assert.Equal(true, fp["SCZT"]);
            Assert.Equal("5191", fp["HYFL_DM"]);
            Assert.False(string.IsNullOrEmpty(fp["EWM"].ToString()));
            Assert.Equal(new[] { "代理服务费:200.00", "咨询服务费:50.50" },
                Table("select XM, JE from IEDP_FP_KJXX_XM order by JE desc").Rows.Cast<DataRow>().Select(r => r["XM"] + ":" + Convert.ToDecimal(r["JE"]).ToString("0.00")));
            // The invoice keeps its own template row under its KPID.
            Assert.Equal(1, Table("select * from IEDP_FP_KJXX_MB where KPID='" + kpid + "'").Rows.Count);
            string content = Content(kpid);
            Assert.Contains("<HJJE_DX>贰佰伍拾元伍角</HJJE_DX>", content);
            Assert.Contains("<XT_MBDM>MB10101</XT_MBDM>", content);
            // One number used from the 100 registered: the range now starts at 00000002 with 99
            // left.
            DataRow kc = Table("select * from IEDP_FP_KC").Rows[0];
            Assert.Equal("00000002", kc["FPQH"]);
            Assert.Equal(99, Convert.ToInt32(kc["FS"]));

            TaxServer.TaxServer.InvoiceRecord record = server.FindInvoice(Fpdm, "00000001");
            Assert.NotNull(record);
            Assert.Equal(250.50m, record.HJJE);
            Assert.Equal(1, Table("select * from IEDP_FP_KJXX where DYZT=1").Rows.Count);
            // One print so far: Single fails unless the spool holds exactly one file.
            string printed = File.ReadAllText(Directory.GetFiles(spool).Single());
            Assert.Contains("贰佰伍拾元伍角", printed);
            // the template's item grid has printBorder: its lines are printed
            Assert.Contains(">lines:", printed);
        }

        [Fact]
        public void AnInvoiceWithoutTheBuyerIsRefusedAndNotSaved()
        {
            // With the buyer left empty, the form refuses before anything is saved, sent or taken
            // from stock.
            IssueFromList(form =>
            {
                Fill(form, "", new[] { "代理服务费", "次", "1", "100" });
                // the form keeps an empty required field from losing the focus, so it is filled to close
                Face(form, "SPF_MC").Text = "北京示范科技有限公司";
            });

            Assert.Contains("请输入受票方名称", messages);
            Assert.Equal(0, Table("select * from IEDP_FP_KJXX").Rows.Count);
            Assert.Equal(0, Table("select * from IEDP_FP_KJXX_XM").Rows.Count);
            Assert.Equal("00000001", Table("select FPQH from IEDP_FP_KC").Rows[0][0]);
            Assert.Null(server.FindInvoice(Fpdm, "00000001"));
        }

        [Fact]
        public void ARedLetterInvoiceReversesTheIssuedOne()
        {
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "代理服务费", "次", "2", "100" }));
            string blue = Table("select KPID from IEDP_FP_KJXX").Rows[0][0].ToString();

            // The red letter for the blue 00000001 is built with ChongZhang on its KPID and
            // template MB10101. It shows the reversed total -200.00 and takes the next number,
            // 00000002.
            RunForm(new FPKJ(Fpdm, "00000001", "10101", "5191", blue, FPBillType.ChongZhang, "MB10101"), form =>
            {
                Assert.Equal("-200.00", Face(form, "HJJE_XX").Text);
                Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "cmbCZYY").Text = "开票有误";
                Field<Button>(form, "btnKJ").PerformClick();
            });

            Assert.Contains("发票开具成功！", messages);
            // Joined with its extension row, the red invoice names the blue code and number and
            // has SFHZFP true.
            DataRow red = Table("select * from IEDP_FP_KJXX a join IEDP_FP_KJXX_KZ b on a.KPID=b.KPID where a.FPHM='00000002'").Rows[0];
            Assert.Equal(-200m, Convert.ToDecimal(red["HJJE"]));
            Assert.Equal(true, red["SFHZFP"]);
            Assert.Equal(Fpdm, red["DYLZ_FPDM"]);
            Assert.Equal("00000001", red["DYLZ_FPHM"]);
            TaxServer.TaxServer.InvoiceRecord record = server.FindInvoice(Fpdm, "00000002");
            Assert.True(record.Red);
            Assert.Same(record, server.FindInvoice(Fpdm, "00000001").RedBy);
            Assert.Contains("开票有误", record.KJHZYY);

            // a reason with an ampersand reaches the server as typed
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "代理服务费", "次", "1", "100" }));
            // A second blue invoice takes 00000003, so its red letter is 00000004.
            string blue3 = Table("select KPID from IEDP_FP_KJXX where FPHM='00000003'").Rows[0][0].ToString();
            RunForm(new FPKJ(Fpdm, "00000003", "10101", "5191", blue3, FPBillType.ChongZhang, "MB10101"), form =>
            {
                Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "cmbCZYY").Text = "开票有误&退货";
                Field<Button>(form, "btnKJ").PerformClick();
            });
            Assert.Contains("开票有误&退货", server.FindInvoice(Fpdm, "00000004").KJHZYY);
        }

        [Fact]
        public void InvoicesIssuedWhileTheServerIsDownAreUploadedLater()
        {
            EnterpriseInfo.CurrentPLSCTS = 10;
            net.DataServer = "http://127.0.0.1:1/";
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "代理服务费", "次", "2", "100" }));
            string blue = Table("select KPID from IEDP_FP_KJXX").Rows[0][0].ToString();
            RunForm(new FPKJ(Fpdm, "00000001", "10101", "5191", blue, FPBillType.ChongZhang, "MB10101"), form =>
            {
                Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "cmbCZYY").Text = "开票有误";
                Field<Button>(form, "btnKJ").PerformClick();
            });
            // Three invoices are issued offline: blue 00000001, its red 00000002 and blue
            // 00000003.
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "咨询服务费", "小时", "1", "50.5" }));

            // Issuing offline switched YJMS to Y, and all three are kept unsent with SCZT 0.
            Assert.Equal("Y", EnterpriseInfo.CurrentYJMS);
            Assert.Equal(3, Table("select * from IEDP_FP_KJXX where SCZT=0").Rows.Count);
            Assert.Null(server.FindInvoice(Fpdm, "00000001"));

            // back online: 上传已开发票 on the invoice type list
            net.DataServer = server.Url;
            // YJMS is reset by hand; btnSCFP on the list then uploads the invoices kept with SCZT
            // 0.
            EnterpriseInfo.CurrentYJMS = "N";
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (Form host = new Form())
                {
                    FPList list = new FPList();
                    host.Controls.Add(list);
                    host.Show();
                    Field<Button>(list, "btnSCFP").PerformClick();
                }
            });

            // No unsent invoice is left, and the server has all three, with their totals and the
            // red flag.
            Assert.Equal(0, Table("select * from IEDP_FP_KJXX where SCZT=0").Rows.Count);
            Assert.Equal(200m, server.FindInvoice(Fpdm, "00000001").HJJE);
            Assert.Equal(50.5m, server.FindInvoice(Fpdm, "00000003").HJJE);
            TaxServer.TaxServer.InvoiceRecord red = server.FindInvoice(Fpdm, "00000002");
            Assert.NotNull(red);
            Assert.True(red.Red);
        }
        [Fact]
        public void ReprintingAnIssuedInvoiceSendsThePrintRecord()
        {
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "代理服务费", "次", "2", "100" }));
            string kpid = Table("select KPID from IEDP_FP_KJXX").Rows[0][0].ToString();

            // A reprint form built with FPBD on the issued KPID; its face shows 200 in words, and
            // btnPrint sends one print record and saves it locally with SCZT true.
            RunForm(new FPKJ("10101", "5191", kpid, FPBillType.FPBD), form =>
            {
                Assert.Equal("贰佰元整", Face(form, "HJJE_DX").Text);
                Field<Button>(form, "btnPrint").PerformClick();
            });

            Assert.Equal(1, server.FindInvoice(Fpdm, "00000001").Prints);
            DataRow bdxx = Table("select * from IEDP_FP_BDXX").Rows.Cast<DataRow>().Single();
            Assert.Equal("00000001", bdxx["FPHM"]);
            Assert.Equal(true, bdxx["SCZT"]);
            // Two spool files: the print at issuing and the reprint.
            Assert.Equal(2, Directory.GetFiles(spool).Length);
        }

        [Fact]
        public void StockSyncReplacesTheLocalStockWithTheServersValidStock()
        {
            IssueFromList(form => Fill(form, "北京示范科技有限公司", new[] { "代理服务费", "次", "2", "100" }));
            // Issuing 00000001 used one number; the local stock is then deleted, so only the sync
            // can refill it.
            db.Exec("delete from IEDP_FP_KC");

            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                using (Form host = new Form())
                {
                    FPList list = new FPList();
                    host.Controls.Add(list);
                    host.Show();
                    Field<Button>(list, "btnTBKC").PerformClick();
                }
            });

            Assert.Contains("有效库存信息同步成功！", messages);
            // The sync brought back one range, 00000002-00000100 with 99 numbers, for point Kpd.
            DataRow kc = Table("select * from IEDP_FP_KC").Rows.Cast<DataRow>().Single();
            Assert.Equal(Kpd, kc["KPDID"]);
            Assert.Equal("00000002", kc["FPQH"]);
            Assert.Equal("00000100", kc["FPZH"]);
            Assert.Equal(99, Convert.ToInt32(kc["FS"]));
        }
    }
}
