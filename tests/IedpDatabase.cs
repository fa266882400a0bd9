using System;
using System.Data.SQLite;
using System.IO;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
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
    /// run SQL and to add a taxpayer with its invoicing point, and a clerk.
    /// </summary>
    public class IedpDatabase
    {
        public string ConnectionString { get; private set; }

        public IedpDatabase()
        {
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
        /// Replaces the taxpayer (IEDP_KJYWRJCXX), its registration (IEDP_KJYWR_ZC) and invoicing
        /// point (IEDP_ZC), then reloads EnterpriseInfo from them.
        /// </summary>
        public void AddTaxpayer(string nsrdzdah, string nsrsbh, string nsrmc, string kpdid, string kpdmc, string lxkjbz = "N")
        {
            Exec("delete from IEDP_KJYWRJCXX");
            Exec("delete from IEDP_KJYWR_ZC");
            Exec("delete from IEDP_ZC");
            Exec("insert into IEDP_KJYWRJCXX (NSRDZDAH,NSRSBH,NSRMC,SCJYD_DZ,SCJYD_DH,NSR_SWJG_DM_GS,NSR_SWJG_MC_GS,NSR_SWJG_DM_DS,NSR_SWJG_MC_DS) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)",
                nsrdzdah, nsrsbh, nsrmc, "测试路1号", "010-12345678", "11101000000", "国税一分局", "21101000000", "地税一分局");
            Exec("insert into IEDP_KJYWR_ZC (NSRSBH,NSRMC,RZFS,RZZS,SBMM,LXKJBZ) values (@p0,@p1,'0','',@p0,@p2)", nsrsbh, nsrmc, lxkjbz);
            Exec("insert into IEDP_ZC (NSRDZDAH,ZCM,KPDID,KPDMC,SJKPDID,SJKPDMC) values (@p0,'ZCM001',@p1,@p2,'','')", nsrdzdah, kpdid, kpdmc);
            EnterpriseInfo.CurrentNSRDZDAH = null;
            EnterpriseInfo.ResetBizInfos();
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
