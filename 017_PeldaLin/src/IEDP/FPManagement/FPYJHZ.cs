/*
 * Builds and submits an old-invoice verification summary (验旧汇总) for one invoice code and number
 * range, and reloads summaries saved earlier. Picking a code fills the start and end numbers;
 * Generate then runs four queries (normal, voided, red-letter, blank cut-corner voided), fills the
 * grid's count, amount and tax boxes, and widens a shared "start,end" date string across every
 * result. It then saves a new summary row together with the four detail sets, each stamped with
 * the same random summary number. Submit sends the current summary number to the service and
 * handles switching between online and emergency mode. Picking an existing summary reruns the four
 * queries with its number and shows its stored header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧汇总类
    /// </summary>
    public partial class FPYJHZ : System.Windows.Forms.Form
    {
        #region 声明类中的变量
        /// <summary>
        /// Highest invoice number for the selected code, set when a code is picked; CheckValid
        /// parses it as the upper bound for the end number, so it stays empty until a code has been
        /// picked.
        /// </summary>
        private string ZdFpzh = string.Empty;
        private string ZxFpqh = string.Empty;
        /// <summary>
        /// Latest results of the four queries, one per grid row; Generate saves them and the count
        /// boxes open them in detail dialogs.
        /// </summary>
        private DataSet dsZCKJ = null;
        private DataSet dsZFFP = null;
        private DataSet dsHZFP = null;
        private DataSet dsJJFP = null;
        /// <summary>
        /// Code and number range copied from the inputs by CheckValid, then used as arguments to
        /// the four queries.
        /// </summary>
        private string fpdm = string.Empty;
        private string fpqh = string.Empty;
        private string fpzh = string.Empty;
        /// <summary>
        /// Date span in the form "start,end", each part as the query returned it; the later queries
        /// only move one end outward.
        /// </summary>
        private string time = string.Empty;
        /// <summary>
        /// Current summary number: generated by btnGen_Click or taken from the chosen list entry,
        /// and required by btnSubmit_Click.
        /// </summary>
        private string hzbh = string.Empty;
        /// <summary>
        /// Comma-joined invoice numbers for each category, saved into the summary's *_HM columns.
        /// </summary>
        private string zcHM = string.Empty;
        private string zfHM = string.Empty;
        private string hzHM = string.Empty;
        private string jjHM = string.Empty;
        #endregion

        #region 窗体加载
        /// <summary>
        /// 构造方法
        /// </summary>
        public FPYJHZ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载时的处理方法
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void FPYJHZ_Load(object sender, EventArgs e)
        {
            // Fills the read-only taxpayer boxes from the shared EnterpriseInfo, then the code
            // list and the summary list.
            this.txtNSRMC.Text = EnterpriseInfo.CurrentKJYWRMC;
            this.txtNSRSBH.Text = EnterpriseInfo.CurrentNSRSBH;
            initFPDM(); //初始化获取购票入库的发票代码
            this.initHZBH();

        }

        /// <summary>
        /// 初始化汇总编号下拉框
        /// </summary>
        private void initHZBH()
        {
            // Each list entry is "number_second column_date"; cmbHZBH_SelectedIndexChanged reads
            // the summary number back from the part before the first underscore.
            DataSet ds = FPManage.GetHZBH();
            if (ds.Tables[0].Rows.Count > 0)
            {
                string[] fpdmstr = new string[ds.Tables[0].Rows.Count];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // For example, a row with 37, X and a date-time becomes "37_X_" followed by
                    // that date as yyyy-MM-dd; the time part is dropped.
                    string hzbh = ds.Tables[0].Rows[i][0].ToString() + "_" + ds.Tables[0].Rows[i][1].ToString() + "_" + Convert.ToDateTime(ds.Tables[0].Rows[i][2].ToString()).ToString("yyyy-MM-dd");
                    fpdmstr[i] = hzbh;
                }
                if (fpdmstr.Length > 0)
                {
                    cmbHZBH.Items.AddRange(fpdmstr);
                }
                // Leaves no entry selected, so nothing is loaded until the user picks a summary.
                cmbHZBH.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// 查询发票代码，用于初始化发票代码
        /// </summary>
        /// <returns>发票代码数据集</returns>
        private void initFPDM()
        {
            // Lists the first column of each row that FPManage.GetAllFPDM returns; an empty result
            // adds nothing.
            DataSet ds = FPManage.GetAllFPDM();
            if (ds.Tables[0].Rows.Count > 0)
            {
                string[] fpdmstr = new string[ds.Tables[0].Rows.Count];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string fpdm = ds.Tables[0].Rows[i][0].ToString();
                    fpdmstr[i] = fpdm;
                }
                if (fpdmstr.Length > 0)
                {
                    this.cmbFPDM.Items.AddRange(fpdmstr);
                }
                // With no code selected cmbFPDM_SelectedIndexChanged has not run and ZdFpzh is
                // still empty, so Generate reaches CheckValid's parse failure message until a code
                // is picked.
                this.cmbFPDM.SelectedIndex = -1;
            }
        }
        #endregion

        #region 生成验旧汇总
        /// <summary>
        /// 生成汇总
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnGen_Click(object sender, EventArgs e)
        {
            // CheckValid copies the inputs into fpdm, fpqh and fpzh before any query runs; the
            // number lists are reset because GetTotal appends to the string it is given.
            if (this.CheckValid()) 
            {
                //清除发票明细
                this.zcHM = string.Empty;
                this.zfHM = string.Empty;
                this.hzHM = string.Empty;
                this.jjHM = string.Empty;
                //正常开具发票统计
                this.GetZCQD("");

                //作废发票统计
                this.GetZFQD("");

                //红字发票统计
                this.GetHZQD("");

                //空白剪角作废统计
                this.GetJJQD("");

                //合计
                int hjfs = int.Parse(this.txtZCFS.Text) + int.Parse(this.txtZFFS.Text) + int.Parse(this.txtCZFS.Text) + int.Parse(this.txtHXFS.Text);
                // Totals are read back from the grid text boxes, so they depend on each Get*QD
                // call having written numeric text into its row.
                decimal hjje = decimal.Parse(this.txtZCJE.Text) + decimal.Parse(this.txtZFJE.Text) + decimal.Parse(this.txtCZJE.Text) + decimal.Parse(this.txtHXJE.Text);
                decimal hjse = decimal.Parse(this.txtZCSE.Text) + decimal.Parse(this.txtZFSE.Text) + decimal.Parse(this.txtCZSE.Text) + decimal.Parse(this.txtHXSE.Text);
                this.txtHJFS.Text = hjfs.ToString();
                this.txtHJJE.Text = hjje.ToString();
                this.txtHJSE.Text = hjse.ToString();

                /***************生成验旧汇总信息表*******************/

                //开票日期
                this.txtKPRQ_Q.Text = time.Split(' ')[0].ToString();
                // The start box takes the first date's date part (the text before its first
                // space); the end box takes the second date's date part.
                this.txtKPRQ_Z.Text = time.Split(',')[1].Split(' ')[0];

                // The returned set's first table supplies the columns for the new summary row.
                DataSet ds = FPManage.GetNullYJHZ();
                //生成验旧汇总编号
                Random ro = new Random();
                // The summary number is a random value from 1 to 9999 that no summary of this
                // taxpayer holds yet.
                int ran = ro.Next(1, 10000);
                while (FPManage.GetYJJXCDDByHzbh(ran.ToString()).Tables[0].Rows.Count > 0)
                    ran = ro.Next(1, 10000);
                this.hzbh = ran.ToString();
                // Counts, amounts and taxes are copied from the grid as text; the cut-corner row's
                // amount and tax are always "0".
                DataRow dr = ds.Tables[0].NewRow();
                dr["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                dr["HZBH"] = this.hzbh;
                dr["FP_DM"] = this.cmbFPDM.Text.Trim();
                dr["FPQH"] = this.txtFPQH.Text.Trim();
                dr["FPZH"] = this.txtFPZH.Text.Trim();
                dr["KPRQ_Q"] = time.Split(' ')[0].ToString();
                dr["KPRQ_Z"] = time.Split(',')[1].Split(' ')[0];
                dr["ZCKJ_FS"] = this.txtZCFS.Text;
                dr["ZCKJ_JE"] = this.txtZCJE.Text;
                dr["ZCKJ_SE"] = this.txtZCSE.Text;
                dr["ZCKJ_HM"] = this.zcHM;
                dr["TKZF_FS"] = this.txtZFFS.Text;
                dr["TKZF_JE"] = this.txtZFJE.Text;
                dr["TKZF_SE"] = this.txtZFSE.Text;
                dr["TKZF_HM"] = this.zfHM;
                dr["HZFP_FS"] = this.txtCZFS.Text;
                dr["HZFP_JE"] = this.txtCZJE.Text;
                dr["HZFP_SE"] = this.txtCZSE.Text;
                dr["HZFP_HM"] = this.hzHM;
                dr["JJFP_FS"] = this.txtHXFS.Text;
                dr["JJFP_JE"] = this.txtHXJE.Text;
                dr["JJFP_SE"] = this.txtHXSE.Text;
                dr["JJFP_HM"] = this.jjHM;
                dr["HJ_FS"] = this.txtHJFS.Text;
                dr["HJ_JE"] = this.txtHJJE.Text;
                dr["HJ_SE"] = this.txtHJSE.Text;
                dr["SCBZ"] = "false";
                // Records the time the summary was created.
                dr["LRRQ"] = DateTime.Now;

                // After this row is added, every detail row in the four sets gets the same HZBH,
                // so the save writes them linked to this summary.
                ds.Tables[0].Rows.Add(dr);

                //验旧汇总编号赋值
                this.dsZCKJ = this.updateDataset(this.dsZCKJ);
                this.dsZFFP = this.updateDataset(this.dsZFFP);
                this.dsHZFP = this.updateDataset(this.dsHZFP);
                this.dsJJFP = this.updateDataset(this.dsJJFP);

                // When all four queries return no rows, nothing is saved and the date boxes are
                // cleared; the summary number drawn above is left unused.
                if (dsZCKJ.Tables[0].Rows.Count == 0 && dsZFFP.Tables[0].Rows.Count == 0 && dsHZFP.Tables[0].Rows.Count == 0 && dsJJFP.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show("此号码段没有汇总的发票信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.txtKPRQ_Q.Text = "";
                    this.txtKPRQ_Z.Text = "";
                    return;
                }
                // The data sets and table names pair by position: the summary row goes to
                // IEDP_FP_YJHZXX, the first three detail sets to IEDP_FP_KJXX, and the cut-corner
                // set to IEDP_FP_HXKC.
                DataSet[] dsArr = new DataSet[] { ds, dsZCKJ, dsZFFP, dsHZFP, dsJJFP };
                string[] strArr = new string[] { "IEDP_FP_YJHZXX", "IEDP_FP_KJXX", "IEDP_FP_KJXX", "IEDP_FP_KJXX", "IEDP_FP_HXKC" };
                bool result = FPManage.SaveDataWithTransaction(dsArr, strArr);
                if (result)
                {
                    MessageBox.Show("生成成功！", "失败信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    //日志记录
                    LogService.WriteLog(PeldaLin.IEDP.LogServices.LogType.完成日志, DateTime.Now + " 验旧汇总数据生成成功");
                    // Reloads the summary list so the new entry can be picked, and disables
                    // Generate so this range is not saved twice from the same screen.
                    this.initHZBH();
                    this.btnGen.Enabled = false;
                }
                else
                {
                    MessageBox.Show("生成失败！", "失败信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    //日志记录
                    LogService.WriteLog(PeldaLin.IEDP.LogServices.LogType.完成日志, DateTime.Now + " 验旧汇总数据生成失败");
                    // On failure the detail sets are emptied, so the count boxes now open empty
                    // detail dialogs.
                    this.dsZCKJ.Clear();
                    this.dsZFFP.Clear();
                    this.dsHZFP.Clear();
                    this.dsJJFP.Clear();
                }
            }

        }

        /// <summary>
        /// 参数赋值
        /// </summary>
        /// <param name="ds">表数据集</param>
        /// <returns>数据集</returns>
        private DataSet updateDataset(DataSet ds)
        {
            // Overwrites HZBH on every row of the first table in place and returns the same set;
            // an empty table is returned unchanged.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                ds.Tables[0].Rows[i]["HZBH"] = this.hzbh;
            }
            return ds;
        }

        /// <summary>
        /// 正常开具发票
        /// </summary>
        /// <param name="hzbh">汇总编号</param>
        private void GetZCQD(string hzbh)
        {
            // Called with an empty summary number when generating and with the chosen number when
            // reviewing; both are passed straight to the FPManage query.
            this.dsZCKJ = FPManage.GetZCKJFP(fpdm, fpqh, fpzh, hzbh);//IEDP_FP_KJXX
            // When the query returns null, the grid boxes and the number list keep their previous
            // contents.
            if (dsZCKJ == null) return;
            int i = dsZCKJ.Tables[0].Rows.Count; //统计数量
            this.txtZCFS.Text = i.ToString();
            string[] result = GetTotal(dsZCKJ, zcHM);
            this.txtZCJE.Text = result[0];
            this.txtZCSE.Text = result[1];
            zcHM = result[2];
            // Treats the first row as the earliest and the last row as the latest, and resets time
            // from this query alone; the other three queries only widen it.
            if (i > 1)
            {
                this.time = dsZCKJ.Tables[0].Rows[0]["KPRQ"].ToString() + "," + dsZCKJ.Tables[0].Rows[i - 1]["KPRQ"].ToString();

            }
            else if (i == 1)
            {
                this.time = dsZCKJ.Tables[0].Rows[0]["KPRQ"].ToString() + "," + dsZCKJ.Tables[0].Rows[0]["KPRQ"].ToString();
            }
            else
            {
                // With no normal rows, the start is set later than the end, so any real date from
                // the later queries replaces both ends.
                this.time = "2999-09-20 00:00:00,1999-09-20 00:00:00";
            }
            if (int.Parse(this.txtZCFS.Text) > 0) 
            {
                this.txtZCFS.ForeColor = System.Drawing.Color.Red;
                this.txtZCFS.Cursor = Cursors.Hand;
                // Removing the handler before adding it keeps repeated runs from attaching it
                // twice, which would open the dialog twice per click.
                this.txtZCFS.Click -= new EventHandler(txtZC_Click);
                this.txtZCFS.Click += new EventHandler(txtZC_Click);
            }
        }

        /// <summary>
        /// 作废发票
        /// </summary>
        /// <param name="hzbh">汇总编号</param>
        private void GetZFQD(string hzbh)
        {
            // Voided invoices fill the second grid row; their dates widen time, but do not reset
            // it.
            this.dsZFFP = FPManage.GetZFKJFP(fpdm, fpqh, fpzh, hzbh);//IEDP_FP_KJXX
            if (dsZFFP == null) return;
            int i = dsZFFP.Tables[0].Rows.Count; //统计数量
            this.txtZFFS.Text = i.ToString();
            string[] result = GetTotal(dsZFFP, zfHM);
            this.txtZFJE.Text = result[0];
            this.txtZFSE.Text = result[1];
            zfHM = result[2];
            if (i > 1)
            {
                // For example, if the earliest voided date is before time's start, only the start
                // is replaced; if the latest is after time's end, only the end is replaced.
                if (Convert.ToDateTime(dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0]))
                {
                    this.time = dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsZFFP.Tables[0].Rows[i - 1]["KPRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1]))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsZFFP.Tables[0].Rows[i - 1]["KPRQ"].ToString();
                }
            }
            else if (i == 1)
            {
                if (Convert.ToDateTime(dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0]))
                {
                    this.time = dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1]))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsZFFP.Tables[0].Rows[0]["KPRQ"].ToString();
                }
            }
            if (int.Parse(this.txtZFFS.Text) > 0) 
            {
                this.txtZFFS.ForeColor = System.Drawing.Color.Red;
                this.txtZFFS.Cursor = Cursors.Hand;
                this.txtZFFS.Click -= new EventHandler(txtZF_Click);
                this.txtZFFS.Click += new EventHandler(txtZF_Click);
            }
        }

        /// <summary>
        /// 红字发票
        /// </summary>
        /// <param name="hzbh">汇总编号</param>
        private void GetHZQD(string hzbh)
        {
            // Red-letter invoices fill the third grid row (the CZ boxes) with the same count,
            // total and date-widening steps as the voided query.
            this.dsHZFP = FPManage.GetCZKJFP(fpdm, fpqh, fpzh, hzbh);
            if (dsHZFP == null) return;
            int i = dsHZFP.Tables[0].Rows.Count; //统计数量
            this.txtCZFS.Text = i.ToString();
            string[] result = GetTotal(dsHZFP, hzHM);
            this.txtCZJE.Text = result[0];
            this.txtCZSE.Text = result[1];
            hzHM = result[2];
            if (i > 1)
            {
                if (Convert.ToDateTime(dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0]))
                {
                    this.time = dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsHZFP.Tables[0].Rows[i - 1]["KPRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1]))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsHZFP.Tables[0].Rows[i - 1]["KPRQ"].ToString();
                }
            }
            else if (i == 1)
            {
                if (Convert.ToDateTime(dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0]))
                {
                    this.time = dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1]))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsHZFP.Tables[0].Rows[0]["KPRQ"].ToString();
                }
            }
            if (int.Parse(this.txtCZFS.Text) > 0) 
            {
                this.txtCZFS.ForeColor = System.Drawing.Color.Red;
                this.txtCZFS.Cursor = Cursors.Hand;
                this.txtCZFS.Click -= new EventHandler(txtHZ_Click);
                this.txtCZFS.Click += new EventHandler(txtHZ_Click);
            }
            
        }

        /// <summary>
        /// 空白剪角作废
        /// </summary>
        /// <param name="hzbh">汇总编号</param>
        private void GetJJQD(string hzbh)
        {
            // Blank cut-corner voided records fill the fourth grid row (the HX boxes); each record
            // holds a number range rather than one invoice.
            this.dsJJFP = FPManage.GetHXKJFP(fpdm, fpqh, fpzh, hzbh);
            if (dsJJFP == null) return;
            int i = dsJJFP.Tables[0].Rows.Count; //统计数量
            int s = 0;
            for (int j = 0; j < dsJJFP.Tables[0].Rows.Count; j++)
            {
                // The count is the sum of each row's FS column, not the number of rows; for
                // example, rows with FS 5 and 1 give 6.
                int k = int.Parse(dsJJFP.Tables[0].Rows[j]["FS"].ToString());
                s = s + k;
            }
            this.txtHXFS.Text = s.ToString();//空白剪角作废份数总量
            // These records carry no amounts, so amount and tax are set to zero.
            this.txtHXJE.Text = "0";//发票号码段内，空白剪角作废共有 张，无法计算金额
            this.txtHXSE.Text = "0";//发票号码段内，空白剪角作废共有 张，无法计算税额
            // For example, ranges 00000101–00000105 and 00000200–00000200 give
            // "00000101-00000105,00000200-00000200".
            this.jjHM = GetHXFPHM(dsJJFP);
            //判断日期时间
            if (i > 1)
            {
                // Dates come from RKRQ here instead of KPRQ, with the same widening rule as the
                // other queries.
                if (Convert.ToDateTime(dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0]))
                {
                    this.time = dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsJJFP.Tables[0].Rows[i - 1]["RKRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1]))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsJJFP.Tables[0].Rows[i - 1]["RKRQ"].ToString();
                }
            }
            else if (i == 1)
            {
                if (Convert.ToDateTime(dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString()) < Convert.ToDateTime(time.Split(',')[0].ToString()))
                {
                    this.time = dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString() + "," + time.Split(',')[1].ToString();
                }
                if (Convert.ToDateTime(dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString()) > Convert.ToDateTime(time.Split(',')[1].ToString()))
                {
                    this.time = time.Split(',')[0].ToString() + "," + dsJJFP.Tables[0].Rows[0]["RKRQ"].ToString();
                }
            }
            if (int.Parse(this.txtHXFS.Text) > 0) 
            {
                this.txtHXFS.ForeColor = System.Drawing.Color.Red;
                this.txtHXFS.Cursor = Cursors.Hand;
                this.txtHXFS.Click -= new EventHandler(txtJJ_Click);
                this.txtHXFS.Click += new EventHandler(txtJJ_Click);
            }
            
        }

        /// <summary>
        /// 统计金额、税额、发票号码
        /// </summary>
        /// <param name="ds">数据集</param>
        /// <param name="fphm">发票号码</param>
        /// <returns>返回统计后的金额、税额、发票号码</returns>
        private string[] GetTotal(DataSet ds, string fphm)
        {
            // Adds up HJJE and SE over all rows and appends each FPHM to the given list; returns
            // amount, tax and list in that order.
            decimal hjje = new decimal(0);
            decimal hjse = new decimal(0);
            string[] str = new string[3]; ;
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // A non-numeric or empty value in HJJE or SE makes Convert.ToDecimal throw, and
                // the exception is not caught here.
                decimal je = Convert.ToDecimal(ds.Tables[0].Rows[i]["HJJE"].ToString());
                decimal se = Convert.ToDecimal(ds.Tables[0].Rows[i]["SE"].ToString());
                hjje = hjje + je;
                hjse = hjse + se;
                // For example, starting from an empty list with rows (100.00, 13.00, 00000001) and
                // (50.00, 6.50, 00000002), the result is "150.00", "19.50", "00000001,00000002".
                if (string.IsNullOrEmpty(fphm))
                {
                    fphm = ds.Tables[0].Rows[i]["FPHM"].ToString();
                }
                else 
                {
                    fphm = fphm + "," + ds.Tables[0].Rows[i]["FPHM"].ToString();
                }
            }
            str[0] = hjje.ToString();
            str[1] = hjse.ToString();
            str[2] = fphm;
            return str;
        }

        /// <summary>
        /// 空白剪角作废发票
        /// </summary>
        /// <param name="ds">数据集</param>
        /// <returns>发票号码</returns>
        private string GetHXFPHM(DataSet ds)
        {
            // Joins each row's "FPQH-FPZH" pair with commas; an empty table gives an empty string.
            string fphm = string.Empty;
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string str = ds.Tables[0].Rows[i]["FPQH"].ToString() + "-" + ds.Tables[0].Rows[i]["FPZH"].ToString();
                if (string.IsNullOrEmpty(fphm))
                {
                    fphm = str;
                }
                else 
                {
                   fphm = fphm + "," + str;
                }
            }
            return fphm;
        }
        #endregion

        #region 发票明细信息查看
        /// <summary>
        /// 正常开具发票明细
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void txtZC_Click(object sender, EventArgs e)
        {
            // Opens a modal dialog showing the set from the last query, so it reflects the latest
            // Generate or summary selection.
            FPYJHZQD zcInfo = new FPYJHZQD(dsZCKJ);
            zcInfo.ShowDialog();
        }

        /// <summary>
        /// 作废发票明细
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void txtZF_Click(object sender, EventArgs e)
        {
            FPYJHZQD zfInfo = new FPYJHZQD(dsZFFP);
            zfInfo.ShowDialog();
        }

        /// <summary>
        /// 红字发票明细
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void txtHZ_Click(object sender, EventArgs e)
        {
            FPYJHZQD hzInfo = new FPYJHZQD(dsHZFP);
            hzInfo.ShowDialog();
        }

        /// <summary>
        /// 空白剪角作废发票明细
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void txtJJ_Click(object sender, EventArgs e)
        {
            // Cut-corner records use their own dialog type because their rows hold ranges and FS
            // counts rather than single invoices.
            FPYJHZJJQD hxInfo = new FPYJHZJJQD(dsJJFP);
            hxInfo.ShowDialog();
                
        }

        #endregion
        
        /// <summary>
        /// 取消操作
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            // Closes the form; nothing is saved.
            this.Close();
        }

        /// <summary>
        /// 提交汇总数据
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            //验证验旧发票
            if (string.IsNullOrEmpty(this.hzbh))
            {
                // A summary number exists only after a successful generate or after picking a
                // summary from the list.
                MessageBox.Show("请选择需要汇总验旧的发票!","提示信息",MessageBoxButtons.OK,MessageBoxIcon.Information);
                return;
            }

            // The number is put into the shared EnterpriseInfo before the WP07 packet is built.
            EnterpriseInfo.CurrentHZBH = this.hzbh;
            string strFrom = "";
            string strTo = "";
            string strErr = "";
            // A null packet means the build failed, and strErr holds the message to show.
            byte[] bySendArea = OrgPackSrv.BuiTirPack("WP07", out strErr, "");
            if (bySendArea == null)
            {
                MessageBox.Show(strErr,"错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string strSendArea = System.Text.Encoding.GetEncoding("gb2312").GetString(bySendArea);
            //发送获取上下行数据
            byte[] byReturnArea = CommunicatServic.HttpNetProvider.SyncNetPost(bySendArea);

            // A null reply is treated as a failed send; the emergency-mode prompt appears only
            // when FPManage.GetYJMSBZ returns "Y" and the app is currently in normal mode.
            if (byReturnArea == null)
            {
                if ("Y".Equals(FPManage.GetYJMSBZ()))
                {
                    //当前应急模式状态
                    if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                    {
                        // OK switches the shared mode to "Y"; Cancel shows the failure message and
                        // stops.
                        DialogResult result = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (result == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        EnterpriseInfo.CurrentYJMS = "Y";
                    }
                }
                // The submit still counts as failed after switching to emergency mode.
                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A reply arrived while in emergency mode; Cancel keeps emergency mode and reports
                // a failure, and OK switches back to "N" before the reply is unpacked.
                if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                {
                    DialogResult result=MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    EnterpriseInfo.CurrentYJMS = "N";
                }
                string strReturnArea = System.Text.Encoding.GetEncoding("gb2312").GetString(byReturnArea);
                //返回区解包
                bool flag = OrgPackSrv.ProceByReturnTirPack(byReturnArea, out strFrom, out strTo);
                // A rejected reply shows strTo only when it is non-empty; a rejection with empty
                // strTo shows nothing and leaves the buttons enabled.
                if (flag == false && !string.IsNullOrEmpty(strTo))
                {
                    MessageBox.Show(strTo,"错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (flag == true)
                {
                    MessageBox.Show("提交汇总验旧成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None);
                    // After a successful submit both buttons stay disabled until the form is
                    // reopened.
                    this.btnGen.Enabled = false;
                    this.btnSubmit.Enabled = false;
                }
            }


        }

        /// <summary>
        /// 选择汇总清单将数据展示在界面上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbHZBH_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Takes the part before the first underscore of the entry built in initHZBH; for
            // example "37_X_…" gives "37".
            this.hzbh = this.cmbHZBH.Text.Split('_')[0].ToString();

            // Reruns the four queries with this number, refilling the grid and the detail sets
            // shown by the count boxes.
            this.GetZCQD(this.hzbh);
            this.GetZFQD(this.hzbh);
            this.GetHZQD(this.hzbh);
            this.GetJJQD(this.hzbh);
            // The stored summary header supplies the code, range and dates; with no header row the
            // grid stays filled but the header boxes and totals are not updated.
            DataSet ds = FPManage.GetHzxxByHzbh(this.hzbh);
            if (ds == null || ds.Tables[0].Rows.Count == 0) return;
            DataRow dr = ds.Tables[0].Rows[0];
            this.cmbFPDM.Text = dr["FP_DM"].ToString();
            this.txtFPQH.Text = dr["FPQH"].ToString();
            this.txtFPZH.Text = dr["FPZH"].ToString();
            // Dates are reparsed and shown as yyyy-MM-dd, matching what btnGen_Click fills in.
            this.txtKPRQ_Q.Text = Convert.ToDateTime(dr["KPRQ_Q"].ToString()).ToString("yyyy-MM-dd");
            this.txtKPRQ_Z.Text = Convert.ToDateTime(dr["KPRQ_Z"].ToString()).ToString("yyyy-MM-dd");
            //合计
            int hjfs = int.Parse(this.txtZCFS.Text) + int.Parse(this.txtZFFS.Text) + int.Parse(this.txtCZFS.Text) + int.Parse(this.txtHXFS.Text);
            // Same totals as in btnGen_Click, read back from the refreshed grid boxes.
            decimal hjje = decimal.Parse(this.txtZCJE.Text) + decimal.Parse(this.txtZFJE.Text) + decimal.Parse(this.txtCZJE.Text) + decimal.Parse(this.txtHXJE.Text);
            decimal hjse = decimal.Parse(this.txtZCSE.Text) + decimal.Parse(this.txtZFSE.Text) + decimal.Parse(this.txtCZSE.Text) + decimal.Parse(this.txtHXSE.Text);
            this.txtHJFS.Text = hjfs.ToString();
            this.txtHJJE.Text = hjje.ToString();
            this.txtHJSE.Text = hjse.ToString();
        }

        /// <summary>
        /// 选择发票代码表 获取最低的发票号码和最高的发票号码
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">事件参数</param>
        private void cmbFPDM_SelectedIndexChanged(object sender, EventArgs e)
        {
            //获取发票代码
            string fpdm = this.cmbFPDM.Text.Trim();
            // Fills the end and start numbers with the highest and lowest numbers found for the
            // code.
            this.ZdFpzh = FPManage.GetZDFPZH(fpdm);
            // When the lookup returns "00000000", the box keeps its previous text, but ZdFpzh
            // still takes that value for CheckValid.
            if (!this.ZdFpzh.Equals("00000000"))
            {
                this.txtFPZH.Text = this.ZdFpzh;
            }
            this.ZxFpqh = FPManage.GetZXFPQH(fpdm);
            if (!this.ZxFpqh.Equals("00000000"))
            {
                this.txtFPQH.Text = this.ZxFpqh;
            }
        }

        /// <summary>
        /// 判断发票号码和发票代码是非录入正确
        /// </summary>
        /// <returns>true：验证成功 false：验证失败</returns>
        private bool CheckValid()
        {
            // Checks run in order: start number, then code, then end number; only the first
            // missing value is reported.
            this.fpdm = this.cmbFPDM.Text.Trim();
            this.fpqh = this.txtFPQH.Text.Trim();
            this.fpzh = this.txtFPZH.Text.Trim();
            if (string.IsNullOrEmpty(this.fpqh))
            {
                MessageBox.Show("没有验旧汇总发票！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (string.IsNullOrEmpty(this.fpdm))
            {
                MessageBox.Show("发票代码不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information); 
                return false;
            }
            else if (string.IsNullOrEmpty(this.fpzh))
            {
                MessageBox.Show("发票止号不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            //判断录入发票止号是否超过开具最大范围
            try
            {
                // Both values are compared as integers, so leading zeros do not matter; for
                // example, "00001234" against "00001200" compares 1234 > 1200 and is rejected.
                if (int.Parse(this.fpzh) > (int.Parse(this.ZdFpzh)))
                {
                    MessageBox.Show("录入发票止号超出开具最大范围！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            catch
            {
                // Any parse failure lands here, including an empty ZdFpzh or a number too large
                // for int, not only letters in the end number.
                MessageBox.Show("发票止号录入非法字符，请修改！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
