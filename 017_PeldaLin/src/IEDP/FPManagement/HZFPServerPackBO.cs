/*
 * Sends a query for one invoice given FP_DM and FPHM, and unpacks the packed reply. BDBox writes
 * taxXML/QUERY/item with the current NSRDZDAH and both values, then returns it as one subpackage
 * with id 1. BizProc reads the KJXX reply. When the reply carries PrivateXML, that payload is
 * decoded, wrapped and parsed, and the results are appended to dsList, which GetAddtionState
 * returns. Without PrivateXML, RtnMsg becomes the error and errcode is set to "-3".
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
    /// /// 红字发票查询取得解析报文
    /// </summary>
    public class HzfpServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// After a successful BizProc this holds, in order, the KJXX DataSet, the XMXX DataSet and,
        /// when present, the HYFL_DM string. It is never cleared, so a second BizProc on the same
        /// instance appends after the first.
        /// </summary>
        List<object> dsList = new List<object>();
 
        /// <summary>
        /// 由UI方保存报文
        /// </summary>
        /// <param name="Param"></param>
        public override subPackageType[] BDBox(object Param)
        {
            // The list needs at least two entries: index 0 goes to FP_DM and index 1 to FPHM; a
            // shorter list throws ArgumentOutOfRangeException.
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

            writer.WriteStartElement("QUERY");

            string fpdm = QueryParams[0].ToString();
            string fphm = QueryParams[1].ToString();

            writer.WriteStartElement("item");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("FP_DM", fpdm);
            writer.WriteElementString("FPHM", fphm);
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();

            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   红字发票查询请求业务报文:\r\n{1}", DateTime.Now, xmlstr));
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

            IOService.WriteXmlLog(string.Format("{0}   红字发票查询返回业务报文:\r\n{1}",DateTime.Now,xmlstr));

            DataSet taxDs = DefaultSubPackBO.GetResponseDS(xmlstr, "KJXX");

            // A missing KJXX clears rtnstate without setting error or errcode.
            if (taxDs == null)
            {
                rtnstate = false;
                return;
            }

            if (taxDs.Tables[0].Columns.Contains("PrivateXML"))
            {
                // Only the first row's PrivateXML is used.
                string prtystr = taxDs.Tables[0].Rows[0]["PrivateXML"].ToString();

                GZipEncode gzip = new GZipEncode();
                Base64Encode bs64 = new Base64Encode();

                // bs64.Decode runs first, and its byte output is the input to gzip.Decode, whose
                // result is then read as gb2312 text.
                byte[] bytes1 = (byte[])bs64.Decode(prtystr);
                byte[] bytes2 = (byte[])gzip.Decode(bytes1);

                // Wrapping the decoded text in a KJXX root with an XML declaration lets it parse
                // as one document; the same string is then read twice, for KJXX and XMXX.
                string str = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><KJXX>" + System.Text.Encoding.GetEncoding("gb2312").GetString(bytes2) + "</KJXX>";

                DataSet taxDs2 = DefaultSubPackBO.GetResponseDS(str, "KJXX");
                dsList.Add(taxDs2);

                DataSet taxDs3 = DefaultSubPackBO.GetResponseDS(str, "XMXX");
                dsList.Add(taxDs3);

                if(taxDs.Tables[0].Columns.Contains("HYFL_DM"))
                    dsList.Add(taxDs.Tables[0].Rows[0]["HYFL_DM"].ToString());
            }
            else
            {
                // Unlike the null case above, this path fills both errcode and error, taking the
                // message from the first row's RtnMsg.
                errcode = "-3";
                error = taxDs.Tables[0].Rows[0]["RtnMsg"].ToString();
                rtnstate = false;
            }
        }

        public object GetAddtionState()
        {
            return dsList;
        }
    }
}
