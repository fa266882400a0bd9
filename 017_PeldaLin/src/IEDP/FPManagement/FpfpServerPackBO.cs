/*
 * Builds gb2312-encoded XML requests for four server exchanges and reads their replies: an
 * allocation request built from a DataSet of invoice ranges, an invoice-issuing request, a project
 * query and a contract query. Each class overrides BDBox to turn its caller's parameter into one
 * subPackageType with id 1 whose plaintext holds the request bytes. Each class also overrides
 * BDBox's partner, BizProc, which decodes the reply bytes as gb2312, logs them and reads them
 * through DefaultSubPackBO.GetResponseDS. A rejected reply is reported through the inherited
 * error, errcode and rtnstate members, not by throwing. Two classes also implement
 * IGetStateEntend, so what BizProc extracted can be read back afterwards through GetAddtionState;
 * BizProc must therefore run first.
 */
using System;
using System.IO;
using System.Xml;
using PeldaLin.IEDP.GlobalInfo;
using OrgPackService;
using BasPostMeta;
using System.Collections.Generic;
using System.Data;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using System.Text;
using System.Data.SQLite;

namespace PeldaLin.IEDP.FPManagement
{  
    /// <summary>
    /// 获取发票业务服务端解释器
    /// </summary>
    public class FpfpServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Xml形成处理
        /// </summary>
        /// <param name="Param">用户传入参数</param>
        /// <returns>返回SubPackBean对象数组</returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a DataSet whose first table has at least one row, since an empty table
            // makes Rows[0] throw. The FROMS and TOS of the first row alone fill the LY and MB
            // header elements, while every row becomes one item under FPXX.
            DataSet paramds = (DataSet)Param;
            MemoryStream mstream = new MemoryStream();
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;       //设置缩进
            setting.IndentChars = "	";    //自定义替换的Tab格式
            setting.NewLineOnAttributes = true;

