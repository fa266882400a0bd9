/*
 * Syncs basic data in the background after login and lists designable templates. SyncJcxx sets
 * NetWorkisConnected and stops if the client is offline. Otherwise it builds, posts and processes
 * one package per service ID in a fixed order, logs each failure and moves on to the next. Its
 * finally block sets Sync1 on every path: offline, failed or complete. GetFPMBList is an
 * independent query through QueryWithParams.
 */
using System;
using System.Data;
using OrgPackService;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        /// <summary>
        /// 登录后同步基础信息(在后台线程中运行)：测试网络(NetWorkisConnected)，在线时依次下载纳税人基础信息(WP02)、核定信息(WP03)、
        /// 发票模板(WP13)、公共信息(WP14)；完成后置 Sync1，发票开具列表(FPList)在同步完成前提示等待
        /// </summary>
        public static void SyncJcxx()
        {
            try
            {
                // Online only when CurrentLXKJBZ is exactly "N" and the net test passes; && skips
                // NetTest in the other case, and a null flag throws into the catch below.
                NetWorkisConnected = EnterpriseInfo.CurrentLXKJBZ.Equals("N") && FPKJ.NetTest();
                if (!NetWorkisConnected)
                    return;
                // One service ID failing does not stop the later ones.
                foreach (string serviceId in new string[] { "WP02", "WP03", "WP13", "WP14" })
                {
                    string code = string.Empty, msg = string.Empty;
                    byte[] pack = OrgPackSrv.BuiTirPack(serviceId, out msg, "");
                    // A null package is never posted; the null reply then takes the logging
                    // branch.
                    byte[] reply = pack == null ? null : HttpNetProvider.SyncNetPost(pack);
                    if (reply == null || !OrgPackSrv.ProceByReturnTirPack(reply, out code, out msg))
                        LogService.WriteLog(LogType.Error, "基础信息(" + serviceId + ")同步失败！" + msg);
                }
            }
            catch (Exception ex)
            {
                LogService.WriteLog(LogType.Error, "基础信息同步失败！" + ex.Message);
            }
            finally
            {
                // finally also runs after the early offline return, so anything waiting on Sync1
                // is always released.
                Sync1 = true;
            }
        }

        /// <summary>
        /// 可设计的票证模板：当前纳税人有原始模板(MBXX)的模板，各取最新的客户端版本
        /// </summary>
        /// <returns>ID(客户端模板)、MB_MC、BBH、C_BBH</returns>
        public static DataSet GetFPMBList()
        {
            // C_BBH is cast to INT so that, for example, "10" ranks above "9". The correlated
            // subquery keeps only the highest client version for each WH_ID, and MBXX<>'' drops
            // templates with no source text, including NULL ones.
            string sql = "select c.ID,w.MB_MC,w.BBH,c.C_BBH from IEDP_FP_MB_Client c inner join IEDP_MB_WH w on w.ID=c.WH_ID"
                + " where w.NSRDZDAH=@p0 and w.MBXX<>''"
                + " and CAST(c.C_BBH AS INT)=(select max(CAST(C_BBH AS INT)) from IEDP_FP_MB_Client where WH_ID=c.WH_ID)"
                + " order by w.MB_DM,CAST(w.BBH AS INT) desc";
            return QueryWithParams(sql, EnterpriseInfo.CurrentNSRDZDAH);
        }
    }
}
