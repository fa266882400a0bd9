/*
 * Builds a minimal network-test request and checks the server's reply. BDBox writes an XML
 * document holding only an empty taxXML element into a memory stream, and returns those bytes as a
 * single sub-package with id 1. BizProc decodes the reply bytes as gb2312 and reads them through
 * GetResponseDS. It sets rtnstate false when the reply is empty, has no rows, or its RtnCode is
 * not "00".
 */
using System;
using System.Collections.Generic;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Xml;
using System.IO;
using System.Data;

namespace PeldaLin.IEDP.FPManagement
{    
    public class NetTestServerPackBO : DefaultSubPackBO
    {
        public override subPackageType[] BDBox(object Param)
        {
            MemoryStream postStream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            XmlTextWriter writer = new XmlTextWriter(postStream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            writer.WriteStartElement("taxXML");
            writer.WriteEndElement();

            // Flushing before ToArray makes sure the buffered element is in the stream when its
            // bytes are copied.
            writer.Flush();

            byte[] result = postStream.ToArray();
            writer.Close();

            string a = Encoding.GetEncoding("gb2312").GetString(result);

            List<subPackageType> lstMsg = new List<subPackageType>();
            subPackageType headerMsg = new subPackageType();
            headerMsg.id = 1;
            headerMsg.plaintext = result;
            lstMsg.Add(headerMsg);
            return lstMsg.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {            
            string xmlInput = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            // Empty reply text only clears rtnstate, leaving error and errcode unset.
            if(string.IsNullOrEmpty(xmlInput))
            {
                rtnstate = false;
                return;
            }
            DataSet ds = GetResponseDS(xmlInput, "taxXML");
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                error = "网络连接失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // Any code other than "00", such as "01", gets the same "-3" result as a missing
            // reply.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                error = "网络连接失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }
        }
    }
}
