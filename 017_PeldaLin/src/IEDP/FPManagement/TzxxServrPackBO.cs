/*
 * Synchronises the current taxpayer's notice records with a server. BDBox builds the request, a
 * gb2312 XML document holding the taxpayer number and the last sync time from IEDP_SYSTEM_CS, and
 * returns it as a single sub-package. BizProc handles the reply: it merges the returned TZXX rows
 * with the local IEDP_GGInfos rows and rewrites the taxpayer's notices in one batch. Only if that
 * batch succeeds does it store the TBSJ value from AttachMsg as the next sync time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using BasPostMeta;
using OrgPackService;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;
using System.IO;
using System.Data;
using System.Collections;

namespace PeldaLin.IEDP.FPManagement
{
    public class TzxxServrPackBO : DefaultSubPackBO
    {
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        public override subPackageType[] BDBox(object Param)
        {

            //公告信息传给服务器的为上次同步公告信息的时间
            string TBSJ = "";
            // Only a non-empty TZTBSJ counts; with no such row an empty SCTBSJ is sent.
            DataSet dsTime = dps.QueryData("select TZTBSJ  from IEDP_SYSTEM_CS where TZTBSJ <> ''");
            if (dsTime.Tables[0].Rows.Count > 0)
            {
                // FFF drops trailing zero fractions, so 12:30:05.500 becomes 12:30:05.5 and a
                // whole second carries no fraction part.
                TBSJ = ((DateTime)dsTime.Tables[0].Rows[0]["TZTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            }
            else
                TBSJ = string.Empty;

            MemoryStream ms = new MemoryStream();
            XmlWriterSettings wsettings = new XmlWriterSettings();
            wsettings.CloseOutput = true;
            wsettings.Encoding = Encoding.GetEncoding("gb2312");
            wsettings.Indent = true;
            wsettings.IndentChars = ("\t");
            wsettings.NewLineOnAttributes = true;
            XmlTextWriter writer = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");

            writer.WriteStartElement("TZXX");

            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("SCTBSJ", TBSJ);

            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush pushes buffered output into the MemoryStream; without it ToArray could miss
            // the closing tags.
            writer.Flush();
            byte[] datas = ms.ToArray();
            writer.Close();

            string req = Encoding.GetEncoding("gb2312").GetString(datas);
            IOService.WriteXmlLog(string.Format("{0}   公告信息请求业务报文:\r\n{1}", DateTime.Now, req));

            List<subPackageType> temp = new List<subPackageType>();
            subPackageType type1 = new subPackageType();
            type1.id = 1;
            type1.plaintext = datas;
            temp.Add(type1);
            return temp.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            DataSet dstzh;
            DataSet dsfj;

            string INFO = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   公告信息返回业务报文:\r\n{1}", DateTime.Now, INFO));

            dstzh = GetResponseDS(INFO, "TZXX");

            dsfj = GetResponseDS(INFO, "AttachMsg");

            //无返回业务报文不做处理
            if ((dstzh == null) || (dstzh.Tables[0].Columns.Contains("TBSJ")))
            {
                // Reached for a null TZXX result or a TZXX table carrying a TBSJ column, so
                // nothing local changes and the sync time stays as it was.
                return;
            }

            string sql;
            sql = "select * from IEDP_GGInfos where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            DataSet dswait = dps.QueryDataWithoutTranscation(sql);

            //服务器返回公告集
            Hashtable htFWQ = new Hashtable();
            Hashtable htAll = new Hashtable();

            //以服务器返回的公告集为准，构建一个新的公告集
            for (int j = 0; j < dstzh.Tables[0].Rows.Count; j++)
            {
                // htAll is the set of XH values returned by the server, and duplicate XH values in
                // the reply collapse to one key.
                if (!htAll.Contains(dstzh.Tables[0].Rows[j]["XH"].ToString()))
                {
                    htAll.Add(dstzh.Tables[0].Rows[j]["XH"].ToString(), dstzh.Tables[0].Rows[j]["XH"].ToString());
                }
            }

            //删除本地公告
            for (int i = 0; i < dswait.Tables[0].Rows.Count; ++i)
            {
                DataRow drLocal = dswait.Tables[0].Rows[i];
                // A local notice that the server also returned is marked deleted so the server's
                // copy replaces it, while local notices absent from the reply are kept.
                if (htAll.Contains(drLocal["XH"].ToString()))
                {
                    drLocal.Delete();
                    continue;
                }

                htFWQ.Add(drLocal["XH"].ToString(), drLocal["XH"].ToString());
            }

            // Server rows are appended to the local table, stamped with the current taxpayer
            // number.
            for (int j = 0; j < dstzh.Tables[0].Rows.Count; ++j)
            {
                DataRow drFWQ = dstzh.Tables[0].Rows[j];
                if (htFWQ.Contains(drFWQ["XH"].ToString()))
                    continue;

                DataRow drNew = dswait.Tables[0].NewRow();
                drNew["XH"] = drFWQ["XH"];
                drNew["TOPIC"] = drFWQ["TOPIC"];
                drNew["SCBZ"] = drFWQ["SCBZ"];
                drNew["YXJ"] = drFWQ["YXJ"];
                drNew["JZSJ"] = drFWQ["JZSJ"];
                drNew["JSSJ"] = DateTime.Now;
                drNew["ZWXX"] = drFWQ["ZWXX"];
                drNew["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                dswait.Tables[0].Rows.Add(drNew);
            }


            // 1=2 matches no rows, which yields an empty table with the IEDP_GGInfos schema to
            // hold the rebuilt set.
            sql = "select * from IEDP_GGInfos where 1=2";
            DataSet dsNewData = dps.QueryDataWithoutTranscation(sql);

            // All surviving rows are copied into fresh rows so the taxpayer's notices can be
            // rewritten; JSSJ is reset to now for every row.
            for (int g = 0; g < dswait.Tables[0].Rows.Count; ++g)
            {
                DataRow drLocal = dswait.Tables[0].Rows[g];
                // Rows marked deleted must be skipped, because reading their current column values
                // throws.
                if (drLocal.RowState == DataRowState.Deleted)
                    continue;

                DataRow drNew = dsNewData.Tables[0].NewRow();
                drNew["XH"] = drLocal["XH"];
                drNew["TOPIC"] = drLocal["TOPIC"];
                drNew["SCBZ"] = drLocal["SCBZ"];
                drNew["YXJ"] = drLocal["YXJ"];
                drNew["JZSJ"] = drLocal["JZSJ"];
                drNew["JSSJ"] = DateTime.Now;
                drNew["ZWXX"] = drLocal["ZWXX"];
                drNew["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                dsNewData.Tables[0].Rows.Add(drNew);
            }

            List<Object> updatecmdTemp = new List<Object>();
            // The delete clears the current taxpayer's notices; the rebuilt set then replaces
            // them.
            updatecmdTemp.Add("delete from IEDP_GGInfos where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "'");
            updatecmdTemp.Add(dsNewData);

            //更新本地公告信息数据
            if (!dps.UpdateDataComplix(updatecmdTemp, new string[] { "IEDP_GGInfos" }))
            {
                // A failed batch leaves the stored sync time alone, so the next BDBox asks again
                // from the old time.
                return;
            }

            // The AttachMsg table must exist and have at least one row here, and an empty TBSJ
            // leaves the stored sync time unchanged.
            string TBSJ = dsfj.Tables[0].Rows[0]["TBSJ"].ToString();
            if (!string.IsNullOrEmpty(TBSJ))
            {
                bool isHasRow = int.Parse(dps.GetScalar("select count(*) from IEDP_SYSTEM_CS").ToString()) > 0;

                string strResult = "";
                // The update has no WHERE clause, so every row of IEDP_SYSTEM_CS takes the new
                // time; with an empty table a single row is inserted instead.
                if (isHasRow)
                {
                    //若存在记录，则更新同步时间
                    strResult = "update IEDP_SYSTEM_CS set TZTBSJ='" + EscapeSql(TBSJ) + "'";
                }
                else
                {
                    //插入同步时间
                    strResult = "insert into IEDP_SYSTEM_CS (TZTBSJ) VALUES ('" + EscapeSql(TBSJ) + "')";
                }

                if (!dps.ExcuteCommandWithNonData(strResult))
                    return;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }
    }
}
