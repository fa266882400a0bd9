/*
 * Asks the server to generate a check-or-cancel transfer slip for a range of invoice numbers and
 * stores the returned summaries locally. BDBox records the slip type in the static cddlx and sends
 * one QUERY item. BizProc parses each YJXX entry and turns its MX detail into IEDP_FP_YJHZFPMX
 * rows through AssemblyMX. It also builds a matching IEDP_FP_YJHZXX row, stamps the HZBH value
 * onto issued-invoice and stock rows in the range, and saves it all with one UpdateDataComplix
 * call. GetAddtionState afterwards returns the parsed summaries with a ZTDM status of "00".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using OrgPackService;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;

namespace PeldaLin.IEDP.FPManagement
{
    public class FpscyjhzcddServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Holds a copy of the parsed YJXX table taken before the MX text is filled in; it is null
        /// until BizProc succeeds.
        /// </summary>
        private DataSet dsYJHZ = null;
        /// <summary>
        /// This field is static, so every instance shares it. BDBox sets it and BizProc writes it
        /// into each summary row, so the value stored is the slip type from the latest BDBox call.
        /// </summary>
        public static string cddlx = string.Empty;     //传递单类型
        public FpscyjhzcddServerPackBO()
        {
        }
        /// <summary>
        /// 发票生成验旧缴销传递单接口
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public override BasPostMeta.subPackageType[] BDBox(object Param)
        {
            // Expects strings in this order: invoice code, start number, end number, slip type and,
            // optionally, start date and end date (FPYJHZXX sends the first four).
            List<string> objParameter = (List<string>)Param;
            // Saved here so that BizProc can write it to the CDDLX column later; the same value is
            // also sent as YJLX.
            cddlx = objParameter[3];
            MemoryStream mstream = new MemoryStream( );
            XmlWriterSettings xmlsettings = new XmlWriterSettings();
            xmlsettings.CloseOutput = true;
            xmlsettings.Encoding = Encoding.GetEncoding("gb2312");
            xmlsettings.Indent = true;
            xmlsettings.IndentChars = "	";
            xmlsettings.NewLineOnAttributes = true;
            XmlTextWriter xmlWriter = new XmlTextWriter(mstream, System.Text.Encoding.GetEncoding("gb2312"));
            xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xmlWriter.WriteStartElement("taxXML");
            xmlWriter.WriteStartElement("QUERY");
            xmlWriter.WriteStartElement("item");
            xmlWriter.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            xmlWriter.WriteElementString("FP_DM", objParameter[0]);
            xmlWriter.WriteElementString("FPQH", objParameter[1]);
            xmlWriter.WriteElementString("FPZH", objParameter[2]);
            xmlWriter.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);
            xmlWriter.WriteElementString("YJLX", objParameter[3]);
            // Dates are optional: with only four items, both date tags are written empty.
            xmlWriter.WriteElementString("SCRQQ", objParameter.Count > 4 ? objParameter[4] : "");
            xmlWriter.WriteElementString("SCRQZ", objParameter.Count > 5 ? objParameter[5] : "");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            byte[] buf = mstream.ToArray();
            xmlWriter.Close();
            string bizdata = Encoding.GetEncoding("gb2312").GetString(buf);
            IOService.WriteXmlLog(string.Format("{0}   发票生成验旧缴销传递单请求业务报文:\r\n{1}", DateTime.Now, bizdata));
            List<BasPostMeta.subPackageType> subPackageList = new List<BasPostMeta.subPackageType>();
            BasPostMeta.subPackageType subPackage = new BasPostMeta.subPackageType();
            subPackage.id = 1;
            subPackage.plaintext = buf;
            subPackageList.Add(subPackage);
            return subPackageList.ToArray();
        }
        /// <summary>
        /// 发票生成验旧缴销传递单接口处理函数
        /// </summary>
        /// <param name="bizdata"></param>
        /// <param name="param"></param>
        public override void BizProc(object bizdata, object param)
        {
            string content = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   发票生成验旧缴销传递单返回业务报文:\r\n{1}", DateTime.Now, content));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);
            XmlNode xmlRtn = doc.SelectSingleNode("taxXML/RtnCode");
            // On any code but "00" the server's own message is not used; a fixed message and
            // errcode "-3" are set instead.
            if (!xmlRtn.InnerText.ToString().Equals("00"))
            {
                error = "没有得到返回的验旧缴销清单数据！";
                errcode = "-3";
                rtnstate = false;
            }
            else
            {
                #region 传入：去掉MX节点中CDATA

                // MX children are emptied here so GetResponseDS sees them as empty elements when
                // it splits YJXX into tables; their content is read again from a fresh copy of the
                // reply below.
                XmlNodeList ylxxNodes = doc.SelectSingleNode("taxXML/YJXX").ChildNodes;
                foreach (XmlNode xn in ylxxNodes)
                {
                    foreach (var i in xn.ChildNodes)
                    {
                        var childNode = (XmlNode)i;
                        if (childNode.Name.ToString().Equals("MX"))
                        {
                            childNode.RemoveAll();
                        }
                    }
                }
                string xmlstr = doc.OuterXml;

                #endregion

                #region 分解数据集

                DataSet ds = GetResponseDS(xmlstr, "YJXX");//分解数据集
                // The copy is taken before MX is filled in below, so dsYJHZ keeps the emptied MX
                // values.
                dsYJHZ = ds.Copy();

                #endregion

                #region 单独获取MX数据存储，用于GETSTATE组件获取状态返回
                // Reloading the untouched reply recovers the MX subtrees removed above.
                XmlDocument doc1 = new XmlDocument();
                doc1.LoadXml(content);
                XmlNodeList ylxxNodes1 = doc1.SelectSingleNode("taxXML/YJXX").ChildNodes;
                // Pairs the i-th YJXX child with row i of the parsed table, so the reply's entries
                // and the table rows must match in order and count.
                for (int i = 0; i < ylxxNodes1.Count; i++)
                {
                    foreach (var dz in ylxxNodes1[i].ChildNodes)
                    {
                        var childNode = (XmlNode)dz;
                        if (childNode.Name.ToString().Equals("MX"))
                        {
                            // Stores the whole MX element as XML text, which is parsed again
                            // section by section in the loop below.
                            ds.Tables[0].Rows[i]["MX"] = childNode.OuterXml;
                        }
                    }
                }

                #endregion
                if (ds == null)
                {
                    error = "没有得到返回的验旧缴销清单数据！";
                    errcode = "-3";
                    rtnstate = false;
                }
                else
                {

                    DataProviderService ObjService = Singleton<DataProviderService>.Instance;
                    // The where 1=2 filter returns no rows, which gives empty tables with the
                    // target schemas for the new rows. This local dsYJHZ is separate from the
                    // field of the same name.
                    DataSet dsYJHZ = ObjService.QueryData("select * from IEDP_FP_YJHZXX where 1=2");
                    DataSet dsYJMX = ObjService.QueryData("select * from IEDP_FP_YJHZFPMX where 1=2");
                    List<Object> objList = new List<object>();
                    string sql = string.Empty;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = dsYJHZ.Tables[0].NewRow();
                        DataRow drtemp = ds.Tables[0].Rows[i];
                        string dtstr = drtemp["MX"].ToString();
                        #region 解析XML并赋值
                        //正常开具订单 00
                        DataSet dszckj = DefaultSubPackBO.GetResponseDS(dtstr, "ZCKJ");
                        // Detail rows are copied only when the section's first parsed table has an
                        // FPQH column; the KJLX code passed along (00 to 03) marks which section a
                        // detail row came from.
                        if (dszckj.Tables[0].Columns.Contains("FPQH"))//如果包含该结点，表示有明细
                        {
                            dsYJMX = AssemblyMX(dsYJMX, dszckj, drtemp, "00");
                        }

                        //失控作废明细 01
                        DataSet dszfff = DefaultSubPackBO.GetResponseDS(dtstr, "ZFFP");
                        if (dszfff.Tables[0].Columns.Contains("FPQH"))//如果包含该结点，表示有明细
                        {
                            dsYJMX = AssemblyMX(dsYJMX, dszfff, drtemp, "01");
                        }

                        //红字作废 02
                        DataSet dshzff = DefaultSubPackBO.GetResponseDS(dtstr, "HZFP");
                        if (dshzff.Tables[0].Columns.Contains("FPQH"))//如果包含该结点，表示有明细
                        {
                            dsYJMX = AssemblyMX(dsYJMX, dshzff, drtemp, "02");
                        }

                        //空白剩余作废 03
                        DataSet dskbzf = DefaultSubPackBO.GetResponseDS(dtstr, "KBJJZF");
                        // This section is tested only for null; AssemblyMX itself returns early on
                        // an empty first table.
                        if (dskbzf != null)
                        {
                            dsYJMX = AssemblyMX(dsYJMX, dskbzf, drtemp, "03");
                        }

                        #endregion

                        #region 修改库存表并赋值验旧表

                        dr["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                        dr["HZBH"] = drtemp["HZBH"];
                        dr["FP_DM"] = drtemp["FP_DM"];
                        dr["FPQH"] = drtemp["FPQH"];
                        dr["FPZH"] = drtemp["FPZH"];
                        dr["KPRQ_Q"] = drtemp["KPRQ_Q"];
                        dr["KPRQ_Z"] = drtemp["KPRQ_Z"];
                        // Each count, amount and tax field that comes back as empty text is stored
                        // as 0. For example, ZCKJ_FS "" becomes 0, while "12" is copied unchanged.
                        dr["ZCKJ_FS"] = string.IsNullOrEmpty(drtemp["ZCKJ_FS"].ToString()) ? 0 : drtemp["ZCKJ_FS"];
                        dr["ZCKJ_JE"] = string.IsNullOrEmpty(drtemp["ZCKJ_JE"].ToString()) ? 0 : drtemp["ZCKJ_JE"];
                        dr["ZCKJ_SE"] = string.IsNullOrEmpty(drtemp["ZCKJ_SE"].ToString()) ? 0 : drtemp["ZCKJ_SE"];
                        dr["TKZF_FS"] = string.IsNullOrEmpty(drtemp["TKZF_FS"].ToString()) ? 0 : drtemp["TKZF_FS"];
                        dr["TKZF_JE"] = string.IsNullOrEmpty(drtemp["TKZF_JE"].ToString()) ? 0 : drtemp["TKZF_JE"];
                        dr["TKZF_SE"] = string.IsNullOrEmpty(drtemp["TKZF_SE"].ToString()) ? 0 : drtemp["TKZF_SE"];
                        dr["HZFP_FS"] = string.IsNullOrEmpty(drtemp["HZFP_FS"].ToString()) ? 0 : drtemp["HZFP_FS"];
                        dr["HZFP_JE"] = string.IsNullOrEmpty(drtemp["HZFP_JE"].ToString()) ? 0 : drtemp["HZFP_JE"];
                        dr["HZFP_SE"] = string.IsNullOrEmpty(drtemp["HZFP_SE"].ToString()) ? 0 : drtemp["HZFP_SE"];
                        dr["JJFP_FS"] = string.IsNullOrEmpty(drtemp["JJFP_FS"].ToString()) ? 0 : drtemp["JJFP_FS"];
                        dr["JJFP_JE"] = string.IsNullOrEmpty(drtemp["JJFP_JE"].ToString()) ? 0 : drtemp["JJFP_JE"];
                        dr["JJFP_SE"] = string.IsNullOrEmpty(drtemp["JJFP_SE"].ToString()) ? 0 : drtemp["JJFP_SE"];
                        dr["HJ_FS"] = string.IsNullOrEmpty(drtemp["HJ_FS"].ToString()) ? 0 : drtemp["HJ_FS"];
                        dr["HJ_JE"] = string.IsNullOrEmpty(drtemp["HJ_JE"].ToString()) ? 0 : drtemp["HJ_JE"];
                        dr["HJ_SE"] = string.IsNullOrEmpty(drtemp["HJ_SE"].ToString()) ? 0 : drtemp["HJ_SE"];
                        dr["SCBZ"] = "false";
                        dr["ZTDM"] = "00";//操作成功
                        dr["CDDLX"] = cddlx;
                        dr["LRRQ"] = DateTime.Now;
                        dsYJHZ.Tables[0].Rows.Add(dr);

                        // Marks issued invoices whose FPHM lies between FPQH and FPZH. The bounds
                        // are compared as quoted text, which matches numeric order only for
                        // numbers of equal length.
                        sql = "update IEDP_FP_KJXX set HZBH='" + SqlText(drtemp["HZBH"]) + "' where  NSRDZDAH='" + SqlText(EnterpriseInfo.CurrentNSRDZDAH) + "' and SCZT=1 and ('" + SqlText(drtemp["FPQH"]) + "'<= FPHM and FPHM <= '" + SqlText(drtemp["FPZH"]) + "')";//标记已开票发票
                        objList.Add(sql);
                        // This condition takes only stock rolls that lie wholly inside the range:
                        // the roll must start at or after FPQH and end at or before FPZH.
                        sql = "update IEDP_FP_HXKC set HZBH='" + SqlText(drtemp["HZBH"]) + "' where  NSRDZDAH='" + SqlText(EnterpriseInfo.CurrentNSRDZDAH) + "' and SCZT=1 and ('" + SqlText(drtemp["FPQH"]) + "'<= FPQH and FPZH <= '" + SqlText(drtemp["FPZH"]) + "')";  //标记号卷库存
                        objList.Add(sql);
                        // These are added inside the loop, so for each summary row the list gets
                        // its two statements followed by another reference to the same two data
                        // sets.
                        objList.Add(dsYJHZ);
                        objList.Add(dsYJMX);

                        #endregion
                    }
                    // The table names are given in the same order, summary first, as the data sets
                    // added to objList.
                    if (!ObjService.UpdateDataComplix(objList, new string[] { "IEDP_FP_YJHZXX", "IEDP_FP_YJHZFPMX" }))
                    {
                        LogService.WriteLog(LogType.Info, "生成验旧或缴销传递单失败！");
                        error = "插入验旧汇总表和验旧汇总发票明细表失败！";
                        errcode = "-3";
                        rtnstate = false;
                    }
                    else
                    {
                        LogService.WriteLog(LogType.Info, "生成验旧或缴销传递单成功！");
                    }
                }
            }
        }
        /// <summary>
        /// 包装验旧明细表数据集
        /// </summary>
        /// <param name="dsYJMX"></param>
        /// <param name="ds"></param>
        /// <param name="dr"></param>
        public DataSet AssemblyMX(DataSet dsYJMX, DataSet ds, DataRow dr, string kjlxdm)
        {
            // A null data set or an empty first table adds nothing and returns dsYJMX unchanged.
            if (ds == null || ds.Tables[0].Rows.Count == 0) return dsYJMX;
            foreach (DataRow drnew in ds.Tables[0].Rows)
            {
                // Every detail row takes HZBH and FP_DM from the parent summary row dr and takes
                // its own range from the section row.
                DataRow drMX = dsYJMX.Tables[0].NewRow();
                drMX["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                drMX["HZBH"] = dr["HZBH"];
                drMX["FP_DM"] = dr["FP_DM"];
                drMX["KJLX"] = kjlxdm;
                drMX["FPQH"] = drnew["FPQH"];
                drMX["FPZH"] = drnew["FPZH"];
                if (kjlxdm.Equals("03"))
                {
                    // For code "03" the count is derived from the range, counting both ends: FPQH
                    // "00000101" and FPZH "00000150" give 150 - 101 + 1 = 50, and JE is fixed at
                    // 0.
                    uint fs = Convert.ToUInt32(drnew["FPZH"].ToString()) - Convert.ToUInt32(drnew["FPQH"].ToString()) + 1;
                    drMX["FS"] = fs;
                    drMX["JE"] = 0;
                }
                else
                {
                    // Other sections copy the count and amount given by the server.
                    drMX["FS"] = drnew["FS"];
                    drMX["JE"] = drnew["JE"];
                }
                dsYJMX.Tables[0].Rows.Add(drMX);
            }
            return dsYJMX;
        }
        /// <summary>
        /// 获取附属信息状态
        /// </summary>
        /// <returns></returns>
        public object GetAddtionState()
        {
            // Needs a successful BizProc first, since dsYJHZ is null before that. A second call on
            // the same data set throws, because the ZTDM column already exists.
            dsYJHZ.Tables[0].Columns.Add("ZTDM", Type.GetType("System.String"));
            for (int i = 0; i < dsYJHZ.Tables[0].Rows.Count; i++)
            {
                dsYJHZ.Tables[0].Rows[i]["ZTDM"] = "00";
            }
            return dsYJHZ;
        }
        /// <summary>
        /// SQL文本转义
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles single quotes so a value like a'b becomes a''b inside a quoted SQL literal;
            // null becomes an empty string.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }

}