            // The writer emits gb2312 bytes into the memory stream, which is the same encoding
            // later used to turn them back into text for the log.
            XmlTextWriter writer = new XmlTextWriter(mstream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");//指定xml版本

            //写入根节点       
            writer.WriteStartElement("taxXML");   //taxXML标记为根元素
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("CZR_DM", SysInfo.CurrentOperatorID);
            writer.WriteElementString("LY", paramds.Tables[0].Rows[0]["FROMS"].ToString());
            writer.WriteElementString("MB", paramds.Tables[0].Rows[0]["TOS"].ToString());

            writer.WriteStartElement("FPXX");

            for (int i = 0; i < paramds.Tables[0].Rows.Count; i++)
            {
                DataRow row = paramds.Tables[0].Rows[i];
                writer.WriteStartElement("item");
                writer.WriteElementString("SWJGLX", row["SWJGLX"].ToString());
                writer.WriteElementString("FPZL_DM", row["FPZL_DM"].ToString());
                writer.WriteElementString("FP_DM", row["FP_DM"].ToString());
                writer.WriteElementString("FPQH", row["FPQH"].ToString());
                writer.WriteElementString("FPZH", row["FPZH"].ToString());
                writer.WriteElementString("FS", row["FS"].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            //写入根结点的结束标记－可以不写</taxXML>，调用Close会自动执行
            writer.WriteEndElement();
            // Flush moves any output still buffered in the writer into the memory stream so that
            // ToArray copies the whole document; the writer is closed only after the copy.
            writer.Flush();

            //获取抓乳字串
            byte[] _content = mstream.ToArray();
            writer.Close();
            string content = Encoding.GetEncoding("gb2312").GetString(_content);
            IOService.WriteXmlLog(string.Format("{0}   库存分配业务报文:\r\n{1}", DateTime.Now, content));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType bean = new subPackageType();
            bean.id = 1;
            // The bytes sent are the ones the writer produced, not a re-encoding of the logged
            // string.
            bean.plaintext = _content;
            list.Add(bean);
            return list.ToArray();
        }

        /// <summary>
        /// 服务端返回 处理
        /// </summary>
        /// <param name="bizdata">业务数据</param>
        public override void BizProc(object bizdata, object param)
        {
            //获取业务之后套包解释器并处理
            string _bizbm = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   库存分配返回业务报文:\r\n{1}", DateTime.Now, _bizbm));
            
            //处理响应编码内容
            DataSet dsReceive = DefaultSubPackBO.GetResponseDS(_bizbm, "taxXML");//业务返回内容
            // Any RtnCode other than the exact text "00", including an empty one, counts as a
            // rejection: the reply's RtnMsg becomes the error text and errcode is set to "-3".
            if (!dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                //返回失败
                string _rtnMsg = dsReceive.Tables[0].Rows[0]["RtnMsg"].ToString();
                this.error = _rtnMsg;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }

    /// <summary>
    /// 获取发票业务服务端解释器
    /// </summary>
    public class FpkjServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        private DataProviderService dps = new DataProviderService();
        //扩展信息
        string[] xx = new string[2];

        /// <summary>
        /// Xml形成处理
        /// </summary>
        /// <param name="Param">用户传入参数</param>
        /// <returns>返回SubPackBean对象数组</returns>
        public override subPackageType[] BDBox(object Param)
        {
            string _mids = string.Empty;

            // Param is a list of string pairs. Element 0 is the id passed to FPManage, and element
            // 1 is the KJZT text placed into KJZTDM. Each pair becomes one item in the request, in
            // list order, and an empty list yields an empty KJXX element.
            List<string[]> idlist = (List<string[]>)Param;
            for (int j = 0; j < idlist.Count; j++)
            {
                string _m = string.Empty;
                string _fpid = idlist[j][0].ToString();//发票编码（打印信息）
                string _kjzt = idlist[j][1].ToString();

                //拼接仅用于开具时使用的字段。票种
                string _kjxx = FPManage.GetKJXX(_fpid);//开具信息
                DataSet fpds = FPManage.GetFPXX(_fpid);//发票信息			
                // _fp starts empty for each id but gathers every row of that invoice's first
                // table, so several rows produce one flat run of elements, each row followed by
                // its own KPF_SBH, KPYID, DZBSM and QD_DM group.
                string _fp = string.Empty;
                // Every column of each row becomes an element named after the column; values are
                // XML-escaped before they are concatenated.
                for (int i = 0; i < fpds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = fpds.Tables[0].Rows[i];
                    DataColumnCollection coll = fpds.Tables[0].Columns;
                    for (int k = 0; k < coll.Count; k++)
                    {
                        string _name = coll[k].ToString();
                        if (_name.Equals("KPRQ"))//开票日期，输出格式：yyyy-MM-dd
                        {
                            // KPRQ goes through DateTime.Parse, so a value that does not parse
                            // throws. It is written as its yyyy-MM-dd part only, and unlike the
                            // other columns it is not escaped.
                            _fp += "<" + _name + ">" + DateTime.Parse(row[_name].ToString()).ToString("yyyy-MM-dd") + "</" + _name + ">";
                        }
                        else
                        {
                            _fp += "<" + _name + ">" + System.Security.SecurityElement.Escape(row[_name].ToString()) + "</" + _name + ">";
                        }
                    }

                    // GetDZBSM is called once for each row, and its result goes into that row's
                    // DZBSM element.
                    string _dzbsm = FPManage.GetDZBSM();
                    // Boolean columns render as False and True through ToString and become N and Y
                    // here. The replacement runs over the whole accumulated string, so the same
                    // text inside any other name or value is changed as well.
                    _fp = _fp.Replace("False", "N");
                    _fp = _fp.Replace("True", "Y");
                    _fp = _fp.Replace(" 0:00:00</KPRQ>", "</KPRQ>");

                    _fp = _fp + "<KPF_SBH>" + EnterpriseInfo.CurrentNSRSBH + "</KPF_SBH>"
                        + "<KPYID>" + SysInfo.CurrentOperatorID + "</KPYID>"
                        + "<DZBSM>" + _dzbsm + "</DZBSM>"
                        + "<QD_DM>40</QD_DM>";//渠道代码40：网络
                }

                XmlDocument doc = new XmlDocument();
                // _kjxx must be well-formed XML whose root element is KJXX; LoadXml throws
                // otherwise. KJZTDM is appended as the root's last child.
                doc.LoadXml(_kjxx);
                XmlNode head = doc.SelectSingleNode("KJXX");
                XmlElement kjztdm = doc.CreateElement("KJZTDM");
                kjztdm.InnerText = _kjzt;
                head.AppendChild(kjztdm);

                // Stripping the declaration and the KJXX tags leaves only the children. For
                // example, <KJXX><A>1</A></KJXX> with KJZT 2 becomes <A>1</A><KJZTDM>2</KJZTDM>.
                // The declaration is removed only if it matches the exact text below.
                _m = doc.OuterXml.ToString();
                _m = _m.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "");
                _m = _m.Replace("<KJXX>", "");
                _m = _m.Replace("</KJXX>", "");

                IOService.WriteXmlLog(string.Format("{0}   发票开具私有字段报文:\r\n{1}", DateTime.Now, _m));

                GZipEncode gziper = new GZipEncode();
                Base64Encode base64 = new Base64Encode();
                // The private fields are encoded to gb2312 bytes, compressed by GZipEncode and
                // then made text by Base64Encode, so PrivateXML carries them as one opaque string
                // instead of nested elements.
                string _privateXml = base64.Encode(gziper.Encode(Encoding.GetEncoding("gb2312").GetBytes(_m))).ToString();

                _mids += "<item>" + _fp + "<PrivateXML>" + _privateXml + "</PrivateXML></item>";
            }
            // The envelope is assembled by string concatenation, so _fp and _privateXml go in as
            // they are. Only the column values passed through Escape are XML-escaped.
            String content = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><taxXML><KJXX>" + _mids + "</KJXX></taxXML>";
            IOService.WriteXmlLog(string.Format("{0}   发票开具请求业务报文:\r\n{1}", DateTime.Now, content));
            // The logged text and the bytes sent come from the same string, encoded as gb2312.
            byte[] byteXml = System.Text.Encoding.GetEncoding("gb2312").GetBytes(content);
            //工具包组合
            List<subPackageType> list = new List<subPackageType>();
            subPackageType bean = new subPackageType();
            bean.id = 1;
            bean.plaintext = byteXml;
            list.Add(bean);
            return list.ToArray();
        }
        /// <summary>
        /// 服务端返回 处理
        /// </summary>
        /// <param name="bizdata">业务数据</param>
        public override void BizProc(object bizdata, object param)
        {
            // Any exception while decoding or reading the reply, such as a missing table, row or
            // column, is caught and reported with one generic message and rtnstate false. errcode
            // is not set on that path.
            try
            {
                //获取业务之后套包解释器并处理
                string _bizbm = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
                IOService.WriteXmlLog(string.Format("{0}   发票开具返回业务报文:\r\n{1}", DateTime.Now, _bizbm));
                DataSet dsReceive = DefaultSubPackBO.GetResponseDS(_bizbm, "taxXML");//业务返回内容

                // RtnCode is checked against three values in turn. "10" sets the message and
                // errcode "-3". "99" only logs the message and clears rtnstate, leaving error and
                // errcode as they were. "20" sets the message and errcode "-2". Each of these
                // returns before AttachMsg is read; any other code, "00" included, goes on to read
                // it.
                if (dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("10"))
                {
                    //返回10：调用链路成功，逻辑处理失败
                    string _rtnMsg = dsReceive.Tables[0].Rows[0]["RtnMsg"].ToString();
                    this.error = _rtnMsg;
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
                else if (dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("99"))
                {
                    //返回99/20：测试授信超限异常情况下的返回异常信息
                    string _rtnMsg = dsReceive.Tables[0].Rows[0]["RtnMsg"].ToString();
                    IOService.WriteErrorLog(string.Format("{0}：开具信息返回错误异常业务报文：\r\n{1}", DateTime.Now, _rtnMsg));
                    rtnstate = false;
                    return;
                }
                else if (dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("20"))
                {
                    //返回99/20：测试授信信息
                    string _rtnMsg = dsReceive.Tables[0].Rows[0]["RtnMsg"].ToString();
                    this.error = _rtnMsg;
                    errcode = "-2";
                    rtnstate = false;
                    return;
                }

                DataSet dsReceive_sec = DefaultSubPackBO.GetResponseDS(_bizbm, "AttachMsg");//获取返回的密码信息和设备唯一标识
                // When the reply has no AttachMsg, xx keeps its previous contents, which start as
                // two nulls.
                if (dsReceive_sec == null) return;

                // Only the first AttachMsg row is read: JMM goes into slot 0 and CXH into slot 1.
                xx[0] = dsReceive_sec.Tables[0].Rows[0]["JMM"].ToString();
                xx[1] = dsReceive_sec.Tables[0].Rows[0]["CXH"].ToString();
            }
            catch (Exception)
            {
                error = "解析运营商返回的报文信息出错";
                IOService.WriteErrorLog(string.Format("{0}：解析运营商返回的报文信息出错。\r\n", DateTime.Now));
                rtnstate = false;
            }
        }
        #region IGetStateEntend 成员

        /// <summary>
        /// Returns the two-slot xx field itself, not a copy, so the caller sees what the last
        /// BizProc stored and shares the same array with this instance.
        /// </summary>
        public object GetAddtionState()
        {
            return xx;
        }

        #endregion
    }

    /// <summary>
    /// 获取建安项目信息服务端解释器
    /// </summary>
    public class JAXmxxHqServerPackBO : DefaultSubPackBO, IGetStateEntend
    {
        /// <summary>
        /// Filled only by a reply whose RtnCode is "00", with whatever GetResponseDS gives for
        /// JAXMXX. A rejected reply leaves the earlier value in place.
        /// </summary>
        private DataSet dsXm = null;

        /// <summary>
        /// Xml形成处理
        /// </summary>
        /// <param name="Param">用户传入参数</param>
        /// <returns>返回SubPackBean对象数组</returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a string, which is sent as XMBM; any other type makes the cast throw.
            string xmbm = (string)Param;
            MemoryStream mstream = new MemoryStream();
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;       //设置缩进
            setting.IndentChars = "	";    //自定义替换的Tab格式
            setting.NewLineOnAttributes = true;

            XmlTextWriter writer = new XmlTextWriter(mstream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");//指定xml版本

            //写入根节点       
            writer.WriteStartElement("taxXML");   //taxXML标记为根元素
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("XMBM", xmbm);

            //写入根结点的结束标记－可以不写</taxXML>，调用Close会自动执行
            writer.WriteEndElement();
            writer.Flush();

            //获取抓乳字串
            byte[] _content = mstream.ToArray();
            writer.Close();
            string content = Encoding.GetEncoding("gb2312").GetString(_content);
            IOService.WriteXmlLog(string.Format("{0}   建安项目信息查询请求业务报文:\r\n{1}", DateTime.Now, content));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType bean = new subPackageType();
            bean.id = 1;
            bean.plaintext = _content;
            list.Add(bean);
            return list.ToArray();
        }

        /// <summary>
        /// 服务端返回 处理
        /// </summary>
        /// <param name="bizdata">业务数据</param>
        public override void BizProc(object bizdata, object param)
        {
            //获取业务之后套包解释器并处理
            string _bizbm = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   建安项目信息查询返回业务报文:\r\n{1}", DateTime.Now, _bizbm));
            
            //处理响应编码内容
            DataSet dsReceive = DefaultSubPackBO.GetResponseDS(_bizbm, "taxXML");//业务返回内容

            // A code other than "00" keeps RtnMsg as the error text but leaves errcode unchanged,
            // and dsXm is not touched.
            if (!dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                //返回失败 
                string _rtnMsg = dsReceive.Tables[0].Rows[0]["RtnMsg"].ToString();
                this.error = _rtnMsg;
                rtnstate = false;
            }
            else
            {
                dsXm = DefaultSubPackBO.GetResponseDS(_bizbm, "JAXMXX");
            }
        }

        #region IGetStateEntend 成员

        /// <summary>
        /// Returns the DataSet stored by the last accepted reply, or null before any such reply on
        /// this instance.
        /// </summary>
        public object GetAddtionState()
        {
            return dsXm;
        }

        #endregion
    }

    /// <summary>
    /// 获取合同信息服务端解释器
    /// </summary>
    public class HtxxcheckPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// The shared Singleton instance of DataProviderService runs the deletes and inserts below.
        /// </summary>
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// Xml形成处理
        /// </summary>
        /// <param name="Param">用户传入参数</param>
        /// <returns>返回SubPackBean对象数组</returns>
        public override subPackageType[] BDBox(object Param)
        {
            MemoryStream mstream = new MemoryStream();
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.CloseOutput = true;
            setting.Encoding = Encoding.GetEncoding("gb2312");
            setting.Indent = true;       //设置缩进
            setting.IndentChars = "	";    //自定义替换的Tab格式
            setting.NewLineOnAttributes = true;

            XmlTextWriter writer = new XmlTextWriter(mstream, Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");//指定xml版本

            //写入根节点       
            writer.WriteStartElement("taxXML");   //taxXML标记为根元素
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            //写入根结点的结束标记－可以不写</taxXML>，调用Close会自动执行
            writer.WriteEndElement();
            writer.Flush();

            //获取抓乳字串
            byte[] _content = mstream.ToArray();
            writer.Close();
            string content = Encoding.GetEncoding("gb2312").GetString(_content);
            IOService.WriteXmlLog(string.Format("{0}   合同信息查询请求业务报文:\r\n{1}", DateTime.Now, content));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType bean = new subPackageType();
            bean.id = 1;
            bean.plaintext = _content;
            list.Add(bean);
            return list.ToArray();
        }

        /// <summary>
        /// 服务端返回 处理
        /// </summary>
        /// <param name="bizdata">业务数据</param>
        public override void BizProc(object bizdata, object param)
        {
            //获取业务之后套包解释器并处理
            string _bizbm = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   合同信息查询返回业务报文:\r\n{1}", DateTime.Now, _bizbm));

            DataSet dsReceive_yyj = DefaultSubPackBO.GetResponseDS(_bizbm, "HTXX"); //如果没有返回节点，则返回空
            DataSet dsReceive = DefaultSubPackBO.GetResponseDS(_bizbm, "taxXML");   //业务返回内容

            // A successful reply with no contracts clears the taxpayer's contracts immediately.
            if (dsReceive.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00") && dsReceive_yyj == null)
            {
                dps.ExcuteCommandWithNonData("delete from IEDP_FP_HTWH where NSRDZDAH='" + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "'");
            }
            // Without an HTXX part nothing more happens, whatever RtnCode says. When HTXX is
            // present, RtnCode is not checked at all and the stored contracts are replaced.
            if (dsReceive_yyj == null) return;

            List<string> list = new List<string>();
            // The delete goes first in the same batch as the inserts, so the taxpayer's contracts
            // are replaced as a whole by the reply.
            string delsql = "delete from IEDP_FP_HTWH where NSRDZDAH='" + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            list.Add(delsql);

            //将xml表中对应节点重新覆盖
            for (int i = 0; i < dsReceive_yyj.Tables[0].Rows.Count; i++)
            {
                DataRow row = dsReceive_yyj.Tables[0].Rows[i];

                string _xyfldm = row["HYDM"].ToString();//行业分类代码
                string _htbh = row["HTBH"].ToString();	//合同编号
                string _htsm = row["HTSM"].ToString();	//合同说明	
                string _fkmc = row["FKFMC"].ToString();	//付款方名称
                string _fkdwsbh = row["FKFSBH"].ToString();//付款方纳税人识别号
                string _qysj = row["QYSJ"].ToString();	//签约时间
                string _htje = row["HTJE"].ToString();	//合同金额
                string _lysj = row["LYSJ"].ToString();	//录约时间
                string _bz = row["BZ"].ToString();	//备注
                string _xh = row["XH"].ToString();	//序号

                // YXBZ "N" maps to ZFBZ 1, and any other value, empty included, maps to 0; SCBZ is
                // always written as 1.
                int _yxbz = 0;//有效标志
                if (row["YXBZ"].ToString().Equals("N"))
                {
                    _yxbz = 1;
                }

                // Every text value passes through SqlValue before being quoted. The reply's FKFSBH
                // goes into FKDWSBH, FKFMC into FKDWMC and HYDM into HYFL_DM.
                delsql = "insert into IEDP_FP_HTWH (NSRDZDAH,HYFL_DM,HTBH,HTSM,FKDWSBH,FKDWMC,QYSJ,HTJE,LYSJ,ZFBZ,SCBZ,BZ,XH) VALUES('"
                    + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "','" + SqlValue(_xyfldm) + "','" + SqlValue(_htbh) + "','" + SqlValue(_htsm) + "','" + SqlValue(_fkdwsbh) + "','" + SqlValue(_fkmc) + "','"
                    + SqlValue(_qysj) + "','" + SqlValue(_htje) + "','" + SqlValue(_lysj) + "','" + _yxbz + "',1,'" + SqlValue(_bz) + "','" + SqlValue(_xh) + "')";
                list.Add(delsql);
            }

            // The whole batch, the delete first and then one insert per HTXX row, goes to
            // ExcuteCommandWithNonData as one array. A false result sets the save-failure message
            // with errcode "-3".
            if (!dps.ExcuteCommandWithNonData(list.ToArray()))
            {
                error = "保存失败！";
                errcode = "-3";
                rtnstate = false;
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, O'Neil becomes O''Neil. A null value is returned as null, which string
            // concatenation then writes as nothing.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
