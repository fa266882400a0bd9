/*
 * Sends a password change and reports whether the server refused it. BDBox writes four list
 * entries under taxXML/XGMM. It logs a copy with the YMM and XMM values masked and returns the
 * unmasked bytes as one subpackage with id 1. BizProc decodes the reply and treats only RtnCode
 * "99" as failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using BasPostMeta;
using System.Data;
using System.IO;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 口令更改
    /// </summary>
    public class PwdChangeServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// 由UI方保存报文
        /// </summary>
        /// <param name="Param"></param>
        public override subPackageType[] BDBox(object Param)
        {
            // The list needs four entries, in order KPYID, KPY_ZH, YMM, XMM; a shorter list throws
            // ArgumentOutOfRangeException.
            List<string> QueryParams = (List<string>)Param;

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

            writer.WriteStartElement("XGMM");
            writer.WriteElementString("KPYID", QueryParams[0]);
            writer.WriteElementString("KPY_ZH", QueryParams[1]);
            writer.WriteElementString("YMM", QueryParams[2]);
            writer.WriteElementString("XMM", QueryParams[3]);
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();

            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);

            // Only the logged copy is masked; bytes still carries the real values that are sent.
            IOService.WriteXmlLog(string.Format("{0}   更改口令请求业务报文:\r\n{1}", DateTime.Now, MaskPasswordElements(xmlstr)));
            List<subPackageType> items = new List<subPackageType>();
            subPackageType subItem = new subPackageType();
            subItem.id = 1;
            subItem.plaintext = bytes;
            items.Add(subItem);

            return items.ToArray();
        }

        /// <summary>
        /// Re-parses the request and replaces the text of every YMM and XMM element with a fixed
        /// "******", so the log shows neither the value nor its length. For example,
        /// &lt;XMM&gt;abc123&lt;/XMM&gt; is logged as &lt;XMM&gt;******&lt;/XMM&gt;. A null
        /// XmlResolver stops the load from fetching any external resource.
        /// </summary>
        private static string MaskPasswordElements(string xmlstr)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlstr);
            foreach (string name in new string[] { "YMM", "XMM" })
            {
                foreach (XmlNode node in doc.GetElementsByTagName(name))
                {
                    node.InnerText = "******";
                }
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// 数据报文分解处理
        /// </summary>
        /// <param name="bizdata"></param>
        /// <param name="param"></param>
        public override void BizProc(object bizdata, object param)
        {
            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   更改口令返回业务报文:\r\n{1}", DateTime.Now, xmlstr));

            DataSet taxDs = DefaultSubPackBO.GetResponseDS(xmlstr, "taxXML");

            // Any code other than "99" leaves rtnstate, error and errcode untouched, so it counts
            // as success.
            if (taxDs.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
            {
                string rtnmsg = taxDs.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = rtnmsg;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
