/*
 * Builds one batched request, labelled 冲红 in its logs, for a list of invoice entries and reads the
 * two values that come back. For each entry BDBox turns the FPManage.GetHCFPXX rows into flat
 * public elements and appends fixed issuer fields. It loads the FPManage.GetKJXX document, adds
 * KJZTDM, strips its wrapper, then gzips and base64-encodes the result into PrivateXML. It wraps
 * every entry as an item under one taxXML/KJXX, encodes the whole as gb2312 and returns it as a
 * single package with id 1. BizProc checks RtnCode and sets the error state, or stores JMM and CXH
 * from AttachMsg in ewm, which GetAddtionState returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeldaLin.IEDP.DataProveder.Service;
using OrgPackService;
using BasPostMeta;
using System.Data;
using System.Xml;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FphcServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        private DataProviderService dps = new DataProviderService();
        /// <summary>
        /// Slot 0 holds JMM and slot 1 holds CXH from the last reply that carried AttachMsg; both
        /// stay null until such a reply arrives.
        /// </summary>
        string[] ewm = new string[2];
        public override subPackageType[] BDBox(object Param)
        {
            string xmlString = string.Empty;
            // Each entry is read as [0], the key passed to both FPManage lookups, and [1], the
            // value that becomes KJZTDM.
            List<string[]> dyList = (List<string[]>)Param;
            for (int i = 0; i < dyList.Count; i++)
            {
                string xmlstring = string.Empty;
                string fyxm = dyList[i][0].ToString();
                string kjztdm = dyList[i][1].ToString();
                string Xml = FPManage.GetKJXX(fyxm);//通过动态SQL获取开具票的公用字段
                DataSet ds = FPManage.GetHCFPXX(fyxm);//获取发票的冲红信息
                // Restarts for each entry; if the lookup returns several rows, their fields are
                // concatenated into this one item, and each row is followed by its own
                // KPF_SBH…QD_DM block.
                string cjbw = string.Empty;
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    DataRow dr = ds.Tables[0].Rows[j];
                    DataColumnCollection dc = ds.Tables[0].Columns;
                    for (int j1 = 0; j1 < dc.Count; j1++)
                    {
                        string colovalue = dc[j1].ToString();
                        if (colovalue.Equals("KPRQ"))
                        {
                            // KPRQ is reduced to a date such as 2020-01-31; DateTime.Parse throws
                            // on an empty or unparsable value, and BDBox has no catch.
                            cjbw = cjbw + "<" + colovalue + ">" + DateTime.Parse(dr[colovalue].ToString()).ToString("yyyy-MM-dd") + "</" + colovalue + ">";
                        }
                        else
                        {
                            // Escape replaces <, >, &, " and ' so that values cannot break the
                            // hand-built tags.
                            cjbw = cjbw + "<" + colovalue + ">" + System.Security.SecurityElement.Escape(dr[colovalue].ToString()) + "</" + colovalue + ">";
                        }
                    }
                    // This runs over all the text built so far, so a bool column rendered as
                    // "True" or "False" ends up as Y or N.
                    cjbw = cjbw.Replace("False", "N");
                    cjbw = cjbw.Replace("True", "Y");
                    cjbw = cjbw + "<KPF_SBH>" + EnterpriseInfo.CurrentNSRSBH + "</KPF_SBH>" +
                        "<KPYID>" + SysInfo.CurrentOperatorID + "</KPYID>" 
                        + "<DZBSM></DZBSM>" + "<QD_DM>" + "40" + "</QD_DM>";
                }
                // Xml must have a KJXX root; without one, xmlRoot is null and AppendChild throws.
                XmlDocument kjxxDoc = new XmlDocument(); kjxxDoc.LoadXml(Xml);
                XmlNode xmlRoot = kjxxDoc.SelectSingleNode("KJXX");
                XmlElement xmlObj = kjxxDoc.CreateElement("KJZTDM");
                xmlObj.InnerText = kjztdm;
                xmlRoot.AppendChild(xmlObj);
                xmlstring = kjxxDoc.OuterXml.ToString();
                // Leaves only the child elements, for example
                // "<KJXX><A>1</A><KJZTDM>x</KJZTDM></KJXX>" becomes "<A>1</A><KJZTDM>x</KJZTDM>";
                // each Replace matches only that exact text.
                xmlstring = xmlstring.Replace(@"<?xml version=""1.0"" encoding=""UTF-8""?>", "");
                xmlstring = xmlstring.Replace(@"<KJXX>", "");
                xmlstring = xmlstring.Replace(@"</KJXX>", "");
                IOService.WriteXmlLog(string.Format("{0}   发票冲红私有字段报文:\r\n{1}", System.DateTime.Now, xmlstring));
                DefaultEncode gzip = new GZipEncode();
                DefaultEncode base64 = new Base64Encode();
                // The private fields go through gb2312 bytes, then gzip, then base64, so they can
                // sit as plain text inside PrivateXML.
                object tem = gzip.Encode(Encoding.GetEncoding("gb2312").GetBytes(xmlstring));
                string PrivateXml = base64.Encode(tem).ToString();

                // Each Param entry adds one item; an empty list produces an empty KJXX element.
                xmlString = xmlString + @"<item>" + cjbw + "<PrivateXML>" + PrivateXml + "</PrivateXML></item>";

            }
            string RequestXml = @"<?xml version=""1.0"" encoding=""UTF-8""?><taxXML><KJXX>" + xmlString + "</KJXX></taxXML>";

            IOService.WriteXmlLog(string.Format("{0}   发票冲红请求业务报文:\r\n{1}", System.DateTime.Now, RequestXml));
            byte[] reqByte = Encoding.GetEncoding("gb2312").GetBytes(RequestXml);
            List<subPackageType> packageList = new List<subPackageType>();
            subPackageType packageType = new subPackageType();
            packageType.id = 1;
            packageType.plaintext = reqByte;
            packageList.Add(packageType);
            return packageList.ToArray();
        }


        public override void BizProc(object bizdata, object param)
        {
            // A missing table, row or column in the reply throws and lands in the catch, which
            // sets a generic error and leaves errcode unchanged.
            try
            {
                string responseXML = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
                IOService.WriteXmlLog(string.Format("{0}   发票冲红返回业务报文:\r\n{1}", System.DateTime.Now, responseXML));

                DataSet dsresult = GetResponseDS(responseXML, "taxXML");
                // RtnCode 10 and 20 copy RtnMsg into error with errcode -3 and -2; 99 only sets
                // rtnstate false, and any other code goes on to AttachMsg.
                if (dsresult.Tables[0].Rows[0]["RtnCode"].ToString().Equals("10"))
                {
                    string strerr = dsresult.Tables[0].Rows[0]["RtnMsg"].ToString();
                    this.error = strerr;
                    this.errcode = "-3";
                    rtnstate = false;
                    return;
                }
                else if (dsresult.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
                {
                    rtnstate = false;
                    return;
                }
                else if (dsresult.Tables[0].Rows[0]["RtnCode"].ToString().Equals("20"))
                {
                    string strerr = dsresult.Tables[0].Rows[0]["RtnMsg"].ToString();
                    this.error = strerr;
                    this.errcode = "-2";
                    rtnstate = false;
                    return;
                }
                // A null result returns without touching ewm or rtnstate, so values from an
                // earlier reply remain.
                DataSet dsFh = GetResponseDS(responseXML, "AttachMsg");
                if (dsFh == null)
                    return;
                // Only the first AttachMsg row is read.
                ewm[0] = dsFh.Tables[0].Rows[0]["JMM"].ToString();
                ewm[1] = dsFh.Tables[0].Rows[0]["CXH"].ToString();

            }
            catch (Exception)
            {
                error = "解析运营商返回的报文信息出错";
                rtnstate = false;
            }
        }

        /// <summary>
        /// 获取密文和查询号的二维数组
        /// </summary>
        /// <returns>返回密文和查询号二维数组</returns>
        public object GetAddtionState()
        {
            // Returns the field's own array, so holders see the values that later replies write
            // into it.
            return ewm;
        }

    }
}
