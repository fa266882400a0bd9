/*
 * Builds SQL text over the invoice tables and returns the results as DataSets for listing,
 * voiding, red-reversal, paging and per-KPR summary screens, plus a few single-value lookups.
 * Queries are generally scoped by GlobalInfo's current NSRDZDAH and often by the current KPDID,
 * and four of them also narrow to the current operator's UserID when getCurentRoleID returns "20".
 * Single key arguments pass through EscapeSqlValue before concatenation, while caller-built filter
 * fragments are appended as given after " and ". FirstDayOfMonth and LastDayOfMonth supply the
 * month bounds for the voiding lists, and GetSZ turns aggregate text into decimals for
 * GetFPKJHZXX.
 */
using System;
using System.Data;

using System.Xml.Serialization;
using System.Windows.Forms;

using PeldaLin.IEDP.BaseClasses;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        /// <summary>
        /// Lists the invoices of the Tbsj month that are neither voided nor in a HZBH batch, and
        /// that no non-voided IEDP_FP_KJXX_KZ row references through DYLZ_FPDM/DYLZ_FPHM. The two
        /// branches select the same columns but in a different order (HZBH first versus HYFL_DM
        /// first), so only access by column name gives the same result for both.
        /// </summary>
        public static DataSet GetTotalFPKJ()
        {
            // The bounds are strings such as "yyyy-MM-01 00:00:00" and "yyyy-MM-dd 23:59:59", so
            // the KPRQ range check is a string comparison and relies on KPRQ being stored in the
            // same format.
            string tbsjqssj = FirstDayOfMonth(GlobalInfo.EnterpriseInfo.Tbsj);
            string tbsjzzsj = LastDayOfMonth(GlobalInfo.EnterpriseInfo.Tbsj);
            string sSql = string.Empty;
            string curentRoleId = getCurentRoleID();
            // Role "20" adds a UserID filter so that only the current operator's invoices are
            // listed; any other role, or an empty role, sees every invoice of the KPDID.
            if (!string.IsNullOrEmpty(curentRoleId) && curentRoleId.Equals("20"))
            { sSql = "select HZBH,IEDP_FP_KJXX.KPID,IEDP_FP_KJXX.HYFL_DM,SFZFFP,ZFYY,FP_DM,FPHM,FPZL_DM,SPF_SBH,SPF_MC,HJJE,IEDP_FP_KJXX.KPRQ " +
               " as KPRQ, (case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJZT " +
                ",SCZT,DYZT from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" +
                GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and UserID='" + GlobalInfo.SysInfo.CurrentOperatorID + "' and IEDP_FP_KJXX.KPRQ>='"
                + tbsjqssj + "' and IEDP_FP_KJXX.KPRQ<='" + tbsjzzsj + "' and IEDP_FP_KJXX.HZBH is null and SFZFFP=0 and " +
                "not exists (select 1 from IEDP_FP_KJXX_KZ where IEDP_FP_KJXX.FP_DM=IEDP_FP_KJXX_KZ.DYLZ_FPDM and " +
                "IEDP_FP_KJXX.FPHM=IEDP_FP_KJXX_KZ.DYLZ_FPHM and IEDP_FP_KJXX_KZ.SFZFFP=0) order by FPZL_DM,FP_DM,FPHM"; }
            else
            { sSql = "select IEDP_FP_KJXX.HYFL_DM,HZBH,IEDP_FP_KJXX.KPID,SFZFFP,ZFYY,FP_DM,FPHM,FPZL_DM,SPF_SBH,SPF_MC,HJJE,IEDP_FP_KJXX.KPRQ " +
                " as KPRQ, (case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJZT " +
                 ",SCZT,DYZT from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" +
                 GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and IEDP_FP_KJXX.KPRQ>='"
                 + tbsjqssj + "' and IEDP_FP_KJXX.KPRQ<='" + tbsjzzsj + "' and IEDP_FP_KJXX.HZBH is null and SFZFFP=0 and " +
                 "not exists (select 1 from IEDP_FP_KJXX_KZ where IEDP_FP_KJXX.FP_DM=IEDP_FP_KJXX_KZ.DYLZ_FPDM and " +
                 "IEDP_FP_KJXX.FPHM=IEDP_FP_KJXX_KZ.DYLZ_FPHM and IEDP_FP_KJXX_KZ.SFZFFP=0) order by FPZL_DM,FP_DM,FPHM"; }

            // The KJZT column maps SFZFFP=1 to the voided label, SFHZFP=0 with SFZFFP=0 to issued,
            // and SFHZFP=1 with SFZFFP=0 to reversed; any other flag combination yields NULL.
            return Query(sSql);
        }

        /// <summary>
        /// 回算获取汇总开具标识
        /// </summary>
        /// <param name="hzbh"></param>
        /// <returns></returns>
        public static string GetStateByHZBH(string hzbh)
        {
            string sSql = "select SZBZ from IEDP_FP_YJHZXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and HZBH='" + EscapeSqlValue(hzbh) + "'";
            DataSet ds = Query(sSql);
            // A missing DataSet and a missing HZBH row both return an empty string, so callers
            // cannot tell them apart.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                // Only the first row's SZBZ is read; if several rows share the HZBH, which row
                // comes first is left to the database.
                return ds.Tables[0].Rows[0][0].ToString();
            }
        }
        //根据发票代码种类和行业代码获取Mb_Dm
        public static string GetMbxxByFpzl(string fpzl_dm, string hy_dm)
        {
            string sSql;
            DataSet ds;
            // The validity window is checked against the day after Tbsj: a template is used when
            // YXQ_Q is on or before that day and YXQ_Z is on or after it or null, so a null YXQ_Z
            // leaves the window open. Ordering by BBH cast to an integer puts the highest version
            // first, so numeric order holds: version 10 ranks above 9.
            sSql = "select distinct a.MB_DM from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlValue(fpzl_dm) + "' and b.HYFL_DM='" + EscapeSqlValue(hy_dm) + "' AND a.NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + GlobalInfo.EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + GlobalInfo.EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc";
            ds = Query(sSql);
            // When no template is mapped to this HYFL_DM, a second query retries with mappings
            // whose HYFL_DM is null, acting as the general template for the FPZL_DM.
            if (ds.Tables[0].Rows.Count == 0)
            {
                sSql = "select distinct a.MB_DM from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlValue(fpzl_dm) + "' and b.HYFL_DM is null AND a.NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + GlobalInfo.EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + GlobalInfo.EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc";
                ds = Query(sSql);
            }
            // Empty after both attempts means no template applies, reported as an empty string.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return ds.Tables[0].Rows[0][0].ToString();
            }
        }
        //查询发票信息表
        public static DataSet GetFpxx(string fp_dm, string fphm)
        {
            // Returns every column of the matching IEDP_FP_KJXX rows; FP_DM plus FPHM is the
            // lookup key within the current NSRDZDAH and KPDID.
            string sSql = "select * from IEDP_FP_KJXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlValue(fp_dm) + "' and FPHM='" + EscapeSqlValue(fphm) + "'";
            return Query(sSql);

        }


        /// <summary>
        /// Reads BZ from IEDP_FP_KJXX_KZ by KPID alone, with no NSRDZDAH or KPDID scope, and
        /// returns an empty string when no row matches.
        /// </summary>
        public static string GetBzByFpid(string kpid)
        {
            string sSql = "select BZ from IEDP_FP_KJXX_KZ where KPID='" + EscapeSqlValue(kpid) + "'";
            DataSet ds = Query(sSql);
            if (ds.Tables[0].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return ds.Tables[0].Rows[0][0].ToString();
            }
        }
        //获取发票领购列表
        public static DataSet GetNullFPLIST()
        {
            // The always-false "1=2" returns no rows but keeps the column schema of IEDP_FP_LIST,
            // giving an empty table shaped like that table.
            string sSql = "select * from IEDP_FP_LIST where 1=2";
            return Query(sSql);
        }
        //获取发票领购列表
        public static int GetFplist(string fp_dm, string fphm)
        {
            // Returns the number of matching rows rather than the rows, so 0 means the FPDM/FPHM
            // pair is not recorded for this NSRDZDAH.
            string sSql = "select * from IEDP_FP_LIST where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FPDM='" + EscapeSqlValue(fp_dm) + "' and FPHM='" + EscapeSqlValue(fphm) + "'";
            DataSet ds = Query(sSql);
            return ds.Tables[0].Rows.Count;
        }


        //发票查询模块
        /// <summary> 
        /// 发票查询表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>  
        public static DataSet GetFPBDXX(string str)
        {
            // str must not be null, since Replace is called on it before the emptiness check; an
            // empty string just adds no filter.
            string condition = string.Empty;
            //修饰开票日期
            str = str.Replace("KPRQ", "a.KPRQ");
            // KPRQ exists in both joined tables, so the filter is rewritten to a.KPRQ to point it
            // at IEDP_FP_KJXX; a filter already written as a.KPRQ would become a.a.KPRQ here.
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string curentRoleId = getCurentRoleID();
            string sSql = string.Empty;
            // Role "20" limits the list to the current operator's UserID, as in GetTotalFPKJ.
            if (!string.IsNullOrEmpty(curentRoleId) && curentRoleId.Equals("20"))
            {
                sSql = "select a.KPID,(case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJ,(case DYZT when '0' then '未打印' when '1' then '已打印' END) as DY," +
                        "FP_DM,FPZL_DM,FPHM,SPF_SBH,SPF_MC,HJJE,a.KPRQ,a.HYFL_DM from IEDP_FP_KJXX as a left join IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" +
                       GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and UserID='" + GlobalInfo.SysInfo.CurrentOperatorID + "'" + condition + " order by KJ";
            }
            else
            {
                sSql = "select a.KPID,(case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJ,(case DYZT when '0' then '未打印' when '1' then '已打印' END) as DY," +
                        "FP_DM,FPZL_DM,FPHM,SPF_SBH,SPF_MC,HJJE,a.KPRQ,a.HYFL_DM from IEDP_FP_KJXX as a left join IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" +
                       GlobalInfo.EnterpriseInfo.CurrentKPDID + "'" + condition + " order by KJ";
            }
            // Results are ordered by the KJ status label text, not by date; DY maps DYZT '0' and
            // '1' to printed-state labels and leaves other values NULL.
            DataSet dsFPBDXX = Query(sSql);
            return dsFPBDXX;
        }


        //作废模块查询
        /// <summary> 
        /// 发票作废
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>  
        public static DataSet GetFPZFXX(string str)
        {
            // Unlike GetTotalFPKJ, the month here comes from the system clock (DateTime.Now)
            // rather than Tbsj, so the two lists can cover different months.
            string tbsjqssj = FirstDayOfMonth(DateTime.Now);
            string tbsjzzsj = LastDayOfMonth(DateTime.Now);
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string curentRoleId = getCurentRoleID();
            string sSql = string.Empty;
            DataSet ds;
            // The extra condition is placed before the SFZFFP=0 and not-exists clauses; it is
            // unprefixed, so a column that exists in both joined tables would be ambiguous.
            if (!string.IsNullOrEmpty(curentRoleId) && curentRoleId.Equals("20"))
            {
                sSql = "select IEDP_FP_KJXX.HYFL_DM,HZBH,IEDP_FP_KJXX.KPID,SFZFFP,ZFYY,FP_DM,FPHM,FPZL_DM,SPF_SBH,SPF_MC,HJJE,IEDP_FP_KJXX.KPRQ " +
                    " as KPRQ, (case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJZT " +
                     ",SCZT,DYZT from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" +
                     GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and UserID='" +
                     GlobalInfo.SysInfo.CurrentOperatorID + "'  and IEDP_FP_KJXX.KPRQ>='" + tbsjqssj + "' and IEDP_FP_KJXX.KPRQ<='" + tbsjzzsj + "' and IEDP_FP_KJXX.HZBH is null " +
                      condition + "  and SFZFFP=0 and not exists (select 1 from IEDP_FP_KJXX_KZ where IEDP_FP_KJXX.FP_DM=IEDP_FP_KJXX_KZ.DYLZ_FPDM and " +
                     "IEDP_FP_KJXX.FPHM=IEDP_FP_KJXX_KZ.DYLZ_FPHM and IEDP_FP_KJXX_KZ.SFZFFP=0) order by FPZL_DM,FP_DM,FPHM";
            }
            else
            {
                sSql = "select IEDP_FP_KJXX.HYFL_DM,HZBH,IEDP_FP_KJXX.KPID,SFZFFP,ZFYY,FP_DM,FPHM,FPZL_DM,SPF_SBH,SPF_MC,HJJE,IEDP_FP_KJXX.KPRQ " +
               " as KPRQ, (case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJZT " +
                ",SCZT,DYZT from IEDP_FP_KJXX left join IEDP_FP_KJXX_KZ on IEDP_FP_KJXX.KPID= IEDP_FP_KJXX_KZ.KPID where NSRDZDAH='" +
                GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and IEDP_FP_KJXX.KPRQ>='"
                + tbsjqssj + "' and IEDP_FP_KJXX.KPRQ<='" + tbsjzzsj + "' and IEDP_FP_KJXX.HZBH is null " + condition +
                "  and SFZFFP=0 and not exists (select 1 from IEDP_FP_KJXX_KZ where IEDP_FP_KJXX.FP_DM=IEDP_FP_KJXX_KZ.DYLZ_FPDM and " +
                "IEDP_FP_KJXX.FPHM=IEDP_FP_KJXX_KZ.DYLZ_FPHM and IEDP_FP_KJXX_KZ.SFZFFP=0) order by FPZL_DM,FP_DM,FPHM";
            }
            ds = Query(sSql);
            // The notice is shown only for a non-null, empty result, and the empty DataSet is
            // still returned so the caller's grid can bind to it.
            if (ds != null && ds.Tables[0].Rows.Count == 0)
                MessageBox.Show("当前条件下已无可作废发票", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return ds;

        }

        //获取指定月的首日  
        public static string FirstDayOfMonth(DateTime datetime)
        {
            // Builds a midnight timestamp string for day 1 of the given month; the time part is
            // appended as text, so the result is always "yyyy-MM-01 00:00:00" in the local
            // calendar.
            string firstDay = string.Empty;
            if (!string.IsNullOrEmpty(datetime.ToString().Trim()))
            {
                DateTime firstDayOfMonth = new DateTime(datetime.Year, datetime.Month, 1);
                firstDay = firstDayOfMonth.ToString("yyyy-MM-dd");
            }
            return firstDay + " 00:00:00";
        }

        //获取指定月的末日
        public static string LastDayOfMonth(DateTime datetime)
        {
            // Steps to day 1 of the next month and back one day, which handles month lengths and
            // leap years: a February date in a leap year gives day 29, a date in a 30-day month
            // gives day 30.
            string lastDay = string.Empty;
            if (!string.IsNullOrEmpty(datetime.ToString().Trim()))
            {
                DateTime firstDayOfMonth = new DateTime(datetime.Year, datetime.Month, 1);
                DateTime lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
                lastDay = lastDayOfMonth.ToString("yyyy-MM-dd");
            }
            // 23:59:59 makes the bound inclusive for KPRQ strings stored with a time part, as long
            // as their seconds are whole.
            return lastDay + " 23:59:59";
        }

        //电子发票补录查询
        /// <summary> 
        /// 电子发票补录查询表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>       
        public static DataSet GetFPDZXX(string str)
        {
            // Lists this KPDID's invoices with SFSCJZQD=0 and a KJZT_DM of '10'; KJ maps KJZT_DM
            // '10' and '20' to the issued and voided labels.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string sSql = "select *,(case KJZT_DM when '10' then '已填开' when '20' then '已作废'  END) as KJ  from IEDP_FP_KJXX " +
               " where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0 and KJZT_DM in ('10','10') "
                + condition;
            return Query(sSql);
        }

        /// <summary> 
        /// 打印时根据汇总批次号查询发票信息
        /// </summary> 
        /// <param name="dzjzlsh" >汇总批次号</param> 
        /// <returns>DataSet</returns>       
        public static DataSet GetFPDZHZXX(string dzjzlsh)
        {
            // Filters on DZJZLSH only, with no NSRDZDAH or KPDID scope.
            string sSql = "select *,(case KJZT_DM when '10' then '已填开' when '20' then '已作废'  END) as KJ  from IEDP_FP_KJXX " +
               " where DZJZLSH='" + EscapeSqlValue(dzjzlsh) + "'";
            return Query(sSql);
        }


        //开票查看模块查询

        /// <summary> 
        /// 开票查看查询表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>       
        public static DataSet GetFPKJXX(string str, uint myts, uint offsets)
        {
            // str must not be null. The order of the replacements matters: "KPRQ" first becomes
            // "a.KPRQ", then the "KPR" replacement turns it into "a.a.KPRQ", and the final "a.a."
            // cleanup brings it back to "a.KPRQ".
            string condition = string.Empty;
            #region 发票信息字段修饰
            str = str.Replace("FPHM", "a.FPHM");
            str = str.Replace("KPID", "a.KPID");
            str = str.Replace("KPRQ", "a.KPRQ");
            str = str.Replace("HYFL_DM", "a.HYFL_DM");
            str = str.Replace("SPF_SBH", "a.SPF_SBH");
            str = str.Replace("KPR", "a.KPR");
            str = str.Replace("FPZL_DM", "a.FPZL_DM");
            str = str.Replace("KJZT_DM", "a.KJZT_DM");
            str = str.Replace("UserID", "a.UserID");
            // A subquery written as "select distinct KPID" was rewritten to "select distinct
            // a.KPID" by the KPID replacement; this line restores it because that subquery has no
            // alias "a".
            str = str.Replace("select distinct a.KPID", "select distinct KPID");
            str = str.Replace("a.a.", "a.");
            #endregion
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string sSql = "select *,(case  when SFZFFP= 1 then '已作废' when SFHZFP=0 and SFZFFP=0 THEN '已填开' when SFHZFP=1 and SFZFFP=0 then '已冲红' END) as KJ " +
                ",(CASE WHEN  SCZT=1 THEN '已上传' WHEN SCZT=0 THEN '未上传' end) as SCSTATE" +
                "  from IEDP_FP_KJXX as a left join IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID where a.NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                "' and a.KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " + condition + " order by ID,KJ Limit " + myts + " Offset " + offsets;
            return Query(sSql);
        }

        /// <summary> 
        /// 查询发票信息的总个数
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>发票个数</returns>  
        public static uint GetFPKJXXCounts(string str)
        {
            // Counts rows of IEDP_FP_KJXX alone with no join and no column prefixing, so the
            // filter must name unqualified IEDP_FP_KJXX columns; a filter that uses
            // IEDP_FP_KJXX_KZ columns works in GetFPKJXX but not here.
            uint counts = 0;
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string sSql = "select count(*) as COUNTS from IEDP_FP_KJXX  where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " + condition;
            DataSet ds = Query(sSql);
            // A null DataSet yields 0; otherwise count(*) always returns one row, so Rows[0]
            // exists.
            counts = (ds != null ? uint.Parse(ds.Tables[0].Rows[0]["COUNTS"].ToString()) : 0);
            return counts;
        }

        //查询一键交销传递单(汇总长度未知，不分页)
        /// <summary> 
        /// 一键交销传递单查询表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>       
        public static DataSet GetYJJXCDD(string str)
        {
            // Adds constant columns to each IEDP_FP_YJHZXX row: empty LPR and JYR, a fixed CDDMX
            // label, and NSRSBH and NSRMC from GlobalInfo, so the rows carry the header fields
            // alongside the table data.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string sSql = "select *, '' AS LPR, '' AS JYR, '传递单' AS CDDMX, '" + GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "' AS NSRSBH, '" +
                           GlobalInfo.EnterpriseInfo.CurrentKJYWRMC + "' AS NSRMC from IEDP_FP_YJHZXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                           "' " + condition;
            return Query(sSql);
        }

        //重传---查询第3步失败的一键交销传递单(汇总长度未知，不分页)
        /// <summary> 
        /// 重传一键交销传递单查询表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>       
        public static DataSet GetFailedYJJXCDD(string str)
        {
            // Same shape as GetYJJXCDD but limited to ZTDM '00' or '03', and without the empty LPR
            // and JYR columns.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string sSql = "select *,'传递单' AS CDDMX, '" + GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "' AS NSRSBH, '" +
                           GlobalInfo.EnterpriseInfo.CurrentKJYWRMC + "' AS NSRMC from IEDP_FP_YJHZXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                           "' and ZTDM in ('00','03') " + condition;
            return Query(sSql);
        }

        //通过hzbh查询IEDP_FP_YJHZXX
        /// <summary> 
        /// 查询电子发票汇总信息
        /// </summary> 
        /// <param name="hzbh" >汇总编号</param> 
        /// <returns>DataSet</returns>
        public static DataSet GetYJJXCDDByHzbh(string hzbh)
        {
            // Returns all IEDP_FP_YJHZXX columns for one HZBH, scoped to the current NSRDZDAH.
            string sSql = "select * from IEDP_FP_YJHZXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and HZBH='" + EscapeSqlValue(hzbh) + "'";
            return Query(sSql);
        }

        //查询开票员开票汇总信息(汇总长度未知，不分页)
        /// <summary> 
        /// 查询开票员开票汇总信息表
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>  
        public static DataSet GetFPKJHZXX(string str)
        {
            // Builds one summary row per distinct KPR/FPZL_DM pair. ds1 supplies the pairs, ds2
            // holds every matching invoice with its IEDP_FP_KJXX_KZ flags, the counts are taken in
            // memory from ds2, and the amount comes from two more aggregate queries for each pair.
            DataSet ds = null;
            string condition = string.Empty;
            string sSqlKPR = string.Empty;
            string sSqlHCN = string.Empty;
            string sSqlBHCN = string.Empty;
            string sSqlHZ = string.Empty;
            string sSqlHZHC = string.Empty;
            //开票信息加条件
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            //修饰开票员和发票id判别条件
            condition = condition.Replace("KPR", "a.KPR");
            condition = condition.Replace("KPID", "a.KPID");
            condition = condition.Replace("select distinct a.KPID", "select distinct KPID");
            //发票数量统计条件限制
            if (!string.IsNullOrEmpty(str))
            {
                sSqlHZHC = sSqlHZHC + " and " + str;
            }

            sSqlKPR = "select distinct KPR, FPZL_DM from IEDP_FP_KJXX  where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" +
                GlobalInfo.EnterpriseInfo.CurrentKPDID + "'"
                + sSqlHZHC + "group by KPR,FPZL_DM";
            // If the filter contains KPRQ, the KPR replacement above makes it a.KPRQ, which still
            // resolves in the joined query.
            DataSet ds1 = Query(sSqlKPR);
            //开票员所有开具发票信息
            sSqlHCN = "select distinct a.FPHM, a.KPR,a.UserID, a.FPZL_DM,a.HJJE, a.KJZT_DM, b.SFHZFP, b.SFZFFP from IEDP_FP_KJXX as a left join " +
                   "IEDP_FP_KJXX_KZ as b on a.KPID=b.KPID where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" +
                GlobalInfo.EnterpriseInfo.CurrentKPDID + "'" + condition;
            // Because of "distinct", identical rows (same FPHM, KPR, UserID, FPZL_DM, HJJE and
            // flags) collapse into one and are counted once below.
            DataSet ds2 = Query(sSqlHCN);
            //创建临时表补充COUNTS等补充信息
            string sSqlNull = "select '' as KPR, '' as FPZL_DM, '' as SUM_ZCFS, '' as SUM_ZFFS, '' as SUM_HCFS, '' as SUM_FS, '' as SUM_JE from IEDP_FP_KJXX " +
                               "where 1=2";
            ds = Query(sSqlNull);
            foreach (DataRow dr in ds1.Tables[0].Rows)
            {
                DataRow newRow = ds.Tables[0].NewRow();
                newRow["KPR"] = dr["KPR"];
                newRow["FPZL_DM"] = dr["FPZL_DM"];
                //计算SUM_zcfs正常份数
                sSqlKPR = "SFHZFP=0 and SFZFFP=0 and FPZL_DM='" + dr["FPZL_DM"].ToString() + "'and KPR='" + dr["KPR"].ToString() + "'";
                // DataTable.Select runs in memory over ds2; the filter text places the pair values
                // between single quotes.
                newRow["SUM_ZCFS"] = ds2.Tables[0].Select(sSqlKPR).Length;
                //计算SUM_zffs作废份数
                sSqlKPR = "SFZFFP=1 and FPZL_DM='" + dr["FPZL_DM"].ToString() + "'and KPR='" + dr["KPR"].ToString() + "'";
                newRow["SUM_ZFFS"] = ds2.Tables[0].Select(sSqlKPR).Length;
                //计算SUM_hcfs部分红冲份数
                sSqlKPR = "SFHZFP=1 and SFZFFP=0 and FPZL_DM='" + dr["FPZL_DM"].ToString() + "'and KPR='" + dr["KPR"].ToString() + "'";
                // Total count (SUM_FS) is not the sum of the three counts: rows whose flags match
                // none of the three cases, such as a missing IEDP_FP_KJXX_KZ row with null flags,
                // are counted only in the total.
                newRow["SUM_HCFS"] = ds2.Tables[0].Select(sSqlKPR).Length;
                //计算SUM_fs总份数
                sSqlKPR = "FPZL_DM='" + dr["FPZL_DM"].ToString() + "'and KPR='" + dr["KPR"].ToString() +  "'"; 
                             
                newRow["SUM_FS"] = ds2.Tables[0].Select(sSqlKPR).Length;
                //计算SUM_JE总金额
                sSqlBHCN = "select distinct HJJE, SUM(HJJE) as SUM_JE from IEDP_FP_KJXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                           "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "'" + sSqlHZHC + " and FPZL_DM='" + dr["FPZL_DM"].ToString() +
                           //正常份数的金额求和
                           "'and KPR='" + dr["KPR"].ToString() + "' and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=0 and SFZFFP=0) ";
                // An aggregate without GROUP BY returns one row even when nothing matches, with
                // SUM_JE NULL; its ToString is empty and GetSZ turns that into 0.
                DataSet dsHJJEDIS = Query(sSqlBHCN);

                // 部分且未全额红冲的份数正金额份数据
                sSqlHZ = "select distinct HJJE, SUM(HJJE) as SUM_JE from IEDP_FP_KJXX where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH +
                         "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "'" + sSqlHZHC + " and FPZL_DM='" + dr["FPZL_DM"].ToString() +
                         "'and KPR='" + dr["KPR"].ToString() + "' and KPID in (select KPID FROM IEDP_FP_KJXX_KZ where SFHZFP=1 and SFZFFP=0)";
                DataSet dsHJJEMINUS = Query(sSqlHZ);
                //正常份数与红冲份数的金额合计
                if (dsHJJEDIS != null && dsHJJEDIS.Tables[0].Rows.Count > 0)
                {

                    // SUM_JE adds the totals of normal and reversed-but-not-voided invoices:
                    // 100.00 of normal and 50.00 of reversed gives 150.00, while voided invoices
                    // contribute nothing.
                    newRow["SUM_JE"] = (GetSZ(dsHJJEDIS.Tables[0].Rows[0]["SUM_JE"].ToString())) + (GetSZ(dsHJJEMINUS.Tables[0].Rows[0]["SUM_JE"].ToString()));
                }
                ds.Tables[0].Rows.Add(newRow);
            }
            return ds;
        }

        /// <summary>
        /// Converts text to decimal, returning 0 for anything decimal.Parse rejects, including
        /// empty strings from NULL aggregates.
        /// </summary>
        public static decimal GetSZ(string num)
        {
            decimal returnNum = 0.00m;
            try
            {
                returnNum = decimal.Parse(num);
            }
            catch { }
            return returnNum;
        }

        //红冲查询模块

        /// <summary> 
        /// 红冲查询表，根据已有条件查询
        /// </summary> 
        /// <param name="str" >检索条件</param> 
        /// <returns>DataSet</returns>   
        public static DataSet GetFPHCXX(string str)
        {
            // Lists reversal candidates: HJJE above zero, not already referenced by a non-voided
            // IEDP_FP_KJXX_KZ row through DYLZ_FPDM/DYLZ_FPHM, not itself flagged reversed or
            // voided, and with no IEDP_FP_KJXX_KZ row whose KPRQ year-month equals Tbsj's month.
            // strftime('%Y-%m', ...) gives "yyyy-MM" text, matching Tbsj formatted the same way.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                condition = condition + " and " + str;
            }
            string curentRoleId = getCurentRoleID();
            string sSql = string.Empty;
            // Role "20" appends the current operator's UserID as the last filter.
            if (!string.IsNullOrEmpty(curentRoleId) && curentRoleId.Equals("20"))
            {
                sSql = "select *,(case KJZT_DM when '10' then '已填开' when '20' then '已作废'  END) as KJ  from IEDP_FP_KJXX  a where a.HJJE>0 and not exists " +
                "(select 1 from IEDP_FP_KJXX_KZ b where (a.FP_DM=b.DYLZ_FPDM and a.FPHM=b.DYLZ_FPHM and b.SFZFFP=0) or (a.KPID=b.KPID and (b.SFHZFP=1 or b.SFZFFP=1)) " +
               " or (a.KPID=b.KPID and strftime('%Y-%m',b.KPRQ)='" + GlobalInfo.EnterpriseInfo.Tbsj.ToString("yyyy-MM") + "'))" +
               " and NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " + condition + " and UserID='" +
               GlobalInfo.SysInfo.CurrentOperatorID + "'";
            }
            else
            {
                sSql = "select *,(case KJZT_DM when '10' then '已填开' when '20' then '已作废'  END) as KJ  from IEDP_FP_KJXX  a where a.HJJE>0 and not exists " +
                "(select 1 from IEDP_FP_KJXX_KZ b where (a.FP_DM=b.DYLZ_FPDM and a.FPHM=b.DYLZ_FPHM and b.SFZFFP=0) or (a.KPID=b.KPID and (b.SFHZFP=1 or b.SFZFFP=1)) " +
                " or (a.KPID=b.KPID and strftime('%Y-%m',b.KPRQ)='" + GlobalInfo.EnterpriseInfo.Tbsj.ToString("yyyy-MM") + "'))" +
               " and NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + GlobalInfo.EnterpriseInfo.CurrentKPDID + "' " + condition;
            }
            DataSet ds = Query(sSql);
            // Both a null and an empty result show the notice, and the result is returned in
            // either case.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                MessageBox.Show("您没有可冲红的发票", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return ds;
        }

        //获取未上传的发票最早开票日期
        public static string GetWSCFPZXRQ()
        {
            // Takes the earliest KPRQ among invoices not yet uploaded (SCZT=0) or voided with
            // ZFSCBZ=0; the inner join leaves out invoices with no IEDP_FP_KJXX_KZ row.
            string sSql = "select min(a.kprq) as minkprq from IEDP_FP_KJXX a "+
 " inner join IEDP_FP_KJXX_KZ b on a.KPID=b.KPID "+
" where NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" +
                GlobalInfo.EnterpriseInfo.CurrentKPDID + "' and (a.SCZT=0 or (b.[SFZFFP]=1 and b.[ZFSCBZ] = 0))";

            DataSet ds = Query(sSql);
            // MIN with no matches still returns one row holding NULL, whose ToString is empty, so
            // "no pending invoice" also comes back as an empty string.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return ds.Tables[0].Rows[0][0].ToString();
            }
        }

    }
}
