/*
 * Builds the invoice check summary request from the local IEDP_FP_YJHZXX row that matches the
 * current HZBH and NSRDZDAH, and marks that row as uploaded after the reply. BDBox reads the row
 * through the shared DataProviderService, writes the summary figures under YJXX and the four
 * comma-separated invoice number lists under MX, logs the XML and returns it as one sub-package
 * with id 1. BizProc parses the YJXX part of the reply and, unless ISSUCCESS is false, sets SCBZ
 * to 1 for the same key. Both methods read the key from EnterpriseInfo when they run, so it must
 * not change between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OrgPackService;
using PeldaLin.IEDP.DataProveder.Service;
using BasPostMeta;
using System.Xml;
using System.IO;
using PeldaLin.IEDP.BaseClasses;
using System.Data;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧汇总提交
    /// </summary>
    public class FpyjServerPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// One provider instance serves both the select in BDBox and the update in BizProc.
        /// </summary>
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// Makes text fit inside a single-quoted SQL literal by doubling each quote and turning
        /// null into an empty string; for example, O'K becomes O''K.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        public override subPackageType[] BDBox(object Param)
        {
            string strSql = "select * from IEDP_FP_YJHZXX where HZBH='" + SqlText(EnterpriseInfo.CurrentHZBH) + "' and NSRDZDAH='" + SqlText(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            DataSet ds = dps.QueryData(strSql);
            // When no summary row exists, returning null means no package is sent. A DataSet with
            // no tables would still throw on Tables[0].
            if (ds == null || ds.Tables[0].Rows.Count == 0)
                return null;
            // Each list is split on commas; for example, 001,,002, gives 001, empty, 002, empty,
            // and the empty parts are skipped when items are written. An empty column yields one
            // empty part and therefore an empty group element.
            string zckj = ds.Tables[0].Rows[0]["ZCKJ_HM"].ToString() ;
            string[] fpzckj = zckj.Split(',');
            string tkzf = ds.Tables[0].Rows[0]["TKZF_HM"].ToString() ;
            string[] fptkzf = tkzf.Split(',');
            string hzfp = ds.Tables[0].Rows[0]["HZFP_HM"].ToString() ;
            string[] fphzfp = hzfp.Split(',');
            string jjfp = ds.Tables[0].Rows[0]["JJFP_HM"].ToString() ;
            string[] fpjjfp = jjfp.Split(',');

            #region 生成XML
            MemoryStream ms = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Encoding = Encoding.GetEncoding("gb2312");
            settings.Indent = true;//设置新行缩进   
            settings.IndentChars = "\t";//设置缩进字符 
            settings.NewLineOnAttributes = true;

            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.GetEncoding("gb2312"));
            xtw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xtw.WriteStartElement("taxXML");//创建根元素

            // Only the first matching row is used, even if the query returns several.
            DataRow r = ds.Tables[0].Rows[0];
            xtw.WriteStartElement("YJXX");
            xtw.WriteElementString("HZBH", EnterpriseInfo.CurrentHZBH);
            xtw.WriteElementString("NSRSBH", EnterpriseInfo.CurrentNSRSBH);
            xtw.WriteElementString("FPDM", r["FP_DM"].ToString());
            xtw.WriteElementString("FPQH", r["FPQH"].ToString());
            xtw.WriteElementString("FPZH", r["FPZH"].ToString());
            xtw.WriteElementString("KPRQQ", r["KPRQ_Q"].ToString());
            xtw.WriteElementString("KPRQZ", r["KPRQ_Z"].ToString());
            xtw.WriteElementString("ZCKJFS", r["ZCKJ_FS"].ToString());
            xtw.WriteElementString("ZCKJJE", r["ZCKJ_JE"].ToString());
            xtw.WriteElementString("ZCKJSE", r["ZCKJ_SE"].ToString());
            xtw.WriteElementString("TKZFFS", r["TKZF_FS"].ToString());
            xtw.WriteElementString("TKZFJE", r["TKZF_JE"].ToString());
            xtw.WriteElementString("TKZFSE", r["TKZF_SE"].ToString());
            xtw.WriteElementString("HZFPFS", r["HZFP_FS"].ToString());
            xtw.WriteElementString("HZFPJE", r["HZFP_JE"].ToString());
            xtw.WriteElementString("HZFPSE", r["HZFP_SE"].ToString());
            xtw.WriteElementString("JJFPFS", r["JJFP_FS"].ToString());
            xtw.WriteElementString("JJFPJE", r["JJFP_JE"].ToString());
            xtw.WriteElementString("JJFPSE", r["JJFP_SE"].ToString());
            xtw.WriteElementString("HJFS", r["HJ_FS"].ToString());
            xtw.WriteElementString("HJJE", r["HJ_JE"].ToString());
            xtw.WriteElementString("HJSE", r["HJ_SE"].ToString());
            xtw.WriteEndElement();

            // Group names differ from their source columns: ZCKJ takes ZCKJ_HM, ZFFP takes
            // TKZF_HM, HZFP takes HZFP_HM and KBJJZF takes JJFP_HM.
            xtw.WriteStartElement("MX");
            xtw.WriteStartElement("ZCKJ");
            for (int i = 0; i < fpzckj.Length; i++)
            {
                if(string.IsNullOrEmpty(fpzckj [i ].ToString ()))
                    continue;
                xtw.WriteStartElement("item");
                xtw.WriteElementString("FPHM", fpzckj[i].ToString());
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();

            xtw.WriteStartElement("ZFFP");
            for (int i = 0; i < fptkzf.Length; i++)
            {
                if (string.IsNullOrEmpty(fptkzf [i ].ToString ()))
                    continue;
                xtw.WriteStartElement("item");
                xtw.WriteElementString("FPHM", fptkzf[i].ToString());
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();


            xtw.WriteStartElement("HZFP");
            for (int i = 0; i < fphzfp.Length; i++)
            {
                if(string.IsNullOrEmpty(fphzfp [i ].ToString ()))
                    continue;
                xtw.WriteStartElement("item");
                xtw.WriteElementString("FPHM", fphzfp[i].ToString());
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();

            xtw.WriteStartElement("KBJJZF");
            for (int i = 0; i < fpjjfp.Length; i++)
            {
                if(string.IsNullOrEmpty(fpjjfp [i ].ToString ()))
                    continue;
                xtw.WriteStartElement("item");
                xtw.WriteElementString("FPHM", fpjjfp[i].ToString());
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();
            // This closes MX; the end element after it closes the taxXML root.
            xtw.WriteEndElement();

            xtw.WriteEndElement();

            xtw.Flush();
            byte[] buffer = ms.ToArray();
            xtw.Close();
            #endregion

            string ss = Encoding.GetEncoding("gb2312").GetString(buffer);
            IOService.WriteXmlLog(string.Format("{0}   发票验旧汇总提交请求业务报文:\r\n{1}", DateTime.Now, ss));

            List<subPackageType> list = new List<subPackageType>();
            subPackageType subType = new subPackageType();
            subType.id = 1;
            subType.plaintext = buffer;
            list.Add(subType);
            return list.ToArray();
        }

        public override void BizProc(object bizdata, object param)
        {
            // There is no try block here, so a failed cast or a reply without a YJXX row throws to
            // the caller instead of setting error.
            string resp = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            DataSet ds = GetResponseDS(resp, "YJXX");
            // The test ignores case and fails only on the value FALSE. True, an empty value or any
            // other text goes on to the database update.
            if (ds.Tables[0].Rows[0]["ISSUCCESS"].ToString().ToUpper  () == "FALSE")
            {
                error = "发票汇总信息局端处理失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }

            // Sets SCBZ to 1 to mark the summary row as sent, using the same escaped key values as
            // the select in BDBox.
            string strSql = "update IEDP_FP_YJHZXX set SCBZ=1 where HZBH='" + SqlText(EnterpriseInfo.CurrentHZBH) + "' and NSRDZDAH='" + SqlText(EnterpriseInfo.CurrentNSRDZDAH) + "' ";
            // This failure sets error and rtnstate but leaves errcode as it was, unlike the
            // rejection branch above.
            if (!dps.ExcuteCommandWithNonData(strSql))
            {
                error = "局端成功处理，但修改数据库失败！";
                rtnstate = false;
                return;
            }
        }
    }
}
