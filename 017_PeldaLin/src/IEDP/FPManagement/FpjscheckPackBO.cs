/*
 * Builds the request and reads the reply for one exchange, which the code logs as a stock receipt
 * confirmation. BDBox writes an XML message holding the current taxpayer record, the KPDID and the
 * optional HT and DB string lists, encodes it as gb2312, logs it and returns it as a single
 * subpackage. BizProc decodes the reply bytes the same way, logs them and sets the inherited error
 * fields when the return code is not "00".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OrgPackService;
using System.Data;
using System.Collections;
using BasPostMeta;
using PeldaLin.IEDP.GlobalInfo;
using System.IO;
using System.Xml;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpjscheckPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Param must be a Hashtable. HT and DB are optional List&lt;string&gt; entries, and a
        /// missing key leaves out that section.
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {
            Hashtable ht = (Hashtable)Param;
            List<string> htdah = ht.Contains("HT") ? (List<string>)ht["HT"] : null;
            List<string> dbdah = ht.Contains("DB") ? (List<string>)ht["DB"] : null;

            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");

            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            // Each string becomes an item element with one XH child inside HTJS or DBJS. An empty
            // list still writes the empty wrapper element.
            if (htdah != null)
            {
                writer.WriteStartElement("HTJS");
                for (int i = 0; i < htdah.Count; i++)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("XH", htdah[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (dbdah != null)
            {
                writer.WriteStartElement("DBJS");
                for (int i = 0; i < dbdah.Count; i++)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("XH", dbdah[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Flush pushes buffered XML into the MemoryStream before ToArray copies it. Close runs
            // only after the bytes have been captured.
            writer.Flush();
            byte[] nejbyte = stream.ToArray();
            writer.Close();


            string tempxml = Encoding.GetEncoding("gb2312").GetString(nejbyte);
            IOService.WriteXmlLog(string.Format("{0}   库存接收确认请求业务报文:\r\n{1}", DateTime.Now, tempxml));

            List<subPackageType> subPackList = new List<subPackageType>();
            subPackageType spt = new subPackageType();
            // The whole message travels as one subpackage with id 1.
            spt.id = 1;
            spt.plaintext = nejbyte;
            subPackList.Add(spt);

            return subPackList.ToArray();
        }

        public override void BizProc(Object bizdata, Object param)
        {
            // bizdata must be the reply as gb2312 bytes; any other type makes the byte[] cast
            // throw.
            string tempxml = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   库存接收确认返回业务报文:\r\n{1}", DateTime.Now, tempxml));

            //获取业务数据结果状态
            DataSet ds = GetResponseDS(tempxml, "taxXML");
            // Only RtnCode "00" counts as success. Any other code copies RtnMsg into error, sets
            // errcode to "-3" and sets rtnstate to false, while success leaves these inherited
            // fields untouched.
            string disposestate = ds.Tables[0].Rows[0]["RtnCode"].ToString();
            if (!disposestate.Equals("00"))
            {
                string ErrMsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = ErrMsg;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
