/*
 * Builds a gb2312-encoded query package for a list of invoice verification and cancellation
 * summaries, and parses the server's reply into a DataSet that callers read through
 * GetAddtionState. BDBox turns the caller's three query values and the current enterprise
 * identifiers into a taxXML/QUERY document, logs it and returns it as package 1. BizProc checks
 * the reply's return code, strips detail nodes, converts the remaining YJXX content and keeps it
 * in dsYJHZ. On failure it sets the inherited error, errcode and rtnstate and leaves dsYJHZ
 * unchanged.
 */
using System;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Xml;
using System.IO;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;
using System.Collections.Generic;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpcxyjjxqdServerPackBO : DefaultSubPackBO, OrgPackService.IGetStateEntend
    {
        #region BDBox
        public override subPackageType[] BDBox(object Param)
        {
            //获取参数
            List<string> yjxqcxCxtj = (List<string>)Param;//获取参数

            // The XML is written to memory so its bytes can be both logged and sent.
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

            // QUERY carries the two enterprise identifiers from EnterpriseInfo, followed by the
            // caller's three values in list order.
            w.WriteStartElement("QUERY");
            w.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            w.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            w.WriteElementString("YJLX", yjxqcxCxtj[0]);
            w.WriteElementString("SCRQQ", yjxqcxCxtj[1]);
            w.WriteElementString("SCRQZ", yjxqcxCxtj[2]);
            w.WriteEndElement();//QUERY

            w.WriteEndElement();//根节点--taxXML
            // 数据流写入输出流
            w.Flush();
            // 获取流里面的二进制
            byte[] xmlbyt = ms.ToArray();
            // 关闭释放
            w.Close();
            // The bytes are decoded only to write them to the log; the package itself carries the
            // raw bytes.
            string reportStr = System.Text.Encoding.GetEncoding("gb2312").GetString(xmlbyt);
            //发票查询验旧缴销清单  业务明文请求日志
            IOService.WriteXmlLog(string.Format("{0}   发票查询验旧缴销清单请求业务报文:\r\n{1}", DateTime.Now, reportStr));
            List<subPackageType> subPackageList = new List<subPackageType>();

            //业务包报文
            subPackageType bizxml = new subPackageType();
            // The package holds a single part with fixed id 1.
            bizxml.id = 1;//业务包编号（固定，为1）
            bizxml.plaintext = xmlbyt;
            subPackageList.Add(bizxml);
            return subPackageList.ToArray();
        }
        #endregion

        #region BizProc
        public override void BizProc(object bizdata, object param)
        {
            // The reply bytes are decoded with the same gb2312 code page used for the request.
            string responseStr = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            //发票查询验旧缴销清单  业务明文响应日志
            IOService.WriteXmlLog(string.Format("{0}   发票查询验旧缴销清单返回业务报文:\r\n{1}", DateTime.Now, responseStr));
            XmlDocument xml = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            xml.XmlResolver = null;
            xml.LoadXml(responseStr);
            // A reply whose RtnCode is anything other than "00" is reported as "no data found",
            // with errcode -3.
            XmlNode nodeRtnCode = xml.SelectSingleNode("taxXML/RtnCode");
            if (!nodeRtnCode.InnerText.ToString().Equals("00"))
            {
                error = "没有查询到验旧缴销清单数据！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // Every MX child under each YJXX entry is emptied of its children and attributes, so
            // only the summary fields reach the DataSet.
            XmlNodeList nodeListYJXX = xml.SelectSingleNode("taxXML/YJXX").ChildNodes;
            foreach (XmlNode node in nodeListYJXX)
            {
                foreach (XmlNode _node in node.ChildNodes)
                {
                    if (_node.Name.ToString().Equals("MX"))
                    {
                        _node.RemoveAll();
                    }
                }
            }


            string responsexml = xml.OuterXml;
          
            // A null result is reported with the same message and code as a bad return code.
            DataSet ds = DefaultSubPackBO.GetResponseDS(responsexml, "YJXX");
            if (ds == null)
            {
                error = "没有查询到验旧缴销清单数据！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
            else
                dsYJHZ = ds;
        }


        /// <summary>
        /// Holds the last successfully parsed result; it stays null until a BizProc call succeeds.
        /// </summary>
        private DataSet dsYJHZ = null;

        /// <summary>
        /// Lets the caller read the result after the exchange; it returns null if no BizProc call
        /// has succeeded yet.
        /// </summary>
        public object GetAddtionState()
        {
            return dsYJHZ;
        }
        #endregion
    }
}
