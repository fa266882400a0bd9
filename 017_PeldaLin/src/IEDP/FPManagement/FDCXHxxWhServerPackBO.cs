/*
 * Sends one batch of insert, update and delete changes for project detail records and reads the
 * server's answer. BDBox expects a Hashtable whose "IN" and "UP" keys hold DataTables and whose
 * "DL" key holds an ArrayList of ids. It writes them in that order into IN, UP and DL sections of
 * one taxXML body and returns that body as a single sub-package. BizProc decodes the reply: a
 * RtnCode other than "00" sets error, errcode and rtnstate, while success keeps the AttachMsg
 * section for GetAddtionState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using PeldaLin.IEDP.BaseClasses;
using OrgPackService;
using PeldaLin.IEDP.DataProveder;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FDCXHxxWhServerPackBO : DefaultSubPackBO, IGetStateEntend //服务器端业务包对象类
    {
        private DataSet dsSource; //服务器返回值
        //业务数据打包
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            // All three keys must be present, because a missing one yields null and the loops
            // below throw; an empty table or list still writes its empty section.
            Hashtable ht = (Hashtable)Param;
            DataTable dtIN = (DataTable)ht["IN"];
            DataTable dtUP = (DataTable)ht["UP"];
            ArrayList alDL = (ArrayList)ht["DL"];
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

            //新增
            xmlWriter.WriteStartElement("IN");
            // New rows send their JYLSH column under the LSH tag and carry no XH_ID.
            foreach (DataRow dr in dtIN.Rows)
            {
                xmlWriter.WriteStartElement("item");
                xmlWriter.WriteElementString("LSH", dr["JYLSH"].ToString());
                xmlWriter.WriteElementString("FDC_XMBH", dr["FDC_XMBH"].ToString());
                xmlWriter.WriteElementString("XH_LPBH", dr["XH_LPBH"].ToString());
                xmlWriter.WriteElementString("XH_DYBH", dr["XH_DYBH"].ToString());
                xmlWriter.WriteElementString("XH_SBH", dr["XH_SBH"].ToString());
                xmlWriter.WriteElementString("XH_YT", dr["XH_YT"].ToString());
                xmlWriter.WriteElementString("XH_MJ", dr["XH_MJ"].ToString());
                // A YXBZ whose text is "true" in any letter case becomes "Y"; "False", DBNull
                // (empty text) or anything else becomes "N".
                xmlWriter.WriteElementString("YXBZ", dr["YXBZ"].ToString().ToUpper().Equals("TRUE") ? "Y" : "N");
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            //修改
            xmlWriter.WriteStartElement("UP");
            // Updated rows are identified by XH_ID and otherwise carry the same fields as new
            // rows.
            foreach (DataRow dr in dtUP.Rows)
            {
                xmlWriter.WriteStartElement("item");
                xmlWriter.WriteElementString("XH_ID", dr["XH_ID"].ToString());
                xmlWriter.WriteElementString("FDC_XMBH", dr["FDC_XMBH"].ToString());
                xmlWriter.WriteElementString("XH_LPBH", dr["XH_LPBH"].ToString());
                xmlWriter.WriteElementString("XH_DYBH", dr["XH_DYBH"].ToString());
                xmlWriter.WriteElementString("XH_SBH", dr["XH_SBH"].ToString());
                xmlWriter.WriteElementString("XH_YT", dr["XH_YT"].ToString());
                xmlWriter.WriteElementString("XH_MJ", dr["XH_MJ"].ToString());
                xmlWriter.WriteElementString("YXBZ", dr["YXBZ"].ToString().ToUpper().Equals("TRUE") ? "Y" : "N");
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            //删除
            xmlWriter.WriteStartElement("DL");
            // Deletions send only the id, and each list element is turned into text with ToString.
            for (int i = 0; i < alDL.Count; i++)
            {
                xmlWriter.WriteStartElement("item");
                xmlWriter.WriteElementString("XH_ID", alDL[i].ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            // Flushing first pushes the buffered output into the memory stream, so ToArray gets
            // the whole document.
            byte[] buf = mstream.ToArray();
            xmlWriter.Close();
            string bizdata = Encoding.GetEncoding("gb2312").GetString(buf);
            IOService.WriteXmlLog(string.Format("{0}   房地产项目细化信息维护请求业务报文:\r\n{1}", DateTime.Now, bizdata));
            List<BasPostMeta.subPackageType> subPackageList = new List<BasPostMeta.subPackageType>();
            //第一包
            BasPostMeta.subPackageType subPackage = new BasPostMeta.subPackageType();
            // The whole batch travels as one package with id 1, however many items it holds.
            subPackage.id = 1;
            subPackage.plaintext = buf;
            subPackageList.Add(subPackage);
            return subPackageList.ToArray();
        }
        //业务数据处理
        public override void BizProc(object bizdata, object param)
        {
            string content = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   房地产项目细化信息维护返回业务报文:\r\n{1}", DateTime.Now, content));
            DataSet ds = DefaultSubPackBO.GetResponseDS(content, "taxXML");
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string errcont = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = errcont;
                // Keeps the server's code in errcode as well as its message in error.
                errcode = ds.Tables[0].Rows[0]["RtnCode"].ToString();
                rtnstate = false;
            }
            else
            {
                // On success only the AttachMsg part of the reply is kept; on failure dsSource is
                // left as it was.
                dsSource = DefaultSubPackBO.GetResponseDS(content, "AttachMsg");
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
