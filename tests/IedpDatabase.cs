using System;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PeldaLin.IEDP.BaseClasses;
using OrgPackService;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// Test fixture: every test class that touches the IEDP database joins this collection, so
    /// they run one after another on one database.
    /// </summary>
    [CollectionDefinition("IEDP database")]
    public class IedpDatabaseCollection : ICollectionFixture<IedpDatabase>
    {
    }

    /// <summary>
    /// Test fixture: a fresh Data\IDP.DB (the connection of PeldaLin.IEDP.Config), made once per
    /// run from the shipped IEDP.sql before EnterpriseInfo or SysInfo first read it; helpers to
    /// run SQL, to register the taxpayer's invoicing point at the TaxServer stand-in, and to add a clerk.
    /// </summary>
    public class IedpDatabase
    {
        public string ConnectionString { get; private set; }

        public IedpDatabase()
        {
            // System.Data.SQLite finds [SQLiteFunction] classes once, at its first use in the
            // process; the portal tests may have used SQLite before 007 was loaded.
            foreach (Type t in typeof(DataProviderService).Assembly.GetTypes())
                if (t.IsSubclassOf(typeof(SQLiteFunction)))
                    SQLiteFunction.RegisterFunction(t);
            ConnectionString = Singleton<DataProviderService>.Instance.GetConnectionString();
            string dbFile = new SQLiteConnectionStringBuilder(ConnectionString).DataSource;
            if (File.Exists(dbFile)) File.Delete(dbFile);
            if (!DataProviderService.CreateDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IEDP.sql")))
                throw new InvalidOperationException("IEDP.sql failed on " + dbFile);
        }

        /// <summary>Runs one statement; its values are given as @p0, @p1, ...</summary>
        public int Exec(string sql, params object[] values)
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Registers invoicing point ZC0001-8A3F of taxpayer 110101000000001 at the tax server that
        /// DataServer points at, as a new user does on a fresh install: the setup wizard's entry
        /// saved, WP01, WP02 and WP18; the login sync (FPManage.SyncJcxx); 同步库存 (WP30).
        /// </summary>
        public void Register()
        {
            foreach (string table in new[] { "IEDP_KJYWRJCXX", "IEDP_KJYWR_ZC", "IEDP_ZC", "IEDP_SYSTEM_CS" })
                Exec("delete from " + table);
            Exec("insert into IEDP_KJYWR_ZC (NSRSBH,NSRMC,RZFS,RZZS,SBMM,LXKJBZ) values ('110101000000001','北京测试商贸有限公司','0','','110101000000001','N')");
            EnterpriseInfo.CurrentNSRDZDAH = null;
            EnterpriseInfo.CurrentNSRSBH = "110101000000001";
            EnterpriseInfo.CurrentZCM = "ZC0001-8A3F";
            Post("WP01");
            Post("WP02");
            Post("WP18");
            EnterpriseInfo.ResetBizInfos();
            FPManage.SyncJcxx();
            Post("WP30");
        }

        /// <summary>Registers as Register does at a TaxServer of its own, stopped afterwards.</summary>
        public void RegisterAtANewServer()
        {
            NetParamSection net = Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            string dataServer = net.DataServer;
            TaxServer.TaxServer server = StartTaxServer();
            net.DataServer = server.Url;
            try
            {
                Register();
            }
            finally
            {
                net.DataServer = dataServer;
                server.Stop();
            }
        }

        /// <summary>Starts the TaxServer stand-in on a free loopback port.</summary>
        public static TaxServer.TaxServer StartTaxServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            TaxServer.TaxServer server = new TaxServer.TaxServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxpayers.xml"));
            server.Start();
            return server;
        }

        private static void Post(string serviceId)
        {
            string code, message;
            byte[] reply = HttpNetProvider.SyncNetPost(OrgPackSrv.BuiTirPack(serviceId, out message, ""));
            Assert.True(reply != null && OrgPackSrv.ProceByReturnTirPack(reply, out code, out message), serviceId + ": " + message);
        }

        /// <summary>Adds a clerk with a role; a null password is stored as NULL (first login).</summary>
        public void AddClerk(long id, string userName, string password, int roleId, string kpdid)
        {
            string salt = null, hash = null;
            if (password != null)
            {
                salt = LogInService.CreateSalt();
                hash = Singleton<LogInService>.Instance.Encrypt(password, salt);
            }
            Exec("delete from IEDP_Users where ID=@p0", id);
            Exec("delete from IEDP_UserRole where UserID=@p0", id);
            Exec("insert into IEDP_Users (ID,UserName,Description,Password,salt,login,SSKPDID) values (@p0,@p1,@p1,@p2,@p3,'N',@p4)",
                id, userName, hash, salt, kpdid);
            Exec("insert into IEDP_UserRole (UserID,RoleID) values (@p0,@p1)", id, roleId);
        }
    }
}
