/*
 * Sends a query for the check list of one summary number and reports whether the reply code shows
 * success. BDBox writes taxXML/QUERY/item with the current NSRDZDAH and the given HZBH, logs it
 * and returns it as one sub-package with id 1. BizProc decodes and logs the reply and sets the
 * inherited error fields when RtnCode is not 00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OrgPackService;
using PeldaLin.IEDP.DataProveder.Service;
using BasPostMeta;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.BaseClasses;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧清单提交
    /// </summary>
    public class FpyjqdServerPackBO :DefaultSubPackBO
    {

        public override subPackageType[] BDBox(object Param)
        {
            // Param supplies the HZBH value through ToString, so any object is accepted and a null
            // Param throws here.
            string hzbh = Param.ToString();


            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;//设置新行缩进   
            settings.IndentChars = "\t";//设置缩进字符 
            settings.NewLineOnAttributes = true;

            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            xtw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xtw.WriteStartElement("taxXML");//创建根元素
             
            xtw.WriteStartElement("QUERY");
            xtw.WriteStartElement("item");
            xtw.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            xtw.WriteElementString("HZBH", hzbh);
            xtw.WriteEndElement();
            xtw.WriteEndElement();

            // This closes the taxXML root; QUERY and item were closed just above.
            xtw.WriteEndElement();

            xtw.Flush();
            byte[] buffer = ms.ToArray();
            xtw.Close();

            string resp = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   发票验旧汇总提交请求业务报文:\r\n{1}", System.DateTime.Now, resp));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType subType = new subPackageType();
            subType.id = 1;
            subType.plaintext = buffer;
            list.Add(subType);
            return list.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            // There is no exception handling, so a bad cast or a reply without the expected table,
            // row or column throws to the caller instead of setting error.
            string resp = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票验旧汇总提交返回业务报文:\r\n{1}", System.DateTime.Now, resp));
            DataSet ds = GetResponseDS(resp, "taxXML");
            // Only an exact 00 in the first row counts as success; otherwise RtnMsg becomes the
            // error text and errcode is set to -3.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string rtnmsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = rtnmsg;
                errcode = "-3";
                rtnstate = false;
                return;
            }
        }
    }
}
