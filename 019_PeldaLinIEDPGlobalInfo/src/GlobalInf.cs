/*
 * Holds process-wide state in static classes. TimerSrv keeps a server clock from a base time plus
 * the ticks counted since. EnterpriseInfo keeps one taxpayer record and its flags, loaded from
 * database tables and application config. SysInfo keeps version numbers, the database type and the
 * current operator. Each static constructor runs its Reset method on first access, and that method
 * can be called again to reload. SaveYjmsBz and GetBz read and write the YjmsSection and
 * operateSection config sections behind these classes, and two EnterpriseInfo setters write
 * through to config and raise YjmsChanged.
 */
using System;
using System.Collections.Generic;
using PeldaLin.IEDP.BaseClasses;
using System.Configuration;
using RALNEZO.CyriMex.HostContext;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.AppConfigService;
namespace PeldaLin.IEDP.GlobalInfo
{
    //服务器相关信息
    public static class TimerSrv
    {
        /// <summary>
        /// Stays null until SetInitServerTime is called, and GetServerTime returns
        /// DateTime.MinValue while it is null.
        /// </summary>
        private static DateTime? _initserverTime;
        /// <summary>
        /// Tick count taken when the base time was set. GetServerTime subtracts it from the current
        /// count to get the elapsed milliseconds.
        /// </summary>
        private static uint _initretrvel;
        // Milliseconds since system start, as kernel32 GetTickCount gives them (also under Mono).
        private static uint GetTickCount()
        {
            // The cast keeps the bit pattern. Once Environment.TickCount goes negative (after
            // about 24.9 days), the result is a large uint, so the value runs from 0 to 2^32-1 and
            // then wraps to 0.
            return (uint)Environment.TickCount;
        }
        static TimerSrv()
        {            
            // Runs once, on first access to TimerSrv; each SetInitServerTime takes a new base count.
            _initretrvel = GetTickCount();
        }
        /// <summary>
        /// Sets the server's time as the base. Later reads add the ticks counted since this call.
        /// </summary>
        public static void SetInitServerTime(DateTime val)
        {            
            _initserverTime = val;
            // The base time and base tick are set together. Without this reset, the time would be
            // offset by all ticks since the type was first used.
            _initretrvel = GetTickCount();
        }
        public static DateTime GetServerTime()
        {
            // The subtraction is unsigned, so in C#'s default unchecked context it survives one
            // wrap. For example, base 4294967000 and now 296 give 592 ms. Intervals of 2^32 ms
            // (about 49.7 days) or more come out too short.
            if (_initserverTime.HasValue)
                return _initserverTime.Value.AddMilliseconds(GetTickCount() - _initretrvel);
            else
                return DateTime.MinValue;
        }
    }
    //企业税务相关信息
    public static class EnterpriseInfo
    {
        //企业信息
        private static string currentNSRDZDAH = null;
        //纳税人名称
        private static string currentKJYWRMC = null;
        //生产经验地址
        private static string currentKJYWRDZ = null;
        //生产经验电话
        private static string currentLXDH = null;
        //邮政编码
        private static string currentYZBM = null;
        //开户银行
        private static string currentKHYH = null;
        //银行账号
        private static string currentYHZH = null;
        //主管税务机关(市区县 国税机关代码)
        private static string currentZGSWJG_DM_GS = null;
        //主管税务机关(市区县 地税机关代码)
        private static string currentZGSWJG_DM_DS = null;
        //主管税务机关名称
        private static string currentZGSWJG_MC = null;
        //会计核算类型
        private static string currentKJYWRLX_DM = null;
        //行政区划
        private static string currentXZQH_DM = null;
        //会员代码
        private static string currentHY_DM = null;
        //经济类型
        private static string currentJJLX_DM = null;
        //纳税人识别号（现为组织机构代码）
        private static string currentNSRSBH = null;
        //税务登记号
        private static string currentSWDJZHM = null;
        //法定代表人姓名
        private static string currentFDDBRXM = null;
        //广电广告标志
        private static char currentGDGGBZ = 'N';
        //国税机关代码
        private static string currentNSR_SWJG_DM_GS = null;
        //地税机关代码
        private static string currentNSR_SWJG_DM_DS = null;
        //国税机关名称
        private static string currentNSR_SWJG_MC_GS = null;
        //地税机关名称
        private static string currentNSR_SWJG_MC_DS = null;
        //离线开具标志
        private static string currentLXKJBZ = null;
        //邮寄模式标志
        private static string currentYJMS = null;
        private static int currentPLSCTS =1;
        //ukey标志
        private static string currentUkeyBZ = null;
        //安全日志标志
        private static string currentLOGBZ = null;
        //是否正常
        private static bool currentZC = true;
        //外包服务标志
        private static string currentDrBZ = null;
        //模块标志
        private static string currentModuleBZ = null;
        //CA标志
        private static string currentCABZ = null;
        //系统上下文
        private static IHostContext iHostContext = null;
        //同步时间
        private static DateTime tbsj = DateTime.Now;
        //上级开票点ID
        private static string currentSJKPDID = null;
        //上级开票点名称
        private static string currentSJKPDMC = null;
         //开票点ID
        private static string currentKPDID = null;
        //开票点名称
        private static string currentKPDMC = null;
        //终端别名
        private static string currentZCM = null;
        //服务器
        private static string currentHZBH = null;

