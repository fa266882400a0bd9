/*
 * Builds the contract-information upload request as one XML package and checks the server's reply.
 * BDBox reads up to three row lists from a Hashtable keyed "In", "Up" and "De". It writes each
 * non-empty list as its own section under the taxXML root, after the two enterprise identifiers,
 * then logs the text and returns it as a single subpackage. BizProc decodes the reply with the
 * same gb2312 encoding and logs it. It records a failure in the inherited error fields when the
 * return code is not "00".
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeldaLin.IEDP;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.DataProveder.Service;
using System.Collections;
using System.Data;
using OrgPackService;
using BasPostMeta;

namespace PeldaLin.IEDP.FPManagement
{
    public class HtxxscServerPackBO : DefaultSubPackBO
    {     
        private DataProviderService dps = Singleton<DataProviderService>.Instance;
      /// <summary>
      /// 组上传报文
      /// <param>与账务无关的业务消息，作为解析的参数，如果没有此类业务消息，传null，或自己组默认的适配器。</param>
      /// <returns>组好的报文</returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a Hashtable or this cast throws InvalidCastException.
            Hashtable HT = (Hashtable)Param;
            // A missing key gives null, and a null or empty list leaves its whole section out of
            // the message.
            List<List<string>> In_list = HT.Contains("In") ? (List<List<string>>)HT["In"] : null;
            List<List<string>> Up_list = HT.Contains("Up") ? (List<List<string>>)HT["Up"] : null;
            List<List<string>> De_list = HT.Contains("De") ? (List<List<string>>)HT["De"] : null;

            //生成XML文档
            MemoryStream MS = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            // The writer encodes into the MemoryStream with gb2312, which is why the logged text
            // further down is decoded with gb2312 as well.
            XmlWriter writer = new XmlTextWriter(MS, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("taxXML");

            // The two enterprise identifiers are written before any row section, so they sit
            // directly under the taxXML root.
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            //写合同信息
            if (In_list != null && In_list.Count > 0)
            {
                writer.WriteStartElement("IN");
                for (int i = 0; i < In_list.Count; i++)
                {
                    // Insert rows are read by position and must hold at least 10 strings (indexes
                    // 0 to 9), or the list indexer throws ArgumentOutOfRangeException.
                    List<string> rowlist = In_list[i];

                    writer.WriteStartElement("item");
                    writer.WriteElementString("HYDM", rowlist[0]);
                    writer.WriteElementString("HTBH", rowlist[1]);
                    writer.WriteElementString("FKFSBH", rowlist[2]);
                    writer.WriteElementString("FKFMC", rowlist[3]);
                    writer.WriteElementString("QYSJ", rowlist[4]);
                  
                    // A null or empty amount is sent as "0", so a row whose index 5 is "" yields
                    // <HTJE>0</HTJE>; any other value is passed through as given.
                    if (string.IsNullOrEmpty(rowlist[5]))
                    {
                        writer.WriteElementString("HTJE", "0");
                    }
                    else
                    {
                        writer.WriteElementString("HTJE", rowlist[5]);
                    }             

                    writer.WriteElementString("LYSJ", rowlist[6]);
                    writer.WriteElementString("HTSM", rowlist[7]);
                    writer.WriteElementString("BZ", rowlist[8]);
                    writer.WriteElementString("YXBZ", rowlist[9]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            //修改合同信息
            if (Up_list != null && Up_list.Count > 0)
            {
                writer.WriteStartElement("UP");
                for (int i = 0; i < Up_list.Count; i++)
                {
                    // Update rows carry the record number XH at index 0, so every later field sits
                    // one position further than in insert rows and a row needs at least 11
                    // strings.
                    List<string> rowlist = Up_list[i];

                    writer.WriteStartElement("item");
                    writer.WriteElementString("XH", rowlist[0]);
                    writer.WriteElementString("HYDM", rowlist[1]);
                    writer.WriteElementString("HTBH", rowlist[2]);
                    writer.WriteElementString("FKFSBH", rowlist[3]);
                    writer.WriteElementString("FKFMC", rowlist[4]);
                    writer.WriteElementString("QYSJ", rowlist[5]);
                   
                    if (string.IsNullOrEmpty(rowlist[6]))
                    {
                        writer.WriteElementString("HTJE", "0");
                    }
                    else
                    {
                        writer.WriteElementString("HTJE", rowlist[6]);
                    }

                    writer.WriteElementString("LYSJ", rowlist[7]);
                    writer.WriteElementString("HTSM", rowlist[8]);
                    writer.WriteElementString("BZ", rowlist[9]);
                    writer.WriteElementString("YXBZ", rowlist[10]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            //删除合同信息
            if (De_list != null && De_list.Count > 0)
            {
                writer.WriteStartElement("DL");
                for (int i = 0; i < De_list.Count; i++)
                {
                    // Delete rows need only index 0, the XH record number, which becomes the
                    // item's sole child element.
                    List<string> rowlist = De_list[i];

                    writer.WriteStartElement("item");
                    writer.WriteElementString("XH", rowlist[0]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            
            
            // Closes the taxXML root opened before the enterprise identifiers, after all sections
            // that were present.
            writer.WriteEndElement();
            // Flush pushes buffered output into the MemoryStream before ToArray copies it; without
            // it the byte array could lack the end of the document.
            writer.Flush();
            byte[] bytes = MS.ToArray();

            writer.Close();

            string xmlstring1 = Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   合同信息上传请求业务报文:\r\n{1}", DateTime.Now, xmlstring1));

            List<subPackageType> subPackage_list = new List<subPackageType>();
            // The whole message goes into one subpackage with id 1, carrying the written bytes as
            // its plaintext.
            subPackageType subPackage = new subPackageType();
            subPackage.id = 1;
            subPackage.plaintext = bytes;
            subPackage_list.Add(subPackage);

            return subPackage_list.ToArray();
        }
        /// <summary>
        /// 业务数据解析
        /// <param>返回流文件解析，返回流文件只有一个包。</param>
        /// <param name="Param">与账务无关的业务消息，作为解析的参数，如果没有此类业务消息，传null，或自己组默认的适配器。</param>
        public override void BizProc(object bizdata, object param)
        {
            // bizdata must be a byte array; it is decoded with gb2312, the same encoding BDBox
            // uses for the request.
            string xmlstring = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   合同信息返回业务报文:\r\n{1}", DateTime.Now, xmlstring));

            //上传成功 RtnCode 为00  
            DataSet ds = GetResponseDS(xmlstring, "taxXML");
            // Only the first row of the first table is checked. Any RtnCode other than "00" counts
            // as failure, and on success the inherited error fields are left as they were.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string RtnMsg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();

                error = RtnMsg;
                errcode = "-3"; //开票上传时返回的其他失败
                rtnstate = false;
            }
        }
    }
}
