/*
 * Builds the request for one project's detail query and reads the reply. BDBox takes a project
 * number string and writes it, together with EnterpriseInfo.CurrentNSRDZDAH, into a taxXML body
 * that it returns as a single sub-package. BizProc decodes the reply. It records the server's
 * message on a RtnCode other than "00" and otherwise keeps the FDCXMXH section, which
 * GetAddtionState hands back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using PeldaLin.IEDP.BaseClasses;
using OrgPackService;
using PeldaLin.IEDP.DataProveder;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FDCXHxxHqServerPackBO : DefaultSubPackBO, IGetStateEntend //服务器端业务包对象类
    {
        /// <summary>
        /// Stays null until a reply with RtnCode "00" is processed; a failed reply leaves the
        /// previous value in place.
        /// </summary>
        private DataSet dsSource; //服务器返回值
        //业务数据打包
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            // Param must be a string, or this cast throws.
            string FDC_XMBH = (string)Param;
            MemoryStream mstream = new MemoryStream();
            XmlWriterSettings xmlsettings = new XmlWriterSettings();
            xmlsettings.CloseOutput = true;
            xmlsettings.Encoding = Encoding.GetEncoding("gb2312");
            xmlsettings.Indent = true;
            xmlsettings.IndentChars = "	";
            xmlsettings.NewLineOnAttributes = true;
            XmlTextWriter xmlWriter = new XmlTextWriter(mstream, System.Text.Encoding.GetEncoding("gb2312"));
            xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xmlWriter.WriteStartElement("taxXML");
            xmlWriter.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            xmlWriter.WriteElementString("FDC_XMBH", FDC_XMBH);
            xmlWriter.WriteEndElement();
            // Flushing first pushes the buffered output into the memory stream, so ToArray gets
            // the whole document.
            xmlWriter.Flush();
            byte[] buf = mstream.ToArray();
            xmlWriter.Close();
            string bizdata = Encoding.GetEncoding("gb2312").GetString(buf);
            IOService.WriteXmlLog(string.Format("{0}   房地产项目细化信息查询请求业务报文:\r\n{1}", DateTime.Now, bizdata));
            List<BasPostMeta.subPackageType> subPackageList = new List<BasPostMeta.subPackageType>();
            //第一包
            BasPostMeta.subPackageType subPackage = new BasPostMeta.subPackageType();
            // Id 1 marks the first and only package; plaintext gets the GB2312 bytes taken above
            // rather than the logged string.
            subPackage.id = 1;
            subPackage.plaintext = buf;
            subPackageList.Add(subPackage);
            return subPackageList.ToArray();
        }
        //业务数据处理
        public override void BizProc(object bizdata, object param)
        {
            string content = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   房地产项目细化信息查询返回业务报文:\r\n{1}", DateTime.Now, content));
            DataSet ds = DefaultSubPackBO.GetResponseDS(content, "taxXML");
            // Only the first row of the first parsed table is read, and any code other than "00"
            // counts as failure.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string errcont = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = errcont;
                rtnstate = false;
            }
            else
            {
                dsSource = DefaultSubPackBO.GetResponseDS(content, "FDCXMXH");
            }
        }

        //获取附属信息
        public object GetAddtionState()
        {
            // Returns null until a successful BizProc has run.
            return dsSource;
        }
    }
}
