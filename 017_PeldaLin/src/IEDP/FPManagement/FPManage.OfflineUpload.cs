/*
 * Reads invoice template, issuing-point and lookup data from local tables through Query or a
 * DataProviderService, and uploads invoice data stored offline. The lookups build SQL text from
 * the current taxpayer (EnterpriseInfo.CurrentNSRDZDAH), issuing point and operator held in shared
 * static state, and mostly return the first column of the first row, or an empty string when
 * nothing matches. The two upload methods walk the files listed by IOService under \wlfp\scxx and
 * post each stored package in GB2312. When the server accepts a reply, they mark the matching
 * IEDP_FP_KJXX row as uploaded (SCZT=1) and delete the file. SclxFP collects failures and reports
 * them together at the end, while SclxFPS stops at the first failure and returns false.
 */
using System;
using System.Text;
using System.Data;
using OrgPackService;
using System.Collections;
using System.Windows.Forms;
using System.Management;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.LogServices;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.CommunicatServic;
namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPManage
    {
        /// <summary>
        /// 根据类型获取模版ID
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="fp_dm"></param>
        /// <returns></returns>
        public static string GetMbidByFpzl(string fpzl_dm, string fp_dm)
        {
            // Two nested queries run here. The inner one picks a single WH_ID: among the current
            // taxpayer's templates whose mapping matches both fpzl_dm and fp_dm (as HYFL_DM), and
            // whose validity window YXQ_Q..YXQ_Z contains the day after EnterpriseInfo.Tbsj, it
            // takes the highest numeric BBH. A null YXQ_Z leaves the window open-ended. The outer
            // query lists that WH_ID's client rows by numeric C_BBH descending, so row 0 is the
            // newest client version. CAST to INT makes "10" sort above "9", which a text sort
            // would not.
            string sql = "select ID from IEDP_FP_MB_Client where WH_ID = (select distinct a.ID from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlLiteral(fpzl_dm) + "' and b.HYFL_DM='" + EscapeSqlLiteral(fp_dm) + "' and a.NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc limit 1) order by CAST(C_BBH AS INT) desc";
            DataSet ds = Query(sql);
            // When no mapping exists for this specific HYFL_DM, fall back to the mapping row whose
            // HYFL_DM is null, keeping the same taxpayer and date filters.
            if (ds.Tables[0].Rows.Count == 0)
            {
                sql = "select ID from IEDP_FP_MB_Client where WH_ID = (select distinct a.ID from IEDP_MB_WH as a left join IEDP_FP_MB_DZ as b where a.[MB_DM]=b.[MB_DM] and b.[FPZL_DM]='" + EscapeSqlLiteral(fpzl_dm) + "'  and b.HYFL_DM is null and a.NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and YXQ_Q<='" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "' and ('" + EnterpriseInfo.Tbsj.AddDays(1).ToString("yyyy-MM-dd") + "'<=YXQ_Z or YXQ_Z is null) order by CAST(BBH AS INT) desc limit 1) order by CAST(C_BBH AS INT) desc";
                ds = Query(sql);
            }
            // An empty string means neither the specific nor the generic mapping produced a
            // template.
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0]["ID"].ToString();
        }

        /// <summary>
        /// 判断当前模版是否开具过发票 
        /// </summary>
        /// <param name="mb_id"></param>
        /// <returns></returns>
        public static bool JudgeUseMb(string mb_id)
        {
            string sql = "select count(*) from IEDP_FP_KJXX_MB where MB_ID='" + EscapeSqlLiteral(mb_id) + "'";
            DataSet ds = Query(sql);
            // A null DataSet or an empty result returns true, the same answer as a template that
            // has been used.
            if (ds == null || ds.Tables[0].Rows.Count == 0) return true;
            // count(*) yields one row whose value is parsed here: for example 3 returns true below
            // and 0 returns false.
            int num = int.Parse(ds.Tables[0].Rows[0][0].ToString());
            if (num == 0)
            {
                return false;//没开具过发票
            }
            else
            {
                return true;//已开具过发票
            }
        }

        /// <summary>
        /// 获取当前模版的最大版本号
        /// </summary>
        /// <param name="wh_id"></param>
        /// <returns></returns>
        public static string GainMaxBbh(string wh_id)
        {
            // Numeric ordering on C_BBH puts the largest version first; it is returned as stored
            // text, or empty when the WH_ID has no client rows.
            string sql = "select C_BBH from IEDP_FP_MB_Client where WH_ID='" + EscapeSqlLiteral(wh_id) + "' order by CAST(C_BBH AS INT) desc";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取模版外壳ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GainWhid(string id)
        {
            // Maps a client template row ID back to its WH_ID; GetMbidByFpzl goes the other way,
            // from a selected WH_ID to client row IDs.
            string sql = "select WH_ID from IEDP_FP_MB_Client where ID='" + EscapeSqlLiteral(id) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取联系人信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetLxkjXx()
        {
            // The whole DataSet is returned unchecked, so callers must handle an empty table
            // themselves.
            string sql = "select * from IEDP_FP_HDXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' ";
            DataSet ds = Query(sql);
            return ds;
        }

        /// <summary>
        /// 获取开票点信息
        /// </summary>
        /// <returns></returns>
        public static DataSet GetkjXx()
        {
            // SCZT=0 keeps only rows not yet marked as uploaded; the upload methods below set
            // SCZT=1 after the server accepts a file.
            string sql = "select * from IEDP_FP_KJXX where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and SCZT=0";
            DataSet ds = Query(sql);
            return ds;
        }

        /// <summary>
        /// 根据常数序号获取常数内容
        /// </summary>
        /// <param name="csxh"></param>
        /// <returns></returns>
        public static string GetCSNRByCSXH(string csxh)
        {
            // Only rows with YXBZ=1 count; the first match is trimmed, and a null DataSet or no
            // match gives an empty string.
            string sql = "select CSNR from IEDP_GGXX  where YXBZ=1 and CSXH='" + EscapeSqlLiteral(csxh) + "'";
            DataSet ds = Query(sql);
            if (ds == null || ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString().Trim();
        }

        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <returns></returns>
        public static string GetEwm(string fpid)
        {
            // The lookup is scoped to the current taxpayer as well as the KPID, so a matching KPID
            // under another taxpayer is not returned.
            string sql = "select EWM from IEDP_FP_KJXX where KPID='" + EscapeSqlLiteral(fpid) + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取当前角色ID
        /// </summary>
        /// <returns></returns>
        public static string GetRoleID()
        {
            // CurrentOperatorID goes into the SQL without quotes, so UserID is compared as a
            // number; when a user has several roles, only the first row is returned.
            string sql = "select RoleID from IEDP_UserRole where UserID=" + SysInfo.CurrentOperatorID;
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 频次码获取中文
        /// </summary>
        /// <param name="dm"></param>
        /// <returns></returns>
        public static string GetPmCtrName(string dm)
        {
            // Same lookup as GetGridCtrName below, but against IEDP_DM_FPMB_DE instead of the
            // DE4CELL table.
            string sql = "select DE_MC from IEDP_DM_FPMB_DE where DE_DM='" + EscapeSqlLiteral(dm) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 控件码获取控件中文名
        /// </summary>
        /// <param name="dm"></param>
        /// <returns></returns>
        public static string GetGridCtrName(string dm)
        {
            // Keyed by DE_DM like GetPmCtrName; an unknown code gives an empty string.
            string sql = "select DE_MC from IEDP_DM_FPMB_DE4CELL where DE_DM='" + EscapeSqlLiteral(dm) + "'";
            DataSet ds = Query(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取当前设备的唯一标识
        /// </summary>
        public static string GetDZBSM()
        {
            // Stays empty if WMI fails, if no adapter has IPEnabled set, or if reading the chosen
            // adapter throws (for example on a null MacAddress), because the catch below swallows
            // every exception.
            string mac = "";
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                // Takes the first IP-enabled adapter in WMI enumeration order and stops there;
                // adapters without IP are skipped.
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {
                        mac = mo["MacAddress"].ToString();
                        break;
                    }
                }
            }
            catch { }
            return mac;
        }

        /// <summary>
        /// 是否离线开具
        /// </summary>
        /// <returns></returns>
        public static string GetYJMSBZ()
        {
            // Not filtered by taxpayer, so the first row of IEDP_FP_HDXX decides the SFLXKJ value
            // returned.
            string sql = "SELECT SFLXKJ FROM IEDP_FP_HDXX";
            // Uses the shared singleton provider instead of Query, and does no null check on the
            // DataSet.
            DataProviderService provider = BaseClasses.Singleton<DataProviderService>.Instance;
            DataSet ds = provider.QueryData(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 打开开票界面时获取该用户是否是管理员
        /// </summary>
        /// <returns></returns>
        public static string getCurentRoleID()
        {
            // Same query as GetRoleID, but it runs through the singleton DataProviderService and
            // checks the DataSet for null.
            string sql = "select RoleID from IEDP_UserRole where UserID=" + SysInfo.CurrentOperatorID;
            DataProviderService provider = BaseClasses.Singleton<DataProviderService>.Instance;
            DataSet ds = provider.QueryData(sql);
            if (ds == null || ds.Tables[0].Rows.Count == 0) return "";
            else return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 登录时对离线数据进行上传
        /// </summary>
        public static void SclxFP()
        {
            // Equals is case-sensitive, so only exactly "Y" takes the file-based upload path; any
            // other value delegates to FPSJFSC.
            if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y"))
            {        
                // If the connection test fails or no files are present, the method ends without
                // showing any message.
                if (IOService.ukeyConTest())
                    {
                        if (IOService.isHaveSCXX(@"\wlfp\scxx"))
                        {
                            // A new DataProviderService instance handles the SCZT updates, unlike
                            // the singleton the lookups above use.
                            DataProviderService provider = new DataProviderService();
                            MessageBox.Show("系统即将上传您的离线发票数据","提示信息",MessageBoxButtons.OK,MessageBoxIcon.Information);
                           
                            // Each entry is cast to string and used as a full file path. Markers
                            // in that path (kjxx, bdxx, zfxx, hcxx, kbycxx) decide how the file is
                            // handled below.
                            ArrayList scpach = IOService.getlxSCXX(@"\wlfp\scxx");
                            byte[] retBuf = null;
                            string field = string.Empty;
                            string strSaveXML = string.Empty;
                            string retCode = "";
                            string retDesc = "";
                            string pchCode = "";
                            string tirXsl = "";
                            string strSql = string.Empty;
                            string fpdm1 = string.Empty;
                            string fphm = string.Empty;
                            // These five strings collect failure lines per kind of data, and are
                            // shown only after the loop.
                            string kjSb = string.Empty;
                            string cxSb = string.Empty;
                            string zfSb = string.Empty;
                            string bdSb = string.Empty;
                            string kbycSb = string.Empty;

                            for (int i = 0; i < scpach.Count; i++)
                            {
                                field = (string)scpach[i];
                                strSaveXML = IOService.getBWXX(field);
                                // Files with no readable content are skipped and left in place.
                                if (string.IsNullOrEmpty(strSaveXML))
                                {
                                    continue;
                                }
                                // The tag "</tiripPackage>" is 15 characters long, so index points
                                // just past the first closing tag and everything after it is cut
                                // off. Content without the tag is sent unchanged.
                                if (strSaveXML.IndexOf("</tiripPackage>") > -1)
                                {
                                    //过滤开票报文多次开出的尾部
                                    int index = strSaveXML.IndexOf("</tiripPackage>") + 15;
                                    strSaveXML = strSaveXML.Substring(0, index);
                                }
                                // The package is encoded as GB2312 and posted synchronously. A
                                // null reply ends the whole method at once without the summary
                                // message, and the remaining files stay on disk for a later run.
                                retBuf = System.Text.Encoding.GetEncoding("gb2312").GetBytes(strSaveXML);

                                // 8.1 发送数据打印明细
                                byte[] retPrint = HttpNetProvider.SyncNetPost(retBuf);

                                // 8.2处理查询明细返回
                                if (retPrint == null) return;

                                // A reply counts as accepted when ProceByReturnTirPack returns
                                // true or retCode is "-3"; anything else is a failure for this
                                // file.
                                bool isOk = OrgPackSrv.ProceByReturnTirPack(retPrint, out retCode, out retDesc);
                                // kbycxx files carry no code or number in their name, so fpdm1 and
                                // fphm keep the values from the previous file.
                                if (!field.Contains("kbycxx"))
                                {
                                    // The substring starts at the last backslash, so position 0 is
                                    // that backslash, positions 1-12 hold the 12-character code
                                    // and 13-20 the 8-character number. For example, a name made
                                    // of 123456789012 followed by 00001234 gives fpdm1
                                    // 123456789012 and fphm 00001234. fphm is cut first because
                                    // fpdm1 is overwritten next. A name shorter than 21 characters
                                    // makes Substring throw.
                                    fpdm1 = field.Substring(field.LastIndexOf('\\'));
                                    fphm = fpdm1.Substring(13, 8);
                                    fpdm1 = fpdm1.Substring(1, 12);                             
                                }
                                if (isOk || retCode.Equals("-3"))
                                {
                                    if (!field.Contains("kbycxx"))
                                    {
                                        // Marks the local invoice as uploaded for the current
                                        // taxpayer and issuing point, which removes it from
                                        // GetkjXx results.
                                        strSql = "update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlLiteral(fpdm1) + "'and FPHM='" + EscapeSqlLiteral(fphm) + "' ";
                                        isOk = provider.ExcuteCommandWithNonData(strSql);

                                        // A failed local update is only reported; the file is
                                        // still deleted below, so that invoice keeps SCZT=0
                                        // locally.
                                        if (!isOk)
                                        {
                                            MessageBox.Show("发票代码：" + fpdm1 + "发票号码:" + fphm + "离线数据上传成功，但本地更新失败");
                                        }
                                        
                                    }
                                    else
                                    {
                                        // An accepted kbycxx report is followed by a "WP16"
                                        // package. Its build, send and reply results are not
                                        // checked here, and the file is deleted either way.
                                        pchCode = "WP16";
                                        tirXsl = "";
                                        byte[] pchRetPrint = OrgPackSrv.BuiTirPack(pchCode, out retDesc, tirXsl);
                                        if (pchRetPrint != null)
                                        {
                                            // 发送数据打印明细
                                            byte[] retBufPCH = HttpNetProvider.SyncNetPost(pchRetPrint);
                                            
                                            if (retBufPCH != null)
                                            {
                                                OrgPackSrv.ProceByReturnTirPack(retBufPCH, out retCode, out retDesc);
                                            }
                                        }
                                    }
                                   
                                    // Deletion happens only after an accepted reply, so rejected
                                    // files remain and are sent again on the next call.
                                    IOService.deleteFile(field);
                                }
                                else
                                {
                                    // Markers are tested against the whole path in this order; a
                                    // rejected file that matches none of them is neither logged
                                    // nor added to the summary.
                                    if (field.Contains("kjxx"))//该发票是离线开具的数据
                                    {
                                        LogService.WriteLog(LogType.Error, "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线开具数据上传失败");
                                        kjSb = kjSb + "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线开具数据上传失败" + "\r\n";
                                    }
                                    else if (field.Contains("bdxx"))//该发票是离线补打的数据
                                    {
                                        LogService.WriteLog(LogType.Error, "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线补打数据上传失败");
                                        bdSb = bdSb + "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线补打数据上传失败" + "\r\n";
                                    }
                                    else if (field.Contains("zfxx"))//该发票是离线作废的数据
                                    {
                                        LogService.WriteLog(LogType.Error, "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线作废数据上传失败");
                                        zfSb = zfSb + "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线作废数据上传失败" + "\r\n";
                                    }
                                    else if (field.Contains("hcxx"))//该发票是离线冲红的数据
                                    {
                                        LogService.WriteLog(LogType.Error, "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线冲红数据上传失败");
                                        cxSb = cxSb + "发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线冲红数据上传失败" + "\r\n";
                                    }
                                    else if (field.Contains("kbycxx"))//该发票是离线空白作废数据
                                    {
                                        LogService.WriteLog(LogType.Error,"发票离线空白异常报告数据上传失败");
                                        kbycSb += "发票离线空白异常报告数据上传失败" + "\r\n";
                                    }
                                }
                            }
                            // If any failure was collected, all five lists appear in one box
                            // separated by blank lines; otherwise a single success message is
                            // shown.
                            if (!string.IsNullOrEmpty(kjSb) || !string.IsNullOrEmpty(cxSb) || !string.IsNullOrEmpty(zfSb) || !string.IsNullOrEmpty(bdSb) || !string.IsNullOrEmpty(kbycSb))
                            {
                                MessageBox.Show(kjSb + "\r\n" + cxSb + "\r\n" + zfSb + "\r\n" + bdSb + "\r\n" + kbycSb, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                MessageBox.Show("离线数据上传成功", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        } 
                    }
                
            }
            else
            {
                // FPSJFSC returns a message text, and only a non-empty result is shown.
                string sk = FPSJFSC();
                if (!string.IsNullOrEmpty(sk))
                {
                    MessageBox.Show(sk, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// 同步库存前上传离线数据，失败时返回false
        /// </summary>
        public static bool SclxFPS()
        {
            // Same flow as SclxFP, except that every failure returns false at once with its own
            // message and leaves the current and later files in place.
            if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y"))
            {
                if (IOService.ukeyConTest())
                {
                    // A failed connection test or an empty folder falls through to return true,
                    // the same result as a complete upload.
                    if (IOService.isHaveSCXX(@"\wlfp\scxx"))
                    {
                        DataProviderService provider = new DataProviderService();
                        MessageBox.Show("系统即将上传您的离线发票数据", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        ArrayList scpach = IOService.getlxSCXX(@"\wlfp\scxx");
                        byte[] retBuf = null;
                        string field = string.Empty;
                        string strSaveXML = string.Empty;
                        string retCode = "";
                        string retDesc = "";
                        string tirXsl = "";
                        string strSql = string.Empty;
                        string fpdm1 = string.Empty;
                        string fphm = string.Empty;

                        for (int i = 0; i < scpach.Count; i++)
                        {
                            field = (string)scpach[i];
                            strSaveXML = IOService.getBWXX(field);
                            if (string.IsNullOrEmpty(strSaveXML))
                            {
                                continue;
                            }
                            if (strSaveXML.IndexOf("</tiripPackage>") > -1)
                            {
                                //过滤开票报文多次开出的尾部
                                int index = strSaveXML.IndexOf("</tiripPackage>") + 15;
                                strSaveXML = strSaveXML.Substring(0, index);
                            }
                            retBuf = System.Text.Encoding.GetEncoding("gb2312").GetBytes(strSaveXML);


                            // 8.1 发送数据同步
                            byte[] retPrint = HttpNetProvider.SyncNetPost(retBuf);

                            // A null reply returns false without any message, leaving this and
                            // later files for the next call.
                            if (retPrint == null) return false;

                            bool isOk = OrgPackSrv.ProceByReturnTirPack(retPrint, out retCode, out retDesc);
                            if (!field.Contains("kbycxx"))
                            {
                                // Same name layout as in SclxFP: after the backslash, the code
                                // sits at positions 1-12 and the number at 13-20.
                                fpdm1 = field.Substring(field.LastIndexOf('\\'));
                                fphm = fpdm1.Substring(13, 8);
                                fpdm1 = fpdm1.Substring(1, 12);
                            }
                            // Acceptance follows the same rule as SclxFP: success, or retCode
                            // "-3".
                            if (isOk || retCode.Equals("-3"))
                            {
                                if (!field.Contains("kbycxx"))
                                {
                                    strSql = "update IEDP_FP_KJXX set SCZT=1 where NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "' and KPDID='" + EnterpriseInfo.CurrentKPDID + "' and FP_DM='" + EscapeSqlLiteral(fpdm1) + "'and FPHM='" + EscapeSqlLiteral(fphm) + "' ";
                                    isOk = provider.ExcuteCommandWithNonData(strSql);

                                    // Unlike SclxFP, a failed local update returns false before
                                    // the file is deleted, so the file is sent again on the next
                                    // call.
                                    if (!isOk)
                                    {
                                        MessageBox.Show("发票代码：" + fpdm1 + "发票号码:" + fphm + "离线数据上传成功，但本地更新失败");
                                        return false;
                                    }

                                }
                                else
                                {
                                    // In this variant a failed "WP16" build, a failed send, or a
                                    // failed reply each stop the upload
                                    // before the report file is deleted.
                                    byte[] pchRetPrint = OrgPackSrv.BuiTirPack("WP16", out retDesc, tirXsl);
                                    if (pchRetPrint == null)
                                    {
                                        MessageBox.Show(retDesc, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                    // 发送数据打印明细
                                    byte[] retBufPCH = HttpNetProvider.SyncNetPost(pchRetPrint);

                                    if (retBufPCH == null)
                                    {
                                        MessageBox.Show("网络发送失败！", "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                    else
                                    {
                                        bool isPchOk = OrgPackSrv.ProceByReturnTirPack(retBufPCH, out retCode, out retDesc);
                                        if (!isPchOk)
                                        {
                                            MessageBox.Show(retDesc, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                    }
                                }

                                // Reached only after the SCZT update or the full WP16 exchange has
                                // succeeded.
                                IOService.deleteFile(field);
                            }
                            else
                            {
                                // A rejected file whose path has none of these markers is kept and
                                // the loop goes on, so the method can still end with the success
                                // message.
                                if (field.Contains("kjxx"))//该发票是离线开具的数据
                                {
                                    LogService.WriteLog(LogType.Error, "同步库存时，发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线开具数据上传失败");
                                    MessageBox.Show("发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线开具数据上传失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                else if (field.Contains("bdxx"))//该发票是离线补打的数据
                                {
                                    LogService.WriteLog(LogType.Error, "同步库存时，发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线补打数据上传失败");
                                    MessageBox.Show("发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线补打数据上传失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                else if (field.Contains("zfxx"))//该发票是离线作废的数据
                                {
                                    LogService.WriteLog(LogType.Error, "同步库存时，发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线作废数据上传失败");
                                    MessageBox.Show("发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线作废数据上传失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                else if (field.Contains("hcxx"))//该发票是离线冲红的数据
                                {
                                    LogService.WriteLog(LogType.Error, "同步库存时，发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线冲红数据上传失败");
                                    MessageBox.Show("发票代码与号码为：" + fpdm1 + "，" + fphm + "的离线冲红数据上传失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                else if (field.Contains("kbycxx"))//该发票是离线空白作废数据
                                {
                                    LogService.WriteLog(LogType.Error, "同步库存时，发票离线空白异常报告数据上传失败");
                                    MessageBox.Show("发票离线空白异常报告数据上传失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                            }
                        }
                        // Shown once every file has been accepted or skipped as empty.
                        MessageBox.Show("离线数据上传成功", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
               
            }
            else
            {
                // When CurrentUkeyBZ is not "Y", a non-empty FPSJFSC text is shown and treated as
                // a failure.
                string sk = FPSJFSC();
                if (!string.IsNullOrEmpty(sk))
                {
                    MessageBox.Show(sk, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            // Reached on full success, on a failed connection test, when there are no files, or
            // when FPSJFSC returned an empty text.
            return true;
        }
    }
}