        #region 事件
        /// <summary>
        /// Custom accessors replace the compiler-generated ones, so handlers are added and removed
        /// without a lock. Both CurrentYJMS and CurrentPLSCTS raise this one event.
        /// </summary>
        public static event EventHandler YjmsChanged
        {
            add
            {
                // Read the current delegate list once. The loop below retries if another thread
                // changed it in the meantime.
                EventHandler currentHandler = _YjmsChanged;
                EventHandler expected;
                do
                {
                    expected = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(expected, value);
                    // The combined delegate is stored only if the field still holds the list it
                    // was built from. Otherwise CompareExchange returns the newer list, and the
                    // loop rebuilds from it, so no concurrent add is lost.
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _YjmsChanged, newHandler, expected);
                } while (currentHandler != expected);
            }
            remove
            {
                EventHandler currentHandler = _YjmsChanged;
                EventHandler expected;
                do
                {
                    expected = currentHandler;
                    // Delegate.Remove returns the list unchanged when the handler is absent, so
                    // removing a handler that was never added is harmless.
                    EventHandler newHandler = (EventHandler)Delegate.Remove(expected, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _YjmsChanged, newHandler, expected);
                } while (currentHandler != expected);
            }
        }
        /// <summary>
        /// Backing delegate for YjmsChanged. It is null when no handler is attached.
        /// </summary>
        private static EventHandler _YjmsChanged;
        #endregion

