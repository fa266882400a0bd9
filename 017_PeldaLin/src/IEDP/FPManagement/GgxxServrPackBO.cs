/*
 * Synchronises the local IEDP_GGXX parameter table with the server. BDBox reads the stored
 * GGXXTBSJ from IEDP_SYSTEM_CS and sends it as SCTBSJ with the current NSRDZDAH. BizProc merges
 * each returned CSXXS row into IEDP_GGXX and writes the table back through dps. Only if that write
 * succeeds does it store the server's TBSJ as the new GGXXTBSJ, which the next BDBox sends. A
 * failed write is logged and keeps the old time. Local rows absent from the reply are left
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.FPManagement;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using BasPostMeta;
using System.Data;
using OrgPackService;
using System.Windows.Forms;
using PeldaLin.IEDP.LogServices;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
    [BoServiceAttribute("WP14")]
    public class GgxxServrPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// One DataProviderService serves both the sync-time lookup in BDBox and the reads and
        /// writes in BizProc.
        /// </summary>
        DataProviderService dps = new DataProviderService();
        #region SubPackBO 成员

        public override subPackageType[] BDBox(object Param)
        {

            string SCTBSJ = "";
            // The DateTime cast needs GGXXTBSJ to come back as a DateTime; with no row, SCTBSJ is
            // sent empty. FFF drops trailing zero digits, so 120 ms is written as ".12".
            DataSet ds = dps.QueryData("select GGXXTBSJ  from IEDP_SYSTEM_CS where GGXXTBSJ <> ''");
            if (ds.Tables[0].Rows.Count > 0)
                SCTBSJ = ((DateTime)ds.Tables[0].Rows[0]["GGXXTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            else
                SCTBSJ = string.Empty;


            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            writer.WriteStartElement("taxXML");

            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("SCTBSJ", SCTBSJ);
            writer.WriteEndElement();


            // Flush before ToArray so the buffered elements reach the stream.
            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();
            string requestXMLStr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);
            IOService.WriteXmlLog(string.Format("{0}   公共信息请求业务报文:\r\n{1}", DateTime.Now, requestXMLStr));

            List<subPackageType> items = new List<subPackageType>();
            subPackageType subItem = new subPackageType();
            subItem.id = 1;

            subItem.plaintext = bytes;
            items.Add(subItem);

            return items.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {

            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   公共信息返回业务报文:\r\n{1}", DateTime.Now, xmlstr));

            // Holds the server's sync time in TBSJ; without XTGGXX the stored sync time stays
            // unchanged.
            DataSet taxDs = DefaultSubPackBO.GetResponseDS(xmlstr, "XTGGXX");
            //如果返回数据是null或是空，则直接返回
            DataSet dsCsxxs = DefaultSubPackBO.GetResponseDS(xmlstr, "CSXXS");
            // Returning here skips both the table update and the sync-time write.
            if (dsCsxxs == null)
                return;

            DataSet theDs = dps.QueryData("select * from IEDP_GGXX");
            if (theDs == null)
                return;

            // TBSJ is taken only from the first XTGGXX row; a null or empty result leaves noTime
            // empty, which later skips the sync-time write.
            string noTime = (taxDs == null || taxDs.Tables.Count == 0 || taxDs.Tables[0].Rows.Count == 0) ? string.Empty : taxDs.Tables[0].Rows[0]["TBSJ"].ToString();

            Hashtable htKey = new Hashtable();
            Hashtable htValue = new Hashtable();

            for (int i = 0; i < theDs.Tables[0].Rows.Count; i++)
            {
                // Identity of a parameter is its trimmed CSXH, the table's key.
                string hashKey = theDs.Tables[0].Rows[i]["CSXH"].ToString().Trim();

                // When local rows share a trimmed CSXH, only the first one becomes the merge
                // target.
                if (!htKey.Contains(hashKey))
                {
                    htKey.Add(hashKey, theDs.Tables[0].Rows[i]);
                }
            }

            for (int i = 0; i < dsCsxxs.Tables[0].Rows.Count; i++)
            {
                string hashKey = dsCsxxs.Tables[0].Rows[i]["CSXH"].ToString().Trim();

                // A parameter held locally gets the server's content in its row; a new one is
                // inserted.
                DataRow theTaxDsRow = dsCsxxs.Tables[0].Rows[i];
                DataRow theDsRow = htKey.ContainsKey(hashKey) ? (DataRow)htKey[hashKey] : theDs.Tables[0].NewRow();
                theDsRow["CSXH"] = theTaxDsRow["CSXH"];
                theDsRow["JG_DM"] = theTaxDsRow["JG_DM"];
                theDsRow["CSMC"] = theTaxDsRow["CSMC"];
                theDsRow["CSNR"] = theTaxDsRow["CSNR"];
                theDsRow["SYSM"] = theTaxDsRow["SYSM"];
                // The comparison ignores case: "Y" or "y" gives "true", and "N", empty or any
                // other value gives "false".
                if (theTaxDsRow["YXBZ"].ToString().ToUpper().Equals("Y"))
                {
                    theDsRow["YXBZ"] = "true";
                }
                else
                {
                    theDsRow["YXBZ"] = "false";
                }
                // Rows from NewRow stay Detached until added, while matched rows already belong to
                // the table, so only new parameters are appended.
                if (theDsRow.RowState == DataRowState.Detached)
                    theDs.Tables[0].Rows.Add(theDsRow);
            }

            if (!dps.Update(theDs, "IEDP_GGXX"))
            {
                LogService.WriteLog(LogType.ERROR, "公共信息同步失败！");
            }
            else
            {
                if (!string.IsNullOrEmpty(noTime))
                {
                    // The row count decides between updating and inserting the first row; the
                    // update has no WHERE, so it sets GGXXTBSJ on every row.
                    bool IsUpdate = int.Parse(dps.GetScalar("select count(*) from IEDP_SYSTEM_CS").ToString()) > 0;

                    string strCommandText = "";
                    // Doubling single quotes keeps the value inside one SQL string literal; for
                    // example O'X becomes O''X.
                    string safeTime = noTime.Replace("'", "''");

                    if (IsUpdate)
                    {
                        strCommandText = "update IEDP_SYSTEM_CS set GGXXTBSJ='" + safeTime + "'";
                    }
                    else
                    {
                        strCommandText = "insert into IEDP_SYSTEM_CS (GGXXTBSJ) VALUES ('" + safeTime + "')";
                    }

                    if (!dps.ExcuteCommandWithNonData(strCommandText))
                    {
                        return;
                    }
                }
            }
        }

        #endregion
    }
}
