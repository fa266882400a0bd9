/*
 * Runs one query exchange for real-estate project annex building data. BDBox reads xmbm and xhid
 * from a Hashtable and writes a gb2312 taxXML request holding the current NSRDZDAH, FDC_XMBH and
 * XH_ID. It logs the request and returns it as a single packet with id 1. BizProc decodes the
 * reply with the same encoding, logs it and checks RtnCode. Any code other than "00" sets error
 * and rtnstate to false; otherwise the FDCXMFSL part is kept in dsSource. GetAddtionState hands
 * dsSource back, so it stays null until a successful BizProc.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;
using BasPostMeta;
using System.Collections;

namespace PeldaLin.IEDP.FPManagement {
    public class FDCFSLxxHqServerPackBO : DefaultSubPackBO ,IGetStateEntend{
        private DataSet dsSource;

        public override subPackageType[] BDBox(object Param) {
            Hashtable p = (Hashtable)Param;
            // Both keys must be present, because a missing key gives null and ToString then
            // throws.
            string xmbm = p["xmbm"].ToString();
            string xhid = p["xhid"].ToString();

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
            writer.WriteElementString("FDC_XMBH", xmbm);
            writer.WriteElementString("XH_ID", xhid);
            writer.WriteEndElement();

            // The writer is flushed so the whole document reaches ms before the bytes are copied
            // out, and only then is it closed.
            writer.Flush();
            byte[] packbytes = ms.ToArray();
            writer.Close();
            string sendcontent = Encoding.GetEncoding("gb2312").GetString(packbytes);

            //写日志
            IOService.WriteXmlLog(string.Format("{0}   房地产项目附属楼信息查询请求业务报文:\r\n{1}", System.DateTime.Now, sendcontent));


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
            IOService.WriteXmlLog(string.Format("{0}   房地产项目附属楼信息查询返回业务报文:\r\n{1}",
                System.DateTime.Now, resultdata));

            DataSet xml = DefaultSubPackBO.GetResponseDS(resultdata, "taxXML");
            // Reads the first row of the taxXML table, so the reply must carry RtnCode and RtnMsg
            // there; only "00" counts as success.
            if (!xml.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00")) {
                string sErr = xml.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = sErr;
                rtnstate = false;
            }
            else {
                // The same reply text is parsed a second time, this time for the FDCXMFSL section
                // that holds the returned records.
                dsSource = DefaultSubPackBO.GetResponseDS(resultdata, "FDCXMFSL");
               
            }
        }
        #region IGetStateEntend 成员

        public object GetAddtionState() {
            return dsSource;
        }

        #endregion
    }
}
