/*
 * Drives a screen that walks one taxpayer through an invoice summary in three steps: choose an FP
 * code, generate a summary for its number range, then submit it. On Load, initFPDM sends request
 * WP21 and keeps the returned code table in dsFPDM. Choosing a code reads that table and sends
 * WP22 to fill the start and end numbers. btnGen_Click sends WP23, stores the returned hzbh and
 * writes three local SQL updates, and btnSubmit_Click sends WP24 for that hzbh. Every request
 * handles an empty reply and the current online/emergency mode in the same way, and each reads its
 * parsed result from the static OrgPackSrv.SessionState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using OrgPackService;
using PeldaLin.IEDP.CommunicatServic;

namespace PeldaLin.IEDP.FPManagement
{
    public class FPYJHZXX : UserControl
    {
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtFPZH;
        private System.Windows.Forms.TextBox txtKPRQ_Q;
        private System.Windows.Forms.TextBox txtKPRQ_Z;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtFPQH;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnGen;
        private System.Windows.Forms.ComboBox cmbHZBH;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNSRMC;
        private System.Windows.Forms.TextBox txtNSRSBH;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBox12;
        private System.Windows.Forms.TextBox txtHJJE;
        private System.Windows.Forms.TextBox textBox13;
        private System.Windows.Forms.TextBox txtHXJE;
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.TextBox txtCZJE;
        private System.Windows.Forms.TextBox txtZFJE;
        private System.Windows.Forms.TextBox textBox16;
        private System.Windows.Forms.TextBox txtZCJE;
        private System.Windows.Forms.TextBox textBox20;
        private System.Windows.Forms.TextBox txtHJFS;
        private System.Windows.Forms.TextBox textBox21;
        private System.Windows.Forms.TextBox txtHXFS;
        private System.Windows.Forms.TextBox textBox22;
        private System.Windows.Forms.TextBox txtCZFS;
        private System.Windows.Forms.TextBox textBox23;
        private System.Windows.Forms.TextBox txtZFFS;
        private System.Windows.Forms.TextBox txtZCFS;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private DevExpress.XtraEditors.ComboBoxEdit cmbFP;
        private System.Windows.Forms.TextBox txtSWJGLX;

        /// <summary>
        /// Designer container; Dispose releases it only when disposing is true and it was created.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 发票验旧汇总编号
        /// </summary>
        private string hzbh = string.Empty;
        /// <summary>
        /// Code table from the WP21 reply, kept so cmbFP_SelectedIndexChanged can look up SWJGLX
        /// for the chosen code; it stays null when the WP21 request or its parsing fails.
        /// </summary>
        DataSet dsFPDM = null;

        public FPYJHZXX()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on Load, wired in InitializeComponent. It copies the taxpayer name and id from
        /// GlobalInfo, then fills the FP code list from the service, then fills the list of
        /// summaries already stored locally.
        /// </summary>
        private void FPYJHZXX_Load(object sender, EventArgs e)
        {
            //纳税人信息
            txtNSRMC.Text = GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;
            txtNSRSBH.Text = GlobalInfo.EnterpriseInfo.CurrentNSRSBH;
            //初始化发票代码
            initFPDM();
            //初始化已生成的汇总编号
            initHZBH();
            AutoAdjustSize();

        }

        #region 发票验旧清单查询
        /// <summary>
        /// 初始化发票代码
        /// </summary>
        private void initFPDM()
        {
            // These locals only receive the out values of BuiTirPack and ProceByReturnTirPack.
            string blyj = "";
            string head = "";
            string errssss = "";
            //发票验旧汇总 正常开具
            byte[] request = OrgPackService.OrgPackSrv.BuiTirPack("WP21", out errssss, "");
            // A null request shows nothing, so the code list stays empty and dsFPDM stays null.
            if (request == null)
            {
            }
            else
            {
                // 发送。
                byte[] agentResult = HttpNetProvider.SyncNetPost(request);
                // No reply came back. If GetYJMSBZ is "Y" while the mode is still "N", the user is
                // offered emergency mode: Cancel reports failure and returns, and OK sets
                // CurrentYJMS to "Y" and then reaches the same failure message below. Either way
                // the code list is not loaded.
                if (agentResult == null)
                {
                    //应急模式为Y,但未进入应急模式
                    if("Y".Equals(FPManage.GetYJMSBZ()))
                    {
                        if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                        {
                            DialogResult diaResult = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                            if (diaResult == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息"
                                    , System.Windows.Forms.MessageBoxButtons.OK
                                    , System.Windows.Forms.MessageBoxIcon.Asterisk);
                                //退出
                                return;
                            }
                            GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                        }
                    }

                    //应急未连通
                    MessageBox.Show("信息发送失败！", "提示信息"
                    , System.Windows.Forms.MessageBoxButtons.OK
                    , System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    // A reply came back while in emergency mode. Cancel returns without parsing
                    // the reply, and OK sets the mode back to "N" and goes on.
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        DialogResult diaResult = MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (diaResult == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息"
                                , System.Windows.Forms.MessageBoxButtons.OK
                                , System.Windows.Forms.MessageBoxIcon.Asterisk);
                            //退出
                            return;
                        }
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                    }
                    // The parsed data is not returned by this call; it is left in the static
                    // OrgPackSrv.SessionState, so the next lines read it straight after parsing.
                    bool isOk = OrgPackService.OrgPackSrv.ProceByReturnTirPack(agentResult, out blyj, out head);
                    if (!isOk)
                    {
                        MessageBox.Show("发票验旧汇总发票代码获取失败！", "提示信息"
                            , System.Windows.Forms.MessageBoxButtons.OK
                            , System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }

                    // The `as` cast gives null when SessionState holds anything other than a
                    // DataSet, and the list is then left unfilled.
                    dsFPDM = OrgPackService.OrgPackSrv.SessionState as DataSet;
                    if (dsFPDM != null)
                    {
                        InitFPDM(dsFPDM);
                    }
                    
                }
            }
        }
        /// <summary>
        /// 设置发票代码下拉列表
        /// </summary>
        /// <param name="dds"></param>
        private void InitFPDM(DataSet dds) {
            // Appends column 0 of every row of the first table to cmbFP's items without clearing
            // them first, so a second call would add duplicates. The try/finally makes sure
            // EndUpdate runs even if a row throws.
            DevExpress.XtraEditors.Controls.ComboBoxItemCollection cbics = this.cmbFP.Properties.Items;
            cbics.BeginUpdate();
            try {
                for (int i = 0; i < dds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dds.Tables[0].Rows[i];
                    string fpdm = dr[0].ToString();
                    cbics.Add(fpdm);
                }
            } finally {
                cbics.EndUpdate();
            }
        }
        #endregion

        #region 生成发票验旧清单、生成发票验旧清单
        /// <summary>
        /// Needs both range boxes filled. It sends WP23 with the code, the range and SWJGLX, shows
        /// the returned counts and amounts, tags the local rows with the new hzbh, and then leaves
        /// Submit as the only next step.
        /// </summary>
        private void btnGen_Click(object sender, EventArgs e)
        {
            // 验证验旧清单起止号码
            if (string.IsNullOrEmpty(txtFPQH.Text) || string.IsNullOrEmpty(txtFPZH.Text))
            {
                MessageBox.Show("没有需要验旧汇总的发票！", "提示信息"
                     , System.Windows.Forms.MessageBoxButtons.OK
                     , System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            string blyj = "";
            string head = "";
            string errssss = "";
            //发票验旧汇总
            List<string> reqParams = new List<string>();
            // BuiTirPack receives these positionally: FP code, start number, end number, then
            // SWJGLX.
            reqParams.Add(cmbFP.Text);
            reqParams.Add(txtFPQH.Text);
            reqParams.Add(txtFPZH.Text);
            reqParams.Add(txtSWJGLX.Text);

            byte[] request = OrgPackService.OrgPackSrv.BuiTirPack("WP23", out errssss, reqParams);
            if (request == null)
            {
                return;
            }
            // 发送。
            byte[] agentResult = HttpNetProvider.SyncNetPost(request);
            if (agentResult == null)
            {
                //应急模式为Y,但未进入应急模式
                if("Y".Equals(FPManage.GetYJMSBZ()))
                {
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                    {
                        DialogResult diaResult = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (diaResult == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息"
                                , System.Windows.Forms.MessageBoxButtons.OK
                                , System.Windows.Forms.MessageBoxIcon.Asterisk);
                            //退出
                            return;
                        }
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                    }
                }

                //应急未连通
                MessageBox.Show("信息发送失败！", "提示信息"
                , System.Windows.Forms.MessageBoxButtons.OK
                , System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                {
                    DialogResult diaResult = MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    if (diaResult == DialogResult.Cancel)
                    {
                        MessageBox.Show("信息发送失败！", "提示信息"
                            , System.Windows.Forms.MessageBoxButtons.OK
                            , System.Windows.Forms.MessageBoxIcon.Asterisk);
                        //退出
                        return;
                    }
                    GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                }
                bool isOk = OrgPackService.OrgPackSrv.ProceByReturnTirPack(agentResult, out blyj, out head);
                if (!isOk)
                {
                    MessageBox.Show("发票验旧汇总生成失败！", "提示信息",
                   System.Windows.Forms.MessageBoxButtons.OK,
                   System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                
                DataSet ds = OrgPackService.OrgPackSrv.SessionState as DataSet;
                if (ds != null)
                {
                    // Reads Rows[0] without a count check, so an empty first table throws
                    // IndexOutOfRangeException here.
                    DataRow dr = ds.Tables[0].Rows[0];
                    // Stored in the field so btnSubmit_Click can send it without the user choosing
                    // it from cmbHZBH.
                    this.hzbh = dr["HZBH"].ToString();
                    txtKPRQ_Q.Text = dr["KPRQ_Q"].ToString();
                    txtKPRQ_Z.Text = dr["KPRQ_Z"].ToString();
                    
                    //返回值
                    txtZCFS.Text = dr["ZCKJ_FS"].ToString();
                    txtZCJE.Text = dr["ZCKJ_JE"].ToString();
                    txtZFFS.Text = dr["TKZF_FS"].ToString();
                    txtZFJE.Text = dr["TKZF_JE"].ToString();
                    txtCZFS.Text = dr["HZFP_FS"].ToString();
                    txtCZJE.Text = dr["HZFP_JE"].ToString();
                    txtHXFS.Text = dr["JJFP_FS"].ToString();
                    txtHXJE.Text = dr["JJFP_JE"].ToString();
                    txtHJFS.Text = dr["HJ_FS"].ToString();
                    txtHJJE.Text = dr["HJ_JE"].ToString();

                    // Single quotes are doubled so each value fits inside a SQL string literal;
                    // for example 12'3 becomes 12''3.
                    string strH=txtFPQH.Text.Replace("'", "''");
                    string strZ=txtFPZH.Text.Replace("'", "''");
                    string strHzbh = hzbh.Replace("'", "''");
                    List<string> sql = new List<string>();
                    string strSql;
                    //保存发票验旧信息
                    strSql = "update IEDP_FP_YJHZXX set SWJGLX='"
                        + txtSWJGLX.Text.Replace("'", "''")
                        + "' where HZBH='" + strHzbh + "' and NSRDZDAH='" + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' ";
                    sql.Add(strSql);
                    // Tags every invoice row with SCZT=1 whose FPHM falls between the start and
                    // end numbers, bounds included. The comparison is done on strings, so it
                    // matches numeric order only when all numbers have the same length: with
                    // 00000010 to 00000020, the value 00000015 is tagged.
                    strSql = "update IEDP_FP_KJXX set HZBH='"
                        + strHzbh
                        + "' where  NSRDZDAH='"
                        + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and SCZT=1 and ('" + strH + "'<= FPHM and FPHM <= '" + strZ + "')";
                    sql.Add(strSql);
                    //发票库存
                    strSql = "update IEDP_FP_HXKC set HZBH='"
                    + strHzbh 
                    + "' where  NSRDZDAH='"
                    + GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + "' and SCZT=1 and ('" + strH + "'<= FPQH and FPZH <= '" + strZ + "')";
                    sql.Add(strSql);
                    

                    // All three statements go to ExcuteCommandsWithNonData in one array, and a
                    // single true or false decides which message is shown.
                    if (FPManage.ExcuteCommandsWithNonData(sql.ToArray()))
                    {
                        MessageBox.Show("发票验旧汇总生成成功！", "提示信息",
                       System.Windows.Forms.MessageBoxButtons.OK,
                       System.Windows.Forms.MessageBoxIcon.Asterisk);

                        // The list is reloaded so the new summary appears in it. Gen is disabled
                        // and Submit enabled, leaving submission of the stored hzbh as the next
                        // action.
                        initHZBH();
                        btnGen.Enabled = false;
                        btnSubmit.Enabled = true;
                    }
                    else
                    {
                        MessageBox.Show("发票验旧汇总生成失败！", "提示信息",
                       System.Windows.Forms.MessageBoxButtons.OK,
                       System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                    
                }
              
            }
        }
        #endregion

        #region 提交
        /// <summary>
        /// Sends WP24 with the hzbh set by the last generate or by a choice in cmbHZBH. After the
        /// reply parses, UpdateHZZT updates the local status; on success the list is reloaded and
        /// Submit is disabled. When UpdateHZZT returns false, no message is shown. The hzbh field
        /// is not cleared afterwards.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(hzbh))
            {
                MessageBox.Show("请选择需要汇总验旧的发票汇总编号!", "提示信息"
                    , System.Windows.Forms.MessageBoxButtons.OK
                    , System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
           
            string blyj = "";
            string head = "";
            string errssss = "";
            //发票验旧汇总提交
            byte[] request = OrgPackService.OrgPackSrv.BuiTirPack("WP24", out errssss, this.hzbh);
            if (request == null)
            {
                return;
            }
            // 发送。
            byte[] agentResult = HttpNetProvider.SyncNetPost(request);
            if (agentResult == null)
            {
                //应急模式为Y,但未进入应急模式
                if("Y".Equals(FPManage.GetYJMSBZ()))
                {
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                    {
                        DialogResult diaResult = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (diaResult == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息"
                                , System.Windows.Forms.MessageBoxButtons.OK
                                , System.Windows.Forms.MessageBoxIcon.Asterisk);
                            //退出
                            return;
                        }
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                    }
                }

                //应急未连通
                MessageBox.Show("信息发送失败！", "提示信息"
                , System.Windows.Forms.MessageBoxButtons.OK
                , System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                {
                    DialogResult diaResult = MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    if (diaResult == DialogResult.Cancel)
                    {
                        MessageBox.Show("信息发送失败！", "提示信息"
                            , System.Windows.Forms.MessageBoxButtons.OK
                            , System.Windows.Forms.MessageBoxIcon.Asterisk);
                        //退出
                        return;
                    }
                    GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                }
                bool isOk = OrgPackService.OrgPackSrv.ProceByReturnTirPack(agentResult, out blyj, out head);
                if (!isOk)
                {
                    MessageBox.Show("发票验旧汇总提交失败！", "提示信息",
                   System.Windows.Forms.MessageBoxButtons.OK,
                   System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                if (FPManage.UpdateHZZT(hzbh))
                {
                    MessageBox.Show("发票验旧汇总提交成功！", "提示信息",
                       System.Windows.Forms.MessageBoxButtons.OK,
                       System.Windows.Forms.MessageBoxIcon.Asterisk);

                    initHZBH();

                    btnSubmit.Enabled = false;
                }
            }
            
        }
        #endregion

        /// <summary>
        /// Rebuilds cmbHZBH from GetHZBH. Each entry is column 0, then "_", then column 1, then
        /// "_", then column 2 as a date written year-month-day with hyphens.
        /// cmbHZBH_SelectedIndexChanged takes the text before the first "_" as hzbh, so column 0
        /// must not contain "_". A column 2 value that Convert.ToDateTime cannot parse, such as an
        /// empty string, throws FormatException.
        /// </summary>
        private void initHZBH()
        { 
            DataSet ds = FPManage.GetHZBH();
            cmbHZBH.Items.Clear();
            if (ds.Tables[0].Rows.Count > 0)
            {
                string[] hzbharr= new string[ds.Tables[0].Rows.Count];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // This local hzbh shadows the field, and the field is left unchanged.
                    string hzbh = ds.Tables[0].Rows[i][0].ToString() + "_" + ds.Tables[0].Rows[i][1].ToString() + "_" + Convert.ToDateTime(ds.Tables[0].Rows[i][2].ToString()).ToString("yyyy-MM-dd");
                    hzbharr[i] = hzbh;
                }
                if (hzbharr.Length > 0)     				
                {
                    cmbHZBH.Items.AddRange(hzbharr);		
                }   
                // Leaves no entry preselected. When there are no rows the list is simply left
                // empty.
                cmbHZBH.SelectedIndex = -1;  
            }
           
        }

        /// <summary>
        /// Loads a stored summary back into the screen. The field hzbh is set before the lookup, so
        /// it keeps the chosen value even when GetHzxxByHzbh finds no row and the method returns
        /// early.
        /// </summary>
        private void cmbHZBH_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Split keeps the part before the first "_": for an entry "H1_x_…" the hzbh becomes
            // "H1".
            hzbh = this.cmbHZBH.Text.Split('_')[0].ToString();
            DataSet ds = FPManage.GetHzxxByHzbh(hzbh);
            if (ds == null || ds.Tables[0].Rows.Count == 0) return;
            DataRow dr = ds.Tables[0].Rows[0];
            this.cmbFP.Text = dr["FP_DM"].ToString();
            txtSWJGLX.Text = dr["SWJGLX"].ToString();
            txtFPQH.Text = dr["FPQH"].ToString();
            txtFPZH.Text = dr["FPZH"].ToString();
            // Stored dates are reformatted to year-month-day, whereas btnGen_Click shows KPRQ_Q
            // and KPRQ_Z exactly as the service returned them.
            txtKPRQ_Q.Text = Convert.ToDateTime(dr["KPRQ_Q"].ToString()).ToString("yyyy-MM-dd");
            txtKPRQ_Z.Text = Convert.ToDateTime(dr["KPRQ_Z"].ToString()).ToString("yyyy-MM-dd");
            txtZCFS.Text = dr["ZCKJ_FS"].ToString();
            txtZCJE.Text = dr["ZCKJ_JE"].ToString();
            txtZFFS.Text = dr["TKZF_FS"].ToString();
            txtZFJE.Text = dr["TKZF_JE"].ToString();
            txtHXFS.Text = dr["JJFP_FS"].ToString();
            txtHXJE.Text = dr["JJFP_JE"].ToString();
            txtCZFS.Text = dr["HZFP_FS"].ToString();
            txtCZJE.Text = dr["HZFP_JE"].ToString();
            txtHJFS.Text = dr["HJ_FS"].ToString();
            txtHJJE.Text = dr["HJ_JE"].ToString();

            // A loaded summary can only be submitted, not generated again.
            btnGen.Enabled = false;
            btnSubmit.Enabled = true;
        }

        #region 退出
        private void btnCancle_Click(object sender, EventArgs e)
        {
            EdpWorkbench.Close(this);
        }
        #endregion

        private void AutoAdjustSize()
        { 
            
        }

        private void FPYJHZXX_SizeChanged(object sender, EventArgs e)
        {
            AutoAdjustSize();
        }

        /// <summary>
        /// Enables Gen, takes SWJGLX for the chosen code from dsFPDM, and asks the service for the
        /// invoice range with WP22. It requires dsFPDM to have been loaded by initFPDM; if dsFPDM
        /// is null, the DefaultView access throws.
        /// </summary>
        private void cmbFP_SelectedIndexChanged(object sender, EventArgs e)
        {
            //生成
            btnGen.Enabled = true;

            //获取发票代码
            string fpdm = cmbFP.Text;
            string blyj = "";
            string head = "";
            string errssss = "";

            DataView dv = dsFPDM.Tables[0].DefaultView;
            // Quotes are doubled for the filter expression, so a code A'B becomes FP_DM='A''B'.
            // The filter is set on the table's shared DefaultView, so it stays in place after this
            // method ends.
            dv.RowFilter = "FP_DM='" + fpdm.Replace("'", "''") + "'";
            DataTable dt = dv.ToTable();
            if (dt.Rows.Count > 0) {
                txtSWJGLX.Text = dv.ToTable().Rows[0]["SWJGLX"].ToString();
            }
            
            //发票验旧汇总 获取发票号码
            byte[] request = OrgPackService.OrgPackSrv.BuiTirPack("WP22", out errssss, fpdm);
            // A null request leaves the range boxes unchanged, even though Gen is already enabled
            // and SWJGLX may already have been updated.
            if (request == null)
            {
            }
            else
            {
                // 发送。
                byte[] agentResult = HttpNetProvider.SyncNetPost(request);
                if (agentResult == null)
                {
                    //应急模式为Y,但未进入应急模式
                    if("Y".Equals(FPManage.GetYJMSBZ()))
                    {
                        if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                        {
                            DialogResult diaResult = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                            if (diaResult == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息"
                                    , System.Windows.Forms.MessageBoxButtons.OK
                                    , System.Windows.Forms.MessageBoxIcon.Asterisk);
                                //退出
                                return;
                            }
                            GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                        }
                    }
                    //应急未连通
                    MessageBox.Show("信息发送失败！", "提示信息"
                    , System.Windows.Forms.MessageBoxButtons.OK
                    , System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        DialogResult diaResult = MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (diaResult == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息"
                                , System.Windows.Forms.MessageBoxButtons.OK
                                , System.Windows.Forms.MessageBoxIcon.Asterisk);
                            //退出
                            return;
                        }
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                    }
                    bool isOk = OrgPackService.OrgPackSrv.ProceByReturnTirPack(agentResult, out blyj, out head);
                    if (!isOk)
                    {
                        MessageBox.Show("发票验旧汇总发票号码获取失败！", "提示信息"
                            , System.Windows.Forms.MessageBoxButtons.OK
                            , System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }

                    DataSet ds = OrgPackService.OrgPackSrv.SessionState as DataSet;
                    string fpqh = string.Empty;
                    string fpzh = string.Empty;
                    if (ds != null)
                    {
                        // Each row overwrites the previous one, so only the last row's FPQH and
                        // FPZH are shown. With zero rows both boxes become empty, and btnGen_Click
                        // will then refuse to run.
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            fpqh = ds.Tables[0].Rows[i]["FPQH"].ToString();
                            fpzh = ds.Tables[0].Rows[i]["FPZH"].ToString();
                        }
                    }
                    txtFPQH.Text = fpqh;
                    txtFPZH.Text = fpzh;
                }
            }
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// Builds the layout and wires the only links from the UI to the logic: Load, SizeChanged,
        /// the three buttons and the two combo boxes. cmbFP is sorted and hides its text editor, so
        /// a code can only be picked from the list filled by InitFPDM.
        /// </summary>
        private void InitializeComponent()
        {
            this.label8 = new System.Windows.Forms.Label();
            this.txtFPZH = new System.Windows.Forms.TextBox();
            this.txtKPRQ_Q = new System.Windows.Forms.TextBox();
            this.txtKPRQ_Z = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtFPQH = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.txtSWJGLX = new System.Windows.Forms.TextBox();
            this.btnGen = new System.Windows.Forms.Button();
            this.cmbHZBH = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNSRMC = new System.Windows.Forms.TextBox();
            this.txtNSRSBH = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBox12 = new System.Windows.Forms.TextBox();
            this.txtHJJE = new System.Windows.Forms.TextBox();
            this.textBox13 = new System.Windows.Forms.TextBox();
            this.txtHXJE = new System.Windows.Forms.TextBox();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.txtCZJE = new System.Windows.Forms.TextBox();
            this.txtZFJE = new System.Windows.Forms.TextBox();
            this.textBox16 = new System.Windows.Forms.TextBox();
            this.txtZCJE = new System.Windows.Forms.TextBox();
            this.textBox20 = new System.Windows.Forms.TextBox();
            this.txtHJFS = new System.Windows.Forms.TextBox();
            this.textBox21 = new System.Windows.Forms.TextBox();
            this.txtHXFS = new System.Windows.Forms.TextBox();
            this.textBox22 = new System.Windows.Forms.TextBox();
            this.txtCZFS = new System.Windows.Forms.TextBox();
            this.textBox23 = new System.Windows.Forms.TextBox();
            this.txtZFFS = new System.Windows.Forms.TextBox();
            this.txtZCFS = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.cmbFP = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFP.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(529, 61);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(17, 12);
            this.label8.TabIndex = 39;
            this.label8.Text = "止";
            // 
            // txtFPZH
            // 
            this.txtFPZH.BackColor = System.Drawing.Color.White;
            this.txtFPZH.Location = new System.Drawing.Point(554, 58);
            this.txtFPZH.Name = "txtFPZH";
            this.txtFPZH.Size = new System.Drawing.Size(100, 21);
            this.txtFPZH.TabIndex = 29;
            // 
            // txtKPRQ_Q
            // 
            this.txtKPRQ_Q.BackColor = System.Drawing.Color.White;
            this.txtKPRQ_Q.Location = new System.Drawing.Point(96, 86);
            this.txtKPRQ_Q.Name = "txtKPRQ_Q";
            this.txtKPRQ_Q.ReadOnly = true;
            this.txtKPRQ_Q.Size = new System.Drawing.Size(230, 21);
            this.txtKPRQ_Q.TabIndex = 30;
            // 
            // txtKPRQ_Z
            // 
            this.txtKPRQ_Z.BackColor = System.Drawing.Color.White;
            this.txtKPRQ_Z.Location = new System.Drawing.Point(423, 86);
            this.txtKPRQ_Z.Name = "txtKPRQ_Z";
            this.txtKPRQ_Z.ReadOnly = true;
            this.txtKPRQ_Z.Size = new System.Drawing.Size(231, 21);
            this.txtKPRQ_Z.TabIndex = 27;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Location = new System.Drawing.Point(359, 61);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 12);
            this.label9.TabIndex = 40;
            this.label9.Text = "发票号码:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(347, 89);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 12);
            this.label7.TabIndex = 41;
            this.label7.Text = "开具日期止:";
            // 
            // txtFPQH
            // 
            this.txtFPQH.BackColor = System.Drawing.Color.White;
            this.txtFPQH.Location = new System.Drawing.Point(423, 58);
            this.txtFPQH.Name = "txtFPQH";
            this.txtFPQH.Size = new System.Drawing.Size(100, 21);
            this.txtFPQH.TabIndex = 28;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(21, 89);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 12);
            this.label6.TabIndex = 38;
            this.label6.Text = "开具日期起:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(33, 61);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 12);
            this.label5.TabIndex = 37;
            this.label5.Text = "发票代码:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(348, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 12);
            this.label4.TabIndex = 36;
            this.label4.Text = "纳税人名称:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(9, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 12);
            this.label3.TabIndex = 35;
            this.label3.Text = "纳税人识别号:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(248, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(169, 19);
            this.label2.TabIndex = 34;
            this.label2.Text = "网络发票验旧清单";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.btnCancle);
            this.panel2.Controls.Add(this.btnSubmit);
            this.panel2.Controls.Add(this.textBox1);
            this.panel2.Controls.Add(this.txtSWJGLX);
            this.panel2.Controls.Add(this.btnGen);
            this.panel2.Controls.Add(this.cmbHZBH);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 314);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(664, 89);
            this.panel2.TabIndex = 33;
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(574, 19);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(65, 23);
            this.btnCancle.TabIndex = 13;
            this.btnCancle.Text = "退出";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(499, 19);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(65, 23);
            this.btnSubmit.TabIndex = 13;
            this.btnSubmit.Text = "提交";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox1.Location = new System.Drawing.Point(12, 14);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(14, 21);
            this.textBox1.TabIndex = 3;
            this.textBox1.Visible = false;
            // 
            // txtSWJGLX
            // 
            this.txtSWJGLX.BackColor = System.Drawing.Color.White;
            this.txtSWJGLX.Location = new System.Drawing.Point(11, 50);
            this.txtSWJGLX.Name = "txtSWJGLX";
            this.txtSWJGLX.Size = new System.Drawing.Size(15, 21);
            this.txtSWJGLX.TabIndex = 28;
            this.txtSWJGLX.Visible = false;
            // 
            // btnGen
            // 
            this.btnGen.Location = new System.Drawing.Point(424, 19);
            this.btnGen.Name = "btnGen";
            this.btnGen.Size = new System.Drawing.Size(65, 23);
            this.btnGen.TabIndex = 13;
            this.btnGen.Text = "生成";
            this.btnGen.UseVisualStyleBackColor = true;
            this.btnGen.Click += new System.EventHandler(this.btnGen_Click);
            // 
            // cmbHZBH
            // 
            this.cmbHZBH.FormattingEnabled = true;
            this.cmbHZBH.Location = new System.Drawing.Point(155, 20);
            this.cmbHZBH.Name = "cmbHZBH";
            this.cmbHZBH.Size = new System.Drawing.Size(219, 20);
            this.cmbHZBH.TabIndex = 1;
            this.cmbHZBH.SelectedIndexChanged += new System.EventHandler(this.cmbHZBH_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(84, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "汇总清单：";
            // 
            // txtNSRMC
            // 
            this.txtNSRMC.BackColor = System.Drawing.Color.White;
            this.txtNSRMC.Font = new System.Drawing.Font("宋体", 9F);
            this.txtNSRMC.Location = new System.Drawing.Point(424, 26);
            this.txtNSRMC.Multiline = true;
            this.txtNSRMC.Name = "txtNSRMC";
            this.txtNSRMC.ReadOnly = true;
            this.txtNSRMC.Size = new System.Drawing.Size(230, 21);
            this.txtNSRMC.TabIndex = 26;
            // 
            // txtNSRSBH
            // 
            this.txtNSRSBH.BackColor = System.Drawing.Color.White;
            this.txtNSRSBH.Font = new System.Drawing.Font("宋体", 9F);
            this.txtNSRSBH.Location = new System.Drawing.Point(96, 26);
            this.txtNSRSBH.Multiline = true;
            this.txtNSRSBH.Name = "txtNSRSBH";
            this.txtNSRSBH.ReadOnly = true;
            this.txtNSRSBH.Size = new System.Drawing.Size(230, 21);
            this.txtNSRSBH.TabIndex = 25;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.textBox12);
            this.panel1.Controls.Add(this.txtHJJE);
            this.panel1.Controls.Add(this.textBox13);
            this.panel1.Controls.Add(this.txtHXJE);
            this.panel1.Controls.Add(this.textBox14);
            this.panel1.Controls.Add(this.txtCZJE);
            this.panel1.Controls.Add(this.txtZFJE);
            this.panel1.Controls.Add(this.textBox16);
            this.panel1.Controls.Add(this.txtZCJE);
            this.panel1.Controls.Add(this.textBox20);
            this.panel1.Controls.Add(this.txtHJFS);
            this.panel1.Controls.Add(this.textBox21);
            this.panel1.Controls.Add(this.txtHXFS);
            this.panel1.Controls.Add(this.textBox22);
            this.panel1.Controls.Add(this.txtCZFS);
            this.panel1.Controls.Add(this.textBox23);
            this.panel1.Controls.Add(this.txtZFFS);
            this.panel1.Controls.Add(this.txtZCFS);
            this.panel1.Location = new System.Drawing.Point(0, 129);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(664, 164);
            this.panel1.TabIndex = 32;
            // 
            // textBox12
            // 
            this.textBox12.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox12.Location = new System.Drawing.Point(27, 24);
            this.textBox12.Name = "textBox12";
            this.textBox12.ReadOnly = true;
            this.textBox12.Size = new System.Drawing.Size(174, 21);
            this.textBox12.TabIndex = 5;
            this.textBox12.Text = "项 目";
            this.textBox12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHJJE
            // 
            this.txtHJJE.BackColor = System.Drawing.Color.White;
            this.txtHJJE.Location = new System.Drawing.Point(373, 124);
            this.txtHJJE.Name = "txtHJJE";
            this.txtHJJE.ReadOnly = true;
            this.txtHJJE.Size = new System.Drawing.Size(283, 21);
            this.txtHJJE.TabIndex = 11;
            this.txtHJJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox13
            // 
            this.textBox13.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox13.Location = new System.Drawing.Point(200, 24);
            this.textBox13.Name = "textBox13";
            this.textBox13.ReadOnly = true;
            this.textBox13.Size = new System.Drawing.Size(174, 21);
            this.textBox13.TabIndex = 6;
            this.textBox13.Text = "份 数";
            this.textBox13.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHXJE
            // 
            this.txtHXJE.BackColor = System.Drawing.Color.White;
            this.txtHXJE.Location = new System.Drawing.Point(373, 104);
            this.txtHXJE.Name = "txtHXJE";
            this.txtHXJE.ReadOnly = true;
            this.txtHXJE.Size = new System.Drawing.Size(283, 21);
            this.txtHXJE.TabIndex = 11;
            this.txtHXJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox14
            // 
            this.textBox14.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox14.Location = new System.Drawing.Point(373, 24);
            this.textBox14.Name = "textBox14";
            this.textBox14.ReadOnly = true;
            this.textBox14.Size = new System.Drawing.Size(283, 21);
            this.textBox14.TabIndex = 7;
            this.textBox14.Text = "金 额";
            this.textBox14.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCZJE
            // 
            this.txtCZJE.BackColor = System.Drawing.Color.White;
            this.txtCZJE.Location = new System.Drawing.Point(373, 84);
            this.txtCZJE.Name = "txtCZJE";
            this.txtCZJE.ReadOnly = true;
            this.txtCZJE.Size = new System.Drawing.Size(283, 21);
            this.txtCZJE.TabIndex = 11;
            this.txtCZJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZFJE
            // 
            this.txtZFJE.BackColor = System.Drawing.Color.White;
            this.txtZFJE.Location = new System.Drawing.Point(373, 64);
            this.txtZFJE.Name = "txtZFJE";
            this.txtZFJE.ReadOnly = true;
            this.txtZFJE.Size = new System.Drawing.Size(283, 21);
            this.txtZFJE.TabIndex = 11;
            this.txtZFJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox16
            // 
            this.textBox16.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox16.Location = new System.Drawing.Point(27, 45);
            this.textBox16.Name = "textBox16";
            this.textBox16.ReadOnly = true;
            this.textBox16.Size = new System.Drawing.Size(174, 21);
            this.textBox16.TabIndex = 9;
            this.textBox16.Text = "正常开具";
            this.textBox16.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZCJE
            // 
            this.txtZCJE.BackColor = System.Drawing.Color.White;
            this.txtZCJE.Location = new System.Drawing.Point(373, 45);
            this.txtZCJE.Name = "txtZCJE";
            this.txtZCJE.ReadOnly = true;
            this.txtZCJE.Size = new System.Drawing.Size(283, 21);
            this.txtZCJE.TabIndex = 11;
            this.txtZCJE.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox20
            // 
            this.textBox20.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox20.Location = new System.Drawing.Point(27, 64);
            this.textBox20.Name = "textBox20";
            this.textBox20.ReadOnly = true;
            this.textBox20.Size = new System.Drawing.Size(174, 21);
            this.textBox20.TabIndex = 9;
            this.textBox20.Text = "作废发票";
            this.textBox20.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHJFS
            // 
            this.txtHJFS.BackColor = System.Drawing.Color.White;
            this.txtHJFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtHJFS.Location = new System.Drawing.Point(200, 124);
            this.txtHJFS.Name = "txtHJFS";
            this.txtHJFS.ReadOnly = true;
            this.txtHJFS.Size = new System.Drawing.Size(174, 21);
            this.txtHJFS.TabIndex = 10;
            this.txtHJFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox21
            // 
            this.textBox21.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox21.Location = new System.Drawing.Point(27, 84);
            this.textBox21.Name = "textBox21";
            this.textBox21.ReadOnly = true;
            this.textBox21.Size = new System.Drawing.Size(174, 21);
            this.textBox21.TabIndex = 9;
            this.textBox21.Text = "红字发票";
            this.textBox21.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtHXFS
            // 
            this.txtHXFS.BackColor = System.Drawing.Color.White;
            this.txtHXFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtHXFS.ForeColor = System.Drawing.Color.Black;
            this.txtHXFS.Location = new System.Drawing.Point(200, 104);
            this.txtHXFS.Name = "txtHXFS";
            this.txtHXFS.ReadOnly = true;
            this.txtHXFS.Size = new System.Drawing.Size(174, 21);
            this.txtHXFS.TabIndex = 10;
            this.txtHXFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox22
            // 
            this.textBox22.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox22.Location = new System.Drawing.Point(27, 104);
            this.textBox22.Name = "textBox22";
            this.textBox22.ReadOnly = true;
            this.textBox22.Size = new System.Drawing.Size(174, 21);
            this.textBox22.TabIndex = 9;
            this.textBox22.Text = "空白剪角作废";
            this.textBox22.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCZFS
            // 
            this.txtCZFS.BackColor = System.Drawing.Color.White;
            this.txtCZFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtCZFS.ForeColor = System.Drawing.Color.Black;
            this.txtCZFS.Location = new System.Drawing.Point(200, 84);
            this.txtCZFS.Name = "txtCZFS";
            this.txtCZFS.ReadOnly = true;
            this.txtCZFS.Size = new System.Drawing.Size(174, 21);
            this.txtCZFS.TabIndex = 10;
            this.txtCZFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox23
            // 
            this.textBox23.BackColor = System.Drawing.Color.WhiteSmoke;
            this.textBox23.Location = new System.Drawing.Point(27, 124);
            this.textBox23.Name = "textBox23";
            this.textBox23.ReadOnly = true;
            this.textBox23.Size = new System.Drawing.Size(174, 21);
            this.textBox23.TabIndex = 9;
            this.textBox23.Text = "合计";
            this.textBox23.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZFFS
            // 
            this.txtZFFS.BackColor = System.Drawing.Color.White;
            this.txtZFFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtZFFS.ForeColor = System.Drawing.Color.Black;
            this.txtZFFS.Location = new System.Drawing.Point(200, 64);
            this.txtZFFS.Name = "txtZFFS";
            this.txtZFFS.ReadOnly = true;
            this.txtZFFS.Size = new System.Drawing.Size(174, 21);
            this.txtZFFS.TabIndex = 10;
            this.txtZFFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtZCFS
            // 
            this.txtZCFS.BackColor = System.Drawing.Color.White;
            this.txtZCFS.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtZCFS.ForeColor = System.Drawing.Color.Black;
            this.txtZCFS.Location = new System.Drawing.Point(200, 45);
            this.txtZCFS.Name = "txtZCFS";
            this.txtZCFS.ReadOnly = true;
            this.txtZCFS.Size = new System.Drawing.Size(174, 21);
            this.txtZCFS.TabIndex = 10;
            this.txtZCFS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(664, 45);
            this.panel3.TabIndex = 43;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.panel1);
            this.panel4.Controls.Add(this.panel2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 45);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(664, 403);
            this.panel4.TabIndex = 44;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.cmbFP);
            this.panel5.Controls.Add(this.label4);
            this.panel5.Controls.Add(this.txtNSRSBH);
            this.panel5.Controls.Add(this.txtFPQH);
            this.panel5.Controls.Add(this.txtNSRMC);
            this.panel5.Controls.Add(this.label5);
            this.panel5.Controls.Add(this.txtKPRQ_Q);
            this.panel5.Controls.Add(this.label9);
            this.panel5.Controls.Add(this.txtFPZH);
            this.panel5.Controls.Add(this.label8);
            this.panel5.Controls.Add(this.txtKPRQ_Z);
            this.panel5.Controls.Add(this.label6);
            this.panel5.Controls.Add(this.label3);
            this.panel5.Controls.Add(this.label7);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(664, 130);
            this.panel5.TabIndex = 43;
            // 
            // cmbFP
            // 
            this.cmbFP.Location = new System.Drawing.Point(96, 56);
            this.cmbFP.Name = "cmbFP";
            this.cmbFP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbFP.Properties.ImmediatePopup = true;
            this.cmbFP.Properties.Sorted = true;
            this.cmbFP.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbFP.Size = new System.Drawing.Size(230, 21);
            this.cmbFP.TabIndex = 42;
            this.cmbFP.ToolTip = "下拉列表中列出所有可用的发票号码";
            this.cmbFP.SelectedIndexChanged += new System.EventHandler(this.cmbFP_SelectedIndexChanged);
            // 
            // FPYJHZXX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Name = "FPYJHZXX";
            this.Size = new System.Drawing.Size(664, 448);
            this.Load += new System.EventHandler(this.FPYJHZXX_Load);
            this.SizeChanged += new System.EventHandler(this.FPYJHZXX_SizeChanged);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFP.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

     }
}
