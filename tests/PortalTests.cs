/*
 * Integration tests exercise the portal back end's BaseService and PacketManager against an
 * in-process PortalServer. PortalFixture is shared by every test in PortalTests. It builds a
 * SQLite database from TELLAFEN.sql in a fresh temp folder registered as DataDirectory, starts the
 * server on a free loopback port, and keeps a second free port on which nothing is started. It
 * also writes NetConf.cfg with the server's URL and resets NetParamsMananger. Each test logs in
 * through Login, which saves the net params, clears the cached user, logs in and puts the caller's
 * token in AppContext; the token-checked operations then act for that user. Server state and the
 * database persist across tests, so tests tag their own notices and messages with a Guid to find
 * them again.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml.Serialization;
using Entity;
using InternalServiceManager.Interface;
using InternalServiceManager.Service;
using InternalServiceManager.Service.BAL;
using PortalServer;
using RALNEZO.AppLib.Utility;
using Xunit;
using AppContext = RALNEZO.AppLib.WCF.ContextPropagation.AppContext;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;

namespace PeldaLin.Tests
{
    /// <summary>
    /// The portal back end: a local SQLite database made from 006's TELLAFEN.sql in a temp folder,
    /// the PortalServer stand-in on a free loopback port, and NetConf.cfg where 022 reads it.
    /// </summary>
    public class PortalFixture : IDisposable
    {
        /// <summary>
        /// The company number every login uses, also the content expected to remain in qyh.txt.
        /// </summary>
        public const string Qyh = "91330100TEST00001";

        private readonly HttpListener listener;
        private readonly string dataDir;

        public PortalFixture()
        {
            // A new folder per fixture keeps runs apart. Registering it as DataDirectory makes a
            // connection string that uses |DataDirectory| resolve here.
            dataDir = Path.Combine(Path.GetTempPath(), "portal-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDir);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(dataDir, "TELLAFEN.db")))
            {
                conn.Open();
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // The whole script runs as one command, which SQLite allows for several
                    // statements separated by semicolons.
                    cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TELLAFEN.sql"));
                    cmd.ExecuteNonQuery();
                }
            }

            Server = new PortalState(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "portal-data.xml"));
            // FreePort binds port 0 so the system picks an unused port, reads it, and releases it
            // for the server to take.
            int port = FreePort();
            ServerUrl = string.Format("http://127.0.0.1:{0}/", port);
            listener = PortalServer.Program.Start(Server, port);
            // A second freed port on which nothing is started, so connections to it are refused
            // and the offline paths can be tested.
            DeadUrl = string.Format("http://127.0.0.1:{0}/", FreePort());

            // NetConf.cfg in the ZQTCONF folder that NetParamsMananger reads (beside the base
            // directory), pointing at the stand-in.
            string confDir = Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')).FullName, "ZQTCONF");
            Directory.CreateDirectory(confDir);
            using (FileStream fs = new FileStream(Path.Combine(confDir, "NetConf.cfg"), FileMode.Create))
            {
                // Only ZTQServer is set; other NetParams fields keep their defaults.
                new XmlSerializer(typeof(NetParams)).Serialize(fs, new NetParams { ZTQServer = ServerUrl });
            }
            NetParamsMananger.Reset();
        }

        public PortalState Server { get; private set; }

        public string ServerUrl { get; private set; }

        /// <summary>
        /// A loopback address where nothing listens.
        /// </summary>
        public string DeadUrl { get; private set; }

        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            listener.Close();
            // Pooled connections would keep TELLAFEN.db open and block the delete. An IOException
            // that still occurs is ignored so a lingering handle does not fail the run.
            SQLiteConnection.ClearAllPools();
            try
            {
                Directory.Delete(dataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own BaseService while
    /// sharing the fixture's server and database.
    /// </summary>
    public class PortalTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture fx;
        private readonly BaseService service = new BaseService();

        public PortalTests(PortalFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// Points the network settings at the stand-in, logs in online and carries the user's
        /// token the way a client call does.
        /// </summary>
        private LoginInfo Login(string user, string pwd)
        {
            // Saving the server URL first undoes a DeadUrl left by an earlier test, and ClearUser
            // drops any user logged in before. The token is the MD5 of the lowercased user name
            // followed by the password, for example "admin" plus "admin123".
            Assert.True(service.SaveNetParams(new NetParams { ZTQServer = fx.ServerUrl }));
            BaseService.ClearUser();
            LoginInfo info = service.Login(PortalFixture.Qyh, user, pwd);
            AppContext.Current["UserToken"] = Cryptograph.GetMD5(user.ToLower() + pwd);
            return info;
        }

        [Fact]
        public void ACompanyWithoutANameIsRefusedAndItsNumberNotWritten()
        {
            // qyh.txt in the ZQTCONF folder beside the base directory, as SaveQyxx writes it.
            string file = Path.Combine(Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')).FullName, "ZQTCONF"), "qyh.txt");
            File.WriteAllText(file, PortalFixture.Qyh);

            // A name made only of a space is refused, and the file keeps the old number, so the
            // check runs before anything is written.
            Assert.False(service.SaveQyxx(new QYXX { QYH = "91330100TEST00002", QYMC = " " }));
            Assert.Equal(PortalFixture.Qyh, File.ReadAllText(file));
        }

        [Fact]
        public void OnlineLoginValidatesWithTheServerAndDownloadsTheUsers()
        {
            LoginInfo info = Login("admin", "admin123");

            Assert.True(info.Success);
            Assert.True(info.Online);
            Assert.Equal(1001, info.User.UserID);
            Assert.Equal("00", info.User.RoleID);
            // The session returned by the online login carries the TELLAFEN-SESSION entry.
            Assert.True(info.Session.ContainsKey("TELLAFEN-SESSION"));
            // YF06 brought the company's users into the local database.
            Assert.Contains(service.GetUserList(), u => u.UserName == "zhangsan" && u.RealName == "张三");
            Assert.Equal("admin", service.GetCurrentUser().UserName);
        }

        [Fact]
        public void WrongPasswordFailsOnlineAndOffline()
        {
            Login("admin", "admin123");

            // The first login stores the user locally. A wrong password then fails online, and
            // after switching to DeadUrl the local check fails too, with Online false.
            Assert.False(Login("admin", "wrong").Success);

            service.SaveNetParams(new NetParams { ZTQServer = fx.DeadUrl });
            BaseService.ClearUser();
            LoginInfo offline = service.Login(PortalFixture.Qyh, "admin", "wrong");
            Assert.False(offline.Success);
            Assert.False(offline.Online);
        }

        [Fact]
        public void LoginFallsBackToTheLocalUserWhenTheServerIsUnreachable()
        {
            Login("admin", "admin123");

            // The earlier online login left the user in the local database, and NetworkTest
            // returning false confirms the server is out of reach before the offline login.
            Assert.True(service.SaveNetParams(new NetParams { ZTQServer = fx.DeadUrl }));
            Assert.False(service.NetworkTest());
            BaseService.ClearUser();
            LoginInfo info = service.Login(PortalFixture.Qyh, "admin", "admin123");

            Assert.True(info.Success);
            Assert.False(info.Online);
            Assert.Equal(1001, info.User.UserID);
        }

        [Fact]
        public void OperationsRefuseACallerWithoutTheLoggedInUsersToken()
        {
            Login("admin", "admin123");
            // The token is replaced by one built from another password, so GetUserList must throw
            // a fault whose Detail names the operation.
            AppContext.Current["UserToken"] = Cryptograph.GetMD5("admin" + "other");

            FaultException<BaseServiceError> fault = Assert.Throws<FaultException<BaseServiceError>>(() => service.GetUserList());
            Assert.Equal("GetUserList", fault.Detail.Operation);
        }

        [Fact]
        public void AdminAddsUpdatesAndDeletesAUserWithTheServersAnswer()
        {
            Login("admin", "admin123");

            User user = new User { QYH = PortalFixture.Qyh, UserName = "lisi", Password = "ls123456", RealName = "李四", Email = "lisi@example.com", CellPhone = "13800000003" };
            // The second argument is the acting user's id, here 1001. The new user's id must come
            // after 1001 and 1002, which already exist.
            ReturnValue added = service.RegistUser(user, 1001);
            Assert.True(added.Success, added.Message);
            User stored = service.GetUserList().Single(u => u.UserName == "lisi");
            Assert.True(stored.UserID > 1002);

            // The same name again is refused locally.
            Assert.False(service.RegistUser(new User { QYH = PortalFixture.Qyh, UserName = "lisi", Password = "x" }, 1001).Success);

            stored.Email = "li.si@example.com";
            // The changed email is read back through GetUserList, so UpdateUser wrote it locally.
            service.UpdateUser(stored);
            Assert.Equal("li.si@example.com", service.GetUserList().Single(u => u.UserName == "lisi").Email);

            // The admin cannot delete himself: the server refuses and the local row stays.
            ReturnValue self = service.DeleteUser(1001);
            Assert.False(self.Success);
            Assert.Contains(service.GetUserList(), u => u.UserID == 1001);

            ReturnValue deleted = service.DeleteUser(stored.UserID);
            Assert.True(deleted.Success, deleted.Message);
            Assert.DoesNotContain(service.GetUserList(), u => u.UserName == "lisi");
            // The server no longer knows the user either.
            Assert.False(Login("lisi", "ls123456").Success);
        }

        [Fact]
        public void AUserWhoIsNotAdministratorCannotAddUsers()
        {
            Assert.True(Login("zhangsan", "zs123456").Success);

            // Here 1002 is the id of the user just logged in. The server's refusal text is
            // returned unchanged, and nothing is written locally.
            ReturnValue rv = service.RegistUser(new User { QYH = PortalFixture.Qyh, UserName = "wangwu", Password = "ww123456" }, 1002);

            Assert.False(rv.Success);
            Assert.Equal("没有添加用户的权限", rv.Message);
            Assert.DoesNotContain(service.GetUserList(), u => u.UserName == "wangwu");
        }

        [Fact]
        public void NoticesAreSyncedThenReadAndMarkedRead()
        {
            Login("admin", "admin123");
            // The Guid keeps the title unique, since notices published by earlier tests stay on
            // the server. The body holds markup and an ampersand that must come back unchanged
            // after the sync.
            string title = "缴税提醒" + Guid.NewGuid().ToString("N");
            fx.Server.PublishNotice(2, title, "示例税务机关", "<p>请按期申报 & 缴税。</p>", true);

            PacketManager.SyncInfomation(BaseService.QYH, 1001);
            // A second sync asks only for what came after the server's FKSJ: nothing twice.
            PacketManager.SyncInfomation(BaseService.QYH, 1001);

            long count;
            Assert.Contains(service.GetAllAnnoucements(1001, 1, 100, out count), i => i.Title == "门户系统上线公告");
            // Single fails if the second sync had stored the notice again.
            Infomation notice = service.GetLatestNotices(1001, 0, 100).Single(i => i.Title == title);
            Assert.True(notice.IsPop);
            Assert.False(notice.IsRead);

            Infomation detail = service.GetInfo(notice.ID);
            Assert.Equal("<p>请按期申报 & 缴税。</p>", detail.Body);
            Assert.Equal(2, detail.Type);

            // SetInfoRead takes the read state as a character, here 'Y'.
            service.SetInfoRead(notice.ID, 'Y');
            Assert.True(service.GetInfo(notice.ID).IsRead);
        }

        [Fact]
        public void NoticeListCountsOnlyTheUsersNotices()
        {
            Login("admin", "admin123");
            fx.Server.PublishNotice(2, "申报提醒", "示例税务机关", "<p>请按期申报。</p>", false);
            PacketManager.SyncInfomation(BaseService.QYH, 1001);

            long count;
            // The page size of 100 is larger than the user's notices, so count must equal the
            // number of notices returned.
            Assert.Equal(service.GetAllNotices(1001, 1, 100, out count).Count, count);
        }

        [Fact]
        public void ChatMessageIsSentAndTheAgentsReplySynced()
        {
            Login("admin", "admin123");
            PacketManager.SyncCustomService(BaseService.QYH, 1001);
            // The agents are ordered by ID because GetCustomServices gives no fixed order.
            Assert.Equal(new[] { "在线客服一", "在线客服二" }, service.GetCustomServices().OrderBy(c => c.ID).Select(c => c.Name));

            // The Guid in angle brackets makes the question unique and checks that the text
            // reaches the server without encoding.
            string question = "发票打印不出来 <" + Guid.NewGuid().ToString("N") + ">";
            ReturnValue sent = service.SendKFMessage(new CSMessage { UserID = 1001, CSID = 2, Content = question, CreateTime = DateTime.Now });
            Assert.True(sent.Success, sent.Message);
            // The server records each message as the user id, the agent id, and then the text
            // after ": ".
            Assert.Contains(fx.Server.ReceivedMessages(), m => m.StartsWith("1001 2 ") && m.EndsWith(": " + question));

            // The answer mixes an ampersand, quotes and a literal "&lt;" to check that the synced
            // reply is stored exactly as sent, neither decoded nor encoded.
            string answer = "请检查打印机 & \"驱动\"，HTML 里写 &lt; 表示 <";
            Assert.True(fx.Server.Reply(1001, 2, answer));
            PacketManager.SyncKFFeedback(1001);

            // The synced reply is the only unread message for user 1001 and agent 2, and
            // SetCSMsgRead brings the count back to 0.
            Assert.Equal(1, service.GetUnreadCSMsgCount(1001, 2));
            List<CSMessage> talk = service.GetCSMessages(1001, 2, DateTime.MinValue);
            CSMessage mine = talk.Single(m => m.Content == question);
            CSMessage reply = talk.Single(m => m.Content == answer);
            Assert.Equal(CSMessageType.User, mine.CSMessageType);
            Assert.Equal(CSMessageType.CustomService, reply.CSMessageType);
            Assert.Equal("在线客服二", reply.Name);

            service.SetCSMsgRead(1001, 2);
            Assert.Equal(0, service.GetUnreadCSMsgCount(1001, 2));
        }

        [Fact]
        public void MessageToAnUnknownAgentIsRefusedByTheServer()
        {
            Login("admin", "admin123");

            // Agent 99 does not exist on the server; its refusal text is passed back unchanged in
            // rv.Message.
            ReturnValue rv = service.SendKFMessage(new CSMessage { UserID = 1001, CSID = 99, Content = "hello", CreateTime = DateTime.Now });

            Assert.False(rv.Success);
            Assert.Equal("客服不存在", rv.Message);
        }

        [Fact]
        public void NetworkSettingsAreSavedAndTested()
        {
            Assert.True(service.SaveNetParams(new NetParams { ZTQServer = fx.ServerUrl, TimeOut = 3000 }));

            Assert.Equal(fx.ServerUrl, service.GetNetParams().ZTQServer);
            Assert.True(service.NetworkTest());
            // NetworkTestWithParam checks the address it is given. DeadUrl gives false even though
            // the saved address is reachable.
            Assert.False(service.NetworkTestWithParam(new NetParams { ZTQServer = fx.DeadUrl }));
            Assert.True(service.NetworkTestWithParam(new NetParams { ZTQServer = fx.ServerUrl }));
        }
    }
}
