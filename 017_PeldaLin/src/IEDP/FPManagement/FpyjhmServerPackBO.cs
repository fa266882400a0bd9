/*
 * Asks the server which number ranges of one invoice code still await verification and keeps the
 * answer for the caller. BDBox writes a QUERY element with the enterprise, the invoicing point and
 * the code, logs it and returns it as sub-package 1. BizProc checks RtnCode in the reply and only
 * then parses the HMXX part into yjhmDs. The caller reads yjhmDs through GetAddtionState, so that
 * call is meaningful only after BizProc has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.GlobalInfo;
using BasPostMeta;
using System.Data;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧号码：一个发票代码待验旧的号码段(FPQH、FPZH)
    /// </summary>
    public class FpyjhmServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Carries the parsed ranges from BizProc to GetAddtionState and stays null on a new
        /// instance until a successful reply.
        /// </summary>
        DataSet yjhmDs = null;

        /// <summary>
        /// Param 为发票代码
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            writer.WriteStartElement("taxXML");
            writer.WriteStartElement("QUERY");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            // Param can be any object because ToString is taken; a null Param throws.
            writer.WriteElementString("FP_DM", Param.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();

            byte[] bytes = stream.ToArray();
            writer.Close();

            // The sent bytes are decoded back only to log the request text.
            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);
            IOService.WriteXmlLog(string.Format("{0}   发票验旧号码请求业务报文:\r\n{1}", DateTime.Now, xmlstr));
            List<subPackageType> items = new List<subPackageType>();
            subPackageType subItem = new subPackageType();
            subItem.id = 1;
            subItem.plaintext = bytes;
            items.Add(subItem);
            return items.ToArray();
        }

        /// <summary>
        /// 返回 HMXX/item{FPQH,FPZH}；没有待验旧的号码时没有 HMXX
        /// </summary>
        public override void BizProc(object bizdata, object param)
        {
            string xmlstr = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票验旧号码返回业务报文:\r\n{1}", DateTime.Now, xmlstr));

            DataSet ds = GetResponseDS(xmlstr, "taxXML");
            // Only "00" counts as success; otherwise RtnMsg becomes the error and yjhmDs is left
            // unassigned.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                error = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // The same reply is parsed a second time, now rooted at HMXX, so the stored set holds
            // the FPQH/FPZH rows rather than the status row.
            yjhmDs = GetResponseDS(xmlstr, "HMXX");
        }

        #region IGetStateEntend 成员

        public object GetAddtionState()
        {
            // Returns null if BizProc has not yet stored a result.
            return yjhmDs;
        }

        #endregion
    }
}
