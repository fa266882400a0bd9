/*
 * Sends local changes for one user to the service and checks the reply. BDBox takes a Hashtable
 * whose optional "In", "Up" and "De" entries are string lists. It writes a matching IN, UP or DL
 * section, each with one item, under a taxXML root that carries CurrentNSRDZDAH. The packet goes
 * out as gb2312 bytes in one sub-package, and its logged copy has passwords masked. BizProc
 * reports a RtnCode other than "00" through error, errcode "-3" and rtnstate false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using OrgPackService;
using BasPostMeta;
using System.Collections;
using System.Data;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;

namespace KJYWRJCXX
{
    /// <summary>
    /// 开票员管理上传服务端报文业务实现类
    /// </summary>
    public class UserscServrPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// 封装业务报文
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must be a Hashtable, otherwise hashPars is null and Contains throws. A missing
            // key, or a value that is not a List<string>, leaves that list null and its section is
            // left out.
            Hashtable hashPars = Param as Hashtable;

            List<string> user_in = hashPars.Contains("In") ? hashPars["In"] as List<string> : null;

            List<string> user_up = hashPars.Contains("Up") ? hashPars["Up"] as List<string> : null;

            // The "De" entry is written as the DL element.
            List<string> user_dl = hashPars.Contains("De") ? hashPars["De"] as List<string> : null;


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

            // Each section sends one item built from fixed list positions, and a list too short
            // for its section throws ArgumentOutOfRangeException. For In: 0 KPY_MC, 1 KPY_ZH, 2
            // PASSWORD, 3 JSDM, 4 KPDID.
            if (user_in != null)
            {
                writer.WriteStartElement("IN");

                writer.WriteStartElement("item");
                writer.WriteElementString("KPY_MC", user_in[0]);
                writer.WriteElementString("KPY_ZH", user_in[1]);
                writer.WriteElementString("PASSWORD", user_in[2]);
                writer.WriteElementString("JSDM", user_in[3]);
                writer.WriteElementString("KPDID", user_in[4]);
                // DHHM is sent empty and QYBZ as "Y" regardless of the lists' contents.
                writer.WriteElementString("DHHM", "");
                writer.WriteElementString("QYBZ", "Y");

                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            if (user_up != null)
            {
                // Up lists start with KPYID at position 0, so the other five fields sit one place
                // later than in In; for example, user_up[3] is the password.
                writer.WriteStartElement("UP");
                writer.WriteStartElement("item");
                writer.WriteElementString("KPYID", user_up[0]);
                writer.WriteElementString("KPY_MC", user_up[1]);
                writer.WriteElementString("KPY_ZH", user_up[2]);
                writer.WriteElementString("PASSWORD", user_up[3]);
                writer.WriteElementString("JSDM", user_up[4]);
                writer.WriteElementString("KPDID", user_up[5]);
                writer.WriteElementString("DHHM", "");
                writer.WriteElementString("QYBZ", "Y");
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            if (user_dl != null)
            {
                // A deletion sends only KPYID, position 0.
                writer.WriteStartElement("DL");
                writer.WriteStartElement("item");

                writer.WriteElementString("KPYID", user_dl[0]);

                writer.WriteEndElement();

                writer.WriteEndElement();
            }



            // Closes taxXML. When none of the three lists is given, the packet carries only
            // NSRDZDAH.
            writer.WriteEndElement();

            writer.Flush();


            byte[] bytes = ms.ToArray();
            writer.Close();

            string datastring = Encoding.GetEncoding("gb2312").GetString(bytes);

            // Both IN and UP may hold a PASSWORD. The non-greedy pattern masks each one separately
            // in the logged copy, and the sent bytes are unchanged.
            string logstring = Regex.Replace(datastring, "<PASSWORD>.*?</PASSWORD>", "<PASSWORD>******</PASSWORD>", RegexOptions.Singleline);

            IOService.WriteXmlLog(string.Format("{0}   用户信息上传请求业务报文:\r\n{1}", DateTime.Now, logstring));


            List<subPackageType> listSubPacks = new List<subPackageType>();
            subPackageType subpack = new subPackageType();
            subpack.id = 1;
            subpack.plaintext = bytes;
            listSubPacks.Add(subpack);

            return listSubPacks.ToArray();

        }


        /// <summary>
        /// 解析业务报文
        /// </summary>
        /// <param name="bizdata">明文数据</param>
        /// <param name="param">回传参数，将传入的参数andle原封不动的回传，供客户端在超时以后能知道是那笔业务超时。</param>
        public override void BizProc(object bizdata, object param)
        {
            string datastring = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   用户信息返回业务报文:\r\n{1}", DateTime.Now, datastring));

            DataSet ds = GetResponseDS(datastring, "taxXML");

            // Only the first taxXML row is checked; a "00" reply changes nothing.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string msg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                this.error = msg;
                errcode = "-3";
                rtnstate = false;
                return;
            }

        }

        DataProviderService dps = Singleton<DataProviderService>.Instance;
    }
}
