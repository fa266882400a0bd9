/*
 * Asks the server for changes since the time stored in IEDP_SYSTEM_CS.HDTBSJ and applies the reply
 * to local tables. BDBox reads that time and sends it as SCTBSJ; BizProc decodes and logs the
 * reply and hands it to FphdSyn. FphdSyn reads HDXX by child position. It queues deletes and
 * inserts that rebuild IEDP_FP_HDXX and IEDP_DM_HY for each SWJGLX in the reply, merges the
 * reply's invoice-kind rows into a DataSet loaded from IEDP_FP_ZL, and queues the reply time as
 * the new HDTBSJ. All queued SQL strings and the DataSet go to UpdateDataComplix in a single call.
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
using System.Collections;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 核对结果查询认证后处理
    /// </summary>
    [BoService("WP03")]
    public class FphdServrPackBO : DefaultSubPackBO
    {
        private DataProviderService dps = new DataProviderService();

        /// <summary>
        /// Xml形成处理
        /// </summary>
        /// <param name="Param">用户传入参数</param>
        /// <returns>返回SubPackBean对象数组</returns>
        public override subPackageType[] BDBox(object Param)
        {
            string _qd = "";
            //上次同步截止时间
            DataSet ds = dps.QueryData("select HDTBSJ  from IEDP_SYSTEM_CS where HDTBSJ <> ''");

            // Only the first non-empty HDTBSJ row is used, and it is cast to DateTime, so the
            // column must hold a date value. FFF drops trailing zeros of the fraction, so .120
            // seconds are written as .12. With no such row, SCTBSJ is sent empty.
            if (ds.Tables[0].Rows.Count > 0)
                _qd = ((DateTime)ds.Tables[0].Rows[0]["HDTBSJ"]).ToString("yyyy-MM-dd HH:mm:ss.FFF");
            else
                _qd = string.Empty;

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
            writer.WriteElementString("SCTBSJ", _qd);//增量变化，截止时间			

            //写入根结点的结束标记－可以不写</taxXML>，调用Close会自动执行
            writer.WriteEndElement();
            writer.Flush();

            //获取抓乳字串
            byte[] _content = mstream.ToArray();
            writer.Close();
            string content = Encoding.GetEncoding("gb2312").GetString(_content);
            IOService.WriteXmlLog(string.Format("{0}   核定信息请求业务报文:\r\n{1}", DateTime.Now, content));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType bean = new subPackageType();
            bean.id = 1;
            bean.plaintext = _content;
            list.Add(bean);
            return list.ToArray();
        }

        /// <summary>
        /// 服务端返回
        /// </summary>
        /// <param name="bizdata">业务数据</param>
        public override void BizProc(object bizdata, object param)
        {
            //获取业务之后套包解释器并处理
            string _bizbm = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(string.Format("{0}   核定信息返回业务报文:\r\n{1}", DateTime.Now, _bizbm));

            FphdSyn(_bizbm);
        }

        /// <summary>
        /// 认证后处理方法  从返回的xml文件读取数据并进行同步 
        /// </summary>
        public void FphdSyn(string xml)
        {
            List<object> paramList = new List<object>();

            XmlDocument doc = new XmlDocument();
            // The reply must contain /taxXML/HDXX; without it xn is null and the next line throws.
            doc.LoadXml(xml);
            XmlNode xn = doc.SelectSingleNode("/taxXML/HDXX");

            // HDXX children are read by position: 1 is the reply time, 2 holds the items rebuilt
            // into IEDP_FP_HDXX and IEDP_DM_HY, and 3 holds the rows merged into IEDP_FP_ZL. An
            // HDXX with no children changes nothing and reports no error.
            if (xn.ChildNodes.Count > 0)
            {
                //情况一：由于当前查询条数未返回，获取消息中时间和内容同步截止时间后的【发票核定信息】和【票种核定信息】
                string _curtime = xn.ChildNodes[1].InnerText;//返回时间
                XmlNodeList list_z = xn.ChildNodes[2].SelectNodes("item");//票种核定信息List

                //票种核定信息向账户表同步信息
                foreach (XmlNode xn1 in list_z)
                {
                    string _swjglx = xn1.ChildNodes[0].InnerText;//税务机构类型
                    string _sqlsql1 = "";
                    _sqlsql1 = "delete from IEDP_FP_HDXX where NSRDZDAH='" + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "' and SWJGLX ='" + SqlValue(_swjglx) + "'";
                    // The two deletes are queued once for each distinct SWJGLX, before its inserts.
                    if (!paramList.Contains(_sqlsql1))
                    {
                        paramList.Add(_sqlsql1);
                        _sqlsql1 = "delete from IEDP_DM_HY where SWJGLX ='" + SqlValue(_swjglx) + "'";
                        paramList.Add(_sqlsql1);
                    }

                    //插入到IEDP_FP_HDXX表						
                    _sqlsql1 = "insert into IEDP_FP_HDXX (NSRDZDAH,SFLXKJ,LXKJZDFS,LXKJDYZGJE,SCSX_DM,SFESCDW,ESCSFLX,SWJGLX,SFSYZKPRJ,SCTS,MYKPXE,HZMYKPXE)VALUES ('"
                        + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "', '"
                        + SqlValue(xn1.ChildNodes[2].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[3].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[4].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[6].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[7].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[8].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[0].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[5].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[9].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[10].InnerText) + "','"
                        + SqlValue(xn1.ChildNodes[11].InnerText) + "' )";
                    // The insert above takes item children by position, not by name. Child 0 is
                    // SWJGLX, 2 to 4 fill SFLXKJ to LXKJDYZGJE, 5 fills SFSYZKPRJ, 6 to 8 fill
                    // SCSX_DM to ESCSFLX and 9 to 11 fill SCTS to HZMYKPXE, so the reply's element
                    // order must stay fixed.
                    paramList.Add(_sqlsql1);

                    //插入到IEDP_DM_HY表
                    XmlNodeList The_list = xn1.ChildNodes[12].SelectNodes("item");//行业分类代码List
                    foreach (XmlNode xn2 in The_list)
                    {
                        // Empty HY items are skipped; the others take HYFL_DM from child 0 and
                        // HYFL_MC from child 1.
                        if (xn2.ChildNodes.Count > 0)
                        {
                            _sqlsql1 = "insert into IEDP_DM_HY (HYFL_DM,HYFL_MC,SWJGLX) VALUES ('"
                            + SqlValue(xn2.ChildNodes[0].InnerText) + "','" + SqlValue(xn2.ChildNodes[1].InnerText) + "','" + SqlValue(_swjglx) + "')";
                            paramList.Add(_sqlsql1);
                        }
                    }
                }

                //情况二：额度为-1，需要遍历IEDP_FP_ZL表发票种类数据，按税务机构类型分组。对于SCBZ为Y的记录，更新其为N 
                String _sql = "select * from IEDP_FP_ZL where NSRDZDAH='" + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "'";
                // This DataSet is both the source of existing keys and the table later saved as
                // IEDP_FP_ZL, so rows added or changed below are written back through
                // UpdateDataComplix.
                DataSet _ds = dps.QueryDataWithoutTranscation(_sql);

                //返回中需修改的数据集
                Hashtable keyValue_temp = new Hashtable();
                Hashtable keyValue_new = new Hashtable();

                // Keys join trimmed FPZL_DM, trimmed SWJGLX and CurrentNSRDZDAH with no separator;
                // for example, 01, 2 and N1 give 012N1. Table rows that repeat a key record it
                // once.
                for (int i = 0; i < _ds.Tables[0].Rows.Count; i++)
                {
                    //主键
                    string key_temp = _ds.Tables[0].Rows[i]["FPZL_DM"].ToString().Trim()
                      + _ds.Tables[0].Rows[i]["SWJGLX"].ToString().Trim()
                      + EnterpriseInfo.CurrentNSRDZDAH.ToString();
                    if (!keyValue_temp.Contains(key_temp))
                    {
                        keyValue_temp.Add(key_temp, key_temp);
                    }
                }

                //上次操作记录的发票种类行信息
                XmlNodeList list_x = xn.ChildNodes[3].SelectNodes("item"); 
                foreach (XmlNode xmlnode in list_x)
                {
                    //是否手工删除
                    string _SCBZ = xmlnode.ChildNodes[4].InnerText;
                    string _SWJGLX = xmlnode.ChildNodes[0].InnerText;
                    string _FPZL_DM = xmlnode.ChildNodes[1].InnerText;

                    // A reply row with SCBZ "Y" only queues an UPDATE that sets SCBZ to Y on the
                    // stored row. Any other row either records new values for an existing key or
                    // adds a DataRow. Reply values are not trimmed when this key is built.
                    if (!_SCBZ.Equals("Y"))
                    {
                        //判断是否为新纪录
                        string _key = xmlnode.ChildNodes[1].InnerText
                         + xmlnode.ChildNodes[0].InnerText
                         + EnterpriseInfo.CurrentNSRDZDAH.ToString();

                        if (keyValue_temp.ContainsKey(_key))
                        {
                            string _value1 = xmlnode.ChildNodes[3].InnerText;
                            string[] _keyvalue = { _value1, _SCBZ };
                            // Hashtable.Add throws ArgumentException if the reply lists the same
                            // existing key twice, and the exception leaves FphdSyn before anything
                            // is saved.
                            keyValue_new.Add(_key, _keyvalue);
                            continue;
                        }
                        else
                        {
                            //未发现，是新记录，直接插入 
                            DataRow row1 = _ds.Tables[0].NewRow();
                            row1["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                            row1["SWJGLX"] = _SWJGLX;
                            row1["FPZL_DM"] = _FPZL_DM;
                            row1["FPZL_MC"] = xmlnode.ChildNodes[2].InnerText;
                            row1["DFFPKPXE"] = xmlnode.ChildNodes[3].InnerText;
                            // New rows take FPZL_MC and DFFPKPXE from reply children 2 and 3 and
                            // start with SCBZ N.
                            row1["SCBZ"] = "N";
                            _ds.Tables[0].Rows.Add(row1);
                        }
                    }
                    else
                    {
                        //删除标记
                        paramList.Add("update IEDP_FP_ZL set SCBZ='Y' WHERE SWJGLX='" + SqlValue(_SWJGLX) + "' AND FPZL_DM='" + SqlValue(_FPZL_DM) + "' AND NSRDZDAH='" + SqlValue(EnterpriseInfo.CurrentNSRDZDAH) + "'");
                    }
                }

                //整理同步时间截止记录
                for (int i = 0; i < _ds.Tables[0].Rows.Count; i++)
                {
                    // This pass visits every row again, including those just added, and copies the
                    // recorded limit and SCBZ onto rows whose key matches. Convert.ToDecimal
                    // throws if the limit text is not a number.
                    string key_temp = _ds.Tables[0].Rows[i]["FPZL_DM"].ToString().Trim()
                      + _ds.Tables[0].Rows[i]["SWJGLX"].ToString().Trim()
                      + EnterpriseInfo.CurrentNSRDZDAH.ToString();

                    if (keyValue_new.ContainsKey(key_temp))
                    {
                        string[] _keyvalue = (string[])keyValue_new[key_temp];
                        _ds.Tables[0].Rows[i]["DFFPKPXE"] = Convert.ToDecimal(_keyvalue[0]);
                        _ds.Tables[0].Rows[i]["SCBZ"] = _keyvalue[1];
                    }
                }

                //保存数据状态
                if (!string.IsNullOrEmpty(_curtime))
                {
                    bool _exit = int.Parse((dps.GetScalar("select count(*) from IEDP_SYSTEM_CS")).ToString()) > 0;
                    string _sql2 = "";

                    if (_exit)
                    {
                        _sql2 = "update IEDP_SYSTEM_CS set HDTBSJ='" + SqlValue(_curtime) + "'";
                    }
                    else
                    {
                        _sql2 = "insert into IEDP_SYSTEM_CS (HDTBSJ) VALUES ('" + SqlValue(_curtime) + "')";
                    }
                    paramList.Add(_sql2);
                }

                // The DataSet is appended after all SQL strings, and IEDP_FP_ZL names the table it
                // is saved to. A false result sets the failure message with errcode "-3".
                paramList.Add(_ds);
                if (!dps.UpdateDataComplix(paramList, new string[] { "IEDP_FP_ZL" }))
                {
                    error = "核定失败！";
                    errcode = "-3";
                    rtnstate = false;
                }
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value fits inside a quoted SQL literal, for example
            // ab'c becomes ab''c; null stays null.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
