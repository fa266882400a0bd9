/*
 * Builds SQL text for invoice records, print-template rows and customer and item lookups, and runs
 * it through the shared Query and ExcuteCommandWithNonData helpers. Most queries are limited to
 * the current taxpayer (EnterpriseInfo.CurrentNSRDZDAH) and often to the current KPDID. The
 * methods return DataSets, single values or success flags. String parameters placed inside quoted
 * SQL literals go through EscapeSqlLiteral first, and caller-built KPID lists must pass
 * IsSqlInList before they are appended after "in". Many list queries switch to a narrower SQL text
 * when GetRoleID() returns "20", adding a UserID filter on the current operator.
 */
using System;
using System.Linq;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.DataProveder.Service;
using System.Data;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside one SQL string literal, e.g.
            // O'Brien becomes O''Brien. A null value passes through as null, and string
            // concatenation then renders it as nothing, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a parenthesized, comma-separated list of literals: single-quoted strings
        /// whose inner quotes are doubled, or optionally negative integers and decimals, with
        /// whitespace allowed around them. For example, ('a','b''c') and (1, -2.5) match, while (),
        /// ('a',b) and ('a') or 1=1 do not, because the pattern is anchored at both ends.
        /// </summary>
        private static readonly Regex SqlInListPattern = new Regex(
            @"^\s*\(\s*(?:'(?:[^']|'')*'|-?\d+(?:\.\d+)?)(?:\s*,\s*(?:'(?:[^']|'')*'|-?\d+(?:\.\d+)?))*\s*\)\s*$");

        /// <summary>
        /// 判断字符串是否为仅由字面量组成的IN列表，如 ('a','b') 或 (1,2)
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static bool IsSqlInList(string list)
        {
            // Null returns false without running the regex, since Regex.IsMatch throws on a null
            // input.
            return list != null && SqlInListPattern.IsMatch(list);
        }

        #region 获取数据
        /// <summary>
        /// 获取打印上限
        /// </summary>
        /// <returns></returns>
        public static int GetHDSCTS()
        {
            // Reads SCTS from the current taxpayer's IEDP_FP_HDXX row; when several rows exist,
            // only the first one returned is used.
            string sql = "select SCTS from IEDP_FP_HDXX  where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' ";
            DataSet dt = Query(sql);
            // A missing DataSet or row yields 0. A DB-null or non-numeric SCTS turns into text
            // that int.Parse rejects, so it throws instead.
            if (dt == null || dt.Tables[0].Rows.Count == 0) return 0;
            else return int.Parse(dt.Tables[0].Rows[0][0].ToString().Trim());
        }

        /// <summary>
        /// 获取生成属性
        /// </summary>
        /// <returns></returns>
        public static string GetSCSXDM()
        {
            // Queries through a new DataProviderService instance rather than the Query helper used
            // by most methods here.
            DataProviderService ds = new DataProviderService();
            // Stays empty when the DataSet is null or has no row, so callers get "" rather than
            // null.
            string shuxing = string.Empty;
            string sql = "select SCSX_DM from IEDP_FP_HDXX  where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' ";
            DataSet dt = ds.QueryData(sql);
            if (dt != null && dt.Tables[0].Rows.Count > 0)
            {
                shuxing = dt.Tables[0].Rows[0][0].ToString().Trim();
            }
            return shuxing;
        }

        /// <summary>
        /// 转换当前时间格式为 年-月-日
        /// </summary>
        /// <param name="dateValue"></param>
        /// <returns></returns>
        private static string DateConvert(DateTime dateValue)
        {
            // Builds yyyy-MM-dd by hand, e.g. month 3 and day 5 become -03-05.
            string month = dateValue.Month.ToString();
            string day = dateValue.Day.ToString();
            // The > 9 test pads values 1 through 9 with a leading zero and leaves two-digit values
            // unchanged.
            if (!(dateValue.Month > 9))
            {
                month = "0" + dateValue.Month.ToString();
            }

            if (!(dateValue.Day > 9))
            {
                day = "0" + dateValue.Day.ToString();
            }
            // The year is written without padding, so a year below 1000 yields fewer than four
            // digits.
            string result = dateValue.Year.ToString() + "-" + month + "-" + day;
            return result;
        }

        /// <summary>
        /// 获取打印领照信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDYLZXX()
        {
            // Not limited to the current taxpayer or KPDID: returns DYLZ_FPDM and DYLZ_FPHM of all
            // IEDP_FP_KJXX_KZ rows with SFHZFP=1.
            string sql = "select DYLZ_FPDM,DYLZ_FPHM from IEDP_FP_KJXX_KZ where SFHZFP=1";
            return Query(sql);
        }

        /// <summary>
        /// 打印明细信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDZMXXX(string str)
        {
            // A null or empty str leaves the extra filter empty, so all detail rows of the current
            // taxpayer and KPDID are returned.
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                // str must be a complete literal list including its parentheses, e.g.
                // ('101','102'). Any other shape throws ArgumentException before any SQL runs.
                if (!IsSqlInList(str)) throw new ArgumentException("KPID列表格式不正确", "str");
                sql += "and IEDP_FP_KJXX.KPID in " + str;
            }
            // The LEFT JOIN keeps invoices that have no item rows, with XM and JE null for them.
            // Rows come back ordered by KPR.
            string sql1 = "select FP_DM,SPF_MC,KPR,XM,JE,FPHM  from IEDP_FP_KJXX LEFT JOIN IEDP_FP_KJXX_XM ON IEDP_FP_KJXX.[KPID]=IEDP_FP_KJXX_XM.KPID where  KPDID='" + EnterpriseInfo.CurrentKPDID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' " + sql + " order by  KPR";
            return Query(sql1);
        }
        /// <summary>
        /// 打印汇总信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDZMXXJ(string str)
        {
            // Uses the same optional KPID filter and validation as GetDZMXXX.
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                if (!IsSqlInList(str)) throw new ArgumentException("KPID列表格式不正确", "str");
                sql += "and IEDP_FP_KJXX.KPID in " + str;
            }
            // Grouping by KPR and XM gives per-issuer, per-item totals: FS counts distinct FPHM
            // and HJJE sums JE. Example: one invoice with two lines of item A worth 10 and 5 gives
            // FS 1 and HJJE 15 for that group.
            string sql1 = "select KPR,XM,COUNT(DISTINCT FPHM) AS FS,SUM(JE) AS HJJE  from IEDP_FP_KJXX LEFT JOIN IEDP_FP_KJXX_XM ON IEDP_FP_KJXX.[KPID]=IEDP_FP_KJXX_XM.KPID where  KPDID='" + EnterpriseInfo.CurrentKPDID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' " + sql + " group by KPR,XM";
            return Query(sql1);
        }

        /// <summary>
        /// 打印按收票方汇总信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDZHZXX(string str)
        {
            string sql = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                if (!IsSqlInList(str)) throw new ArgumentException("KPID列表格式不正确", "str");
                sql += "and IEDP_FP_KJXX.KPID in " + str;
            }
            // Adding SPF_MC to the grouping splits each issuer and item total further by SPF_MC,
            // so one KPR/XM pair can produce several rows.
            string sql1 = "select KPR,XM,SPF_MC,COUNT(DISTINCT FPHM) AS FS,SUM(JE) AS HJJE  from IEDP_FP_KJXX LEFT JOIN IEDP_FP_KJXX_XM ON IEDP_FP_KJXX.[KPID]=IEDP_FP_KJXX_XM.KPID where  KPDID='" + EnterpriseInfo.CurrentKPDID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' " + sql + " group by KPR,XM,SPF_MC";
            return Query(sql1);
        }

        #endregion

        #region 打印机管理
        /// <summary>
        /// 根据打印流水获取kpid
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKpidByLsh(string lsh)
        {
            // Only lsh comes from the caller and is escaped. Matching invoices are returned in
            // ascending KPRQ order.
            string sql = " select  KPID,KPRQ,HJJE from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and DZJZLSH='" + EscapeSqlLiteral(lsh) + "' order by KPRQ";
            return Query(sql);
        }
        /// <summary>
        /// 获取发票代码列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPDMS()
        {
            // DISTINCT collapses repeated FP_DM values into one row each.
            string sql = " select distinct FP_DM from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }

        /// <summary>
        /// 获取发票号码起列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPHM_Q()
        {
            // Builds the same distinct FPHM query as GetFPHMQ and GetFPHM_Z, scoped to the current
            // taxpayer and KPDID.
            string sql = " select distinct FPHM from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }

        /// <summary>
        /// 获取发票号码起列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPHMQ()
        {
            string sql = " select distinct FPHM from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }

        /// <summary>
        /// 红单查询获取发票号码起列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetCXFPHMQ()
        {
            string sql = " select distinct FPHM from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            // When GetRoleID returns "20", the query is replaced by one that also requires UserID
            // to equal SysInfo.CurrentOperatorID. Any other role sees all numbers of the taxpayer
            // and KPDID.
            if (GetRoleID() == "20")
            {
                sql = " select distinct FPHM from IEDP_FP_KJXX where UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";

            }
            return Query(sql);
        }

        /// <summary>
        /// 获取发票号码止列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPHM_Z()
        {
            string sql = " select distinct FPHM from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' ";
            return Query(sql);
        }
        /// <summary>
        /// 获取收票方识别号
        /// </summary>
        /// <returns></returns>
        public static DataSet GetSPF_SBH()
        {
            // Has no SFSCJZQD or role filter, unlike GetDZSPF_SBH.
            string sql = " select distinct SPF_SBH from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' ";
            return Query(sql);
        }


        /// <summary>
        /// 获取收票方识别号
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDZSPF_SBH()
        {
            // SFSCJZQD=0 keeps only rows that UpdataDJJZXX has not marked, since that method sets
            // the flag to 1. SetDJJZXX resets the flag to 0, so those rows reappear here.
            string sql = " select distinct SPF_SBH from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";
            // The role "20" variant keeps the SFSCJZQD=0 condition and adds the current operator's
            // UserID.
            if (GetRoleID() == "20")
            {
                sql = " select distinct SPF_SBH from IEDP_FP_KJXX where UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";

            }
            return Query(sql);
        }

        public static DataSet GetDZSPFSBH()
        {
            // Returns the same distinct SPF_SBH list without the SFSCJZQD or role filters.
            string sql = " select distinct SPF_SBH from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }
        /// <summary>
        /// 获取收票方名称
        /// </summary>
        /// <returns></returns>
        public static DataSet GetSPF_MC()
        {
            // Distinct SPF_MC values for the current taxpayer and KPDID, with no role narrowing.
            string sql = " select distinct SPF_MC from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }


        /// <summary>
        /// 获取开票行业列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKJHY()
        {
            // The LEFT JOIN to IEDP_DM_HY attaches HYFL_MC; a code with no match there comes back
            // with a null name.
            string sql = "select distinct a.HYFL_DM,b.HYFL_MC from IEDP_FP_KJXX as a left join IEDP_DM_HY as b on a.HYFL_DM=b.HYFL_DM where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";
            if (GetRoleID() == "20")
            {
                // In the role "20" variant, UserID is qualified with a. so that it refers to the
                // invoice table.
                sql = "select distinct a.HYFL_DM,b.HYFL_MC from IEDP_FP_KJXX as a left join IEDP_DM_HY as b on a.HYFL_DM=b.HYFL_DM where a.UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";

            }
            return Query(sql);
        }
        /// <summary>
        /// 获取开票行业列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKJHYCX()
        {
            // Same as GetKJHY but without SFSCJZQD=0, so rows already marked by UpdataDJJZXX are
            // included.
            string sql = "select distinct a.HYFL_DM,b.HYFL_MC from IEDP_FP_KJXX as a left join IEDP_DM_HY as b on a.HYFL_DM=b.HYFL_DM where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            if (GetRoleID() == "20")
            {
                sql = "select distinct a.HYFL_DM,b.HYFL_MC from IEDP_FP_KJXX as a left join IEDP_DM_HY as b on a.HYFL_DM=b.HYFL_DM where a.UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";

            }
            return Query(sql);
        }

        /// <summary>
        /// 获取发票种类名称列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFPZL()
        {
            // Although it starts from IEDP_FP_ZL, the WHERE condition on B.NSRDZDAH drops kinds
            // with no matching invoice. Only kinds used by the current taxpayer and KPDID are
            // listed.
            string sql = "select distinct A.FPZL_DM,FPZL_MC FROM IEDP_FP_ZL AS A LEFT JOIN IEDP_FP_KJXX AS B ON A.[FPZL_DM]=B.FPZL_DM  where B.[NSRDZDAH]='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }

        /// <summary>
        /// 红单查询获取发票种类名称列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetCXFPZL()
        {
            string sql = "select distinct A.FPZL_DM,FPZL_MC FROM IEDP_FP_ZL AS A LEFT JOIN IEDP_FP_KJXX AS B ON A.[FPZL_DM]=B.FPZL_DM  where B.[NSRDZDAH]='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            if (GetRoleID() == "20")
            {
                // The role "20" variant adds B.UserID, the invoice-side column, for the current
                // operator.
                sql = "select distinct A.FPZL_DM,FPZL_MC FROM IEDP_FP_ZL AS A LEFT JOIN IEDP_FP_KJXX AS B ON A.[FPZL_DM]=B.FPZL_DM  where B.[UserID]='" + SysInfo.CurrentOperatorID + "' and B.[NSRDZDAH]='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";

            }
            return Query(sql);
        }


        /// <summary>
        /// 获取开票员下拉列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKPY()
        {
            // Returns distinct KPR values from rows with SFSCJZQD=0; GetKPYCX below drops that
            // condition.
            string sql = " select distinct KPR from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";
            if (GetRoleID() == "20")
            {
                sql = " select distinct KPR from IEDP_FP_KJXX where UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SFSCJZQD=0";

            }
            return Query(sql);
        }

        public static DataSet GetKPYCX()
        {
            // Returns all distinct KPR values of the taxpayer and KPDID, whether or not they are
            // marked, with the same role "20" narrowing.
            string sql = " select distinct KPR from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' ";
            if (GetRoleID() == "20")
            {
                sql = " select distinct KPR from IEDP_FP_KJXX where UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";

            }
            return Query(sql);
        }
        /// <summary>
        /// 获取开票项目列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKPXM()
        {
            // Not scoped to taxpayer or KPDID: lists every distinct XM in IEDP_FP_KJXX_XM. Role
            // "20" narrows only by the item table's own UserID.
            string sql = "select distinct XM from IEDP_FP_KJXX_XM";
            if (GetRoleID() == "20")
            {
                sql = "select distinct XM from IEDP_FP_KJXX_XM where UserID='" + SysInfo.CurrentOperatorID + "'";

            }
            return Query(sql);
        }
        /// <summary>
        /// 获取对账信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetDZJZLSH()
        {
            // Rows whose DZJZLSH is null are excluded, so only invoices already given a DZJZLSH
            // contribute values.
            string sql = " select distinct DZJZLSH from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and DZJZLSH is not null";
            if (GetRoleID() == "20")
            {
                sql = " select distinct DZJZLSH from IEDP_FP_KJXX where UserID='" + SysInfo.CurrentOperatorID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and DZJZLSH is not null";

            }
            return Query(sql);
        }
        /// <summary>
        /// 获取当前所选发票打印印制状态
        /// </summary>
        /// <returns></returns>
        public static bool GetFPDYZT(string kpid)
        {
            // Expects a matching row: Rows[0] throws when there is none.
            string sql = "select DYZT from IEDP_FP_KJXX  where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and KPID='" + EscapeSqlLiteral(kpid) + "'";
            DataSet dt = Query(sql);
            // bool.Parse accepts only "True" or "False" (any case, trimmed), so DYZT has to come
            // back from Query as a Boolean or such text.
            return bool.Parse(dt.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 更新已打印印制状态
        /// </summary>
        /// <returns></returns>
        public static bool UpdataDYZT(string kpid)
        {
            // Sets DYZT=1 for the given KPID under the current taxpayer and KPDID. The returned
            // flag is whatever ExcuteCommandWithNonData reports.
            string sql = "update IEDP_FP_KJXX set DYZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and KPID='" + EscapeSqlLiteral(kpid) + "'";
            if (ExcuteCommandWithNonData(sql))
            { return true; }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 更新打印结转
        /// </summary>
        /// <returns></returns>
        public static bool UpdataDJJZXX(string con, string lsh)
        {
            // A null, empty or malformed con returns false without touching the database, whereas
            // the Get* readers above throw on a malformed list.
            if (!string.IsNullOrEmpty(con) && IsSqlInList(con))
            {
                con = "and KPID in " + con;
                // Stamps each listed invoice with the escaped lsh and SFSCJZQD=1, which hides it
                // from the SFSCJZQD=0 lists above. Example: con ('7','9') with lsh L1 updates KPID
                // 7 and 9 of the current taxpayer and KPDID.
                string sql = "update IEDP_FP_KJXX set DZJZLSH='" + EscapeSqlLiteral(lsh) + "',SFSCJZQD=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' " + con;
                if (ExcuteCommandWithNonData(sql))
                { return true; }
                else
                {
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// 作废打印结转
        /// </summary>
        /// <returns></returns>
        public static bool SetDJJZXX(string con, string lsh)
        {
            if (!string.IsNullOrEmpty(con) && IsSqlInList(con))
            {
                con = "and KPID in " + con;
                // Reverses UpdataDJJZXX for the listed KPIDs: DZJZLSH becomes null and SFSCJZQD
                // becomes 0, so the rows show up again in the SFSCJZQD=0 lists.
                string sql = "update IEDP_FP_KJXX set DZJZLSH=null,SFSCJZQD=0 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' " + con;
                if (ExcuteCommandWithNonData(sql))
                { return true; }
                else
                {
                    return false;
                }
            }
            else return false;
        }



        /// <summary>
        /// 获取用户打印模板
        /// </summary>
        /// <returns></returns>
        public static string GetMbAAByFpzl(string fpzl_dm, string hyfl_dm)
        {
            // Picks a template in two levels. The inner query finds the IEDP_MB_WH ID mapped to
            // this FPZL_DM and HYFL_DM whose YXQ_Q..YXQ_Z window contains the day after
            // EnterpriseInfo.Tbsj; a null YXQ_Z means the window has no end. The highest numeric
            // BBH wins, and the outer query then returns that entry's client rows with the highest
            // C_BBH first. CAST makes "10" rank above "9", unlike text order.
            string sql = "select MB_ALL from IEDP_FP_MB_Client where WH_ID = (select distinct a.ID from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlLiteral(fpzl_dm) + "' and b.HYFL_DM='" + EscapeSqlLiteral(hyfl_dm) + "' and a.NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc limit 1) order by CAST(C_BBH AS INT) desc";
            DataSet ids = Query(sql);
            // When no template is tied to this HYFL_DM, the method retries with one mapped to the
            // invoice kind alone (HYFL_DM is null).
            if (ids.Tables[0].Rows.Count == 0)
            {
                sql = "select MB_ALL from IEDP_FP_MB_Client where WH_ID = (select distinct a.ID from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlLiteral(fpzl_dm) + "' and b.HYFL_DM is null and a.NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc limit 1) order by CAST(C_BBH AS INT) desc";
                ids = Query(sql);
            }
            // An empty string, not null, signals that neither lookup found a template.
            if (ids.Tables[0].Rows.Count == 0)
                return "";
            // Only the first row, i.e. the highest C_BBH, is used.
            return ids.Tables[0].Rows[0]["MB_ALL"].ToString();
        }

        /// <summary>
        /// 发票所用模版
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataRowView GetFPMBByID(long id)
        {
            // id is a long, so it is appended without quotes. The inner join drops client rows
            // whose WH_ID has no IEDP_MB_WH entry.
            string sql = "SELECT a.ID,GRID_ZDY,PM_ZDY,MB_ALL,FORMULA,C_BBH,MB_DM,b.ID,MB_MC,BBH,SS_SWJG_DM,MBXX FROM IEDP_FP_MB_Client as a inner join IEDP_MB_WH as b on b.ID=a.WH_ID WHERE a.[ID] = " + id.ToString();
            DataView result = Query(sql).Tables[0].DefaultView;
            // Returns the first row view, or null when no client template has this ID.
            if (result.Count > 0)
            {
                return result[0];
            }
            else
                return null;
        }


        /// <summary>
        /// 更新发票模版
        /// </summary>
        /// <param name="info"></param>
        /// <param name="id"></param>
        public static void UpdateFPMB(DesignerInfo info, long id)
        {
            // Each DesignerInfo text is quote-doubled inline, the same step EscapeSqlLiteral
            // performs, but a null member throws on Replace. The result of
            // ExcuteCommandWithNonData is discarded.
            string sql = "UPDATE IEDP_FP_MB_Client SET PM_ZDY = '" + info.ZdypmItem.Replace("'", "''") + "', GRID_ZDY = '" + info.ZdypmGridItem.Replace("'", "''") + "', MB_ALL = '" + info.AllCode.Replace("'", "''") + "', FORMULA = '" + info.Formula.Replace("'", "''") + "' WHERE [ID] = " + id.ToString();
            ExcuteCommandWithNonData(sql);
        }


        /// <summary>
        /// 新增发票模版
        /// </summary>
        /// <param name="info"></param>
        /// <param name="id"></param>
        /// <param name="bbh"></param>
        public static void InsertFPMB(DesignerInfo info, string id, int bbh)
        {
            // WH_ID and C_BBH are written as quoted text. The template readers compare WH_ID with
            // IEDP_MB_WH.ID and order by CAST(C_BBH AS INT), so bbh still sorts numerically.
            string sql = "insert into IEDP_FP_MB_Client (WH_ID, PM_ZDY,GRID_ZDY,MB_ALL,FORMULA,C_BBH) values ('" + EscapeSqlLiteral(id) + "','" + info.ZdypmItem.Replace("'","''") + "','" + info.ZdypmGridItem.Replace("'", "''") + "','" + info.AllCode.Replace("'", "''") + "','" + info.Formula.Replace("'", "''") + "','"+ bbh.ToString() +"') ";

            ExcuteCommandWithNonData(sql);
        }




        /// <summary>
        /// 特殊发票模版
        /// </summary>
        /// <returns></returns>
        public static DataTable GetFPMBDE()
        {
            // Returns the whole lookup table as the first DataTable, with no filters.
            string sql = "SELECT * FROM IEDP_DM_FPMB_DE";
            return Query(sql).Tables[0];
        }



        /// <summary>
        /// 获取单元格信息
        /// </summary>
        /// <returns></returns>
        public static DataTable GetFPMBDE4Cell()
        {
            // Returns the whole cell lookup table unfiltered, like GetFPMBDE.
            string sql = "SELECT * FROM IEDP_DM_FPMB_DE4CELL";
            return Query(sql).Tables[0];
        }


        /// <summary>
        /// 获取图片
        /// </summary>
        /// <returns></returns>
        public static byte[] GetFPMBImage(string bm)
        {
            // A null or empty code returns null without querying.
            if (string.IsNullOrEmpty(bm))
            {
                return null;
            }
            else
            {
                string sql = "SELECT [DATA] FROM IEDP_DM_MB_IMAGE WHERE IMAGE_DM='" + bm.Replace("'", "''") + "'";

                // Fetches the [DATA] column, index 0 of the result, through the dps provider as a
                // byte array.
                return dps.GetBolbData(sql, 0);
            }
        }
        #endregion

        /// <summary>
        /// 获取开票点信息列表
        /// </summary>
        /// <returns></returns>
        public static DataSet GetKPDXX()
        {
            // Lists enabled (QYBZ=1) IEDP_KPAddress rows whose SJKPDID equals the current KPDID.
            string sql = "select * from IEDP_KPAddress where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and QYBZ=1 and SJKPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            return Query(sql);
        }

        /// <summary>
        /// 获取常用客户信息
        /// </summary>
        /// <returns></returns>
        public static string[] GetSPF_SBH(string mc)
        {
            // Looks up a frequent customer by KHXX_MC and returns KHXX_Number and DZ from the
            // first match.
            string sql = "select KHXX_Number,DZ from IEDP_FP_CYKHXXSZ where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KHXX_MC='" + EscapeSqlLiteral(mc) + "'";
            DataSet ds = Query(sql);
            // The array always has two slots. With no match both stay null, so callers need a null
            // check rather than an empty-string check.
            string[] str = new string[2];
            if (ds.Tables[0].Rows.Count != 0)
            {
                str[0] = ds.Tables[0].Rows[0]["KHXX_Number"].ToString();
                str[1] = ds.Tables[0].Rows[0]["DZ"].ToString();
            }
            return str;
        }

        /// <summary>
        /// 获取常用客户信息
        /// </summary>
        /// <returns></returns>
        public static string[] GetSPF_MC(string sbh)
        {
            // Reverse lookup by KHXX_Number, returning KHXX_MC in slot 0 and DZ in slot 1.
            string sql = "select KHXX_MC,DZ from IEDP_FP_CYKHXXSZ where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KHXX_Number='" + EscapeSqlLiteral(sbh) + "'";
            DataSet ds = Query(sql);
            string[] str = new string[2];
            if (ds.Tables[0].Rows.Count != 0)
            {
                str[0] = ds.Tables[0].Rows[0]["KHXX_MC"].ToString();
                str[1] = ds.Tables[0].Rows[0]["DZ"].ToString();
            }
            return str;
        }

        /// <summary>
        /// 获取常用客户信息
        /// </summary>
        /// <returns></returns>
        public static string[] GetSPF_DZ(string dz)
        {
            // Lookup by DZ, returning KHXX_MC then KHXX_Number. The slot contents differ between
            // these three helpers, so callers must index accordingly.
            string sql = "select KHXX_MC,KHXX_Number from IEDP_FP_CYKHXXSZ where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and DZ='" + EscapeSqlLiteral(dz) + "'";
            DataSet ds = Query(sql);
            string[] str = new string[2];
            if (ds.Tables[0].Rows.Count != 0)
            {
                str[0] = ds.Tables[0].Rows[0]["KHXX_MC"].ToString();
                str[1] = ds.Tables[0].Rows[0]["KHXX_Number"].ToString();
            }
            return str;
        }

        /// <summary>
        /// 检查发票是否存在
        /// </summary>
        /// <param name="fp_dm"></param>
        /// <param name="fphm"></param>
        /// <returns></returns>
        public static int FindFP(string fp_dm, string fphm)
        {
            // count(*) yields exactly one row, holding the number of invoices with this FP_DM and
            // FPHM under the current taxpayer and KPDID; any value above 0 means the invoice
            // exists.
            string sql = "select count(*) from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and FP_DM='" + EscapeSqlLiteral(fp_dm) + "' and FPHM='" + EscapeSqlLiteral(fphm) + "'and KPDID='" + EnterpriseInfo.CurrentKPDID + "'";
            DataSet dt = Query(sql);
            // A null DataSet or empty table is treated as a count of 0.
            if (dt == null || dt.Tables[0].Rows.Count == 0) return 0;
            else return int.Parse(dt.Tables[0].Rows[0][0].ToString());
        }


        /// <summary>
        /// 获取常用开票项目信息
        /// </summary>
        /// <param name="xmmc"></param>
        /// <returns></returns>
        public static DataSet GetXmxx(string xmmc)
        {
            // Returns only active rows (YXBZ=1) of the taxpayer's item settings for this KPXM.
            string sql = "select JLDW,DJ,GG from IEDP_FP_CYKPXMSZ where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPXM='" + EscapeSqlLiteral(xmmc) + "' and YXBZ=1";
            return Query(sql);
        }


        /// <summary>
        /// 获取相关模板编号的最大版本号
        /// </summary>
        /// <param name="mb_dm"></param>
        /// <returns></returns>
        public static string GetMaxBBH(string mb_dm)
        {
            // BBH is ordered as an integer, so of "9" and "10" the method returns "10". The stored
            // text is returned, or "" when the MB_DM has no rows.
            string sql = "select BBH from IEDP_MB_WH where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and MB_DM='" + EscapeSqlLiteral(mb_dm) + "' order by CAST(BBH AS INT) desc";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取纳税人状态
        /// </summary>
        /// <returns></returns>
        public static string GetNsrzt()
        {
            // Reads both status codes from the taxpayer's IEDP_KJYWRJCXX row; "" means no row
            // exists.
            string sql = "select NSRZT_DM_DS,NSRZT_DM_GS from IEDP_KJYWRJCXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else
            {
                string nsrzt_ds = ds.Tables[0].Rows[0]["NSRZT_DM_DS"].ToString();
                string nsrzt_gs = ds.Tables[0].Rows[0]["NSRZT_DM_GS"].ToString();
                // Prefers NSRZT_DM_GS and falls back to NSRZT_DM_DS when it is empty or DB-null,
                // since ToString turns DB-null into "". Example: GS "" and DS "03" gives "03".
                if (!string.IsNullOrEmpty(nsrzt_gs)) return nsrzt_gs;
                else return nsrzt_ds;
            }
        }

        /// <summary>
        /// 获取小票模板
        /// </summary>
        /// <param name="kpid"></param>
        /// <returns></returns>
        public static string GetMbid(string kpid)
        {
            // Follows the IEDP_FP_KJXX_MB link from a KPID to the client template's MB_ALL,
            // without taxpayer or KPDID scope. With no match it returns ""; with several matches
            // the first returned row wins, since no ORDER BY is given.
            string sql = "select MB_ALL from IEDP_FP_MB_Client as a left join IEDP_FP_KJXX_MB as b on a.ID=b.MB_ID where KPID='" + EscapeSqlLiteral(kpid) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            return ds.Tables[0].Rows[0][0].ToString();
        }


    }
}
