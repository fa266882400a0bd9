using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using PeldaLin.IEDP;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.Client;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Batch import and upload of invoices (FPXXDR) and the common items list (CYKPXMWH), opened
    /// from the workbench menu of a clerk: spreadsheets the test writes are chosen in the screens'
    /// file dialogs, uploads go to the TaxServer stand-in on a free loopback port.
    /// </summary>
    [Collection("IEDP database")]
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// Taxpayer key written into the IEDP_FP_KC and IEDP_FP_CYKPXMSZ rows set up here; the
        /// common-items count query repeats the same value literally.
        /// </summary>
        private const string Nsrdzdah = "11010100000001";
        /// <summary>
        /// Invoicing point that AddClerk gives clerk kpy01, and the KPDID every saved or uploaded
        /// invoice must carry.
        /// </summary>
        private const string Kpd = "11010100000001001";
        /// <summary>
        /// Invoice code of the registered stock; every sheet row uses it, and server lookups pair
        /// it with the number.
        /// </summary>
        private const string Fpdm = "111001771001";
        /// <summary>
        /// Header of the invoice sheet. Its 15 columns line up with the 15 values Invoice returns:
        /// index 0 is the seller ID, 3 the number, 5 the total, 9 the buyer name and 11 the red
        /// flag.
        /// </summary>
        private static readonly string[] InvoiceColumns = { "纳税人识别号", "发票种类代码", "发票代码", "发票号码", "开票日期", "合计金额",
            "开具状态代码", "开票人", "受票方识别号", "受票方名称", "是否免税发票", "是否红字发票", "对应蓝字发票代码", "对应蓝字发票号码", "开具红字原因" };

        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        /// <summary>
        /// Settings as found before the constructor changed them; Dispose restores them because the
        /// configuration section and EnterpriseInfo outlive this test instance.
        /// </summary>
        private readonly string dataServer;
        private readonly string drbz;
        /// <summary>
        /// A new folder per test instance, since xUnit builds one instance per test; Dispose
        /// deletes it along with the sheets and the exported file inside.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ImportTests-" + Guid.NewGuid().ToString("N"));

        public ImportTests(IedpDatabase db)
        {
            this.db = db;
            Directory.CreateDirectory(folder);
            // Emptied before Register, so the only stock is what the WP30 sync puts in: the range
            // 00000001-00000100 the tests count from.
            foreach (string table in new[] { "IEDP_FP_KJXX", "IEDP_FP_KJXX_KZ", "IEDP_FP_HXKC", "IEDP_FP_KC" })
                db.Exec("delete from " + table);

            // The server must be running, with DataServer pointed at it, before Register, because
            // Register posts its calls to whatever DataServer names.
            server = IedpDatabase.StartTaxServer();
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            net.DataServer = server.Url;
            db.Register();
            db.AddClerk(2, "kpy01", "kpy1", 20, Kpd);
            // The upload screens are for taxpayers whose own invoicing system's invoices are imported
            // (DRBZ=Y); the shipped configuration has N, which leaves them out of the menu.
            drbz = EnterpriseInfo.CurrentDrBZ;
            EnterpriseInfo.CurrentDrBZ = "Y";
        }

        /// <summary>
        /// Undoes the constructor; the recursive delete also removes files a failed test left
        /// behind.
        /// </summary>
        public void Dispose()
        {
            EnterpriseInfo.CurrentDrBZ = drbz;
            net.DataServer = dataServer;
            server.Stop();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ImportedInvoicesAreUploadedSavedAndOnTheServersRecord()
        {
            // Yesterday as yyyy-MM-dd: the text written into the sheet, and the form KPRQ is
            // compared in after reading it back.
            string kprq = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // A red invoice for -100.00 naming the blue 00000091 as the one it reverses. Its buyer
            // name then gets a single quote, like the name edited below, and both must come back
            // unchanged.
            string[] redRow = Invoice("00000092", kprq, "-100.00", "Y", Fpdm, "00000091", "退货");
            redRow[9] = "北京'示范科技有限公司";
            string file = Sheet("发票开具信息.xls", InvoiceColumns,
                Invoice("00000091", kprq, "300.00", "N", "", "", ""), redRow);
            // Ui.Answer fills this with each message box's text in the order shown; the RunUi
            // block sets the counters, which are checked once the UI thread is done.
            List<string> messages = new List<string>();
            int rowsAfterImport = -1, rowsAfterUpload = -1;
            bool offThread = false;
            RunUi(() =>
            {
                using (Ui.Answer(messages, dialog => Choose(dialog, file)))
                using (EdpWorkbench workbench = OpenWorkbench())
                {
                    FPXXDR screen = (FPXXDR)OpenModule(workbench, "数据上传(&D)", "发票信息导入(&I)");
                    DevExpress.XtraGrid.Views.Grid.GridView grid = (DevExpress.XtraGrid.Views.Grid.GridView)Ui.Find<DevExpress.XtraGrid.GridControl>(screen, "gridControl2").MainView;
                    // Rows the shown grid loses on the upload's worker thread break its next paint.
                    DataGridView shown = grid.GridControl.Controls.OfType<DataGridView>().Single();
                    // InvokeRequired is true when the event runs on a thread other than the one
                    // that made the control; one such call sets offThread for good.
                    shown.RowsRemoved += delegate { offThread |= shown.InvokeRequired; };
                    Ui.Find<Button>(screen, "btCheckIn").PerformClick();
                    // The import ends with one message box, so the first collected text means the
                    // grid is loaded.
                    Ui.Pump(() => messages.Count > 0, 30000);
                    rowsAfterImport = grid.RowCount;
                    // The buyer's name edited in the grid before the upload.
                    grid.GetDataRow(0)["SPF_MC"] = "东城'百货商店";
                    Ui.Find<Button>(screen, "btnUpLoad").PerformClick();
                    // The upload adds the confirmation, which Ui.Answer accepts, and the
                    // completion notice, hence more than two.
                    Ui.Pump(() => messages.Count > 2, 30000);
                    rowsAfterUpload = grid.RowCount;
                }
            });
            Assert.Equal(new[] { "发票信息导入成功！", "请确认是否上传发票信息？", "发票信息上传完成！" }, messages);
            Assert.False(offThread);
            Assert.Equal(2, rowsAfterImport);
            // Both rows were accepted, and accepted rows leave the grid.
            Assert.Equal(0, rowsAfterUpload);

            // Joined on KPID and ordered by number, so row 0 is the blue 00000091 and row 1 the
            // red 00000092.
            DataTable saved = Singleton<DataProviderService>.Instance.GetTable(
                "select k.FPHM, k.HJJE, k.KPRQ, k.KPDID, k.SPF_MC, z.SFHZFP, z.DYLZ_FPHM from IEDP_FP_KJXX k join IEDP_FP_KJXX_KZ z on z.KPID = k.KPID order by k.FPHM");
            Assert.Equal(new[] { "00000091", "00000092" }, saved.Rows.Cast<DataRow>().Select(r => r["FPHM"].ToString()));
            // Row 0 carries the name edited in the grid, not the sheet's, so the edit reached the
            // saved invoice.
            Assert.Equal(new[] { "东城'百货商店", "北京'示范科技有限公司" }, saved.Rows.Cast<DataRow>().Select(r => r["SPF_MC"].ToString()));
            Assert.Equal(new[] { 300m, -100m }, saved.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["HJJE"])));
            Assert.All(saved.Rows.Cast<DataRow>(), r => Assert.Equal(kprq, Convert.ToDateTime(r["KPRQ"]).ToString("yyyy-MM-dd")));
            Assert.All(saved.Rows.Cast<DataRow>(), r => Assert.Equal(Kpd, r["KPDID"].ToString()));
            // The red row's extension names the blue number it reverses and has SFHZFP true.
            Assert.Equal("00000091", saved.Rows[1]["DYLZ_FPHM"].ToString());
            Assert.True(Convert.ToBoolean(saved.Rows[1]["SFHZFP"]));
            // The registered range 00000001-00000100 is split around the two used numbers: 1-90
            // before 91, and 93-100 after 92.
            Assert.Equal(new[] { "00000001-00000090", "00000093-00000100" }, Stock());

            TaxServer.TaxServer.InvoiceRecord blue = server.FindInvoice(Fpdm, "00000091");
            TaxServer.TaxServer.InvoiceRecord red = server.FindInvoice(Fpdm, "00000092");
            Assert.Equal(300m, blue.HJJE);
            Assert.Equal(Kpd, blue.KPDID);
            Assert.True(red.Red);
            // The server links the red record from the blue one by reference, as Assert.Same
            // requires.
            Assert.Same(red, blue.RedBy);
        }

        [Fact]
        public void ARowTheImportRefusesIsReportedAndNotSaved()
        {
            // Four data rows, shown as sheet rows 2 to 5: another taxpayer's, 00000093 at 500.00,
            // the other taxpayer's again, and 00000094 at exactly 10000.00, which is not below the
            // limit.
            string kprq = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // 10101 may be issued for less than 10000.00 a piece (IEDP_FP_ZL.DFFPKPXE); rows 2 and 4 are another taxpayer's.
            string[] foreign = Invoice("00000095", kprq, "60.00", "N", "", "", "");
            foreign[0] = "110101000000009";
            string file = Sheet("发票开具信息.xls", InvoiceColumns, foreign,
                Invoice("00000093", kprq, "500.00", "N", "", "", ""), foreign,
                Invoice("00000094", kprq, "10000.00", "N", "", "", ""));
            List<string> messages = new List<string>();
            int rowsAfterImport = -1;
            RunUi(() =>
            {
                using (Ui.Answer(messages, dialog => Choose(dialog, file)))
                using (EdpWorkbench workbench = OpenWorkbench())
                {
                    FPXXDR screen = (FPXXDR)OpenModule(workbench, "数据上传(&D)", "发票信息导入(&I)");
                    Ui.Find<Button>(screen, "btCheckIn").PerformClick();
                    Ui.Pump(() => messages.Count > 0, 30000);
                    rowsAfterImport = ((DevExpress.XtraGrid.Views.Grid.GridView)Ui.Find<DevExpress.XtraGrid.GridControl>(screen, "gridControl2").MainView).RowCount;
                    Ui.Find<Button>(screen, "btnUpLoad").PerformClick();
                    Ui.Pump(() => messages.Count > 2, 30000);
                }
            });
            Assert.Equal(3, messages.Count);
            // The failures are numbered and joined with newlines in one message: the two foreign
            // rows first, then row 5's limit check, then a closing instruction.
            Assert.StartsWith("1. 导入模板中<纳税人识别号>为:110101000000009 ", messages[0]);
            Assert.Contains("\n2. 导入模板中<纳税人识别号>为:110101000000009 ", messages[0]);
            Assert.Contains("\n3. 第5行校验失败 【是否红字发票】为“N”时，【合计金额】必须小于单张限额", messages[0]);
            Assert.EndsWith("请到excel模板中修改错误的内容！", messages[0]);
            // Only row 3 passed, so the grid holds one invoice and the upload sends just that one.
            Assert.Equal(1, rowsAfterImport);
            Assert.Equal("发票信息上传完成！", messages[2]);
            Assert.Equal(new[] { "00000093" }, Singleton<DataProviderService>.Instance.GetTable("select FPHM from IEDP_FP_KJXX")
                .Rows.Cast<DataRow>().Select(r => r["FPHM"].ToString()));
            Assert.NotNull(server.FindInvoice(Fpdm, "00000093"));
            Assert.Null(server.FindInvoice(Fpdm, "00000094"));
        }

        [Fact]
        public void AnInvoiceTheServerRefusesStaysListedWithItsReasonAndIsNotSaved()
        {
            // In the local stock but not among the numbers the server allotted to the point (1-100).
            db.Exec("insert into IEDP_FP_KC (NSRDZDAH,KPDID,SWJGLX,FPZL_DM,FP_DM,FPQH,FPZH,FS,FP_KCZT_DM) values (@p0,@p1,'0','10101',@p2,'00000101','00000110',10,'01')",
                Nsrdzdah, Kpd, Fpdm);
            // One row for 00000101 at 80.00; the import accepts it because the local range
            // inserted above covers it.
            string file = Sheet("发票开具信息.xls", InvoiceColumns, Invoice("00000101", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "80.00", "N", "", "", ""));
            List<string> messages = new List<string>();
            object state = null, reason = null;
            RunUi(() =>
            {
                using (Ui.Answer(messages, dialog => Choose(dialog, file)))
                using (EdpWorkbench workbench = OpenWorkbench())
                {
                    FPXXDR screen = (FPXXDR)OpenModule(workbench, "数据上传(&D)", "发票信息导入(&I)");
                    DevExpress.XtraGrid.Views.Grid.GridView grid = (DevExpress.XtraGrid.Views.Grid.GridView)Ui.Find<DevExpress.XtraGrid.GridControl>(screen, "gridControl2").MainView;
                    Ui.Find<Button>(screen, "btCheckIn").PerformClick();
                    Ui.Pump(() => messages.Count > 0, 30000);
                    Ui.Find<Button>(screen, "btnUpLoad").PerformClick();
                    Ui.Pump(() => messages.Count > 2, 30000);
                    // Read after the upload: the refused row stays in the grid, with its state in
                    // SCZT and the server's reason in TTXX.
                    state = grid.GetRowCellValue(0, "SCZT");
                    reason = grid.GetRowCellValue(0, "TTXX");
                }
            });
            Assert.Equal(new[] { "发票信息导入成功！", "请确认是否上传发票信息？", "发票信息上传完成！" }, messages);
            Assert.Equal("99", state);
            Assert.Equal("发票代码" + Fpdm + "号码00000101不是本开票点领购的发票！", reason);
            // Nothing is saved and no number is used: the local range 101-110 still starts at
            // 00000101.
            Assert.Equal(0, Convert.ToInt32(Singleton<DataProviderService>.Instance.GetScalar("select count(*) from IEDP_FP_KJXX")));
            Assert.Equal(new[] { "00000001-00000100", "00000101-00000110" }, Stock());
            Assert.Null(server.FindInvoice(Fpdm, "00000101"));
        }

        [Fact]
        public void ACommonItemAddedOnTheScreenIsSavedAndTheListExportedAndImportedAgainGivesTheSameRows()
        {
            // One item no longer in use, with a grade; one added on the screen.
            db.Exec("delete from IEDP_FP_CYKPXMSZ");
            db.Exec("insert into IEDP_FP_CYKPXMSZ (NSRDZDAH,HYFL_DM,KPXM,JLDW,GG,DJ,YXBZ) values (@p0,'5191','培训服务费','期','A级',2000.25,0)", Nsrdzdah);
            // Not written by the test: the export creates it through the save dialog, and the
            // import reads it back through the open dialog.
            string file = Path.Combine(folder, "常用劳务信息.xls");
            List<string> messages = new List<string>();
            string[] before = null, emptied = null;
            RunUi(() =>
            {
                // The third handler answers questions by their text: No to opening the exported
                // file, Yes to any other.
                using (Ui.Answer(messages, dialog => Choose(dialog, file), text => text.StartsWith("文件导出成功") ? DialogResult.No : DialogResult.Yes))
                using (EdpWorkbench workbench = OpenWorkbench())
                {
                    CYKPXMWH screen = (CYKPXMWH)OpenModule(workbench, "发票管理(&F)", "常用开票项目维护(&M)");
                    DevExpress.XtraGrid.Views.Grid.GridView grid = (DevExpress.XtraGrid.Views.Grid.GridView)Ui.Find<DevExpress.XtraGrid.GridControl>(screen, "gridControl1").MainView;
                    // The add button appends an empty row at the end of the grid, which the next
                    // lines fill.
                    Ui.Find<Button>(screen, "btnAdd").PerformClick();
                    DataRow added = grid.GetDataRow(grid.RowCount - 1);
                    added["KPXM"] = "代理服务费";
                    added["HYFL_DM"] = "5191";
                    added["JLDW"] = "次";
                    added["DJ"] = 100m;
                    Ui.Find<Button>(screen, "btnSave").PerformClick();
                    before = Items();
                    Ui.Find<Button>(screen, "btCheckOut").PerformClick();
                    // One delete click per saved row; emptied being empty after the save shows
                    // that each click removed one row.
                    for (int i = 0; i < before.Length; i++)
                        Ui.Find<Button>(screen, "btnDel").PerformClick();
                    Ui.Find<Button>(screen, "btnSave").PerformClick();
                    emptied = Items();
                    Ui.Find<Button>(screen, "btCheckIn").PerformClick();
                    Ui.Find<Button>(screen, "btnSave").PerformClick();
                }
            });
            Assert.Equal(new[] { "保存成功！", "文件导出成功，是否打开此文件？", "保存成功！", "导入成功,请保存！", "保存成功！" }, messages);
            // Each string is KPXM|HYFL_DM|JLDW|GG|DJ|YXBZ. The added item has an empty GG and YXBZ
            // true; the inserted one keeps A级, 2000.25 and YXBZ false.
            Assert.Equal(new[] { "代理服务费|5191|次||100.00|True", "培训服务费|5191|期|A级|2000.25|False" }, before);
            Assert.Empty(emptied);
            // The round trip through the .xls file keeps every field, including YXBZ false.
            Assert.Equal(before, Items());
            // Two rows for this taxpayer, so the import saved no row twice.
            Assert.Equal(2, Convert.ToInt32(Singleton<DataProviderService>.Instance.GetScalar("select count(*) from IEDP_FP_CYKPXMSZ where NSRDZDAH='11010100000001'")));
        }

        /// <summary>
        /// Ui.Run with the thread's own synchronization context: Mono's WindowsFormsSynchronizationContext
        /// posts through one control made on the first UI thread of the process, so a BackgroundWorker
        /// started on a later UI thread (as the import and upload are) would never report back.
        /// </summary>
        private static void RunUi(Action action)
        {
            Ui.Run(() =>
            {
                // Turned off before the control is made, so creating it does not install a
                // WindowsFormsSynchronizationContext over the one set next.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                try
                {
                    using (Control marshal = new Control())
                    {
                        marshal.CreateControl();
                        // From here on, a BackgroundWorker the screen starts reports back to this
                        // thread through the control.
                        SynchronizationContext.SetSynchronizationContext(new ControlContext(marshal));
                        action();
                    }
                }
                finally
                {
                    // Restored even if the action throws, so later UI code in the process gets the
                    // default behaviour.
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
        }

        /// <summary>
        /// Runs posted work on the thread that created the control; Post queues it without waiting,
        /// and Send blocks until it has run.
        /// </summary>
        private class ControlContext : SynchronizationContext
        {
            private readonly Control control;

            public ControlContext(Control control)
            {
                this.control = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                control.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                control.Invoke(d, state);
            }
        }

        /// <summary>
        /// One sheet row in InvoiceColumns order. The seller, type 10101, code, status, clerk and
        /// buyer are fixed; the rest comes from the arguments.
        /// </summary>
        private static string[] Invoice(string fphm, string kprq, string hjje, string sfhzfp, string dylzFpdm, string dylzFphm, string kjhzyy)
        {
            return new[] { "110101000000001", "10101", Fpdm, fphm, kprq, hjje, "10", "开票员一", "110108000000009", "北京示范科技有限公司",
                "N", sfhzfp, dylzFpdm, dylzFphm, kjhzyy };
        }

        /// <summary>An .xls workbook: a header row, then the rows, all as text cells.</summary>
        private string Sheet(string name, string[] header, params string[][] rows)
        {
            IWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            // The header becomes sheet row 0, which a spreadsheet shows as row 1, so data row n
            // appears as row n+1 in import messages such as 第5行.
            string[][] all = new[] { header }.Concat(rows).ToArray();
            for (int r = 0; r < all.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < all[r].Length; c++)
                    row.CreateCell(c).SetCellValue(all[r][c]);
            }
            string path = Path.Combine(folder, name);
            using (FileStream stream = File.Create(path))
                book.Write(stream);
            return path;
        }

        /// <summary>
        /// Dialogs Choose has already handled; Choose can be handed the same open dialog again, and
        /// the set makes it act only the first time.
        /// </summary>
        private static readonly HashSet<Form> chosen = new HashSet<Form>();

        /// <summary>Types the path as the file name in an open or save dialog and accepts it, once.</summary>
        private static void Choose(Form dialog, string path)
        {
            // Skips hidden forms and forms without an accept button; HashSet.Add returns false for
            // a dialog already in the set.
            if (!dialog.Visible || dialog.AcceptButton == null || !chosen.Add(dialog))
                return;
            // The file name box is the one ComboBox of exactly that type, not a subclass, with an
            // editable drop-down; Single throws if the dialog has none or several.
            dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            // Clicked from the dialog's own loop, not inside the timer's tick: Mono fires no tick
            // while one runs, and a message box shown on accepting must still be answered.
            dialog.BeginInvoke((Action)dialog.AcceptButton.PerformClick);
        }

        /// <summary>
        /// Logs in as kpy01 through the real login form and requires DialogResult.OK, then shows a
        /// fresh workbench for the caller to dispose.
        /// </summary>
        private static EdpWorkbench OpenWorkbench()
        {
            using (LoginForm login = new LoginForm())
            {
                login.Show();
                Ui.Find<TextBox>(login, "txtUserName").Text = "kpy01";
                Ui.Find<TextBox>(login, "txtPassword").Text = "kpy1";
                Ui.Find<Button>(login, "btnLogin").PerformClick();
                Assert.Equal(DialogResult.OK, login.DialogResult);
            }
            EdpWorkbench workbench = new EdpWorkbench();
            workbench.Show();
            return workbench;
        }

        /// <summary>
        /// Menu and item texts must match exactly, mnemonic ampersands included, and Single throws
        /// unless exactly one matches. The opened module is taken to be the one control on the
        /// selected tab of tabModules.
        /// </summary>
        private static Control OpenModule(EdpWorkbench workbench, string menu, string item)
        {
            ToolStripMenuItem top = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == menu);
            top.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            return Ui.Find<TabControl>(workbench, "tabModules").SelectedTab.Controls.Cast<Control>().Single();
        }

        private static string[] Stock()
        {
            return Singleton<DataProviderService>.Instance.GetTable("select FPQH, FPZH from IEDP_FP_KC order by FPQH")
                .Rows.Cast<DataRow>().Select(r => r["FPQH"] + "-" + r["FPZH"]).ToArray();
        }

        /// <summary>
        /// Ordered by KPXM, with DJ formatted to two decimals and YXBZ converted to bool, so a
        /// stored 0 reads False.
        /// </summary>
        private static string[] Items()
        {
            return Singleton<DataProviderService>.Instance.GetTable("select KPXM, HYFL_DM, JLDW, GG, DJ, YXBZ from IEDP_FP_CYKPXMSZ order by KPXM")
                .Rows.Cast<DataRow>().Select(r => string.Join("|", r["KPXM"], r["HYFL_DM"], r["JLDW"], r["GG"],
                    Convert.ToDecimal(r["DJ"]).ToString("0.00"), Convert.ToBoolean(r["YXBZ"]))).ToArray();
        }
    }
}
