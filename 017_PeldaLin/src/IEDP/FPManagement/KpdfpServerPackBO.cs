/*
 * Sends local KPD edits to the server and checks its answer. BDBox takes a DataSet whose first
 * table has the columns KPDMC, ZCM, Phone, QYBZ, KPDID and SJKPDID. Rows with no SJKPDID go under
 * IN without a KPDID; the rest go under UP with their KPDID. All of it is returned as one gb2312
 * sub-package. BizProc accepts only RtnCode 00 and otherwise passes RtnMsg back through the
 * base-class error fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Data;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
    public class KpdfpServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a DataSet with at least one table. The two filters split the rows so
            // each lands in exactly one set, with a DBNull SJKPDID counting as null.
            DataSet ds = (DataSet)Param;
            DataRow[] gen_rows = ds.Tables[0].Select("SJKPDID is null");
            DataRow[] sub_rows = ds.Tables[0].Select("SJKPDID is not null");

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;
            setting.IndentChars = "\t";
            setting.NewLineOnAttributes = true;

            System.Xml.XmlWriter writer = new System.Xml.XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));

            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            writer.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            // IN and UP are always written, as empty elements when their row set is empty.
            writer.WriteStartElement("IN");
            for (int i = 0; i < gen_rows.Length; i++)
            {
                DataRow row = gen_rows[i];
                writer.WriteStartElement("item");
                writer.WriteElementString("KPD_MC", row["KPDMC"].ToString());
                writer.WriteElementString("ZCM", row["ZCM"].ToString());
                writer.WriteElementString("DHHM", row["Phone"].ToString());
                // SJ_KPDID is always the current KPDID, whatever SJKPDID the row holds.
                writer.WriteElementString("SJ_KPDID", GlobalInfo.EnterpriseInfo.CurrentKPDID);
                // QYBZ becomes Y only when the value's text is true in any letter case, as a
                // boolean column's True gives. False, empty or DBNull give N.
                if (row["QYBZ"].ToString().ToUpper().Equals("TRUE"))
                {
                    writer.WriteElementString("QYBZ", "Y");
                }
                else
                {
                    writer.WriteElementString("QYBZ", "N");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("UP");
            for (int i = 0; i < sub_rows.Length; i++)
            {
                DataRow row = sub_rows[i];
                writer.WriteStartElement("item");
                // UP items differ from IN items by carrying KPDID, and they write KPD_MC,
                // SJ_KPDID, ZCM and DHHM in a different order.
                writer.WriteElementString("KPDID", row["KPDID"].ToString());
                writer.WriteElementString("KPD_MC", row["KPDMC"].ToString());
                writer.WriteElementString("SJ_KPDID", GlobalInfo.EnterpriseInfo.CurrentKPDID);
                writer.WriteElementString("ZCM", row["ZCM"].ToString());
                writer.WriteElementString("DHHM", row["Phone"].ToString());
                if (row["QYBZ"].ToString().ToUpper().Equals("TRUE"))
                {
                    writer.WriteElementString("QYBZ", "Y");
                }
                else
                {
                    writer.WriteElementString("QYBZ", "N");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Flush moves buffered output into the stream before ToArray copies it.
            writer.Flush();

            byte[] buffer = stream.ToArray();
            writer.Close();

            string result = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   开票点分配请求业务报文:\r\n{1}", DateTime.Now, result));

            List<subPackageType> subList = new List<subPackageType>();
            subPackageType spt = new subPackageType();
            spt.id = 1;
            spt.plaintext = buffer;
            subList.Add(spt);
            return subList.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            string result = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   开票点分配返回业务报文:\r\n{1}", DateTime.Now, result));

            // The reply's taxXML root is read as the first table, and only the exact RtnCode 00
            // counts as success. There is no null check, so a reply without that table or row
            // throws instead of setting the error fields.
            DataSet ds = GetResponseDS(result, "taxXML");
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string msg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = msg;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
