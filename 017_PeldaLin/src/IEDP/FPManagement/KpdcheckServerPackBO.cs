/*
 * Fetches the server's KPDS list for the current taxpayer and replaces that taxpayer's
 * IEDP_KPAddress rows with it. BDBox sends only NSRDZDAH and the current KPDID as one gb2312 XML
 * sub-package. BizProc turns the KPDS rows of the reply into a single command batch and reports a
 * failed batch through the base class's error fields.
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
    public class KpdcheckServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Param is not read, and unlike the FPYCXX request no sync time is sent.
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {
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
            writer.WriteElementString("KPDID", GlobalInfo.EnterpriseInfo.CurrentKPDID);
            writer.WriteEndElement();

            // Flush moves buffered output into the stream so ToArray copies the complete document.
            writer.Flush();

            byte[] buffer = stream.ToArray();
            writer.Close();

            string result = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   开票点下载请求业务报文:\r\n{1}", DateTime.Now, result));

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
            IOService.WriteXmlLog(string.Format("{0}   开票点下载返回业务报文:\r\n{1}", DateTime.Now, result));

            DataSet ds = GetResponseDS(result, "KPDS");
            // A reply without KPDS returns before the delete is built, so local rows stay as they
            // were and no error is set.
            if (ds == null) return;

            List<string> sqlarr = new List<string>();

            // The delete runs first in the same batch as the inserts, so the taxpayer's rows end up
            // holding exactly the server's list; an empty list clears them.
            string sql = "delete from IEDP_KPAddress where NSRDZDAH='" + SqlText(GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH) + "'";
            sqlarr.Add(sql);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                DataRow row = ds.Tables[0].Rows[i];
                // QYBZ is written as an unquoted integer. Only the exact string N gives 0;
                // anything else, including n, empty or DBNull, gives 1.
                int flag = 1;
                if (row["QYBZ"].ToString().Equals("N"))
                {
                    flag = 0;
                }
                // Reply names map to local columns: KPD_MC to KPDMC, DHHM to Phone, SJ_KPDID to
                // SJKPDID. NSRDZDAH comes from the current enterprise, not the reply.
                sql = string.Format("insert into IEDP_KPAddress (NSRDZDAH,KPDID,KPDMC,JBDM,ZCM,Phone,QYBZ,SJKPDID) values ('{0}','{1}','{2}','{3}','{4}','{5}',{6},'{7}')",
                        SqlText(GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH),
                        SqlText(row["KPDID"].ToString()),
                        SqlText(row["KPD_MC"].ToString()),
                        SqlText(row["JBDM"].ToString()),
                        SqlText(row["ZCM"].ToString()),
                        SqlText(row["DHHM"].ToString()),
                        flag,
                        SqlText(row["SJ_KPDID"].ToString())
                    );
                sqlarr.Add(sql);
            }
            DataProviderService service = new DataProviderService();
            // A false result sets error text, errcode -3 and rtnstate false on the base-class
            // fields; a successful batch leaves them as they were.
            if (!service.ExcuteCommandWithNonData(sqlarr.ToArray()))
            {
                error = "保存失败！";
                errcode = "-3";
                rtnstate = false;
            }
        }

        /// <summary>
        /// Doubles single quotes for a quoted SQL literal, e.g. a'b becomes a''b; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
