/*
 * Exercises the data layer against the shared database: parameter updates that fail, the SQLite
 * functions the client registers, the EnterpriseInfo and SysInfo values, salted login and password
 * changes, the saved last login user, role menus, and the operation log. The constructor registers
 * at a new server before every test, so the taxpayer and point values are the same each time.
 * TimerSrvTests needs no database and stays outside the collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.LogServices;
using Xunit;

namespace PeldaLin.Tests
{
    [Collection("IEDP database")]
    public class DataTests
    {
        private readonly IedpDatabase db;

        public DataTests(IedpDatabase db)
        {
            this.db = db;
            db.RegisterAtANewServer();
        }

        [Fact]
        public void AParameterizedUpdateThatFailsGivesZeroAndIsLogged()
        {
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            // The parameter is created by the provider's own factory, so its type matches the
            // driver in use.
            IDbDataParameter csxh = dps.GetDbFactory().CreateParameter();
            csxh.ParameterName = "@p0";
            csxh.Value = "50007";
            // DbError is emptied first, so the single ErrMessage read afterwards belongs to this
            // insert.
            db.Exec("delete from DbError");

            // 50007 is already a parameter's key.
            Assert.Equal(0, dps.DoUpdateParameter("insert into IEDP_GGXX (CSXH) values (@p0)", new[] { csxh }));
            // A failing statement returns 0 instead of throwing, and the logged error text
            // includes the SQL.
            Assert.Contains("insert into IEDP_GGXX", dps.GetScalar("select ErrMessage from DbError").ToString());
        }

        [Fact]
        public void SqliteFunctionsOfTheClientAreRegistered()
        {
            // year, month, Format and iif are not built into SQLite; the client registers them.
            // iif returns its second argument for 1 and its third for 0, and Format with "yyyyMM"
            // joins the year and the two-digit month.
            DataTable t = Singleton<DataProviderService>.Instance.GetTable(
                "select year('2024-03-05') as y, month('2024-03-05') as m, Format('2024-03-05','yyyyMM') as f, iif(1,'a','b') as i1, iif(0,'a','b') as i0");
            Assert.Equal(2024L, Convert.ToInt64(t.Rows[0]["y"]));
            Assert.Equal(3L, Convert.ToInt64(t.Rows[0]["m"]));
            Assert.Equal("202403", t.Rows[0]["f"]);
            Assert.Equal("a", t.Rows[0]["i1"]);
            Assert.Equal("b", t.Rows[0]["i0"]);
        }

        [Fact]
        public void EnterpriseInfoLoadsTaxpayerInvoicingPointAndFlags()
        {
            // These values match the data that the registration in the constructor puts in place.
            Assert.Equal("11010100000001", EnterpriseInfo.CurrentNSRDZDAH);
            Assert.Equal("110101000000001", EnterpriseInfo.CurrentNSRSBH);
            Assert.Equal("北京测试商贸有限公司", EnterpriseInfo.CurrentKJYWRMC);
            Assert.Equal("北京市东城区测试路1号", EnterpriseInfo.CurrentKJYWRDZ);
            Assert.Equal("11010100000001001", EnterpriseInfo.CurrentKPDID);
            Assert.Equal("总部开票点", EnterpriseInfo.CurrentKPDMC);
            Assert.Equal("国家税务局东城分局", EnterpriseInfo.CurrentNSR_SWJG_MC_GS);
            Assert.Equal("地方税务局东城分局", EnterpriseInfo.CurrentNSR_SWJG_MC_DS);
            Assert.Equal("N", EnterpriseInfo.CurrentLXKJBZ);
            // Flags from PeldaLin.IEDP.Config (YjmsSection, operateSection).
            Assert.Equal("N", EnterpriseInfo.CurrentYJMS);
            Assert.Equal(1, EnterpriseInfo.CurrentPLSCTS);
            Assert.Equal("N", EnterpriseInfo.CurrentDrBZ);
            Assert.Equal("0", EnterpriseInfo.CurrentModuleBZ);
        }

        [Fact]
        public void SysInfoReadsDatabaseAndProgramVersions()
        {
            SysInfo.ResetInfos();
            Assert.Equal("100", SysInfo.DBVersionNo);
            Assert.Equal("1.00", SysInfo.ProductVersion);
            Assert.Equal("1.00", SysInfo.VersionNo);
            Assert.Equal(PeldaLin.IEDP.AppSections.DataBaseType.SQLite, SysInfo.DBType);
        }

        [Fact]
        public void LoginChecksTheSaltedPassword()
        {
            // The clerk is added with a password. Authentication returns 1 only for the right user
            // and password, and 0 for a wrong password or an unknown user. JudgePwdExit returns 0
            // once a password is set and 1 while it is NULL.
            db.AddClerk(501, "kpy501", "pass501", 20, EnterpriseInfo.CurrentKPDID);
            LogInService login = Singleton<LogInService>.Instance;

            Assert.Equal(1, login.Authentication(new User("kpy501", "pass501")));
            Assert.Equal(0, login.Authentication(new User("kpy501", "wrong")));
            Assert.Equal(0, login.Authentication(new User("nobody", "pass501")));
            Assert.Equal(0, login.JudgePwdExit(new User("kpy501", "pass501")));
        }

        [Fact]
        public void FirstLoginWithoutPasswordSetsOne()
        {
            db.AddClerk(502, "kpy502", null, 20, EnterpriseInfo.CurrentKPDID);
            LogInService login = Singleton<LogInService>.Instance;
            Assert.Equal(1, login.JudgePwdExit(new User("kpy502", null)));

            // The operator ID is set to this clerk's ID before ChangePass is called. msg is passed
            // by ref for the method's message.
            SysInfo.CurrentOperatorID = "502";
            string msg = null;
            Assert.True(login.ChangePass(new User("kpy502", "neu502"), ref msg));

            Assert.Equal(0, login.JudgePwdExit(new User("kpy502", null)));
            Assert.Equal(1, login.Authentication(new User("kpy502", "neu502")));
            // Once a password is set, an empty password no longer authenticates.
            Assert.Equal(0, login.Authentication(new User("kpy502", "")));
        }

        [Fact]
        public void LastLoginUserIsSavedToTheConfigFile()
        {
            LogInService login = Singleton<LogInService>.Instance;
            // Saving twice keeps only the last name. The check reads it both through
            // GetLastLoginUser and as an attribute in the config file.
            login.SaveLoginUser("kpy504");
            login.SaveLoginUser("kpy505");

            Assert.Equal("kpy505", login.GetLastLoginUser());
            string file = System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PeldaLin.IEDP.Config"));
            Assert.Contains("LastLoginUser=\"kpy505\"", file);
        }

        [Fact]
        public void MenuOfARoleHasItsTopModuleWithItsScreens()
        {
            // Roles "10" and "20" are the ones AddClerk uses. Top module 01000000, with screen
            // 01010000 in SubModule, is in role 10's menu and not in role 20's.
            List<Module> menu = Singleton<LogInService>.Instance.GetTOPModules("10");
            Module top = Assert.Single(menu, m => m.ModuleID == "01000000");
            Assert.Equal("系统管理", top.ModuleName);
            Assert.True(top.IsDispInVavBar);
            Assert.Equal("(&S)", top.MenuItemCaption);
            Assert.Contains(top.SubModule, screen => screen.ModuleID == "01010000");

            Assert.DoesNotContain(Singleton<LogInService>.Instance.GetTOPModules("20"), m => m.ModuleID == "01000000");
        }

        [Fact]
        public void WriteLogThenReadAndDeleteIt()
        {
            db.AddClerk(503, "kpy503", "pass503", 10, EnterpriseInfo.CurrentKPDID);
            // CurrentUser decides the Ticket value of the log row that is written, and the queries
            // select by it.
            Singleton<LogInService>.Instance.CurrentUser = new User("kpy503", "pass503");
            DateTime before = DateTime.Now.AddSeconds(-1);

            LogService.WriteLog(LogType.LOGTYPE_XT, "用户kpy503添加成功！");

            DataTable t = LogService.ReadLog("select * from IEDP_log where Ticket='kpy503'");
            DataRow row = Assert.Single(t.Rows.Cast<DataRow>());
            Assert.Equal("LOGTYPE_XT", row["type"]);
            Assert.Equal("用户kpy503添加成功！", row["Descript"]);
            Assert.Equal("11010100000001", row["NSRDZDAH"]);
            DateTime when = Convert.ToDateTime(row["OprDate"]);
            // The row's OprDate must fall within one second either side of the write.
            Assert.InRange(when, before, DateTime.Now.AddSeconds(1));

            // DeleteLogs takes a condition fragment that starts with "and".
            LogService.DeleteLogs("and Ticket='kpy503'");
            Assert.Empty(LogService.ReadLog("select * from IEDP_log where Ticket='kpy503'").Rows);
        }
    }

    /// <summary>
    /// Uses only TimerSrv's static clock and no database.
    /// </summary>
    public class TimerSrvTests
    {
        [Fact]
        public void ServerTimeRunsOnFromTheTimeSet()
        {
            DateTime server = new DateTime(2024, 1, 2, 3, 4, 5);
            TimerSrv.SetInitServerTime(server);
            DateTime now = TimerSrv.GetServerTime();
            Assert.True(now >= server && now < server.AddDays(1));

            // A later sync takes a new base: the time runs on from that call, not from the first.
            System.Threading.Thread.Sleep(400);
            TimerSrv.SetInitServerTime(server);
            // After the 400 ms sleep, a clock still running from the first set would already be at
            // least 400 ms past the base. Staying under 300 ms shows that the second call reset
            // the base.
            Assert.True(TimerSrv.GetServerTime() < server.AddMilliseconds(300));
        }
    }
}
