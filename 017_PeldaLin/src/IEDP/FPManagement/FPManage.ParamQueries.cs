/*
 * Runs parameterized lookups against the local invoice tables, each limited to the current
 * EnterpriseInfo.CurrentNSRDZDAH and CurrentKPDID. Every public query writes its SQL with
 * placeholders @p0, @p1… and passes the values in that same order to QueryWithParams.
 * QueryWithParams turns each value into a provider parameter and runs the text through
 * dps.DoDataSet. GetFP_CH2 returns null when nothing matches, FindFP returns 0 when the count row
 * is missing, and GetFpdmByFpzl passes the result set through unchanged.
 */
using System.Collections.Generic;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        /// <summary>
        /// 获取指定发票代码和发票号码的开具信息(含种类、受票方、是否免税)，用于红字发票校验
        /// </summary>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns>没有则为空</returns>
        public static DataSet GetFP_CH2(string fpdm, string fphm)
        {
            // The left join keeps an invoice that has no IEDP_FP_KJXX_KZ row; its SFMSFP column
            // then comes back as DBNull, not as a missing row.
            string sql = "select a.KPID,a.FPZL_DM,a.KJZT_DM,a.HJJE,a.KPRQ,a.SPF_SBH,a.SPF_MC,b.SFMSFP from IEDP_FP_KJXX a"
                + " left join IEDP_FP_KJXX_KZ b on a.KPID=b.KPID"
                + " where a.NSRDZDAH=@p0 and a.KPDID=@p1 and a.FP_DM=@p2 and a.FPHM=@p3";
            DataSet ds = QueryWithParams(sql, EnterpriseInfo.CurrentNSRDZDAH, EnterpriseInfo.CurrentKPDID, fpdm, fphm);
            // A DataSet with no table or no rows becomes null, so callers test only for null.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 获取指定发票种类在库存中的发票代码
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <returns>发票代码列表(FP_DM)</returns>
        public static DataSet GetFpdmByFpzl(string fpzl_dm)
        {
            // distinct plus order by gives one row per invoice code, sorted ascending.
            string sql = "select distinct FP_DM from IEDP_FP_KC where NSRDZDAH=@p0 and KPDID=@p1 and FPZL_DM=@p2 order by FP_DM";
            return QueryWithParams(sql, EnterpriseInfo.CurrentNSRDZDAH, EnterpriseInfo.CurrentKPDID, fpzl_dm);
        }

        /// <summary>
        /// 检查指定种类的发票是否已开具
        /// </summary>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fphm">发票号码</param>
        /// <returns>已开具的张数</returns>
        public static int FindFP(string fpzl_dm, string fp_dm, string fphm)
        {
            string sql = "select count(*) from IEDP_FP_KJXX where NSRDZDAH=@p0 and KPDID=@p1 and FPZL_DM=@p2 and FP_DM=@p3 and FPHM=@p4";
            DataSet ds = QueryWithParams(sql, EnterpriseInfo.CurrentNSRDZDAH, EnterpriseInfo.CurrentKPDID, fpzl_dm, fp_dm, fphm);
            // count(*) yields one row; the guard only covers a result with no table at all.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return 0;
            // Going through ToString lets the count parse whatever numeric type the provider
            // returns.
            return int.Parse(ds.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 参数化查询(参数依次为 @p0、@p1…)
        /// </summary>
        private static DataSet QueryWithParams(string sql, params object[] values)
        {
            List<IDbDataParameter> pa = new List<IDbDataParameter>();
            // Position i becomes the parameter name, so FindFP's five values bind @p0 to @p4;
            // passing values in a different order than the SQL expects binds them to the wrong
            // columns without any error.
            for (int i = 0; i < values.Length; i++)
            {
                IDbDataParameter p = dps.GetDbFactory().CreateParameter();
                p.ParameterName = "@p" + i;
                // A null argument is sent as DBNull.Value, but `col = NULL` in these where clauses
                // matches no row, so the lookup comes back empty.
                p.Value = values[i] ?? (object)System.DBNull.Value;
                pa.Add(p);
            }
            return dps.DoDataSet(sql, pa.ToArray());
        }
    }
}
