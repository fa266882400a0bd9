/*
 * Saves contracts through the HTXX form on the UI thread, twice: once while nothing listens at
 * DataServer and once after the server is started, and then checks the rows in IEDP_FP_HTWH. The
 * constructor registers at a new server, empties the contract table, reserves a free local port,
 * creates a TaxServer on it without starting it, and points DataServer at that server. Dispose
 * restores DataServer, stops the server and empties the table again, because the database is
 * shared with the rest of the collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Contracts (017 HTXX): saved locally while the tax server can't be reached, then sent (WP33)
    /// with the next save once it can, and the server's list downloaded (WP34).
    /// </summary>
    [Collection("IEDP database")]
    public class ContractTests : IDisposable
    {
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        private readonly string dataServer;
        private readonly int port;

        public ContractTests(IedpDatabase db)
        {
            this.db = db;
            db.RegisterAtANewServer();
            db.Exec("delete from IEDP_FP_HTWH");

            // Port 0 makes the operating system choose a free port. The listener is stopped at
            // once so that TaxServer can bind the same port later.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The server is created but not started. The first save therefore finds nothing
            // listening and keeps the contract locally.
            server = new TaxServer.TaxServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxpayers.xml"));
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            net.DataServer = server.Url;
        }

        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
            db.Exec("delete from IEDP_FP_HTWH");
        }

        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        /// <summary>
        /// Fills every field the form needs and clicks save. It must run on the Ui thread under
        /// Ui.Answer, because saving shows a message box.
        /// </summary>
        private static void Save(string htbh, string fkdwmc)
        {
            using (HTXX form = new HTXX())
            {
                form.Show();
                ((DevExpress.XtraEditors.ImageComboBoxEdit)form.Controls.Find("cmbHYFL", true).Single()).SelectedIndex = 0;
                form.Controls.Find("txtHTBH", true).Single().Text = htbh;
                form.Controls.Find("txtHTSM", true).Single().Text = "代理服务合同";
                form.Controls.Find("txtFKDWMC", true).Single().Text = fkdwmc;
                form.Controls.Find("txtFKDWSBH", true).Single().Text = "110108000000009";
                form.Controls.Find("cmbQYSJ", true).Single().Text = "2024-05-01";
                form.Controls.Find("txtHTJE", true).Single().Text = "12000.5";
                form.Controls.Find("cmbLYSJ", true).Single().Text = "12";
                Ui.Find<Button>(form, "btnSave").PerformClick();
            }
        }

        [Fact]
        public void AContractSavedOfflineIsSentWithTheNextSave()
        {
            List<string> messages = new List<string>();
            DataTable offline = null;
            Ui.Run(() =>
            {
                using (Ui.Answer(messages))
                {
                    Save("HT-001", "北京示范科技有限公司");
                    // A snapshot taken while offline: one row with no XH and SCBZ false.
                    offline = Table("select HTBH,XH,SCBZ from IEDP_FP_HTWH");
                    // Starting the server between the two saves is what lets the second save send
                    // both contracts.
                    server.Start();
                    Save("HT-002", "北京测试商贸有限公司");
                }
            });

            Assert.Equal(1, offline.Rows.Count);
            Assert.Equal(DBNull.Value, offline.Rows[0]["XH"]);
            Assert.Equal(false, offline.Rows[0]["SCBZ"]);
            Assert.Equal(2, messages.Count(m => m == "合同信息保存成功"));
            DataTable sent = Table("select HTBH,XH,SCBZ,ZFBZ,FKDWMC,HTJE,LYSJ from IEDP_FP_HTWH order by HTBH");
            Assert.Equal(new[] { "HT-001", "HT-002" }, sent.Rows.Cast<DataRow>().Select(r => r["HTBH"].ToString()));
            // After the second save, HT-001 holds XH "2" and HT-002 holds XH "1". Both are marked
            // as sent, and neither is marked void.
            Assert.Equal(new[] { "2", "1" }, sent.Rows.Cast<DataRow>().Select(r => r["XH"].ToString()));
            Assert.All(sent.Rows.Cast<DataRow>(), r => Assert.Equal(true, r["SCBZ"]));
            Assert.All(sent.Rows.Cast<DataRow>(), r => Assert.Equal(false, r["ZFBZ"]));
            Assert.Equal("北京示范科技有限公司", sent.Rows[0]["FKDWMC"]);
            // The amount typed as "12000.5" is read back as the decimal 12000.5.
            Assert.Equal(12000.5m, Convert.ToDecimal(sent.Rows[0]["HTJE"]));
            Assert.Equal("12", sent.Rows[0]["LYSJ"]);
        }
    }
}
