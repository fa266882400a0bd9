/*
 * Checks the reference data and templates the client holds after login, and edits and uses a
 * template. The constructor starts a tax server, points DataServer at it, registers and adds clerk
 * admin/admin1, which OpenDesigner later signs in with. Some tests read the rows the login
 * download stored. Others build, post and process the WP14 and WP13 packs directly with
 * OrgPackService and HttpNetProvider. The designer tests open FPMBWH from the workbench, pick
 * toolbox items through a private mouse handler, answer FPFormula dialogs in the Ui.Answer
 * callback and then issue on the saved template with FPKJ. Dispose restores DataServer and deletes
 * the stored templates.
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
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Reference data and invoice templates of 017: the downloads after login (WP03/WP13/WP14) from
    /// the TaxServer stand-in, the template designer (FPMBWH with FPKJControl in design mode, the
    /// toolbox and FPFormula) opened from the workbench menu, and FPKJ issuing on the saved template.
    /// </summary>
    [Collection("IEDP database")]
    public class TemplateTests : IDisposable
    {
        private const string Kpd = "11010100000001001";
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        private readonly string dataServer;

        public TemplateTests(IedpDatabase db)
        {
            this.db = db;

            server = IedpDatabase.StartTaxServer();
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            net.DataServer = server.Url;
            db.Register();
            // These are the credentials OpenDesigner types into the login form.
            db.AddClerk(1, "admin", "admin1", 10, Kpd);
        }

        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
            // The next class downloads the template again, as on a fresh install.
            db.Exec("delete from IEDP_MB_WH");
            db.Exec("delete from IEDP_FP_MB_Client");
        }

        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        [Fact]
        public void SyncAfterLoginStoresTheQuotaTheDownloadedTemplateAndTheParameters()
        {
            Assert.True(FPManage.NetWorkisConnected);
            Assert.True(FPManage.Sync1);
            // One quota row for the taxpayer, holding the amounts the server sent.
            DataTable hd = Table("select SFLXKJ,LXKJZDFS,SCTS,MYKPXE,HZMYKPXE from IEDP_FP_HDXX where NSRDZDAH='11010100000001'");
            Assert.Equal(1, hd.Rows.Count);
            Assert.Equal(500000m, Convert.ToDecimal(hd.Rows[0]["MYKPXE"]));
            Assert.Equal(10L, Convert.ToInt64(hd.Rows[0]["SCTS"]));
            // Joins each template to its client copy and keeps only version 2, the version the
            // server sends.
            DataTable mb = Table("select w.MB_DM,w.BBH,w.MBXX,c.MB_ALL,c.C_BBH from IEDP_MB_WH w join IEDP_FP_MB_Client c on c.WH_ID=w.ID where w.BBH='2'");
            Assert.Equal(1, mb.Rows.Count);
            Assert.Equal("MB10101", mb.Rows[0]["MB_DM"]);
            Assert.StartsWith("{\"version\":\"2\"", mb.Rows[0]["MBXX"].ToString());
            Assert.Contains("<zdy><clazz>frame</clazz>", mb.Rows[0]["MB_ALL"].ToString());
            // FPKJ takes the newest valid version of the type's template.
            Assert.Equal(mb.Rows[0]["MB_ALL"], FPManage.GetMbAAByFpzl("10101", "5191"));
            // Parameter 90003 is stored with empty content but as exactly one row.
            Assert.Equal("", FPManage.GetCSNRByCSXH("90003"));
            Assert.Equal(1, Table("select * from IEDP_GGXX where CSXH='90003'").Rows.Count);
            // The stored template sync time is what the second WP13 download sends and leaves
            // unchanged.
            Assert.NotNull(Singleton<DataProviderService>.Instance.GetScalar("select MBTBSJ from IEDP_SYSTEM_CS"));
        }

        [Fact]
        public void AParameterTheServerSendsChangedIsUpdatedInItsRow()
        {
            string code, message;
            // Held from an earlier download, before the server changed it; no sync time yet asks for all.
            db.Exec("update IEDP_GGXX set CSNR='10101' where CSXH='90003'");
            db.Exec("update IEDP_SYSTEM_CS set GGXXTBSJ=null");

            // Builds the WP14 request, posts it and processes the answer; on failure the message
            // from processing is shown in the assertion.
            Assert.True(OrgPackService.OrgPackSrv.ProceByReturnTirPack(
                PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(OrgPackService.OrgPackSrv.BuiTirPack("WP14", out message, "")), out code, out message), message);

            // The changed value replaced the stale one in the same row instead of adding a second
            // row.
            Assert.Equal("", FPManage.GetCSNRByCSXH("90003"));
            Assert.Equal(1, Table("select * from IEDP_GGXX where CSXH='90003'").Rows.Count);
        }

        [Fact]
        public void ASecondTemplateDownloadSendsTheStoredTimeAndAddsNothing()
        {
            string code, message;
            // Read before the download so an unchanged value can be compared afterwards.
            object stored = Singleton<DataProviderService>.Instance.GetScalar("select MBTBSJ from IEDP_SYSTEM_CS");

            Assert.True(OrgPackService.OrgPackSrv.ProceByReturnTirPack(
                PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(OrgPackService.OrgPackSrv.BuiTirPack("WP13", out message, "")), out code, out message), message);

            // Still one template and one client copy after downloading again.
            Assert.Equal(1, Table("select * from IEDP_MB_WH").Rows.Count);
            Assert.Equal(1, Table("select * from IEDP_FP_MB_Client").Rows.Count);
            Assert.Equal(stored, Singleton<DataProviderService>.Instance.GetScalar("select MBTBSJ from IEDP_SYSTEM_CS"));
        }

        [Fact]
        public void AFieldAndAFormulaAddedInTheDesignerAreSavedAndUsedByFPKJ()
        {
            List<string> messages = new List<string>();
            string allCode = null, pmZdy = null, formulaShown = null, spacedShown = null;
            // Counts FPFormula dialogs: the first (count 0 before the increment) gets the formula
            // for 自定义项1, every later one the one for 自定义项2.
            int formulas = 0;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages, dialog =>
                {
                    FPFormula formula = dialog as FPFormula;
                    if (formula != null && formulas++ == 0)
                        SetFormula(formula, "自定义项1", "HJJE_XX*2");
                    else if (formula != null)
                        SetFormula(formula, "自定义项2", "(HJJE_XX) * 3");
                }))
                {
                    FPMBWH page = OpenDesigner();
                    FPKJControl designer = Ui.Find<FPKJControl>(page, "fpKJControl");
                    PickTool(designer, "标签");
                    PickTool(designer, "自定义项1");
                    Ui.Find<Button>(page, "btnFormula").PerformClick();
                    // a formula with spaces and parentheses around the element
                    PickTool(designer, "自定义项2");
                    Ui.Find<Button>(page, "btnFormula").PerformClick();
                    Ui.Find<Button>(page, "btnSave").PerformClick();
                    // FindForm returns the workbench OpenDesigner left open; closing it here is
                    // what releases it.
                    page.FindForm().Close();

                    DataRow saved = Table("select c.MB_ALL,c.PM_ZDY from IEDP_FP_MB_Client c join IEDP_MB_WH w on w.ID=c.WH_ID where w.BBH='2'").Rows[0];
                    allCode = saved["MB_ALL"].ToString();
                    pmZdy = saved["PM_ZDY"].ToString();

                    using (FPKJ fpkj = new FPKJ("10101", "", "5191"))
                    {
                        fpkj.Show();
                        // The issuing control is found by walking every nested control; Single
                        // requires exactly one.
                        FPKJControl face = Descendants(fpkj).OfType<FPKJControl>().Single();
                        Control sl = face.GetControls("SL").First(), dj = face.GetControls("DJ").First();
                        // With quantity 2 and price 50 the asserted results are 200 and 300, the
                        // total of 100 times 2 and 3, the second read through spaces and
                        // parentheses.
                        sl.Text = "2";
                        dj.Text = "50";
                        formulaShown = face.GetControls("ZDYXM_1").Single().Text;
                        spacedShown = face.GetControls("ZDYXM_2").Single().Text;
                    }
                }
            });
            Assert.Contains("模板保存成功！", messages);
            Assert.Contains("<Label1><clazz>label</clazz>", allCode);
            Assert.Contains("<ZDYXM_1><clazz>input</clazz>", allCode);
            // The formula is saved beside the element it belongs to.
            Assert.Contains("<DataElement>ZDYXM_1</DataElement><formula>HJJE_XX*2</formula>", allCode);
            // The new field is also listed in the template's PM_ZDY text.
            Assert.Contains("name=\"ZDYXM_1\"", pmZdy);
            Assert.Equal("200", formulaShown);
            Assert.Equal("300", spacedShown);
        }

        [Fact]
        public void AFormulaThatFPFormulaRefusesIsNotSaved()
        {
            List<string> messages = new List<string>();
            bool handled = false, stayedOpen = false;
            string allCode = null;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages, dialog =>
                {
                    FPFormula formula = dialog as FPFormula;
                    if (formula == null || handled)
                        return;
                    handled = true;
                    // Outside the timer's tick, so that the check's message box is answered.
                    formula.BeginInvoke((MethodInvoker)(() =>
                    {
                        SetFormula(formula, "金额", "SUM(SL)");
                        // The dialog must still be open after the refused formula; an accepted one
                        // closes it.
                        stayedOpen = formula.Visible;
                        SetFormula(formula, "金额", "SL*DJ");
                    }));
                }))
                {
                    FPMBWH page = OpenDesigner();
                    // No tool is picked first, so the formula button works on what the designer
                    // has selected when it opens.
                    Ui.Find<Button>(page, "btnFormula").PerformClick();
                    Ui.Find<Button>(page, "btnSave").PerformClick();
                    page.FindForm().Close();
                    allCode = Table("select c.MB_ALL from IEDP_FP_MB_Client c join IEDP_MB_WH w on w.ID=c.WH_ID where w.BBH='2'").Rows[0][0].ToString();
                }
            });
            // The refusal text is collected first and the save message last.
            Assert.Contains("表格的列不支持聚合函数", messages);
            Assert.Equal("模板保存成功！", messages.Last());
            Assert.True(stayedOpen);
            Assert.DoesNotContain("SUM(SL)", allCode);
            // The amount column keeps its element JE and nothing of the refused formula.
            Assert.Contains("<DataElement4CELL>JE</DataElement4CELL>", allCode);
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            // Depth-first, each control before its children, over every nested level.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c))
                    yield return d;
            }
        }

        /// <summary>Opens 发票模板维护 from the workbench menu and returns its page.</summary>
        private static FPMBWH OpenDesigner()
        {
            // The login form is disposed once the click is done; the workbench is left open and
            // the caller closes it through the returned page.
            using (PeldaLin.IEDP.Client.LoginForm login = new PeldaLin.IEDP.Client.LoginForm())
            {
                login.Show();
                Ui.Find<TextBox>(login, "txtUserName").Text = "admin";
                Ui.Find<TextBox>(login, "txtPassword").Text = "admin1";
                Ui.Find<Button>(login, "btnLogin").PerformClick();
            }
            EdpWorkbench workbench = new EdpWorkbench();
            workbench.WindowState = FormWindowState.Normal;
            workbench.Show();
            ToolStripMenuItem invoices = workbench.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "发票管理(&F)");
            invoices.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "发票模板维护(&T)").PerformClick();
            TabControl pages = Ui.Find<TabControl>(workbench, "tabModules");
            // The menu click opens the designer as the selected tab, with the page as its first
            // control.
            return (FPMBWH)pages.SelectedTab.Controls[0];
        }

        /// <summary>Double-clicks a tool of the designer's toolbox.</summary>
        private static void PickTool(FPKJControl designer, string tool)
        {
            FPDesignerToolBox toolbox = designer.Controls.OfType<FPDesignerToolBox>().Single();
            ListBox list = Ui.Find<ListBox>(toolbox, "toolbox");
            // FindIndex gives -1 for a missing tool, and GetItemRectangle then throws
            // ArgumentOutOfRangeException.
            int index = list.Items.Cast<System.Drawing.Design.ToolboxItem>().ToList().FindIndex(i => i.DisplayName == tool);
            System.Drawing.Rectangle r = list.GetItemRectangle(index);
            // A left button press with two clicks at a point 5 pixels inside the item stands for
            // the double-click on that item.
            typeof(FPDesignerToolBox).GetMethod("list_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(toolbox, new object[] { list, new MouseEventArgs(MouseButtons.Left, 2, r.X + 5, r.Y + 5, 0) });
        }

        /// <summary>In the formula editor: picks the item, types the formula and closes.</summary>
        private static void SetFormula(FPFormula formula, string item, string text)
        {
            TreeView tree = Ui.Find<TreeView>(formula, "tvItems");
            // Only the children of the top-level nodes are searched, and the item must be there
            // exactly once.
            TreeNode node = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == item);
            // The node is assigned only when it is not already selected.
            if (tree.SelectedNode != node)
                tree.SelectedNode = node;
            // Find searches all nested controls for the formula box.
            formula.Controls.Find("tbxFormula", true).Single().Text = text;
            Ui.Find<Button>(formula, "btnOK").PerformClick();
        }
    }
}
