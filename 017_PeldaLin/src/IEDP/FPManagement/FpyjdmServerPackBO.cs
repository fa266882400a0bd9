/*
 * Builds a request naming the current NSRDZDAH and KPDID and keeps the KJXX part of the reply.
 * BDBox ignores Param and nests both values inside taxXML/KJXX/item. It logs the gb2312 text and
 * returns it as one subpackage with id 1. BizProc decodes and logs the reply, then stores the KJXX
 * DataSet in yjdmDs for GetAddtionState to return.
 */
using System;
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

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧代码
    /// </summary>
    public class FpyjdmServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Null until BizProc runs; afterwards it holds whatever GetResponseDS returned for KJXX,
        /// null included.
        /// </summary>
        DataSet yjdmDs = null;

        /// <summary>
        /// 由UI方保存报文
        /// </summary>
        /// <param name="Param"></param>
        public override subPackageType[] BDBox(object Param)
        {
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

            writer.WriteStartElement("KJXX");
            writer.WriteStartElement("item");

            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();
            // Flush must come before ToArray so the three end tags written above are in the bytes.
            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();

            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   发票验旧代码请求业务报文:\r\n{1}",DateTime.Now, xmlstr));
            List<subPackageType> items = new List<subPackageType>();
            subPackageType subItem = new subPackageType();
            subItem.id = 1;
            subItem.plaintext = bytes;
            items.Add(subItem);

            return items.ToArray();
        }

        /// <summary>
        /// 数据报文分解处理
        /// </summary>
        /// <param name="bizdata"></param>
        /// <param name="param"></param>
        public override void BizProc(object bizdata, object param)
        {
            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   发票验旧代码返回业务报文:\r\n{1}", DateTime.Now, xmlstr));

            // No RtnCode check is made here, so an error reply is stored the same way as data.
            DataSet taxDs = DefaultSubPackBO.GetResponseDS(xmlstr, "KJXX");

            yjdmDs = taxDs;
        }

        #region IGetStateEntend 成员

        public object GetAddtionState()
        {
            return yjdmDs;
        }

        #endregion
    }
}
