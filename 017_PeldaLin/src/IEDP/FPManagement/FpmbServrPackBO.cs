/*
 * Synchronizes invoice template data for the current taxpayer with a server. BDBox builds a
 * GB2312-encoded XML request carrying the taxpayer's NSRDZDAH and the last sync time stored in
 * IEDP_SYSTEM_CS. BizProc decodes the reply, splits it into template, template-mapping and
 * sync-time datasets, and passes them to FpmbSyn. FpmbSyn inserts templates not yet held locally
 * into IEDP_MB_WH and IEDP_FP_MB_Client, reconciles IEDP_FP_MB_DZ with the server's mapping list,
 * and then stores the server's sync time. The next BDBox request sends that stored time as SCTBSJ
 * instead of an empty value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BasPostMeta;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using Res = PeldaLin.IEDP.FPManagement.Properties.Resources;
using System.Data.SqlClient;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 查询发票模版
    /// </summary>
    [BoService("WP13")]
    public class FpmbServrPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// One data provider instance serves every query and update in both the request and the
        /// reply paths.
        /// </summary>
        private DataProviderService dps = new DataProviderService();
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            #region 请求业务报文
            string MBTBSJ = "";
            // The first non-empty MBTBSJ, written back by FpmbSyn after a sync, becomes the
            // request's SCTBSJ. The FFF specifier drops trailing zero fraction digits rather than
            // padding them to three.
            DataSet tbsjDS = dps.QueryData("select MBTBSJ  from IEDP_SYSTEM_CS where MBTBSJ <> ''");
            if (tbsjDS.Tables[0].Rows.Count > 0)
                MBTBSJ = ((DateTime)tbsjDS.Tables[0].Rows[0]["MBTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            else
                MBTBSJ = string.Empty;
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.CloseOutput = true;
            ws.Encoding = Encoding.GetEncoding("gb2312");
            ws.Indent = true;
            ws.IndentChars = "\t";
            ws.NewLineOnAttributes = true;
            XmlTextWriter tw = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            tw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            tw.WriteStartElement("taxXML");
            tw.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);//纳税人的电子档号
            tw.WriteElementString("SCTBSJ", MBTBSJ);////上次请求时间(为空表示请求企业所有的数据)
            tw.WriteEndElement();
            // Flush has to run before ToArray, or buffered elements would be missing from the
            // bytes. The writer is closed only after the copy is taken.
            tw.Flush();
            byte[] bytes = ms.ToArray();
            tw.Close();
            string fpReqBizStr = Encoding.GetEncoding("gb2312").GetString(bytes);
            IOService.WriteXmlLog(string.Format("{0}   模板信息请求业务报文:\r\n{1}", System.DateTime.Now, fpReqBizStr));
            // The request is returned as a single sub-package with id 1, and its plaintext is the
            // raw GB2312 bytes rather than the logged string.
            List<subPackageType> l = new List<subPackageType>();
            subPackageType a = new subPackageType();
            a.id = 1;
            a.plaintext = bytes;
            l.Add(a);
            return l.ToArray();
            #endregion
        }

        public override void BizProc(object bizdata, object param)
        {
            #region 回执业务报文
            // The reply is decoded with the same GB2312 encoding used for the request. Each
            // GetResponseDS call extracts one named part, and FpmbSyn receives them as templates,
            // mappings, and the root part holding TBSJ.
            string fpResBizStr = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   模板信息返回业务报文:\r\n{1}", System.DateTime.Now, fpResBizStr));
            DataSet rootDS = DefaultSubPackBO.GetResponseDS(fpResBizStr, "FPMBS");
            DataSet fpmbSDS = DefaultSubPackBO.GetResponseDS(fpResBizStr, "FP_MB");
            DataSet mbdzDS = DefaultSubPackBO.GetResponseDS(fpResBizStr, "WH_FPZL_MB_DZ");
            FpmbSyn(fpmbSDS, mbdzDS, rootDS);

            #endregion
        }

        /// <summary>
        /// 同步模板信息
        /// </summary>
        /// <param name="dsMB">模板信息数据集</param>
        /// <param name="dsDZ">模板对照信息</param>
        /// <param name="dsFPMB">发票模块请求时间</param>
        private void FpmbSyn(DataSet dsMB, DataSet dsDZ, DataSet dsFPMB)
        {
            // Nothing is synced, the sync time included, when there are no template rows or when
            // the template table carries a WH_FPZL_MB_DZ column.
            if (dsMB == null || dsMB.Tables[0].Rows.Count == 0 || dsMB.Tables[0].Columns.Contains("WH_FPZL_MB_DZ"))
                return;
            // TBSJ is read up front but written only at the end, after both table syncs have gone
            // through. Any missing table, row or column leaves it empty, so the stored time stays
            // unchanged.
            string SCTBSJ = (dsFPMB != null && dsFPMB.Tables.Count > 0 && dsFPMB.Tables[0].Rows.Count > 0 && dsFPMB.Tables[0].Columns.Contains("TBSJ")) ? dsFPMB.Tables[0].Rows[0]["TBSJ"].ToString() : string.Empty;
            // Without a BBH column the template insert step is skipped, but the mapping sync and
            // the time update still run.
            if (dsMB.Tables[0].Columns.Contains("BBH"))
            {
                DataSet ds = null;
                string strSql = "select * from IEDP_MB_WH where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH.Replace("'", "''") + "'";

                ds = dps.QueryDataWithoutTranscation(strSql);

                // hdic holds MB_DM+BBH keys, joined with no separator, for templates already
                // stored for this taxpayer. Server rows are checked only against these local keys,
                // not against each other.
                Hashtable hdic = new Hashtable(); //hashtable目的是用于key的唯一性
                //查询本地模板
                Hashtable htMBCK = new Hashtable(); //hashtable目的是用于key的唯一性
                int i = 0;
                for (; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string key = dr["MB_DM"].ToString() + dr["BBH"].ToString();
                    {
                        if (!hdic.Contains(key))
                        {
                            hdic.Add(key, key);//存储本地已有的数据
                        }
                    }
                }
                //取得IEDP_MB_WH表中主键
                int id = int.Parse(string.IsNullOrEmpty(dps.QueryData("select max(ID) from IEDP_MB_WH").Tables[0].Rows[0][0].ToString()) ? "0" : dps.QueryData("select max(ID) from IEDP_MB_WH").Tables[0].Rows[0][0].ToString());
                // New IDs continue from the maximum ID across the whole table, or from 0 when the
                // table is empty. The client table is loaded whole so new rows can be appended and
                // saved together with the template rows.
                DataSet dswhc = dps.QueryDataWithoutTranscation("select * from IEDP_FP_MB_Client");
                //根据MB_DM,BBH比较服务器下载下来的新模板是否与本地重复
                for (int j = 0; j < dsMB.Tables[0].Rows.Count; j++)
                {
                    string keym = dsMB.Tables[0].Rows[j]["MB_DM"].ToString() + dsMB.Tables[0].Rows[j]["BBH"].ToString();
                    if (hdic.ContainsKey(keym))
                    {
                        continue;
                    }
                    //不存在插入数据
                    DataRow rr = dsMB.Tables[0].Rows[j];
                    DataRow mb_row = ds.Tables[0].NewRow();
                    // Each inserted template takes id + 1, and id is bumped at the end of the
                    // iteration. With a max ID of 7, two new templates get IDs 8 and 9, and their
                    // client rows get the same values as WH_ID, which links the two tables.
                    mb_row["ID"] = id + 1;
                    mb_row["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                    mb_row["MB_DM"] = rr["MB_DM"];
                    mb_row["MB_MC"] = rr["MB_MC"];
                    mb_row["BBH"] = rr["BBH"];
                    mb_row["SS_SWJG_DM"] = rr["SS_SWJG_DM"];
                    mb_row["MBXX"] = rr["MBXX"];
                    // Empty validity dates become DBNull, so the column is left null rather than
                    // receiving an empty string.
                    mb_row["YXQ_Q"] = string.IsNullOrEmpty(rr["YXQ_Q"].ToString()) ? DBNull.Value : rr["YXQ_Q"];
                    mb_row["YXQ_Z"] = string.IsNullOrEmpty(rr["YXQ_Z"].ToString()) ? DBNull.Value : rr["YXQ_Z"];
                    mb_row["SWJGLX"] = rr["SWJGLX"];
                    ds.Tables[0].Rows.Add(mb_row);
                    DataRow mbck = dswhc.Tables[0].NewRow(); ;
                    mbck["WH_ID"] = (id + 1);
                    //插入客户端模板库
                    String password = string.Empty;
                    if (!string.IsNullOrEmpty(rr["MBXX"].ToString()))
                    {
                        // MBXX is treated as JSON text. Wrapping it as the value of a root
                        // property lets Json.NET turn it into XML under a root element, and that
                        // element's OuterXml is stored in MB_ALL. An empty MBXX stores an empty
                        // string.
                        string jsonTest1 = "{root:" + rr["MBXX"].ToString() + "}";
                        XmlNode node1 = (XmlNode)Newtonsoft.Json.JsonConvert.DeserializeXmlNode(jsonTest1);
                        password = node1.OuterXml;
                    }
                    string PRINT_MB = string.Empty;
                    // PRINT_MB is converted the same way but is written only when the local client
                    // table has that column. A server table without the column yields an empty
                    // string.
                    if (dsMB.Tables[0].Columns.Contains("PRINT_MB"))
                    {
                        if (!string.IsNullOrEmpty(rr["PRINT_MB"].ToString()))
                        {
                            string jsonTest2 = "{root:" + rr["PRINT_MB"].ToString() + "}";
                            XmlNode node2 = (XmlNode)Newtonsoft.Json.JsonConvert.DeserializeXmlNode(jsonTest2);
                            PRINT_MB = node2.OuterXml;

                        }
                    }
                    if (dswhc.Tables[0].Columns.Contains("PRINT_MB"))
                        mbck["PRINT_MB"] = PRINT_MB;
                    mbck["MB_ALL"] = password;
                    mbck["C_BBH"] = 1;
                    dswhc.Tables[0].Rows.Add(mbck);

                    id++;

                }
                DataSet[] dset ={ ds, dswhc };
                string[] tname = { "IEDP_MB_WH", "IEDP_FP_MB_Client" };
                // Both tables are saved in one transaction. On failure, the mapping sync and the
                // time update are skipped, so the next request sends the old time again.
                if (!dps.UpdateDataSetsWithTransaction(dset, tname))
                {
                    LogService.WriteLog(LogType.Error, "发票模板信息同步失败！");
                    return;
                }
            }

            //同步模板对应关系
            if (dsDZ != null)
            {
                if (dsDZ.Tables[0].Rows.Count > 0)
                {
                    DataSet ds = null;
                    string strSql = "select * from IEDP_FP_MB_DZ where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH.Replace("'", "''") + "'";

                    ds = dps.QueryDataWithoutTranscation(strSql);

                    Hashtable hdic = new Hashtable(); //hashtable目的是用于key的唯一性
                    Hashtable httemp = new Hashtable();

                    // httemp collects the server's mapping keys made of MB_DM, FPZL_DM and, when
                    // that column exists, HYFL_DM. Local rows whose key is absent there are marked
                    // deleted. The rest go into hdic so that matching server rows are not added a
                    // second time.
                    for (int k = 0; k < dsDZ.Tables[0].Rows.Count; k++)
                    {
                        string keytemp = dsDZ.Tables[0].Rows[k]["MB_DM"].ToString() + dsDZ.Tables[0].Rows[k]["FPZL_DM"].ToString() + (dsDZ.Tables[0].Columns.Contains("HYFL_DM") ? dsDZ.Tables[0].Rows[k]["HYFL_DM"].ToString() : string.Empty);
                        if (!httemp.Contains(keytemp))
                        {
                            httemp.Add(keytemp, keytemp);
                        }
                    }
                    int i = 0;
                    for (; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        // The local key always appends HYFL_DM. A null value gives an empty
                        // string, which matches server rows that lack the column.
                        string key = dr["MB_DM"].ToString() + dr["FPZL_DM"].ToString() + dr["HYFL_DM"].ToString();
                        if (!httemp.Contains(key))
                        {
                            // Delete only marks the row, and the removal reaches the database in
                            // the Update call below.
                            dr.Delete();
                        }
                        else
                        {
                            if (!hdic.Contains(key))
                            {
                                hdic.Add(key, key);//存储比较的数据
                            }
                        }
                    }
                    //根据MB_DM,FPZL_DM比较服务器下载下来的新模板是否与本地重复
                    for (int j = 0; j < dsDZ.Tables[0].Rows.Count; j++)
                    {
                        DataRow rr = dsDZ.Tables[0].Rows[j];
                        string keym = rr["MB_DM"].ToString() + rr["FPZL_DM"].ToString() + (dsDZ.Tables[0].Columns.Contains("HYFL_DM") ? rr["HYFL_DM"].ToString() : string.Empty);
                        if (hdic.ContainsKey(keym))
                        {
                            continue;
                        }
                        DataRow dr1 = ds.Tables[0].NewRow();
                        dr1["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                        dr1["MB_DM"] = rr["MB_DM"];
                        dr1["FPZL_DM"] = rr["FPZL_DM"];
                        if (dsDZ.Tables[0].Columns.Contains("HYFL_DM"))
                        {
                            // An empty HYFL_DM is not copied, which leaves the column at its
                            // default.
                            if (!string.IsNullOrEmpty(rr["HYFL_DM"].ToString()))
                                dr1["HYFL_DM"] = rr["HYFL_DM"];
                        }
                        dr1["SWJG_DM"] = rr["SWJG_DM"];
                        dr1["SWJGLX"] = rr["SWJGLX"];
                        ds.Tables[0].Rows.Add(dr1);

                    }
                    // Deletions and inserts are written in one call. A failure returns before the
                    // sync time is stored.
                    if (!dps.Update(ds, "IEDP_FP_MB_DZ"))
                    {
                        LogService.WriteLog(LogType.Error, "发票模板信息同步失败！");
                        return;
                    }
                }
            }
            if (!string.IsNullOrEmpty(SCTBSJ))
            {
                // IEDP_SYSTEM_CS is handled as a single row. When rows exist, the update has no
                // filter and overwrites MBTBSJ in every row; when the table is empty, one row is
                // inserted.
                bool hasMbtbsj = int.Parse(dps.GetScalar("select count(*) from IEDP_SYSTEM_CS").ToString()) > 0;
                string sqlFpcx = "";
                if (hasMbtbsj)
                {
                    sqlFpcx = "update IEDP_SYSTEM_CS set MBTBSJ='" + SCTBSJ.Replace("'", "''") + "'";
                }
                else
                {
                    sqlFpcx = "insert into IEDP_SYSTEM_CS (MBTBSJ) VALUES ('" + SCTBSJ.Replace("'", "''") + "')";
                }
                if (!dps.ExcuteCommandWithNonData(sqlFpcx))
                    return;

            }
        }
    }
}