        /// <summary>
        /// Runs ResetBizInfos on first access to any EnterpriseInfo member, so the first access
        /// queries the database. If that query or the config reads throw, the type fails to
        /// initialize.
        /// </summary>
        static EnterpriseInfo()
        {
            ResetBizInfos();
        }
        /// <summary>
        /// Reloads the taxpayer record and its flags. The batch count is read first; the record's
        /// fields come from the first row of IEDP_KJYWRJCXX; the offline flag, mail mode, config
        /// flags and point IDs are refreshed whether or not a row was found.
        /// </summary>
        public static void ResetBizInfos()
        {
            // Read from YjmsSection before the query. GetPLSCTS raises values below 1 to 1, so
            // this field is at least 1 after a reset.
            currentPLSCTS = Singleton<SaveYjmsBz>.Instance.GetPLSCTS();
            //{对于服务器端，就存储一条客户开票基础信息}
            string sql = "SELECT * FROM IEDP_KJYWRJCXX";
            // On the first reset currentNSRDZDAH is null, so all rows are queried and the first
            // one is used. That row's NSRDZDAH is then kept, so later resets select it by key.
            // Single quotes are doubled so the value stays inside the SQL literal.
            if (!string.IsNullOrEmpty(currentNSRDZDAH))
                sql += " where NSRDZDAH='" + currentNSRDZDAH.ToString().Replace("'", "''") + "'";
            DataProveder.Service.DataProviderService dService = Singleton<DataProveder.Service.DataProviderService>.Instance;
            System.Data.DataSet ds =dService.QueryData(sql);
            // Only row 0 is read. If several rows match, the rest are ignored.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Name, address, phone and authority fields are trimmed, but NSRDZDAH and NSRSBH
                // are kept exactly as stored.
                currentNSRDZDAH = ds.Tables[0].Rows[0]["NSRDZDAH"].ToString();
                currentNSRSBH = ds.Tables[0].Rows[0]["NSRSBH"].ToString();
                currentKJYWRMC = ds.Tables[0].Rows[0]["NSRMC"].ToString().Trim();
                currentKJYWRDZ = ds.Tables[0].Rows[0]["SCJYD_DZ"].ToString().Trim();
                currentLXDH = ds.Tables[0].Rows[0]["SCJYD_DH"].ToString().Trim();
                currentNSR_SWJG_DM_DS = ds.Tables[0].Rows[0]["NSR_SWJG_DM_DS"].ToString().Trim();
                currentNSR_SWJG_DM_GS = ds.Tables[0].Rows[0]["NSR_SWJG_DM_GS"].ToString().Trim();
                currentNSR_SWJG_MC_GS = ds.Tables[0].Rows[0]["NSR_SWJG_MC_GS"].ToString().Trim();
                currentNSR_SWJG_MC_DS = ds.Tables[0].Rows[0]["NSR_SWJG_MC_DS"].ToString().Trim();
                currentLXKJBZ = GetLXKJBZ();
                // The field is assigned directly rather than through CurrentYJMS, so a reset
                // neither writes the value back to config nor raises YjmsChanged.
                currentYJMS = Singleton<SaveYjmsBz>.Instance.GetYjmsBz();
                string[] configit = Singleton<GetBz>.Instance.GetCfgBz();
                // GetCfgBz returns either null or a five-element array in the order LOG, Ukey, Dr,
                // Module, CA. The indices 0 to 4 below depend on that order. When operateSection
                // is missing, the five flags keep their earlier values.
                if (configit != null && configit.Length > 0)
                {
                    CurrentLOGBZ = configit[0];
                    CurrentUkeyBZ = configit[1];
                    CurrentDrBZ = configit[2];
                    CurrentModuleBZ = configit[3];
                    CurrentCABZ = configit[4];
                }
                // Always four elements. Each is null when IEDP_ZC has no rows, which clears any
                // earlier point IDs and names.
                string[] str = GetKPDXXFromZCB();
                currentKPDID = str[0];
                currentKPDMC = str[1];
                currentSJKPDID = str[2];
                currentSJKPDMC = str[3];
            }
            else
            {
                // No matching row: the taxpayer fields keep whatever values they held before. The
                // rest is refreshed the same way as in the row branch.
                currentLXKJBZ = GetLXKJBZ();
                currentYJMS = Singleton<SaveYjmsBz>.Instance.GetYjmsBz();
                string[] configit = Singleton<GetBz>.Instance.GetCfgBz();
                if (configit != null && configit.Length > 0)
                {
                    CurrentLOGBZ = configit[0];
                    CurrentUkeyBZ = configit[1];
                    CurrentDrBZ = configit[2];
                    CurrentModuleBZ = configit[3];
                    CurrentCABZ = configit[4];
                }
                string[] str = GetKPDXXFromZCB();
                currentKPDID = str[0];
                currentKPDMC = str[1];
                currentSJKPDID = str[2];
                currentSJKPDMC = str[3];
            }
        }
        #region  模块开关标志
        public static string CurrentModuleBZ
        {
            get { return currentModuleBZ; }
            set { currentModuleBZ = value; }
        }
        public static string CurrentCABZ
        {
            get { return currentCABZ; }
            set { currentCABZ = value; }
        }
        public static bool CurrentZC
        {
            get { return currentZC; }
            set { currentZC = value; }
        }
        #endregion
        #region  外包服务标志
        public static string CurrentDrBZ
        {
            get { return currentDrBZ; }
            set { currentDrBZ = value; }
        }
        #endregion
        #region  ukey唯一标志
        public static string CurrentUkeyBZ
        {
            get { return currentUkeyBZ; }
            set { currentUkeyBZ = value; }
        }
        #endregion
        #region  安全日志标志
        public static string CurrentLOGBZ
        {
            get { return currentLOGBZ; }
            set { currentLOGBZ = value; }
        }
        #endregion


        #region 远程配置=>系统上下文
        /// <summary>
        /// 系统上下文
        /// </summary>
        public static IHostContext IHostContext
        {
            get { return EnterpriseInfo.iHostContext; }
            set { EnterpriseInfo.iHostContext = value; }
        }
        #endregion


        //邮寄标志(auto,check,check模式才需要提交申请)
        public static string CurrentYJMS
        {
            get { return currentYJMS; }
            set
            {
                // An equal value returns early, so setting the same mode twice neither saves nor
                // raises the event. The string comparison is by value and case-sensitive.
                if (CurrentYJMS == value) return;
                currentYJMS = value;
                // The value is persisted before handlers run, so handlers that re-read config see
                // the new mode.
                Singleton<SaveYjmsBz>.Instance.SaveYjms(value);
                // Sender and arguments are both null. Handlers must read CurrentYJMS or
                // CurrentPLSCTS themselves to learn what changed.
                if (_YjmsChanged != null) _YjmsChanged(null, null);
            }
        }

        //邮寄批次
        public static int CurrentPLSCTS
        {
            get { return currentPLSCTS; }
            set
            {
                // The same pattern as CurrentYJMS: no-op on an equal value, otherwise persist,
                // then notify. Values below 1 are not rejected here, although GetPLSCTS reads them
                // back as 1.
                if (currentPLSCTS == value) return;
                currentPLSCTS = value;
                Singleton<SaveYjmsBz>.Instance.SavePLSCTS(value);
                if (_YjmsChanged != null) _YjmsChanged(null, null);
            }
        }

        //同步时间
        public static DateTime Tbsj
        {
            get { return tbsj; }
            set { tbsj = value; }
        }

        //离线开具标志
        public static string CurrentLXKJBZ
        {
            get { return currentLXKJBZ; }
            set
            {
                currentLXKJBZ = value;
            }
        }

        public static string CurrentNSR_SWJG_DM_DS
        {
            get { return currentNSR_SWJG_DM_DS; }
            set
            {
                currentNSR_SWJG_DM_DS = value;
            }
        }
        public static string CurrentNSR_SWJG_DM_GS
        {
            get { return currentNSR_SWJG_DM_GS; }
            set
            {
                currentNSR_SWJG_DM_GS = value;
            }
        }
        public static string CurrentNSR_SWJG_MC_DS
        {
            get { return currentNSR_SWJG_MC_DS; }
            set { currentNSR_SWJG_MC_DS = value; }
        }

        public static string CurrentNSR_SWJG_MC_GS
        {
            get { return currentNSR_SWJG_MC_GS; }
            set { currentNSR_SWJG_MC_GS = value; }
        }

        //上级开票点ID
        public static string CurrentSJKPDID
        {
            get { return currentSJKPDID; }
            set { currentSJKPDID = value; }
        }

        //上级开票点名称
        public static string CurrentSJKPDMC
        {
            get { return currentSJKPDMC; }
            set { currentSJKPDMC = value; }
        }

        //开票点ID
        public static string CurrentKPDID
        {
            get { return currentKPDID; }
            set { currentKPDID = value; }
        }

        //开票点名称
        public static string CurrentKPDMC
        {
            get { return currentKPDMC; }
            set { currentKPDMC = value; }
        }

        public static string CurrentZCM
        {
            get { return currentZCM; }
            set { currentZCM = value; }
        }

        public static string CurrentKHYH
        {
            get { return currentKHYH; }
            set { currentKHYH = value; }
        }

        public static string CurrentYHZH
        {
            get { return currentYHZH; }
            set { currentYHZH = value; }
        }

        public static string CurrentHZBH
        {
            get { return currentHZBH; }
            set { currentHZBH = value; }
        }
        public static string GetLXKJBZ()
        {
            // Reads only the first row and first column. An empty table gives an empty string, not
            // null.
            string sql = "SELECT LXKJBZ FROM IEDP_KJYWR_ZC";
            DataProveder.Service.DataProviderService dService = Singleton<DataProveder.Service.DataProviderService>.Instance;
            System.Data.DataSet ds = dService.QueryData(sql);
            // Expects QueryData to return a DataSet with at least one table. A null result or a
            // missing table throws here before the row check.
            if (ds.Tables[0].Rows.Count == 0)
                return "";

            return ds.Tables[0].Rows[0][0].ToString();
        }

        public static string[] GetKPDXXFromZCB()
        {
            string[] strValue = new string[4];
            //{自助开票}
            string sql = "SELECT * FROM IEDP_ZC";
            // A new DataProviderService is created here, while the other queries in this class use
            // the Singleton instance.
            DataProveder.Service.DataProviderService dService = new DataProveder.Service.DataProviderService();
            System.Data.DataSet ds = dService.QueryData(sql);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                strValue[0] = ds.Tables[0].Rows[0]["KPDID"].ToString();
                strValue[1] = ds.Tables[0].Rows[0]["KPDMC"].ToString();
                strValue[2] = ds.Tables[0].Rows[0]["SJKPDID"].ToString();
                strValue[3] = ds.Tables[0].Rows[0]["SJKPDMC"].ToString();
            }
            // Index order is KPDID, KPDMC, SJKPDID, SJKPDMC. ResetBizInfos relies on this order.
            return strValue;
        }

        #region 属性

        //企业信息
        public static string CurrentNSRDZDAH
        {
            get { return currentNSRDZDAH; }
            set { currentNSRDZDAH = value; }
        }
        //开户银行
        public static string KHYH
        {
            // Reads the same field as CurrentKHYH, without a setter.
            get { return currentKHYH; }
        }
        //机构账户
        public static string YHZH
        {
            get { return currentYHZH; }
        }
        //地址
        public static string DZ
        {
            // Same field as CurrentKJYWRDZ, read-only.
            get { return currentKJYWRDZ; }
        }
        //机构电话
        public static string LXDH
        {
            get { return currentLXDH; }
        }

        //获取唯一纳税人代码
        public static string GetUniqueNSRDZDAH()
        {
            // Reads the key straight from the table rather than returning the cached
            // currentNSRDZDAH, so it does not depend on ResetBizInfos having run.
            DataProveder.Service.DataProviderService dService = Singleton<DataProveder.Service.DataProviderService>.Instance;
            System.Data.DataSet ds = dService.QueryData("SELECT NSRDZDAH FROM IEDP_KJYWRJCXX");
            // The value -1 is returned as "-1" when the query yields no DataSet, no table or no
            // row.
            decimal uniqueNSRDZDAH = -1;
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Parsing to decimal normalizes the text: "00123" becomes 123 and is
                        // returned as "123". A value that is not numeric under the current culture
                        // throws FormatException.
                        uniqueNSRDZDAH = decimal.Parse(ds.Tables[0].Rows[0]["NSRDZDAH"].ToString());
                    }
                }
            }
            return uniqueNSRDZDAH.ToString();
        }

        //纳税人名称
        public static string CurrentKJYWRMC
        {
            get { return currentKJYWRMC; }
        }

        //开具业务人地址

        public static string CurrentKJYWRDZ
        {
            get { return currentKJYWRDZ; }
            set { currentKJYWRDZ = value; }
        }

        //联系电话

        public static string CurrentLXDH
        {
            get { return currentLXDH; }
            set { currentLXDH = value; }
        }

        //邮政编码

        public static string CurrentYZBM
        {
            get { return currentYZBM; }
        }

        //开具业务人类型


        public static string CurrentKJYWRLX_DM
        {
            get { return currentKJYWRLX_DM; }
        }

        //国税主管税务机关代码

        public static string CurrentZGSWJG_DM_GS
        {
            get { return currentZGSWJG_DM_GS; }
        }

        //地税主管税务机关代码

        public static string CurrentZGSWJG_DM_DS
        {
            get { return currentZGSWJG_DM_DS; }
        }

        //主管税务机关名称

        public static string CurrentZGSWJG_MC
        {
            get { return currentZGSWJG_MC; }
        }

        //行政区划

        public static string CurrentXZQH_DM
        {
            get { return currentXZQH_DM; }
        }

        //行业代码

        public static string CurrentHY_DM
        {
            get { return currentHY_DM; }
        }

        //经济类型

        public static string CurrentJJLX_DM
        {
            get { return currentJJLX_DM; }
        }

        //纳税人识别号//现歪组织机构号

        public static string CurrentNSRSBH
        {
            // One of the few taxpayer fields with a public setter. A later ResetBizInfos that
            // finds a row overwrites it.
            get { return currentNSRSBH; }
            set { currentNSRSBH = value; }
        }

        //税务登记号码

        public static string CurrentSWDJZHM
        {
            get { return currentSWDJZHM; }
        }

        //法定代表人姓名

        public static string CurrentFDDBRXM
        {
            get { return currentFDDBRXM; }
        }


        //广电广告标志

        public static char CurrentGDGGBZ
        {
            get { return currentGDGGBZ; }
        }
        #endregion
    }
}
#region 开票模式保存邮寄/自取
namespace PeldaLin.IEDP.GlobalInfo
{
    /// <summary>
    /// Reads and writes the mail mode and batch count in the YjmsSection config section. In the
    /// code here, instances are obtained only through Singleton&lt;SaveYjmsBz&gt;.Instance.
    /// </summary>
    public class SaveYjmsBz
    {
        private SaveYjmsBz() { }

