/*
 * Static helpers for invoice data: most methods build SQL text scoped to the current taxpayer
 * (EnterpriseInfo.CurrentNSRDZDAH) and often to the current invoicing point (CurrentKPDID). Values
 * pass through EscapeSql and run through Query, which returns a DataSet, or through the provider's
 * GetScalar. CheckZC and CheckCZ compare this month's issued totals against per-taxpayer limits
 * read from IEDP_FP_HDXX. The stock-range part works on rows holding FPZL_DM, FP_DM, FPQH and
 * FPZH: SpliteZKC subtracts used number ranges from available ones per type/code pair through
 * SpliteZKCForOneRowHM, AddOneRowToZKC, GetNextHM/GetPreHM and UpdateFS. CheckValidForHM checks a
 * new allocation against available stock and shows a MessageBox at the first problem. Invoice
 * numbers are zero-padded strings, and arithmetic on them keeps their width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using System.Windows.Forms;
using System.Data;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>  
    /// 发票内部数据处理
    /// </summary>  
    public partial class FPManage
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value stays inside the surrounding quoted SQL
            // literal, e.g. a'b becomes a''b; null comes back null, which string concatenation
            // then turns into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询数据库 返回结果集
        /// </summary>
        /// <param name="selectoinString">查询SQL语句</param>
        /// <returns>数据集结果</returns>
        public static DataSet Query(string selectoinString)
        {
            // Every DataSet query in this class goes through here to the shared dps provider;
            // callers index Tables[0] without checking, so they depend on the result carrying at
            // least one table.
            DataSet ds = FPManage.dps.QueryData(selectoinString);
            return ds;
        }
        /// <summary>
        /// 发票种类
        /// </summary>
        /// <returns>以发票种类为列  以发票种类为行</returns>
        internal static DataSet GetFP_DM()
        {
            // Distinct pairs of type code and invoice code present in the stock table, across all
            // taxpayers and points.
            string selectoinString = "select distinct FPZL_DM,FP_DM from IEDP_FP_KC";
            return Query(selectoinString);
        }

        /// <summary>
        /// 获取行业
        /// </summary>
        /// <returns>行业</returns>
        internal static DataSet GetHY()
        {
            return Query("select * from IEDP_DM_HY");
        }
        internal static DataSet GetHXYY1()
        {
            // Unlike GetHXYY, this applies no XYBZ/YXBZ filter, so every reason row is returned.
            return Query("select * from IEDP_HXYY");
        }
        /// <summary>
        /// 获取经营
        /// </summary>
        /// <returns>经营</returns>
        internal static DataSet GetLW()
        {
            // Same table as GetXMXX, but with no taxpayer or YXBZ filter.
            return Query("select * from IEDP_FP_CYKPXMSZ");
        }
        /// <summary>
        /// 根据当前纳税人地址和金额验证自查小票金额上线判断
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        internal static bool CheckZC(decimal money)
        {
            bool flag = true;
            // The limit comes from the taxpayer's IEDP_FP_HDXX record; only its first row is read.
            string sql = "select * from IEDP_FP_HDXX where NSRDZDAH = '" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            DataSet ds = Query(sql);
            // No limit record, or a null MYKPXE further down, means no monthly limit applies and
            // the amount is accepted.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return true;
            }
            else
            {
                if (ds.Tables[0].Rows[0]["MYKPXE"] is DBNull)
                {
                    return true;
                }
                else
                { 
                    decimal money2 =0.00m;
                    money2 = Convert.ToDecimal(ds.Tables[0].Rows[0]["MYKPXE"].ToString());
                    string sqljk;
                    // Sums HJJE over this taxpayer's invoices that are neither red (SFHZFP=0) nor
                    // void (SFZFFP=0), within a window from one second past the start of the
                    // current month to one second before the next month, using SQLite date
                    // modifiers on 'now', which SQLite evaluates in UTC.
                    sqljk = String.Format("select SUM(a.HJJE) as zj from IEDP_FP_KJXX a inner join IEDP_FP_KJXX_KZ b on a.KPID=b.KPID where\r\n            b.SFHZFP=0 and b.SFZFFP=0 and NSRDZDAH='{0}' and a.KPRQ between datetime('now','start of month','+1 second') and datetime('now','start of month','+1 month','-1 second') ", EscapeSql(EnterpriseInfo.CurrentNSRDZDAH));
            
                    DataSet dsjk = Query(sqljk);
                    decimal moneyjk = 0.00m;
                    // SUM over no matching rows still yields one row with a null zj, so moneyjk
                    // stays 0 in that case.
                    if (dsjk.Tables[0].Rows.Count > 0)
                    {
                        if (!(dsjk.Tables[0].Rows[0]["zj"] is DBNull))
                        {
                            moneyjk = Convert.ToDecimal(dsjk.Tables[0].Rows[0]["zj"].ToString());
                        }
                   }
                   // Rejects only when the month total plus the new amount exceeds the limit;
                   // equality passes. Example: limit 10000 and 9500 already issued: money 500
                   // gives 10000 and passes, money 600 gives 10100 and fails.
                   if (moneyjk + money > money2)
                       {
                           flag = false;
                       }
                   
                    return flag;
                }
            
           }  
           
        }
        /// <summary>
        /// 根据当前纳税人地址和金额验证红字小票金额上线判断
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        internal static bool CheckCZ(decimal money)
        {
            // Same flow as CheckZC, but for red invoices against the HZMYKPXE limit.
            bool flag = true;
            string sql = "select * from IEDP_FP_HDXX where NSRDZDAH = '" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
            {
                return true;
            }
            else
            {
                if (ds.Tables[0].Rows[0]["HZMYKPXE"] is DBNull)
                {
                    return true;
                }
                else
                {
                    decimal money2 = 0.00m;
                    money2 = Convert.ToDecimal(ds.Tables[0].Rows[0]["HZMYKPXE"].ToString());
                    string sqljk;
                    // Same month window as CheckZC, summing invoices flagged red (SFHZFP=1) that
                    // are not void.
                    sqljk = String.Format("select SUM(a.HJJE) as zj from IEDP_FP_KJXX a inner join IEDP_FP_KJXX_KZ b on a.KPID=b.KPID where\r\n            b.SFHZFP=1 and b.SFZFFP=0 and NSRDZDAH='{0}' and a.KPRQ between datetime('now','start of month','+1 second') and datetime('now','start of month','+1 month','-1 second') ", EscapeSql(EnterpriseInfo.CurrentNSRDZDAH));
                
                    DataSet dsjk = Query(sqljk);
                    decimal moneyjk = 0.00m;
                    if (dsjk.Tables[0].Rows.Count > 0)
                    {
                        if (!(dsjk.Tables[0].Rows[0]["zj"] is DBNull))
                        {
                            moneyjk = Convert.ToDecimal(dsjk.Tables[0].Rows[0]["zj"].ToString());
                        }
                   }
                   // Absolute values make the test independent of the sign carried by red amounts.
                   // Example: limit 5000, month sum -4800, money -300 gives 4800 + 300 = 5100 >
                   // 5000, so the result is false.
                   if (Math.Abs(moneyjk) + Math.Abs(money) > money2)
                       {
                           flag = false;
                       }
                   
                    return flag;
                }
            
            }
            
        }
        /// <summary>
        /// 获取行业分类代码
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns>行业分类代码</returns>
        public static string GetHYFL_DMBYFPHM(string fpzl_dm,string fp_dm,string fphm)
        {
            // Matches on type code, invoice code and number with no taxpayer filter; returns the
            // first row's HYFL_DM, or an empty string when no row matches or the value is null.
            string sql = "select HYFL_DM from IEDP_FP_KJXX where FPZL_DM='"
                    +EscapeSql(fpzl_dm)
                    + "' AND FP_DM='"+EscapeSql(fp_dm)+"' AND FPHM ='"+EscapeSql(fphm)
                    +"'";
            string ret = string.Empty;
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (!(ds.Tables[0].Rows[0]["HYFL_DM"] is DBNull))
                {
                    ret = ds.Tables[0].Rows[0]["HYFL_DM"].ToString();
                }
               
            }
            return ret;     
        }
        /// <summary>
        /// 根据发票代码和发票号码查找发票种类代码
        /// </summary>
        /// <param name="fp_dm"></param>
        /// <param name="fphm"></param>
        /// <returns></returns>
        public static string GetFzl_dmByFpxx(string fp_dm, string fphm)
        {
            string sql = "select FPZL_DM from IEDP_FP_KJXX where FP_DM='"
                    + EscapeSql(fp_dm) + "' AND FPHM ='" + EscapeSql(fphm) + "'";
            DataSet ds = Query(sql);
            // Returns the first column of the first match, which is FPZL_DM, or an empty string
            // when nothing matches.
            if (ds == null || ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 获取指定发票代码和发票号码的开具信息
        /// </summary>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns>没有则为空</returns>
        public static DataSet GetFP_CH(string fpdm,string fphm)
        {
            DataSet ds = null;
            string sql = string.Empty;
            // Scoped to the current taxpayer and invoicing point, so an invoice recorded under
            // another point is not found.
            sql = "select SCZT,KPID,HZBH,KJZT_DM,HJJE,KPRQ from IEDP_FP_KJXX where NSRDZDAH='"
                        + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                        + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FP_DM='"+EscapeSql(fpdm)+"' and FPHM='"+EscapeSql(fphm)+"'";

            ds = Query(sql);
            // Returns null rather than an empty DataSet when there is no match, so callers must
            // test for null.
            if (ds.Tables[0].Rows.Count > 0)
            {
                return ds;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取发票种类名称
        /// </summary>
        /// <returns>发票种类</returns>
        internal static DataSet GetFPZL_MC()
        {
            string sql = "select distinct * from IEDP_FP_ZL where NSRDZDAH='"
               + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
               + "'";
            return Query(sql);
        }
        /// <summary>
        /// 获取发票种类名称
        /// </summary>
        /// <returns>发票种类</returns>
        internal static DataSet GetFPZL_MCS()
        {
            // Links industry codes to invoice types through the template mapping IEDP_FP_MB_DZ and
            // keeps only the taxpayer's types with SCBZ='N'. Each row pairs one industry with one
            // type, its SWJGLX and the single-invoice limit DFFPKPXE.
            string sql = "select distinct a.HYFL_DM,a.HYFL_MC,c.FPZL_DM,c.FPZL_MC,b.SWJGLX,c.DFFPKPXE from IEDP_DM_HY a "
                + " inner join IEDP_FP_MB_DZ b "
                + " on  a.HYFL_DM=b.HYFL_DM inner join IEDP_FP_ZL c on\r\nc.FPZL_DM =b.FPZL_DM "
                + " where c.NSRDZDAH = '" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                + "' and c.SCBZ='N'";
            return Query(sql);
        }
        /// <summary>
        /// 获取指定发票种类代码的发票行业名称信息
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <returns>行业名称</returns>
        internal static DataSet GetFPZL_MCS(string fpzl_dm)
        {
            // Same join as the parameterless overload, narrowed to one type code.
            string sql = "select distinct a.HYFL_DM,a.HYFL_MC,c.FPZL_DM,c.FPZL_MC,b.SWJGLX,c.DFFPKPXE from IEDP_DM_HY a "
                + " inner join IEDP_FP_MB_DZ b "
                + " on  a.HYFL_DM=b.HYFL_DM inner join IEDP_FP_ZL c on\r\nc.FPZL_DM =b.FPZL_DM "
                + " where c.NSRDZDAH = '" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                + "' and c.SCBZ='N' and c.FPZL_DM='"+EscapeSql(fpzl_dm)+"'";
            return Query(sql);
        }        
        /// <summary>
        /// 查找可用的发票种类代码
        /// </summary>
        /// <returns>发票种类代码</returns>
        internal static DataSet GetFPZL_DM()
        {
            // The left join to IEDP_FP_KC adds no condition, so every type configured for the
            // taxpayer is listed whether or not stock rows exist; DISTINCT collapses the duplicate
            // rows the join produces.
            string sql = "select distinct a.[FPZL_DM],FPZL_MC from IEDP_FP_ZL as a left join IEDP_FP_KC as b on a.[FPZL_DM]=b.FPZL_DM "
            + "WHERE A.NSRDZDAH='"
            + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
            + "'";
            return Query(sql);
        }
        /// <summary>
        /// 获取所有行业分类名称
        /// </summary>
        /// <returns>行业分类</returns>
        internal static DataSet GetHYFL_MC()
        {
            string sql = "select distinct * from IEDP_DM_HY ";

            return Query(sql);
        }
        /// <summary>
        /// 获取单位基本信息
        /// </summary>
        /// <returns>开票单位基本信息</returns>
        internal static DataSet GainKPDXX()
        {
            string sql = "select distinct * from IEDP_KPAddress where NSRDZDAH='"
            + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
            + "'";
            return Query(sql);
        }
        #region 红字信息表操作       
        /// <summary>
        /// 获取红字原因
        /// </summary>
        /// <returns>红字原因</returns>
        internal static DataSet GetHXYY()
        {
            // Only reasons with both XYBZ and YXBZ set to 'Y' are returned.
            string sql = "select * from IEDP_HXYY where XYBZ='Y' and YXBZ='Y'";
            return Query(sql);
        }
        /// <summary>
        /// 获取红字库存
        /// </summary>
        /// <returns>红字库存</returns>
        internal static DataSet GetHxKC()
        {
            // Red stock rows not yet tied to a HZBH, ordered by type, code and start number.
            string sql = "select * from IEDP_FP_HXKC where NSRDZDAH='"
                       + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                       + "' and HZBH is null order by FPZL_DM,FP_DM,FPQH";
            return Query(sql);
        }
        /// <summary>
        /// 获取空红字库存
        /// </summary>
        /// <returns></returns>
        internal static DataSet GetNullHxKC()
        {
            // The always-false condition returns no rows but keeps the table's full column schema,
            // giving callers an empty table to fill.
            string sql = "select * from IEDP_FP_HXKC where 1=2";
            return Query(sql);
        }
        /// <summary>
        /// 获取空历史库存
        /// </summary>
        /// <returns>空历史库存</returns>
        internal static DataSet GetNullLsKC()
        {
            // Empty table with the IEDP_FP_KC_LS schema, built the same way as GetNullHxKC.
            string sql = "select * from IEDP_FP_KC_LS where 1=2";
            return Query(sql);
        }
        /// <summary>
        /// 获取可用库存
        /// </summary>
        /// <returns>可用库存</returns>
        internal static DataSet GetAvialableKC()
        {
            // Ordering by type, code and start number keeps the rows of each type/code pair
            // together and ascending, which is the grouping the splitting and checking code walks
            // through.
            string sql = "select * from IEDP_FP_KC where KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                + "' and NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                + "' order by FPZL_DM,FP_DM,FPQH";
            return Query(sql);
        }
        #endregion

        #region 历史库存信息表操作
        /// <summary>
        /// 获取缺省的发票分发初始表
        /// </summary>
        /// <returns>历史表</returns>
        internal static DataSet GetFPFPKC()
        {
            // Empty schema made of the history table plus the IEDP_KPAddress columns joined on TOS
            // = KPDID, used as the starting table for distribution rows.
            string fpkc_ls_FPFP = "select * from IEDP_FP_KC_LS left join IEDP_KPAddress on IEDP_FP_KC_LS.TOS =IEDP_KPAddress.KPDID where 1=2";
            return FPManage.Query(fpkc_ls_FPFP);
        }
        /// <summary>
        /// 获取缺省的发票调拨初始表
        /// </summary>
        /// <returns></returns>
        internal static DataSet GetFPTPKC()
        {
            string fpkc_ls_FPTP = string.Empty;
            // Both branches return no rows, so the constant expressions only add SJKPDMC and KPDMC
            // columns to the history schema. When CurrentSJKPDMC is null or empty, a fixed literal
            // takes its place.
            if (string.IsNullOrEmpty(EnterpriseInfo.CurrentSJKPDMC))
            {
                fpkc_ls_FPTP = "select *,'税务机关' as SJKPDMC, '" + EscapeSql(EnterpriseInfo.CurrentKPDMC)
                    + "' as KPDMC from IEDP_FP_KC_LS where 1=2";
            }
            else
            {
                fpkc_ls_FPTP = "select * ,'" + EscapeSql(EnterpriseInfo.CurrentSJKPDMC) + "' as SJKPDMC, '" + EscapeSql(EnterpriseInfo.CurrentKPDMC)
                    + "' as KPDMC from  IEDP_FP_KC_LS where 1=2";
            }
            return Query(fpkc_ls_FPTP);
        }
        #endregion

        /// <summary>
        /// 提取打印发票的库存
        /// </summary>
        /// <returns>发票的库存</returns>
        internal static DataSet GetKC()
        {
            // SUMFS totals FS over every IEDP_FP_KC_LS row with State='01', with no taxpayer or
            // point filter, so the same total repeats on each stock row.
            string kc = "select * ,(select sum(FS) from IEDP_FP_KC_LS where State='01') as SUMFS from IEDP_FP_KC where KPDID='"
                        + EscapeSql(EnterpriseInfo.CurrentKPDID)
                        + "' and NSRDZDAH='"
                        + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                        + "' order by FPZL_DM,FP_DM,FPQH";
            return Query(kc);
        }
        /// <summary>
        /// 依据实际发放的数量调整库存
        /// </summary>
        /// <param name="ds">收发明细表</param>
        public static void UpdateFSAndFPQH(DataSet ds)
        {
            // Each row of ds.Tables[0] is a stock range; the count of already-issued numbers
            // inside it, taken from getSYSL, is removed from the front of that range.
            int FS, SYSL;
            string FPQH;
            int weishu;
            Int64 nFPQH;

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // At this point FS holds the issued count, not a number of copies.
                FS = getSYSL(row["FPZL_DM"].ToString(), row["FP_DM"].ToString(), row["FPQH"].ToString(), row["FPZH"].ToString());
                SYSL = Convert.ToInt32(row["FS"]) - FS;
                // A fully used range is deleted; AcceptChanges below then removes it from the
                // table.
                if (SYSL == 0)
                {
                    row.Delete();
                }
                else
                {
                    // Stores the remaining copies and advances the start number by the issued
                    // count at the original width, which treats the issued numbers as the lowest
                    // ones in the range. Example: FPQH 00000101, FS 50 and 10 issued give FS 40
                    // and FPQH 00000111.
                    row["FS"] = SYSL;
                    FPQH = row["FPQH"].ToString().Trim();
                    weishu = FPQH.Length;
                    nFPQH = Convert.ToInt64(FPQH) + FS;
                    row["FPQH"] = nFPQH.ToString("D" + weishu.ToString());

                }
            }
            // Commits the edits so the DataSet has no pending changes; rows marked deleted leave
            // the table here.
            ds.AcceptChanges();
        }

        /// <summary>
        /// 获取已经开具的发票数量
        /// </summary>
        /// <param name="fpzldm">发票种类代码</param>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <returns>数量</returns>
        public static int getSYSL(string fpzldm, string fp_dm, string fpqh, string fpzh)
        {
            // Loads every issued row for this point, taxpayer, type and code, then narrows it to
            // the number range in memory.
            string sql = "select * from IEDP_FP_KP where KPDID='"
                        + EscapeSql(EnterpriseInfo.CurrentKPDID)
                        + "' and NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'"
                        + "and FPZL_DM='" + EscapeSql(fpzldm) + "'"
                        + " and FP_DM='" + EscapeSql(fp_dm) + "'";
            DataSet ds = Query(sql);
            DataTable dt = ds.Tables[0];
            // The range test compares FPHM with the quoted start and end numbers; on text values
            // this matches numeric order only when all numbers share one width. The result is the
            // number of matching rows.
            DataRow[] rows = dt.Select("FPHM>='" + EscapeSql(fpqh) + "' and FPHM<='" + EscapeSql(fpzh) + "'");
            return rows.Length;
        }
        #region 处理库存
        /// <summary>
        /// 切分可用库存(同一发票代码)
        /// </summary>
        /// <param name="dsAvialable">分配单中的可用库存</param>
        /// <param name="dsUsed">可用库存</param>
        /// <returns>切分后的可用库存</returns>
        public static DataSet SpliteZKC(DataSet dsAvialable, DataSet dsUsed)
        {
            // Both inputs need a first table that holds FPZL_DM, FP_DM, FPQH and FPZH; otherwise
            // an argument exception is thrown before any work starts.
            if (dsAvialable == null || dsUsed == null)
            {
                throw new ArgumentNullException("the prarametors should not be null reference!");
            }
            if (dsUsed.Tables.Count == 0 || dsAvialable.Tables.Count == 0)
            {
                throw new ArgumentException("there should be one table in dataset at least!");
            }
            if (dsAvialable.Tables[0].Columns["FPZL_DM"] == null
                || dsAvialable.Tables[0].Columns["FP_DM"] == null
                || dsAvialable.Tables[0].Columns["FPQH"] == null
                || dsAvialable.Tables[0].Columns["FPZH"] == null

                || dsUsed.Tables[0].Columns["FPZL_DM"] == null
                || dsUsed.Tables[0].Columns["FP_DM"] == null
                || dsUsed.Tables[0].Columns["FPQH"] == null
                || dsUsed.Tables[0].Columns["FPZH"] == null
                )
            {
                throw new ArgumentException("excepted columns no found!");
            }
            string fpzl_dm = string.Empty;
            string fp_dm = string.Empty;
            DataView dvAvialable = null;
            DataView dvUsed = null;

            // Clone copies only the schema, so the result starts empty and collects the split
            // ranges from every pair.
            DataTable dsNewAvialable = dsAvialable.Tables[0].Clone();
            DataTable tmp;
            foreach (DataRow row in dsAvialable.Tables[0].Rows)
            {
                // A split pass runs only when the type/code pair changes from the previous row, so
                // later rows of the same pair are skipped; the input must therefore be grouped by
                // pair.
                if (!fpzl_dm.Equals(row["FPZL_DM"].ToString())
                    || !fp_dm.Equals(row["FP_DM"].ToString()))
                {
                    fpzl_dm = row["FPZL_DM"].ToString();
                    fp_dm = row["FP_DM"].ToString();
                    // The filters are set on the input tables' own DefaultViews, so after the call
                    // those views remain filtered to the last pair processed.
                    dvAvialable = dsAvialable.Tables[0].DefaultView;
                    dvUsed = dsUsed.Tables[0].DefaultView;
                    dvAvialable.RowFilter = "FPZL_DM='" + row["FPZL_DM"].ToString() + "' and FP_DM='"
                        + row["FP_DM"].ToString() + "'";
                    dvUsed.RowFilter = "FPZL_DM='" + row["FPZL_DM"].ToString() + "' and FP_DM='"
                       + row["FP_DM"].ToString() + "'";
                    // The helper copies the rows visible through the views with ToTable, so
                    // changing the filters for the next pair does not alter results already
                    // merged.
                    tmp = SpliteZKCForOneRowHM(dvAvialable, dvUsed);
                    dsNewAvialable.Merge(tmp);
                }
            }
            // FS is recomputed from each new range, then the rows are sorted by type, code and
            // start number.
            UpdateFS(dsNewAvialable);
            dsNewAvialable.DefaultView.Sort = "FPZL_DM,FP_DM,FPQH";
            DataSet ret = new DataSet();
            // ToTable writes the sorted view into a new table, so the returned table is physically
            // in that order.
            ret.Tables.Add(dsNewAvialable.DefaultView.ToTable());
            return ret;
        }

        /// <summary>
        /// 根据发票号码范围切分库存(发票代码、发票种类代码唯一)
        /// </summary>
        /// <param name="dvAvialable">可用发票</param>
        /// <param name="dvUsed">已使用发票</param>
        private static DataTable SpliteZKCForOneRowHM(DataView dvAvialable, DataView dvUsed)
        {
            // Subtracts the used ranges from each available range of one pair and writes the
            // leftover gaps as new rows that keep every other column of their source row.
            DataTable dtAvialable = dvAvialable.ToTable();
            DataTable dtUsed = dvUsed.ToTable();
            DataView dvTmp = dtUsed.DefaultView;
            DataView dvTmpAvialable = dtAvialable.DefaultView;

            DataTable dtNewAvialable = dtAvialable.Clone();
            string FPQH;
            string FPZH;
            DataTable rows;
            for (int i = 0; i < dtAvialable.Rows.Count; i++)
            {
                FPQH = dtAvialable.Rows[i]["FPQH"].ToString();
                FPZH = dtAvialable.Rows[i]["FPZH"].ToString();
                // Finds only used ranges lying wholly inside the available range; the comparisons
                // are on text, so they depend on numbers of equal width.
                dvTmp.RowFilter = "FPQH>='" + FPQH + "' and FPZH<='" + FPZH + "'";
                dvTmp.Sort = "FPQH";
                rows = dvTmp.ToTable();
                // Between two consecutive used ranges, the gap runs from one past the earlier end
                // to one before the later start; when the next start equals the earlier end + 1,
                // there is no gap and nothing is added.
                for (int j = 0; j < rows.Rows.Count - 1; j++)
                {
                    string zh = GetNextHM(rows.Rows[j]["FPZH"].ToString());
                    if (zh == rows.Rows[j + 1]["FPQH"].ToString().Trim())
                    {
                        continue;
                    }
                    string qh = GetPreHM(rows.Rows[j + 1]["FPQH"].ToString());
                    AddOneRowToZKC(zh, qh, dtNewAvialable, dtAvialable.Rows[i].ItemArray);
                }
                // The leading gap before the first used range and the trailing gap after the last
                // one are added when they are not empty. Example: available 0001-0100 with used
                // 0010-0019 and 0030-0039 yields 0020-0029, then 0001-0009, then 0040-0100.
                if (rows.Rows.Count > 0)
                {
                    if (FPQH.Trim() != rows.Rows[0]["FPQH"].ToString().Trim())
                    {
                        AddOneRowToZKC(FPQH, GetPreHM(rows.Rows[0]["FPQH"].ToString()), dtNewAvialable, dtAvialable.Rows[i].ItemArray);
                    }
                    if (FPZH.Trim() != rows.Rows[rows.Rows.Count - 1]["FPZH"].ToString().Trim())
                    {
                        AddOneRowToZKC(GetNextHM(rows.Rows[rows.Rows.Count - 1]["FPZH"].ToString()), FPZH, dtNewAvialable, dtAvialable.Rows[i].ItemArray);
                    }
                }
                else
                {
                    // With no used range inside, the available range is kept whole; when used
                    // ranges cover it exactly end to end, nothing is added and the range drops
                    // out.
                    AddOneRowToZKC(FPQH, FPZH, dtNewAvialable, dtAvialable.Rows[i].ItemArray);
                }
            }
       
            return dtNewAvialable;
        }
        /// <summary>
        /// 向dt中添加一行数据
        /// </summary>
        /// <param name="qh">起号</param>
        /// <param name="zh">止号</param>
        /// <param name="dtZKC">待添加的表</param>
        /// <param name="initData">添加前的铺垫数据</param>
        private static void AddOneRowToZKC(string qh, string zh, DataTable dtZKC, object[] initData)
        {
            // Copies every column from the source row, then overwrites only the start and end
            // numbers; FS keeps the source value until UpdateFS runs.
            DataRow row = dtZKC.NewRow();
            row.ItemArray = initData;
            row["FPQH"] = qh;
            row["FPZH"] = zh;
            dtZKC.Rows.Add(row);
        }

        public static string GetNextHM(string fphm)
        {
            // Keeps the zero-padded width: 00000099 becomes 00000100. A value already at its
            // width's maximum grows by one digit, e.g. 999 becomes 1000.
            int weishu = fphm.Trim().Length;
            return (Convert.ToInt64(fphm) + 1).ToString("D" + weishu.ToString());
        }
        public static string GetPreHM(string fphm)
        {
            // Decrements at the same width: 00000100 becomes 00000099.
            int weishu = fphm.Trim().Length;
            return (Convert.ToInt64(fphm) - 1).ToString("D" + weishu.ToString());
        }
        /// <summary>
        /// 发票号码检查
        /// </summary>
        /// <param name="dsAvialable">当前分配批次中的可用库存</param>
        /// <param name="dsUsed">所有库存</param>
        /// <returns>是否合法</returns>
        public static bool CheckValidForHM(DataSet dsAvialable, DataSet dsUsed)
        {
            // Applies the same argument checks as SpliteZKC, throwing before any validation.
            if (dsAvialable == null || dsUsed == null)
            {
                throw new ArgumentNullException("the prarametors should not be null reference!");
            }
            if (dsUsed.Tables.Count == 0 || dsAvialable.Tables.Count == 0)
            {
                throw new ArgumentException("there should be one table in dataset at least!");
            }
            if (dsAvialable.Tables[0].Columns["FPZL_DM"] == null
                || dsAvialable.Tables[0].Columns["FP_DM"] == null
                || dsAvialable.Tables[0].Columns["FPQH"] == null
                || dsAvialable.Tables[0].Columns["FPZH"] == null

                || dsUsed.Tables[0].Columns["FPZL_DM"] == null
                || dsUsed.Tables[0].Columns["FP_DM"] == null
                || dsUsed.Tables[0].Columns["FPQH"] == null
                || dsUsed.Tables[0].Columns["FPZH"] == null
                )
            {
                throw new ArgumentException("excepted columns no found!");
            }
            string fpzl_dm = string.Empty;
            string fp_dm = string.Empty;
            DataView dvAvialable = null;
            DataView dvUsed = null;
                                
            // Walks the allocation rows and runs one check each time the type/code pair changes.
            // Rows marked Deleted are skipped because reading their current values throws.
            foreach (DataRow row in dsUsed.Tables[0].Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (!fpzl_dm.Equals(row["FPZL_DM"].ToString())
                    || !fp_dm.Equals(row["FP_DM"].ToString()))
                {
                    fpzl_dm = row["FPZL_DM"].ToString();
                    fp_dm = row["FP_DM"].ToString();
                    // As in SpliteZKC, the filters stay set on the inputs' DefaultViews after the
                    // call.
                    dvAvialable = dsAvialable.Tables[0].DefaultView;
                    dvUsed = dsUsed.Tables[0].DefaultView;
                    dvAvialable.RowFilter = "FPZL_DM='" + row["FPZL_DM"].ToString() + "' and FP_DM='"
                        + row["FP_DM"].ToString() + "'";
                    dvUsed.RowFilter = "FPZL_DM='" + row["FPZL_DM"].ToString() + "' and FP_DM='"
                       + row["FP_DM"].ToString() + "'";
                    //只要有一组发票批次分配中存在无效的发票那么认为该发票信息无效
                    if (!CheckValidForOneRowHM(dvAvialable, dvUsed))
                    {
                        // Stops at the first failing pair; the helper has already shown the
                        // message.
                        return false;
                    }
                }
            }           
            return true;
        }
        /// <summary>
        /// 根据发票号码范围检查分配是否有效(发票代码、发票种类代码唯一)
        /// </summary>
        /// <param name="dvAvialable">可用发票</param>
        /// <param name="dvUsed">已使用发票</param>
        private static bool CheckValidForOneRowHM(DataView dvAvialable, DataView dvUsed)
        {
            DataTable dtAvialable = dvAvialable.ToTable();
            DataTable dtUsed = dvUsed.ToTable();
            DataView dvTmpAvialable = dtAvialable.DefaultView;
            DataView dvTmpUsed = dtUsed.DefaultView;
            // Sorting by FPQH orders text values, which matches numeric order only for numbers of
            // equal width.
            dvTmpUsed.Sort = "FPQH";
            DataTable dtOrder = dvTmpUsed.ToTable();


            //1、首先判断输入的发票是否有重叠
            string msg = "";
            // Neighbouring ranges overlap when the earlier end is at or past the later start,
            // compared as Int64. Example: 0001-0050 and 0050-0060 overlap, while 0001-0050 and
            // 0051-0060 do not.
            for (int i = 0; i < dtOrder.Rows.Count - 1; i++)
            {
                //有重叠
                if (Convert.ToInt64(dtOrder.Rows[i]["FPZH"]) >= Convert.ToInt64(dtOrder.Rows[i + 1]["FPQH"]))
                {
                    // Shows a dialog for the first overlap found and returns false without
                    // checking further.
                    MessageBox.Show("分配的发票号码存在重叠："
                        + dtOrder.Rows[i]["FPQH"].ToString() + " - " + dtOrder.Rows[i]["FPZH"].ToString() +
                        " 与 " + dtOrder.Rows[i + 1]["FPQH"].ToString() + " - " + dtOrder.Rows[i + 1]["FPZH"].ToString(),
                        "消息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    return false;
                }
            }
           //2、判断有没超出可用库存中发票号码的范围
            string FPQH = string.Empty;
            string FPZH = string.Empty;
            string FPZL_DM = string.Empty;
            string FP_DM = string.Empty;
            foreach (DataRow row in dtOrder.Rows)
            {
                FPQH = row["FPQH"].ToString();
                FPZH = row["FPZH"].ToString();
                FPZL_DM = row["FPZL_DM"].ToString();
                FP_DM = row["FP_DM"].ToString();
                // Each allocated range must fit inside a single available row, compared as text; a
                // range that spans two adjacent available rows still fails.
                dvTmpAvialable.RowFilter = " FPQH<='" + FPQH + "' and FPZH>='" + FPZH + "'";
                if (dvTmpAvialable.ToTable().Rows.Count == 0)
                {
                    MessageBox.Show("分配的发票号码范围："
                        + FPQH + " - " + FPZH + " 不在可用范围内！",
                        "消息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    return false;
                }
            }           
            return true;
        }

        /// <summary>
        /// 更新FPFS
        /// </summary>
        /// <param name="dt">发票库存数据表</param>
        public static void UpdateFS(DataTable dt)
        {
            //更新份数
            foreach (DataRow row in dt.Rows)
            {
                // Copies are end - start + 1, so 00000001 to 00000100 gives 100; the count is cast
                // to int.
                row["FS"] = (int)(Convert.ToInt64(row["FPZH"]) - Convert.ToInt64(row["FPQH"]) + 1);
            }
        }
        #endregion
        /// <summary>
        /// 检查库存中有没相应发票种类的发票
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <returns>数量，0表示没有</returns>
        public static int CheckKcByFPZL_DM(string fpzl_dm)
        {
            // Uses the provider instance directly because a single scalar is needed here rather
            // than a DataSet.
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            string sql = "select count(*) from IEDP_FP_KC where NSRDZDAH='"
                        + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                        + "' and KPDID='"
                        + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "'";
            // The count is parsed from its string form; 0 means the current point has no stock
            // rows of that type.
            int num = int.Parse(dps.GetScalar(sql).ToString());

            return num;
        }
        /// <summary>
        /// 按发票种类代码、发票代码获取当前库存
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="fp_dm">发票代码</param>
        /// <returns>发票库存的结果集</returns>
        public static DataSet GetKCByZL(string fpzl_dm, string fp_dm)
        {
            string sql;
            DataSet ds;
            // With an invoice code given, the code narrows the search; with a null or empty code,
            // all codes of the type are searched.
            if (!string.IsNullOrEmpty(fp_dm))
            {
                // Rows with CFBZ='Y' are preferred; only when none exist does the query run again
                // without that flag, so the result may be empty.
                sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                         + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "' and FP_DM='" + EscapeSql(fp_dm) + "' and CFBZ='Y' order by FPQH";
                ds = Query(sql);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                             + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "' and FP_DM='" + EscapeSql(fp_dm) + "' order by FPQH";
                    return Query(sql);
                }
                else
                {
                    return ds;
                }
            }
            else
            {
                // Same CFBZ preference and fallback as the branch above, without the invoice code.
                sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                         + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "' and CFBZ='Y' order by FPQH";
                ds = Query(sql);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                             + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "' order by FPQH";
                    return Query(sql);
                }
                else
                {
                    return ds;
                }
            }
          
        }
        /// <summary>
        /// 按发票种类代码获取当前库存
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <returns>发票库存的结果集</returns>
        public static DataSet GetKCByZL_DM(string fpzl_dm)
        {
            // Unlike GetKCByZL, there is no CFBZ preference; all stock of the type comes back
            // ordered by start number.
            string sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                     + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) 
                     + "' order by FPQH";
            return Query(sql);
        }
        /// <summary>
        /// 根据发票种类代码和发票代码获取当前库存
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="fp_dm"></param>
        /// <returns></returns>
        public static DataSet GetKCByZLAndDm(string fpzl_dm, string fp_dm)
        {
            // No ORDER BY here, so row order is whatever the database returns.
            string sql = "select * from IEDP_FP_KC where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='"
                     + EscapeSql(EnterpriseInfo.CurrentKPDID) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "' and FP_DM='" + EscapeSql(fp_dm) + "'";
            return Query(sql);
        }
        /// <summary>
        /// 获取行业名称
        /// </summary>
        /// <param name="fyfl_dm">行业分类代码</param>
        /// <returns>行业名称</returns>
        public static List<string> GetHymc(string fyfl_dm)
        {
            List<string> ret = new List<string>();
            string sql = "select HYFL_MC from IEDP_DM_HY where HYFL_DM='" + EscapeSql(fyfl_dm) + "'";
            DataSet ds = Query(sql);
            // Returns null rather than an empty list when the code is unknown; otherwise one name
            // per matching row.
            if (ds.Tables[0].Rows.Count == 0) return null;
            else
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string hymc = ds.Tables[0].Rows[i]["HYFL_MC"].ToString();
                    ret.Add(hymc);
                }                
                return ret;
            }
        }
        /// <summary>
        /// 根据税务机关类型获取行业名称
        /// </summary>
        /// <returns></returns>
        public static string GetSXHYFL()
        {

            // Returns the name from the first row for the current taxpayer's tax authority type,
            // or null when there is none.
            string sql = "select HYFL_MC from IEDP_DM_HY as a left join IEDP_FP_HDXX as b on a.SWJGLX=b.SWJGLX "
                + " where b.NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'"
                + " limit 1";
            DataSet ds= Query(sql);

            if (ds.Tables[0].Rows.Count == 0) return null;
            else return ds.Tables[0].Rows[0][0].ToString();

        }
        /// <summary>
        /// 获取税源锁卡或者税控盘类型
        /// </summary>
        public static string GetESCSFLX()
        {
          
            string sql = "select * from IEDP_FP_HDXX where NSRDZDAH='"
                + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'";

           DataSet ds= Query(sql);

            // Empty string when the taxpayer has no IEDP_FP_HDXX row; otherwise the first row's
            // ESCSFLX as text.
            if (ds.Tables[0].Rows.Count == 0) return "";
            return ds.Tables[0].Rows[0]["ESCSFLX"].ToString();


        }
        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <returns>客户信息</returns>
        public static DataSet GetKHXX()
        {
            // Only active entries (YXBZ=1) of the current taxpayer; GetBZXX and GetXMXX below
            // filter the same way.
            string selectionString = "select * from IEDP_FP_CYKHXXSZ where NSRDZDAH='"
                  + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                  + "' and YXBZ=1";
            return FPManage.Query(selectionString);
        }
        /// <summary>
        /// 获取备注信息
        /// </summary>
        /// <returns>备注信息</returns>
        public static DataSet GetBZXX()
        {
            string selectionString = "select * from IEDP_FP_BZWH where NSRDZDAH='"
                   + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                   + "' and YXBZ=1";
            return FPManage.Query(selectionString);
        }
        /// <summary>
        /// 获取经营信息
        /// </summary>
        /// <returns>经营信息</returns>
        public static DataSet GetXMXX()
        {
            string selectionString = "select * from IEDP_FP_CYKPXMSZ where NSRDZDAH='"
                +EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                +"' and YXBZ=1";
            return FPManage.Query(selectionString);
        }
        /// <summary>
        /// 根据行业分类代码获取经营信息
        /// </summary>
        /// <param name="hyfl_DM"></param>
        /// <returns></returns>
        public static DataSet GetXMXX(string hyfl_DM)
        {
            // Also excludes rows whose HYFL_DM is null before matching the code.
            string selectionString = "select * from IEDP_FP_CYKPXMSZ where NSRDZDAH='"
                   + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                   + "' and YXBZ=1 and HYFL_DM not null and HYFL_DM ='" + EscapeSql(hyfl_DM) + "'";
            return FPManage.Query(selectionString);
        }

        /// <summary>
        /// 获取合同信息
        /// </summary>
        /// <returns>合同信息</returns>
        public static DataSet GetHTXX()
        {
            // Contracts with ZFBZ=0, made distinct on number and description.
            string selectionString = "select DISTINCT HTBH,HTSM from IEDP_FP_HTWH where NSRDZDAH='"
                +EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                +"' and ZFBZ=0";
            return FPManage.Query(selectionString);
        }
        /// <summary>
        /// 根据行业代码获取行业名称
        /// </summary>
        /// <param name="hyfldm">行业分类代码</param>
        /// <returns>行业名称</returns>
        public static string GetHymcByHydm(string hyfldm)
        {
            string sql = "select * from IEDP_DM_HY where HYFL_DM='" + EscapeSql(hyfldm) + "'";
            DataSet ds = Query(sql);
            // Empty string when the code is unknown; otherwise the first row's HYFL_MC.
            if (ds == null || ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0]["HYFL_MC"].ToString();
        }

        /// <summary>
        /// 根据发票种类代码获取对应的单份小票最大金额
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <returns>大于0表示有该发票种类的最大金额</returns>
        public static decimal GetZdjeByZldm(string fpzl_dm)
        {

            string sql = "select DFFPKPXE from IEDP_FP_ZL where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and FPZL_DM ='" + EscapeSql(fpzl_dm) + "'";


            DataProviderService dps = Singleton<DataProviderService>.Instance;

            object obj = dps.GetScalar(sql);
            // A missing row gives null and a null column gives DBNull; both return 0, so only a
            // positive result means a limit is set for the type.
            if (obj != null && obj != DBNull.Value)
            {
                return Convert.ToDecimal(obj);
            }
            else return 0.0m;
        }
    }
}
