/*
 * Fetches the user list for one KPDID from the service and mirrors it into the local IEDP_Users
 * and IEDP_UserRole tables. BDBox picks the KPDID from Param, or from EnterpriseInfo.CurrentKPDID
 * when Param is empty, keeps it in the static kpdId and sends it with CurrentNSRDZDAH. BizProc
 * reads the KPY rows of the reply and loads the local rows for the KPDID of the first reply row.
 * It then updates users that exist locally, adds those that do not, and deletes local users absent
 * from the reply together with their role rows. Both tables are saved in one transactional call.
 * GetKPDMCBYId supplies each user's KPDMC name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using BasPostMeta;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using OrgPackService;

namespace KJYWRJCXX
{
    /// <summary>
    /// 开票员管理查询服务端报文业务实现类
    /// </summary>
    [BoService("WP18")]
    public class UsercheckServrPackBO : DefaultSubPackBO
    {
        /// <summary>
        /// Static, so every instance shares it; it holds the KPDID from the most recent BDBox call.
        /// </summary>
        public static string kpdId = string.Empty;
        /// <summary>
        /// 封装业务报文
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public override subPackageType[] BDBox(object Param)
        {
            // Param must not be null, since ToString is called on it; an empty string falls back
            // to CurrentKPDID.
            kpdId = Param.ToString();
            if (string.IsNullOrEmpty(kpdId))
                kpdId = EnterpriseInfo.CurrentKPDID;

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
            writer.WriteElementString("NSRDZDAH",EnterpriseInfo.CurrentNSRDZDAH);

            writer.WriteElementString("KPDID",kpdId);//开票点ID

            writer.WriteEndElement();

            writer.Flush();

            byte[] bytes = ms.ToArray();
            writer.Close();

            string datastring = Encoding.GetEncoding("gb2312").GetString(bytes);

            IOService.WriteXmlLog(string.Format("{0}   用户信息查询请求业务报文:\r\n{1}", DateTime.Now, datastring));

            List<subPackageType> listSubPacks = new List<subPackageType>();

            subPackageType subpack = new subPackageType();
            subpack.id = 1;
            subpack.plaintext = bytes;
            listSubPacks.Add(subpack);
                      
            return listSubPacks.ToArray();
        }


        /// <summary>
        /// 解析业务报文，更新开票员、开票点注册表
        /// </summary>
        /// <param name="bizdata">明文数据</param>
        /// <param name="param">回传参数，将传入的参数andle原封不动的回传，供客户端在超时以后能知道是那笔业务超时。</param>
        public override void BizProc(object bizdata, object param)
        {
            string datastring =Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

            IOService.WriteXmlLog(string.Format("{0}   用户信息查询返回业务报文:\r\n{1}", DateTime.Now, datastring));

            // A null result for KPY is reported as a failed user update with errcode "-3".
            DataSet ds_rt = GetResponseDS(datastring, "KPY");

            DataProviderService dps = new DataProviderService();

            if (ds_rt == null)
            {
                error = "更新开票员信息失败！";
                errcode = "-3";
                rtnstate = false;
                return;
            }

            // Local rows are chosen by the KPDID of the first returned row, so the reply is
            // treated as describing one KPDID. Users under other KPDIDs are neither loaded nor
            // deleted.
            string sql = "select * from IEDP_Users where SSKPDID='"+EscapeSql(ds_rt.Tables[0].Rows[0]["KPDID"].ToString())+"'";

            DataSet ds_users = dps.QueryData(sql);

            // Role rows are loaded through the join on UserID = ID, so they cover the same users
            // as ds_users.
            sql = "select a.* from IEDP_UserRole as a left join IEDP_Users as b on a.UserID= b.ID where b.SSKPDID='" + EscapeSql(ds_rt.Tables[0].Rows[0]["KPDID"].ToString()) + "'";

            DataSet ds_userrole = dps.QueryData(sql);

            // hashIsExist holds the local user IDs. hashNeedUpdate maps an existing ID to its new
            // values. hashExistFromWebService holds every ID in the reply and decides which local
            // users are deleted.
            Hashtable hashIsExist = new Hashtable();
            Hashtable hashNeedUpdate = new Hashtable();
            Hashtable hashExistFromWebService = new Hashtable();

            for (int i = 0; i < ds_users.Tables[0].Rows.Count; i++)
            {
                string keyid = ds_users.Tables[0].Rows[i]["ID"].ToString().Trim();

                // Skipping repeated IDs keeps Hashtable.Add from throwing on a duplicate.
                if (hashIsExist.Contains(keyid)) continue;

                hashIsExist.Add(keyid, keyid);
            }

            //将services返回的值赋给子系统的开票员信息表
            for (int i = 0; i < ds_rt.Tables[0].Rows.Count; i++)
            {
                #region  将services返回的值赋给子系统的开票员信息表

                string keyid = ds_rt.Tables[0].Rows[i]["KPYID"].ToString().Trim();//可以通过开票员id判断更新还是插入

                string UserName = ds_rt.Tables[0].Rows[i]["KPY_ZH"].ToString().Trim();

                string Description = ds_rt.Tables[0].Rows[i]["KPY_MC"].ToString().Trim();

                string kpdid = ds_rt.Tables[0].Rows[i]["KPDID"].ToString().Trim();

                string DHHM = ds_rt.Tables[0].Rows[i]["DHHM"].ToString().Trim();

                string RoleID = ds_rt.Tables[0].Rows[i]["JS_DM"].ToString().Trim();

                // Hashtable.Add throws ArgumentException on a repeated key, so a KPYID that
                // appears twice in the reply stops BizProc here, before anything is saved.
                hashExistFromWebService.Add(keyid, keyid);//保存所有注册时经过webservices的用户


                List<string> listInfo = new List<string>();

                // The list positions are fixed and are read back below: 0 UserName, 1 Description,
                // 2 DHHM, 3 KPDID, 4 KPDMC, 5 RoleID.
                if (hashIsExist.ContainsKey(keyid))
                {

                    listInfo.Add(UserName);
                    listInfo.Add(Description);
                    listInfo.Add(DHHM);
                    listInfo.Add(kpdid);
                    listInfo.Add(GetKPDMCBYId(kpdid));
                    listInfo.Add(RoleID);
                    hashNeedUpdate.Add(keyid, listInfo);
                }
                else
                {
                    // A new user gets a row in both tables. Rows added this way have RowState
                    // Added.
                    DataRow drTemp_userinfo = ds_rt.Tables[0].Rows[i];//将返回的数据插入开票员表
                    DataRow drTemp_user=ds_users.Tables[0].NewRow();
                    DataRow drTemp_userrole = ds_userrole.Tables[0].NewRow();

                    drTemp_user["ID"] = drTemp_userinfo["KPYID"].ToString();
                    drTemp_user["UserName"] = drTemp_userinfo["KPY_ZH"].ToString();
                    drTemp_user["Description"] = drTemp_userinfo["KPY_MC"].ToString();
                    drTemp_user["DHHM"] = drTemp_userinfo["DHHM"];
                    drTemp_user["SSKPDID"] = drTemp_userinfo["KPDID"];
                    // SSKPDMC is looked up by KPDID; GetKPDMCBYId returns its fixed name when none
                    // is stored.
                    drTemp_user["SSKPDMC"] = GetKPDMCBYId(drTemp_userinfo["KPDID"].ToString());

                    ds_users.Tables[0].Rows.Add(drTemp_user);

                    drTemp_userrole["UserID"] = drTemp_userinfo["KPYID"].ToString();
                    drTemp_userrole["RoleID"] = drTemp_userinfo["JS_DM"].ToString();

                    ds_userrole.Tables[0].Rows.Add(drTemp_userrole);
                }


                #endregion
            }

            //更新存在的用户
            for (int i = 0; i < ds_users.Tables[0].Rows.Count; i++)
            {
                // Rows added in the loop above were not in hashIsExist, so only rows read from the
                // database change here.
                string temp_keyid = ds_users.Tables[0].Rows[i]["ID"].ToString();

                if (hashNeedUpdate.ContainsKey(temp_keyid))
                {
                    ds_users.Tables[0].Rows[i]["UserName"] = ((List<string>)hashNeedUpdate[temp_keyid])[0];
                    ds_users.Tables[0].Rows[i]["Description"] = ((List<string>)hashNeedUpdate[temp_keyid])[1];
                    ds_users.Tables[0].Rows[i]["DHHM"] = ((List<string>)hashNeedUpdate[temp_keyid])[2];
                    ds_users.Tables[0].Rows[i]["SSKPDID"] = ((List<string>)hashNeedUpdate[temp_keyid])[3];
                    ds_users.Tables[0].Rows[i]["SSKPDMC"] = ((List<string>)hashNeedUpdate[temp_keyid])[4];
                }
            }

            for (int i = 0; i < ds_userrole.Tables[0].Rows.Count; i++)
            {
                string temp_keyid = ds_userrole.Tables[0].Rows[i]["UserID"].ToString();

                if (hashNeedUpdate.ContainsKey(temp_keyid))
                {
                    // Only position 5, the RoleID, applies to role rows.
                    ds_userrole.Tables[0].Rows[i]["RoleID"] = ((List<string>)hashNeedUpdate[temp_keyid])[5];
                }
            }

            // The loop runs over a copy because rows are deleted from ds_users inside it. For
            // example, with local IDs 1, 2, 3 and reply IDs 2, 4: 2 is updated, 4 was added, and 1
            // and 3 are deleted along with their role rows.
            DataSet ds= ds_users.Copy();

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string keyIndCheck = ds.Tables[0].Rows[i]["ID"].ToString().Trim();

                if (!hashExistFromWebService.ContainsKey(keyIndCheck))//根据是否存在每个用户的id存在的hash表中进行对比，将多余的删掉
                {
                    for (int j = 0; j < ds_users.Tables[0].Rows.Count; j++)
                    {
                        // Deleting a row loaded from the database only marks it Deleted and leaves
                        // it in Rows, and reading a field of a marked row throws, so marked rows
                        // are skipped. Added rows are never deleted here, because their IDs come
                        // from the reply, so the indexes stay stable.
                        if (ds_users.Tables[0].Rows[j].RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        if (ds_users.Tables[0].Rows[j]["ID"].ToString().Equals(keyIndCheck))
                        {
                            ds_users.Tables[0].Rows[j].Delete();
                        }
                    }

                    for (int k = 0; k < ds_userrole.Tables[0].Rows.Count; k++)
                    {
                        if (ds_userrole.Tables[0].Rows[k].RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        if (ds_userrole.Tables[0].Rows[k]["UserID"].ToString().Equals(keyIndCheck))
                        {
                            ds_userrole.Tables[0].Rows[k].Delete();
                        }
                    }
                }
            }


            // Both DataSets are saved in one transaction, with table names matched by position. A
            // false result is only logged as a warning; error and rtnstate are left as they are.
            bool rtcode = dps.UpdateDataSetsWithTransaction(new DataSet[]{ds_users,ds_userrole},new string[] { "IEDP_Users", "IEDP_UserRole" });

            if (!rtcode)
            {
                LogService.WriteLog(LogType.Warn, "开票员信息更新失败！");
            }

        }

        DataProviderService dps = new DataProviderService();


        /// <summary>
        /// 根据开票点id获取开票点名称
        /// </summary>
        /// <param name="kpdid"></param>
        /// <returns></returns>
        private string GetKPDMCBYId(string kpdid)
        {
            string rtKPDMC = string.Empty;

            // Only rows with QYBZ=1 count. The KPDMC of the first match is returned; no match, or
            // a null DataSet, gives the fixed name "本级开票点".
            string sql = "select KPDMC,SJKPDID from IEDP_KPAddress where KPDID='" + EscapeSql(kpdid) + "' and QYBZ=1";
             
            DataProviderService dps = new DataProviderService();

            DataSet ds = dps.QueryData(sql);

            if (ds == null || ds.Tables[0].Rows.Count <= 0)
            {
                rtKPDMC = "本级开票点";
            }
            else
            {
                rtKPDMC = ds.Tables[0].Rows[0]["KPDMC"].ToString();
            }

            return rtKPDMC;
        }

        private static string EscapeSql(string value)
        {
            // Same quote doubling as in NsrzcServrPackBO; a null value passes through.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
