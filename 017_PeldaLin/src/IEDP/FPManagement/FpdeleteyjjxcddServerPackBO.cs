/*
 * Sends a summary number with the taxpayer's NSRDZDAH as a taxXML request and checks the reply's
 * return code. BDBox writes the document as gb2312 bytes, logs it and returns it as the only
 * subpackage, with id 1. BizProc decodes the reply bytes as gb2312, logs them and loads them into
 * a DataSet. It marks the call failed with the returned message when RtnCode is not "00".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;

using BasPostMeta;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票删除验旧缴销传递单交易受理BO类
    /// </summary>
    public class FpdeleteyjjxcddServerPackBO : OrgPackService.DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            // Param must not be null; its string form is sent as HZBH.
            string strHZBH = Param.ToString(); //后台填充的汇总编号

            //请求报文xml信息
            MemoryStream ms = new MemoryStream();

            XmlWriterSettings mySettings = new XmlWriterSettings();
            mySettings.CloseOutput = true;
            mySettings.Encoding = Encoding.GetEncoding("gb2312");
            mySettings.Indent = true;
            mySettings.IndentChars = "\t";
            mySettings.NewLineOnAttributes = true;

            XmlTextWriter xmlw = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));

            xmlw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            xmlw.WriteStartElement("taxXML");


            xmlw.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);

            xmlw.WriteElementString("HZBH", strHZBH);

            xmlw.WriteEndElement();
            xmlw.Flush();

            // The buffer is read after Flush so it holds the whole document, and before Close,
            // which also closes the stream.
            byte[] sendBuffer = ms.ToArray();
            xmlw.Close();
            string str= Encoding.GetEncoding("gb2312").GetString(sendBuffer);

            IOService.WriteXmlLog(string.Format("{0}   发票删除验旧缴销传递单请求业务报文:\r\n{1}", DateTime.Now, str));

            List<subPackageType> subPackages = new List<subPackageType>();
            subPackageType subPackage = new subPackageType();
            subPackage.id = 1;
            subPackage.plaintext = sendBuffer;
            subPackages.Add(subPackage);

            return subPackages.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            // bizdata must be a byte array holding gb2312 text.
            string sr = Encoding.GetEncoding("gb2312").GetString((Byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   发票删除验旧缴销传递单返回业务报文:\r\n{1}", DateTime.Now, sr));

            DataSet ds = GetResponseDS(sr, "taxXML");

            //rowState 交易状态
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))//响应失败
            {
                string infoError = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = infoError;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
