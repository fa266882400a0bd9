/*
 * Queries the tax office for one blue-letter invoice by its code and number. BDBox writes a
 * gb2312-encoded taxXML request with a single QUERY item and returns it as one package. BizProc
 * decodes the reply. A KJXX table with a KJZT_DM column counts as a found invoice, and that
 * DataSet is appended to dsList. Any other reply sets the error fields and clears rtnstate.
 * GetAddtionState returns dsList itself, which grows by one DataSet for each successful BizProc on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using BasPostMeta;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 下载局端的蓝字发票信息(WP19)，用于红字发票校验(FPXXDR、FPXXSC)。参数为{发票代码, 发票号码}；
    /// 附加状态为只含一个 DataSet 的列表，其首表一行：FPZL_DM、KPRQ、HJJE、KJZT_DM、SPF_SBH、SPF_MC、SFMSFP
    /// </summary>
    public class LzfpxxServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        private List<object> dsList = new List<object>();

        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a List<string> with at least two items, the invoice code at index 0
            // and the number at index 1. A shorter list throws ArgumentOutOfRangeException.
            List<string> conditions = (List<string>)Param;
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            writer.WriteStartElement("QUERY");
            writer.WriteStartElement("item");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("FP_DM", conditions[0]);
            writer.WriteElementString("FPHM", conditions[1]);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            // The writer is flushed before reading the stream, so no text is left in its buffer.
            writer.Flush();
            byte[] content = stream.ToArray();
            writer.Close();
            IOService.WriteXmlLog(string.Format("{0}   蓝字发票信息请求业务报文:\r\n{1}", DateTime.Now, Encoding.GetEncoding("gb2312").GetString(content)));

            List<subPackageType> packages = new List<subPackageType>();
            subPackageType package = new subPackageType();
            package.id = 1;
            package.plaintext = content;
            packages.Add(package);
            return packages.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            // Nothing is caught here, so an exception from decoding or from GetResponseDS reaches
            // the caller.
            string xml = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   蓝字发票信息返回业务报文:\r\n{1}", DateTime.Now, xml));
            DataSet ds = GetResponseDS(xml, "KJXX");
            if (ds == null || !ds.Tables[0].Columns.Contains("KJZT_DM"))
            {
                // The office's RtnMsg is shown when the KJXX table has that column; otherwise the
                // fixed not-found text is used.
                error = ds != null && ds.Tables[0].Columns.Contains("RtnMsg") ? ds.Tables[0].Rows[0]["RtnMsg"].ToString() : "局端不存在此发票！";
                errcode = "-3";
                // Clearing rtnstate marks the call as failed, and the return skips the append, so
                // dsList gets nothing for this reply.
                rtnstate = false;
                return;
            }
            dsList.Add(ds);
        }

        public object GetAddtionState()
        {
            return dsList;
        }
    }
}
