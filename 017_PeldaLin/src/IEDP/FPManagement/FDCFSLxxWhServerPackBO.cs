/*
 * Sends one maintenance request for annex building records and reads back the result. The
 * Hashtable passed to BDBox carries three sections: rows to insert under "IN", rows to update
 * under "UP", and FSL_ID values to delete under "DL". BDBox writes all three into one gb2312
 * taxXML request after the current NSRDZDAH. It logs the request and returns it as a single packet
 * with id 1. BizProc checks RtnCode. On a non-"00" code it sets error, errcode and rtnstate;
 * otherwise it keeps the AttachMsg section in dsSource. The caller then reads that section through
 * GetAddtionState.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using System.Collections;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;
using BasPostMeta;

namespace PeldaLin.IEDP.FPManagement {
    public class FDCFSLxxWhServerPackBO : DefaultSubPackBO, IGetStateEntend {
        private DataSet dsSource;

        public override subPackageType[] BDBox(object Param) {
            Hashtable p = (Hashtable)Param;
            // All three entries must be present and non-null, since each is enumerated below; an
            // empty table or list still writes its empty section element.
            DataTable dtIn = (DataTable)p["IN"];
            DataTable dtUp = (DataTable)p["UP"];
            ArrayList dlList = (ArrayList)p["DL"];

            //构造业务请求报文
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            XmlTextWriter writer = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            writer.WriteStartElement("taxXML");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteStartElement("IN");
            foreach (DataRow dr in dtIn.Rows) {
                writer.WriteStartElement("item");
                // The row's JYLSH value goes out under the name LSH; inserted rows have no FSL_ID
                // yet, unlike the UP rows below.
                writer.WriteElementString("LSH", dr["JYLSH"].ToString());
                writer.WriteElementString("FDC_XMBH", dr["FDC_XMBH"].ToString());
                writer.WriteElementString("XH_ID", dr["XH_ID"].ToString());
                writer.WriteElementString("FSL_LX", dr["FSL_LX"].ToString());
                writer.WriteElementString("FSL_FH", dr["FSL_FH"].ToString());
                writer.WriteElementString("FSL_YT", dr["FSL_YT"].ToString());
                writer.WriteElementString("FSL_MJ", dr["FSL_MJ"].ToString());
                // Any value whose text is "true" in any case becomes Y; anything else, including
                // DBNull or an empty string, becomes N. For example, a bool column holding True
                // gives "True", then "TRUE", then Y.
                writer.WriteElementString("YXBZ", dr["YXBZ"].ToString().ToUpper().Equals("TRUE") ? "Y" : "N");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("UP");
            foreach (DataRow dr in dtUp.Rows) {
                writer.WriteStartElement("item");
                // FSL_ID picks out the existing record to change, and the remaining fields carry
                // its new values in the same order as the IN items.
                writer.WriteElementString("FSL_ID", dr["FSL_ID"].ToString());
                writer.WriteElementString("FDC_XMBH", dr["FDC_XMBH"].ToString());
                writer.WriteElementString("XH_ID", dr["XH_ID"].ToString());
                writer.WriteElementString("FSL_LX", dr["FSL_LX"].ToString());
                writer.WriteElementString("FSL_FH", dr["FSL_FH"].ToString());
                writer.WriteElementString("FSL_YT", dr["FSL_YT"].ToString());
                writer.WriteElementString("FSL_MJ", dr["FSL_MJ"].ToString());
                writer.WriteElementString("YXBZ", dr["YXBZ"].ToString().ToUpper().Equals("TRUE") ? "Y" : "N");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("DL");
            // Each list entry is written with ToString, so it may hold numbers or strings; a null
            // entry throws.
            for (int i = 0; i < dlList.Count; i++) {
                writer.WriteStartElement("item");
                writer.WriteElementString("FSL_ID",dlList[i].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            
            // This closes taxXML, which opened before the three section elements.
            writer.WriteEndElement();

            writer.Flush();
            byte[] packbytes = ms.ToArray();
            writer.Close();
            string sendcontent = Encoding.GetEncoding("gb2312").GetString(packbytes);

            //写日志
            IOService.WriteXmlLog(string.Format("{0}   房地产项目附属楼信息维护请求业务报文:\r\n{1}", System.DateTime.Now, sendcontent));


            List<subPackageType> result = new List<subPackageType>();
            subPackageType packet = new subPackageType();
            packet.id = 1;
            packet.plaintext = packbytes;
            result.Add(packet);
            return result.ToArray();
        }

        public override void BizProc(object bizdata, object param) {
            string resultdata = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            //写日志
            IOService.WriteXmlLog(string.Format("{0}   房地产项目附属楼信息维护返回业务报文:\r\n{1}",
                System.DateTime.Now, resultdata));

            DataSet xml = DefaultSubPackBO.GetResponseDS(resultdata, "taxXML");
            if (!xml.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00")) {
                string sErr = xml.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = sErr;
                // Unlike the query version, this also passes the server's RtnCode on as errcode so
                // callers can tell failures apart.
                errcode = xml.Tables[0].Rows[0]["RtnCode"].ToString();
                rtnstate = false;
            }
            else {
                // On success only the AttachMsg section is kept; GetAddtionState returns it to the
                // caller.
                dsSource = DefaultSubPackBO.GetResponseDS(resultdata, "AttachMsg");
            }
        }
        #region IGetStateEntend 成员

        public object GetAddtionState() {
            return dsSource;
        }

        #endregion
    }
}
