/*
 * Builds a gb2312 taxXML request from EnterpriseInfo.CurrentNSRSBH and CurrentZCM and handles the
 * reply. BDBox writes the packet and returns it as one sub-package. BizProc decodes the reply and
 * checks RtnCode. It then inserts the first ZCXX row into IEDP_ZC and copies its NSRDZDAH and
 * KPDID into EnterpriseInfo, where the login and user-query packets in this namespace read them.
 * Failures are reported through the inherited error, errcode and rtnstate fields. InitUsers
 * replaces the contents of IEDP_Users and IEDP_UserRole with rows from a DataSet, and EscapeSql
 * doubles the single quotes in text values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using OrgPackService;
using BasPostMeta;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.LoginService;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.BaseClasses;
using System.Data;



namespace KJYWRJCXX
{
    /// <summary>
    /// 开票点注册服务端报文业务实现类
    /// </summary>
    [BoService("WP01")]
    public class NsrzcServrPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// DataProviderService singleton that BizProc uses for the IEDP_ZC insert.
        /// </summary>
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// 封装业务报文
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Both values come from EnterpriseInfo, so they must be set before this call. pass_
            // holds CurrentNSRSBH and operator_ holds CurrentZCM; they are written as the NSRSBH
            // and ZCM elements.
            string operator_ = EnterpriseInfo.CurrentZCM;

            string pass_= EnterpriseInfo.CurrentNSRSBH;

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
            writer.WriteElementString("NSRSBH", pass_);
            writer.WriteElementString("ZCM", operator_);
            writer.WriteEndElement();

            // Flush moves the writer's buffered output into the MemoryStream; without it ToArray
            // could return an incomplete packet.
            writer.Flush();


            byte[] bytes = ms.ToArray();
            writer.Close();

            // Decoding with the same gb2312 encoding gives readable text for the XML log.
            string datastring = Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   开票点注册请求业务报文:\r\n{1}", DateTime.Now, datastring));


            // The request travels as a single sub-package with id 1, whose plaintext is the raw
            // gb2312 bytes.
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
            // bizdata must be a byte array; any other type makes the cast throw.
            string datastring = Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   开票点注册返回业务报文:\r\n{1}", DateTime.Now, datastring));

            DataSet ds = GetResponseDS(datastring, "taxXML");

            // Any RtnCode other than "00" ends processing: RtnMsg becomes the error text, errcode
            // is "-3" and rtnstate is false. Reading Rows[0] requires the reply to yield at least
            // one taxXML row.
            if (!ds.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
            {
                string msg = ds.Tables[0].Rows[0]["RtnMsg"].ToString();
                this.error = msg;
                errcode = "-3";
                rtnstate = false;
                return;
            }

            // A null result for ZCXX counts as a failed registration and gets the same "-3" code.
            DataSet ds_1 = GetResponseDS(datastring,"ZCXX");

            if (ds_1 == null)
            {
                error = "注册失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }

            //为子系统注册表插入数据
            DataRow zcxx = ds_1.Tables[0].Rows[0];

            string sql = string.Empty;

            // Only the first ZCXX row is stored. Each value is trimmed and its single quotes are
            // doubled, so O'Brien becomes 'O''Brien' in the statement. An empty value, including
            // DBNull whose ToString is empty, is inserted as an empty string.
            sql = "insert into IEDP_ZC (NSRDZDAH,ZCM,KPDID,KPDMC,SJKPDID,SJKPDMC) values ( '"
                + (string.IsNullOrEmpty(zcxx["NSRDZDAH"].ToString()) ? "" : EscapeSql(zcxx["NSRDZDAH"].ToString().Trim())) + "','"
                + (string.IsNullOrEmpty(zcxx["ZCM"].ToString()) ? "" : EscapeSql(zcxx["ZCM"].ToString().Trim())) + "','"
                + (string.IsNullOrEmpty(zcxx["KPDID"].ToString()) ? "" : EscapeSql(zcxx["KPDID"].ToString().Trim())) + "','"
                + (string.IsNullOrEmpty(zcxx["KPDMC"].ToString()) ? "" : EscapeSql(zcxx["KPDMC"].ToString().Trim())) + "','"
                + (string.IsNullOrEmpty(zcxx["SJKPDID"].ToString()) ? "" : EscapeSql(zcxx["SJKPDID"].ToString().Trim())) + "','"
                + (string.IsNullOrEmpty(zcxx["SJKPDMC"].ToString()) ? "" : EscapeSql(zcxx["SJKPDMC"].ToString().Trim())) + "') ";

            // When the insert returns false, the error text and rtnstate are set and errcode keeps
            // its current value.
            bool rtcode = dps.ExcuteCommandWithNonData(sql);

            if (!rtcode)
            {
                this.error = "操作数据库失败！";
                rtnstate = false;
                return;
            }

            //将此纳税、开票原信息存入当前系统环境变量
            EnterpriseInfo.CurrentNSRDZDAH = zcxx["NSRDZDAH"].ToString().Trim();
            // The two EnterpriseInfo values are set only after a successful insert.
            // UserLoginServrPackBO and UsercheckServrPackBO send them in their requests.
            EnterpriseInfo.CurrentKPDID = zcxx["KPDID"].ToString().Trim();
        }

        /// <summary>
        /// 不需要登录子系统的添加开票员信息
        /// </summary>
        /// <param name="ds"></param>
        private void InitUsers(DataSet ds)
        {
            // A null DataSet leaves both tables as they are.
            if(ds!=null)
            {
                // Both tables are emptied, each by its own call, before the inserts below are sent
                // as one batch.
                string sql = "delete  from IEDP_Users";

                DataProviderService dps=Singleton<DataProviderService>.Instance;

                dps.ExcuteCommandWithNonData(sql);

                sql = "delete  from IEDP_UserRole";

                dps.ExcuteCommandWithNonData(sql);

                List<string> listSql = new List<string>();

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow drTemp = ds.Tables[0].Rows[i];


                    // KPYID goes in unquoted as a numeric literal, while KPY_ZH and KPY_MC are
                    // quoted and escaped. Each source row yields one IEDP_Users insert and one
                    // IEDP_UserRole insert, linked by that ID.
                    sql = "insert into IEDP_Users(ID,UserName,Description)values(" + drTemp["KPYID"].ToString() + ",'"
                        + EscapeSql(drTemp["KPY_ZH"].ToString()) + "','" + EscapeSql(drTemp["KPY_MC"].ToString()) + "')";

                    listSql.Add(sql);

                    // JS_DM goes in unquoted as the RoleID value.
                    sql = "insert into IEDP_UserRole(UserID,RoleID)values(" + drTemp["KPYID"].ToString() + ","
                          + drTemp["JS_DM"].ToString() + ")";

                    listSql.Add(sql);
                }

                // Every collected statement is passed in a single call as an array.
                dps.ExcuteCommandWithNonData(listSql.ToArray());
            }
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, it's becomes it''s. A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
