/*
 * Builds one XML request from reprint records and then reads back the reply code. BDBox takes a
 * DataSet and writes one item element under taxXML/BDXX for each row of its first table, logs the
 * text and returns the bytes as a single sub-package with id 1. BizProc decodes the reply bytes
 * and logs them. When RtnCode is not 00 it reports failure through the inherited error, errcode
 * and rtnstate fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.BaseClasses;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 申请单打印-补打结果提交
    /// </summary>
    public class FpbdjlServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a DataSet with at least one table, or the cast or the table access
            // throws; only Tables[0] is read.
            DataSet bdds = (DataSet)Param;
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

            xtw.WriteStartElement("BDXX");
            for (int i = 0; i < bdds.Tables[0].Rows.Count; i++)
            {
                DataRow r = bdds.Tables[0].Rows[i];
                xtw.WriteStartElement("item");
                // NSRDZDAH comes from EnterpriseInfo rather than from the row, so every item
                // carries the same value.
                xtw.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
                xtw.WriteElementString("SWJGLX", r["SWJGLX"].ToString());
                xtw.WriteElementString("FP_DM", r["FP_DM"].ToString());
                xtw.WriteElementString("FPHM", r["FPHM"].ToString());
                xtw.WriteElementString("QD_DM", r["QD_DM"].ToString());
                xtw.WriteElementString("DZBSM", r["DZBSM"].ToString());
                // The output element is always named DBR. Its value comes from a BDR column when
                // the table has one; otherwise it comes from a DBR column, which must then exist
                // or the indexer throws.
                if (bdds.Tables[0].Columns.Contains("BDR"))
                {
                    xtw.WriteElementString("DBR", r["BDR"].ToString());
                }
                else
                {
                    xtw.WriteElementString("DBR", r["DBR"].ToString());
                }
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();

            xtw.WriteEndElement();

            // Flush moves buffered output into the MemoryStream so that ToArray sees the whole
            // document.
            xtw.Flush();
            byte[] buffer = ms.ToArray();
            xtw.Close();

            string resp = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   发票补打信息请求业务报文:\r\n{1}", System.DateTime.Now, resp));


            List<subPackageType> list = new List<subPackageType>();
            subPackageType subType = new subPackageType();
            subType.id = 1;
            subType.plaintext = buffer;
            list.Add(subType);
            return list.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            try
            {
                string resp = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
                IOService.WriteXmlLog(string.Format("{0}   发票补打信息返回业务报文:\r\n{1}", System.DateTime.Now, resp));
                DataSet ds = GetResponseDS(resp, "taxXML");
                // Only the first row of the first parsed table is checked, and any code other than
                // the exact string 00 counts as failure. On success this method sets no field.
                if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
                {
                    string rtnmsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                    error = rtnmsg;
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
            }
            catch (System.Exception)
            {
                error = "解析运营商返回的报文信息出错";
                errcode = "-3";
                rtnstate = false;
                return;
            }
        }
    }
}