        /// <summary>
        /// Returns an empty string when YjmsSection does not exist.
        /// </summary>
        public string GetYjmsBz()
        {
            ApplicationCfg saveFilePath = Singleton<ApplicationCfg>.Instance;
            YjmsSection section = saveFilePath.GetCustomSection<YjmsSection>("YjmsSection");
            if (section != null) return section.YjmsBZ;
            return "";
        }
        //保存开票模式
        public void SaveYjms(string bz)
        {
            ApplicationCfg saveFilePath = Singleton<ApplicationCfg>.Instance;
            YjmsSection section = saveFilePath.GetCustomSection<YjmsSection>("YjmsSection");
            // An existing section is updated with SetSection. A missing one is created with
            // AddSection, so the first save also creates the section.
            if (section != null)
            {
                section.YjmsBZ = bz;
                saveFilePath.SetSection<YjmsSection>("YjmsSection", section);
            }
            else
            {
                section = new YjmsSection();
                section.YjmsBZ = bz;
                saveFilePath.AddSection<YjmsSection>("YjmsSection", section);
            }
        }

        //获取开/打批次数
        public int GetPLSCTS()
        {
            ApplicationCfg saveFilePath = Singleton<ApplicationCfg>.Instance;
            YjmsSection section = saveFilePath.GetCustomSection<YjmsSection>("YjmsSection");
            if (section != null)
            {
                // Any stored value below 1 is read as 1. For example, 0 or -5 gives 1, and so does
                // a missing section.
                if(section.PLSCTS<1)
                {
                    return 1;
                }
                return section.PLSCTS;
            }
            return 1;
        }
        //保存开/打批次数
        public void SavePLSCTS(int plscts)
        {
            // Stores the value as given, without clamping. A saved 0 is later read back by
            // GetPLSCTS as 1.
            ApplicationCfg saveFilePath = Singleton<ApplicationCfg>.Instance;
            YjmsSection section = saveFilePath.GetCustomSection<YjmsSection>("YjmsSection");
            if (section != null)
            {
                section.PLSCTS = plscts;
                saveFilePath.SetSection<YjmsSection>("YjmsSection", section);
            }
            else
            {
                section = new YjmsSection();
                section.PLSCTS = plscts;
                saveFilePath.AddSection<YjmsSection>("YjmsSection", section);
            }
        }
    }
    /// <summary>
    /// Config section with two attributes, the mail mode string and the batch count. SaveYjmsBz
    /// reads and writes it under the name "YjmsSection".
    /// </summary>
    public class YjmsSection : System.Configuration.ConfigurationSection
    {
        [System.Configuration.ConfigurationProperty("YjmsBZ")]
        public string YjmsBZ
        {
            get { return (string)this["YjmsBZ"]; }
            set { this["YjmsBZ"] = value; }
        }
        [System.Configuration.ConfigurationProperty("PLSCTS")]
        public int PLSCTS
        {
            get { return (int)this["PLSCTS"]; }
            set { this["PLSCTS"] = value; }
        }
    }
    /// <summary>
    /// Reads the five operateSection flags for EnterpriseInfo.ResetBizInfos.
    /// </summary>
    public class GetBz
    {
        private GetBz() { }
        public string[] GetCfgBz()
        {
            string[] returnValue = null;
            ApplicationCfg saveFilePath = Singleton<ApplicationCfg>.Instance;
            operateSection section = saveFilePath.GetCustomSection<operateSection>("operateSection");
            // A missing section gives null rather than an empty array, and callers check for null
            // before indexing.
            if (section != null)
            {
                // The fixed order here is the contract with ResetBizInfos. Reordering these
                // assignments would put each flag into the wrong EnterpriseInfo property.
                returnValue = new string[5];
                returnValue[0] = section.LOGBZ;
                returnValue[1] = section.UkeyBZ;
                returnValue[2] = section.DRBZ;
                returnValue[3] = section.ModuleBZ;
                returnValue[4] = section.CABZ;
            }
            return returnValue;
        }
    }
    /// <summary>
    /// Config section with five string attributes. GetBz reads them under the name
    /// "operateSection".
    /// </summary>
    public class operateSection : System.Configuration.ConfigurationSection
    {
        [System.Configuration.ConfigurationProperty("LOGBZ")]
        public string LOGBZ
        {
            get { return (string)this["LOGBZ"]; }
            set { this["LOGBZ"] = value; }
        }
        [System.Configuration.ConfigurationProperty("UkeyBZ")]
        public string UkeyBZ
        {
            get { return (string)this["UkeyBZ"]; }
            set { this["UkeyBZ"] = value; }
        }
        [System.Configuration.ConfigurationProperty("DRBZ")]
        public string DRBZ
        {
            get { return (string)this["DRBZ"]; }
            set { this["DRBZ"] = value; }
        }
        [System.Configuration.ConfigurationProperty("ModuleBZ")]
        public string ModuleBZ
        {
            get { return (string)this["ModuleBZ"]; }
            set { this["ModuleBZ"] = value; }
        }
        [System.Configuration.ConfigurationProperty("CABZ")]
        public string CABZ
        {
            get { return (string)this["CABZ"]; }
            set { this["CABZ"] = value; }
        }
    }
}
#endregion
namespace PeldaLin.IEDP.GlobalInfo
{
    #region  系统相关
    /// <summary>
    /// Keeps version numbers, the database type and the current operator. The static constructor
    /// fills the versions and type from the database and config on first access.
    /// </summary>
    public static class SysInfo
    {
        /// <summary>
        /// This default and the one for _productvesion stay in effect when IEDP_SYSTEM has no rows.
        /// </summary>
        private static string dbVersionNo = "100";  //全局数据库版本号
        private static string versionNo = "1.00";   //全局exe程序版本号
        public static string CPXLH;                  //全局产品系列号
        private static DataBaseType dbType = DataBaseType.SQLServer;      //全局数据库类型 
        /// <summary>
        /// 产品版本号
        /// </summary>
        private static string _productvesion = "1.00";
        /// <summary>
        /// Runs ResetInfos on first access. If it throws, SysInfo cannot be initialized.
        /// </summary>
        static SysInfo()
        {
            ResetInfos();
        }
        public static void ResetInfos()
        {
            // Only the first row of IEDP_SYSTEM is used. The DB version and product version come
            // from the same row.
            System.Data.DataSet ds =Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance.QueryData("Select * from IEDP_SYSTEM");
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                dbVersionNo = ds.Tables[0].Rows[0]["VersionNo"].ToString();
                _productvesion = ds.Tables[0].Rows[0]["ProductVersionNo"].ToString();
            }
            // Both config sections must exist. A null section from either GetCustomSection call is
            // dereferenced at once and throws, which in the static constructor surfaces as
            // TypeInitializationException.
            SystemInfoSection section1 = Singleton<SystemCfg>.Instance.GetCustomSection<SystemInfoSection>("ApplicationSection");
            // The exe version comes from SystemCfg, while the database type below comes from
            // ApplicationCfg. These are two separate config sources.
            versionNo = section1.Version;
            DataBaseSection section = Singleton<ApplicationCfg>.Instance.GetCustomSection<DataBaseSection>("DataBaseSection");
            // Overwrites the SQLServer default whenever DataBaseSection is present.
            dbType = section.DataBaseType;
        }

