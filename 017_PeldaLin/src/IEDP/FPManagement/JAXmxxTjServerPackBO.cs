/*
 * Builds the request XML for construction-project records and parses the server's reply. BDBox
 * reads up to three optional operations from a Hashtable: a DataSet to add under IN, a DataSet to
 * update under UP, and a project code to delete under DL. It writes them, in that order, under a
 * taxXML root as gb2312 bytes and returns those bytes as a single sub-package. BizProc decodes the
 * reply, sets the base error, errcode and rtnstate from RtnCode, and keeps any XMBM from the
 * AttachMsg part. GetAddtionState then returns that code, so it carries a value only after BizProc
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using System.Xml;

namespace PeldaLin.IEDP.FPManagement
{
    public class JAXmxxTjServerPackBO : OrgPackService.DefaultSubPackBO, OrgPackService.IGetStateEntend
    {
        /// <summary>
        /// Param must be a Hashtable, or the cast throws. A missing key skips its section, so an
        /// empty table still yields a root holding only NSRDZDAH.
        /// </summary>
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            System.Collections.Hashtable ht = (System.Collections.Hashtable)Param;

            System.Data.DataSet inDs = ht.Contains("IN") ? (System.Data.DataSet)ht["IN"] : null;
            System.Data.DataSet upDs = ht.Contains("UP") ? (System.Data.DataSet)ht["UP"] : null;
            string xmbm = ht.Contains("DL") ? (string)ht["DL"] : string.Empty;
            // The writer's Close at the end also closes this stream, which is why the bytes are
            // copied out with ToArray before that call.
            MemoryStream ms = new MemoryStream();

            #region 生成建安项目信息xml文件
            //xmlWriterSettings设定一些XML编写的规则
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;

            // The writer encodes all element text as gb2312, and BizProc and the log use the same
            // encoding to decode.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));//写文件流
            xmlTextWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xmlTextWriter.WriteStartElement("taxXML");//根节点
            // Taken from global enterprise info and written before any operation section, so it is
            // present in every request.
            xmlTextWriter.WriteElementString("NSRDZDAH", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);//纳税人地址代码

            if (inDs != null)
            {
                #region 建安项目信息new
                xmlTextWriter.WriteStartElement("IN");//写文件提交给税局的数据，根节点是<IN>
                // Only the first row of the first table is sent. An empty table throws here, and
                // later rows are ignored.
                DataRow dr = inDs.Tables[0].Rows[0];
                xmlTextWriter.WriteStartElement("JAXMXX");

                // The add section carries no XMBM, while the update section sends one. BizProc
                // reads XMBM back from the reply's AttachMsg.
                xmlTextWriter.WriteElementString("XMDJFS", dr["XMDJFS"].ToString());

                xmlTextWriter.WriteElementString("SJXMBM", dr["SJXMBM"].ToString());
                xmlTextWriter.WriteElementString("GCXMMC", dr["GCXMMC"].ToString());
                xmlTextWriter.WriteElementString("GCXMDZ", dr["GCXMDZ"].ToString());
                // An empty or DBNull value gives an empty element. Otherwise the value is parsed
                // with the current culture and rewritten as yyyy-MM-dd, which drops any time part.
                // Text that can't be parsed throws a FormatException that nothing in this method
                // catches.
                xmlTextWriter.WriteElementString("KGSJ", string.IsNullOrEmpty(dr["KGSJ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["KGSJ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JGSJ", string.IsNullOrEmpty(dr["JGSJ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["JGSJ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("XMHTJE", dr["XMHTJE"].ToString());
                xmlTextWriter.WriteElementString("ZYHTJE", dr["ZYHTJE"].ToString());
                xmlTextWriter.WriteElementString("ZDKKJJE", dr["ZDKKJJE"].ToString());
                xmlTextWriter.WriteElementString("JZMJ", dr["JZMJ"].ToString());
                xmlTextWriter.WriteElementString("CJFS_DM", dr["CJFS_DM"].ToString());
                xmlTextWriter.WriteElementString("TSXMBZ", dr["TSXMBZ"].ToString());
                xmlTextWriter.WriteElementString("TSXM_DM", dr["TSXM_DM"].ToString());
                // The element name and the column name differ here: XMZT_DM is filled from the
                // XMZT_BZ column.
                xmlTextWriter.WriteElementString("XMZT_DM", dr["XMZT_BZ"].ToString());
                xmlTextWriter.WriteElementString("HTBH", dr["HTBH"].ToString());
                xmlTextWriter.WriteElementString("HTQDRQ", string.IsNullOrEmpty(dr["HTQDRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["HTQDRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JSDW_NSRSBH", dr["JSDW_NSRSBH"].ToString());
                xmlTextWriter.WriteElementString("JSDW_MC", dr["JSDW_MC"].ToString());
                xmlTextWriter.WriteElementString("JSDW_LXR", dr["JSDW_LXR"].ToString());
                xmlTextWriter.WriteElementString("JSDW_LXDH", dr["JSDW_LXDH"].ToString());
                // The builder's identification fields come from global enterprise info, not from
                // the row.
                xmlTextWriter.WriteElementString("SGDW_NSRSBH", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH);
                xmlTextWriter.WriteElementString("SGDW_NSRMC", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC);
                xmlTextWriter.WriteElementString("SGDW_LXR", dr["SGDW_LXR"].ToString());
                xmlTextWriter.WriteElementString("SGDW_LXDH", dr["SGDW_LXDH"].ToString());
                xmlTextWriter.WriteElementString("SGXKZFZJG", dr["SGXKZFZJG"].ToString());
                xmlTextWriter.WriteElementString("SGXKZHM", dr["SGXKZHM"].ToString());
                xmlTextWriter.WriteElementString("LRR_MC", dr["LRR_MC"].ToString());
                xmlTextWriter.WriteElementString("LRRQ", string.IsNullOrEmpty(dr["LRRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["LRRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("XGR_MC", dr["XGR_MC"].ToString());
                xmlTextWriter.WriteElementString("XGRQ", string.IsNullOrEmpty(dr["XGRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["XGRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("ZFR_MC", dr["ZFR_MC"].ToString());
                xmlTextWriter.WriteElementString("ZFRQ", string.IsNullOrEmpty(dr["ZFRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["ZFRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JSR_MC", dr["JSR_MC"].ToString());
                xmlTextWriter.WriteElementString("JSRQ", string.IsNullOrEmpty(dr["JSRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["JSRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("ZXR_MC", dr["ZXR_MC"].ToString());
                xmlTextWriter.WriteElementString("ZXRQ", string.IsNullOrEmpty(dr["ZXRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["ZXRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("BZ", dr["BZ"].ToString());

                // The first call closes JAXMXX and the second closes IN. This pairing must match
                // the two start calls above, or the UP and DL sections would be nested inside IN.
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                #endregion
            }

            if (upDs != null)
            {
                #region 建安项目信息update
                xmlTextWriter.WriteStartElement("UP");//写文件提交给税局的数据，根节点是<UP>
                // Same single-row rule as the add section.
                DataRow dr = upDs.Tables[0].Rows[0];
                xmlTextWriter.WriteStartElement("JAXMXX");

                xmlTextWriter.WriteElementString("XMDJFS", dr["XMDJFS"].ToString());
                // Unlike the add section, the update section must name the existing project by its
                // code.
                xmlTextWriter.WriteElementString("XMBM", dr["XMBM"].ToString());
                xmlTextWriter.WriteElementString("SJXMBM", dr["SJXMBM"].ToString());
                xmlTextWriter.WriteElementString("GCXMMC", dr["GCXMMC"].ToString());
                xmlTextWriter.WriteElementString("GCXMDZ", dr["GCXMDZ"].ToString());
                xmlTextWriter.WriteElementString("KGSJ", string.IsNullOrEmpty(dr["KGSJ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["KGSJ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JGSJ", string.IsNullOrEmpty(dr["JGSJ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["JGSJ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("XMHTJE", dr["XMHTJE"].ToString());
                xmlTextWriter.WriteElementString("ZYHTJE", dr["ZYHTJE"].ToString());
                xmlTextWriter.WriteElementString("ZDKKJJE", dr["ZDKKJJE"].ToString());
                xmlTextWriter.WriteElementString("JZMJ", dr["JZMJ"].ToString());
                xmlTextWriter.WriteElementString("CJFS_DM", dr["CJFS_DM"].ToString());
                xmlTextWriter.WriteElementString("TSXMBZ", dr["TSXMBZ"].ToString());
                xmlTextWriter.WriteElementString("TSXM_DM", dr["TSXM_DM"].ToString());
                // The same column-to-element mapping as the add section.
                xmlTextWriter.WriteElementString("XMZT_DM", dr["XMZT_BZ"].ToString());
                xmlTextWriter.WriteElementString("HTBH", dr["HTBH"].ToString());
                xmlTextWriter.WriteElementString("HTQDRQ", string.IsNullOrEmpty(dr["HTQDRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["HTQDRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JSDW_NSRSBH", dr["JSDW_NSRSBH"].ToString());
                xmlTextWriter.WriteElementString("JSDW_MC", dr["JSDW_MC"].ToString());
                xmlTextWriter.WriteElementString("JSDW_LXR", dr["JSDW_LXR"].ToString());
                xmlTextWriter.WriteElementString("JSDW_LXDH", dr["JSDW_LXDH"].ToString());
                xmlTextWriter.WriteElementString("SGDW_NSRSBH", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH);
                xmlTextWriter.WriteElementString("SGDW_NSRMC", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC);
                xmlTextWriter.WriteElementString("SGDW_LXR", dr["SGDW_LXR"].ToString());
                xmlTextWriter.WriteElementString("SGDW_LXDH", dr["SGDW_LXDH"].ToString());
                xmlTextWriter.WriteElementString("SGXKZFZJG", dr["SGXKZFZJG"].ToString());
                xmlTextWriter.WriteElementString("SGXKZHM", dr["SGXKZHM"].ToString());
                xmlTextWriter.WriteElementString("LRR_MC", dr["LRR_MC"].ToString());
                xmlTextWriter.WriteElementString("LRRQ", string.IsNullOrEmpty(dr["LRRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["LRRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("XGR_MC", dr["XGR_MC"].ToString());
                xmlTextWriter.WriteElementString("XGRQ", string.IsNullOrEmpty(dr["XGRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["XGRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("ZFR_MC", dr["ZFR_MC"].ToString());
                xmlTextWriter.WriteElementString("ZFRQ", string.IsNullOrEmpty(dr["ZFRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["ZFRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("JSR_MC", dr["JSR_MC"].ToString());
                xmlTextWriter.WriteElementString("JSRQ", string.IsNullOrEmpty(dr["JSRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["JSRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("ZXR_MC", dr["ZXR_MC"].ToString());
                xmlTextWriter.WriteElementString("ZXRQ", string.IsNullOrEmpty(dr["ZXRQ"].ToString()) ? string.Empty : Convert.ToDateTime(dr["ZXRQ"].ToString()).ToString("yyyy-MM-dd"));
                xmlTextWriter.WriteElementString("BZ", dr["BZ"].ToString());

                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                #endregion
            }
            // A delete needs only the project code. A null or empty code skips the section.
            if (!string.IsNullOrEmpty(xmbm))
            {
                #region 建安项目信息delete
                xmlTextWriter.WriteStartElement("DL");//写文件提交给税局的数据，根节点是<DL>
                xmlTextWriter.WriteStartElement("JAXMXX");

                xmlTextWriter.WriteElementString("XMBM", xmbm);
               

                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                #endregion
            }
            // Closes taxXML. Every operation section has already been closed, so this is the last
            // end tag.
            xmlTextWriter.WriteEndElement();//根标记

            // Flushing first puts every buffered element into the stream before its bytes are
            // copied.
            xmlTextWriter.Flush();
            byte[] buffer = ms.ToArray();

            //关闭
            xmlTextWriter.Close();
            #endregion

            // This string is decoded only for logging. The request itself is the raw byte array.
            string reportStr = System.Text.Encoding.GetEncoding("gb2312").GetString(buffer);

            IOService.WriteXmlLog(string.Format("{0}   建安项目信息请求业务报文:\r\n{1}", DateTime.Now, reportStr));

            List<BasPostMeta.subPackageType> pt = new List<BasPostMeta.subPackageType>();
            BasPostMeta.subPackageType p1 = new BasPostMeta.subPackageType();
            // One sub-package with id 1 holds the whole request.
            p1.id = 1;
            p1.plaintext = buffer;
            pt.Add(p1);
            return pt.ToArray();
        }
        /// <summary>
        /// 处理业务数据返回结果
        /// </summary>
        /// <param name="bizdata"></param>
        /// <param name="param"></param>
        public override void BizProc(object bizdata, object param)
        {
            // bizdata must be a byte array, or the cast throws. It is decoded as gb2312 to match
            // the encoding of the request.
            string reportStr = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   建安信息返回业务报文:\r\n{1}", DateTime.Now, reportStr));

            System.Data.DataSet dscode = OrgPackService.DefaultSubPackBO.GetResponseDS(reportStr, "taxXML");
            // Only the first row's RtnCode is read. "99" records the message and fails, leaving
            // errcode unchanged. "10" fails and sets errcode to "10".
            if (dscode.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
            {
                string msg = dscode.Tables[0].Rows[0]["RtnMsg"].ToString();
                base.error = msg;
                rtnstate = false;
            }
            else if (dscode.Tables[0].Rows[0]["RtnCode"].ToString().Equals("10"))
            {
                string msg = dscode.Tables[0].Rows[0]["RtnMsg"].ToString();
                base.error = msg;
                errcode = "10";
                rtnstate = false;
            }
            else
            {
                // "20" records the message and marks success. For every other code, rtnstate is
                // left as it was.
                if (dscode.Tables[0].Rows[0]["RtnCode"].ToString().Equals("20"))
                {
                    string msg = dscode.Tables[0].Rows[0]["RtnMsg"].ToString();
                    base.error = msg;
                    errcode = "20";
                    rtnstate = true;
                }
                // For every code except "99" and "10", errcode becomes the raw RtnCode, so "20"
                // stays "20" and, say, "00" becomes "00".
                errcode = dscode.Tables[0].Rows[0]["RtnCode"].ToString();

                DataSet dretxt = OrgPackService.DefaultSubPackBO.GetResponseDS(reportStr, "AttachMsg");
                // If the reply has no AttachMsg, xmbm keeps its previous value.
                if (dretxt == null) return;
                xmbm = dretxt.Tables[0].Rows[0]["XMBM"].ToString();
            }
        }
        /// <summary>
        /// Starts empty and is set only by BizProc on a reply that is neither "99" nor "10" and
        /// that carries AttachMsg.
        /// </summary>
        private string xmbm = string.Empty;
        /// <summary>
        /// Returns the project code captured by BizProc, boxed as an object. It is an empty string
        /// if BizProc never found one.
        /// </summary>
        public object GetAddtionState()
        {
            return xmbm;
        }
    }
}
