/*
 * Builds a gb2312-encoded XML request from a DataSet of invoice ranges and parses the XML reply to
 * decide success. BDBox writes a taxXML document with the current taxpayer, terminal and operator
 * IDs, then one item per row, logs it, and returns its bytes as a single sub-package with id 1.
 * BizProc decodes the reply bytes, logs them, and sets the inherited error, errcode and rtnstate
 * fields when RtnCode is not "00" or the reply cannot be read.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Collections.Generic;
using BasPostMeta;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class KbycxxcjServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            DataSet paramds = (DataSet)Param;
            MemoryStream xms = new MemoryStream();
            XmlWriterSettings xmls = new XmlWriterSettings();
            xmls.CloseOutput = true;
            xmls.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            xmls.Indent = true;
            xmls.IndentChars = "\t";
            xmls.NewLineOnAttributes = true;
            XmlTextWriter xmltw = new XmlTextWriter(xms, System.Text.Encoding.GetEncoding("gb2312"));
            xmltw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xmltw.WriteStartElement("taxXML");
            xmltw.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            xmltw.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            xmltw.WriteElementString("KPYID", SysInfo.CurrentOperatorID);
            xmltw.WriteStartElement("IN");
            // An empty first table still yields an empty IN element. Each row must have the
            // FPZL_DM, FP_DM, FS, FPQH and FPZH columns, or the indexer throws. A DBNull value is
            // written as an empty string.
            for (int i = 0; i < paramds.Tables[0].Rows.Count; i++)
            {
                DataRow dr = paramds.Tables[0].Rows[i];
                xmltw.WriteStartElement("item");
                xmltw.WriteElementString("SWJGLX", "0");
                xmltw.WriteElementString("FPZL_DM", dr["FPZL_DM"].ToString());
                xmltw.WriteElementString("FP_DM", dr["FP_DM"].ToString());
                xmltw.WriteElementString("FS", dr["FS"].ToString());
                xmltw.WriteElementString("FPQH", dr["FPQH"].ToString());
                xmltw.WriteElementString("FPZH", dr["FPZH"].ToString());
                xmltw.WriteElementString("HXYY_DM", "10");//对冲原因代码-空白作废
                xmltw.WriteEndElement();
            }
            xmltw.WriteEndElement();
            xmltw.WriteEndElement();
            // Flush pushes buffered output into the memory stream before ToArray copies it;
            // without it the copied bytes could be incomplete.
            xmltw.Flush();
            byte[] data = xms.ToArray();
            xmltw.Close();

            string reqdata = System.Text.Encoding.GetEncoding("gb2312").GetString(data);
            IOService.WriteXmlLog(string.Format("{0}   空白异常信息采集请求业务报文:\r\n{1}", System.DateTime.Now, reqdata));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType tmp = new subPackageType();
            tmp.id = 1;
            tmp.plaintext = data;
            list.Add(tmp);

            return list.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            try
            {
                string rltdata = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
                IOService.WriteXmlLog(string.Format("{0}    空白异常信息采集返回业务报文:\r\n{1}", System.DateTime.Now, rltdata));
                DataSet ds = GetResponseDS(rltdata, "taxXML");
                // Any code other than "00" is a failure. On "00" nothing is set, so the fields
                // keep the values they had before this call.
                if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
                {
                    string errmsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                    error = errmsg;
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
            }
            catch (Exception)
            {
                error = "解析运营商返回的报文信息出错";
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
