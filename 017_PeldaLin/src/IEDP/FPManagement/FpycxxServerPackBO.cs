/*
 * Packs every row of the IEDP_FP_YCXX table into one XML request, and deletes those rows once the
 * reply reports success. BDBox reads the table and stores its largest ID in the shared lastSentID.
 * It then writes each row as an item element under taxXML/YCXX and returns the bytes as a single
 * subpackage. BizProc decodes the reply, checks RtnCode and deletes rows up to the stored ID.
 * BDBox has to run before BizProc, because BizProc uses the ID that BDBox stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using PeldaLin.IEDP.DataProveder.Service;
using BasPostMeta;
using System.Xml;
using System.IO;
namespace PeldaLin.IEDP.FPManagement
{
    public class FpycxxServerPackBO : OrgPackService.DefaultSubPackBO
    {
        private DataProviderService dps = new DataProviderService();
        // Static: OrgPackSrv runs BDBox and BizProc on two instances.
        // The highest ID packed; rows stored later get higher IDs.
        private static object lastSentID;
        public override subPackageType[] BDBox(object Param)
        {
            DataSet dt = dps.QueryData("select * from IEDP_FP_YCXX");
            // Takes max(ID) over all loaded rows, so IDs 3, 7 and 5 give 7; an empty table leaves
            // null, and BizProc then deletes nothing.
            lastSentID = dt.Tables[0].Rows.Count == 0 ? null : dt.Tables[0].Compute("max(ID)", "");
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;
            setting.IndentChars = "\t";
            setting.NewLineOnAttributes = true;
            // The output bytes are GB2312, and BizProc and the log lines decode with the same
            // encoding.
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            xtw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xtw.WriteStartElement("taxXML");
            xtw.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            xtw.WriteStartElement("YCXX");
            for (int i = 0; i < dt.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dt.Tables[0].Rows[i];
                xtw.WriteStartElement("item");
                xtw.WriteElementString("FP_DM",dr["FP_DM"].ToString());
                xtw.WriteElementString("FPQH",dr["FPQH"].ToString());
                xtw.WriteElementString("FPZH",dr["FPZH"].ToString());
                xtw.WriteElementString("YCTS",dr["YCTS"].ToString());
                xtw.WriteElementString("YCLX",dr["YCLX"].ToString());
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.Flush();
            // Flush above pushes all buffered output into ms, so ToArray returns the complete
            // document.
            byte[] ts = ms.ToArray();
            xtw.Close();
            string str = Encoding.GetEncoding("gb2312").GetString(ts);
            IOService.WriteXmlLog(string.Format("{0}   发票异常信息请求业务报文:\r\n{1}", DateTime.Now, str));
            List<subPackageType> packs = new List<subPackageType>();
            subPackageType spt1 = new subPackageType();
            // All rows share this one subpackage with id 1; an empty table still sends a request
            // whose YCXX element has no items.
            spt1.id = 1;
            spt1.plaintext = ts;
            packs.Add(spt1);
            return packs.ToArray();
        }
        public override void BizProc(object bizdata, object param)
        {
            string str = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票异常信息返回业务报文:\r\n{1}", DateTime.Now, str));
            // The success check below reads RtnCode from the first row of the first table in this
            // DataSet.
            DataSet ds = GetResponseDS(str, "taxXML");
            // Only return code "00" clears the sent rows; any other code keeps the rows so they are
            // sent again next time.
            if (ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                // Deletes only the rows that were packed into this request.
                if (lastSentID != null)
                {
                    IDbDataParameter id = dps.GetDbFactory().CreateParameter();
                    id.ParameterName = "@ID";
                    id.Value = lastSentID;
                    // Deletes by range rather than by a list of IDs: with lastSentID 7, rows 3, 5
                    // and 7 are removed, while a row stored meanwhile with ID 8 stays.
                    dps.DoUpdateParameter("delete from IEDP_FP_YCXX where ID<=@ID", new IDbDataParameter[] { id });
                }
            }
        }
    }
}
