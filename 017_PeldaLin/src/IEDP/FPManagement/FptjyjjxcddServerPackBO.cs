/*
 * Submits one verification and cancellation slip to the server by its summary number and checks
 * whether the server accepted it. BDBox wraps the enterprise identifier and the slip number in
 * taxXML/QUERY/item, logs the gb2312 bytes and returns them as package 1. BizProc decodes and logs
 * the reply and reads only its return code. On success it changes no state and stores no data; on
 * failure it copies the server's RtnMsg into the inherited error fields, with errcode -3.
 */
using System;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Xml;
using System.IO;
using System.Data;
using System.Collections.Generic;
namespace PeldaLin.IEDP.FPManagement
{
    public class FptjyjjxcddServerPackBO : DefaultSubPackBO
    {
        #region BDBox
        public override subPackageType[] BDBox(object Param)
        {
            //获取参数
            string hzbh = Param.ToString();
            MemoryStream ms = new MemoryStream();
            // 参数设置
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            // 定义输出流对象
            XmlTextWriter w = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            // 写内容
            w.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            //根节点
            w.WriteStartElement("taxXML");
            w.WriteStartElement("QUERY");
            // Unlike the other query packages, the fields sit inside an item element within QUERY.
            w.WriteStartElement("item");
            
            w.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            w.WriteElementString("HZBH", hzbh);

            w.WriteEndElement();//item
            w.WriteEndElement();//QUERY
            
            w.WriteEndElement();//根节点--taxXML
            // 数据流写入输出流
            w.Flush();
            // 获取流里面的二进制
            byte[] xmlbyt = ms.ToArray();
            // 关闭释放
            w.Close();
            // Decoded only for the request log; the package carries the raw bytes.
            string reportStr = System.Text.Encoding.GetEncoding("gb2312").GetString(xmlbyt);
            //发票提交验旧缴销传递单  业务明文请求日志
            IOService.WriteXmlLog(string.Format("{0}   发票提交验旧缴销传递单请求业务报文:\r\n{1}", DateTime.Now, reportStr));
            List<subPackageType> subPackageList = new List<subPackageType>();

            //业务包报文
            subPackageType bizxml = new subPackageType();
            bizxml.id = 1;//业务包编号（固定，为1）
            bizxml.plaintext = xmlbyt;
            subPackageList.Add(bizxml);
            return subPackageList.ToArray();
        }
        #endregion

        #region BizProc
        public override void BizProc(object bizdata, object param)
        {
            string responseStr = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            //发票提交验旧缴销传递单  业务明文响应日志
            IOService.WriteXmlLog(string.Format("{0}   发票提交验旧缴销传递单返回业务报文:\r\n{1}", DateTime.Now, responseStr));

            // Root-level fields are read into a DataSet; the code expects its first table to have
            // a row with RtnCode.
            DataSet ds_Header = DefaultSubPackBO.GetResponseDS(responseStr, "taxXML");
            string rtnCode = ds_Header.Tables[0].Rows[0]["RtnCode"].ToString();
            // Any code other than "00" counts as a failure, and the server's message is passed on
            // to the caller.
            if (!rtnCode.Equals("00"))
            {
                string msg = ds_Header.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = msg;
                errcode = "-3";
                rtnstate = false;
                return;
            }
        }


        #endregion
    }
}
