/*
 * Static helpers on the partial FPManage class. Most of them build SQL text, run it through Query
 * and return either the DataSet or the first cell of the first row. Many lookups are limited to
 * the current taxpayer record, EnterpriseInfo.CurrentNSRDZDAH, and caller values placed between
 * quotes go through SqlValue first. Several template lookups fall back to a KJXX blob that is
 * Base64-decoded, gzip-decoded, read as gb2312 XML and turned into a DataSet. For real estate,
 * GetFdcView flattens active units and their attached FSL rows into one LPH list, which GetJzmj
 * and SetSFKP then search by LPH. Writes change rows in a loaded DataSet and hand it to
 * UpdateDataWithTransaction with the target table name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using System.Data;
using PeldaLin.IEDP.CommunicatServic;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    ///  存储系统所需全局变量
    /// </summary>
    /// 
    public partial class FPManage
    {
        #region 成员变量定义
        /// <summary>
        /// 批量开票时使用，是否需要从发票池取票
        /// </summary>
        public static bool Sync1 = false;
        /// <summary>
        /// 批量开票时使用，是否需要将未上传资料修改为失败状态
        /// </summary>
        public static bool Sync2 = false;
        /// <summary>
        /// 判断是否有能通讯的地址
        /// </summary>
        public static bool NetWorkisConnected = false;
        /// <summary>
        /// Ca口令
        /// </summary>
        public static string CA_PWD = string.Empty;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public static string CA_NSRSBH = string.Empty;
        /// <summary>
        /// 开票点名称
        /// </summary>
        public static string CA_KPDID = string.Empty;
        
        /// <summary>
        /// 数据源
        /// </summary>
        private static DataProviderService dps = Singleton<DataProviderService>.Instance;
        #endregion
        #region 用于第三方登记的一些东西
        
        /// <summary>
        /// 插入数据到发票表
        /// </summary>
        /// <param name="dsDB">add数据集</param>
        public static void InsertBDxx(DataSet dsDB, bool sczt)
        {
            // The condition 1=2 matches no row, so the query returns an empty table that still has
            // the IEDP_FP_BDXX column schema. NewRow on that table gives a row with exactly the
            // columns that must be filled before insertion.
            string sql = "select * from IEDP_FP_BDXX where 1=2";
            DataSet ds = Query(sql);
            DataRow row = ds.Tables[0].NewRow();
            // Only the first row of the first table in dsDB is copied. Extra rows are ignored, and
            // an empty dsDB throws on Rows[0] before anything is written.
            row["SWJGLX"] = dsDB.Tables[0].Rows[0]["SWJGLX"];
            row["FP_DM"] = dsDB.Tables[0].Rows[0]["FP_DM"];
            row["FPHM"] = dsDB.Tables[0].Rows[0]["FPHM"];
            row["QD_DM"] = dsDB.Tables[0].Rows[0]["QD_DM"];
            row["DZBSM"] = dsDB.Tables[0].Rows[0]["DZBSM"];
            // The source column is BDR but the target column is DBR, so the two names differ and
            // each must stay as written.
            row["DBR"] = dsDB.Tables[0].Rows[0]["BDR"];
            // BDRQ takes the local clock at the moment of the call, and SCZT takes the caller's
            // flag rather than anything found in dsDB.
            row["BDRQ"] = DateTime.Now;
            row["SCZT"] = sczt;
            ds.Tables[0].Rows.Add(row);
            // The row exists only in memory after Rows.Add. The table name passed here is where
            // UpdateDataWithTransaction writes the new row.
            UpdateDataWithTransaction(ds, "IEDP_FP_BDXX");
        }
        #endregion
        #region 开票界面CA口令判断
        /// <summary>
        /// 判断统一版本
        /// </summary>
        /// <returns></returns>
        public static bool CheckTYBZ()
        {
            // Reads the TYBZ flag stored for the current taxpayer record in IEDP_KJYWRJCXX. It
            // calls QueryData on the DataProviderService singleton directly rather than going
            // through Query.
            string sql = "SELECT TYBZ FROM IEDP_KJYWRJCXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'";
            DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql);
            // The result is true only when a row exists and its TYBZ text is exactly "N", compared
            // case-sensitively. A missing row, a DBNull value (which ToString turns into an empty
            // string) or any other text gives false.
            if (ds.Tables[0].Rows.Count > 0)
            {
                string tybz = ds.Tables[0].Rows[0]["TYBZ"].ToString();
                if (tybz.Equals("N"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }
        
        #endregion
        #region 公共方法
        /// <summary>
        /// 获取通过SQL表达式获取可用ID
        /// </summary>
        /// <returns></returns>
        public static long GetAvailableID()
        {
            // The dummy row inserted into IEDP_ID is followed by a max(ID) read of the same table.
            // The value returned is therefore the largest ID present right after the insert.
            Singleton<DataProviderService>.Instance.ExcuteCommandWithNonData("INSERT INTO IEDP_ID (ID_Friend) values (1)");
            long MaxID = GetMaxID("IEDP_ID");
            return MaxID;
        }
        /// <summary>
        /// 获取指定表中的最后ID
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static long GetMaxID(string TableName)
        {
            // On an empty table max(ID) yields NULL, which comes back as DBNull; ToString makes
            // that an empty string, so the method returns 0. Otherwise the text is parsed as a
            // long, so "1042" gives 1042, and non-numeric text throws from long.Parse.
            DataSet ds = Query("select max(ID) FROM " + TableName);
            long id = 0;
            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0][0].ToString()))
            {
                id = long.Parse(ds.Tables[0].Rows[0][0].ToString());
            }
            return id;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b. A null input stays null, and concatenating null into the SQL string
            // adds nothing, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #region 库开不一致
        /// <summary>
        /// 查询不一致表
        /// </summary>
        /// <param name="pch">批次号</param>
        /// <param name="id">流水号</param>
        /// <returns></returns>
        public static DataSet GetKBYC(string pch, string id)
        {
            // Returns the other rows of the same batch: every IEDP_FP_HXKC row whose PCH equals
            // pch, except the row whose ID equals id.
            string sql = "select * from IEDP_FP_HXKC where PCH='" + SqlValue(pch) + "' and ID <> '" + SqlValue(id) + "'";
            return Query(sql);
        }
        #endregion
        #region 获取与当前选中模板对应的号段模板
        /// <summary>
        /// 获取与当前选中模板对应的号段模板
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="mbdm"></param>
        /// <returns></returns>
        public static string GetHyMb(string fpzl_dm, string mbdm)
        {
            // Maps the invoice type and template code to HYFL_DM for the current taxpayer. When no
            // mapping row exists the string "0" is returned, not an empty string, so callers see
            // "0" as the no-match value.
            string sql = "select HYFL_DM from IEDP_FP_MB_DZ where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FPZL_DM ='" + SqlValue(fpzl_dm) + "' and MB_DM='" + SqlValue(mbdm) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
                return "0";
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }
        #endregion
        #region 查询模板代码
        /// <summary>
        /// 查询模板代码
        /// </summary>
        /// <param name="kpid"></param>
        /// <returns></returns>
        public static string GetMB_DM(string kpid)
        {
            // First tries the template tables: the IEDP_FP_KJXX_MB link for kpid leads to the
            // client template and then to IEDP_MB_WH. DISTINCT collapses duplicate codes, and if
            // several distinct codes remain, the first row returned is used.
            string sql = "select DISTINCT mb_dm from IEDP_MB_WH A INNER JOIN IEDP_FP_MB_CLIENT B ON A.ID=B.WH_ID INNER JOIN IEDP_FP_KJXX_MB C ON C.MB_ID=B.ID where c.KPID='" + SqlValue(kpid) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
            {
                // With no linked template, the method falls back to the KJXX text stored for kpid
                // in IEDP_FP_KJXX_KZ. No row there gives an empty string.
                sql = "select KJXX from IEDP_FP_KJXX_KZ WHERE KPID='" + SqlValue(kpid) + "'";
                ds = Query(sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                    return "";
                else
                {
                    string kjxx = ds.Tables[0].Rows[0][0].ToString();
                    OrgPackService.GZipEncode gzip = new OrgPackService.GZipEncode();
                    OrgPackService.Base64Encode base64 = new OrgPackService.Base64Encode();
                    // Unpacking runs Base64 decode to bytes, then gzip decode, then gb2312 text
                    // decoding. The resulting XML is turned into a DataSet from its KJXX element,
                    // and XT_MBDM of the first row is returned, or an empty string if no row
                    // results.
                    byte[] kjxxbyte = (byte[])base64.Decode(kjxx);
                    byte[] unzip = (byte[])gzip.Decode(kjxxbyte);
                    string xml = Encoding.GetEncoding("gb2312").GetString(unzip);
                    ds = TransformXmlToDs.GetResponseDS(xml, "KJXX");
                    if (ds == null || ds.Tables[0].Rows.Count == 0)
                        return "";
                    else
                        return ds.Tables[0].Rows[0]["XT_MBDM"].ToString();
                }
            }
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }
        #endregion
        #region 根据名称获取终端kpid
        /// <summary>
        /// 根据名称获取终端kpid
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        public static string GetKpidByMc(string mc)
        {
            // Looks up KPDID by its KPDMC name. If several rows share the name the first row wins,
            // and no match gives an empty string.
            string sql = "select KPDID from IEDP_KPAddress where KPDMC='" + SqlValue(mc) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
                return "";
            else
                return ds.Tables[0].Rows[0][0].ToString();

        }
        #endregion
        #region 取开票机信息模板表中的数据
        /// <summary>
        /// 取开票机信息
        /// </summary>
        /// <param name="mbdm"></param>
        /// <param name="bbh"></param>
        /// <returns></returns>
        public static DataSet GetKjxxMbID(string mbdm, string bbh)
        {
            // Returns client template IDs for a template code and BBH. Because the WHERE clause
            // filters on columns of b, rows without a matching IEDP_MB_WH entry are dropped, so
            // the LEFT JOIN yields the same rows as an inner join.
            string sql = "SELECT a.ID FROM IEDP_FP_MB_CLIENT a Left join IEDP_MB_WH b on a.WH_ID=b.ID where b.[MB_DM]='" + SqlValue(mbdm) + "' and b.BBH='" + SqlValue(bbh) + "' ";
            return Query(sql);

        }
        #endregion
        #region 读取金税跳过登记的开票机的库存号，要考虑是作废发票的情况
        /// <summary>
        /// 读取金税跳过登记的开票机的库存号，要考虑是作废发票的情况
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="fp_dm"></param>
        /// <param name="fphm"></param>
        /// <returns></returns>
        public static string CheckKjxx(string fpzl_dm, string fp_dm, string fphm)
        {
            // Finds the KPID that holds a given invoice type, code and number for the current
            // taxpayer. An empty string means no IEDP_FP_KJXX row has that combination.
            string sql = "select KPID from IEDP_FP_KJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FPZL_DM='" + SqlValue(fpzl_dm) + "' and FP_DM='" + SqlValue(fp_dm) + "' and FPHM='" + SqlValue(fphm) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
                return "";
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }
        #endregion
        #region 个性化新增操作
        #region 获取建安项目信息
        /// <summary>
        /// 获取建安项目信息
        /// </summary>
        /// <param name="xmbm">项目编码</param>
        /// <param name="xmmc">项目名称</param>
        /// <returns></returns>
        public static DataSet GetJAXM(string xmbm, string xmmc)
        {
            // The CASE expressions turn stored codes into display text for XMDJFS, CJFS_DM and
            // XMYT_DM. An unmatched code gives NULL for the first two and an empty string for
            // XMYT_DM, which has an ELSE branch.
            string sql = "select (case XMDJFS when '0' then '核心征管登记' when '1' then '客户端自登记'  END) as XMDJFS,(case CJFS_DM when '00' then '总包' when '01' then '分包'  END) as CJFS_DM,XMBM,SJXMBM,GCXMMC,GCXMDZ,(case XMYT_DM when '1' then '建筑' when '2' then '安装'  when '3' then '修缮'  when '4' then '装饰'  when '5' then '其他工程作业' else '' END) as XMYT_DM,KGSJ,JGSJ,JZMJ,ZDKKJJE from IEDP_JA_XMDJXX  ";
            string str = string.Empty;
            // Filters are substring LIKE '%...%' matches joined with AND, and an empty input adds
            // no filter. For example, xmbm "A1" with an empty xmmc gives where XMBM like '%A1%',
            // and both empty returns every project row.
            if (!string.IsNullOrEmpty(xmbm))
            {
                str = "XMBM like '%" + SqlValue(xmbm) + "%'";
            }
            if (!string.IsNullOrEmpty(xmmc))
            {
                if (string.IsNullOrEmpty(str))
                {
                    str = "GCXMMC like '%" + SqlValue(xmmc) + "%'";
                }
                else
                {
                    str += " and GCXMMC like '%" + SqlValue(xmmc) + "%'";
                }
            }
            if (!string.IsNullOrEmpty(str))
            {
                // The base SQL ends with spaces, so appending "where " right after it still yields
                // a well-formed statement.
                sql += "where " + str;
            }
            return Query(sql);
        }
        /// <summary>
        /// 精确查询建安项目
        /// </summary>
        /// <param name="xmbm">项目编码</param>
        /// <param name="xmmc">项目名称</param>
        /// <returns></returns>
        public static DataSet GetJAXM_Exact(string xmbm, string xmmc)
        {
            // Unlike GetJAXM, both code and name must match exactly, and neither condition is
            // dropped when its input is empty.
            string sql = "select * from IEDP_JA_XMDJXX WHERE xmbm='" + SqlValue(xmbm) + "' and GCXMMC='" + SqlValue(xmmc) + "'";
            return Query(sql);
        }
        /// <summary>
        /// 通过项目编码获取项目详细信息
        /// </summary>
        /// <param name="xmbm">项目编码</param>
        /// <returns></returns>
        public static DataSet GetJAXMbyXmbm(string xmbm)
        {
            // Returns all columns for a project code, with no restriction to the current taxpayer.
            // SetZDKKJJE_JA and GetJAZDKKJJE read ZDKKJJE from the first row of this result.
            string sql = "select * from IEDP_JA_XMDJXX where XMBM='" + SqlValue(xmbm) + "' ";
            return Query(sql);
        }
        /// <summary>
        /// 按项目名称获(建安)项目编码
        /// </summary>
        /// <param name="xmmc"></param>
        /// <returns></returns>
        public static DataSet GetJaXmxx(string xmmc)
        {
            // Limited to the current taxpayer and an exact name match. Repeated names give several
            // XMBM/SJXMBM rows.
            string sql = "select XMBM,SJXMBM from IEDP_JA_XMDJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and GCXMMC='" + SqlValue(xmmc) + "'";
            return Query(sql);
        }

        #endregion
        #region 获取房地产项目信息
        #region 按项目名称获(房地产)项目编码
        /// <summary>
        /// 按项目名称获(房地产)项目编码
        /// </summary>
        /// <param name="xmmc"></param>
        /// <returns></returns>
        public static DataSet GetXsXmxx(string xmmc)
        {
            // Exact name match within the current taxpayer. The result holds several FDC_XMBH
            // values if the same name is registered more than once.
            string sql = "select FDC_XMBH from IEDP_FDC_XMDJ where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FDC_XMMC='" + SqlValue(xmmc) + "'";
            return Query(sql);
        }
        #endregion
        /// <summary>
        /// 按编号获取项目详细信息
        /// </summary>
        /// <param name="bh"></param>
        /// <returns></returns>
        public static DataSet GetFDCbyBH(string bh)
        {
            // Returns every column of the project row whose number is bh, for the current taxpayer
            // only.
            string sql = "select * from IEDP_FDC_XMDJ where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and FDC_XMBH='" + SqlValue(bh) + "'";
            return Query(sql);
        }
        /// <summary>
        /// 取得项目下的房间号
        /// </summary>
        /// <param name="xmbh"></param>
        /// <returns></returns>
        public static DataSet GetFDC_XHXX(string xmbh, string condition)
        {
            // condition is appended as raw SQL after the quoted project number. It must therefore
            // be empty or begin with a clause such as AND ... or ORDER BY ... to keep the
            // statement valid.
            string sql = "SELECT * FROM IEDP_FDC_XMDJ_XHXX WHERE FDC_XMBH='" + SqlValue(xmbh) + "' " + condition;
            return Query(sql);
        }
        #region 获取项目下的楼盘户特征
        /// <summary>
        /// 获取项目下的楼盘户特征，如123幢1单元201室,层面上是765-1050，对应的getfdcview查询为765-1050
        /// </summary>
        /// <param name="xmbm">项目编号</param>
        /// <returns></returns>
        public static DataSet GetLpXmxx(string xmbm)
        {
            string sql;
            DataSet ds;
            // Builds each active unit's display code (YXBZ=1) by joining XH_LPBH, XH_DYBH and
            // XH_SBH with the SQL || operator, e.g. 12, 1 and 201 give 121201. DISTINCT applies to
            // the code and XH_ID together.
            sql = "SELECT DISTINCT(XH_LPBH||XH_DYBH||XH_SBH) AS XHMC,XH_ID FROM IEDP_FDC_XMDJ_XHXX WHERE NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' AND FDC_XMBH='" + SqlValue(xmbm) + "' AND YXBZ=1";
            ds = Query(sql);
            // With no active units the raw query result is returned unchanged. It has XHMC and
            // XH_ID columns rather than the LPH column built below.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                //存在吃点，连接查询
                sql = "select fsl.fsl_fh,fsl.xh_id from iedp_fdc_xmdj_fslxx as fsl inner join iedp_fdc_xmdj_xhxx as xh on fsl.xh_id=xh.xh_id and fsl.yxbz=1 and xh.yxbz=1 and xh.nsrdzdah='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and xh.fdc_xmbh='" + SqlValue(xmbm) + "'";
                // Loads every active FSL row attached to an active unit of the project in a single
                // query. The loop below then matches them in memory by XH_ID instead of querying
                // once per unit.
                DataSet dssub = Query(sql);
                bool btfsl=false;
                if (dssub != null && dssub.Tables[0].Rows.Count > 0)
                {
                    btfsl = true;
                }
                DataSet result = new DataSet();
                System.Data.DataTable dt = new System.Data.DataTable();
                System.Data.DataColumn lph = new System.Data.DataColumn("LPH");
                dt.Columns.Add(lph);
                // Each unit adds one LPH row, followed by one row for each of its FSL rows with
                // the unit code plus FSL_FH. For example, unit 121201 with FSL_FH B adds 121201
                // and then 121201B, so FSL rows always follow their unit.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    DataRow drnew = dt.NewRow();
                    drnew["LPH"] = dr["XHMC"].ToString();
                    dt.Rows.Add(drnew);
                    if(btfsl)
                    {
                        //匹配数据
                        int dynum = dssub.Tables[0].Select("XH_ID='" + dr["XH_ID"] + "'").Length;
                        // DataTable.Select filters the already loaded FSL rows by the current
                        // unit's XH_ID, so no further database call happens inside the loop.
                        if (dynum > 0)
                        {
                            foreach (DataRow drsub in dssub.Tables[0].Select("XH_ID='" + dr["XH_ID"] + "'"))
                            {
                                DataRow drnew1 = dt.NewRow();
                                drnew1["LPH"] = dr["XHMC"].ToString() + drsub["FSL_FH"].ToString();
                                dt.Rows.Add(drnew1);
                            }
                        }
                    }

                }
                result.Tables.Add(dt);
                return result;
            }
            else
            {
                return ds;
            }
        }
        #endregion
        #endregion

        #region 获取房地产项目名称
        /// <summary>
        /// 获取主页面商项目名称
        /// </summary>
        /// <returns></returns>
        public static DataSet GetFdcXmmc()
        {
            // DISTINCT makes each project name of the current taxpayer appear once, even when
            // several project numbers share it.
            string sql = "select distinct FDC_XMMC from IEDP_FDC_XMDJ where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'";
            return Query(sql);
        }
        #endregion
        #region 获取建安项目名称
        /// <summary>
        /// 获取建安项目名称
        /// </summary>
        /// <returns></returns>
        public static DataSet GetJaXmmc()
        {
            // Same as GetFdcXmmc but for construction projects in IEDP_JA_XMDJXX: distinct names
            // for the current taxpayer.
            string sql = "select distinct GCXMMC from IEDP_JA_XMDJXX where NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'";
            return Query(sql);
        }
        #endregion
        #region 取楼盘ID以及楼盘面积
        /// <summary>
        /// 取楼盘ID以及楼盘面积
        /// </summary>
        /// <param name="bh"></param>
        /// <param name="lph"></param>
        /// <returns></returns>
        public static string GetJzmj(string bh, string lph)
        {
            // Searches GetFdcView's flattened list for the exact LPH. Because FSL rows carry the
            // unit code plus FSL_FH, 121201B returns that FSL row's FSL_MJ, while 121201 returns
            // the unit's own XH_MJ.
            DataSet ds = GetFdcView(bh);
            // A null view (no active units) and an LPH with no match both give an empty string.
            // When LPH values repeat, the first matching row is used.
            if (ds != null)
            {
                int qrsl = ds.Tables[0].Select("LPH='" + SqlValue(lph) + "'").Length;
                if (qrsl > 0)
                {
                    return ds.Tables[0].Select("LPH='" + SqlValue(lph) + "'")[0]["MJ"].ToString();
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
        #endregion
        #region 取房地产明细摘要视图相关部分
        /// <summary>
        /// 按编号取项目详细信息
        /// </summary>
        /// <param name="bh"></param>
        /// <returns></returns>
        public static DataSet GetFdcView(string bh)
        {
            string sql;
            DataSet ds, dssub;
            bool btfsl;
            DataSet result;
            System.Data.DataTable dt;
            System.Data.DataColumn lph, mj, fdcxmmc, fdcxmbh, xh_id, fsl_id;
            // The scalar subquery attaches the project name to every unit row. Units are limited
            // to the current taxpayer, the given project number and YXBZ=1.
            sql = "SELECT FDC_XMBH,(SELECT FDC_XMMC FROM IEDP_FDC_XMDJ WHERE FDC_XMBH='" + SqlValue(bh) + "') AS FDC_XMMC,(XH_LPBH||XH_DYBH||XH_SBH) AS XHMC,XH_ID,XH_MJ FROM IEDP_FDC_XMDJ_XHXX WHERE NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' AND FDC_XMBH='" + SqlValue(bh) + "' AND YXBZ=1";
            ds = Query(sql);
            // Returns null when the project has no active units, unlike GetLpXmxx, which returns
            // the empty query result. GetJzmj and SetSFKP both test for this null.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                //存在吃点，连接查询
                sql = "select fsl.fsl_id,fsl.fsl_fh,fsl.xh_id,fsl.fsl_mj from iedp_fdc_xmdj_fslxx as fsl inner join iedp_fdc_xmdj_xhxx as xh on fsl.xh_id=xh.xh_id and fsl.yxbz=1 and xh.yxbz=1 and xh.nsrdzdah='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and xh.fdc_xmbh='" + SqlValue(bh) + "'";
                // Active FSL rows for all units of the project are fetched once with their FSL_ID
                // and FSL_MJ, then matched to each unit by XH_ID below.
                dssub = Query(sql);
                btfsl = false;
                if (dssub != null && dssub.Tables[0].Rows.Count > 0)
                {
                    btfsl = true;
                }
                // The result table has six columns, each created without a type and therefore
                // holding strings. Numeric areas such as MJ come back as text.
                result = new DataSet();
                dt = new System.Data.DataTable();
                lph = new System.Data.DataColumn("LPH");
                dt.Columns.Add(lph);
                mj = new System.Data.DataColumn("MJ");
                dt.Columns.Add(mj);
                fdcxmmc = new System.Data.DataColumn("FDC_XMMC");
                dt.Columns.Add(fdcxmmc);
                fdcxmbh = new System.Data.DataColumn("FDC_XMBH");
                dt.Columns.Add(fdcxmbh);
                xh_id = new System.Data.DataColumn("XH_ID");
                dt.Columns.Add(xh_id);
                fsl_id = new System.Data.DataColumn("FSL_ID");
                dt.Columns.Add(fsl_id);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Unit rows leave FSL_ID unset, so it stays DBNull and reads as an empty
                    // string. SetSFKP relies on that empty value to tell a unit row from an FSL
                    // row.
                    DataRow drnew = dt.NewRow();
                    drnew["FDC_XMMC"] = dr["FDC_XMMC"].ToString();
                    drnew["FDC_XMBH"] = dr["FDC_XMBH"].ToString();
                    drnew["LPH"] = dr["XHMC"].ToString();
                    drnew["MJ"] = dr["XH_MJ"].ToString();
                    drnew["XH_ID"] = dr["XH_ID"].ToString();
                    dt.Rows.Add(drnew);
                    if (btfsl)
                    {
                        //匹配数据
                        int dynum = dssub.Tables[0].Select("XH_ID='" + dr["XH_ID"] + "'").Length;
                        if (dynum > 0)
                        {
                            foreach (DataRow drsub in dssub.Tables[0].Select("XH_ID='" + dr["XH_ID"] + "'"))
                            {
                                // Each FSL row copies the project fields from its unit, takes the
                                // unit code plus FSL_FH as LPH, its own FSL_MJ as MJ, and records
                                // FSL_ID. For example, unit 121201 with area 89.5 and FSL B with
                                // area 12 give rows 121201/89.5 and 121201B/12.
                                DataRow drnew1 = dt.NewRow();
                                drnew1["FDC_XMMC"] = dr["FDC_XMMC"].ToString();
                                drnew1["FDC_XMBH"] = dr["FDC_XMBH"].ToString();
                                drnew1["LPH"] = dr["XHMC"].ToString() + drsub["FSL_FH"].ToString();
                                drnew1["MJ"] = drsub["FSL_MJ"].ToString();
                                drnew1["XH_ID"] = drsub["XH_ID"].ToString();
                                drnew1["FSL_ID"] = drsub["FSL_ID"].ToString();
                                dt.Rows.Add(drnew1);
                            }
                        }
                    }
                }
                result.Tables.Add(dt);
                return result;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region 修改已开票状态
        /// <summary>
        /// 修改已开票状态
        /// </summary>
        /// <param name="htb"></param>
        /// <returns></returns>
        public static bool SetSFKP(Hashtable htb)
        {
            // Without an XMMXs entry nothing is changed and the method still returns true. When
            // the entry is present it must be a List<Hashtable>, or the cast throws.
            if (htb.Contains("XMMXs"))
            {
                List<Hashtable> xmmxlist = (List<Hashtable>)htb["XMMXs"];
                DataSet ds = null;
                DataSet xhxx = null;
                DataSet fslxx = null;
                // Items lacking any of MC, BH, LPH or JZMJ are skipped without notice. JZMJ and MC
                // are required but not otherwise read.
                for (int i = 0; i < xmmxlist.Count; i++)
                {
                    Hashtable ht = xmmxlist[i];
                    if (ht.Contains("MC") && ht.Contains("BH") && ht.Contains("LPH") && ht.Contains("JZMJ"))
                    {
                        string bh = ht["BH"].ToString().Trim();
                        // The view and both tables are loaded once, from the BH of the first
                        // qualifying item, and reused for every later item. All items are
                        // therefore matched against that project's rows.
                        if (ds == null)
                        {
                            ds = GetFdcView(bh);
                        }
                        if (xhxx == null)
                        {
                            // These two loads are not filtered on YXBZ, so they include inactive
                            // rows. They are the datasets whose flag changes are written back at
                            // the end.
                            xhxx = Query("SELECT * FROM IEDP_FDC_XMDJ_XHXX WHERE FDC_XMBH='" + SqlValue(bh) + "' AND NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'");
                        }
                        if (fslxx == null)
                        {
                            fslxx = Query("SELECT * FROM IEDP_FDC_XMDJ_FSLXX WHERE FDC_XMBH='" + SqlValue(bh) + "' AND NSRDZDAH='" + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "'");
                        }
                        // A project with no active units makes GetFdcView return null. The method
                        // then returns false before anything is saved, discarding flags already
                        // set in memory.
                        if (ds == null)
                        {
                            return false;
                        }
                        // Only the first view row whose LPH equals the trimmed item LPH is used.
                        // An LPH missing from the view leaves nothing marked for that item.
                        int qrsl = ds.Tables[0].Select("LPH='" + SqlValue(ht["LPH"].ToString().Trim()) + "'").Length;
                        if (qrsl > 0)
                        {
                            DataRow dr = ds.Tables[0].Select("LPH='" + SqlValue(ht["LPH"].ToString().Trim()) + "'")[0];
                            // An empty FSL_ID means a plain unit row, so the unit's own SFKP is
                            // set. Otherwise the FSL row's SFKP is set, and the owning unit gets
                            // FSL_SFKP instead of SFKP.
                            if (string.IsNullOrEmpty(dr["FSL_ID"].ToString()))//无人防零星
                            {
                                //修改房间号
                                qrsl = xhxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "'").Length;
                                if (qrsl > 0)
                                {
                                    DataRow drxh = xhxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "'")[0];
                                    drxh["SFKP"] = true;
                                }
                            }
                            else//有人防零星
                            {
                                // The FSL row is located by both XH_ID and FSL_ID, so rows of
                                // other units are not touched.
                                if (fslxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "' AND FSL_ID='" + dr["FSL_ID"].ToString() + "'").Length > 0)
                                {
                                    DataRow drfsl = fslxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "' AND FSL_ID='" + dr["FSL_ID"].ToString() + "'")[0];
                                    drfsl["SFKP"] = true;
                                }
                                //修改房间号人防零星、是否开票更新
                                qrsl = xhxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "'").Length;
                                if (qrsl > 0)
                                {
                                    DataRow drxh = xhxx.Tables[0].Select("XH_ID='" + dr["XH_ID"].ToString().Trim() + "'")[0];
                                    drxh["FSL_SFKP"] = true;
                                }
                            }

                        }
                    }
                }
                // Flags changed above live only in memory until this point. Each table is written
                // back only when something actually changed, so a call that matches nothing issues
                // no update.
                if (xhxx != null && xhxx.HasChanges())
                {
                    UpdateDataWithTransaction(xhxx, "IEDP_FDC_XMDJ_XHXX");
                }
                if (fslxx != null && fslxx.HasChanges())
                {
                    UpdateDataWithTransaction(fslxx, "IEDP_FDC_XMDJ_FSLXX");
                }
            }
            return true;
        }
        /// <summary>
        /// 项目中剩余的未开票金额、按项目编码更新
        /// </summary>
        /// <param name="htb"></param>
        /// <returns></returns>
        public static bool SetZDKKJJE_JA(Hashtable htb)
        {
            //不存在滞后开票
            if (htb.Contains("HJJE_XX"))
            {
                // Runs only when HJJE_XX is present, and XMMXs must then be present too; otherwise
                // the cast yields null and Count throws.
                List<Hashtable> xmmxlist = (List<Hashtable>)htb["XMMXs"];

                // Only the first detail item's GCBH selects the project. An empty list returns
                // true with nothing changed.
                if (xmmxlist.Count == 0)
                    return true;
                Hashtable xmmx = xmmxlist[0];
                if (xmmx.Contains("GCMC") && xmmx.Contains("GCBH"))
                {
                    string gcbh = xmmx["GCBH"].ToString();
                    //根据工程编号查询对应项目
                    DataSet ds_ja = GetJAXMbyXmbm(gcbh);
                    if (ds_ja != null && ds_ja.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr_ja = ds_ja.Tables[0].Rows[0];
                        // Subtracts HJJE_XX from the project's ZDKKJJE, e.g. 10000 and 2500 leave
                        // 7500. No lower bound is applied, so the result can go below zero. Both
                        // values are parsed with decimal.Parse, which throws on non-numeric text.
                        decimal brsykkje = decimal.Parse(dr_ja["ZDKKJJE"].ToString());
                        //根据价款计算待扣款金额
                        dr_ja["ZDKKJJE"] = brsykkje - decimal.Parse(htb["HJJE_XX"].ToString());
                    }
                    // HasChanges is true only when a project row was found and edited. An unknown
                    // GCBH therefore writes nothing, and the method still returns true.
                    if (ds_ja != null && ds_ja.HasChanges())
                    {
                        UpdateDataWithTransaction(ds_ja, "IEDP_JA_XMDJXX");
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 根据编号查询剩余的价款扣款价格
        /// </summary>
        /// <param name="bh"></param>
        /// <returns></returns>
        public static decimal GetJAZDKKJJE(string bh)
        {
            // Returns 0 when the project code is not found, the same value as a project whose
            // ZDKKJJE is 0.
            DataSet ds_ja = GetJAXMbyXmbm(bh);
            if (ds_ja != null && ds_ja.Tables[0].Rows.Count > 0)
            {
                return decimal.Parse(ds_ja.Tables[0].Rows[0]["ZDKKJJE"].ToString());
            }
            else
                return 0;
        }
        #endregion
        /// <summary>
        /// 取模板
        /// </summary>
        /// <param name="kpid"></param>
        /// <returns></returns>
        public static string GetMbPrint(string kpid)
        {
            // The first path reads PRINT_MB from the client template linked to kpid through
            // IEDP_FP_KJXX_MB, taking the first row when there are several links.
            string sql = "select PRINT_MB from IEDP_FP_MB_Client as a left join IEDP_FP_KJXX_MB as b on a.ID=b.MB_ID where KPID='" + SqlValue(kpid) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0)
            {
                // The fallback decodes the KJXX text for kpid the same way as GetMB_DM. Here both
                // XT_MBDM and XT_BBH are read, and together they locate the template in IEDP_MB_WH
                // by MB_DM and BBH.
                sql = "select KJXX from IEDP_FP_KJXX_KZ WHERE KPID='" + SqlValue(kpid) + "'";
                ds = Query(sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                    return "";
                else
                {
                    string kjxx = ds.Tables[0].Rows[0][0].ToString();
                    OrgPackService.GZipEncode gzip = new OrgPackService.GZipEncode();
                    OrgPackService.Base64Encode base64 = new OrgPackService.Base64Encode();
                    byte[] kjxxbyte = (byte[])base64.Decode(kjxx);
                    byte[] unzip = (byte[])gzip.Decode(kjxxbyte);
                    string xml = Encoding.GetEncoding("gb2312").GetString(unzip);
                    ds = TransformXmlToDs.GetResponseDS(xml, "KJXX");
                    string mbdm = ds.Tables[0].Rows[0]["XT_MBDM"].ToString();
                    string bbh = ds.Tables[0].Rows[0]["XT_BBH"].ToString();
                    sql = "select PRINT_MB from IEDP_FP_MB_Client a inner join IEDP_MB_WH b on a.WH_ID =b.ID WHERE MB_DM='" + SqlValue(mbdm) + "' AND BBH='" + SqlValue(bbh) + "'";
                    ds = Query(sql);
                    if (ds == null || ds.Tables[0].Rows.Count == 0)
                        return "";
                    else
                        return ds.Tables[0].Rows[0][0].ToString();
                }
            }
            else
                return ds.Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 取模板
        /// </summary>
        /// <param name="kpid"></param>
        /// <returns></returns>
        public static string GetMB(string kpid)
        {
            // Always resolves through the KJXX text, never through IEDP_FP_KJXX_MB, and returns
            // MB_ALL instead of PRINT_MB. The decoding and the MB_DM/BBH lookup match GetMbPrint's
            // fallback, and an empty string means no template was found.
            string sql = "select KJXX from IEDP_FP_KJXX_KZ WHERE KPID='" + SqlValue(kpid) + "'";
            DataSet ds = Query(sql);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return "";
            else
            {
                string kjxx = ds.Tables[0].Rows[0][0].ToString();
                OrgPackService.GZipEncode gzip = new OrgPackService.GZipEncode();
                OrgPackService.Base64Encode base64 = new OrgPackService.Base64Encode();
                byte[] kjxxbyte = (byte[])base64.Decode(kjxx);
                byte[] unzip = (byte[])gzip.Decode(kjxxbyte);
                string xml = Encoding.GetEncoding("gb2312").GetString(unzip);
                ds = TransformXmlToDs.GetResponseDS(xml, "KJXX");
                string mbdm = ds.Tables[0].Rows[0]["XT_MBDM"].ToString();
                string bbh = ds.Tables[0].Rows[0]["XT_BBH"].ToString();
                sql = "select MB_ALL from IEDP_FP_MB_Client a inner join IEDP_MB_WH b on a.WH_ID =b.ID WHERE MB_DM='" + SqlValue(mbdm) + "' AND BBH='" + SqlValue(bbh) + "'";
                ds = Query(sql);
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                    return "";
                else
                {
                    xml = ds.Tables[0].Rows[0][0].ToString();
                    return xml;
                }
            }
        }
        #endregion

    }
}
