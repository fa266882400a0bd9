/*
 * Uploads hand-written invoice records to a remote service and, once the service accepts them,
 * mirrors the result in local tables. The first tab sends one issued invoice as a "ZKP04" request.
 * On acceptance it replaces any earlier local issue record for the same type, code and number, and
 * removes that number from the stock range that held it. The second tab sends one blank-invoice
 * range as a "ZKP05" request, then rewrites the local stock for the current issuing point with
 * that range split out. In red mode, CheckHCFP looks up the matching blue invoice and fills the
 * form; it also stores that invoice's date and amount in lpkprq and lzje, which CheckIt later
 * compares against.
 */
#region 命名空间引用

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.CommunicatServic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Controls;
using PeldaLin.IEDP.BaseClasses;

using OrgPackService;
#endregion

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPXXSC : System.Windows.Forms.UserControl
    {
        #region 变量定义

        /// <summary>
        /// Shared data provider. The blank-invoice branch uses it to read the empty stock table
        /// shape and to run the final batch update.
        /// </summary>
        private DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// Issue date of the blue invoice last looked up by CheckHCFP. CheckIt rejects a red
        /// invoice dated earlier than this; until a lookup runs it holds the time the control was
        /// created.
        /// </summary>
        private DateTime lpkprq = DateTime.Now;//对应蓝字发票开具日期
        /// <summary>
        /// Amount of the blue invoice last looked up by CheckHCFP. CheckIt requires the absolute
        /// red amount to be at most this value, so while it is still 0 every negative red amount
        /// fails that check.
        /// </summary>
        private decimal lzje = 0.00M;
        #endregion

        #region 窗体初始化

        /// <summary>
        /// Builds the designer controls; no data is loaded until the Load event.
        /// </summary>
        public FPXXSC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the issuer and operator fields, then the invoice-type lists for both tabs, then
        /// the buyer name and tax-id lists.
        /// </summary>
        private void FPXXSC_Load(object sender, EventArgs e)
        {
            InitBase();
            InitFPMC();
            InitSPF();
        }

        #endregion

        #region 通用窗体事件

        /// <summary>
        /// Runs only after the user confirms. The selected tab decides the path: the issued-invoice
        /// upload with local replacement, or the blank-range upload with the stock rewrite. Each
        /// failure shows its own message and leaves local data untouched.
        /// </summary>
        private void btnSC_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("请确认是否上传发票信息？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Disabled here and turned back on at the end of the method, and also on the early
                // return for an invoice that is not found.
                btnSC.Enabled = false;
                if (tabControl1.SelectedTab == tab1)
                {
                    // CheckIt shows its own message when it fails, so a false result simply falls
                    // through to re-enabling the button.
                    if (CheckIt())
                    {


                        // CheckIt has already required a non-empty invoice name, so the type value
                        // read here comes from a selected item.
                        string fpzl_dm = (cmbFPMC.EditValue).ToString();
                        string fp_dm = cmbFPDM.Text.Trim();
                        string fphm = txtFPHM.Text.Trim();
                        /*判断该发票是否存在于发票库存，如果不存在，则不做上传处理*/
                        if (!CheckFpIsExist(fpzl_dm, fp_dm, fphm))
                        {
                            MessageBox.Show("此发票不在库存范围内或不在开具信息中，请确认录入数据是否正确！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            btnSC.Enabled = true;
                            return;
                        }
                        //开具信息IEDP_FP_KJXX
                        DataSet saveSet = new DataSet();
                        // Every column is string-typed, so amount and date go out exactly as the
                        // text shown in the controls.
                        DataTable dt = new DataTable();
                        dt.Columns.AddRange(new DataColumn[]
                        {
                            new DataColumn("NSRSBH", typeof(string)),
                            new DataColumn("SWJGLX", typeof(string)),
                            new DataColumn("HYFL_DM", typeof(string)), 
                            new DataColumn("FPZL_DM", typeof(string)), 
                            new DataColumn("FP_DM", typeof(string)),
                            new DataColumn("FPHM", typeof(string)), 
                            new DataColumn("KPRQ", typeof(string)), 
                            new DataColumn("HJJE", typeof(string)), 
                            new DataColumn("KJZT_DM", typeof(string)), 
                            new DataColumn("KPR", typeof(string)), 
                            new DataColumn("KPF_MC", typeof(string)), 
                            new DataColumn("KPF_SBH", typeof(string)), 
                            new DataColumn("SPF_MC", typeof(string)),
                            new DataColumn("SPF_SBH", typeof(string)), 
                            new DataColumn("SE", typeof(string)), 
                            new DataColumn("CXH", typeof(string)), 
                            new DataColumn("SFHZFP", typeof(string)), 
                            new DataColumn("DYLZ_FPDM", typeof(string)),
                            new DataColumn("DYLZ_FPHM", typeof(string)), 
                            new DataColumn("KJHZYY", typeof(string)), 
                            new DataColumn("SFMSFP", typeof(string))
                        });
                        DataRow row = dt.NewRow();
                        row["NSRSBH"] = EnterpriseInfo.CurrentNSRSBH;
                        row["SWJGLX"] = "0";//税务机关类型是否为被代开企业：0为否，1为是
                        row["HYFL_DM"] = "";
                        row["FPZL_DM"] = fpzl_dm;
                        row["FP_DM"] = fp_dm;
                        row["FPHM"] = fphm;
                        row["KPRQ"] = dtKPRQ.Text;
                        row["HJJE"] = txtKPJE.Text;
                        // "20" is sent when the void box is checked, otherwise "10".
                        row["KJZT_DM"] = chkSFZF.Checked ? "20" : "10";//开具状态默认正常开具
                        row["KPR"] = txtKPR.Text;
                        row["KPF_MC"] = txtKPFMC.Text.Trim();
                        row["KPF_SBH"] = txtKPFSBH.Text.Trim();
                        row["SPF_MC"] = cmbSPFMC.Text.Trim();
                        row["SPF_SBH"] = cmbSPFSBH.Text.Trim();
                        // Tax is always sent as "0.00" and the serial field as empty.
                        row["SE"] = "0.00";
                        row["CXH"] = "";
                        row["SFHZFP"] = chkSFHZ.Checked ? "Y" : "N";
                        row["DYLZ_FPDM"] = txtLZFPDM.Text.Trim();
                        row["DYLZ_FPHM"] = txtLZFPHM.Text.Trim();
                        row["KJHZYY"] = txtHZYY.Text.Trim();
                        row["SFMSFP"] = chkSFMS.Checked ? "Y" : "N";
                        dt.Rows.Add(row);
                        saveSet.Tables.Add(dt);
                        // The request builder receives an array holding the single row, not the
                        // DataSet itself.
                        DataRow[] sourceRow = new DataRow[1];
                        saveSet.Tables[0].Rows.CopyTo(sourceRow, 0);
                        string retCode = "";
                        string retInfo = "";
                        string retMes = "";

                        // A null result means the request could not be packed; that case is
                        // handled by the last else of this block.
                        byte[] sendBytes = OrgPackSrv.BuiTirPack("ZKP04", out retMes, (Object)sourceRow);
                        if (sendBytes != null)
                        {
                            // A null reply is treated as a network failure.
                            byte[] resBytes = HttpNetProvider.SyncNetPost(sendBytes);
                            if (resBytes != null)
                            {
                                bool isTrue = OrgPackSrv.ProceByReturnTirPack(resBytes, out retCode, out retInfo);
                                // A failed parse or a return code of "-3" counts as a rejection
                                // here. Otherwise the local records are written.
                                if (isTrue && retCode != "-3")
                                {
                                    // Looks for an existing local issue record for the same type,
                                    // code and number. If one exists, its main and extension rows
                                    // are deleted in the same batch, so re-uploading an invoice
                                    // replaces it instead of adding a second copy.
                                    string oldkpid = FPManage.CheckKjxx(fpzl_dm, fp_dm, fphm);
                                    // One new id links the main row and the extension row built
                                    // next.
                                    string kpid = FPManage.GetNewRowID();
                                    DataSet dskj = SetKJXX(kpid, saveSet);
                                    DataSet dskz = SetKZXX(kpid, saveSet);
                                    // Works on the stock ranges for this type and code, with the
                                    // issued number taken out.
                                    DataSet dsfpkc = SetFPKC(fpzl_dm, fp_dm, fphm);
                                    List<object> ls = new List<object>();
                                    if (!string.IsNullOrEmpty(oldkpid))
                                    {
                                        ls.Add("delete from IEDP_FP_KJXX where KPID='" + oldkpid + "'");

                                        ls.Add("delete from IEDP_FP_KJXX_KZ where KPID='" + oldkpid + "'");
                                    }
                                    // The two delete statements, when present, come before the
                                    // three DataSets. The name array gives the table for each
                                    // DataSet in the order they were added.
                                    ls.Add(dskj);
                                    ls.Add(dskz);
                                    ls.Add(dsfpkc);
                                    bool ret = FPManage.UpdateDataComplix(ls, new string[] { "IEDP_FP_KJXX", "IEDP_FP_KJXX_KZ", "IEDP_FP_KC" });
                                    if (ret)
                                    {
                                        MessageBox.Show("发票开具信息上传成功!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else
                                    {
                                        MessageBox.Show("本地数据库更新错误，请重新上传！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);

                                    }
                                }
                                else
                                {
                                    // Only for return code "-3" is the message replaced by the
                                    // CLZT_SM text of the first status row held in SessionState.
                                    // Otherwise the text returned by the parser is shown.
                                    DataRow[] sessionState = retCode == "-3" ? OrgPackSrv.SessionState as DataRow[] : null;
                                    if (sessionState != null && sessionState.Length > 0)
                                        retInfo = sessionState[0]["CLZT_SM"].ToString();
                                    MessageBox.Show("上传失败：" + retInfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                MessageBox.Show("网络发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            MessageBox.Show("请求报文拼装失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                    }
                }
                else
                {
                    // CheckIt2 checks only that the fields are filled; whether the range is valid
                    // is left to CheckValidForHM below.
                    if (CheckIt2())
                    {
                        string fpzl_dm = (cmbKB_FPMC.EditValue).ToString();
                        string fp_dm = cmbKB_FPDM.Text.Trim();
                        string qh = txtFPQH.Text.Trim();
                        string zh = txtFPZH.Text.Trim();
                        // jcds holds the currently available stock; hxkcds provides the table that
                        // receives the one range row to be sent.
                        DataSet jcds = FPManage.GetAvialableKC();
                        DataSet hxkcds = FPManage.GetNullHxKC();
                        DataTable hxkcds_ds = hxkcds.Tables[0];
                        DataRow hxkcdr = hxkcds_ds.NewRow();
                        hxkcdr["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                        hxkcdr["RKRQ"] = DateTime.Now;
                        hxkcdr["FPZL_DM"] = fpzl_dm;
                        hxkcdr["FP_DM"] = fp_dm;
                        hxkcdr["FPQH"] = qh;
                        hxkcdr["FPZH"] = zh;
                        // Sheet count is inclusive. For example, start 00000101 and end 00000150
                        // give 150 - 101 + 1 = 50.
                        hxkcdr["FS"] = (long.Parse(zh) - long.Parse(qh) + 1).ToString();
                        hxkcds_ds.Rows.Add(hxkcdr);
                        // If the range fails this check, the method shows no message of its own
                        // and only re-enables the button.
                        if (FPManage.CheckValidForHM(jcds, hxkcds))
                        {
                            string retCode = "";
                            string retInfo = "";
                            string retMes = "";

                            // Unlike the first tab, the whole DataSet is passed to the request
                            // builder.
                            byte[] sendBytes = OrgPackSrv.BuiTirPack("ZKP05", out retMes, (Object)hxkcds);
                            if (sendBytes != null)
                            {
                                byte[] resBytes = HttpNetProvider.SyncNetPost(sendBytes);
                                if (resBytes != null)
                                {
                                    bool isTrue = OrgPackSrv.ProceByReturnTirPack(resBytes, out retCode, out retInfo);
                                    if (isTrue)
                                    {
                                        
                                        // The available stock, with the uploaded range split out,
                                        // becomes the new content of the stock table for this
                                        // issuing point.
                                        DataSet dsFpkc=FPManage.SpliteZKC(jcds, hxkcds);
                                        FPManage.UpdateFS(dsFpkc.Tables[0]);

                                        // The always-false condition returns no rows, only the
                                        // column layout of the stock table, to copy rows into.
                                        DataSet newFpkcds = dps.QueryData("select * from iedp_fp_kc where 1=0");

                                        foreach (DataRow dr in dsFpkc.Tables[0].Rows)
                                        {
                                            DataRow dRow = newFpkcds.Tables[0].NewRow();
                                            // Copying the values into rows added to a fresh table
                                            // gives them the Added state, so the update inserts
                                            // them as new rows.
                                            dRow.ItemArray = dr.ItemArray;
                                            newFpkcds.Tables[0].Rows.Add(dRow);
                                        }

                                        List<object> lsobj = new List<object>();
                                        // First deletes all stock rows of the current issuing
                                        // point and taxpayer, then inserts the rebuilt ranges and
                                        // the new range record. The stock for this point is
                                        // therefore rewritten as a whole rather than edited in
                                        // place.
                                        lsobj.Add("delete from IEDP_FP_KC where KPDID='" + EnterpriseInfo.CurrentKPDID + "' and NSRDZDAH='" + EnterpriseInfo.CurrentNSRDZDAH + "'");
                                        lsobj.Add(newFpkcds);
                                        lsobj.Add(hxkcds);
                                        // Table names match the two DataSets in the order they
                                        // were added to the list.
                                        if (dps.UpdateDataComplix(lsobj, new string[] { "IEDP_FP_KC","IEDP_FP_HXKC" }) )
                                        
                                        {
                                            MessageBox.Show("空白异常信息上传成功!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                        else {
                                            MessageBox.Show("本地数据库更新错误，请重新上传！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("上传失败：" + retInfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("网络发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                MessageBox.Show("请求报文拼装失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
                btnSC.Enabled = true;
            }
        }
        /// <summary>
        /// Builds one new row, shaped like IEDP_FP_KJXX, from the single request row plus the
        /// current taxpayer, operator and issuing point. It returns null when the shape query
        /// returns null.
        /// </summary>
        private DataSet SetKJXX(string kpid, DataSet dsSource)
        {
            DataSet result = FPManage.Query("select * from IEDP_FP_KJXX WHERE 1=2");
            if (result == null) return null;
            DataRow dr = result.Tables[0].NewRow();
            dr["KPID"] = kpid;
            dr["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
            dr["UserID"] = SysInfo.CurrentOperatorID;
            dr["KPDID"] = EnterpriseInfo.CurrentKPDID;
            dr["FPZL_DM"] = dsSource.Tables[0].Rows[0]["FPZL_DM"].ToString();
            dr["FP_DM"] = dsSource.Tables[0].Rows[0]["FP_DM"].ToString();
            dr["FPHM"] = dsSource.Tables[0].Rows[0]["FPHM"].ToString();
            dr["HYFL_DM"] = "";
            dr["SPF_SBH"] = dsSource.Tables[0].Rows[0]["SPF_SBH"].ToString();
            dr["SPF_MC"] = dsSource.Tables[0].Rows[0]["SPF_MC"].ToString();
            dr["KPF_MC"] = dsSource.Tables[0].Rows[0]["KPF_MC"].ToString();
            dr["HJJE"] = dsSource.Tables[0].Rows[0]["HJJE"].ToString();
            dr["KPRQ"] = dsSource.Tables[0].Rows[0]["KPRQ"].ToString();
            dr["KJZT_DM"] = dsSource.Tables[0].Rows[0]["KJZT_DM"].ToString();
            // Entry and change time share the same "yyyy-MM-dd HH:mm:ss" text of the moment the
            // row is built.
            dr["LRRQ"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["XGRQ"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Print, upload and list flags are stored as the text "false", "true" and "false"; the
            // row is marked uploaded because it is only built after the service accepts the
            // invoice.
            dr["DYZT"] = "false";
            dr["SCZT"] = "true";
            dr["SFSCJZQD"] = "false";
            // The issuer field is read from the control again, not from the request row.
            dr["KPR"] = txtKPR.Text.Trim();
            dr["SWJGLX"] = dsSource.Tables[0].Rows[0]["SWJGLX"].ToString();
            result.Tables[0].Rows.Add(dr);
            return result;
        }
        /// <summary>
        /// Builds the matching extension row under the same id. Its void, tax-free and red flags
        /// are stored as "true"/"false" text from the checkboxes, while the request carried Y/N for
        /// the same flags.
        /// </summary>
        private DataSet SetKZXX(string kpid, DataSet dsSource)
        {
            DataSet result = FPManage.Query("select * from IEDP_FP_KJXX_KZ WHERE 1=2");
            if (result == null) return null;
            DataRow dr = result.Tables[0].NewRow();
            dr["KPID"] = kpid;
            dr["LRRQ"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["XGRQ"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["KPR"] = txtKPR.Text.Trim();
            dr["KPRQ"] = dsSource.Tables[0].Rows[0]["KPRQ"].ToString();
            dr["SE"] = 0;
            dr["DYLZ_FPHM"] = dsSource.Tables[0].Rows[0]["DYLZ_FPHM"].ToString();
            dr["DYLZ_FPDM"] = dsSource.Tables[0].Rows[0]["DYLZ_FPDM"].ToString();
            dr["KJHZYY"] = dsSource.Tables[0].Rows[0]["KJHZYY"].ToString();
            dr["SFZFFP"] = chkSFZF.Checked ? "true" : "false"; ;
            dr["SFMSFP"] = chkSFMS.Checked ? "true" : "false";
            dr["SFHZFP"] = chkSFHZ.Checked ? "true" : "false";
            dr["BZ"] = string.Empty;
            result.Tables[0].Rows.Add(dr);
            return result;
        }
        /// <summary>
        /// Turning red mode on clears the invoice fields and locks the type, buyer and flag
        /// controls. Upload is enabled again only when the blue code and number already have valid
        /// lengths and CheckHCFP accepts the blue invoice.
        /// </summary>
        private void chkSFHZ_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSFHZ.Checked)
            {
                btnSC.Enabled = false;
                ClearCtrText();
                SetEnable(false);

                string lzfpdm = txtLZFPDM.Text.Trim();
                string lzfphm = txtLZFPHM.Text.Trim();
                int lzdmlen = lzfpdm.Length;
                int lzhmlen = lzfphm.Length;
                string hzyy = txtHZYY.Text.Trim();
                // Lengths follow the input masks: a code of 10 or 12 characters and a number of 8
                // or 10. For example, an 11-character code skips the lookup and leaves upload
                // disabled.
                if (!(string.IsNullOrWhiteSpace(lzfpdm)) && !(string.IsNullOrWhiteSpace(lzfphm))
                    && (lzdmlen == 12 || lzdmlen ==10) && (lzhmlen == 8 || lzhmlen == 10))
                {
                    if (CheckHCFP(lzfpdm, lzfphm))
                    {
                        btnSC.Enabled = true;
                    } 
                }
            }
            else
            {
                // Clearing these texts can run the TextChanged handlers below, which clear and
                // lock the form. The operator, date and enabled state are therefore restored after
                // this step, not before it.
                txtLZFPDM.Text = string.Empty;
                txtLZFPHM.Text = string.Empty;
                txtHZYY.Text = string.Empty;
                txtKPR.Text = SysInfo.CurrentOperatorName;
                dtKPRQ.Text = DateTime.Now.ToString("yyyy-MM-dd");
                SetEnable(true);
                btnSC.Enabled = true;
            }
        }
        /// <summary>
        /// Every edit of the blue code clears and locks the invoice fields. The blue invoice is
        /// looked up again only when red mode is on and both blue fields have valid lengths.
        /// </summary>
        private void txtLZFPDM_TextChanged(object sender, EventArgs e)
        {
            string lzfpdm = txtLZFPDM.Text.Trim();
            string lzfphm = txtLZFPHM.Text.Trim();
            int lzdmlen = lzfpdm.Length;
            int lzhmlen = lzfphm.Length;
            ClearCtrText();
            SetEnable(false);
            if (chkSFHZ.Checked && !(string.IsNullOrEmpty(lzfpdm)) && !string.IsNullOrEmpty(lzfphm) 
                && (lzdmlen == 12 || lzdmlen == 10) && (lzhmlen == 8 || lzhmlen == 10))
            {
                if (CheckHCFP(lzfpdm, lzfphm)) {
                    btnSC.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Same rule as the blue-code handler, fired by edits to the blue number.
        /// </summary>
        private void txtLZFPHM_TextChanged(object sender, EventArgs e)
        {
            string lzfpdm = txtLZFPDM.Text.Trim();
            string lzfphm = txtLZFPHM.Text.Trim();
            int lzdmlen = lzfpdm.Length;
            int lzhmlen = lzfphm.Length;
            ClearCtrText();
            SetEnable(false);
            if (chkSFHZ.Checked && !(string.IsNullOrEmpty(lzfpdm)) && !string.IsNullOrEmpty(lzfphm) 
                && (lzdmlen == 12 || lzdmlen == 10) && (lzhmlen == 8 || lzhmlen == 10))
            {
                if (CheckHCFP(lzfpdm, lzfphm))
                {
                    btnSC.Enabled = true;
                }
            }
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// Loads invoice types into both tabs' type lists as "code+name" items whose value is the
        /// type code. Types listed in the parameter read via GetCSNRByCSXH are left out.
        /// </summary>
        private void InitFPMC()
        {
            DataSet ds = FPManage.GetFPZL_DM();
            cmbFPMC.Properties.Items.Clear();
            cmbKB_FPMC.Properties.Items.Clear();
            if (ds.Tables[0].Rows.Count > 0)
            {
                try
                {
                    // The array is sized for every row; skipped types leave null slots that are
                    // filtered out below.
                    ImageComboBoxItem[] cis = new ImageComboBoxItem[ds.Tables[0].Rows.Count];
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        string strWLHPZ = FPManage.GetCSNRByCSXH("90003").Trim();//发票种类的参数
                        string[] sWLHPZ = null;
                        if (!string.IsNullOrEmpty(strWLHPZ))
                            sWLHPZ = strWLHPZ.Split(',');
                        // The parameter is a comma-separated list of quoted codes, so each code is
                        // wrapped in single quotes before the lookup. For example, the text
                        // 'A','B' splits into "'A'" and "'B'", and type A is compared as "'A'".
                        if (sWLHPZ != null && sWLHPZ.Contains("'" + dr["FPZL_DM"].ToString() + "'"))
                        {
                            continue;
                        }
                        string Description = dr["FPZL_DM"].ToString() + "+" + dr["FPZL_MC"].ToString();
                        string Value = dr["FPZL_DM"].ToString();
                        ImageComboBoxItem cmbItem = new ImageComboBoxItem(Description, Value, -1);
                        cis[i] = cmbItem;
                      
                    }
                    cis = cis.Where(item => item != null).ToArray();
                    if (cis.Length > 0)
                    {
                        // The same item instances go into both combos.
                        this.cmbFPMC.Properties.Items.AddRange(cis);
                        this.cmbKB_FPMC.Properties.Items.AddRange(cis);
                    }
                    // Neither list starts with a selection, so the user must choose a type.
                    cmbFPMC.SelectedIndex = -1;
                    cmbKB_FPMC.SelectedIndex = -1;

                }
                catch (Exception)
                {

                }
                finally
                {

                }
            }
        }
        /// <summary>
        /// Reloads the invoice-code list for the chosen type. Selecting the first code then runs
        /// cmbFPDM_SelectedIndexChanged, which fills the invoice number.
        /// </summary>
        private void cmbFPMC_SelectedIndexChanged(object sender, EventArgs e)
        {
            string fpzl_dm = cmbFPMC.EditValue.ToString();
            DataSet ds = FPManage.GetFpdmByFpzl(fpzl_dm);
            cmbFPDM.Properties.Items.Clear();
            ComboBoxItemCollection cc = cmbFPDM.Properties.Items;
            cc.BeginUpdate();
            try
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string Value = dr["FP_DM"].ToString();
                    cc.Add(Value);
                }
            }
            catch
            {
                cc.EndUpdate();
            }
            if (ds.Tables[0].Rows.Count > 0)
                cmbFPDM.SelectedIndex = 0;
        }
        /// <summary>
        /// Fills the invoice number with the start number of the first stock row for the chosen
        /// type and code; nothing changes when no stock row is found.
        /// </summary>
        private void cmbFPDM_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((cmbFPDM.Text.Trim() != "") && (cmbFPMC.SelectedIndex >= 0))
            {
                DataSet ds = FPManage.GetKCByZL(cmbFPMC.EditValue.ToString(), cmbFPDM.Text.Trim());
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    txtFPHM.Text = ds.Tables[0].Rows[0]["FPQH"].ToString();
                }
            }
        }

        /// <summary>
        /// Blank-tab counterpart of cmbFPMC_SelectedIndexChanged, selecting the first code so the
        /// range fields are filled.
        /// </summary>
        private void cmbKB_FPMC_SelectedIndexChanged(object sender, EventArgs e)
        {
            string fpzl_dm = cmbKB_FPMC.EditValue.ToString();
            DataSet ds = FPManage.GetFpdmByFpzl(fpzl_dm);
            cmbKB_FPDM.Properties.Items.Clear();
            ComboBoxItemCollection cc = cmbKB_FPDM.Properties.Items;
            cc.BeginUpdate();
            try
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string Value = dr["FP_DM"].ToString();
                    cc.Add(Value);
                }
            }
            catch
            {
                cc.EndUpdate();
            }
            if (ds.Tables[0].Rows.Count > 0)
                cmbKB_FPDM.SelectedIndex = 0;
        }
        /// <summary>
        /// Fills both range fields from the first stock row for the chosen type and code, so by
        /// default the whole range is offered.
        /// </summary>
        private void cmbKB_FPDM_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((cmbKB_FPDM.Text.Trim() != "") && (cmbKB_FPMC.SelectedIndex >= 0))
            {
                DataSet ds = FPManage.GetKCByZL(cmbKB_FPMC.EditValue.ToString(), cmbKB_FPDM.Text.Trim());
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    txtFPQH.Text = ds.Tables[0].Rows[0]["FPQH"].ToString();
                    txtFPZH.Text = ds.Tables[0].Rows[0]["FPZH"].ToString();
                }
            }
        }

        /// <summary>
        /// Fills the buyer-name and buyer-tax-id lists from the same rows, so both lists have the
        /// same length and order.
        /// </summary>
        private void InitSPF()
        {
            DataSet ds = FPManage.GetKHXX();
            cmbSPFMC.Properties.Items.Clear();
            cmbSPFSBH.Properties.Items.Clear();
            if (ds == null) return;
            if (ds.Tables[0].Rows.Count > 0)
            {
                ComboBoxItemCollection cc_mc = cmbSPFMC.Properties.Items;
                ComboBoxItemCollection cc_sh = cmbSPFSBH.Properties.Items;
                cc_mc.BeginUpdate();
                cc_sh.BeginUpdate();
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    cc_mc.Add(ds.Tables[0].Rows[i]["KHXX_MC"].ToString());
                    cc_sh.Add(ds.Tables[0].Rows[i]["KHXX_Number"].ToString());
                }
                cc_mc.EndUpdate();
                cc_sh.EndUpdate();
                cmbSPFMC.SelectedIndex = -1;
                cmbSPFSBH.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Issuer name and tax id come from the current enterprise and are read-only in the
        /// designer; the operator name and today's date are defaults the user may change.
        /// </summary>
        private void InitBase()
        {
            txtKPFMC.Text = EnterpriseInfo.CurrentKJYWRMC;
            txtKPFSBH.Text = EnterpriseInfo.CurrentNSRSBH;
            txtKPR.Text = SysInfo.CurrentOperatorName;
            dtKPRQ.Text = DateTime.Now.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Shared by both buyer combos. A Tag of "1" marks the tax-id box, so a chosen tax id fills
        /// the name; any other Tag fills the tax id from the chosen name.
        /// </summary>
        private void cmbSPFSBH_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxEdit cmb = sender as ComboBoxEdit;
            string aText = cmb.Text.Trim();
            string sText = cmb.AutoSearchText;
            // While auto-search text is present and differs from the shown text, the user is still
            // typing, so no lookup is made yet.
            if (!aText.Equals(sText) && !string.IsNullOrEmpty(sText))
                return;
            if (string.IsNullOrEmpty(aText))
                return;
            if (cmb.Tag.ToString().Equals("1"))
            {
                if (!string.IsNullOrEmpty(FPManage.GetSPF_MC(aText)[0]))
                    this.cmbSPFMC.Text = FPManage.GetSPF_MC(aText)[0];
            }
            else
            {
                if (!string.IsNullOrEmpty(FPManage.GetSPF_SBH(aText)[0]))
                    this.cmbSPFSBH.Text = FPManage.GetSPF_SBH(aText)[0];
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, which shows its own message. Required
        /// fields come first, then the date limit, then the amount rules for a normal or red
        /// invoice, then the blue-invoice fields for red mode.
        /// </summary>
        private bool CheckIt()
        {
            if (string.IsNullOrWhiteSpace(cmbFPMC.Text.Trim()))
            {
                MessageBox.Show("发票名称不能为空！","提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(cmbFPDM.Text.Trim()))
            {
                MessageBox.Show("发票代码不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtFPHM.Text.Trim()))
            {
                MessageBox.Show("发票号码不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(cmbSPFMC.Text.Trim()))
            {
                MessageBox.Show("受票方名称不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtKPFMC.Text.Trim()))
            {
                MessageBox.Show("开票方名称不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtKPFSBH.Text.Trim()))
            {
                MessageBox.Show("开票方识别号不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtKPR.Text.Trim()))
            {
                MessageBox.Show("开票人不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(dtKPRQ.Text.Trim()))
            {
                MessageBox.Show("开票日期不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (Convert.ToDateTime(dtKPRQ.Text.Trim()) > EnterpriseInfo.Tbsj) {
                MessageBox.Show("开票日期不能大于当前时间！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtKPJE.Text.Trim()))
            {
                MessageBox.Show("开票金额不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                decimal kpje = Convert.ToDecimal(txtKPJE.Text.Trim());

                if (!chkSFHZ.Checked)//正常发票
                {
                    if (kpje < 0)
                    {
                        MessageBox.Show("正常发票开具金额必须大于等于零！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    // A limit of 0 for the type means no limit. For example, with a limit of
                    // 10000, an amount of 9999.99 passes and 10000 fails, because the amount must
                    // be strictly below the limit.
                    decimal zdje = FPManage.GetZdjeByZldm(cmbFPMC.Value.ToString());
                    if (zdje != 0)
                    {
                        if (kpje >= zdje)
                        {
                            MessageBox.Show("发票开具金额必须小于单张限额！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }

                }
                else//红字发票
                {
                   
                    if (kpje >= 0)
                    {
                        MessageBox.Show("红字发票开具金额必须小于零！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // For example, with a blue amount of 500, a red amount of -500 passes and
                    // -500.01 fails.
                    if (Math.Abs(kpje) > lzje)
                    {
                        MessageBox.Show("红字发票金额必须小于等于蓝字发票金额【"+ lzje +"】！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                if (chkSFHZ.Checked)//红字发票
                {
                    if (string.IsNullOrWhiteSpace(txtLZFPDM.Text.Trim()))
                    {
                        MessageBox.Show("蓝字发票代码不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    if (string.IsNullOrWhiteSpace(txtLZFPHM.Text.Trim()))
                    {
                        MessageBox.Show("蓝字发票号码不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    if (string.IsNullOrWhiteSpace(txtHZYY.Text.Trim()))
                    {
                        MessageBox.Show("红字原因不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // Rejected only when both code and number match the blue pair; matching either
                    // one alone is allowed.
                    if (txtLZFPDM.Text.Trim().Equals(cmbFPDM.Text.Trim()) && txtLZFPHM.Text.Trim().Equals(txtFPHM.Text.Trim()))
                    {
                        MessageBox.Show("红字发票代码与号码不能和蓝字发票的一样！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    DateTime kprq = Convert.ToDateTime(dtKPRQ.Text);
                    // The red date may equal the blue date but not come before it.
                    if (DateTime.Compare(lpkprq, kprq) > 0)
                    {
                        MessageBox.Show("红字发票开票日期不能小于蓝字发票开具日期！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                
                return true;
               
            }
        
        }
        /// <summary>
        /// Blank-tab check: only the presence of name, code, start and end numbers is tested here.
        /// </summary>
        private bool CheckIt2()
        {
            if (string.IsNullOrWhiteSpace(cmbKB_FPMC.Text))
            {
                MessageBox.Show("发票名称不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(cmbKB_FPDM.Text.Trim()))
            {
                MessageBox.Show("发票代码不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtFPQH.Text))
            {
                MessageBox.Show("发票起号不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrWhiteSpace(txtFPZH.Text))
            {
                MessageBox.Show("发票止号不能为空！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }
        /// <summary>
        /// True when IsExist finds the invoice, or else when FindFP returns a non-zero value.
        /// IsExist takes code, number and type in that order, while FindFP takes type first.
        /// </summary>
        private bool CheckFpIsExist(string fpzl_dm, string fp_dm, string fphm)
        {
            bool isExists = FPManage.IsExist(fp_dm,fphm,fpzl_dm);
            //不存在
            if (!isExists)
            {
                int ret = FPManage.FindFP(fpzl_dm, fp_dm, fphm);
                if (ret != 0)
                {
                    return true;
                }
                else { 
                
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Looks up the blue invoice locally first and asks the service with a "WP19" request only
        /// when the local lookup returns null. On acceptance it fills the form as a red copy; each
        /// rejection shows a message and returns false.
        /// </summary>
        private bool CheckHCFP(string fpdm, string fphm)
        {
            /*首先查询本地，如果本地没有蓝字发票，则去税务服务器上查询*/
            DataSet lzfpds = FPManage.GetFP_CH2(fpdm, fphm);
            if (lzfpds != null)
            {
                // A non-null local result is taken to hold at least one row.
                DataRow lzfpdr = lzfpds.Tables[0].Rows[0];
                string lzfp = lzfpdr["FPZL_DM"].ToString();
                string kjzt_dm = lzfpdr["KJZT_DM"].ToString();
                decimal je = Convert.ToDecimal(lzfpdr["HJJE"].ToString());
                string sph = lzfpdr["SPF_SBH"].ToString();
                string spmc = lzfpdr["SPF_MC"].ToString();
                string sfms = lzfpdr["SFMSFP"].ToString();
                int chcs = FPManage.ValidFPKJ(fpdm, fphm);

                // The blue date and amount are stored before the rejection checks, so they change
                // even when the invoice is then rejected.
                lpkprq = Convert.ToDateTime(lzfpdr["KPRQ"].ToString());
                lzje = je;
                // Status "20" is the value sent when the void box is checked, and such an invoice
                // is refused.
                if (kjzt_dm.Equals("20"))
                {
                    MessageBox.Show("已经作废的发票不能冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                if (je < 0)
                {
                    MessageBox.Show("已冲红的发票不能再次冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // A count above zero from ValidFPKJ means a red invoice already exists for this
                // blue one.
                if (chcs > 0)
                {
                    MessageBox.Show("已被冲红的发票不能再次冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                ImageComboBoxItemCollection items = this.cmbFPMC.Properties.Items;
                // Selects the type item whose value equals the blue invoice's type; selecting it
                // reloads the code list before the code is set below.
                foreach (ImageComboBoxItem item in items)
                {
                    if (((item.Value).ToString() == (lzfp).ToString()))
                    {
                        cmbFPMC.SelectedItem = item;
                    }
                }
                cmbFPDM.SelectedText = fpdm;
                cmbSPFMC.Text = spmc;
                cmbSPFSBH.Text = sph;
                // The red amount is the blue amount with a minus sign added. For example, 120.50
                // becomes "-120.50", which passes CheckIt's red-amount rules.
                txtKPJE.Text = "-" + je.ToString();
                txtKPR.Text = SysInfo.CurrentOperatorName;
                dtKPRQ.Text = DateTime.Now.ToString("yyyy-MM-dd");
                chkSFZF.Checked = false;
                // The local path expects the flag as true/false text; the remote path below
                // expects Y.
                chkSFMS.Checked = sfms.ToUpper().Equals("TRUE") ? true : false;
            }
            else
            {
                string retCode = "";
                string retInfo = "";
                string retMes = "";
                List<string> param = new List<string>();
                param.Add(fpdm);
                param.Add(fphm);
                byte[] sendBytes = OrgPackSrv.BuiTirPack("WP19", out retMes, (Object)param);
                if (sendBytes != null)
                {
                    byte[] resBytes = HttpNetProvider.SyncNetPost(sendBytes);
                    if (resBytes != null)
                    {
                        bool ret = OrgPackSrv.ProceByReturnTirPack(resBytes, out retCode, out retInfo);              
                        if (ret)
                        {
                            // On success, the reply's session state is a list whose single entry
                            // is the DataSet describing the blue invoice.
                            List<Object> tt= (List<Object>)OrgPackSrv.SessionState;
                            if (tt.Count==1)
                            {
                                lzfpds=(DataSet)tt[0];
                                string kjzt_dm = lzfpds.Tables[0].Rows[0]["KJZT_DM"].ToString();
                                decimal je = Convert.ToDecimal(lzfpds.Tables[0].Rows[0]["HJJE"].ToString());
                                string sph = lzfpds.Tables[0].Rows[0]["SPF_SBH"].ToString();
                                string spmc = lzfpds.Tables[0].Rows[0]["SPF_MC"].ToString();
                                string sfms = lzfpds.Tables[0].Rows[0]["SFMSFP"].ToString();
                                string fpzl = lzfpds.Tables[0].Rows[0]["FPZL_DM"].ToString();

                                lpkprq = Convert.ToDateTime(lzfpds.Tables[0].Rows[0]["KPRQ"].ToString());
                                lzje = je;
                                if (kjzt_dm.Equals("20"))
                                {
                                    MessageBox.Show("已经作废的发票不能冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                if (je < 0)
                                {
                                    MessageBox.Show("已冲红的发票不能再次冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return false;
                                }
                                ImageComboBoxItemCollection items = this.cmbFPMC.Properties.Items;
                                foreach (ImageComboBoxItem item in items)
                                {
                                    if (((item.Value).ToString() == (fpzl).ToString()))
                                    {
                                        cmbFPMC.SelectedItem = item;
                                    }
                                }
                                cmbFPDM.SelectedText = fpdm;
                                cmbSPFMC.Text = spmc;
                                cmbSPFSBH.Text = sph;
                                txtKPR.Text = SysInfo.CurrentOperatorName;
                                dtKPRQ.Text = DateTime.Now.ToString("yyyy-MM-dd");
                                txtKPJE.Text = "-" + je.ToString();
                                chkSFZF.Checked = false;
                                chkSFMS.Checked = sfms.ToUpper().Equals("Y") ? true : false;
                            }

                        }
                        else {
                            MessageBox.Show("对应蓝字发票不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("下载服务器上的蓝字发票信息失败：网络中断！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show("请求报文拼装失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
             }
            return true;
        }
        /// <summary>
        /// Clears the invoice, buyer, amount, operator and date fields and the void and tax-free
        /// boxes. The blue fields, the red reason, the issuer fields and the red checkbox are left
        /// as they are.
        /// </summary>
        private void ClearCtrText()
        {
            cmbFPMC.Text = string.Empty;
            cmbFPDM.Text = string.Empty;
            txtFPHM.Text = string.Empty;
            cmbSPFSBH.Text = string.Empty;
            cmbSPFMC.Text = string.Empty;
            txtKPJE.Text = string.Empty;
            txtKPR.Text = string.Empty;
            dtKPRQ.Text = string.Empty;
            chkSFZF.Checked = false;
            chkSFMS.Checked = false;
        }
        /// <summary>
        /// Only the type, buyer and flag controls are locked; code, number, amount, operator and
        /// date stay editable in red mode.
        /// </summary>
        private void SetEnable(bool flag)
        {
            cmbFPMC.Enabled = flag;
            cmbSPFSBH.Enabled = flag;
            cmbSPFMC.Enabled = flag;
            chkSFZF.Enabled = flag;
            chkSFMS.Enabled = flag;
        }
        /// <summary>
        /// 生成开具发票对应的库存临时表
        /// </summary>
        public DataSet SetFPKC(string fpzl_dm, string fp_dm, string fphm)
        {
            // Removes one issued number from the first stock range that holds it. For example, for
            // 00000101–00000150 with 50 sheets: issuing 101 gives start 00000102 and 49 sheets;
            // issuing 150 gives end 00000149; issuing 120 shortens the row to end at 00000119 (19
            // sheets) and adds a copy running 00000121–00000150 (30 sheets).
            long row_fphm = 0;
            row_fphm = long.Parse(fphm);
            DataSet ds = FPManage.GetKCByZLAndDm(fpzl_dm, fp_dm);
            for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
            {
                DataRow dr = ds.Tables[0].Rows[j];
                long fpqh = long.Parse(dr["FPQH"].ToString());
                long fpzh = long.Parse(dr["FPZH"].ToString());
                if (row_fphm == fpqh)
                {
                    string ss = dr["FPQH"].ToString();
                    long qh = Convert.ToInt64(ss) + 1;
                    // Zero-padding keeps the width of the stored text, so "00000101" becomes
                    // "00000102".
                    dr["FPQH"] = qh.ToString("D" + ss.Length);
                    dr["FS"] = Convert.ToInt64(dr["FS"]) - 1;
                    // A range whose count reaches zero is marked deleted, so the later update
                    // removes it.
                    if (Convert.ToInt64(dr["FS"])==0)
                        dr.Delete();
                    // Only the first matching range is changed.
                    break;
                }
                else if (row_fphm == fpzh)
                {
                    string ss = dr["FPZH"].ToString();
                    long zh = Convert.ToInt64(ss) - 1;
                    dr["FPZH"] = zh.ToString("D" + ss.Length);
                    dr["FS"] = Convert.ToInt64(dr["FS"]) - 1;
                    if (Convert.ToInt64(dr["FS"]) == 0)
                        dr.Delete();
                    break;
                }
               
                else if (row_fphm > fpqh && row_fphm < fpzh)
                {
                    DataRow drAdd = ds.Tables[0].NewRow();
                    drAdd.ItemArray = dr.ItemArray;
                    // In the split case, both new bounds are padded to 8 digits whatever the width
                    // of the stored numbers.
                    dr["FPZH"] = (row_fphm - 1).ToString("00000000");
                    dr["FS"] = Convert.ToInt64(dr["FPZH"]) - Convert.ToInt64(dr["FPQH"]) + 1;
                    drAdd["FPQH"] = (row_fphm + 1).ToString("00000000");
                    drAdd["FS"] = Convert.ToInt64(drAdd["FPZH"]) - Convert.ToInt64(drAdd["FPQH"]) + 1;
                    ds.Tables[0].Rows.Add(drAdd);
                    break;
                }
            }
            return ds;
        }

        #endregion

        #region 事件绑定

        /// <summary>
        /// Replaces the editor's default error with a fixed message about number length. The same
        /// handler is also attached to the blank tab's start and end boxes.
        /// </summary>
        private void txtFPHM_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            e.ErrorText = "发票号码为8位数字或10位数字";
            e.ExceptionMode = ExceptionMode.DisplayError;
        }
        private void txtLZFPHM_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            e.ErrorText = "对应蓝字发票号码为8位数字或10位数字";
            e.ExceptionMode = ExceptionMode.DisplayError;
        }
        /// <summary>
        /// Also attached to the blank tab's code combo.
        /// </summary>
        private void cmbFPDM_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            e.ErrorText = "发票代码为10位数字或12位数字";
            e.ExceptionMode = ExceptionMode.DisplayError;
        }
        private void txtLZFPDM_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            e.ErrorText = "对应蓝字发票代码为10位数字或12位数字";
            e.ExceptionMode = ExceptionMode.DisplayError;
        }
        /// <summary>
        /// Closes this control through the workbench rather than a form of its own.
        /// </summary>
        private void btnEXIT_Click(object sender, EventArgs e)
        {
            EdpWorkbench.Close(this);
        }
        /// <summary>
        /// Prepares the current tab for the next entry. On the first tab, every field is cleared
        /// but the chosen invoice type is kept: its value is remembered first, then its item is
        /// selected again after clearing, which reloads the code list and number.
        /// </summary>
        private void btnCon_Click(object sender, EventArgs e)
        {
            try
            {
                if (tabControl1.SelectedTab == tab1)
                {
                    object kjfpmcValue = cmbFPMC.Value;
                    cmbSPFSBH.Text = string.Empty;
                    cmbSPFMC.Text = string.Empty;
                    txtKPJE.Text = string.Empty;
                    txtKPR.Text = SysInfo.CurrentOperatorName;
                    dtKPRQ.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    chkSFZF.Checked = false;
                    chkSFMS.Checked = false;
                    // Unchecking red mode runs its handler, which also clears the blue fields and
                    // restores the operator and date.
                    chkSFHZ.Checked = false;
                    txtLZFPDM.Text = string.Empty;
                    txtLZFPHM.Text = string.Empty;
                    txtHZYY.Text = string.Empty;

                    cmbFPMC.Text = string.Empty;
                    cmbFPDM.Text = string.Empty;
                    txtFPHM.Text = string.Empty;

                    if (kjfpmcValue != null)
                    {
                        ImageComboBoxItemCollection items = this.cmbFPMC.Properties.Items;
                        foreach (ImageComboBoxItem item in items)
                        {
                            if (((item.Value).ToString() == (kjfpmcValue).ToString()))
                            {
                                cmbFPMC.SelectedItem = item;
                            }
                        }
                    }

                }
                else
                {
                    // On the blank tab only the range is cleared; type and code stay selected.
                    txtFPQH.Text = string.Empty;
                    txtFPZH.Text = string.Empty;
                }
            }
            catch
            {
            }
        }
        #endregion


    }

}
