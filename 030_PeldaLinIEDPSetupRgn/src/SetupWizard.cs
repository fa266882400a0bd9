/*
 * Runs a setup wizard that saves local registration settings and then syncs registration data with
 * a server or a USB key. On load, it tries to read registration XML from the key and, if found,
 * fills the registration fields and locks them. Entering the finish page asks for confirmation,
 * then calls SaveData to write the network section and the IEDP_KJYWR_ZC row. SyncWorkThread then
 * runs on a new thread and performs the WP01, WP02 and WP18 exchanges in that order. The worker
 * reports through the shared syncSuccess and syncErrorMessage fields. FinishSyncEnterpriseInfo
 * marshals back to the UI thread to show the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Threading;

using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.MsgService;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.GlobalInfo;
using Wizards;
using HiddenZoneLib;


namespace PeldaLin.IEDP.SetupRgn
{
    public partial class SetupWizard : Form
    {
        /// <summary>
        /// With this constructor, url stays empty, so SaveNetParam writes an empty DataServer.
        /// </summary>
        public SetupWizard()
        {
            InitializeComponent();
        }

        public SetupWizard(string _url, string _nsrsbh, string _nsrmc)
        {
            InitializeComponent();
            // The url is trimmed and written as DataServer by SaveNetParam when the data is saved.
            this.url = _url;
            this.nsrsbh = _nsrsbh;
            this.nsrmc = _nsrmc;
        }
        

        #region 字段属性

        private string errMsg = string.Empty;
        /// <summary>
        /// Written by the worker thread in SyncWorkThread and read on the UI thread in
        /// FinishSyncEnterpriseInfo. It is reset to false on entering the finish page and again at
        /// the start of each sync, so an earlier success never carries over.
        /// </summary>
        private bool syncSuccess = false;
        public bool SyncSuccess
        {
            get { return this.syncSuccess; }
            set { this.syncSuccess = value; }
        }
        /// <summary>
        /// Shared data service through which every SQL statement in this form runs.
        /// </summary>
        private DataProviderService dps = Singleton<DataProviderService>.Instance;

        private string url = string.Empty;
        private string nsrsbh = string.Empty;
        private string nsrmc = string.Empty;
        /// <summary>
        /// Shown in the error box when the sync fails. SyncWorkThread clears it at the start and
        /// the failing paths set it before they return.
        /// </summary>
        private string syncErrorMessage = string.Empty;
        /// <summary>
        /// Written as TimeOut into the network section by SaveNetParam.
        /// </summary>
        string timeout = "0";

        #endregion
       
        #region 初始化向导事件
        private void initWizard_AfterSwitchPages(object sender, Wizard.AfterSwitchPagesEventArgs e)
        {
            // e.NewIndex is looked up in Pages, which the designer fills with pageStart, pageTxmm
            // and pageFinish in that order.
            WizardPage page = initWizard.Pages[e.NewIndex];
            if (page == this.pageNsrxx)
            {
                if (this.txtNSRSBHZC.Text == "" || this.txtNSRMCZC.Text == "")
                {
                    this.initWizard.NextEnabled = false;
                }
                else
                {
                    this.initWizard.NextEnabled = true;
                }
            }
            else if (page == this.pageTxmm)
            {
                // The combo is rebound on every entry to this page. Next is only disabled here
                // when a trimmed field is blank; the three TextChanged handlers enable it again
                // once all three are filled.
                this.InitcmbRZFS();
                if (this.txtZCM.Text.Trim().Length == 0 || this.txtNSRMCZC.Text.Trim().Length == 0 || this.txtNSRSBHZC.Text.Trim().Length == 0)
                    this.initWizard.NextEnabled = false;
            }
            else if (page == this.pageFinish)
            {
                this.syncSuccess = false;
                this.pgBarXXX.Visible = false;
                // Nothing is saved or sent unless the user answers Yes.
                if (MessageBox.Show("下面将进行初始化数据保存，您确认信息输入正确了吗？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.lblInfo.Visible = true;
                    this.lblInfo.Text = "正在进行初始化数据保存,请稍候 ... ... ";
                    // When the local save fails, Back and Cancel stay usable so the user can
                    // correct the input and come back to retry.
                    if (!SaveData())
                    {
                        this.lblInfo.Text = "初始化数据保存失败！";
                        this.pgBarXXX.Visible = false;
                        this.initWizard.BackEnabled = true;
                        this.initWizard.CancelText = "取消";
                        this.initWizard.CancelEnabled = true;
                        return;
                    }
                    else
                    {
                        this.pgBarXXX.Visible = true;
                        // Cancel is disabled while the worker runs, so the wizard cannot close
                        // mid-sync. FinishSyncEnterpriseInfo enables it again on both outcomes.
                        this.initWizard.CancelEnabled = false;
                        // The sync runs on a plain thread rather than the designer's
                        // backgroundWorker. Its completion is reported only through
                        // FinishSyncEnterpriseInfo in the worker's finally block.
                        Thread thr = new Thread(new ThreadStart(SyncWorkThread));
                        thr.Start();
                    }
                }
                else
                {
                    // On No, the page shows a neutral label and Back is enabled so the user can
                    // return to the earlier pages.
                    this.lblInfo.Visible = true;
                    this.lblInfo.Text = "初始化数据保存";
                    this.pgBarXXX.Visible = false;
                    this.initWizard.BackEnabled = true;
                }
            }
        }
        /// <summary>
        /// Each stage builds a request pack with BuiTirPack, posts it with SyncNetPost and
        /// processes the reply with ProceByReturnTirPack. When LxCheckBox is checked nothing is
        /// posted; WP01 and WP18 then use XML read from key files and DoBizServiceWithoutTrip
        /// instead. Any early return leaves syncSuccess false. The finally block always runs
        /// FinishSyncEnterpriseInfo.
        /// </summary>
        private void SyncWorkThread()
        {

            this.syncSuccess = false;
            this.syncErrorMessage = string.Empty;
            try
            {
                string reReqinfo = "";
                string errorMessage = "";

                #region 开票点注册信息通讯

                // The registration code and NSRSBH are published to EnterpriseInfo before any pack
                // is built.
                GlobalInfo.EnterpriseInfo.CurrentZCM = this.txtZCM.Text;
                GlobalInfo.EnterpriseInfo.CurrentNSRSBH = this.txtNSRSBHZC.Text;
                string sRet = "0000";


                #region WP01

                string sH27 = "";

                // A null pack means the request could not be built. In that case sRet carries the
                // text that is shown to the user.
                byte[] buff = OrgPackService.OrgPackSrv.BuiTirPack("WP01", out sRet, sH27);
                if (buff == null)
                {
                    // Each WP01 failure deletes the IEDP_KJYWR_ZC row that SaveYzxx just wrote, so
                    // a failed registration leaves no saved row behind.
                    dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                    syncErrorMessage = sRet;
                    return;
                }
                byte[] buffRe27 = null;
                // With the offline box checked, buffRe27 stays null and the key fallback below is
                // taken.
                if (!this.LxCheckBox.Checked)
                    buffRe27 = CommunicatServic.HttpNetProvider.SyncNetPost(buff);


                // A null reply means the wizard is offline or the post failed. The key is tried
                // only when CurrentUkeyBZ is "Y". Each failure message depends on ZxCheckBox: when
                // it is checked, the failure is reported as a network send failure.
                if (buffRe27 == null)
                {
                    if (GlobalInfo.EnterpriseInfo.CurrentUkeyBZ.Equals("Y"))
                    {
                        if (this.UKeyConnTest())
                        {
                            // Reads the first file under \wlfp\xfxx\kpdzcxx on the key. An empty
                            // result means the connection failed or no file could be opened.
                            string xmlStr27 = this.LoadUkey("xfxx\\kpdzcxx");
                            if (!string.IsNullOrEmpty(xmlStr27))
                            {
                                // The XML is passed on as GB2312 bytes, boxed as an object.
                                object oa27 = Encoding.GetEncoding("gb2312").GetBytes(xmlStr27);
                                bool bSc27 = OrgPackService.OrgPackSrv.DoBizServiceWithoutTrip("WP01",
                                    oa27, out reReqinfo, out errorMessage);
                                if (!bSc27)
                                {
                                    dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                                    syncErrorMessage = errorMessage;
                                    return;
                                }
                            }
                            else
                            {
                                dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                                if (this.ZxCheckBox.Checked)
                                {
                                    syncErrorMessage = "网络发送失败！";
                                }
                                else
                                {
                                    syncErrorMessage = "开票点注册信息不能为空！";
                                }
                                return;
                            }
                        }
                        else
                        {
                            dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                            if (this.ZxCheckBox.Checked)
                            {
                                syncErrorMessage = "网络发送失败！";
                            }
                            else
                            {
                                syncErrorMessage = "请插入Ukey！";
                            }
                            return;
                        }
                    }
                    else
                    {
                        dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                        if (this.ZxCheckBox.Checked)
                        {
                            syncErrorMessage = "网络发送失败！";
                        }
                        else
                        {
                            syncErrorMessage = "获取开票点注册信息失败！";
                        }
                        return;
                    }
                }
                else
                {
                    // A reply that fails processing returns its errorMessage, which is then shown
                    // to the user.
                    bool bRetRead27 = OrgPackService.OrgPackSrv.ProceByReturnTirPack(
                        buffRe27, out reReqinfo, out errorMessage);
                    if (!bRetRead27)
                    {
                        dps.ExcuteCommandWithNonData("delete from IEDP_KJYWR_ZC");
                        syncErrorMessage = errorMessage;
                        return;
                    }
                }

                #endregion

                #region WP02

                // Stage one and a half (WP02) downloads the taxpayer's own information into
                // IEDP_KJYWRJCXX, from which EnterpriseInfo reads the taxpayer's name and codes.
                if (!this.LxCheckBox.Checked)
                {
                    // This stage runs only when online and has no key fallback. A pack that cannot
                    // be built is reported the same way as a failed post. Unlike WP01, a failure
                    // here leaves the IEDP_KJYWR_ZC row in place.
                    byte[] bufferH02 = OrgPackService.OrgPackSrv.BuiTirPack("WP02", out sRet, "");
                    byte[] bufferH02Re = bufferH02 == null ? null : CommunicatServic.HttpNetProvider.SyncNetPost(bufferH02);
                    if (bufferH02Re == null || !OrgPackService.OrgPackSrv.ProceByReturnTirPack(bufferH02Re, out reReqinfo, out errorMessage))
                    {
                        syncErrorMessage = bufferH02Re == null ? "网络发送失败！" : errorMessage;
                        return;
                    }
                }

                #endregion

                #region WP18

                string sH26 = string.Empty;

                // A null pack ends the sync with syncSuccess still false.
                byte[] bufferH26 = OrgPackService.OrgPackSrv.BuiTirPack("WP18", out sRet, sH26);
                if (bufferH26 == null)
                {

                    return;
                }

                byte[] bufferH26Re = null;
                // Posting is gated by the offline box, as in WP01.
                if(!this.LxCheckBox.Checked)
                    bufferH26Re = CommunicatServic.HttpNetProvider.SyncNetPost(bufferH26);


                if (bufferH26Re == null)
                {

                    // The key flag here comes from GetCfgBz()[1], not from CurrentUkeyBZ as in
                    // WP01. When this flag is not "Y", or the key test fails, the sync fails
                    // like the other WP18 paths.
                    if (Singleton<GetBz>.Instance.GetCfgBz()[1].Equals("Y"))
                    {
                        if (this.UKeyConnTest())
                        {
                            // Reads the first file under \wlfp\xfxx\yhxx when the network reply is
                            // missing.
                            string xmlStrH26 = this.LoadUkey("xfxx\\yhxx");
                            if (!string.IsNullOrEmpty(xmlStrH26))
                            {
                                object oaH26 = Encoding.GetEncoding("gb2312").GetBytes(xmlStrH26);
                                bool sb1 = OrgPackService.OrgPackSrv.DoBizServiceWithoutTrip("WP18",
                                    oaH26, out reReqinfo, out errorMessage);
                                if (!sb1)
                                {
                                    return;
                                }
                            }
                            else
                            {

                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // Reached only when the key data was processed successfully; every other
                    // branch above has returned.
                    this.syncSuccess = true;

                }
                else
                {
                    // A network reply that fails processing ends the sync without success.
                    bool bRetRead21 = OrgPackService.OrgPackSrv.ProceByReturnTirPack(
                        bufferH26Re, out reReqinfo, out errorMessage);
                    if (!bRetRead21)
                    {
                        return;
                    }
                }

                #endregion

                //通讯成功
                this.syncSuccess = true;

                #endregion

            }
            catch (Exception ex)
            {
                // Any exception, including one from XML or key handling, is turned into a failure
                // whose message is shown.
                this.syncSuccess = false;
                this.syncErrorMessage = ex.Message;
            }
            finally
            {
                // Runs after every return and exception, so the wizard buttons are always
                // restored.
                this.FinishSyncEnterpriseInfo();
            }
        }

        /// <summary>
        /// Replaces all of IEDP_ZC with a single row. The values come by position from the first
        /// six children of /taxXML/ZCXX, so the child order must match the column list. The delete
        /// and the insert go to the data service in one call. A missing ZCXX node or a missing
        /// child throws.
        /// </summary>
        private bool AddKpd(string xml)
        {
            List<string> sqlList = new List<string>();

            string sql = "delete from IEDP_ZC ";
            sqlList.Add(sql);

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            XmlNode Node = xmldoc.SelectSingleNode(@"/taxXML/ZCXX");
            // Each value is escaped by EscapeSql before it is concatenated into the statement.
            sql = @"insert into IEDP_ZC (ZCM,NSRDZDAH,KPDID,KPDMC,SJKPDID,SJKPDMC) values ('" + EscapeSql(Node.ChildNodes[0].InnerText) + "','" + EscapeSql(Node.ChildNodes[1].InnerText) + "','" + EscapeSql(Node.ChildNodes[2].InnerText) + "','" + EscapeSql(Node.ChildNodes[3].InnerText) + "','" + EscapeSql(Node.ChildNodes[4].InnerText) + "','" + EscapeSql(Node.ChildNodes[5].InnerText) + "')";
            sqlList.Add(sql);
            if (dps.ExcuteCommandWithNonData(sqlList.ToArray()))
            {
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Clears IEDP_Users and IEDP_UserRole, then adds one user row and one role row for each
        /// /taxXML/KPY/item, all in a single call. An empty item list leaves both tables empty.
        /// </summary>
        private bool AddUser(string xml)
        {
            List<string> sqlList = new List<string>();

            string sql = "delete from IEDP_Users ";
            sqlList.Add(sql);
            sql = "delete  from IEDP_UserRole";
            sqlList.Add(sql);


            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            XmlNodeList xmlNodeList = xmldoc.SelectNodes("/taxXML/KPY/item");
            foreach (XmlNode Node in xmlNodeList)
            {
                string ID = Node.ChildNodes[0].InnerText;
                string UserName = Node.ChildNodes[1].InnerText;
                string Description = Node.ChildNodes[2].InnerText;
                string Password = Node.ChildNodes[3].InnerText;
                string Salt = Node.ChildNodes[4].InnerText;
                string Role = Node.ChildNodes[5].InnerText;

                // ID is concatenated without quotes, so it must be numeric text. SSKPDID comes
                // from EnterpriseInfo.CurrentKPDID rather than from the item. Every user gets the
                // same fixed Password and Salt values.
                sql = "insert into IEDP_Users(ID,UserName,Description,[Password],Salt,SSKPDID)values(" + ID + ",'" + EscapeSql(UserName) + "','" + EscapeSql(Description) + "','<DEFAULT_PASSWORD_HASH>','<DEFAULT_PASSWORD_SALT>','" + EscapeSql(GlobalInfo.EnterpriseInfo.CurrentKPDID) + "')";
                sqlList.Add(sql);
                sql = "insert into IEDP_UserRole(UserID,RoleID)values(" + ID + ",'" + EscapeSql(Role) + "')";
                sqlList.Add(sql);



            }
            if (dps.ExcuteCommandWithNonData(sqlList.ToArray()))
            {
                return true;
            }
            return false;
        }
        #region 进度
        private delegate void OnSyncEnterpriseInfoFinished();
        /// <summary>
        /// Called on the worker thread, where InvokeRequired is true, so it re-enters itself on the
        /// UI thread. Invoke blocks the worker until the message box is closed.
        /// </summary>
        private void FinishSyncEnterpriseInfo()
        {
            if (this.InvokeRequired)
            {
                OnSyncEnterpriseInfoFinished onSyncEnterpriseInfoFinished = new OnSyncEnterpriseInfoFinished(this.FinishSyncEnterpriseInfo);
                this.Invoke(onSyncEnterpriseInfoFinished);
            }
            else
            {
                // On success, Back is disabled and the Cancel button, relabelled, becomes the way
                // out of the wizard.
                if (this.syncSuccess)
                {
                    this.lblInfo.Visible = true;
                    this.lblInfo.Text = "初始化数据保存成功！";
                    this.pgBarXXX.Visible = false;
                    this.initWizard.BackEnabled = false;
                    this.initWizard.CancelText = "完成";
                    this.initWizard.CancelEnabled = true;
                    MessageBox.Show(this, "初始化成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    this.lblInfo.Text = "初始化数据保存失败！";
                    this.pgBarXXX.Visible = false;
                    this.initWizard.BackEnabled = true;
                    this.initWizard.CancelText = "取消";
                    this.initWizard.CancelEnabled = true;
                    MessageBox.Show(this, this.syncErrorMessage, "初始化数据异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        /// <summary>
        /// Network settings are written before the registration row. A failure in SaveNetParam
        /// skips the row entirely. A failed insert in SaveYzxx returns false without throwing, and
        /// false is then returned here as well.
        /// </summary>
        private bool SaveData()
        {
            // SaveNetParam runs first. An exception from either step shows message 1140201 and
            // returns false.
            try
            {
                this.SaveNetParam();
                if (!this.SaveYzxx())
                    return false;

                return true;
            }
            catch (Exception)
            {
                MessageDialog.Show(1140201, new object[] { });
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL string literal, e.g. O'Neil
        /// becomes O''Neil. Null passes through and concatenates as an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 注册申领信息
        /// </summary>
        /// <returns></returns>
        private bool SaveYzxx()
        {
            // Both NSRSBH and SBMM take txtNSRSBHZC. RZFS stores the combo's SelectedIndex as
            // text, so it is "-1" when nothing is selected. LXKJBZ is "Y" only when the offline
            // box is checked.
            string strSql = "";
            string strSBMM = this.txtNSRSBHZC.Text;
            string strSFRZZS = this.txtNSRMCZC.Text;
            string strRZFS = this.cmbRZFS.Text;
            string strRZBZ = this.cmbRZFS.SelectedIndex.ToString();
            string index = "N";
            if (this.LxCheckBox.Checked)
                index = "Y";
            string nsrsbh = this.txtNSRSBHZC.Text;

            // The delete runs as a separate call and its result is not checked; only the insert
            // result decides the return value.
            strSql = "delete from IEDP_KJYWR_ZC;";
            dps.ExcuteCommandWithNonData(strSql);

            string rzzs = "";
            // strRZBZ and index are not escaped; they only hold digits, "-1", "Y" or "N".
            strSql = "insert into IEDP_KJYWR_ZC (NSRSBH,NSRMC,RZFS,RZZS,SBMM,LXKJBZ) VALUES ('" + EscapeSql(strSBMM) + "','" + EscapeSql(strSFRZZS) + "','" + strRZBZ + "','" + rzzs + "','" + EscapeSql(nsrsbh) + "','" + index + "')";
            bool flag = dps.ExcuteCommandWithNonData(strSql);
            if (!flag)
            {
                MessageBox.Show("保存数据失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the first IEDP_KJYWR_ZC row back into the registration fields. The stored RZFS
        /// text is used as the combo's SelectedIndex.
        /// </summary>
        private void LoadYzxx()
        {
            string strSql = "select * from  IEDP_KJYWR_ZC ";
            DataSet ds = dps.QueryData(strSql);
            if (ds.Tables[0].Rows.Count > 0)
            {
                this.txtNSRSBHZC.Text = ds.Tables[0].Rows[0]["NSRSBH"].ToString();
                this.txtNSRMCZC.Text = ds.Tables[0].Rows[0]["NSRMC"].ToString();
                if (ds.Tables[0].Rows[0]["RZFS"].ToString() != "")
                {
                    this.cmbRZFS.SelectedIndex = Convert.ToInt16(ds.Tables[0].Rows[0]["RZFS"].ToString());
                }
                if (Convert.ToInt16(ds.Tables[0].Rows[0]["RZFS"].ToString()) != 0)
                {
                    this.txtNSRSBHZC.Text = ds.Tables[0].Rows[0]["SBMM"].ToString();
                }
                // "Y" restores the offline choice; any other value restores online.
                if (ds.Tables[0].Rows[0]["LXKJBZ"].ToString().Equals("Y"))
                {
                    LxCheckBox.Checked = true;
                    ZxCheckBox.Checked = false;
                }
                else
                {
                    LxCheckBox.Checked = false;
                    ZxCheckBox.Checked = true;
                }
            }
            else
            {
                this.txtNSRSBHZC.Text = "";
                this.txtNSRMCZC.Text = "";
                this.cmbRZFS.SelectedIndex = 0;
                this.txtNSRSBHZC.Text = "";
            }
        }

        private void initWizard_BeforeSwitchPages(object sender, Wizard.BeforeSwitchPagesEventArgs e)
        {
            WizardPage page = initWizard.Pages[e.OldIndex];
        }

        /// <summary>
        /// Any answer other than Yes sets e.Cancel and keeps the wizard open. After a successful
        /// sync this button reads "完成", so the same prompt appears there too.
        /// </summary>
        private void initWizard_Cancel(object sender, CancelEventArgs e)
        {
            if (MessageBox.Show("您要退出系统初始化向导吗？", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }




        #endregion

       
     
        #region Ukey读写操作
        
        /// <summary>
        /// Holds the key connection opened by OpentCon until LoadUkey disconnects it in its finally
        /// block.
        /// </summary>
        OperateHiddenZone opearate = null;
        /// <summary>
        /// Returns 1 when construction or connect throws; otherwise it returns UKHiddenConnect's
        /// result, where callers treat 0 as connected.
        /// </summary>
        private int OpentCon()
        {
            int ret = 1;
            try
            {
                opearate = new OperateHiddenZone();
                ret = opearate.UKHiddenConnect("<UKEY_PIN>");//UKey写入密码
            }
            catch 
            {

            }
            return ret;
        }
        

        

        /// <summary>
        /// Uses its own connection, which the finally block always disconnects. It returns true
        /// only when the connect result is 0, and errors during disconnect are ignored.
        /// </summary>
        public bool UKeyConnTest()
        {
            HiddenZoneLib.OperateHiddenZone oHiddenZone = null;
            try
            {
                oHiddenZone = new HiddenZoneLib.OperateHiddenZone();
                int ret = oHiddenZone.UKHiddenConnect("<UKEY_PIN>");
                if (ret == 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (oHiddenZone != null)
                {
                    try
                    {
                        oHiddenZone.UKHiddenDisConnect();
                    }
                    catch
                    {

                    }
                }
            }
        }
        private string LoadUkey(string file)
        {
            string s = string.Empty;
            int ret = OpentCon();
            if (ret == 0)
            {
                try
                {
                    string filename = @"\wlfp\" + file + @"\*";//最长257为宜
                    string file_path = "";//文件路径（使用遍历查找函数获得）
                    uint file_desc = 0; //文件描述符
                    uint file_size = 0; //文件大小
                    string buf = string.Empty;   //从UKey中取出数据

                    file_path = "\\wlfp\\" + file + "\\" + opearate.UKHiddenFindFirstFile(ref filename).Split('|')[1];//使用遍历查找文件函数获得文件的路径
                    file_desc = opearate.UKHiddenOpenFile(ref file_path, 0x01);//打开该文件，得到该文件描述符
                    if (file_desc != 0x0)
                    {
                        file_size = opearate.UKHiddenGetFileLength(file_desc);//获取打开文件的大小
                        s = opearate.UKHiddenReadFile(file_desc, file_size); //打开文件并返回文件内容
                        // 9 is the length of "</taxXML>", so text after the closing tag is cut
                        // off. When the tag is absent, IndexOf gives -1, l becomes 8, and only the
                        // first 8 characters remain.
                        int l = s.IndexOf(@"</taxXML>") + 9;
                        s = s.Substring(0, l);
                        opearate.UKHiddenCloseFile(file_desc); //关闭文件描述符
                    }
                }
                catch
                {
                    MessageBox.Show(string.Format("遍历Ukey下{0}文件夹下所有文件出错！", file), "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Application.Exit();
                }
                finally
                {
                    // Runs even after an error, so the key connection opened by OpentCon is
                    // released.
                    opearate.UKHiddenDisConnect();//断开连接
                }
            }
            return s;
        }


        /// <summary>
        /// Reads the first four children of the root element by position: NSRSBH, name, flag and
        /// registration code. Flag "10" selects online; any other value selects offline. All the
        /// fields are then disabled, so the key's values cannot be edited.
        /// </summary>
        private void LoadCtr(string xml)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            XmlNode Node = xmldoc.DocumentElement;

            string nsrsbh = Node.ChildNodes[0].InnerText;
            string nsrmc = Node.ChildNodes[1].InnerText;
            string bz = Node.ChildNodes[2].InnerText;
            string zcm = Node.ChildNodes[3].InnerText;

            this.txtNSRSBHZC.Text = nsrsbh;
            this.txtNSRMCZC.Text = nsrmc;
            this.txtZCM.Text = zcm;
            if (bz.Equals("10"))
            {
                this.ZxCheckBox.Checked = true;
                this.LxCheckBox.Checked = false;
            }
            else
            {
                this.ZxCheckBox.Checked = false;
                this.LxCheckBox.Checked = true;
            }

            this.txtNSRSBHZC.Enabled = false;
            this.txtNSRMCZC.Enabled = false;
            this.txtZCM.Enabled = false;
            this.ZxCheckBox.Enabled = false;
            this.LxCheckBox.Enabled = false;
        }
        #endregion
        
        #region 界面及控件事件
        private void SetupWizard_Load(object sender, EventArgs e)
        {
            // Prefills the registration page from the key file under \wlfp\zcxx when one is found.
            // Next is enabled whether or not a file was found.
            string kpdXml = this.LoadUkey("zcxx");
            if (!string.IsNullOrEmpty(kpdXml))
            {
                this.LoadCtr(kpdXml);
            }


            this.initWizard.NextEnabled = true;
            this.initWizard.CancelText = "取消";
            this.initWizard.CancelEnabled = true;
        }

        /// <summary>
        /// 8、	网络参数
        /// </summary>
        private void SaveNetParam()
        {
            NetParamSection section = new NetParamSection();
            ApplicationCfg dbAppCfg = Singleton<ApplicationCfg>.Instance;
            section.DataServer = this.url.Trim();
            section.FtpUserPass = "<FTP_PASSWORD_BASE64>";
            section.TimeOut = this.timeout;
            // An existing section is overwritten; otherwise a new one is added, so repeated saves
            // do not add duplicates.
            if (dbAppCfg.GetCustomSection<NetParamSection>("NetParamSection") != null)
                dbAppCfg.SetSection<NetParamSection>("NetParamSection", section);
            else
                dbAppCfg.AddSection<NetParamSection>("NetParamSection", section);
        }

        private void txtNsrsbh_TextChanged(object sender, EventArgs e)
        {
            // Enables Next only when txtNSRSBHZC and txtNSRMCZC are both non-empty. The text is
            // not trimmed here.
            if (this.txtNSRSBHZC.Text == "" || this.txtNSRMCZC.Text == "")
            {
                this.initWizard.NextEnabled = false;
            }
            else
            {
                this.initWizard.NextEnabled = true;
            }
        }

        private void txtNsrmc_TextChanged(object sender, EventArgs e)
        {
            if (this.txtNSRSBHZC.Text == "" || this.txtNSRMCZC.Text == "")
            {
                this.initWizard.NextEnabled = false;
            }
            else
            {
                this.initWizard.NextEnabled = true;
            }
        }

        private void cmbRZFS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbRZFS.SelectedValue.ToString() == "0")
            {
            }
            else
            {
            }
        }

        private void txtSBMM_TextChanged(object sender, EventArgs e)
        {
            if (this.txtNSRSBHZC.Text == "")
            {
                this.initWizard.NextEnabled = false;
            }
            else
            {
                this.initWizard.NextEnabled = true;
            }
        }

        private void txtSFRZZS_TextChanged(object sender, EventArgs e)
        {
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        private void initWizard_Finish(object sender, EventArgs e)
        {
        }

        //校验注册码
        private void txtZCM_TextChanged(object sender, EventArgs e)
        {
            // These three handlers share the same test. They only enable Next; disabling happens
            // when pageTxmm is entered.
            if (this.txtZCM.Text.Trim().Length != 0 && this.txtNSRMCZC.Text.Trim().Length != 0 && this.txtNSRSBHZC.Text.Trim().Length != 0)
                this.initWizard.NextEnabled = true;
        }

        private void txtNSRMCZC_TextChanged(object sender, EventArgs e)
        {
            if (this.txtZCM.Text.Trim().Length != 0 && this.txtNSRMCZC.Text.Trim().Length != 0 && this.txtNSRSBHZC.Text.Trim().Length != 0)
                this.initWizard.NextEnabled = true;
        }

        private void txtNSRSBHZC_TextChanged(object sender, EventArgs e)
        {
            if (this.txtZCM.Text.Trim().Length != 0 && this.txtNSRMCZC.Text.Trim().Length != 0 && this.txtNSRSBHZC.Text.Trim().Length != 0)
                this.initWizard.NextEnabled = true;
        }


        /// <summary>
        /// 加载认证方式下拉列表
        /// </summary>
        private void InitcmbRZFS()
        {
            // Shows RZMC with RZDM as the value. A null or empty result leaves the combo's earlier
            // binding unchanged.
            string strSql = "select * from IEDP_RZFS";
                DataSet ds = dps.QueryData(strSql);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        this.cmbRZFS.DataSource = ds.Tables[0];
                        this.cmbRZFS.DisplayMember = "RZMC";
                        this.cmbRZFS.ValueMember = "RZDM";
                    }
                }
        }


        #endregion

        /// <summary>
        /// Checking one box clears the other, but unchecking does not check the other, so both can
        /// end up clear. Both clear behaves like online: SaveYzxx writes "N" and SyncWorkThread
        /// posts.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ZxCheckBox.Checked)
            {
                LxCheckBox.Checked = false;
            }
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (LxCheckBox.Checked)
            {
                ZxCheckBox.Checked = false;
            }
        }
    }
}
