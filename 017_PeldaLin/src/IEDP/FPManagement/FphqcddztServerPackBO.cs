/*
 * Asks the server for the status of handover slips from the local summary table IEDP_FP_YJHZXX
 * whose ZTDM is '01', then writes the results back. BDBox reads the HZBH of those rows and sends
 * them as QUERY items in a single gb2312 packet. BizProc first checks RtnCode, then reads the CDDS
 * section of the reply. It loads the '01' rows again, matches each to a reply row by HZBH and maps
 * CLZT 1, 2 and 3 to ZTDM 01, 02 and 03. It saves the changes in one transaction. A failure at any
 * step sets errcode "-3" and rtnstate to false.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;
using BasPostMeta;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.LogServices;

namespace PeldaLin.IEDP.FPManagement {
    /// <summary>
    /// 获取验旧或缴销传递单状态
    /// </summary>
    public class FphqcddztServerPackBO : DefaultSubPackBO {
        private DataProviderService dps = new DataProviderService();
        /// <summary>
        /// BDBox fills this with the HZBH column only; BizProc replaces it with full rows, so that
        /// the update has every column to save.
        /// </summary>
        private DataSet dshzbh = null;

        public override subPackageType[] BDBox(object Param) {
            // With no '01' rows the QUERY element is written empty, and the request is still sent.
            dshzbh = dps.QueryData("select HZBH from IEDP_FP_YJHZXX where ZTDM='01'");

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
            writer.WriteStartElement("QUERY");
            foreach (DataRow dr in dshzbh.Tables[0].Rows) {
                writer.WriteStartElement("item");
                writer.WriteElementString("HZBH", dr["HZBH"].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();
            byte[] packbytes = ms.ToArray();
            writer.Close();
            string sendcontent = Encoding.GetEncoding("gb2312").GetString(packbytes);

            //写日志
            IOService.WriteXmlLog(string.Format("{0}   获取发票验旧缴销传递单状态请求业务报文:\r\n{1}", System.DateTime.Now, sendcontent));

            List<subPackageType> result = new List<subPackageType>();
            subPackageType packet = new subPackageType();
            packet.id = 1;
            packet.plaintext = packbytes;
            result.Add(packet);
            return result.ToArray();
        }

        public override void BizProc(object bizdata, object param) {
            // The rows are read again here, so the rows updated are those with ZTDM '01' now, not
            // necessarily the ones sent in BDBox.
            dshzbh = dps.QueryData("select * from IEDP_FP_YJHZXX where ZTDM='01'");
            string resultdata = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            //写日志
            IOService.WriteXmlLog(string.Format("{0}   获取发票验旧缴销传递单状态返回业务报文:\r\n{1}",
                System.DateTime.Now, resultdata));

            DataSet xml = DefaultSubPackBO.GetResponseDS(resultdata, "taxXML");
            // Only "00" counts as success; every failure in this method reports errcode "-3"
            // rather than the server's code.
            if (!xml.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string sErr = xml.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = sErr;
                errcode = "-3";
                rtnstate = false;
            }
            else
            {
                DataSet dsHzbh = DefaultSubPackBO.GetResponseDS(resultdata, "CDDS");
                // A reply that has no CDDS section is treated as a failure even though RtnCode was
                // "00".
                if (dsHzbh == null)
                {
                    error = "没有得到返回的验旧缴销清单状态！";
                    errcode = "-3";
                    rtnstate = false;
                }
                else
                {
                    //更新汇总表
                    string strFilter = string.Empty;
                    for (int i = 0; i < dshzbh.Tables[0].Rows.Count; i++)
                    {
                        DataRow drYjhz = dshzbh.Tables[0].Rows[i];
                        strFilter = "HZBH='" + drYjhz["HZBH"] + "'";
                        // Select finds the reply rows with this HZBH, and only the first one is
                        // used.
                        DataRow[] drHzbh = dsHzbh.Tables[0].Select(strFilter);
                        // A slip missing from the reply keeps its ZTDM unchanged.
                        if (drHzbh.Length == 0)
                            continue;
                        // An unlisted CLZT leaves ZTDM as it was. For example, CLZT "2" turns ZTDM
                        // "01" into "02", while CLZT "1" writes "01" again, so that row does not
                        // change.
                        switch (drHzbh[0]["CLZT"].ToString())
                        {
                            case "1"://成功
                                drYjhz["ZTDM"] = "01";
                                break;
                            case "2"://失败
                                drYjhz["ZTDM"] = "02";
                                break;
                            case "3"://冲红
                                drYjhz["ZTDM"] = "03";
                                break;
                        }
                    }

                    // All changed rows are saved to IEDP_FP_YJHZXX in one transaction; a false
                    // result is logged locally and also reported through error.
                    if (dps.UpdateDataSetsWithTransaction(new DataSet[] { dshzbh }, new string[] { "IEDP_FP_YJHZXX" }))
                    {
                        LogService.WriteLog(LogType.LOCAL, "更新验旧或缴销传递单状态成功！");
                    }
                    else
                    {
                        LogService.WriteLog(LogType.LOCAL, "更新验旧或缴销传递单状态失败！");
                        error = "更新验旧汇总表失败！";
                        errcode = "-3";
                        rtnstate = false;
                    }
                }
            }
        }
    }
}
