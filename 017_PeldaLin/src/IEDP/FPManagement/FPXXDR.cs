/*
 * Imports invoice rows from an Excel or XML file into one of two in-memory tables, validates them,
 * shows them in two grids and uploads them row by row to a remote service, writing each accepted
 * row into the local database. The selected tab picks the table: issued invoices (dsFPKJ,
 * gridControl2) or blank invoice number ranges (dsFPKB, gridControl1). Import and upload share one
 * BackgroundWorker. The UI thread sets currOper and currInvType before starting it, and
 * bgwork_DoWork reads them to choose SaveImportFPXX or UpLoadFPXX. The upload button also calls
 * SaveImportFPXX synchronously in CheckData mode to recheck failed rows first. When the worker
 * finishes, the grids are rebound and the buttons re-enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPXXDR : UserControl
    {
        /// <summary>
        /// Builds only the designer controls. The data tables, grid bindings and worker handlers
        /// are created later by the Load handler, so nothing that touches dsFPKJ or dsFPKB may run
        /// before Load.
        /// </summary>
        public FPXXDR()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so every instance of this control shares one DataProviderService from the
        /// singleton. In this control it is used only by the blank-invoice branch of UpLoadFPXX,
        /// for the stock schema query and the combined update.
        /// </summary>
        private static DataProviderService dps = Singleton<DataProviderService>.Instance;

        //发票上传类型
        private enum CurrentInvoiceType
        {
            /// <summary>
            /// Chosen by the selected tab in xtraTabControlFPXXDR_SelectedPageChanged. It decides
            /// which DataSet, grid, validation rules and upload message SaveImportFPXX and
            /// UpLoadFPXX use.
            /// </summary>
            InvoiceUsed = 0,         //发票开具信息
            InvoiceEmpty = 1         //空白发票信息
        }

        //当前操作
        private enum CurrentOperate
        {
            /// <summary>
            /// None is only the starting value. btCheckIn_Click sets ImportData, and
            /// btnUpLoad_Click sets CheckData and then UpLoad. In CheckData mode SaveImportFPXX
            /// validates without changing either table and without calling ReportProgress, which is
            /// what lets it run on the UI thread.
            /// </summary>
            None = 0,  //空操作
            UpLoad = 1, //上传
            ImportData = 2,   //导入数据
            CheckData = 3         //校验数据
        }

        //进度条委托
        private delegate void setProgressBarValue(int value);

        //当前页面发票上传类型
        private CurrentInvoiceType currInvType = CurrentInvoiceType.InvoiceUsed;

        //当前操作
        private CurrentOperate currOper = CurrentOperate.None;

        //发票开具信息数据集
        private DataSet dsFPKJ = new DataSet();

        //空白发票信息数据集
        private DataSet dsFPKB = new DataSet();

        //后台工作线程
        private BackgroundWorker bgwork = new BackgroundWorker();

        #region 窗体初始化
        /// <summary>
        /// Tab标签发生变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void xtraTabControlFPXXDR_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Any page other than the blank-invoice page counts as InvoiceUsed. The tab control is
            // disabled while the worker runs, so currInvType cannot change in the middle of an
            // import or upload.
            currInvType = xtraTabControlFPXXDR.SelectedTabPage == xtraTabPageFPKBXX ? CurrentInvoiceType.InvoiceEmpty : CurrentInvoiceType.InvoiceUsed;
        }

        private void gridView1_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // Both grids share the same indicator text rule through setDisplayText.
            setDisplayText(sender, e);
        }

        private void gridView2_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            setDisplayText(sender, e);
        }

        /// <summary>
        /// Fills the row-indicator column. Negative row handles, such as the header cell of that
        /// column, show the caption "序号". Data rows show a 1-based number, so handle 0 is shown as
        /// "1" and handle 9 as "10".
        /// </summary>
        private void setDisplayText(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            if (e.RowHandle < 0)
            {
                e.Info.DisplayText = "序号";
            }
            else
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
        }

        private void FPXXDR_Load(object sender, EventArgs e)
        {
            // InitEmptyData must run first, because Init binds Tables[0] of both DataSets and
            // those tables exist only after InitEmptyData adds them.
            InitEmptyData();
            Init();
        }
        /// <summary>
        /// 页面初始化
        /// </summary>
        private void Init()
        {
            // The handlers are attached here rather than in the constructor, so they are attached
            // once per Load. Reporting is enabled because both work methods call ReportProgress.
            bgwork.WorkerReportsProgress = true;//设置可以通告进度
            bgwork.WorkerSupportsCancellation = true;//设置可以取消
            bgwork.DoWork += new DoWorkEventHandler(bgwork_DoWork);
            bgwork.ProgressChanged += new ProgressChangedEventHandler(bgwork_ProgressChanged);
            bgwork.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwork_RunWorkerCompleted);
            // The progress panel starts hidden and is brought to the front, so that when an import
            // or upload shows it, it overlays the tab control instead of sitting behind it.
            panelProgressBar.Visible = false;
            panelProgressBar.BringToFront();

            gridControl2.DataSource = dsFPKJ.Tables[0];
            gridControl1.DataSource = dsFPKB.Tables[0];
        }

        public void SetProgressBarValue(int value)
        {
            // When called from a thread other than the one that owns the progress bar, it
            // re-invokes itself through the delegate on the owning thread. From ProgressChanged,
            // which a WinForms BackgroundWorker raises on the UI thread, the direct branch runs.
            if (this.pbCompletionRate.InvokeRequired)
            {
                setProgressBarValue d = new setProgressBarValue(SetProgressBarValue);
                this.pbCompletionRate.Invoke(d, new object[] { value });
            }
            else
            {
                pbCompletionRate.EditValue = value;
            }
        }

        /// <summary>
        /// 子线程进度改进处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwork_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The worker reports per-mille values, not percentages: (done - 1) * 1000 / total.
            // These match the progress bar's Maximum of 1000. With 4 rows the values are 0, 250,
            // 500 and 750, so the bar never reaches 1000 before the panel is hidden.
            SetProgressBarValue(e.ProgressPercentage);
        }

        /// <summary>
        /// 子线程操作完成后恢复COMPLETE按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The grids were unbound before RunWorkerAsync so that they would not read the tables
            // while the worker changed them. Rebinding here shows the final contents, including
            // the SCZT and TTXX results written during the work.
            gridControl2.DataSource = dsFPKJ.Tables[0];
            gridControl1.DataSource = dsFPKB.Tables[0];
            // Re-enables the buttons that ImportByThreadAsyn or btnUpLoad_Click disabled. The tab
            // control is re-enabled separately, because SetEnableControl only changes Button
            // instances.
            SetEnableControl(new Control[] { btnUpLoad, btnTemplate, btCheckIn, btnExit }, true);
            xtraTabControlFPXXDR.Enabled = true;
            panelProgressBar.Visible = false;
            // Error and Cancelled are checked before e.Result, because a BackgroundWorker throws
            // when Result is read after a failed or cancelled run. A non-empty Result is the
            // validation error list from an import. An empty one gets the success message that
            // matches currOper.
            if (e.Error != null)
            {
                System.Windows.Forms.MessageBox.Show("出现错误:" + e.Error.Message, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Cancelled)
            {
                System.Windows.Forms.MessageBox.Show("已经取消操作", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if(!string.IsNullOrWhiteSpace(e.Result.ToString()))
            {
                System.Windows.Forms.MessageBox.Show(e.Result.ToString(), "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                string msg = currOper == CurrentOperate.ImportData ? "发票信息导入成功！" : "发票信息上传完成！";
                System.Windows.Forms.MessageBox.Show(msg, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 绑定至GridView控件
        /// </summary>
        /// <param name="dsSour">数据集</param>
        public void BindDataSource(DataSet dsSour)
        {
            // Only delegates. A null DataSet or an empty first table leaves the grids and their
            // indicator widths unchanged.
            setGridViewIndicatorWidth(dsSour);
        }

        /// <summary>
        /// 初始化空的数据集
        /// </summary>
        private void InitEmptyData()
        {
            // Creates the two working tables whose column names match the grid FieldNames. HJJE
            // and SE are decimals and everything else is a string, including KPRQ, which
            // SaveImportFPXX stores as "yyyy-MM-dd". The column order matters, because UpLoadFPXX
            // copies rows back column by column using the index.
            DataTable dtFPKJ = new DataTable();
            DataTable dtFPKB = new DataTable();
            
            dtFPKJ.TableName = "dtFPKJ";
            dtFPKB.TableName = "dtFPKB";

            //发票开具信息
            dtFPKJ.Columns.Add(new DataColumn("SCZT", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("TTXX", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("NSRSBH", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("FPZL_DM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("FP_DM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("FPHM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("KPRQ", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("HJJE", Type.GetType("System.Decimal")));
            dtFPKJ.Columns.Add(new DataColumn("KJZT_DM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("KPR", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("SPF_SBH", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("SPF_MC", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("SE", Type.GetType("System.Decimal")));
            dtFPKJ.Columns.Add(new DataColumn("SFMSFP", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("SFHZFP", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("DYLZ_FPDM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("DYLZ_FPHM", Type.GetType("System.String")));
            dtFPKJ.Columns.Add(new DataColumn("KJHZYY", Type.GetType("System.String")));
            
            //空白发票信息
            dtFPKB.Columns.Add(new DataColumn("SCZT", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("TTXX", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("NSRSBH", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("FPZL_DM", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("FP_DM", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("FPQH", Type.GetType("System.String")));
            dtFPKB.Columns.Add(new DataColumn("FPZH", Type.GetType("System.String")));

            // Each table is added as Tables[0] of its DataSet, and every other method here reaches
            // the data through that index.
            dsFPKJ.Tables.Add(dtFPKJ);
            dsFPKB.Tables.Add(dtFPKB);
        }

        /// <summary>
        /// 设置GridView指定索引栏的宽度
        /// </summary>
        /// <param name="ds">数据集</param>
        private void setGridViewIndicatorWidth(DataSet ds)
        {
            // A null DataSet or an empty first table returns without changing anything. Otherwise
            // the first table's row count decides the indicator width.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return;
            }
            // rowc is the number of digits in the row count plus one. For example, 999 rows gives
            // 3 + 1 = 4, which maps to the minimum width of 45. 1000 rows gives 5, so the width is
            // 50.
            int rowc = ds.Tables[0].Rows.Count.ToString().Length + 1;

            if (currInvType == CurrentInvoiceType.InvoiceUsed)
            {
                // Widths grow by 10 pixels per digit only from 5 digits upward, so small tables
                // keep a fixed width of 45. The table is bound to the grid of the tab that is
                // active at the time of the call.
                gridView2.IndicatorWidth = rowc <= 4 ? 45 : rowc * 10;
                gridControl2.DataSource = ds.Tables[0];
            }
            else
            {
                gridView1.IndicatorWidth = rowc <= 4 ? 45 : rowc * 10;
                gridControl1.DataSource = ds.Tables[0];
            }
        }

        #endregion

        #region 异步文件数据读写
        /// <summary>
        /// 开始上传或则导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwork_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. currOper was set on the UI thread before RunWorkerAsync,
            // and e.Argument is the first table read from the file. The string put in e.Result is
            // read by bgwork_RunWorkerCompleted, where an empty string means success.
            if (currOper == CurrentOperate.ImportData)
            {
                string errMsg = SaveImportFPXX((DataTable)e.Argument);
                // The hint to edit the Excel template is added only when at least one row failed,
                // so a clean import still returns an empty string.
                if (!string.IsNullOrEmpty(errMsg)) errMsg += "\r\n请到excel模板中修改错误的内容！";
                e.Result = errMsg;
            }
            if (currOper == CurrentOperate.UpLoad)
            {
                // Upload ignores e.Argument and works through the whole table of the current tab.
                e.Result = UpLoadFPXX();
            }
        }

        /// <summary>
        /// 发票数据导入处理
        /// </summary>
        /// <param name="dtFPXX">发票数据表</param>
        /// <returns>导入差异原因</returns>
        public string SaveImportFPXX(DataTable dtFPXX)
        {
            // Checks each row against the rules for the current tab and returns a numbered list of
            // failures, one line per failing row. An empty result means every row passed. Outside
            // CheckData mode, rows that pass are added to dsFPKJ or dsFPKB, or overwrite a
            // matching existing row, and progress is reported after each row.
            string errMsg = string.Empty;
            StringBuilder sbErr = new StringBuilder();
            // rowi numbers the lines of the error list and starts at 1. It advances only when a
            // message is written, so it is independent of the row position reported in the
            // message.
            int rowcount = dtFPXX.Rows.Count, rowi = 1;
            try
            {
                // chkit counts the rows handled so far, including the rows skipped for belonging
                // to another taxpayer. It drives both the progress value and the row number shown
                // in messages.
                int chkit = 0;
                foreach (DataRow row in dtFPXX.Rows)
                {
                    string kprq, fpzl_dm, fp_dm, fphm, spf_sbh, spf_mc, kjzt_dm, kpr, hjje, sfmsfp, sfhzfp, dylz_fpdm, dylz_fphm, kjhzyy;
                    string fpqh, fpzh;
                    kprq = fpzl_dm = fp_dm = fphm = spf_sbh = spf_mc = kjzt_dm = kpr = hjje = sfmsfp = sfhzfp = dylz_fpdm = dylz_fphm = kjhzyy = string.Empty;
                    fpqh = fpzh = string.Empty;
                    decimal hjjedec = 0.00M;
                    string chkMsg = string.Empty;
                    bool chkResult = true;
                    bool isNSRSBH = true;
                    // This setting is read again for every row. It is a comma-separated list that
                    // is compared against the kind code further down.
                    string CFGZLDM = FPManage.GetCSNRByCSXH("90003").Trim();//不在普通发票接口处理范围的发票种类代码用','分割
                    string[] zldms = null;

                    // If the table has a column headed 纳税人识别号, every field is read by its Chinese
                    // header. Otherwise every field is read by the internal column names such as
                    // NSRSBH. The internal names are what the SCZT='99' tables built in
                    // btnUpLoad_Click carry. A missing column throws and ends the loop in the
                    // catch below.
                    if (!dtFPXX.Columns.Contains("纳税人识别号")) { isNSRSBH = false; }
                    // DBNull becomes an empty string. Otherwise the value is trimmed and passed
                    // through Utility.SQLEncoding, the same pattern as most of the fields below.
                    string nsrsbh = isNSRSBH ? (row["纳税人识别号"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["纳税人识别号"].ToString().Trim())) : (row["NSRSBH"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["NSRSBH"].ToString().Trim()));
                    // The taxpayer number must be 1 to 20 characters. A valid-length number that
                    // differs from EnterpriseInfo.CurrentNSRSBH is not validated further. Its row
                    // gets its own message, advances rowi and chkit, and is never stored. It also
                    // reports no progress, because of the continue.
                    if (nsrsbh.Length == 0 || nsrsbh.Length > 20) { chkResult = false; chkMsg += "【纳税人识别号】不能为空并且最多不超过20位、"; }
                    else
                    {
                        if (!nsrsbh.Equals(EnterpriseInfo.CurrentNSRSBH))
                        {
                            sbErr.AppendLine(string.Format("{0}. 导入模板中<纳税人识别号>为:{1} 的发票信息不属于当前纳税人，此行不进行导入，请修改此行！", rowi++, nsrsbh));
                            chkit++;
                            continue;
                        }
                    }
                    fpzl_dm = isNSRSBH ? (row["发票种类代码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["发票种类代码"].ToString().Trim())) : (row["FPZL_DM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["FPZL_DM"].ToString().Trim()));
                    fp_dm = isNSRSBH ? (row["发票代码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["发票代码"].ToString().Trim())) : (row["FP_DM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["FP_DM"].ToString().Trim()));
                    // The kind code must be exactly 5 ASCII letters or digits. Checking the length
                    // first keeps the regex from running on an empty value.
                    if (string.IsNullOrEmpty(fpzl_dm) || fpzl_dm.Length != 5 || !IsNumberOrAlphabet(fpzl_dm)) { chkResult = false; chkMsg += "【发票种类代码】不能为空并且由5位数字或字母组成、"; }
                    // The setting is split only when it is non-empty, so an empty setting leaves
                    // zldms null and skips the exclusion check below.
                    if (!string.IsNullOrEmpty(CFGZLDM))
                    {
                        zldms = CFGZLDM.Split(',');
                    }
                    if (zldms != null)
                    {
                        // Each list entry is compared with the code wrapped in single quotes. An
                        // entry stored as '12345' matches the code 12345, while a bare 12345 in
                        // the setting does not match.
                        if (zldms.Contains('\'' + fpzl_dm + '\''))
                        {
                            chkResult = false; chkMsg += "应税服务业普通发票不能在此上传、";
                        }
                    }
                    // The invoice code must be exactly 12 digits in both tabs.
                    if (string.IsNullOrEmpty(fp_dm) || fp_dm.Length != 12 || !IsOnlyNumber(fp_dm)) { chkResult = false; chkMsg += "【发票代码】不能为空并且由12位数字组成、"; }

                    if (currInvType == CurrentInvoiceType.InvoiceUsed)//发票开具信息
                    {
                        fphm = isNSRSBH ? (row["发票号码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["发票号码"].ToString().Trim())) : (row["FPHM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["FPHM"].ToString().Trim()));
                        kprq = isNSRSBH ? (row["开票日期"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["开票日期"].ToString().Trim())) : (row["KPRQ"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["KPRQ"].ToString().Trim()));
                        hjje = isNSRSBH ? (row["合计金额"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["合计金额"].ToString().Trim())) : (row["HJJE"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["HJJE"].ToString().Trim()));
                        kjzt_dm = isNSRSBH ? (row["开具状态代码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["开具状态代码"].ToString().Trim())) : (row["KJZT_DM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["KJZT_DM"].ToString().Trim()));
                        // Unlike the code fields, the issuer, receiver id, receiver name and
                        // red-invoice reason are only trimmed and not passed through
                        // Utility.SQLEncoding. The two Y/N flags below are also upper-cased, so
                        // "y" and "n" are accepted.
                        kpr = isNSRSBH ? (row["开票人"] == DBNull.Value ? string.Empty : row["开票人"].ToString().Trim()) : (row["KPR"] == DBNull.Value ? string.Empty : row["KPR"].ToString().Trim());
                        spf_sbh = isNSRSBH ? (row["受票方识别号"] == DBNull.Value ? string.Empty : row["受票方识别号"].ToString().Trim()) : (row["SPF_SBH"] == DBNull.Value ? string.Empty : row["SPF_SBH"].ToString().Trim());
                        spf_mc = isNSRSBH ? (row["受票方名称"] == DBNull.Value ? string.Empty : row["受票方名称"].ToString().Trim()) : (row["SPF_MC"] == DBNull.Value ? string.Empty : row["SPF_MC"].ToString().Trim());
                        sfmsfp = isNSRSBH ? (row["是否免税发票"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["是否免税发票"].ToString().Trim().ToUpper())) : (row["SFMSFP"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["SFMSFP"].ToString().Trim().ToUpper()));
                        sfhzfp = isNSRSBH ? (row["是否红字发票"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["是否红字发票"].ToString().Trim().ToUpper())) : (row["SFHZFP"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["SFHZFP"].ToString().Trim().ToUpper()));
                        dylz_fpdm = isNSRSBH ? (row["对应蓝字发票代码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["对应蓝字发票代码"].ToString().Trim())) : (row["DYLZ_FPDM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["DYLZ_FPDM"].ToString().Trim()));
                        dylz_fphm = isNSRSBH ? (row["对应蓝字发票号码"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["对应蓝字发票号码"].ToString().Trim())) : (row["DYLZ_FPHM"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["DYLZ_FPHM"].ToString().Trim()));
                        kjhzyy = isNSRSBH ? (row["开具红字原因"] == DBNull.Value ? string.Empty : row["开具红字原因"].ToString().Trim()) : (row["KJHZYY"] == DBNull.Value ? string.Empty : row["KJHZYY"].ToString().Trim());

                        // The invoice number must be exactly 8 digits.
                        if (string.IsNullOrEmpty(fphm) || fphm.Length != 8 || !IsOnlyNumber(fphm)) { chkResult = false; chkMsg += "【发票号码】不能为空并且由8位数字组成、"; }
                        // IsDateTime writes its normalised "yyyy-MM-dd" text back into kprq
                        // through the out argument, so the stored value is always in that format.
                        // On failure kprq becomes empty.
                        if (string.IsNullOrEmpty(kprq) || !IsDateTime(kprq, out kprq)) { chkResult = false; chkMsg += "【开票日期】不能为空并且要为有效的日期时间、"; }
                        else
                        {
                            // Because kprq no longer has a time part, it is compared as midnight
                            // of that day against EnterpriseInfo.Tbsj.
                            if (Convert.ToDateTime(kprq) > EnterpriseInfo.Tbsj) { chkResult = false; chkMsg += "【开票日期】不能大于当前时间、"; }
                        }
                        // An empty or non-numeric amount fails, and hjjedec is left at 0. The red
                        // and blue sign checks below still run on that 0 and may add a second
                        // message.
                        if (!IsDecimal(hjje, out hjjedec)) { chkResult = false; chkMsg += "【合计金额】必须为有效的数值、"; }
                        // Only the exact strings "10" and "20" are accepted. These are the two
                        // values the KJZT_DM combo box in the grid offers.
                        if (string.IsNullOrEmpty(kjzt_dm) || (!kjzt_dm.Equals("10") && !kjzt_dm.Equals("20"))) { chkResult = false; chkMsg += "【开具状态代码】不能为空并且只能填写“10”(正常开具)或则“20”(作废)、"; }
                        if (string.IsNullOrEmpty(kpr) || kpr.Length > 30) { chkResult = false; chkMsg += "【开票人】不能为空并且最多不超过30位、"; }
                        // The receiver id is optional and limited to 20 characters. The receiver
                        // name is required and limited to 80.
                        if (!string.IsNullOrEmpty(spf_sbh) && spf_sbh.Length > 20) { chkResult = false; chkMsg += "【受票方识别号】只能为空或者最多不超过20位、"; }
                        if (string.IsNullOrEmpty(spf_mc) || spf_mc.Length > 80) { chkResult = false; chkMsg += "【受票方名称】不能为空或者最多不超过80位、"; }
                        if (string.IsNullOrEmpty(sfmsfp) || (!sfmsfp.Equals("Y") && !sfmsfp.Equals("N"))) { chkResult = false; chkMsg += "【是否免税发票】不能为空并且只能填写“Y”(是)或则“N”(否)、"; }
                        if (string.IsNullOrEmpty(sfhzfp) || (!sfhzfp.Equals("Y") && !sfhzfp.Equals("N"))) { chkResult = false; chkMsg += "【是否红字发票】不能为空并且只能填写“Y”(是)或则“N”(否)、"; }
                        // An empty flag equals neither "Y" nor "N", so a row with an empty flag
                        // skips both the red and blue rule blocks and is rejected only by the
                        // check above.
                        if (sfhzfp.Equals("Y"))
                        {
                            if (string.IsNullOrEmpty(dylz_fpdm) || dylz_fpdm.Length != 12 || !IsOnlyNumber(dylz_fpdm)) { chkResult = false; chkMsg += "【是否红字发票】为“Y”时，【对应蓝字发票代码】不能为空并且由12位数字组成、"; }
                            if (string.IsNullOrEmpty(dylz_fphm) || dylz_fphm.Length != 8 || !IsOnlyNumber(dylz_fphm)) { chkResult = false; chkMsg += "【是否红字发票】为“Y”时，【对应蓝字发票号码】不能为空并且由8位数字组成、"; }
                            if (string.IsNullOrEmpty(kjhzyy) || kjhzyy.Length > 60) { chkResult = false; chkMsg += "【是否红字发票】为“Y”时，【开具红字原因】不能为空并且不能超过60位、"; }
                            // A red invoice needs a strictly negative amount. -100.00 passes,
                            // while 0.00 is rejected.
                            if (hjjedec >= 0.00M) { chkResult = false; chkMsg += "【是否红字发票】为“Y”时，【合计金额】必须小于0.00、"; }
                        }
                        if (sfhzfp.Equals("N"))
                        {
                            if (!string.IsNullOrEmpty(dylz_fpdm)) { chkResult = false; chkMsg += "【是否红字发票】为“N”时，【对应蓝字发票代码】不能填写、"; }
                            if (!string.IsNullOrEmpty(dylz_fphm)) { chkResult = false; chkMsg += "【是否红字发票】为“N”时，【对应蓝字发票号码】不能填写、"; }
                            if (!string.IsNullOrEmpty(kjhzyy)) { chkResult = false; chkMsg += "【是否红字发票】为“N”时，【开具红字原因】不能填写、"; }
                            // A blue invoice needs an amount of at least 0.00. Only then is the
                            // per-kind single-invoice limit checked.
                            if (hjjedec < 0.00M) {chkResult = false;chkMsg += "【是否红字发票】为“N”时，【合计金额】必须大于等于0.00、";}
                            else
                            {
                                decimal zdje_fp = FPManage.GetZdjeByZldm(fpzl_dm);
                                // A limit of 0 from FPManage.GetZdjeByZldm means no limit is
                                // applied. With a limit of 10000, an amount of 9999.99 passes and
                                // 10000.00 is rejected, because the comparison is >=.
                                if (zdje_fp != 0M)
                                {
                                    if (hjjedec >= zdje_fp)
                                    {
                                        chkResult = false;chkMsg += "【是否红字发票】为“N”时，【合计金额】必须小于单张限额、";
                                    }
                                }
                            }
                        }
                    }
                    else//空白发票信息
                    {
                        // The blank-invoice tab checks only that the start and end numbers are
                        // each 8 digits. Whether start is below end, and whether the range is in
                        // stock, is checked later in UpLoadFPXX through CheckValidForHM.
                        fpqh = isNSRSBH ? (row["发票起号"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["发票起号"].ToString().Trim())) : (row["FPQH"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["FPQH"].ToString().Trim()));
                        fpzh = isNSRSBH ? (row["发票止号"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["发票止号"].ToString().Trim())) : (row["FPZH"] == DBNull.Value ? string.Empty : Utility.SQLEncoding(row["FPZH"].ToString().Trim()));
                        if (string.IsNullOrEmpty(fpqh) || fpqh.Length != 8 || !IsOnlyNumber(fpqh)) { chkResult = false; chkMsg += "【发票起号】不能为空并且由8位数字组成、"; }
                        if (string.IsNullOrEmpty(fpzh) || fpzh.Length != 8 || !IsOnlyNumber(fpzh)) { chkResult = false; chkMsg += "【发票止号】不能为空并且由8位数字组成、"; }
                    }

                    // Only import mode changes the tables. CheckData mode stops after validation,
                    // so rechecking failed rows before an upload never duplicates or overwrites
                    // anything.
                    if (currOper != CurrentOperate.CheckData)//导入数据
                    {
                        // setType is only ever ADD or NONE. A row that failed any check falls to
                        // the default branch and is left out of the table, so only rows that pass
                        // every check are shown in the grid.
                        string setType = chkResult ? "ADD" : "NONE";//数据有效ADD,数据无效NONE,无效数据将不再添加到数据集中
                        switch (setType)
                        {
                            case "ADD":
                            case "UPDATE":
                                bool isExist = false;
                                string filter;
                                DataRow[] rows = null;
                                DataRow[] kbrows = null;
                                // Issued invoices are matched by kind code, invoice code and
                                // invoice number. Blank ranges are matched by kind code, invoice
                                // code, start and end. The filter is built by quoting the
                                // validated values into the expression.
                                if (currInvType == CurrentInvoiceType.InvoiceUsed)
                                {
                                    filter = "FPZL_DM='" + fpzl_dm + "' AND FP_DM='" + fp_dm + "' AND FPHM='" + fphm + "'";
                                    //更新记录
                                    rows = dsFPKJ.Tables[0].Select(filter);
                                    // A match is overwritten with this row's values while its SCZT
                                    // and TTXX stay as they were. The row is then marked as failed
                                    // only so that the duplicate message appears, even though its
                                    // data was kept.
                                    if (rows.Length > 0)
                                    {
                                        rows[0]["NSRSBH"] = nsrsbh;
                                        rows[0]["FPZL_DM"] = fpzl_dm;
                                        rows[0]["FP_DM"] = fp_dm;
                                        rows[0]["FPHM"] = fphm;
                                        rows[0]["KPRQ"] = kprq;
                                        rows[0]["HJJE"] = hjjedec;
                                        rows[0]["KJZT_DM"] = kjzt_dm;
                                        rows[0]["KPR"] = kpr;
                                        rows[0]["SPF_SBH"] = spf_sbh;
                                        rows[0]["SPF_MC"] = spf_mc;
                                        rows[0]["SFMSFP"] = sfmsfp;
                                        rows[0]["SFHZFP"] = sfhzfp;
                                        rows[0]["DYLZ_FPDM"] = dylz_fpdm;
                                        rows[0]["DYLZ_FPHM"] = dylz_fphm;
                                        rows[0]["KJHZYY"] = kjhzyy;
                                        isExist = true;
                                        chkResult = false;//有重复记录,用最后一条数据覆盖已有记录并提示验证错误
                                        chkMsg += "【发票种类代码】为：" + fpzl_dm + "、【发票种类代码】为：" + fp_dm + "、【发票种类代码】为：" + fphm + "的发票存在存在重复数据，系统默认保存最后一条数据、";
                                    }
                                }
                                else
                                {
                                    filter = "FPZL_DM='" + fpzl_dm + "' AND FP_DM='" + fp_dm + "' AND FPQH='" + fpqh + "' AND FPZH='" + fpzh + "'";
                                    //更新记录
                                    kbrows = dsFPKB.Tables[0].Select(filter);
                                    // A duplicate blank range is overwritten without a message,
                                    // because chkResult is left unchanged here.
                                    if (kbrows.Length > 0)
                                    {
                                        kbrows[0]["NSRSBH"] = nsrsbh;
                                        kbrows[0]["FPZL_DM"] = fpzl_dm;
                                        kbrows[0]["FP_DM"] = fp_dm;
                                        kbrows[0]["FPQH"] = fpqh;
                                        kbrows[0]["FPZH"] = fpzh;
                                        isExist = true;
                                    }
                                }

                                // New rows start with SCZT "00", which the grid shows as not yet
                                // uploaded, and an empty TTXX. gridView2_ShowingEditor and
                                // gridView1_ShowingEditor use that "00" to block editing.
                                if (!isExist)
                                {
                                    if (currInvType == CurrentInvoiceType.InvoiceUsed)
                                    {
                                        DataRow newrow = dsFPKJ.Tables[0].NewRow();
                                        newrow["SCZT"] = "00";
                                        newrow["TTXX"] = String.Empty;
                                        newrow["NSRSBH"] = nsrsbh;
                                        newrow["FPZL_DM"] = fpzl_dm;
                                        newrow["FP_DM"] = fp_dm;
                                        newrow["FPHM"] = fphm;
                                        newrow["KPRQ"] = kprq;
                                        newrow["HJJE"] = hjjedec;
                                        newrow["KJZT_DM"] = kjzt_dm;
                                        newrow["KPR"] = kpr;
                                        newrow["SPF_SBH"] = spf_sbh;
                                        newrow["SPF_MC"] = spf_mc;
                                        newrow["SFMSFP"] = sfmsfp;
                                        newrow["SFHZFP"] = sfhzfp;
                                        newrow["DYLZ_FPDM"] = dylz_fpdm;
                                        newrow["DYLZ_FPHM"] = dylz_fphm;
                                        newrow["KJHZYY"] = kjhzyy;
                                        dsFPKJ.Tables[0].Rows.Add(newrow);
                                    }
                                    else
                                    {
                                        DataRow newrow = dsFPKB.Tables[0].NewRow();
                                        newrow["SCZT"] = "00";
                                        newrow["TTXX"] = String.Empty;
                                        newrow["NSRSBH"] = nsrsbh;
                                        newrow["FPZL_DM"] = fpzl_dm;
                                        newrow["FP_DM"] = fp_dm;
                                        newrow["FPQH"] = fpqh;
                                        newrow["FPZH"] = fpzh;
                                        dsFPKB.Tables[0].Rows.Add(newrow);
                                    }
                                }
                                break;
                            case "DELETE":
                                break;
                            default:
                                break;
                        }
                    }

                    // iv is the row position shown in the message. In import mode it is chkit + 1,
                    // so the first row handled is reported as row 2. In CheckData mode it is chkit
                    // itself.
                    chkit++;
                    int iv = chkit;
                    //子线程进度报告
                    if (currOper != CurrentOperate.CheckData)
                    {
                        // Progress is reported only in import mode, where this method runs on the
                        // worker thread. With 200 rows, the third row reports (3 - 1) * 1000 / 200
                        // = 10.
                        bgwork.ReportProgress((chkit - 1) * 1000 / rowcount);
                        iv += 1;
                    }

                    if (!chkResult)
                    {
                        // The accumulated checks are joined by "、". The trailing separator is
                        // trimmed, so one line carries every rule that the row broke.
                        sbErr.AppendLine(string.Format("{0}. 第{1}行校验失败 {2}", rowi, iv, chkMsg.Trim('、')));
                        rowi += 1;
                    }
                }//循环体
            }
            catch (Exception ex)
            {
                // Any exception, such as a column missing from a template of the other kind, ends
                // the whole loop after showing the exception text. The messages collected up to
                // that point are still returned below.
                System.Windows.Forms.MessageBox.Show("请确认是否选择对应的模板文件执行数据导入？\r\n" + ex.ToString(), "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return sbErr.ToString();
        }

        /// <summary>
        /// 字母或者数字验证
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsNumberOrAlphabet(string value)
        {
            // Matches only a non-empty run of ASCII letters and digits. Any space, punctuation or
            // full-width character makes the match fail.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
            return (reg1.Match(value)).Success;
        }

        /// <summary>
        /// 是否数字
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsOnlyNumber(string value)
        {
            // Matches only a non-empty run of ASCII digits 0 to 9, so signs and decimal points are
            // rejected.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[0-9]+$");
            return (reg1.Match(value)).Success;
        }

        /// <summary>
        /// 是否有效的decimal值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decval"></param>
        /// <returns></returns>
        private static bool IsDecimal(string value, out decimal decval)
        {
            // Any conversion exception, including the one raised for an empty string, returns
            // false with decval set to 0. Parsing uses Convert.ToDecimal with the current culture.
            decimal dec = 0.00M;
            try
            {
                dec = Convert.ToDecimal(value.ToString().Trim());
            }
            catch (Exception)
            {
                decval = dec;
                return false;
            }
            decval = dec;
            return true;
        }

        /// <summary>
        /// 是否有效的日期时间值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="kprqStr">返回格式化日期时间字符串</param>
        /// <returns></returns>
        private static bool IsDateTime(string value,out string kprqStr)
        {
            // On success the parsed value is re-formatted as "yyyy-MM-dd", dropping any time part.
            // On any exception the out value is empty and the result is false.
            string kprq = string.Empty;
            try
            {
                kprq = Convert.ToDateTime(value.ToString().Trim()).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
                kprqStr = string.Empty;
                return false;
            }
            kprqStr = kprq;
            return true;
        }

        #endregion

        #region 数据导入
        /// <summary>
        /// 异步通信
        /// </summary>
        private void ImportByThreadAsyn()
        {
            // Runs on the UI thread from the file dialog's FileOk event. It reads the file, checks
            // the row count, locks the UI and starts the worker with the first table as the
            // argument.
            string filePath = openFileDialog1.FileName;
            // The extension is the text from the last dot of the file name, after the last
            // backslash, in lower case. For example, "a.b.XLSX" gives ".xlsx".
            string extension = filePath.Substring(filePath.LastIndexOf("\\") + 1);
            extension = extension.Substring(extension.LastIndexOf("."));
            extension = extension.ToLower();
            if (extension == ".xls" || extension == ".xlsx" || extension == ".xml")
            {
                DataSet ds = null;
                try
                {
                    // The panel is shown before the file is read, and every early return below
                    // hides it again.
                    panelProgressBar.Visible = true;
                    labBT.Text = currInvType == CurrentInvoiceType.InvoiceUsed ? "正在导入发票开具信息，请稍候……" : "正在导入空白发票信息，请稍候……";

                    // Excel files are converted through ExportExcel.ConvertExcelToDataSet. XML
                    // files are read whole and converted by TransformXmlToDs.GetResponseDS, with
                    // "KJXX" passed for issued invoices and "IN" for blank ones.
                    if (extension != ".xml")
                    {
                        ExportExcel exportexcel = new ExportExcel();
                        ds = exportexcel.ConvertExcelToDataSet(filePath);
                    }
                    else
                    {
                        FileStream fsread = File.OpenRead(filePath);
                        StreamReader sr = new StreamReader(fsread);
                        string respXml = sr.ReadToEnd().Trim();
                        sr.Close();
                        fsread.Close();
                        
                        if (currInvType == CurrentInvoiceType.InvoiceUsed)
                            ds = TransformXmlToDs.GetResponseDS(respXml, "KJXX");
                        else
                            ds = TransformXmlToDs.GetResponseDS(respXml, "IN");
                    }
                }
                catch (IOException)
                {
                    panelProgressBar.Visible = false;
                    System.Windows.Forms.MessageBox.Show("打开模板文件失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                catch (Exception)
                {
                    panelProgressBar.Visible = false;
                    System.Windows.Forms.MessageBox.Show("读入模板信息出错，请检查模板文件！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                try
                {
                    // A null DataSet from the converter is reported as the file possibly being
                    // open in another program.
                    if (ds == null)
                    {
                        panelProgressBar.Visible = false;
                        System.Windows.Forms.MessageBox.Show("请检查模板文件是否正处于打开状态？", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // Only files with 1 to 1000 data rows in the first table reach the worker.
                    // Empty and oversized files are refused here.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        panelProgressBar.Visible = false;
                        System.Windows.Forms.MessageBox.Show("请检查模板文件是否包含有效数据？", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (ds.Tables[0].Rows.Count > 1000)
                    {
                        panelProgressBar.Visible = false;
                        System.Windows.Forms.MessageBox.Show("请检查模板文件是否超过最大行数【1000】行数据！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // The buttons and tab control are disabled before the worker starts, so that
                    // neither currInvType nor the tables can be changed from the UI while it runs.
                    SetEnableControl(new Control[] { btnUpLoad, btnTemplate, btCheckIn, btnExit }, false);
                    xtraTabControlFPXXDR.Enabled = false;
                    SetProgressBarValue(0);
                    // RunWorkerAsync is called only when the worker is idle. Unbinding the grids
                    // first keeps them from reading the table that SaveImportFPXX fills on the
                    // worker thread.
                    if (!bgwork.IsBusy)
                    {
                        //调用异步执行
                        gridControl2.DataSource = gridControl1.DataSource = null;
                        bgwork.RunWorkerAsync(ds.Tables[0]);
                    }
                }
                catch (ThreadAbortException)
                {
                    // On a thread abort it asks the worker to cancel, disposes it and hides the
                    // panel.
                    if (bgwork.WorkerSupportsCancellation) { bgwork.CancelAsync(); }//动请求取消
                    bgwork.Dispose();//清空资源
                    panelProgressBar.Visible = false;
                }
                catch (Exception)
                {
                    panelProgressBar.Visible = false;
                    System.Windows.Forms.MessageBox.Show("发票信息导入失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请选择Excel或则Xml文件", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// 设置控件可用属性
        /// </summary>
        /// <param name="conts"></param>
        /// <param name="enable"></param>
        private void SetEnableControl(Control[] conts, bool enable)
        {
            // Only Button instances are changed. Any other control in the array is skipped, which
            // is why callers enable and disable the tab control separately.
            foreach (Control c in conts)
            {
                if (c is Button)
                {
                    c.Enabled = enable;
                }
            }
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 上传发票按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpLoad_Click(object sender, EventArgs e)
        {
            // After confirmation, the failed rows of the current tab are rechecked on the UI
            // thread. Any remaining error stops the upload. Otherwise the worker starts in UpLoad
            // mode.
            if (System.Windows.Forms.MessageBox.Show("请确认是否上传发票信息？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // CheckData must be set before SaveImportFPXX is called, so that it neither
                // changes the tables nor calls ReportProgress while running on the UI thread.
                currOper = CurrentOperate.CheckData;
                // The row count of the grid for the current tab decides whether anything can be
                // uploaded.
                if ((this.gridView2.RowCount <= 0 && currInvType == CurrentInvoiceType.InvoiceUsed) || (this.gridView1.RowCount <= 0 && currInvType == CurrentInvoiceType.InvoiceEmpty))
                {
                    System.Windows.Forms.MessageBox.Show("没有可以上传的发票信息，请先导入发票信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                DataTable dt=null;
                DataView dv;
                if (currInvType == CurrentInvoiceType.InvoiceUsed)
                {
                    // The filter is applied to the DefaultView of a copy, so the bound table's
                    // view, and so the grid, keeps all its rows.
                    dv = dsFPKJ.Copy().Tables[0].DefaultView;
                    // Only rows marked "99" (failed) are rechecked, since those are the ones the
                    // user could have edited in the grid. Rows still at "00" already passed
                    // validation at import.
                    dv.RowFilter = "SCZT='99'";
                    dt = dv.ToTable();
                }
                else
                {
                    dv = dsFPKB.Copy().Tables[0].DefaultView;
                    dv.RowFilter = "SCZT='99'";
                    dt = dv.ToTable();
                }

                // These rows use internal column names, so SaveImportFPXX reads them through the
                // non-Chinese branch, and they must still carry the current taxpayer number.
                string errMsg = SaveImportFPXX(dt);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    System.Windows.Forms.MessageBox.Show(errMsg, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    panelProgressBar.Visible = true;
                    labBT.Text = currInvType == CurrentInvoiceType.InvoiceUsed ? "正在上传发票开具信息，请稍候……" : "正在上传空白发票信息，请稍候……";
                    // currOper is switched to UpLoad only after the recheck passes. bgwork_DoWork
                    // then runs UpLoadFPXX, and the completion handler chooses the upload message.
                    currOper = CurrentOperate.UpLoad;
                    SetEnableControl(new Control[] { btnUpLoad, btnTemplate, btCheckIn, btnExit }, false);
                    xtraTabControlFPXXDR.Enabled = false;
                    SetProgressBarValue(0);
                    if (!bgwork.IsBusy)
                    {
                        //调用异步执行
                        gridControl2.DataSource = gridControl1.DataSource = null;
                        bgwork.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// 发票信息上传
        /// </summary>
        public string UpLoadFPXX()
        {
            // A single-element array is reused for every row, because BuiTirPack takes the row as
            // a DataRow array. Element 0 is overwritten on each pass.
            DataRow[] drs = new DataRow[1];
            StringBuilder sb = new StringBuilder();

            // The row counts are taken before the loops and used both as loop bounds and as
            // progress denominators.
            int rc_xxj = dsFPKJ.Tables[0].Rows.Count;
            int rc_kbj = dsFPKB.Tables[0].Rows.Count;

            try
            {
                int chkit = 0;
                // For each issued invoice: check that it exists locally, check the blue invoice if
                // this is a red one, send a ZKP04 request, and if accepted write the local records
                // and the updated stock. SCZT becomes "10" on success or "99" with a reason in
                // TTXX on failure.
                if (currInvType == CurrentInvoiceType.InvoiceUsed)
                {
                    for (int i = 0; i < rc_xxj; i++)
                    {
                        drs[0] = dsFPKJ.Tables[0].Rows[i];

                        // CheckFpIsExist passes if either the stock lookup or the issued-invoice
                        // lookup finds the number. A row found by neither is marked failed and
                        // skipped.
                        if (!CheckFpIsExist(drs[0]["FPZL_DM"].ToString(), drs[0]["FP_DM"].ToString(), drs[0]["FPHM"].ToString()))
                        {
                            dsFPKJ.Tables[0].Rows[i]["TTXX"] = "此发票不在库存范围内或不在开具信息中";
                            dsFPKJ.Tables[0].Rows[i]["SCZT"] = "99";
                            chkit++;
                            // Skipped rows still advance chkit and report progress, so the bar
                            // moves once per row whatever the outcome.
                            bgwork.ReportProgress((chkit - 1) * 1000 / rc_xxj);
                            continue;
                        }
                        if (drs[0]["SFHZFP"].ToString() == "Y")
                        {
                            // HJJE and KPRQ are read back from the decimal and "yyyy-MM-dd" values
                            // that SaveImportFPXX stored.
                            string chkMsg = CheckHCFP(drs[0]["DYLZ_FPDM"].ToString(), drs[0]["DYLZ_FPHM"].ToString(),
                                Convert.ToDecimal(drs[0]["HJJE"].ToString()), Convert.ToDateTime(drs[0]["KPRQ"].ToString()));
                            if (!string.IsNullOrEmpty(chkMsg))
                            {
                                dsFPKJ.Tables[0].Rows[i]["TTXX"] = chkMsg;
                                dsFPKJ.Tables[0].Rows[i]["SCZT"] = "99";
                                chkit++;
                                bgwork.ReportProgress((chkit - 1) * 1000 / rc_xxj);
                                continue;
                            }
                        }

                        string msg_cwm = "", msg_scsm = "", msg_sqal = "";
                        byte[] reqData = OrgPackService.OrgPackSrv.BuiTirPack("ZKP04", out msg_sqal, drs);
                        if (reqData != null)
                        {
                            byte[] respData = HttpNetProvider.SyncNetPost(reqData);
                            // A null response marks no status, only TTXX. The row keeps its
                            // previous SCZT, so it stays in the table after the filter below.
                            if (respData != null)
                            {
                                bool resp = OrgPackService.OrgPackSrv.ProceByReturnTirPack(respData, out msg_cwm, out msg_scsm);
                                // Success needs the response to be accepted and msg_cwm to differ
                                // from "-3". With "-3", the else branch takes the reason from the
                                // rows that OrgPackSrv.SessionState holds.
                                if (resp && msg_cwm != "-3")
                                {
                                    // An existing local record id for this invoice causes its rows
                                    // in both tables to be deleted first. The inserts below then
                                    // replace that record instead of adding a second one.
                                    string fpid = FPManage.CheckKjxx(drs[0]["FPZL_DM"].ToString(), drs[0]["FP_DM"].ToString(), drs[0]["FPHM"].ToString());

                                    // One new id is used for both inserts, linking the main row
                                    // and its extension row.
                                    string kjid = FPManage.GetNewRowID();
                                    // SetFPKC returns the stock ranges for this kind and code with
                                    // this invoice number taken out. The DataSet is sent with the
                                    // SQL statements below.
                                    DataSet xxbg_kc = SetFPKC(drs[0]["FPZL_DM"].ToString(), drs[0]["FP_DM"].ToString(), drs[0]["FPHM"].ToString());
                                    // The list mixes plain SQL strings, object arrays whose first
                                    // element is the SQL and whose remaining elements fill @p0,
                                    // @p1 and so on in order, and a DataSet that is saved to
                                    // IEDP_FP_KC.
                                    List<object> sqlArr = new List<object>();
                                    if (!string.IsNullOrEmpty(fpid))
                                    {
                                        sqlArr.Add("delete from IEDP_FP_KJXX where KPID='" + fpid + "'");
                                        sqlArr.Add("delete from IEDP_FP_KJXX_KZ where KPID='" + fpid + "'");
                                    }
                                    string sql = string.Empty;

                                    // The grid's values are bound as parameters (@p0...), so a quote in a cell is stored as typed.
                                    sql = "insert into IEDP_FP_KJXX (KPID,NSRDZDAH,UserID,KPDID,FPZL_DM,FP_DM,FPHM,SPF_SBH,SPF_MC,KPF_MC,HJJE,KPRQ,KJZT_DM,LRRQ,XGRQ,DYZT,SCZT,SFSCJZQD,KPR,SWJGLX) values"
                                    + "(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14, 0, 1, 0,@p15,'0')";
                                    // The values fill the parameters in order: @p0 is the new id,
                                    // @p4 to @p6 are the kind code, invoice code and invoice
                                    // number, @p13 and @p14 are the two current timestamps, and
                                    // @p15 is the issuer.
                                    sqlArr.Add(new object[] { sql, kjid, EnterpriseInfo.CurrentNSRDZDAH, SysInfo.CurrentOperatorID.ToString(), EnterpriseInfo.CurrentKPDID
                                    , drs[0]["FPZL_DM"].ToString(), drs[0]["FP_DM"].ToString(), drs[0]["FPHM"].ToString(), drs[0]["SPF_SBH"].ToString(), drs[0]["SPF_MC"].ToString()
                                    , EnterpriseInfo.CurrentKJYWRMC, drs[0]["HJJE"].ToString(), drs[0]["KPRQ"].ToString(), drs[0]["KJZT_DM"].ToString(), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                    , System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), drs[0]["KPR"].ToString() });

                                    sql = string.Empty;
                                    // The void, tax-free and red flags become 1 or 0 and are
                                    // written as literal integers into the SQL text, because each
                                    // can only be 0 or 1.
                                    int fpzf = drs[0]["KJZT_DM"].ToString() == "20" ? 1 : 0;
                                    int mssl = drs[0]["SFMSFP"].ToString() == "Y" ? 1 : 0;
                                    int hzfp = drs[0]["SFHZFP"].ToString() == "Y" ? 1 : 0;
                                    // Parameters @p0 to @p7 take the id, two timestamps, issuer,
                                    // invoice date, blue code, blue number and reason, in that
                                    // order.
                                    sql = "insert into IEDP_FP_KJXX_KZ (KPID,LRRQ,XGRQ,KPR,KPRQ,SE,DYLZ_FPDM,DYLZ_FPHM,KJHZYY,SFZFFP,SFMSFP,SFHZFP,BZ) VALUES " +
                                            "(@p0,@p1,@p2,@p3,@p4,'0',@p5,@p6,@p7, " + fpzf + ", " + mssl + ", " + hzfp + ",'')";
                                    sqlArr.Add(new object[] { sql, kjid, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), drs[0]["KPR"].ToString(), drs[0]["KPRQ"].ToString()
                                    , drs[0]["DYLZ_FPDM"].ToString(), drs[0]["DYLZ_FPHM"].ToString(), drs[0]["KJHZYY"].ToString() });
                                    sqlArr.Add(xxbg_kc);
                                    // SCZT becomes "10" only when the combined local update
                                    // succeeds. If it fails after a successful upload, the row is
                                    // marked "99" with a local database message.
                                    bool updFlg = FPManage.UpdateDataComplix(sqlArr, new string[] { "IEDP_FP_KC" });
                                    if (updFlg)
                                    {
                                        //上传成功
                                        dsFPKJ.Tables[0].Rows[i]["SCZT"] = "10";
                                    }
                                    else
                                    {
                                        //本地更新数据库失败
                                        dsFPKJ.Tables[0].Rows[i]["SCZT"] = "99";
                                        dsFPKJ.Tables[0].Rows[i]["TTXX"] = "本地数据库更新错误";
                                    }                                   
                                }
                                else
                                {
                                    // SessionState is read as a DataRow array only for msg_cwm
                                    // "-3". If it holds no rows, the reason falls back to msg_scsm
                                    // from the response.
                                    DataRow[] errRows = msg_cwm == "-3" ? OrgPackService.OrgPackSrv.SessionState as DataRow[] : null;
                                    if (errRows != null && errRows.Length > 0)
                                    {
                                        dsFPKJ.Tables[0].Rows[i]["TTXX"] = errRows[0]["CLZT_SM"].ToString();
                                        dsFPKJ.Tables[0].Rows[i]["SCZT"] = "99";

                                    }
                                    else
                                    {
                                        //上传失败
                                        dsFPKJ.Tables[0].Rows[i]["TTXX"] = msg_scsm;
                                        dsFPKJ.Tables[0].Rows[i]["SCZT"] = "99";                                        
                                    }
                                }
                            }
                            else
                            {
                                //网络发送失败
                                dsFPKJ.Tables[0].Rows[i]["TTXX"] = "网络发送失败！";                                
                            }

                        }
                        else
                        {
                            // A request that cannot be built shows a message box and leaves the
                            // row's SCZT and TTXX unchanged. Progress still advances below.
                            System.Windows.Forms.MessageBox.Show("请求报文拼装失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        chkit++;
                        bgwork.ReportProgress((chkit - 1) * 1000 / rc_xxj);
                    }//End for卡次循环

                    //重置gridControl2数据源
                    DataRow[] rows = dsFPKJ.Copy().Tables[0].Select("SCZT='00' or SCZT='99'");
                    // The copy is taken before Clear because Clear empties the live table. Rows
                    // still at "00" or "99" are then copied back by column position, so successful
                    // "10" rows drop out of the grid.
                    dsFPKJ.Clear();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = dsFPKJ.Tables[0].NewRow();
                        for (int j = 0; j < dsFPKJ.Tables[0].Columns.Count; j++)
                        {
                            row[j] = rows[i][j];
                        }
                        dsFPKJ.Tables[0].Rows.Add(row);
                    }
                }
                else
                {
                    // For each blank range: confirm it lies in available stock, send a ZKP05
                    // request, then rewrite the local stock and save the range. SCZT becomes "10"
                    // or "99" the same way as for issued invoices.
                    for (int i = 0; i < rc_kbj; i++)
                    {
                        // Available stock is fetched again for every row, because a successful
                        // earlier row has already rewritten the stock in the database.
                        DataSet ds_jc = FPManage.GetAvialableKC();
                        drs[0] = dsFPKB.Tables[0].Rows[i];

                        DataSet ds_hx = FPManage.GetNullHxKC();
                        DataTable dt_hx = ds_hx.Tables[0];
                        // The table from FPManage.GetNullHxKC gets one new row for this range.
                        // That table is both the request payload and the data saved to
                        // IEDP_FP_HXKC.
                        DataRow drNew = dt_hx.NewRow();
                        drNew["NSRDZDAH"] = EnterpriseInfo.CurrentNSRDZDAH;
                        drNew["RKRQ"] = DateTime.Now;
                        drNew["FPZL_DM"] = drs[0]["FPZL_DM"];
                        drNew["FP_DM"] = drs[0]["FP_DM"];
                        drNew["FPQH"] = drs[0]["FPQH"];
                        drNew["FPZH"] = drs[0]["FPZH"];
                        // FS is the number of invoices in the range, end minus start plus one.
                        // Start 00000001 and end 00000050 give 50.
                        drNew["FS"] = (long.Parse(drs[0]["FPZH"].ToString()) - long.Parse(drs[0]["FPQH"].ToString()) + 1).ToString();
                        dt_hx.Rows.Add(drNew);


                        // The range must lie inside a single available stock range and must not
                        // overlap other ranges in ds_hx. Otherwise the row is marked failed and
                        // skipped without contacting the service.
                        if (!CheckValidForHM(ds_jc, ds_hx))
                        {
                            dsFPKB.Tables[0].Rows[i]["TTXX"] = "分配的发票号码存在重叠或不在可用范围内";
                            dsFPKB.Tables[0].Rows[i]["SCZT"] = "99";
                            chkit++;
                            bgwork.ReportProgress((chkit - 1) * 1000 / rc_kbj);
                            continue;
                        }

                        string msg_cwm, msg_scsm, msg_sqal;
                        msg_cwm = msg_scsm = msg_sqal = "";
                        byte[] reqData = OrgPackService.OrgPackSrv.BuiTirPack("ZKP05", out msg_sqal, ds_hx);
                        if (reqData != null)
                        {
                            byte[] respData = HttpNetProvider.SyncNetPost(reqData);
                            if (respData != null)
                            {
                                bool resp = OrgPackService.OrgPackSrv.ProceByReturnTirPack(respData, out msg_cwm, out msg_scsm);
                                // On acceptance, FPManage.SpliteZKC builds the new stock rows from
                                // the available stock and the used range, and FPManage.UpdateFS
                                // runs on them.
                                if (resp)
                                {
                                    DataSet dsFetch = FPManage.SpliteZKC(ds_jc, ds_hx);
                                    FPManage.UpdateFS(dsFetch.Tables[0]);

                                    // The "where 1=0" query returns the IEDP_FP_KC columns with no
                                    // rows. Copying through ItemArray depends on dsFetch having
                                    // the same column order.
                                    DataSet kc2 = dps.QueryData("select * from iedp_fp_kc where 1=0");
                                    foreach (DataRow row in dsFetch.Tables[0].Rows)
                                    {
                                        DataRow drt = kc2.Tables[0].NewRow();
                                        drt.ItemArray = row.ItemArray;
                                        kc2.Tables[0].Rows.Add(drt);
                                    }

                                    List<object> mutiSql = new List<object>();
                                    // All stock rows of the current KPDID and taxpayer are deleted
                                    // and replaced with the split result. The used range is saved
                                    // in the same call.
                                    mutiSql.Add("delete from IEDP_FP_KC where KPDID='" + EnterpriseInfo.CurrentKPDID+"' and NSRDZDAH='"+ EnterpriseInfo.CurrentNSRDZDAH+"'");
                                    mutiSql.Add(kc2);
                                    mutiSql.Add(ds_hx);
                                    if (dps.UpdateDataComplix(mutiSql, new string[] { "IEDP_FP_KC", "IEDP_FP_HXKC" }))
                                    {
                                        dsFPKB.Tables[0].Rows[i]["SCZT"] = "10";
                                    }
                                    else
                                    {
                                        //本地更新数据库失败
                                        dsFPKB.Tables[0].Rows[i]["TTXX"] = "本地数据库更新错误";
                                        dsFPKB.Tables[0].Rows[i]["SCZT"] = "99";
                                    }
                                }
                                else
                                {
                                    //上传失败
                                    dsFPKB.Tables[0].Rows[i]["TTXX"] = msg_scsm;
                                    dsFPKB.Tables[0].Rows[i]["SCZT"] = "99";
                                }
                            }
                            else
                            {
                                // As in the issued branch, a network failure sets only TTXX and
                                // leaves SCZT at its old value.
                                dsFPKB.Tables[0].Rows[i]["TTXX"] = "网络发送失败！";
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("请求报文拼装失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        chkit++;
                        bgwork.ReportProgress((chkit - 1) * 1000 / rc_kbj);
                    }//End for卡次循环

                    //重置gridControl1数据源
                    DataRow[] rows = dsFPKB.Copy().Tables[0].Select("SCZT='00' or SCZT='99'");
                    dsFPKB.Clear();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow row = dsFPKB.Tables[0].NewRow();
                        for (int j = 0; j < dsFPKB.Tables[0].Columns.Count; j++)
                        {
                            row[j] = rows[i][j];
                        }
                        dsFPKB.Tables[0].Rows.Add(row);
                    }
                }

            }
            catch (Exception)
            {
                // Rethrowing hands the exception to bgwork_RunWorkerCompleted as e.Error. Statuses
                // written before the failure stay in the table, and the filtering step after the
                // loop is not reached.
                throw;
            }
            // Nothing is appended to sb, so the result is empty and the completion handler shows
            // its general upload message. The outcome of each row is shown in the SCZT and TTXX
            // columns.
            return sb.ToString();
        }
        /// <summary>
        /// 退出页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, EventArgs e)
        {
         
            // While the worker runs, closing needs confirmation. CancelAsync is requested, the
            // worker is disposed and the panel hidden before the control is closed through
            // EdpWorkbench.Close.
            if (bgwork.IsBusy)
            {
                if (System.Windows.Forms.MessageBox.Show("发票信息上传正在进行，确定要退出？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (bgwork.WorkerSupportsCancellation) { bgwork.CancelAsync(); }//发送取消请求
                    bgwork.Dispose();//清空资源
                    panelProgressBar.Visible = false;
                    //退出
                    EdpWorkbench.Close(this);
                }
            }
            else
                //退出                
            {
                EdpWorkbench.Close(this); 
            }
                
        }

        /// <summary>
        /// 单元格值变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView2_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
        }
        /// <summary>
        /// 文件打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            // Import starts from the dialog's FileOk event, so choosing a file runs
            // ImportByThreadAsyn immediately. A cancelled dialog starts nothing.
            ImportByThreadAsyn();
        }

        /// <summary>
        /// 数据导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCheckIn_Click(object sender, EventArgs e)
        {
            // currOper is set before the dialog opens, so that bgwork_DoWork takes the import
            // branch once the file is read.
            currOper = CurrentOperate.ImportData;
            openFileDialog1.ShowDialog();
        }

        /// <summary>
        /// 导出不成功数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCheckOut_Click(object sender, EventArgs e)
        {
            // Exports the rows of gridView2 only when it has data rows. The default file name ends
            // with the year and a month padded to two digits, followed by ".xls".
            bool flag = false;
            flag = gridView2.DataRowCount > 0;
            if (flag)
            {
                string FileName = string.Empty;
                string defaultFileName = string.Empty;
                string t = "导出到 ...Microsoft Excel Document";

                defaultFileName = "原因信息" + System.DateTime.Now.Year + string.Format("{0:D2}", System.DateTime.Now.Month) + ".xls";

                SaveFileDialog dialog = new SaveFileDialog();
                dialog.RestoreDirectory = true;
                dialog.Title = t;
                dialog.FileName = defaultFileName;
                dialog.Filter = "Micorsoft Excel|*.xls";
                if (dialog.ShowDialog() == DialogResult.OK)
                    FileName = dialog.FileName;
                // An empty file name means the save dialog was cancelled, and nothing is written.
                if (string.IsNullOrEmpty(FileName))
                {
                    return;
                }
                try
                {
                    ExportExcel exportData = new ExportExcel();
                    exportData.FillDataToExcelFile(FileName, gridView2);
                    Openfile(FileName);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("导出文件出错!");
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("没有要导出的数据！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        //导出成功提示
        private void Openfile(string filename)
        {
            // After asking, it opens the exported file through the shell "Open" verb. If no
            // program can open it, an error message is shown.
            if (System.Windows.Forms.MessageBox.Show("文件导出成功，是否打开此文件？", "导出到……", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    System.Diagnostics.Process a = new System.Diagnostics.Process();
                    a.StartInfo.FileName = filename;
                    a.StartInfo.Verb = "Open";
                    a.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    a.Start();
                }
                catch
                {
                    MessageBox.Show(this, "您的系统没有打开此文件的程序，请尝试手动打开", System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// 模板下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            string FileName = string.Empty;
            string defaultFileName = string.Empty;
            string t = "导出到 ...Microsoft Excel Document";

            // The template name and the grid whose columns are written both follow the current
            // tab, so the template matches the rules SaveImportFPXX applies to that tab.
            defaultFileName = currInvType == CurrentInvoiceType.InvoiceUsed ? "发票开具信息模板.xls" : "空白发票信息模板.xls";

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.RestoreDirectory = true;
            dialog.Title = t;
            dialog.FileName = defaultFileName;
            dialog.Filter = "Micorsoft Excel|*.xls";
            if (dialog.ShowDialog() == DialogResult.OK)
                FileName = dialog.FileName;
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }
            try
            {
                ExportExcel exportData = new ExportExcel();
                if (currInvType == CurrentInvoiceType.InvoiceUsed)
                {
                    exportData.FillDataToExcelFileEmpty(FileName, gridView2);
                }
                else
                {
                    exportData.FillDataToExcelFileEmpty(FileName, gridView1);
                }
                Openfile(FileName);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("导出文件出错!");
            }
        }
        #endregion

        private void FPXXDR_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the progress panel centred. A 767x589 control with the 346x72 panel places it
            // at ((767-346)/2, (589-72)/2) = (210, 258).
            panelProgressBar.Location = new System.Drawing.Point(Convert.ToInt32(this.Width - panelProgressBar.Width) / 2, Convert.ToInt32(this.Height - panelProgressBar.Height) / 2);
        }

        /// <summary>
        /// 验证发票是否库存
        /// </summary>
        /// <param name="fpzl_dm"></param>
        /// <param name="fp_dm"></param>
        /// <returns></returns>
        private bool CheckFpIsExist(string fpzl_dm,string fp_dm,string fphm)
        {
            // True when FPManage.IsExist finds the invoice. Otherwise FPManage.FindFP is asked,
            // and any non-zero count also counts as existing. The two calls take their arguments
            // in different orders.
            bool fpIsExist = FPManage.IsExist(fp_dm, fphm, fpzl_dm);

            if (fpIsExist == true)
            {
                return true;
            }
            else
            {
                int fpCount = FPManage.FindFP(fpzl_dm, fp_dm, fphm);
                if (fpCount == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 分配更新库存
        /// </summary>
        /// <param name="drs"></param>
        public DataSet SetFPKC(string fpzl_dm, string fp_dm, string fphm)
        {
            // Removes one invoice number from the stock ranges of this kind and code, and stops at
            // the first range that contains it. A number outside every range leaves the stock
            // unchanged.
            int fphmn = 0;
            fphmn = int.Parse(fphm);
            DataSet dsKC = FPManage.GetKCByZLAndDm(fpzl_dm, fp_dm);

            for (int i = 0; i < dsKC.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dsKC.Tables[0].Rows[i];
                int sqkc = int.Parse(dr["FPQH"].ToString());
                int zzkc = int.Parse(dr["FPZH"].ToString());
                // A number equal to the range start moves the start up by one and keeps the
                // original width. 00000010 becomes 00000011, and FS drops by one.
                if (fphmn == sqkc)
                {
                    string strfpqh = dr["FPQH"].ToString();
                    long fpqh = Convert.ToInt64(strfpqh);
                    dr["FPQH"] = (fpqh + 1).ToString("D" + strfpqh.Length);
                    dr["FS"] = Convert.ToInt64(dr["FS"]) - 1;
                    // A range whose count reaches 0, for example one that held only this number,
                    // is marked deleted in the returned DataSet.
                    if (Convert.ToInt64(dr["FS"]) == 0)
                        dr.Delete();
                    break;
                }
                else if (fphmn == zzkc)
                {
                    // A number equal to the range end moves the end down by one, again keeping the
                    // original digit count.
                    string strfpzh = dr["FPZH"].ToString();
                    long fpzh = Convert.ToInt64(strfpzh);
                    dr["FPZH"] = (fpzh - 1).ToString("D" + strfpzh.Length);
                    dr["FS"] = Convert.ToInt64(dr["FS"]) - 1;
                    if (Convert.ToInt64(dr["FS"]) == 0)
                        dr.Delete();
                    break;
                }
                else if (fphmn > sqkc && fphmn < zzkc)
                { DataRow drNew = dsKC.Tables[0].NewRow();
                    // A number strictly inside a range splits it into two. Range 00000010 to
                    // 00000020 with number 15 becomes 00000010 to 00000014 (FS 5) and a new row
                    // 00000016 to 00000020 (FS 5).
                    drNew.ItemArray = dr.ItemArray;

                    dr["FPZH"] = (fphmn - 1).ToString("00000000");
                    dr["FS"] = Convert.ToInt64(dr["FPZH"]) - Convert.ToInt64(dr["FPQH"]) + 1;

                    drNew["FPQH"] = (fphmn + 1).ToString("00000000");
                    drNew["FS"] = Convert.ToInt64(drNew["FPZH"]) - Convert.ToInt64(drNew["FPQH"]) + 1;
                    dsKC.Tables[0].Rows.Add(drNew);
                    break;
                    
                }
            }
            return dsKC;
        }

        /// <summary>
        /// 单元格进入编辑状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView2_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Editing is refused on rows with SCZT "00". Only rows that already went through an
            // upload can be changed in the grid. Edited failed rows are rechecked when the upload
            // button is pressed.
            DataRow dr = gridView2.GetDataRow(gridView2.FocusedRowHandle);
            if (dr != null)
            {
                string scztStr = dr["SCZT"].ToString();
                if (scztStr == "00")
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 单元格进入编辑状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView1_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Same rule as for gridView2: rows with SCZT "00" cannot be edited in the
            // blank-invoice grid.
            DataRow dr = gridView1.GetDataRow(gridView1.FocusedRowHandle);
            if (dr != null)
            {
                string scztStr = dr["SCZT"].ToString();
                if (scztStr == "00")
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 验证号码有效性
        /// </summary>
        /// <param name="dsAvialable">库存</param>
        /// <param name="dsUsed">使用</param>
        /// <returns></returns>
        public static bool CheckValidForHM(DataSet dsAvialable, DataSet dsUsed)
        {
            // Null DataSets, missing tables or missing FPZL_DM, FP_DM, FPQH or FPZH columns throw,
            // and are not treated as a false result.
            if (dsAvialable == null || dsUsed == null)
            {
                throw new ArgumentNullException("the prarametors should not be null reference!");
            }
            if (dsUsed.Tables.Count == 0 || dsAvialable.Tables.Count == 0)
            {
                throw new ArgumentException("there should be one table in dataset at least!");
            }
            if (dsAvialable.Tables[0].Columns["FPZL_DM"] == null || dsAvialable.Tables[0].Columns["FP_DM"] == null
                || dsAvialable.Tables[0].Columns["FPQH"] == null || dsAvialable.Tables[0].Columns["FPZH"] == null
                || dsUsed.Tables[0].Columns["FPZL_DM"] == null || dsUsed.Tables[0].Columns["FP_DM"] == null
                || dsUsed.Tables[0].Columns["FPQH"] == null || dsUsed.Tables[0].Columns["FPZH"] == null)
            {
                throw new ArgumentException("excepted columns no found!");
            }
            string FPZL_DM = string.Empty;
            string FP_DM = string.Empty;
            DataView dvAvialable = null;
            DataView dvUsed = null;
            foreach (DataRow drUsed in dsUsed.Tables[0].Rows)
            {
                // Rows marked deleted are skipped, because reading their fields would throw.
                if (drUsed.RowState == DataRowState.Deleted)
                {

                }
                else if (FPZL_DM.Equals(drUsed["FPZL_DM"].ToString()) && FP_DM.Equals(drUsed["FP_DM"].ToString()))
                {
                    //如果已经执行过一次了。不用委托重新执行。
                }
                else
                {
                    FPZL_DM = drUsed["FPZL_DM"].ToString();
                    FP_DM = drUsed["FP_DM"].ToString();
                    dvAvialable = dsAvialable.Tables[0].DefaultView;
                    dvUsed = dsUsed.Tables[0].DefaultView;

                    // The filters are set on the callers' own DefaultViews and stay set after
                    // return. In UpLoadFPXX both DataSets are fetched fresh for every row.
                    dvAvialable.RowFilter
                        = "FPZL_DM='" + drUsed["FPZL_DM"].ToString() + "' and FP_DM='" + drUsed["FP_DM"].ToString() + "'";
                    dvUsed.RowFilter
                        = "FPZL_DM='" + drUsed["FPZL_DM"].ToString() + "' and FP_DM='" + drUsed["FP_DM"].ToString() + "'";
                    // The first kind and code group that fails ends the check with false.
                    if (!CheckValidForOneRowHM(dvAvialable, dvUsed))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 验证单张发票和指定发票种类和代码发票号码内
        /// </summary>
        /// <param name="dvAvialable"></param>
        /// <param name="dvUsed"></param>
        /// <returns></returns>
        private static bool CheckValidForOneRowHM(DataView dvAvialable, DataView dvUsed)
        {
            // ToTable takes snapshots of the already filtered rows, so the range filter below
            // applies only within the same kind and code.
            DataTable dtAvialable = dvAvialable.ToTable();
            DataTable dtUsed = dvUsed.ToTable();
            DataView dvFPForTheSameFPZLandFPDM = dtAvialable.DefaultView;
            DataView dvUsedSorted = dtUsed.DefaultView;
            // Used ranges are sorted by start number. After sorting, each range must end before
            // the next one starts. Ranges 1 to 50 and 50 to 60 fail, while 1 to 50 and 51 to 60
            // pass.
            dvUsedSorted.Sort = "FPQH";
            DataTable dtSorted = dvUsedSorted.ToTable();
            //已经排序
            string rKeyHP = "";
            for (int a = 0; a < dtSorted.Rows.Count - 1; a++)
            {
                if (!(Convert.ToInt64(dtSorted.Rows[a]["FPZH"]) < Convert.ToInt64(dtSorted.Rows[a + 1]["FPQH"])))
                {
                    return false;
                }
            }
            string fpqhs = string.Empty;
            string fpzhs = string.Empty;
            string fpzls = string.Empty;
            string fpdms = string.Empty;
            foreach (DataRow drSorted in dtSorted.Rows)
            {
                fpqhs = drSorted["FPQH"].ToString();
                fpzhs = drSorted["FPZH"].ToString();
                fpzls = drSorted["FPZL_DM"].ToString();
                fpdms = drSorted["FP_DM"].ToString();
                // Each used range must fit completely inside at least one available row, with
                // available start at or below its start and available end at or above its end.
                // With equal-length zero-padded numbers, a text comparison gives the same order as
                // a numeric one.
                dvFPForTheSameFPZLandFPDM.RowFilter = " FPQH<='" + fpqhs + "' and FPZH>='" + fpzhs + "'";
                if (dvFPForTheSameFPZLandFPDM.ToTable().Rows.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 异常发票处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView2_RowStyle(object sender, RowStyleEventArgs e)
        {
            try
            {
                // Void rows (KJZT_DM "20") are drawn in blue. Otherwise red invoices (SFHZFP "Y")
                // are drawn in red. A void red invoice is therefore blue.
                string kjztdm = gridView2.GetRowCellValue(e.RowHandle, "KJZT_DM").ToString();
                string sfhzfp = gridView2.GetRowCellValue(e.RowHandle, "SFHZFP").ToString();
                if (kjztdm == "20")//已经作废的发票
                {
                    e.Appearance.ForeColor = System.Drawing.Color.Blue;
                }
                else if (sfhzfp == "Y")//红字发票
                {
                    e.Appearance.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception)
            {
               
            }
        }


        /// <summary>
        /// 离线校验红冲发票
        /// </summary>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="hjje"></param>
        /// <param name="hpkprq"></param>
        /// <returns></returns>
        private string CheckHCFP(string fpdm, string fphm, decimal hjje, DateTime hpkprq)
        {
            // The blue invoice is looked up locally first. The first non-null result decides
            // everything, and each check returns its message on the first failure, or an empty
            // string when the red invoice is allowed.
            DataSet ds1 = FPManage.GetFP_CH2(fpdm, fphm);
            if (ds1 != null)
            {
                DataRow dr = ds1.Tables[0].Rows[0];
                string kjzt_dm = dr["KJZT_DM"].ToString();
                DateTime kprq = Convert.ToDateTime(dr["KPRQ"].ToString());
                decimal je = Convert.ToDecimal(dr["HJJE"].ToString());
                // The count from FPManage.ValidFPKJ is taken before the checks and rejects a blue
                // invoice that already has a red one. The server branch below has no such check.
                int zj = FPManage.ValidFPKJ(fpdm, fphm);
                if (kjzt_dm.Equals("20"))
                {
                    return "已经作废的发票不能冲红！";
                }
                else if (je < 0)
                {
                    return "已冲红的发票不能再次冲红！";
                }
                else if (zj > 0)
                {
                    return "已被冲红的发票不能再次冲红！";
                }
                else if (Math.Abs(hjje) > je)
                {
                    return "红字发票金额必须小于等于蓝字发票金额【" + je + "】！";
                }
                else if (DateTime.Compare(kprq, hpkprq) > 0)
                {
                    return "红字发票开票日期不能小于蓝字发票开具日期！";
                }
                return string.Empty;
            }
            else
            {
                //本地不存在此蓝字发票，从服务器下载
                string msg_cwm, msg_scsm, msg_sqal;
                // When the blue invoice is not in the local data, a WP19 request is sent with its
                // code and number as the conditions.
                msg_cwm = msg_scsm = msg_sqal = "";
                ds1 = null;
                List<string> conditions = new List<string>();
                conditions.Add(fpdm);
                conditions.Add(fphm);
                byte[] reqData = OrgPackService.OrgPackSrv.BuiTirPack("WP19", out msg_sqal, conditions);
                if (reqData != null)
                {
                    byte[] respData = HttpNetProvider.SyncNetPost(reqData);
                    if (respData != null)
                    {
                        bool resp = OrgPackService.OrgPackSrv.ProceByReturnTirPack(respData, out msg_cwm, out msg_scsm);
                        if (resp)
                        {
                            List<object> dss = (List<object>)OrgPackService.OrgPackSrv.SessionState;
                            // SessionState must hold exactly one DataSet. Any other count returns
                            // the receive-failure message. Otherwise the same checks as the local
                            // branch run on its first row.
                            if (dss.Count == 1)
                            {
                                ds1 = (DataSet)dss[0];
                                string kjzt_dm = ds1.Tables[0].Rows[0]["KJZT_DM"].ToString();
                                DateTime kprq = Convert.ToDateTime(ds1.Tables[0].Rows[0]["KPRQ"].ToString());
                                decimal je = Convert.ToDecimal(ds1.Tables[0].Rows[0]["HJJE"].ToString());
                                if (kjzt_dm.Equals("20"))
                                {
                                    return "已经作废的发票不能冲红！";
                                }
                                else if (je < 0)
                                {
                                    return "已冲红的发票不能再次冲红！";
                                }
                                else if (Math.Abs(hjje) > je)
                                {
                                    return "红字发票金额必须小于等于蓝字发票金额【" + je + "】！";
                                }
                                else if (DateTime.Compare(kprq, hpkprq) > 0)
                                {
                                    return "红字发票开票日期不能小于蓝字发票开具日期！";
                                }
                                return string.Empty;
                            }
                            return "数据接收失败！";
                        }
                        else
                        {
                            // A response that is not accepted is reported as the blue invoice not
                            // existing.
                            return "对应蓝字发票不存在！";
                        }
                    }
                    else
                    {
                        return "下载服务器上的蓝字发票信息失败：网络中断！";
                    }
                }
                else
                {
                    return "请求报文拼装失败！";
                }
            }
        }

    }
}
