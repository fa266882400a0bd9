/*
 * Writes, reads, deletes and saves rows of the IEDP_log table through DataProviderService.
 * WriteLog builds an insert from the current user's name, the log type's enum name, the local
 * time, the description and EnterpriseInfo.CurrentNSRDZDAH. DeleteLogs limits deletion to that
 * same key, while ReadLog and UpdateLogs hand their SQL or table to the shared provider instance.
 */
using System;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.LoginService;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.LogServices
{
    /// <summary>
    /// Each member is stored in the type column as its enum name via ToString, so renaming a member
    /// changes what later rows record.
    /// </summary>
    public enum LogType 
    {   数据导入,
        纳税人基础信息,
        数据库,
        发票月报,
        介质上传反馈,
        网络上传反馈,
        社保明细,
        系统用户,
        系统管理,
        发票管理,
        FPSB,
        Error,
        ERROR,
        Warn,
        Info,
        SBSCSend,
        LOGTYPE_XT,
        FP,
        LOCAL,
        AccessNetwork,
        Sql,
        Media,
        完成日志,
    }
    public static class LogService
    {
        /// <summary>
        /// 生成日志
        /// </summary>
        /// <param name="opertype">日志类型</param>
        /// <param name="descript">操作描述</param>
        public static  void WriteLog(LogType opertype, string descript)
        {
            string log_sql = "insert into IEDP_log(Ticket,type,OprDate,Descript,NSRDZDAH) values(";
            string loginname = EscapeSql(Singleton<LogInService>.Instance.CurrentUser.UserName);
            string logtype =opertype.ToString();
            string opertime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss");
            // User name, description and key pass through EscapeSql so each stays inside its
            // quoted literal; log type and time are inserted as they are.
            string sql= log_sql +"'" + loginname + "','" + logtype + "','" + opertime + "','" + EscapeSql(descript) + "','" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH.ToString()) + "')"; 
            DataProviderService service = new DataProviderService();
            service.ExcuteCommandWithNonData(sql);
        }
        private static string EscapeSql(string value)
        {
            // Null stays null and becomes an empty literal when concatenated; for example,
            // "O'Neil" becomes "O''Neil".
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 查看日志
        /// </summary>
        /// <param name="sql">查看SQL</param>
        /// <returns>日志表</returns>
        public static DataTable ReadLog(string sql)
        {
            DataTable tab = Singleton<DataProviderService>.Instance.GetTable(sql);
            return tab;
        }
        /// <summary>
        /// 删除日志
        /// </summary>
        /// <param name="filter">附加的删除条件</param>
        public static void DeleteLogs(string filter)
        {
            #region  SQL语句
            // The filter is appended after the key condition, so it must start with a connector
            // such as "and"; an empty filter deletes every row for the current enterprise.
            string log_sql = @"delete from IEDP_log  where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH.ToString() + "' " + filter; 
            #endregion
            var service = Singleton<DataProviderService>.Instance;
            service.ExcuteCommandWithNonData(log_sql);
        }
        /// <summary>
        /// 更新日志
        /// </summary>
        /// <param name="tab">日志表</param>
        public static void UpdateLogs(DataTable tab)
        {
            // The table's owning DataSet is passed, not the table itself, so tab must already
            // belong to one.
            Singleton<DataProviderService>.Instance.Update(tab.DataSet, "IEDP_Log"); 
        }
    }
}
