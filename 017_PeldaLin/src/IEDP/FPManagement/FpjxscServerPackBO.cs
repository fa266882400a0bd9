/*
 * Builds an XML request for an upload and handles its reply. BDBox reads an optional "IN" DataSet
 * and an optional "Dl" string list from a Hashtable. It writes them under a taxXML root after the
 * current enterprise, operator and KPDID identifiers, using GB2312 bytes. It logs the text and
 * returns the bytes as one sub-package. BizProc decodes reply bytes with the same encoding, logs
 * them, and parses them through GetResponseDS. It sets error, errcode and rtnstate only for return
 * codes 99 and 10.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;
using System.Data;
using System.IO;
using System.Windows.Forms;

using OrgPackService;
using BasPostMeta;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpjxscServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Param must be a Hashtable, but both keys are optional, and a missing key drops its whole
        /// section. For example, a Dl list holding two IDs yields a DL element with two item
        /// children, each carrying one ID.
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {
            Hashtable htParam = (Hashtable)Param;

            // Only the first table of this DataSet is read, and every row must have all seven
            // columns named below, otherwise the row indexer throws.
            DataSet dsIn = htParam.Contains("IN") ? (DataSet)htParam["IN"] : null;

            List<string> dl = htParam.Contains("Dl") ? (List<string>)htParam["Dl"] : null;

            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;

            XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            writer.WriteStartElement("taxXML");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("XGR_DM", SysInfo.CurrentOperatorID);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            if (dsIn != null)
            {
                writer.WriteStartElement("IN");

                // Each row becomes one item whose seven child elements keep this fixed order, with
                // every value converted by ToString.
                for (int i = 0; i < dsIn.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dsIn.Tables[0].Rows[i];

                    writer.WriteStartElement("item");
                    writer.WriteElementString("SWJGLX", dr["SWJGLX"].ToString());
                    writer.WriteElementString("FPZL_DM", dr["FPZL_DM"].ToString());
                    writer.WriteElementString("FP_DM", dr["FP_DM"].ToString());
                    writer.WriteElementString("FPQH", dr["FPQH"].ToString());
                    writer.WriteElementString("FPZH", dr["FPZH"].ToString());
                    writer.WriteElementString("FS", dr["FS"].ToString());
                    writer.WriteElementString("HXYY_DM", dr["HXYY_DM"].ToString());
                    writer.WriteEndElement(); //item
                }

                writer.WriteEndElement(); //IN
            }

            if (dl != null)
            {
                writer.WriteStartElement("DL");
                for (int i = 0; i < dl.Count; i++)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("ID", dl[i]);
                    writer.WriteEndElement(); //item
                }
                writer.WriteEndElement(); //DL
            }

            writer.WriteEndElement(); //taxXML
            // Flushing first pushes buffered output into the stream, so ToArray captures the
            // complete document before the writer is closed.
            writer.Flush();
            byte[] msg = ms.ToArray();
            writer.Close();
            // The same bytes are decoded back to text only for the log entry; the request itself
            // stays as bytes.
            string strMsg = Encoding.GetEncoding("gb2312").GetString(msg);
            IOService.WriteXmlLog(string.Format("{0}   发票缴销上传请求业务报文:\r\n{1}", System.DateTime.Now, strMsg));
            List<subPackageType> lst = new List<subPackageType>();

            // The whole message travels as a single sub-package with id 1.
            subPackageType sub = new subPackageType();
            sub.id = 1;
            sub.plaintext = msg;
            lst.Add(sub);
            return lst.ToArray();
        }

        /// <summary>
        /// bizdata must be a byte array encoded as GB2312.
        /// </summary>
        public override void BizProc(object bizdata, object param)
        {
            string tempresult = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票缴销上传返回业务报文:\r\n{1}", System.DateTime.Now, tempresult));

            DataSet ds = GetResponseDS(tempresult, "taxXML");
            // Only the first row of the first parsed table is checked. Code 99 records RtnMsg and
            // clears rtnstate, and code 10 also sets errcode to -3. Any other code leaves all
            // three fields as they were. A missing row or column throws.
            if (ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
            {
                string tempmsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = tempmsg;
                rtnstate = false;
            }
            else if (ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("10"))
            {
                string tempmsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = tempmsg;
                errcode = "-3";//特定错误代码
                rtnstate = false;
            }
        }
    }
}
