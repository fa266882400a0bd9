/*
 * Integration tests drive the messaging layer end to end. Each test builds a request with
 * OrgPackSrv.BuiTirPack, posts it over HTTP to a TaxServer started on loopback, and hands the
 * reply to OrgPackSrv.ProceByReturnTirPack, which returns success and a message; the tests then
 * check the database rows that follow. The constructor empties the tables the tests read, starts
 * the server and points the shared NetParamSection's DataServer at it, and Dispose puts the saved
 * value back and stops the server. Inputs such as the taxpayer number reach the requests through
 * static EnterpriseInfo values, so each test sets them before posting. The "IEDP database"
 * collection keeps these tests from running in parallel with other tests in that collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using OrgPackService;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Tax-bureau messaging: 028 envelopes built from the 023 BOs, posted by 027 to a TaxServer
    /// started for each test on a free loopback port (the config's DataServer points at it).
    /// </summary>
    [Collection("IEDP database")]
    public class MessagingTests : IDisposable
    {
        /// <summary>
        /// The database injected for the collection, used here only for raw SQL setup; this class
        /// neither creates nor disposes it.
        /// </summary>
        private readonly IedpDatabase db;
        private readonly TaxServer.TaxServer server;
        private readonly NetParamSection net;
        /// <summary>
        /// DataServer as it was before the test, restored in Dispose so the process-wide
        /// configuration does not keep pointing at a stopped server.
        /// </summary>
        private readonly string dataServer;

        public MessagingTests(IedpDatabase db)
        {
            this.db = db;
            // The database outlives each test, so these tables are emptied for a known start;
            // tables only some tests touch, such as IEDP_FP_HXKC and IEDP_KJYWR_ZC, are cleared
            // inside those tests.
            foreach (string table in new[] { "IEDP_ZC", "IEDP_Users", "IEDP_UserRole", "IEDP_KJYWRJCXX", "IEDP_SYSTEM_CS" })
                db.Exec("delete from " + table);

            server = IedpDatabase.StartTaxServer();

            // The section comes from the ApplicationCfg singleton, so changing DataServer affects
            // the whole process until Dispose restores it.
            net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataServer = net.DataServer;
            net.DataServer = server.Url;
        }

        public void Dispose()
        {
            net.DataServer = dataServer;
            server.Stop();
        }

        /// <summary>
        /// A full round trip: a null request from BuiTirPack fails the test with the builder's
        /// message, and so does a null reply. Otherwise it returns ProceByReturnTirPack's result
        /// and message, dropping the code. Only processing of a reply can make it return false.
        /// </summary>
        private static bool Post(string serviceId, object param, out string message)
        {
            string code;
            byte[] request = OrgPackSrv.BuiTirPack(serviceId, out message, param);
            Assert.True(request != null, message);
            byte[] reply = HttpNetProvider.SyncNetPost(request);
            Assert.NotNull(reply);
            return OrgPackSrv.ProceByReturnTirPack(reply, out code, out message);
        }

        /// <summary>
        /// The request gets an empty parameter, so the taxpayer number and registration code reach
        /// it only through these EnterpriseInfo statics, which stay set after the call.
        /// </summary>
        private static bool Register(string nsrsbh, string zcm, out string message)
        {
            EnterpriseInfo.CurrentNSRSBH = nsrsbh;
            EnterpriseInfo.CurrentZCM = zcm;
            return Post("WP01", "", out message);
        }

        /// <summary>
        /// Reads go through the application's DataProviderService singleton rather than the
        /// fixture.
        /// </summary>
        private static DataTable Table(string sql)
        {
            return Singleton<DataProviderService>.Instance.GetTable(sql);
        }

        [Fact]
        public void RegistrationRoundTripWritesTheInvoicingPoint()
        {
            string message;
            Assert.True(Register("110101000000001", "ZC0002-5C71", out message), message);

            // For taxpayer 110101000000001 and code ZC0002-5C71, the single row's KPDID
            // 11010100000001002 is its NSRDZDAH 11010100000001 followed by 002, and the same KPDID
            // is set as the current one.
            DataTable zc = Table("select NSRDZDAH,ZCM,KPDID,KPDMC from IEDP_ZC");
            Assert.Equal(1, zc.Rows.Count);
            Assert.Equal("11010100000001", zc.Rows[0]["NSRDZDAH"]);
            Assert.Equal("ZC0002-5C71", zc.Rows[0]["ZCM"]);
            Assert.Equal("11010100000001002", zc.Rows[0]["KPDID"]);
            Assert.Equal("一分店开票点", zc.Rows[0]["KPDMC"]);
            Assert.Equal("11010100000001002", EnterpriseInfo.CurrentKPDID);
        }

        [Fact]
        public void WrongRegistrationCodeIsRefusedWithTheServersMessage()
        {
            string message;
            // A rejected code makes processing return false with the server's text in message, and
            // no IEDP_ZC row is written.
            Assert.False(Register("110101000000001", "ZC0003-19D4", out message));

            Assert.Equal("注册码错误！", message);
            Assert.Equal(0, Table("select * from IEDP_ZC").Rows.Count);
        }

        [Fact]
        public void ClerkDownloadFillsTheUsersOfTheInvoicingPoint()
        {
            string message;
            Assert.True(Register("110101000000001", "ZC0001-8A3F", out message), message);
            // User 99 is planted on the registered point with role 20. After WP18 only the
            // server's two users remain and 99's role row is gone, which shows the download
            // replaces the point's users rather than adding to them.
            db.Exec("insert into IEDP_Users (ID,UserName,SSKPDID) values (99,'gone',@p0)", EnterpriseInfo.CurrentKPDID);
            db.Exec("insert into IEDP_UserRole (UserID,RoleID) values (99,20)");

            Assert.True(Post("WP18", "", out message), message);

            // Ordering by UserName puts admin in row 0 and kpy01 in row 1.
            DataTable users = Table("select u.UserName,u.Description,u.SSKPDID,r.RoleID from IEDP_Users u join IEDP_UserRole r on r.UserID=u.ID order by u.UserName");
            Assert.Equal(2, users.Rows.Count);
            Assert.Equal("admin", users.Rows[0]["UserName"]);
            Assert.Equal("系统管理员", users.Rows[0]["Description"]);
            Assert.Equal(10L, Convert.ToInt64(users.Rows[0]["RoleID"]));
            Assert.Equal("kpy01", users.Rows[1]["UserName"]);
            Assert.Equal(20L, Convert.ToInt64(users.Rows[1]["RoleID"]));
            Assert.Equal("11010100000001001", users.Rows[1]["SSKPDID"]);
            Assert.Equal(0, Table("select * from IEDP_UserRole where UserID=99").Rows.Count);
        }

        [Fact]
        public void UploadedClerkComesBackInTheDownload()
        {
            string message;
            // A different taxpayer and code from the other tests. The upload's "In" list carries
            // the description, user name and role that are asserted after the download.
            Assert.True(Register("110105000000002", "ZC0003-19D4", out message), message);
            Hashtable upload = new Hashtable();
            upload.Add("In", new List<string> { "收银员", "sy01", "sy01pw", "20", EnterpriseInfo.CurrentKPDID });

            Assert.True(Post("WP17", upload, out message), message);
            // Posting the same clerk again is refused with a message naming the account, which
            // shows the first upload was stored on the server before WP18 brings it back.
            Assert.False(Post("WP17", upload, out message));
            Assert.Equal("开票员账号sy01已存在！", message);
            Assert.True(Post("WP18", "", out message), message);

            DataTable users = Table("select u.Description,r.RoleID from IEDP_Users u join IEDP_UserRole r on r.UserID=u.ID where u.UserName='sy01'");
            Assert.Equal(1, users.Rows.Count);
            Assert.Equal("收银员", users.Rows[0]["Description"]);
            Assert.Equal(20L, Convert.ToInt64(users.Rows[0]["RoleID"]));
        }

        [Fact]
        public void TaxpayerInfoIsStoredAndTheNextSyncSendsItsTime()
        {
            // WP02 needs only the current NSRDZDAH. Its reply fills IEDP_KJYWRJCXX, sets
            // CurrentNSRSBH and stores a non-empty QYXXTBSJ.
            EnterpriseInfo.CurrentNSRDZDAH = "11010100000001";

            string message;
            Assert.True(Post("WP02", "", out message), message);

            DataTable info = Table("select NSRSBH,NSRMC,NSR_SWJG_MC_GS,NSR_SWJG_MC_DS from IEDP_KJYWRJCXX");
            Assert.Equal(1, info.Rows.Count);
            Assert.Equal("北京测试商贸有限公司", info.Rows[0]["NSRMC"]);
            Assert.Equal("国家税务局东城分局", info.Rows[0]["NSR_SWJG_MC_GS"]);
            Assert.Equal("地方税务局东城分局", info.Rows[0]["NSR_SWJG_MC_DS"]);
            Assert.Equal("110101000000001", EnterpriseInfo.CurrentNSRSBH);
            Assert.Equal(1, Table("select QYXXTBSJ from IEDP_SYSTEM_CS where QYXXTBSJ <> ''").Rows.Count);

            // The next request sends the stored sync time; unchanged since then, nothing is replaced.
            db.Exec("update IEDP_KJYWRJCXX set NSRMC='local'");
            Assert.True(Post("WP02", "", out message), message);
            Assert.Equal("local", Table("select NSRMC from IEDP_KJYWRJCXX").Rows[0]["NSRMC"]);
        }

        [Fact]
        public void ACancelledRangesDownloadWithNothingNewKeepsTheRangesHeld()
        {
            string message;
            Assert.True(Register("110101000000001", "ZC0001-8A3F", out message), message);
            // Cleared here because the constructor leaves this table alone. The single range row
            // runs from 00000001 to 00000005, so its count FS is 5.
            db.Exec("delete from IEDP_FP_HXKC");
            db.Exec("insert into IEDP_FP_HXKC (ID,NSRDZDAH,FPZL_DM,FP_DM,FS,FPQH,FPZH,RKRQ,HXYY_DM,SWJGLX,SCZT) values (7,@p0,'10101','111001771001',5,'00000001','00000005',datetime(),'10','0',1)",
                EnterpriseInfo.CurrentNSRDZDAH);
            // The time an earlier download stored: the server now sends only what changed since.
            db.Exec("insert into IEDP_SYSTEM_CS (JXTBSJ) values ('2026-01-01 00:00:00')");

            Assert.True(Post("WP16", "", out message), message);

            // The row is still there after a successful WP16, so an answer with nothing new
            // removes no held range.
            Assert.Equal(1, Table("select * from IEDP_FP_HXKC").Rows.Count);
        }

        [Fact]
        public void AServiceIdNoTypeDeclaresIsNotReportedAsProcessed()
        {
            string code, message;
            // An id with no handler, even with an empty payload, must give false rather than be
            // counted as processed.
            Assert.False(OrgPackSrv.DoBizServiceWithoutTrip("WP99", new byte[0], out code, out message));
        }

        [Fact]
        public void SymmetricEncoderDerivesTheWindowsKeyFromTheStoredPassword()
        {
            // The key password is looked up by the current NSRSBH, so the row and the current
            // value are set together before encoding.
            db.Exec("delete from IEDP_KJYWR_ZC");
            db.Exec("insert into IEDP_KJYWR_ZC (NSRSBH,SBMM) values ('110101000000009','PasswordGoesHere')");
            EnterpriseInfo.CurrentNSRSBH = "110101000000009";
            byte[] plain = Encoding.ASCII.GetBytes("<taxXML><NSRSBH>110101000000001</NSRSBH></taxXML>");

            // TripleDES/192 (PeldaLin.System.Config): CryptDeriveKey gives 97628A641949D99D… on
            // Windows for this password; this is the CBC encryption under that key and IV 00..07.
            byte[] cipher = (byte[])new SymmetricAlgEncode().Encode(plain);

            Assert.Equal("llH7idxQqmpIeQ2uYtkPFq7hnSPvMdqaosFN7rrOYYfjfWicI9/1eYpVOdYB0++tIDHlmwLIp60=", Convert.ToBase64String(cipher));
            // A fresh instance decodes back to the plain bytes, so Encode and Decode derive the
            // same key on their own from the stored password.
            Assert.Equal(plain, (byte[])new SymmetricAlgEncode().Decode(cipher));
        }
    }
}
