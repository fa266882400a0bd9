/*
 * Uploads offline invoice records that are stored as local files, and reads two invoicing-mode
 * flags from the local database. SclxFP walks every file listed under the scxx folder and posts
 * each file's payload, encoded as gb2312. When the reply is accepted, it either marks the matching
 * IEDP_FP_KJXX row as uploaded or, for kbycxx files, sends a follow-up WP16 packet; it then
 * deletes the file. getSFLXKJ and getKJMO each return the first cell of a query through the shared
 * dps provider, or an empty string when nothing comes back.
 */
using System;
using System.Text;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public class FPKJMOManage
    {
        /// <summary>
        /// One provider instance is shared by the static methods here, and every query in this
        /// class goes through it.
        /// </summary>
        private static DataProviderService dps = Singleton<DataProviderService>.Instance;

        //联网传输开具发票上传
        public static void SclxFP()
        {
            // Nothing runs unless the folder holds pending files, and a file stays on disk until
            // its upload is handled, so records that were not sent are retried on a later call.
            if (IOService.isHaveSCXX("c:\\\\scxx"))
            {
                System.Collections.ArrayList list = IOService.getlxSCXX("c:\\\\scxx");
                byte[] send = null;
                string fphmstr = string.Empty;
                string ssString = string.Empty;
                string code = "";
                string msg = "";
                string returnxml = "";
                string FPDM = string.Empty;
                string FPHM = string.Empty;
                string strdb = string.Empty;
                for (int i = 0; i < list.Count; i++)
                {
                    fphmstr = (string)list[i];
                    ssString = IOService.getBWXX(fphmstr);
                    send = System.Text.Encoding.GetEncoding("gb2312").GetBytes(ssString);
                    byte[] retbytes = CommunicatServic.HttpNetProvider.SyncNetPost(send);
                    // A missing reply ends the whole run, not just this file, so this file and any
                    // later ones stay in place for the next call.
                    if (null == retbytes) return;
                    bool isOk = OrgPackService.OrgPackSrv.ProceByReturnTirPack(retbytes, out code, out msg);
                    if (isOk)
                    {
                        if (!fphmstr.Contains("kbycxx"))
                        {
                            // The code and number are cut from the file name. The text after the
                            // last backslash must start with 12 code characters followed by 8
                            // number characters, so a name beginning 123456789012 then 00001234
                            // gives FPDM 123456789012 and FPHM 00001234. A shorter name makes
                            // Substring throw.
                            FPDM = fphmstr.Substring(fphmstr.LastIndexOf('\\'));
                            FPDM = FPDM.Substring(1, 12);
                            FPHM = fphmstr.Substring(fphmstr.LastIndexOf('\\'));
                            FPHM = FPHM.Substring(13, 8);
                            // Quotes in every value are doubled so they stay inside the SQL
                            // literals, and the row is matched on taxpayer, issuing point, code
                            // and number together.
                            strdb = "update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + (EnterpriseInfo.CurrentNSRDZDAH ?? "").Replace("'", "''") + "' and KPDID='" + (EnterpriseInfo.CurrentKPDID ?? "").Replace("'", "''") + "' and FP_DM='" + FPDM.Replace("'", "''") + "'and FPHM='" + FPHM.Replace("'", "''") + "' ";
                            bool flage = FPManage.ExcuteCommandWithNonData(strdb);
                            // A failed local update only shows a warning, and the file is still
                            // deleted below because the server already accepted the upload.
                            if (!flage)
                            {
                                System.Windows.Forms.MessageBox.Show("发票代码："+FPDM+"发票号码:"+FPHM+"离线数据上传成功，但本地更新失败");
                            }
                        }
                        else//发票补传 
                        {
                            //获取补传内容
                            byte[] wp16mess = OrgPackService.OrgPackSrv.BuiTirPack("WP16", out returnxml, "");
                            // A null packet means it could not be built. In that case returnxml
                            // carries the reason, and the run stops with the file kept.
                            if (null == wp16mess)
                            {
                                System.Windows.Forms.MessageBox.Show(returnxml, "错误！", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                return;
                            }
                            byte[] retbytes1 = CommunicatServic.HttpNetProvider.SyncNetPost(wp16mess);
                            if (null == retbytes1)
                            {
                                System.Windows.Forms.MessageBox.Show("网络发送失败！", "错误！", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                return;
                            }

                            // A rejected reply with an empty msg is not treated as an error, so
                            // the flow falls through and the file is deleted.
                            if (!OrgPackService.OrgPackSrv.ProceByReturnTirPack(retbytes1, out code, out msg)) //成功后返回的是空;
                            {
                                if (!string.IsNullOrEmpty(msg))
                                {
                                    System.Windows.Forms.MessageBox.Show(msg, "错误！", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    return;
                                }

                            }
                        }
                        // This is reached only after the first upload succeeded and, for kbycxx
                        // files, only when the WP16 exchange did not stop the run.
                        IOService.deleteFile(fphmstr);
                      
                    }
                    else
                    {
                        // A rejected upload keeps the file and moves on to the next one.
                        System.Windows.Forms.MessageBox.Show("离线数据上传失败");
                    }

                }               
            }
        }
        //是否离线开具
        public static string getSFLXKJ()
        {
            // Returns the flag from the first matching row, and an empty string covers both a null
            // result and a result with no rows.
            String sql = "select SFLXKJ from IEDP_FP_HDXX where NSRDZDAH='" + (PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH ?? "").Replace("'", "''") + "'  ";
            System.Data.DataSet dataSet = dps.QueryData(sql);
            if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                return dataSet.Tables[0].Rows[0][0].ToString();
            else
                return "";
        }
        //获取开具模式
        public static string getKJMO()
        {
            // There is no filter, so whichever row the table returns first decides the mode, and
            // an empty table yields an empty string.
            String sql = "select LXKJBZ from IEDP_KJYWR_ZC ";
            System.Data.DataSet dataSet = dps.QueryData(sql);
            if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                return dataSet.Tables[0].Rows[0][0].ToString();
            else
                return "";
        }
    }
}
