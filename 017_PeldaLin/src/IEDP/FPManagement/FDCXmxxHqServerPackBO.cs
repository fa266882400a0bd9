/*
 * Builds a query request for one XMBM value and reads the reply. BDBox writes the string Param as
 * XMBM, with the current NSRDZDAH, under a taxXML root. It logs the gb2312 text and returns the
 * bytes as a single subpackage with id 1. BizProc decodes the reply and checks RtnCode; on success
 * it keeps the FDCXM data in dsSource, which GetAddtionState returns.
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
    /// 房地产项目信息查询请求
    /// </summary>
    public class FDCXmxxHqServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Null until a BizProc call sees RtnCode "00"; a failed reply leaves any earlier value in
        /// place.
        /// </summary>
        private DataSet dsSource = null;
        /// <summary>
        /// 由UI方保存报文
        /// </summary>
        /// <param name="Param"></param>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a string; any other type throws InvalidCastException here.
            string strValue = (string)Param;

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
            writer.WriteElementString("XMBM", strValue);
            writer.WriteEndElement();


            // Flush pushes the writer's buffered output into the stream, so ToArray below gets the
            // closing tags too.
            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();

            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   房地产项目信息查询请求业务报文:\r\n{1}", DateTime.Now, xmlstr));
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

            IOService.WriteXmlLog(string.Format("{0}   房地产项目信息查询返回业务报文:\r\n{1}", DateTime.Now, xmlstr));

            DataSet taxDs = DefaultSubPackBO.GetResponseDS(xmlstr, "taxXML");

            // Only the first row's RtnCode is read, and only "00" counts as success; any other
            // code copies RtnMsg into error and clears rtnstate without touching dsSource.
            if (!taxDs.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string rtnmsg = taxDs.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = rtnmsg;
                rtnstate = false;
            }
            else
            {
                // The same reply text is parsed a second time, now for the FDCXM element.
                dsSource = DefaultSubPackBO.GetResponseDS(xmlstr, "FDCXM");
            }
        }

        #region IGetStateEntend 成员

        public object GetAddtionState()
        {
            return dsSource;
        }

        #endregion
    }
}