        /// <summary>
        /// 产品版本号
        /// </summary>
        public static string ProductVersion
        {
            get { return _productvesion; }
        }

        /// <summary>
        /// 全局数据库版本号
        /// </summary>
        public static string DBVersionNo
        {
            get { return SysInfo.dbVersionNo; }
        }

        /// <summary>
        /// 全局数据库类型
        /// </summary>
        public static DataBaseType DBType
        {
            get { return SysInfo.dbType; }
        }

        /// <summary>
        /// 全局exe版本号
        /// </summary>
        public static string VersionNo
        {
            get { return SysInfo.versionNo; }
        }

        #region 用户相关属性

        //当前用户ID(缓存)
        private static string currentOperatorID = "Ad";

        //当前用户(缓存)
        private static string currentOperator = "Ad";

        //当前用姓名(缓存)
        private static string currentOperatorName = "Ad";

        #endregion

        #region 用户信息
        /// <summary>
        /// 当前用户ID
        /// </summary>
        public static string CurrentOperatorID
        {
            // The operator fields start as "Ad" and are plain cached values. Nothing in this class
            // reloads them, and ResetInfos leaves them untouched.
            get { return currentOperatorID; }
            set { currentOperatorID = value; }
        }
        /// <summary>
        /// 当前用户
        /// </summary>
        public static string CurrentOperator
        {
            get { return currentOperator; }
            set { currentOperator = value; }
        }

        /// <summary>
        /// 当前用户姓名
        /// </summary>
        public static string CurrentOperatorName
        {
            get { return currentOperatorName; }
            set { currentOperatorName = value; }
        }
        #endregion

    }
    #endregion
}
