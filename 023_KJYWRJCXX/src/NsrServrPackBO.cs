/*
 * Exchanges taxpayer basic information with a remote service. BDBox builds a request XML that
 * holds the current NSRDZDAH and the last sync time. BizProc reads the reply into three datasets
 * (TY, GS and DS) and merges them into one row of IEDP_KJYWRJCXX. TY supplies the unsuffixed
 * columns and GS/DS the _GS/_DS ones. After a successful save, the reply's TBSJ is written to
 * IEDP_SYSTEM_CS.QYXXTBSJ. The next BDBox call reads that value back as SCTBSJ, so each request
 * carries the time of the last sync that was stored.
 */
namespace KJYWRJCXX
{
    using PeldaLin.IEDP.BaseClasses;
    using PeldaLin.IEDP.DataProveder.Service;
    using PeldaLin.IEDP.GlobalInfo;
    using OrgPackService;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Results are reported through the inherited error, errcode and rtnstate members. The
    /// migration checks in BizProc set only error.
    /// </summary>
    [BoService("WP02")]
    public class NsrServrPackBO : DefaultSubPackBO
    {

        /// <summary>
        /// Every query and command in both methods goes through this one shared provider instance.
        /// </summary>
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// Returns a single sub-package whose plaintext is the gb2312-encoded request XML.
        /// </summary>
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
     string SCTBSJ="";
            //纳税人基础信息表
            DataSet NSRJCXXDS = dps.QueryData("select QYXXTBSJ  from IEDP_SYSTEM_CS where QYXXTBSJ <> ''");
            if (NSRJCXXDS.Tables[0].Rows.Count > 0)
                SCTBSJ = ((DateTime)NSRJCXXDS.Tables[0].Rows[0]["QYXXTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            else
                SCTBSJ = string.Empty;

            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");//指定为gb2312
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;

            // The writer writes gb2312 bytes into the MemoryStream. The same encoding is used
            // later to decode the buffer for the log.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");//开始根
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("SCTBSJ", SCTBSJ);//上次申报时间
            writer.WriteEndElement();
            // Flush must come before ToArray so that buffered output reaches the stream. Close
            // runs afterward because it also closes the stream.
            writer.Flush();
            byte[] buffer = stream.ToArray();
            writer.Close();
            // This decoded string is used only for the log; the raw bytes go into the package.
            string taxXML = Encoding.GetEncoding("gb2312").GetString(buffer);

            IOService.WriteXmlLog(string.Format("{0}   纳税人基础信息请求业务报文:\r\n{1}", DateTime.Now, taxXML));

            List<BasPostMeta.subPackageType> posts = new List<BasPostMeta.subPackageType>();
            BasPostMeta.subPackageType post = new BasPostMeta.subPackageType();
            // Only one sub-package is produced, and it always has id 1.
            post.id = 1;
            post.plaintext = buffer;
            posts.Add(post);
            return posts.ToArray();
        }

        /// <summary>
        /// Works only after a reply arrives. It validates the TY dataset, rejects migrated
        /// taxpayers, replaces the stored taxpayer row, and then records the sync time.
        /// </summary>
        public override void BizProc(object bizdata, object param)
        {
            // bizdata must be a byte[] or the cast throws. It is decoded with the same gb2312
            // encoding that BDBox uses.
            string taxXML = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   纳税人基础信息返回业务报文:\r\n{1}", DateTime.Now, taxXML));
            // All three datasets are read from the same reply text. GS or DS may be null, and the
            // code below handles each combination.
            DataSet NSRJCXXDS = GetResponseDS(taxXML, "TY");

            DataSet GSNSRJCXXDS = GetResponseDS(taxXML, "GS");
            DataSet DSNSRJCXXDS = GetResponseDS(taxXML, "DS");
            // A null TY dataset ends processing without setting error, errcode or rtnstate.
            if (NSRJCXXDS == null) return;
            // When the first TY table has both a GS and a DS column, the method returns at once,
            // and nothing is stored or reported.
            if (NSRJCXXDS.Tables[0].Columns.Contains("GS") && NSRJCXXDS.Tables[0].Columns.Contains("DS")) return;
            string TBSJ = "";
            if (NSRJCXXDS != null && NSRJCXXDS.Tables[0].Rows.Count > 0)
            {
                // A row whose NSRDZDAH is empty counts as "no such taxpayer", with errcode -3.
                if (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["NSRDZDAH"].ToString()))
                {
                    error = "没有此纳税人基础信息！";
                    errcode = "-3";
                    rtnstate = false;
                }
                else
                {
                    // With both sections present, the taxpayer is treated as migrated only when
                    // both first-row QCBZ values are "Y". For example, GS "Y" with DS "N" falls
                    // through, and the row is saved.
                    if (GSNSRJCXXDS != null && DSNSRJCXXDS != null)
                    {
                        // Reading Rows[0] assumes each dataset's first table has at least one row.
                        if (GSNSRJCXXDS.Tables[0].Columns.Contains("QCBZ") && DSNSRJCXXDS.Tables[0].Columns.Contains("QCBZ"))
                        {

                            if (GSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString() == DSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString() && GSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString() == "Y")
                            {
                                error = "纳税人已迁出";
                                return;
                            }
                        }
                    }
                    // With only the GS section present, a QCBZ of "Y" alone blocks the save.
                    if (GSNSRJCXXDS != null && DSNSRJCXXDS == null)
                    {
                        if (GSNSRJCXXDS.Tables[0].Columns.Contains("QCBZ"))
                        {
                            if (GSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString() == "Y")
                            {
                                error = "纳税人已迁出";
                                return;
                            }
                        }
                    }
                    // With only the DS section present, the same single-flag rule applies to DS.
                    if (GSNSRJCXXDS == null && DSNSRJCXXDS != null)
                    {
                        if (DSNSRJCXXDS.Tables[0].Columns.Contains("QCBZ"))
                        {
                            if (DSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString() == "Y")
                            {
                                error = "纳税人已迁出";
                                return;
                            }
                        }
                    }
                    #region 处理
                    // The table is expected to hold one record. It is cleared in the same
                    // transaction as the new one is inserted, so a failed insert keeps the old one.
                    // The column list and the values list are built separately. Every condition
                    // that adds a column must be repeated for its value, or the insert gets a
                    // column/value mismatch.
                    string sql = "insert into IEDP_KJYWRJCXX (NSRDZDAH,NSRSBH,SCJYD_DZ,NSRMC,SCJYD_DH,FDDBR_MC,YZBM,MY,TYBZ";
                    // The GS section adds 17 columns, or 19 when both GSKYRQ and HZDJRQ are
                    // non-empty. The first row must have GSKYRQ and HZDJRQ columns even when they
                    // are empty.
                    if (GSNSRJCXXDS != null)
                    {
                        sql += ",DJZCLX_DM_GS,DJZCLX_MC_GS,HYMX_DM_GS,HYMX_MC_GS,NSRZT_DM_GS,NSRZT_MC_GS,CWFZRXM_GS,NSR_SWJG_DM_GS,NSR_SWJG_MC_GS,XZQH_DM_GS,XZQH_MC_GS,";
                        // An empty date leaves its column out, so the database default applies
                        // instead of an empty string.
                        if (!string.IsNullOrEmpty( GSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString()))
                        {
                            sql += "GSKYRQ_GS,";
                        }
                        if (!string.IsNullOrEmpty( GSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString()))
                        {
                            sql += "HZDJRQ_GS,";
                        } 
                        sql += "ZGSWRY_DM_GS,ZGSWRY_MC_GS,YH_DM_GS,YH_MC_GS,YHZH_GS,QCBZ_GS";
                    }
                    if (DSNSRJCXXDS != null && !DSNSRJCXXDS.Tables.Contains("GS"))
                    {
                        if (!DSNSRJCXXDS.Tables[0].Columns.Contains("GS"))
                        {
                            sql += ",DJZCLX_DM_DS,DJZCLX_MC_DS,HYMX_DM_DS,HYMX_MC_DS,NSRZT_DM_DS,NSRZT_MC_DS,CWFZRXM_DS,NSR_SWJG_DM_DS,NSR_SWJG_MC_DS,XZQH_DM_DS,XZQH_MC_DS,";
                            if (!string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString()))
                            {
                                sql += "GSKYRQ_DS,";
                            }
                            if (!string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString()))
                            {
                                sql += "HZDJRQ_DS,";
                            }
                            sql += "ZGSWRY_DM_DS,ZGSWRY_MC_DS,YH_DM_DS,YH_MC_DS,YHZH_DS,QCBZ_DS";
                        }
                    }
                    // Each TY value is trimmed and has its single quotes doubled. An empty value
                    // becomes ''. This yields nine quoted values for the nine base columns.
                    sql += ") values ( '" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["NSRDZDAH"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["NSRDZDAH"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["NSRSBH"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["NSRSBH"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["SCJYD_DZ"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["SCJYD_DZ"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["NSRMC"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["NSRMC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["SCJYD_DH"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["SCJYD_DH"].ToString().Trim().Replace("'", "''")) + "'"
                        + ",'" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["FDDBR_MC"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["FDDBR_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["YZBM"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["YZBM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["MY"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["MY"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(NSRJCXXDS.Tables[0].Rows[0]["TYBZ"].ToString()) ? "" : NSRJCXXDS.Tables[0].Rows[0]["TYBZ"].ToString().Trim().Replace("'", "''")) + "'";
                    if (GSNSRJCXXDS != null)
                    {
                        // The value list for XZQH_MC ends with "','", which opens the quote for
                        // whichever value comes next, a date or ZGSWRY_DM.
                        sql += ",'" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_DM"].ToString().Trim().Replace("'", "''")) +
                         "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_MC"].ToString().Trim().Replace("'", "''")) +"','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["HYMX_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["HYMX_DM"].ToString().Trim().Replace("'", "''")) +
                         "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["HYMX_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["HYMX_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_DM"].ToString().Trim().Replace("'", "''")) +
                         "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["CWFZRXM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["CWFZRXM"].ToString().Trim().Replace("'", "''")) +
                         "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["XZQH_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["XZQH_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["XZQH_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["XZQH_MC"].ToString().Trim().Replace("'", "''")) + "','";
                        if (!string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString()))
                        {
                            // Dates have their quotes doubled but are not trimmed, unlike the
                            // other fields.
                            sql += GSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString().Replace("'", "''") + "','";
                        }
                        if (!string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString()))
                        {
                            sql += GSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString().Replace("'", "''") + "','";
                        }
                        sql += (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["YH_DM"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["YH_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["YH_MC"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["YH_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["YHZH"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["YHZH"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(GSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString()) ? "" : GSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString().Trim().Replace("'", "''")) + "'";
                    }
                    if (DSNSRJCXXDS != null && !DSNSRJCXXDS.Tables.Contains("GS"))
                    {
                        if (!DSNSRJCXXDS.Tables[0].Columns.Contains("GS"))
                        {
                            sql += ",'" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["DJZCLX_MC"].ToString().Trim().Replace("'", "''")) +
                            "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["HYMX_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["HYMX_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["HYMX_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["HYMX_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_DM"].ToString().Trim().Replace("'", "''")) +
                            "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["NSRZT_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["CWFZRXM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["CWFZRXM"].ToString().Trim().Replace("'", "''")) +
                            "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["NSR_SWJG_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["XZQH_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["XZQH_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["XZQH_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["XZQH_MC"].ToString().Trim().Replace("'", "''")) + "','";
                            if (!string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString()))
                            {
                                sql += DSNSRJCXXDS.Tables[0].Rows[0]["GSKYRQ"].ToString().Replace("'", "''") + "','";
                            }
                            if (!string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString()))
                            {
                                sql += DSNSRJCXXDS.Tables[0].Rows[0]["HZDJRQ"].ToString().Replace("'", "''") + "','";
                            }
                            sql += (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["ZGSWRY_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["YH_DM"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["YH_DM"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["YH_MC"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["YH_MC"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["YHZH"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["YHZH"].ToString().Trim().Replace("'", "''")) + "','" + (string.IsNullOrEmpty(DSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString()) ? "" : DSNSRJCXXDS.Tables[0].Rows[0]["QCBZ"].ToString().Trim().Replace("'", "''")) + "' )";
                        }
                    }
                    // When no DS values were added, the statement still ends with a quote. For
                    // example, "...'Y'" becomes "...'Y')".
                    if (!sql.EndsWith(")")) sql += ")";
                    // The delete is listed before the insert, so after success the table holds
                    // only the new row.
                    bool rtn = dps.ExcuteCommandWithNonData(new string[] { "delete from IEDP_KJYWRJCXX", sql });//保存纳税人信息
                    // On a failed insert the method reports an error and returns.
                    // CurrentNSRSBH and the stored sync time stay as they were.
                    if (!rtn)
                    {
                        error = "保存纳税人信息失败！";
                        errcode = "-3";
                        rtnstate = false;
                        return;
                    }

                    // CurrentNSRSBH changes only after the save succeeds. Later code in the
                    // process reads it from the shared EnterpriseInfo.
                    EnterpriseInfo.CurrentNSRSBH = NSRJCXXDS.Tables[0].Rows[0]["NSRSBH"].ToString();
                    // An empty TBSJ skips the sync-time update. The next request then still
                    // carries the previous QYXXTBSJ.
                    TBSJ = NSRJCXXDS.Tables[0].Rows[0]["TBSJ"].ToString();
                    if (!string.IsNullOrEmpty(TBSJ))
                    {
                        // The count decides between update and insert, so IEDP_SYSTEM_CS receives
                        // its first row here if it is empty. GetScalar must return a value whose
                        // text parses as an int.
                        bool isExist = int.Parse(dps.GetScalar("select count(*) from IEDP_SYSTEM_CS").ToString()) > 0; //是否存在
                        string sqls = "";
                        if (isExist)
                        {

                            // The update has no WHERE clause, so every row in IEDP_SYSTEM_CS gets
                            // the new time.
                            sqls = "update IEDP_SYSTEM_CS set QYXXTBSJ='" + TBSJ.Replace("'", "''") + "'";
                        }
                        else
                        {
                            sqls = "insert into IEDP_SYSTEM_CS (QYXXTBSJ) VALUES ('" + TBSJ.Replace("'", "''") + "')";
                        }
                        bool ret = dps.ExcuteCommandWithNonData(sqls);
                        if (!ret)
                        {
                            // A failed time update returns without setting error. The taxpayer row
                            // saved above stays in place.
                            return;
                        }
                    }
                    #endregion
                }
            }
            else
            {
                // A TY dataset with no rows is reported as a failed registration, with errcode -3.
                error = "纳税人注册失败！";
                errcode = "-3";
                rtnstate = false;
            }
        }

    }
}
