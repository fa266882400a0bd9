/*
 * Builds the user login request and checks its reply. BDBox needs CurrentNSRDZDAH and CurrentKPDID
 * in EnterpriseInfo, and reloads both from the first IEDP_ZC row when either is empty. It writes
 * them, with the User's name and password, into a gb2312 taxXML/RZXX packet and logs a copy with
 * the password masked. BizProc only inspects RtnCode. A non-"00" code, or any exception while
 * reading the reply, is reported through error, errcode "-3" and rtnstate false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using OrgPackService;
using BasPostMeta;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using System.Data;
namespace KJYWRJCXX
{
    /// <summary>
    /// 开票员登录服务端报文业务实现类
    /// </summary>
    public class UserLoginServrPackBO : DefaultSubPackBO
    {

        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// 封装业务报文
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public override subPackageType[] BDBox(object Param)
        {

            // Both values are reloaded together when either is missing, so they come from the same
            // IEDP_ZC row. That table is filled by NsrzcServrPackBO.BizProc.
            if (string.IsNullOrEmpty(EnterpriseInfo.CurrentNSRDZDAH) || string.IsNullOrEmpty(EnterpriseInfo.CurrentKPDID))
            {
                DataTable dt = dps.GetTable("select NSRDZDAH,KPDID  from IEDP_ZC");

                // With no stored row, null is returned and no packet is built, so callers must
                // handle a null result.
                if (dt.Rows.Count == 0) return null;

                EnterpriseInfo.CurrentNSRDZDAH = dt.Rows[0]["NSRDZDAH"].ToString();
                EnterpriseInfo.CurrentKPDID = dt.Rows[0]["KPDID"].ToString();

            }

            // Param must be a User; anything else makes the cast throw.
            User user = (User)Param;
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
            writer.WriteStartElement("RZXX");
            writer.WriteElementString("NSRDZDAH", EnterpriseInfo.CurrentNSRDZDAH);

            writer.WriteElementString("KPY_ZH", user.UserName);
            writer.WriteElementString("PASSWORD", user.PassWord);
            writer.WriteElementString("KPDID", EnterpriseInfo.CurrentKPDID);

            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush before ToArray so every written byte is in the stream.
            writer.Flush();

            byte[] bytes = ms.ToArray();
            writer.Close();

            string datastring = Encoding.GetEncoding("gb2312").GetString(bytes);

            // The non-greedy pattern with Singleline replaces each PASSWORD element's content,
            // even across line breaks, so <PASSWORD>abc</PASSWORD> is logged as
            // <PASSWORD>******</PASSWORD>. The bytes that are sent keep the real password.
            string logstring = Regex.Replace(datastring, "<PASSWORD>.*?</PASSWORD>", "<PASSWORD>******</PASSWORD>", RegexOptions.Singleline);

            IOService.WriteXmlLog(string.Format("{0}   用户登陆请求业务报文:\r\n{1}", DateTime.Now, logstring));

            List<subPackageType> listSubPacks = new List<subPackageType>();

            //明文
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
        /// <param name="param">回传参数，将传入的参数原封不动的回传，供客户端在超时以后能知道是那笔业务超时。</param>
        public override void BizProc(object bizdata, object param)
        {
            string datastring = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);


            IOService.WriteXmlLog(string.Format("{0}   用户登陆返回业务报文:\r\n{1}", DateTime.Now, datastring));

            // Any exception while reading the reply, such as a missing table, row or RtnCode
            // column, becomes the generic server-exception error with code "-3".
            try
            {

                DataSet ds = GetResponseDS(datastring, "taxXML");

                // A code other than "00" copies RtnMsg into error; a "00" reply changes nothing.
                if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
                {
                    string msg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                    this.error = msg;
                    errcode = "-3";
                    rtnstate = false;
                    return;
                }
            }
            catch
            {
                string msg = "服务器异常！";
                this.error = msg;
                errcode = "-3";
                rtnstate = false;
            }
        }
    }
}
