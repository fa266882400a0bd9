/*
 * Builds the rows and queries used when issuing invoices. Four builder methods turn key/value data
 * from the tax-control loader into new rows for the issue table and its extension, item and
 * template tables. Each builder starts from a "WHERE 1=2" query and stamps the row with the
 * caller's KPID, so all four tables share one key. The transaction wrappers take those DataSets
 * with their table names and hand them to the shared singleton data service, returning its bool.
 * The remaining methods read state scoped by the current taxpayer, and in most queries by the
 * current issuing point, from global session info: free number ranges, unsummarised issued, voided
 * and red-reversed invoices, summary records, print data and the packed issue information. String
 * parameters these methods splice into SQL go through EscapeSqlValue first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;
using System.Management;
using ThoughtWorks.QRCode;

using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 开票所有业务表写入数据类
    /// </summary>
    public partial class FPManage
    {
        /// <summary>
        /// 转义 SQL 字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps it inside the quoted literal, so a'b becomes a''b.
            // Null comes back as null, and concatenating null adds nothing, which leaves an empty
            // literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据行业名称，得出行业代码
        /// </summary>
        /// <param name="hymc"></param>
        /// <returns></returns>
        public static string GetHydmByHymc(string hymc)
        {
            string sql = "select HYFL_DM from IEDP_DM_HY where HYFL_MC='" + EscapeSqlValue(hymc) + "'";
            DataSet ds = Query(sql);
            // Matches the industry name exactly. Returns the first matching code, or an empty
            // string when no row matches.
            if (ds.Tables[0].Rows.Count == 0)
                return "";
            return ds.Tables[0].Rows[0]["HYFL_DM"].ToString();
        }
        /// <summary>
        /// 设置发票开票数据(IEDP_FP_KJXX 表)
        /// </summary>
        /// <param name="htb">从税控加载程序传过来的发票主要信息</param>
        /// <param name="kpid">设置的 KPID 值</param>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="swjglx">纳税人登记的 SWJGLX 值</param>
        /// <returns></returns>
        public static DataSet SetFPKP(Hashtable htb, string kpid, string fpzl_dm, string swjglx)
        {
            // The 1=2 condition matches no row, so only the table's columns come back. The new row
            // is built against that schema and returned as an added row. Nothing is written to the
            // database here.
            DataSet ds = PeldaLin.IEDP.FPManagement.FPManage.Query("select * from IEDP_FP_KJXX WHERE 1=2");
            if (ds == null)
                return null;
            DataRow dr = ds.Tables[0].NewRow();
            // 主键
            dr["KPID"] = kpid;
            // Taxpayer, operator and issuing point come from global session info rather than htb,
            // so the row belongs to whoever is current when this runs.
            dr["NSRDZDAH"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH;
            dr["UserID"] = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorID;
            dr["KPDID"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID;

            dr["FPZL_DM"] = fpzl_dm;
            dr["FP_DM"] = htb.Contains("FP_DM") ? htb["FP_DM"] : DBNull.Value;
            dr["FPHM"] = htb.Contains("FPHM") ? htb["FPHM"] : DBNull.Value;
            // The HYFL_DM entry in htb holds the industry name, which GetHydmByHymc turns into its
            // code. The result is an empty string both when the key is absent and when the name
            // has no match.
            dr["HYFL_DM"] = htb.Contains("HYFL_DM") ? FPManagement.FPManage.GetHydmByHymc(htb["HYFL_DM"].ToString()) : string.Empty;
            // 此税号和名称优先级 ：先取税号，不存在在取发票中的购买方名称
            if (htb.Contains("SPF_SBH"))
            {
                dr["SPF_SBH"] = htb["SPF_SBH"];
            }
            else if (htb.Contains("SPF_MC"))
            {
                dr["SPF_MC"] = htb["SPF_MC"];
            }
            else if (htb.Contains("FKF_SFSB")) //增值税发票
            {
                dr["SPF_SBH"] = htb["FKF_SFSB"];
            }
            else if (htb.Contains("FKF_MC"))
            {
                dr["SPF_MC"] = htb["FKF_MC"];
            }
            else if (htb.Contains("GHDW_SBH"))  //机动车发票
            {
                dr["SPF_SBH"] = htb["GHDW_SBH"];
            }
            else if (htb.Contains("GHDW_MC"))
            {
                dr["SPF_MC"] = htb["GHDW_MC"];
            }
            else if (htb.Contains("GF_SFZHM"))  //电子发票
            {
                dr["SPF_SBH"] = htb["GF_SFZHM"];
            }
            else if (htb.Contains("GF_GRMC"))
            {
                dr["SPF_MC"] = htb["GF_GRMC"];
            }
            dr["KPF_MC"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;

            //判断一下不含税金额是否为空，为空则为0
            string strHjje = "";
            // The amount is taken from HJJE_XX, then CJHJ_XX, then JSHJ_XX. A key that is present
            // but holds an empty value stores 0, e.g. HJJE_XX = "" gives HJJE = 0.
            if (htb.Contains("HJJE_XX"))
            {
                strHjje = htb.Contains("HJJE_XX") ? htb["HJJE_XX"].ToString() : string.Empty;
                dr["HJJE"] = string.IsNullOrEmpty(strHjje) ? (object)0 : htb["HJJE_XX"];
            }
            else if (htb.Contains("CJHJ_XX"))
            {
                strHjje = htb.Contains("CJHJ_XX") ? htb["CJHJ_XX"].ToString() : string.Empty;
                dr["HJJE"] = string.IsNullOrEmpty(strHjje) ? (object)0 : htb["CJHJ_XX"];
            }
            else if (htb.Contains("JSHJ_XX"))
            {
                strHjje = htb.Contains("JSHJ_XX") ? htb["JSHJ_XX"].ToString() : string.Empty;
                dr["HJJE"] = string.IsNullOrEmpty(strHjje) ? (object)0 : htb["JSHJ_XX"];
            }
            //如果转出来的是空，则判断一下汉字解析出来的值
            if (string.IsNullOrEmpty(dr["HJJE"].ToString()))
            {
                if (htb.Contains("HJJE_DX"))
                {
                    // The HJJE_DX text goes through DecimalToUpper.DecodeMoneyCn, and whatever
                    // that returns becomes the amount.
                    dr["HJJE"] = DecimalToUpper.DecodeMoneyCn(htb["HJJE_DX"].ToString());
                }
            }
            dr["KPRQ"] = htb.Contains("KPRQ") ? htb["KPRQ"] : DBNull.Value;

            // New rows start with DYZT, SCZT and SFSCJZQD as the string "false". Conversion to the
            // column's type is left to the DataRow.
            dr["DYZT"] = "false";
            dr["SCZT"] = "false";

            // Entry and modification times are stored as formatted text with a 24-hour clock, not
            // as DateTime values.
            dr["LRRQ"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["XGRQ"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            dr["SFSCJZQD"] = "false";

            // KPR here comes from htb, whereas SetFPKPKZ stamps the current operator name into its
            // own KPR.
            dr["KPR"] = htb.Contains("KPR") ? htb["KPR"] : DBNull.Value;
            dr["SWJGLX"] = swjglx;
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// 设置发票开票扩展数据(IEDP_FP_KJXX_KZ 表)
        /// </summary>
        /// <param name="htb">从税控加载程序传过来的发票扩展信息</param>
        /// <param name="kpid">设置的 KPID 值</param>
        /// <returns></returns>
        public static DataSet SetFPKPKZ(Hashtable htb, string kpid)
        {

            // Same empty-schema technique as SetFPKP. The single row shares the KPID, which ties
            // it to the main issue row.
            DataSet ds = PeldaLin.IEDP.FPManagement.FPManage.Query("select * from IEDP_FP_KJXX_KZ WHERE 1=2");
            if (ds == null)
                return null;
            DataRow dr = ds.Tables[0].NewRow();

            // 主键
            dr["KPID"] = kpid;

            dr["LRRQ"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["XGRQ"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The issuer name is the logged-in operator's name, not a value from htb.
            dr["KPR"] = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorName;
            dr["KPRQ"] = htb.Contains("KPRQ") ? htb["KPRQ"] : DBNull.Value;

            // A missing or empty SE is stored as 0. Any other value is stored exactly as htb holds
            // it, e.g. "13.50" stays "13.50" until the column converts it.
            string strSe = htb.Contains("SE") ? htb["SE"].ToString() : string.Empty;

            dr["SE"] = string.IsNullOrEmpty(strSe) ? (object)0 : htb["SE"];
            dr["SFZFFP"] = "false";
            // A missing BZ becomes an empty string rather than DBNull.
            dr["BZ"] = htb.Contains("BZ") ? htb["BZ"] : string.Empty;
            ds.Tables[0].Rows.Add(dr);

            return ds;
        }

        /// <summary>
        /// 设置发票项目数据(IEDP_FP_KJXX_XM 表)
        /// </summary>
        /// <param name="htb">从税控加载程序传过来的发票扩展信息</param>
        /// <param name="kpid">设置的 KPID 值</param>
        /// <returns>IEDP_FP_KJXX_XM 表中的数据集</returns>
        public static DataSet SetFPXM(Hashtable htb, string kpid, string mb_dm)
        {

            // Returns an empty-schema DataSet holding one or more added item rows, all with the
            // same KPID.
            DataSet ds = PeldaLin.IEDP.FPManagement.FPManage.Query("select * from IEDP_FP_KJXX_XM WHERE 1=2");
            if (ds == null)
                return null;

            DataRow dr;

            //如果不是空的，代表是多行的
            if (htb.Contains("XMMXs"))
            {
                List<Hashtable> listMX = (List<Hashtable>)htb["XMMXs"];

                Hashtable item;
                for (int i = 0; i < listMX.Count; i++)
                {
                    item = listMX[i];
                    dr = ds.Tables[0].NewRow();
                    // 主键
                    dr["KPID"] = kpid;

                    //项目名称的取值顺序：先取“XM”，其次“GCMC”、“MC”、“HWYSLW”、“PM”
                    if (item.Contains("XM"))
                    {
                        dr["XM"] = item["XM"];
                    }
                    else if (item.Contains("GCMC"))
                    {
                        dr["XM"] = item["GCMC"];
                    }
                    else if (item.Contains("MC"))
                    {
                        dr["XM"] = item["MC"];
                    }
                    else if (item.Contains("HWYSLW"))
                    {
                        dr["XM"] = item["HWYSLW"];
                    }
                    else if (item.Contains("PM"))
                    {
                        dr["XM"] = item["PM"];
                    }
                    // A missing or empty JE in a detail entry stores 0.
                    string strXMJE = item.Contains("JE") ? item["JE"].ToString() : string.Empty;
                    dr["JE"] = string.IsNullOrEmpty(strXMJE) ? (object)0 : item["JE"];
                    dr["UserID"] = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorID;

                    ds.Tables[0].Rows.Add(dr);
                }
            }
            else
            {
                dr = ds.Tables[0].NewRow();
                // 主键
                dr["KPID"] = kpid;

                //加载金额，如果是空则显示0
                string strXMJE;
                // Same amount order as SetFPKP, but there is no HJJE_DX fallback. With none of the
                // three keys, the single row's JE stays unset.
                if (htb.Contains("HJJE_XX"))
                {
                    strXMJE = htb.Contains("HJJE_XX") ? htb["HJJE_XX"].ToString() : string.Empty;
                    dr["JE"] = string.IsNullOrEmpty(strXMJE) ? (object)0 : htb["HJJE_XX"];
                }
                else if (htb.Contains("CJHJ_XX"))
                {
                    strXMJE = htb.Contains("CJHJ_XX") ? htb["CJHJ_XX"].ToString() : string.Empty;
                    dr["JE"] = string.IsNullOrEmpty(strXMJE) ? (object)0 : htb["CJHJ_XX"];
                }
                else if (htb.Contains("JSHJ_XX"))
                {
                    strXMJE = htb.Contains("JSHJ_XX") ? htb["JSHJ_XX"].ToString() : string.Empty;
                    dr["JE"] = string.IsNullOrEmpty(strXMJE) ? (object)0 : htb["JSHJ_XX"];
                }

                dr["UserID"] = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorID;
                ds.Tables[0].Rows.Add(dr);
            }
            return ds;
        }

        /// <summary>
        /// 设置发票模板数据(IEDP_FP_KJXX_MB 表)
        /// </summary>
        /// <param name="kpid">设置的 KPID 值</param>
        /// <param name="mb_id">模板 ID</param>
        /// <returns>IEDP_FP_KJXX_MB 表中的数据集</returns>
        public static DataSet SetFPMB(string kpid, string mb_id)
        {

            // Produces one row linking the KPID to the template MB_ID, using the same empty-schema
            // query pattern.
            DataSet ds = PeldaLin.IEDP.FPManagement.FPManage.Query("select * from IEDP_FP_KJXX_MB WHERE 1=2");
            if (ds == null)
                return null;
            DataRow dr = ds.Tables[0].NewRow();

            // 主键
            dr["KPID"] = kpid;
            dr["MB_ID"] = mb_id;
            ds.Tables[0].Rows.Add(dr);
            return ds;
        }

        /// <summary>
        /// DataSet更新(带事务)
        /// </summary>
        /// <param name="dataSets">dataset数组</param>
        /// <param name="tableNames">表名数组</param>
        /// <returns>成功，则返回true，失败则返回false</returns>
        public static bool SaveDataWithTransaction(DataSet[] dataSets, string[] tableNames)
        {
            // Every wrapper fetches the process-wide singleton data service and returns exactly
            // the bool it reports. Any failure handling lives in that service.
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;

            if (dataService.UpdateDataSetsWithTransaction(dataSets, tableNames) != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// DataSet更新(带事务)
        /// </summary>
        /// <param name="dataSet">dataset</param>
        /// <param name="tableName">表名</param>
        /// <returns>成功，则返回true，失败则返回false</returns>
        public static bool UpdateDataWithTransaction(DataSet dataSet, string tableName)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;

            if (dataService.UpdateDataSetWithTransaction(dataSet, tableName) != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Passes the mixed object list and table names straight to the service's
        /// UpdateDataComplix. What the list may contain is decided by the service.
        /// </summary>
        public static bool UpdateDataComplix(List<object> list,string[] tableName)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;

            if (dataService.UpdateDataComplix(list,tableName) != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// execute command and no data to return
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>成功，则返回true，失败则返回false</returns>
        public static bool ExcuteCommandWithNonData(string sql)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;
            // Runs the given SQL text unchanged. Callers must escape any values they have
            // concatenated into it.
            if (dataService.ExcuteCommandWithNonData(sql) != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        } 

        /// <summary>
        /// execute command and no data to return
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>成功，则返回true，失败则返回false</returns>
        public static bool ExcuteCommandsWithNonData(string[] sql)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                    PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;
            // Hands the whole array to the service's string[] overload of
            // ExcuteCommandWithNonData.
            if (dataService.ExcuteCommandWithNonData(sql) != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// 获取一个新的 ROWID
        /// </summary>
        /// <returns></returns>
        public static string GetNewRowID()
        {
            // A new GUID in its default 36-character hyphenated form, so row IDs need no database
            // round trip.
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 获取发票库存中所有发票种类的发票代码
        /// </summary>
        /// <returns>发票种类的发票代码的数据集</returns>
        public static DataSet GetAllFPDM()
        {
            // Codes already used on issued invoices of this taxpayer and issuing point that are
            // not yet in a summary (HZBH is null).
            string strSql = "select distinct FP_DM from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'and HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "'";
            //先取出已用的发票代码
            DataSet dsUsing = Query(strSql);

            // Stock codes are filtered by taxpayer only, not by issuing point.
            strSql = "select distinct FP_DM from IEDP_FP_HXKC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'and HZBH is null ";
            DataSet dsCanUse = Query(strSql);
            // Each stock code missing from dsUsing is appended to it, giving the union without
            // duplicates. For example, issued {A, B} and stock {B, C} yield A, B, C. The check is
            // a nested linear scan, so its cost grows with the product of the two row counts.
            for (int i = 0; i < dsCanUse.Tables[0].Rows.Count; i++)
            {
                string fpdm = dsCanUse.Tables[0].Rows[i]["FP_DM"].ToString();
                bool exists = false;

                for (int j = 0; j < dsUsing.Tables[0].Rows.Count; j++)
                {
                    string fpdmUsing = dsUsing.Tables[0].Rows[j]["FP_DM"].ToString();

                    if (fpdm.Equals(fpdmUsing))
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    DataRow drAdd = dsUsing.Tables[0].NewRow();
                    drAdd["FP_DM"] = fpdm;
                    dsUsing.Tables[0].Rows.Add(drAdd);
                }
            }

            // The returned DataSet holds the queried rows plus the appended ones, which are marked
            // as added.
            return dsUsing;
        }

        /// <summary>
        /// 获取最大自动填充票证号码
        /// </summary>
        /// <returns>最大自动填充票证号码</returns>
        public static string GetZDFPZH(string fpdm)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
               PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;

            //已用的最大的发票号码
            string sql = "select max(FPHM) from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fpdm) + "'";
            int zdfpzh = 0;
            // An empty scalar means no matching invoice, and the number stays 0. Otherwise
            // int.Parse needs the stored maximum to be all digits within int range.
            if (!string.IsNullOrEmpty(dataService.GetScalar(sql).ToString()))
                zdfpzh = int.Parse(dataService.GetScalar(sql).ToString());

            //未用的最大的发票号码
            sql = "select max(FPZH) from IEDP_FP_HXKC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'  and HZBH is null and FP_DM='" + EscapeSqlValue(fpdm) + "'";
            int zdfpzh2 = 0;
            // Same handling for the highest end number among unused stock ranges of this code.
            if (!string.IsNullOrEmpty(dataService.GetScalar(sql).ToString()))
                zdfpzh2 = int.Parse(dataService.GetScalar(sql).ToString());

            //最后的自动发票号码
            if (zdfpzh >= zdfpzh2)
            {
                return zdfpzh.ToString("00000000");
            }
            else
            {
                return zdfpzh2.ToString("00000000");
            }
        }
        
        /// <summary>
        /// 获取最小自动填充票证号码
        /// </summary>
        /// <returns>最小自动填充票证号码</returns>
        public static string GetZXFPQH(string fpdm)
        {
            PeldaLin.IEDP.DataProveder.Service.DataProviderService dataService =
                PeldaLin.IEDP.BaseClasses.Singleton<PeldaLin.IEDP.DataProveder.Service.DataProviderService>.Instance;

            //已用最小发票号码
            string sql = "select min(FPHM) from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'and  HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fpdm) + "'";
            int zxfpqh = 0;

            // An empty scalar means no issued invoice of this code, leaving 0.
            if (!string.IsNullOrEmpty(dataService.GetScalar(sql).ToString()))
                zxfpqh = int.Parse(dataService.GetScalar(sql).ToString());

            //未用最小发票号码
            sql = "select min(FPQH) from IEDP_FP_HXKC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and  HZBH is null and FP_DM='" + EscapeSqlValue(fpdm) + "'";
            int zxfpqh2 = 0;

            // Same for the lowest start number of unused stock ranges.
            if (!string.IsNullOrEmpty(dataService.GetScalar(sql).ToString()))
                zxfpqh2 = int.Parse(dataService.GetScalar(sql).ToString());


            //最后的发票代码
            if (zxfpqh != 0 && zxfpqh2 != 0)
            {
                if (zxfpqh >= zxfpqh2)
                {
                    return zxfpqh2.ToString("00000000");
                }
                else
                {
                    return zxfpqh.ToString("00000000");
                }
            }
            else
            {
                if (zxfpqh != 0 && zxfpqh2 == 0)
                {
                    return zxfpqh.ToString("00000000");
                }
                else if (zxfpqh == 0 && zxfpqh2 != 0)
                {
                    return zxfpqh2.ToString("00000000");
                }
                else
                {
                    return "00000000";
                }
            }
        }


        /// <summary>
        /// 根据条件获取未汇总已开发票(包括开票和红冲)-正票
        /// </summary>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="hzbh">汇总编号</param>
        /// <returns>“已开发票”信息的DataSet</returns>
        public static DataSet GetZCKJFP(string fp_dm, string fpqh, string fpzh,string hzbh)
        {
            string strSql = string.Empty;
            // Without hzbh, this selects unsummarised invoices of one code whose number lies in
            // fpqh..fpzh. With hzbh, fp_dm and the range are ignored and that summary's rows are
            // returned.
            if (string.IsNullOrEmpty(hzbh))
            {
                // KJZT_DM '10' together with SFHZFP=0 is this method's filter. The join to
                // IEDP_KJYWRJCXX adds the taxpayer's NSRSBH, and rows are ordered by KPRQ. The
                // range test compares text, which follows numeric order only when widths match,
                // e.g. '00000009' < '00000010' but '9' > '10'.
                strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KJZT_DM='10' and SFHZFP=0 and HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fp_dm) + "' and '" + EscapeSqlValue(fpqh) + "' <= FPHM and FPHM<='" + EscapeSqlValue(fpzh) + "') as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            else
            {
                strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KJZT_DM='10' and SFHZFP=0 and HZBH='" + EscapeSqlValue(hzbh) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' ) as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            return Query(strSql);
        }

        /// <summary>
        /// 根据条件获取未汇总已开发票(包括开票和红冲)-作废票
        /// </summary>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="hzbh">汇总编号</param>
        /// <returns>“已开发票”信息的DataSet</returns>
        public static DataSet GetZFKJFP(string fp_dm, string fpqh, string fpzh, string hzbh)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(hzbh))
            {
               // Filters on KJZT_DM '20' with no SFHZFP condition, so every row with that status
               // matches whether or not it is a red-reversal. The range is compared as text, as in
               // GetZCKJFP.
               strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KJZT_DM='20' and HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fp_dm) + "' and '" + EscapeSqlValue(fpqh) + "' <= FPHM and FPHM<='" + EscapeSqlValue(fpzh) + "') as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            else
            {
                strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KJZT_DM='20' and HZBH='" + EscapeSqlValue(hzbh) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "') as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            return Query(strSql);
        }

        /// <summary>
        /// 根据条件获取未汇总已开发票(包括开票和红冲)-红冲票
        /// </summary>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="hzbh">汇总编号</param>
        /// <returns>“已开发票”信息的DataSet</returns>
        public static DataSet GetCZKJFP(string fp_dm, string fpqh, string fpzh,string hzbh)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(hzbh))
            {
                // Selects by SFHZFP=1 alone, without any KJZT_DM condition.
                strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and SFHZFP=1 and HZBH is null and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fp_dm) + "' and '" + EscapeSqlValue(fpqh) + "' <= FPHM and FPHM<='" + EscapeSqlValue(fpzh) + "') as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            else
            {
                strSql = "select a.*,b.nsrsbh as NSRSBH from (select * from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and SFHZFP=1 and HZBH='" + EscapeSqlValue(hzbh) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "') as a inner join IEDP_KJYWRJCXX as b on a.[NSRDZDAH]=b.NSRDZDAH order by KPRQ";
            }
            return Query(strSql);
        }

        /// <summary>
        /// 根据条件获取未汇总未开发票
        /// </summary>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="hzbh">汇总编号</param>
        /// <returns>“未开发票”信息的DataSet</returns>
        public static DataSet GetHXKJFP(string fp_dm, string fpqh, string fpzh,string hzbh)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(hzbh))
            {
                // A stock range qualifies only when it lies wholly inside fpqh..fpzh. For example,
                // a request for 00000001 to 00000100 includes 00000010–00000050 but not
                // 00000090–00000120, which only overlaps.
                strSql = "select * from IEDP_FP_HXKC inner join IEDP_KJYWRJCXX on IEDP_FP_HXKC.NSRDZDAH= IEDP_KJYWRJCXX.NSRDZDAH where IEDP_FP_HXKC.NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and HZBH is null and FP_DM='" + EscapeSqlValue(fp_dm) + "' and FPQH>='" + EscapeSqlValue(fpqh) + "' and FPZH<='" + EscapeSqlValue(fpzh) + "'";
            }
            else
            {
                // With hzbh, the code and range arguments are ignored and every stock row of that
                // summary is returned.
                strSql = "select * from IEDP_FP_HXKC inner join IEDP_KJYWRJCXX on IEDP_FP_HXKC.NSRDZDAH= IEDP_KJYWRJCXX.NSRDZDAH where IEDP_FP_HXKC.NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and HZBH='" + EscapeSqlValue(hzbh) + "'";
            }
            return Query(strSql);
        }

        /// <summary>
        ///  获取待开具的空白汇总信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetNullYJHZ()
        {
            // Returns only the summary table's columns, so a caller can add a new summary row to a
            // correctly shaped table.
            string sql = "select * from IEDP_FP_YJHZXX where 1=2";
            return Query(sql);
        }

        /// <summary>
        /// 获取所有的未上传成功的汇总编号
        /// </summary>
        /// <returns></returns>
        public static DataSet GetHZBH()
        {
            // Summaries with SCBZ=0 for the current taxpayer, oldest entry first.
            string sql = "select  HZBH,FP_DM,LRRQ from IEDP_FP_YJHZXX where SCBZ=0 and NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' order by LRRQ";
            return Query(sql);
        }

        /// <summary>
        /// 根据汇总编号获取汇总信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetHzxxByHzbh(string hzbh)
        {
            string sql = "select * from IEDP_FP_YJHZXX where HZBH='" + EscapeSqlValue(hzbh) + "' and NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'";
            return Query(sql);
        }

        /// <summary>
        /// 获取红冲原因
        /// </summary>
        /// <param name="fpid"></param>
        /// <param name="czyy"></param>
        /// <returns></returns>
        public static string GetCZYY(string fpid,string czyy)
        {
            // Looks up the original code and number by KPID. When no invoice is found both parts
            // are empty, but the text is still built around czyy.
            return "原发票代码" + GetFPDM(fpid).Trim() + "，号码：" + GetFPHM(fpid).Trim() + "，冲红原因" + czyy;
        }

        /// <summary>
        /// 获取发票代码
        /// </summary>
        /// <param name="fpid"></param>
        /// <returns></returns>
        public static string GetFPDM(string fpid)
        {
            // Returns the first column of the first row, or an empty string when the result is
            // null or has no rows.
            string sql = "select FP_DM from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and KPID='" + EscapeSqlValue(fpid) + "'";
            DataSet dsResult = Query(sql);
            string fpdm = "";
            if (dsResult == null || dsResult.Tables[0].Rows.Count == 0)
                return fpdm;
            fpdm = dsResult.Tables[0].Rows[0][0].ToString();
            return fpdm;
        }

        /// <summary>
        /// 获取发票号码
        /// </summary>
        /// <param name="fpid"></param>
        /// <returns></returns>
        public static string GetFPHM(string fpid)
        {
            // Same lookup as GetFPDM for the number column, with the same empty-string result when
            // nothing matches.
            string sql = "select FPHM from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and KPID='" + EscapeSqlValue(fpid) + "'";
            DataSet dsResult = Query(sql);
            string fphm = "";
            if (dsResult == null || dsResult.Tables[0].Rows.Count == 0)
                return fphm;
            fphm = dsResult.Tables[0].Rows[0][0].ToString();
            return fphm;
        }


        /// <summary>
        /// 获取开具信息，用于二维码生成
        /// </summary>
        /// <param name="fpid"></param>
        /// <returns></returns>
        public static string GetKJXX(string fpid)
        {
            // Unlike GetFPDM, this lookup is not limited to the current taxpayer or issuing point.
            string sql = "select KJXX from IEDP_FP_KJXX_KZ WHERE KPID='" + EscapeSqlValue(fpid) + "'";
            DataSet dsResult = Query(sql);
            if (dsResult == null || dsResult.Tables[0].Rows.Count == 0)
                return "";
            string KJXX = dsResult.Tables[0].Rows[0][0].ToString();
            OrgPackService.GZipEncode gzip = new OrgPackService.GZipEncode();
            OrgPackService.Base64Encode endcode = new OrgPackService.Base64Encode();
            // Decoding reverses the packing: Base64 text becomes bytes first, those bytes are
            // GZip-decompressed second, and only then are they read as GB2312 text. Swapping the
            // first two steps would feed Base64 text to the decompressor.
            byte[] str = (byte[])((OrgPackService.DefaultEncode)endcode).Decode(KJXX);
            byte[] gstr = (byte[])((OrgPackService.DefaultEncode)gzip).Decode(str);
            string gstrLast = System.Text.Encoding.GetEncoding("gb2312").GetString(gstr);
            return gstrLast;
        }
        /// <summary>
        /// 获取发票代码号码，用于232凭证打印
        /// </summary>
        /// <param name="kpid">KPID</param>
        /// <returns></returns>
        public static DataSet GetFPDMHM(string kpid)
        {
            // The || operator joins code and number into one unnamed column, e.g. code 1234 and
            // number 00000056 give 123400000056. Callers must read it by position.
            string sql = "select fp_dm||fphm from iedp_fp_kjxx where KPID='" + EscapeSqlValue(kpid) + "'";
            return Query(sql);
        }
        /// <summary>
        /// 获取用于打印的发票信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPXX(string fpid)
        {
            // The inner join to IEDP_FP_ZL adds SWJGLX by invoice kind, so an invoice whose kind
            // has no IEDP_FP_ZL row yields no rows. The left join keeps invoices lacking an
            // extension row, with SE and CXH as null.
            string sql = "select d.*,SWJGLX from IEDP_FP_ZL as c inner join (" +
                "select NSRDZDAH,KJZT_DM,a.KPRQ as KPRQ,HJJE,KPF_MC,SPF_MC,SPF_SBH,HYFL_DM,FP_DM,FPHM,a.KPR as KPR," +
                "SE,FPZL_DM,KPDID,CXH from IEDP_FP_KJXX as a " +
                "left join IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID " +
                "where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " +
                "and a.KPID='" + EscapeSqlValue(fpid) + "') as d on c.FPZL_DM=d.FPZL_DM";
            return Query(sql);
        }
        /// <summary>
        /// 获取用于打印的红冲发票信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetHCFPXX(string fpid)
        {
            // Same shape as GetFPXX, plus the red-reversal reason, the original code and number,
            // SFHZFP and LRBZ.
            string sql = "select d.*,SWJGLX from IEDP_FP_ZL as c inner join (" +
                "select NSRDZDAH,KJZT_DM,a.KPRQ as KPRQ,HJJE,KPF_MC,SPF_MC,SPF_SBH,HYFL_DM,FP_DM,FPHM,a.KPR as KPR,KJHZYY,DYLZ_FPDM,DYLZ_FPHM,SFHZFP," +
                "SE,FPZL_DM,KPDID,LRBZ,CXH from IEDP_FP_KJXX as a " +
                "left join IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID " +
                "where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " +
                "and a.KPID='" + EscapeSqlValue(fpid) + "') as d on c.FPZL_DM=d.FPZL_DM";
            return Query(sql);
        }
        /// <summary>
        /// 根据发票代码获取发票种类代码
        /// </summary>
        /// <param name="fp_dm">发票代码</param>
        /// <returns></returns>
        public static string GetFpzldmByFpdm(string fp_dm)
        {
            string sql = "select distinct FPZL_DM from IEDP_FP_KC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FP_DM='" + EscapeSqlValue(fp_dm) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "'";
            DataSet ds = Query(sql);
            // The exact code match for the current taxpayer and issuing point is tried first.
            if (ds.Tables[0].Rows.Count == 0)
            {
                // The fallback matches any stock code ending in the last five characters of fp_dm,
                // e.g. ABCDEFG searches '%CDEFG'. Math.Max keeps a code shorter than five
                // characters whole instead of throwing.
                sql = "select distinct FPZL_DM from IEDP_FP_KC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FP_DM LIKE '%" + EscapeSqlValue(fp_dm.Substring(Math.Max(0, fp_dm.Length - 5))) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "'";
                ds = Query(sql);
            }
            // Returns the first kind code found, or an empty string when neither query matches.
            if (ds.Tables[0].Rows.Count == 0)
                return "";
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 检验此种类的发票库存是否已空
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <returns></returns>
        public static bool ValidFpkcByFpzl(string fpzl_dm)
        {
            // Counts stock rows of the kind for the current taxpayer and issuing point. The method
            // returns true when at least one exists and false when the count is 0.
            string sql = "select count(*) from IEDP_FP_KC where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FPZL_DM='" + EscapeSqlValue(fpzl_dm) + "' and KPDID='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID + "'";
            DataSet ds = Query(sql);
            int count = int.Parse(ds.Tables[0].Rows[0][0].ToString());
            if(count>0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检验此发票是否可以开具，不允许重复开具。
        /// </summary>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <returns></returns>
        public static int ValidFPKJ(string fpdm,string fphm)
        {
            // Counts extension rows with SFZFFP=0 whose original code and number equal the
            // arguments. A null or empty result also gives 0, and any nonzero count means that
            // invoice is already referenced by another issue.
            string sql = "select count(*) from IEDP_FP_KJXX_KZ where DYLZ_FPDM='" + EscapeSqlValue(fpdm) + "' and DYLZ_FPHM='" + EscapeSqlValue(fphm) + "' and SFZFFP=0 ";
            DataSet ds = Query(sql);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return 0;
            return int.Parse(ds.Tables[0].Rows[0][0].ToString());
        }
    }
}
