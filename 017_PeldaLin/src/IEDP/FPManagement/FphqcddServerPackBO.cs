/*
 * Asks the server for the current verification and cancellation slips of one slip type and brings
 * the local IEDP_FP_YJHZXX table into line with the reply. BDBox stores the slip type and sends it
 * with the enterprise identifier. BizProc checks the return code and then works in one of two
 * ways. With an empty list it deletes all pending local slips of that type. Otherwise it deletes
 * local slips the server no longer lists, inserts slips the server lists that are not held
 * locally, and points the matching invoice rows in IEDP_FP_KJXX and IEDP_FP_HXKC at the new slip
 * numbers.
 */
using System;
using System.Text;
using OrgPackService;
using BasPostMeta;
using System.Xml;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
namespace PeldaLin.IEDP.FPManagement
{
    public class FphqcddServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Data-access service used for every query and update in BizProc.
        /// </summary>
        private DataProveder.Service.DataProviderService dps = new DataProveder.Service.DataProviderService();
        // Static: OrgPackSrv runs BDBox and BizProc on two instances.
        private static string yjlx = string.Empty;

        #region BDBox
        /// <summary>
        /// Param's text is the slip type; it is kept in yjlx so that BizProc can use it in the
        /// empty-reply branch.
        /// </summary>
        public override subPackageType[] BDBox(object Param)
        {
            //获取参数
            yjlx = Param.ToString();
            // The request is built in memory so that the same bytes can be logged and sent as
            // package 1.
            MemoryStream ms = new MemoryStream();
            // 参数设置
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineOnAttributes = true;
            // 定义输出流对象
            XmlTextWriter w = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            // 写内容
            w.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            //根节点
            w.WriteStartElement("taxXML");

            w.WriteStartElement("QUERY");
            w.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            w.WriteElementString("YJLX", yjlx);
            w.WriteEndElement();//QUERY

            w.WriteEndElement();//根节点--taxXML
            // 数据流写入输出流
            w.Flush();
            // 获取流里面的二进制
            byte[] xmlbyt = ms.ToArray();
            // 关闭释放
            w.Close();
            string reportStr = System.Text.Encoding.GetEncoding("gb2312").GetString(xmlbyt);
            //获取发票验旧缴销传递单  业务明文请求日志
            IOService.WriteXmlLog(string.Format("{0}   获取发票验旧缴销传递单请求业务报文:\r\n{1}", DateTime.Now, reportStr));
            List<subPackageType> subPackageList = new List<subPackageType>();

            //业务包报文
            subPackageType bizxml = new subPackageType();
            bizxml.id = 1;//业务包编号（固定，为1）
            bizxml.plaintext = xmlbyt;
            subPackageList.Add(bizxml);
            return subPackageList.ToArray();
        }
        #endregion

