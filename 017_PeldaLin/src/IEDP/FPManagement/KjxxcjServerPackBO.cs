/*
 * Uploads issued-invoice rows and reads back the tax office's verdict. BDBox turns the DataRow
 * array into one gb2312-encoded taxXML request package carrying the taxpayer, billing-point and
 * operator ids plus one item per row. BizProc decodes the reply; on a non-"00" return code it
 * records the message and keeps any per-row CLZT_SM status rows in clzt. GetAddtionState hands
 * clzt back, so it holds reply data only after BizProc has run.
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
    /// 发票开具信息采集(ZKP04)：自有开票系统或手写发票的开具信息逐张上传(FPXXDR、FPXXSC)。
    /// 参数为开具信息行(DataRow[])；局端拒收时错误码为"-3"，各行的处理状态(CLZT_SM)由附加状态返回
    /// </summary>
    public class KjxxcjServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// These 14 names are written for each row in this order. Every row given to BDBox needs a
        /// column with each name, because a missing column makes the indexer throw.
        /// </summary>
        private static readonly string[] fields = { "FPZL_DM", "FP_DM", "FPHM", "KPRQ", "HJJE", "KJZT_DM", "KPR",
            "SPF_SBH", "SPF_MC", "SFMSFP", "SFHZFP", "DYLZ_FPDM", "DYLZ_FPHM", "KJHZYY" };

        /// <summary>
        /// Starts as an empty array, so GetAddtionState returns no rows rather than null when the
        /// reply is accepted or cannot be parsed.
        /// </summary>
        private DataRow[] clzt = new DataRow[0];

        public override subPackageType[] BDBox(object Param)
        {
            DataRow[] rows = (DataRow[])Param;
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            writer.WriteElementString("KPYID", SysInfo.CurrentOperatorID);
            writer.WriteStartElement("KJXX");
            foreach (DataRow dr in rows)
            {
                writer.WriteStartElement("item");
                foreach (string field in fields)
                {
                    // A DBNull cell becomes an empty element, since DBNull.ToString() yields an
                    // empty string.
                    writer.WriteElementString(field, dr[field].ToString());
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Flush comes before ToArray; otherwise text still buffered in the writer would be
            // missing from the package bytes.
            writer.Flush();
            byte[] content = stream.ToArray();
            writer.Close();
            IOService.WriteXmlLog(string.Format("{0}   发票开具信息采集请求业务报文:\r\n{1}", DateTime.Now, Encoding.GetEncoding("gb2312").GetString(content)));

            List<subPackageType> packages = new List<subPackageType>();
            // All rows travel together in a single package with id 1.
            subPackageType package = new subPackageType();
            package.id = 1;
            package.plaintext = content;
            packages.Add(package);
            return packages.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            try
            {
                string xml = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
                IOService.WriteXmlLog(string.Format("{0}   发票开具信息采集返回业务报文:\r\n{1}", DateTime.Now, xml));
                DataSet ds = GetResponseDS(xml, "taxXML");
                // The code must equal "00" exactly, so values such as "0" or " 00" are treated as
                // a rejection.
                if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
                {
                    // 拒收仍算处理完成(rtnstate 不变)，调用方凭错误码"-3"取附加状态中的处理状态行
                    error = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                    errcode = "-3";
                    DataSet dsClzt = GetResponseDS(xml, "KJXX");
                    if (dsClzt != null && dsClzt.Tables[0].Columns.Contains("CLZT_SM"))
                    {
                        // Select() with no filter returns every row of the KJXX table. If that
                        // table has no CLZT_SM column, clzt keeps its previous value.
                        clzt = dsClzt.Tables[0].Select();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while decoding or reading the reply, such as a missing table or
                // row, is reported the same way as a rejection, but clzt is left as it was.
                error = "解析运营商返回的报文信息出错";
                errcode = "-3";
            }
        }

        public object GetAddtionState()
        {
            return clzt;
        }
    }
}
