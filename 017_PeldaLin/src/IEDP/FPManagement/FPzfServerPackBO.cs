/*
 * Builds and reads the messages of an invoice-voiding exchange on top of
 * OrgPackService.DefaultSubPackBO. BDBox turns a list of (invoice code, invoice number, reason)
 * triples into one taxXML document with an item per invoice under ZFXX, logs it and returns it as
 * a single sub-package. BizProc decodes the reply as gb2312, logs it, parses it with GetResponseDS
 * and sets error, errcode and rtnstate for two failure codes or any parsing failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpzfServerPackBO : OrgPackService.DefaultSubPackBO
    {
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            // Param must be a List<string[]> whose arrays each have at least three entries (code,
            // number, reason); anything else throws here or inside the loop.
            List<string[]> fpInfo = (List<string[]>)Param;

            MemoryStream ms1 = new MemoryStream();

            #region 创建xml格式内容

            XmlWriterSettings writerSettings = new XmlWriterSettings();

            writerSettings.CloseOutput = true;
            writerSettings.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            writerSettings.Indent = true;
            writerSettings.IndentChars = "\t";
            writerSettings.NewLineOnAttributes = true;

            // The document bytes are gb2312-encoded, which is the same encoding BizProc uses to
            // decode replies.
            XmlTextWriter writer = new XmlTextWriter(ms1, System.Text.Encoding.GetEncoding("gb2312"));


            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");

            writer.WriteStartElement("ZFXX");
            for (int i = 0; i < fpInfo.Count; i++)
            {

                string fpdm = fpInfo[i][0].ToString();
                string fphm = fpInfo[i][1].ToString();
                string zfyy = fpInfo[i][2].ToString();

                writer.WriteStartElement("item");
                // Every item repeats the current enterprise's NSRDZDAH taken from EnterpriseInfo.
                writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
                writer.WriteElementString("FP_DM", fpdm);
                writer.WriteElementString("FPHM", fphm);
                writer.WriteElementString("ZFYY", zfyy);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Flush pushes the buffered XML into ms1 so that ToArray captures the whole document.
            writer.Flush();

            byte[] postBytes = ms1.ToArray();

            writer.Close();
            #endregion

            #region 处理比对数据
            // The bytes are turned back into text only for the log entry.
            string postString = System.Text.Encoding.GetEncoding("gb2312").GetString(postBytes);


            IOService.WriteXmlLog(string.Format("{0}   发票作废请求业务报文:\r\n{1}", DateTime.Now, postString));
            #endregion


            List<BasPostMeta.subPackageType> sPts = new List<BasPostMeta.subPackageType>();

            BasPostMeta.subPackageType tempST = new BasPostMeta.subPackageType();

            // The whole request travels as one sub-package with id 1, carrying the raw bytes as
            // plaintext.
            tempST.id = 1;
            tempST.plaintext = postBytes;
            sPts.Add(tempST);

            return sPts.ToArray();



        }

        public override void BizProc(object bizdata, object param)
        {
            try
            {
                string strPost = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

                IOService.WriteXmlLog(string.Format("{0}   发票作废返回业务报文:\r\n{1}", DateTime.Now, strPost));

                DataSet ds = GetResponseDS(strPost, "taxXML");

                // Only the first row of the first table is checked. Code "99" takes its message
                // from RtnMsg; code "10" means the invoice is already in a verified summary and
                // cannot be voided. Any other code leaves the error fields untouched.
                if (ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
                {
                    error = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
                else if (ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("10"))
                {
                    error = "已经验旧汇总的发票不能作废！";
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
            }
            catch (Exception)
            {

                // Any failure in decoding, parsing or finding the RtnCode row or column lands here
                // with a fixed parse-error message and the same errcode -3.
                error = "解析运营商返回的报文信息出错";
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
