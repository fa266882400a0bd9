/*
 * Builds the request and reads the reply for the online check done before an invoice is issued.
 * BDBox writes the enterprise, the invoicing point and four caller values as XML into a single
 * sub-package with id 1. BizProc decodes and logs the reply, reads the taxXML table, and on
 * failure sets error, errcode and rtnstate. On success it leaves those fields as they were.
 */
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
    /// 发票开具前在线校验(WP42)：Param 为 {发票代码, 发票号码, 税务机关类型, 标志}；
    /// 局端返回 RtnCode 非 00 时不允许开具，RtnMsg 为原因
    /// </summary>
    public class FpkjyzServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a List<string> with at least four items in the order invoice code,
            // number, SWJGLX, BZ. Fewer items, or another type, throws.
            List<string> args = (List<string>)Param;
            MemoryStream stream = new MemoryStream();
            // Element text is written as gb2312 bytes, the same code page BizProc uses to decode
            // the reply.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            writer.WriteStartElement("FPXX");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            writer.WriteElementString("FP_DM", args[0]);
            writer.WriteElementString("FPHM", args[1]);
            writer.WriteElementString("SWJGLX", args[2]);
            writer.WriteElementString("BZ", args[3]);
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Flush pushes the writer's buffered text into the stream before ToArray reads it.
            writer.Flush();
            byte[] content = stream.ToArray();
            writer.Close();

            // The request goes out as one sub-package with id 1 that carries the XML as plaintext.
            List<subPackageType> packages = new List<subPackageType>();
            subPackageType package = new subPackageType();
            package.id = 1;
            package.plaintext = content;
            packages.Add(package);
            return packages.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            string xml = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票开具校验返回业务报文:\r\n{1}", System.DateTime.Now, xml));
            DataSet ds = GetResponseDS(xml, "taxXML");
            // A missing or empty reply gets a fixed message, since there is no RtnMsg to show.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                error = "发票开具校验失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // Only the exact code "00" lets issuing go on; any other value, blank included,
            // rejects with the server's RtnMsg.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                error = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
