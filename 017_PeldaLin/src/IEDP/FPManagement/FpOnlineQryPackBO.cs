/*
 * Builds the request for an invoice-issuing query and keeps the table that comes back. BDBox
 * writes a taxXML/QUERY document holding the current NSRDZDAH value and one element for each
 * Hashtable entry. It encodes the document as gb2312 bytes, logs it and returns it as a single
 * package with id 1. BizProc decodes the gb2312 reply, logs it and takes its KJXX part as a
 * DataSet. It adds a boolean CKFLAG column to the first table and stores that table in rtnobj,
 * which GetAddtionState hands out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeldaLin.IEDP.DataProveder.Service;
using OrgPackService;
using BasPostMeta;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;
using System.Xml;
using System.IO;
using System.Collections;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpOnlineQryPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Holds the first table of the latest reply that produced any tables; it stays null until
        /// then, and a reply with no tables leaves the earlier table in place.
        /// </summary>
        private DataTable rtnobj = null;

        //2.8.1.2   开票情况查询
        public override subPackageType[] BDBox(object Param)
        {
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.NewLineOnAttributes = true;

            XmlTextWriter writer = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            // Param must be a Hashtable; any other type gives null here, and the enumeration below
            // then throws.
            Hashtable Ht = Param as Hashtable;

            writer.WriteStartElement("taxXML");

            writer.WriteStartElement("QUERY");
            // NSRDZDAH is written first inside QUERY, ahead of all caller entries.
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            IDictionaryEnumerator myEnumerator = Ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Each key becomes an element name, so keys must be valid XML names; the element
                // order follows Hashtable enumeration, which has no set order.
                writer.WriteElementString(myEnumerator.Key.ToString(), myEnumerator.Value.ToString());
            }

            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flushing before ToArray moves buffered output into the stream; closing the writer
            // afterwards also closes ms.
            writer.Flush();

            byte[] byRequest = ms.ToArray();
            writer.Close();

            string strRequest = Encoding.GetEncoding("gb2312").GetString(byRequest);

            IOService.WriteXmlLog(string.Format("{0}   开票点开具情况查询请求业务报文:\r\n{1}", System.DateTime.Now, strRequest));

            List<subPackageType> packageList = new List<subPackageType>();
            subPackageType packageType = new subPackageType();
            packageType.id = 1;
            packageType.plaintext = byRequest;
            packageList.Add(packageType);
            return packageList.ToArray();
        }


        public override void BizProc(object bizdata, object param)
        {
            string responseXML = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            
            IOService.WriteXmlLog(string.Format("{0}   开票点开具情况查询返回业务报文:\r\n{1}", System.DateTime.Now, responseXML));


            DataSet dsresult = GetResponseDS(responseXML, "KJXX");
            if (dsresult != null && dsresult.Tables.Count > 0)
            {
                // The new column has no default value, so every existing row holds DBNull in
                // CKFLAG.
                dsresult.Tables[0].Columns.Add("CKFLAG", System.Type.GetType("System.Boolean"));

                rtnobj = dsresult.Tables[0];
            }
        }

        public object GetAddtionState()
        {
            return rtnobj;
        }
    }
}