        #region BizProc
        public override void BizProc(object bizdata, object param)
        {
            string responseStr = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            //获取发票验旧缴销传递单  业务明文响应日志
            IOService.WriteXmlLog(string.Format("{0}   获取发票验旧缴销传递单返回业务报文:\r\n{1}", DateTime.Now, responseStr));

            // The reply's root-level fields are read first; the code expects at least one table
            // with at least one row containing RtnCode.
            DataSet ds_Header = DefaultSubPackBO.GetResponseDS(responseStr, "taxXML");
            string rtnCode = ds_Header.Tables[0].Rows[0]["RtnCode"].ToString();
            if (!rtnCode.Equals("00"))
            {
                // The server's own RtnMsg becomes the error text, so the caller sees the server's
                // reason.
                string msg = ds_Header.Tables[0].Rows[0]["RtnMsg"].ToString();
                error = msg;
                errcode = "-3";
                rtnstate = false;
                return;
            }
            // A null set means the server listed no slips, so every local record in state 00 or 03
            // of the requested slip type is removed, and its number is cleared from the invoice rows.
            DataSet ds = DefaultSubPackBO.GetResponseDS(responseStr, "YJXX");
            if (ds == null)
            {
                // A single parameter object is shared by all three statements, which all filter on
                // the same CDDLX value.
                IDbDataParameter[] lx = { dps.GetDbFactory().CreateParameter() };
                lx[0].ParameterName = "@CDDLX";
                lx[0].Value = yjlx;
                string cond = "(ZTDM='00' or ZTDM='03') and CDDLX=@CDDLX";
                // The two invoice tables are cleared before the delete, because their subqueries
                // read HZBH from the slip rows that the delete removes.
                dps.DoUpdateParameter("update IEDP_FP_KJXX set HZBH=null where HZBH in (select HZBH from IEDP_FP_YJHZXX where " + cond + ")", lx);
                dps.DoUpdateParameter("update IEDP_FP_HXKC set HZBH=null where HZBH in (select HZBH from IEDP_FP_YJHZXX where " + cond + ")", lx);
                dps.DoUpdateParameter("delete from IEDP_FP_YJHZXX where " + cond, lx);
                
            }
            else
            {
                // Collects SQL strings and, last of all, the slip DataSet, and passes them
                // together to UpdateDataComplix.
                List<object> sql= new List<object>();
                Hashtable  htYjhzbh=new Hashtable ();//返回的验旧汇总编号
                Hashtable htYjhzbh_D = new Hashtable();//本地已存在的验旧汇总编号
                // The slip type for the local query comes from the first reply row that has one,
                // not from the stored yjlx.
                string dLx = string.Empty;
                // Builds the set of slip numbers returned by the server; duplicate numbers are
                // kept only once.
                for (int i=0;i<ds.Tables[0].Rows .Count;i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    if (string.IsNullOrEmpty(dLx))
                        dLx = dr["YJLX"].ToString();
                    string hzhb = dr["HZBH"].ToString();
                    if (!htYjhzbh.Contains(hzhb))
                    {
                        htYjhzbh.Add(hzhb, hzhb);
                    }
                }
                // Loads the local pending slips of that type; ZTDM 00 and 03 are the same states
                // used in the empty-reply branch.
                DataSet dsyjhz = dps.QueryData("select * from IEDP_FP_YJHZXX where (ZTDM='00' or ZTDM='03') and CDDLX='" + SqlValue(dLx) + "'");
                // Splits local slips into kept and dropped. For example, if the server returns A
                // and B and A and C are held locally, then A is kept, C is deleted and its number
                // is cleared from both invoice tables, and B is inserted below.
                for (int i = 0; i < dsyjhz.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dsyjhz.Tables[0].Rows[i];
                    string hzhb = dr["HZBH"].ToString();
                    if (htYjhzbh.Contains(hzhb))
                    {
                        //如果返回的验旧汇总编号中包含当前验旧汇总编号，则加入到本地已存在的验旧汇总编号中
                        htYjhzbh_D.Add(hzhb, hzhb);
                    }
                    else
                    {
                        //如果未替换的数据列中，有汇总编号已不存在，则删除数据时将该验旧汇总编号置为空
                        sql.Add("update IEDP_FP_KJXX set HZBH=null where HZBH='" + SqlValue(hzhb) + "'");
                        sql.Add("update IEDP_FP_HXKC set HZBH=null where HZBH='" + SqlValue(hzhb) + "'");
                        // Delete only marks the row, so the removal happens when the DataSet is
                        // saved with the SQL batch.
                        dr.Delete();
                    }
                }
                // Inserts every reply row whose slip number was not already held locally.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string hzhb = dr["HZBH"].ToString();
                    //如果验旧汇总编号存在则不插入
                    if (htYjhzbh_D.ContainsKey(hzhb))
                    {
                        continue;
                    }
                    DataRow drr = dsyjhz.Tables[0].NewRow();
                    drr["NSRDZDAH"] = GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH;
                    drr["HZBH"] = dr["HZBH"];
                    drr["FP_DM"] = dr["FP_DM"];
                    drr["FPQH"] = dr["FPQH"];
                    drr["FPZH"] = dr["FPZH"];
                    drr["KPRQ_Q"] = dr["KPRQ_Q"];
                    drr["KPRQ_Z"] = dr["KPRQ_Z"];
                    // Blank count, amount and tax fields are stored as 0, so the new row never
                    // takes an empty string into a numeric column.
                    drr["ZCKJ_FS"] = string.IsNullOrEmpty(dr["ZCKJ_FS"].ToString()) ? 0 : dr["ZCKJ_FS"];
                    drr["ZCKJ_JE"] = string.IsNullOrEmpty(dr["ZCKJ_JE"].ToString()) ? 0 : dr["ZCKJ_JE"];
                    drr["ZCKJ_SE"] = string.IsNullOrEmpty(dr["ZCKJ_SE"].ToString()) ? 0 : dr["ZCKJ_SE"];
                    drr["TKZF_FS"] = string.IsNullOrEmpty(dr["TKZF_FS"].ToString()) ? 0 : dr["TKZF_FS"];
                    drr["TKZF_JE"] = string.IsNullOrEmpty(dr["TKZF_JE"].ToString()) ? 0 : dr["TKZF_JE"];
                    drr["TKZF_SE"] = string.IsNullOrEmpty(dr["TKZF_SE"].ToString()) ? 0 : dr["TKZF_SE"];
                    drr["HZFP_FS"] = string.IsNullOrEmpty(dr["HZFP_FS"].ToString()) ? 0 : dr["HZFP_FS"];
                    drr["HZFP_JE"] = string.IsNullOrEmpty(dr["HZFP_JE"].ToString()) ? 0 : dr["HZFP_JE"];
                    drr["HZFP_SE"] = string.IsNullOrEmpty(dr["HZFP_SE"].ToString()) ? 0 : dr["HZFP_SE"];
                    drr["JJFP_FS"] = string.IsNullOrEmpty(dr["JJFP_FS"].ToString()) ? 0 : dr["JJFP_FS"];
                    drr["JJFP_JE"] = string.IsNullOrEmpty(dr["JJFP_JE"].ToString()) ? 0 : dr["JJFP_JE"];
                    drr["JJFP_SE"] = string.IsNullOrEmpty(dr["JJFP_SE"].ToString()) ? 0 : dr["JJFP_SE"];
                    drr["HJ_FS"] = string.IsNullOrEmpty(dr["HJ_FS"].ToString()) ? 0 : dr["HJ_FS"];
                    drr["HJ_JE"] = string.IsNullOrEmpty(dr["HJ_JE"].ToString()) ? 0 : dr["HJ_JE"];
                    drr["HJ_SE"] = string.IsNullOrEmpty(dr["HJ_SE"].ToString()) ? 0 : dr["HJ_SE"];
                    drr["SCBZ"] = "false";
                    // A CLZT_DM of "3" maps to ZTDM "03"; every other value maps to "00".
                    drr["ZTDM"] = dr["CLZT_DM"].ToString().Equals("3")?"03":"00";
                    drr["CDDLX"] = dr["YJLX"];
                    drr["LRRQ"] = DateTime.Now;
                    dsyjhz.Tables[0].Rows.Add(drr);
                    //修改数据所属汇总编号
                    sql.Add("update IEDP_FP_KJXX set HZBH='" + SqlValue(dr["HZBH"]) + "' where  NSRDZDAH='" + SqlValue(GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH) + "' and SCZT=1 and ('" + SqlValue(dr["FPQH"]) + "'<= FPHM and FPHM <= '" + SqlValue(dr["FPZH"]) + "')");
                    // A stock row is tagged only if its whole range, FPQH through FPZH, lies
                    // inside the slip's range.
                    sql.Add("update IEDP_FP_HXKC set HZBH='" + SqlValue(dr["HZBH"]) + "' where  NSRDZDAH='" + SqlValue(GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH) + "' and SCZT=1 and ('" + SqlValue(dr["FPQH"]) + "'<= FPQH and FPZH <= '" + SqlValue(dr["FPZH"]) + "')");
                }
                // Each delete and each insert adds two statements, so an empty list means the
                // reply matched the local data and nothing is written.
                if (sql.Count > 0)
                {
                    sql.Add(dsyjhz);
                    // The DataSet goes last and is saved as table IEDP_FP_YJHZXX, after the SQL
                    // strings added before it.
                    dps.UpdateDataComplix(sql, new string[] { "IEDP_FP_YJHZXX" });
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(object value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b, and null becomes an empty string.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }


        #endregion


    }
}
