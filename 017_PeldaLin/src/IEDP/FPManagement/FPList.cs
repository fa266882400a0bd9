/*
 * Lists invoice kinds from FPManage.GetFPZL_MCS in a six-column list and, on double-click, runs
 * permission, stock, upload-age and template checks before opening an FPKJ dialog in one of three
 * modes chosen by the constructor argument. Two buttons upload records issued offline through
 * FPManage.SclxFPS and sync stock through a WP30 pack exchange. Both can flip the shared
 * EnterpriseInfo.CurrentYJMS flag between "Y" and "N" after the user confirms. After a dialog
 * closes or an upload succeeds, initData rebuilds the list. Column widths are kept as fixed
 * fractions of panel2's width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.LogServices;
using OrgPackService;

namespace PeldaLin.IEDP.FPManagement
{
    public class FPList : UserControl
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader HY;
        private System.Windows.Forms.ColumnHeader DM;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ColumnHeader SX;
        private System.Windows.Forms.ColumnHeader XE;//获取发票种类、行业、限额信息 
        private Button btnTBKC;
        private ColumnHeader HY_DM;
        private Button btnSCFP;//上传已开发票
        private ColumnHeader HY_MC;

        /// <summary>
        /// Non-empty only when the constructor argument's text is "FPBL"; it then selects the FPBL
        /// dialog mode and skips the stock check on double-click.
        /// </summary>
        private string flag = string.Empty;

        /// <summary>
        /// lst is set as soon as the constructor's cast succeeds, and a non-null lst selects the
        /// ChongZhang dialog mode; dsList is its first element and is passed on to FPKJ unchanged.
        /// </summary>
        private List<object> lst = null;
        private List<object> dsList = null;
        /// <summary>
        /// Taken from elements 1 and 2 of the constructor list and handed to the ChongZhang FPKJ
        /// constructor.
        /// </summary>
        private string fpdmcz =string.Empty;
        private string fphmcz=string.Empty;

        private IContainer components = null;

        public FPList()
        {
            InitializeComponent();
            // Blocks the UI thread for a fixed five seconds under a progress message whenever
            // FPManage.Sync1 is false and the network is reported connected; the controls are
            // already built at that point.
            if (!FPManage.Sync1 && FPManage.NetWorkisConnected)
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("正在同步发票信息请稍后……");
                System.Threading.Thread.Sleep(5000);
                UpdateProgress.End();
            }
        }

        public FPList(object iFlag)
        {
            // Same five-second wait as the parameterless constructor, but it runs before
            // InitializeComponent, so label1 does not exist yet during the wait.
            if (!FPManage.Sync1 && FPManage.NetWorkisConnected)
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("正在同步发票信息请稍后……");
                System.Threading.Thread.Sleep(5000);
                UpdateProgress.End();
            }
            InitializeComponent();
            // Expects a List<object> of at least three items: a List<object> at index 0, then two
            // values read with ToString. Any other argument makes a cast or index throw, and the
            // catch falls back to comparing its text with "FPBL".
            try
            {
                lst = (List<object>)iFlag;
                dsList = (List<object>)lst[0];
                fpdmcz = lst[1].ToString();
                fphmcz = lst[2].ToString();
            }
            catch
            {
                if (iFlag.ToString() == "FPBL")
                {
                    flag = iFlag.ToString();
                    // label1 can only be changed here because InitializeComponent has already run
                    // above.
                    this.label1.Text = "请选择要补录的发票：";
                }
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            string nsrzt = FPManage.GetNsrzt();
            // These status codes end the handler before the selection is read, so a user without
            // permission never reaches the stock or template lookups.
            if (nsrzt.Equals("40") || nsrzt.Equals("50") || nsrzt.Equals("51") || nsrzt.Equals("52") || nsrzt.Equals("59") || nsrzt.Equals("73"))
            {
                MessageBox.Show("您不具有发票开具权限，请到税务机关确认！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string fpzldm = string.Empty, fpzlmc = string.Empty, hyflmc = string.Empty;
            // A null sender uses the first row whatever is selected, so the list must hold at
            // least one row on that path.
            if (sender == null)
            {
                fpzlmc = listView1.Items[0].SubItems[2].Text;
                fpzldm = listView1.Items[0].SubItems[1].Text;
                // SubItems[0] is the 国税/地税 text written by initData, so indexes 1, 2 and 3 hold
                // FPZL_DM, FPZL_MC and HYFL_DM; hyflmc therefore carries the HYFL_DM value.
                hyflmc = listView1.Items[0].SubItems[3].Text;
            }
            else if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            else
            {
                fpzlmc = listView1.SelectedItems[0].SubItems[2].Text;
                fpzldm = listView1.SelectedItems[0].SubItems[1].Text;
                hyflmc = listView1.SelectedItems[0].SubItems[3].Text;
            }
            string mbaa = FPManage.GetMbAAByFpzl(fpzldm, hyflmc);  //获取模板aa代码
            int kcwarn = FPManage.CheckKcByFPZL_DM(fpzldm);//当前发票种类是否有库存

            DataSet ds = TransformXmlToDs.GetResponseDS(mbaa, "mxdata");//转换格式
            string xsbz = FPManage.GetMbxxByFpzl(fpzldm, hyflmc);
            //校验现时发票是否接近最长开具天数，如是提醒是否上传发票
            string maxkjrq = FPManage.GetWSCFPZXRQ();
            // A MinValue result from the server clock means no time is available, and the local
            // clock is used in its place.
            DateTime serverTime = TimerSrv.GetServerTime();
            DateTime time = (serverTime == DateTime.MinValue) ? DateTime.Now : serverTime;

            // The FPBL mode opens the dialog even when CheckKcByFPZL_DM reports zero or less
            // stock.
            if (kcwarn < 1 && !flag.Equals("FPBL"))
            {
                MessageBox.Show("发票种类【" + fpzlmc + "】已无库存！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!string.IsNullOrEmpty(maxkjrq))
            {
                int hdscts = FPManage.GetHDSCTS();
                // TimeSpan.Days counts whole days only: a date 7 days 23 hours back gives 7, which
                // does not exceed an hdscts of 7, while 8 full days does and blocks issuing.
                if ((time - DateTime.Parse(maxkjrq)).Days > hdscts)
                {
                    if (MessageBox.Show("发票离线开具天数已超过税务局核定最大上传天数【" + hdscts + "】，请先进行发票上传再进行发票开具！是否上传已开发票？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Runs the same upload path as the button; whether or not the upload
                        // succeeds, the method returns without opening the dialog, so the user
                        // must double-click again.
                        btnSCFP_Click(null, null);
                    }
                    return;
                }
            }
            // Both template checks come after the stock and upload-age checks, so those messages
            // are shown first when several conditions fail.
            if (string.IsNullOrEmpty(mbaa))
            {
                MessageBox.Show("发票种类【" + fpzlmc + "】没有对应的模板信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (ds == null)
            {
                MessageBox.Show("模板信息有误,请确认发票模板!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Form fpkj;
            // The three modes are tried in order: FPBL, ChongZhang when the constructor list was
            // accepted, and plain issuing otherwise.
            if (!string.IsNullOrEmpty(flag))
            {
                fpkj = new FPKJ(fpzldm, FPBillType.FPBL, xsbz, hyflmc);
                fpkj.ShowDialog();
                // The list is rebuilt after the modal dialog closes, because issuing or filling in
                // an invoice can change what GetFPZL_MCS returns.
                initData(FPManage.GetFPZL_MCS());
            }
            else if (lst != null)
            {
                FPKJ fps = new FPKJ(fpdmcz,fphmcz, fpzldm, hyflmc, dsList, FPBillType.ChongZhang, xsbz);
                fps.ShowDialog();
                // The ChongZhang path closes this control through EdpWorkbench instead of
                // refreshing the list.
                EdpWorkbench.Close(this);
            }
            else
            {
                fpkj = new FPKJ(fpzldm, xsbz, hyflmc);
                fpkj.ShowDialog();
                initData(FPManage.GetFPZL_MCS());
            }
        }

        private void FPList_Load(object sender, EventArgs e)
        {
            // FPSystemInfo.InitLocation runs before the first data load.
            FPSystemInfo.InitLocation();
            InitListViewData();
        }

        private void InitListViewData()
        {
            DataSet ds = FPManage.GetFPZL_MCS();//发票种类
            initData(ds);
        }

        /// <summary>
        /// 根据发票种类查询结果集并显示
        /// </summary>
        /// <param name="ds"></param>
        private void initData(DataSet ds)
        {
            // Clears the list first, so calling this again replaces rows instead of appending to
            // them.
            listView1.Items.Clear();
            // Only Tables[0] is read, so the DataSet must contain at least one table even when no
            // rows come back.
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // An empty SWJGLX counts as 0 and shows 国税; every other number, such as 1 or
                    // 2, shows 地税. Text that is not a number makes int.Parse throw.
                    int swjglx = string.IsNullOrEmpty(dr["SWJGLX"].ToString()) ? 0 : int.Parse(dr["SWJGLX"].ToString());
                    string swjg = string.Empty;
                    if (swjglx == 0)
                        swjg = "国税";
                    else
                        swjg = "地税";
                    ListViewItem item = new ListViewItem(swjg);
                    // The item is added before its subitems; the order of AddRange fixes the
                    // column positions that listView1_DoubleClick reads.
                    this.listView1.Items.Add(item);
                    item.SubItems.AddRange(new string[]{
                       dr["FPZL_DM"].ToString(),
                       dr["FPZL_MC"].ToString(),
                       dr["HYFL_DM"].ToString(),
                       dr["HYFL_MC"].ToString(),
                       dr["DFFPKPXE"].ToString()
        });
                }
            }

            string returnCode = string.Empty, returnMsg = string.Empty, flageCode = string.Empty;
            string xzqy_dm = FPManage.GetSCSXDM();
            string maxkjrq = FPManage.GetWSCFPZXRQ();
            DateTime serverTime = TimerSrv.GetServerTime();
            // The WP35 request is sent only when no server time is cached and FPKJ.NetTest passes;
            // each step stops quietly if a pack or a reply is null.
            if (serverTime == DateTime.MinValue && FPKJ.NetTest())
            {
                byte[] lSendDatp = OrgPackSrv.BuiTirPack("WP35", out flageCode, "");
                if (lSendDatp != null)
                {
                    byte[] addpackreap = HttpNetProvider.SyncNetPost(lSendDatp);
                    if (addpackreap != null)
                    {
                        OrgPackSrv.ProceByReturnTirPack(addpackreap, out returnCode, out returnMsg);
                    }
                }
            }
            // The server time is read again after the exchange and falls back to the local clock
            // if it is still MinValue.
            serverTime = TimerSrv.GetServerTime();
            DateTime time = (serverTime == DateTime.MinValue) ? DateTime.Now : serverTime;
            if (!xzqy_dm.Equals("01"))
            {
                int hdscts = FPManage.GetHDSCTS();
                DateTime lastDate = string.IsNullOrEmpty(maxkjrq) ? time : DateTime.Parse(maxkjrq);
            }
        }
        
        /// <summary>
        ///自动调整ListView每列宽度
        /// </summary>
        private void AutoResizeColumnWidth()
        {
            // Setting Width raises ColumnWidthChanged, whose handler calls this method again;
            // detaching the handler first stops that loop, and it is attached again at the end.
            this.listView1.ColumnWidthChanged -= new ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
            // The six fractions add up to 1.0. With panel2 867 pixels wide, the widths truncate to
            // 79, 86, 275, 86, 216 and 121, which total 863 because each cast drops the fraction.
            this.listView1.Columns[0].Width = (int)(this.panel2.Width * 0.092);
            this.listView1.Columns[1].Width = (int)(this.panel2.Width * 0.10);
            this.listView1.Columns[2].Width = (int)(this.panel2.Width * 0.318);
            this.listView1.Columns[3].Width = (int)(this.panel2.Width * 0.10);
            this.listView1.Columns[4].Width = (int)(this.panel2.Width * 0.25);
            this.listView1.Columns[5].Width = (int)(this.panel2.Width * 0.14);
            this.listView1.ColumnWidthChanged += new ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
        }

        private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Any width the user drags into place is replaced at once by the fixed fractions.
            this.AutoResizeColumnWidth();
        }

        /// <summary>
        ///当尺寸被更改时，拖放自动列宽调整功能，以适应新的尺寸。
        /// </summary>	
        private void listView1_SizeChanged(object sender, EventArgs e)
        {
            this.AutoResizeColumnWidth();
        }

        private void btnTBKC_Click(object sender, EventArgs e)
        {
            // Checks run in this order: offline flag, emergency mode without network, normal mode
            // without network, emergency mode with network, then the normal case.
            if (EnterpriseInfo.CurrentLXKJBZ.Equals("Y"))
            {
                MessageBox.Show("当前为离线模式，“同步有效库存”功能不可使用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (EnterpriseInfo.CurrentYJMS.Equals("Y") && !FPKJ.NetTest())
            {
                MessageBox.Show("当前为应急模式，“同步有效库存”功能不可使用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (EnterpriseInfo.CurrentYJMS.Equals("N") && !FPKJ.NetTest())
            {
                // When the user agrees, only CurrentYJMS becomes "Y" and the method ends; neither
                // the upload nor the stock sync runs on this path.
                if ("Y".Equals(FPManage.GetYJMSBZ()))
                {
                    DialogResult result = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        MessageBox.Show("“同步有效库存”失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    else
                    {
                        EnterpriseInfo.CurrentYJMS = "Y";
                    }
                }
                else
                {
                    return;
                }
            }
            else if (EnterpriseInfo.CurrentYJMS.Equals("Y") && FPKJ.NetTest())
            {
                DialogResult result = MessageBox.Show("服务已联通，是否切换为正常模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (MessageBox.Show("同步库存将上传离线数据，是否继续？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // CurrentYJMS is set to "N" before the upload and sync, so YxkcxxSync does not
                    // ask again to switch back to normal mode; it stays "N" even if SclxFPS then
                    // fails.
                    EnterpriseInfo.CurrentYJMS = "N";
                    bool isSuccess = false;
                    isSuccess = FPManage.SclxFPS();
                    if (isSuccess)
                    {
                        YxkcxxSync();
                        initData(FPManage.GetFPZL_MCS());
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
                // Here the stock sync and list refresh run whatever SclxFPS returns, unlike the
                // emergency-mode branch above.
                if (MessageBox.Show("同步库存将上传离线数据，是否继续？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    bool isSuccess = false;
                    isSuccess = FPManage.SclxFPS();
                    YxkcxxSync();
                    initData(FPManage.GetFPZL_MCS());
                }
                else
                {
                    return;
                }
            }
        }

        private void YxkcxxSync()
        {
            try
            {
                #region
                string returnCode = "";
                string returnMsg = "";
                string flageCode = "";
                // Builds the WP30 request; a null pack ends the method without any message.
                byte[] lPackData = OrgPackSrv.BuiTirPack("WP30", out flageCode, "");
                if (lPackData == null)
                {
                    return;
                }
                byte[] addpackreap = null;
                // The request is posted only when CurrentLXKJBZ is "N"; any other value leaves the
                // reply null and takes the no-reply branch below.
                if (EnterpriseInfo.CurrentLXKJBZ.Equals("N"))
                    addpackreap = HttpNetProvider.SyncNetPost(lPackData);
                if (addpackreap == null)
                {
                    // With no reply, the method always returns without processing anything, even
                    // after the user agrees to switch to emergency mode.
                    if ("Y".Equals(FPManage.GetYJMSBZ()))
                    {
                        if (EnterpriseInfo.CurrentYJMS.Equals("N"))
                        {
                            DialogResult result = MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (result == DialogResult.Cancel)
                            {
                                MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                            else
                            {
                                EnterpriseInfo.CurrentYJMS = "Y";
                            }
                        }
                    }
                    return;
                }
                else
                {
                    // A reply while in emergency mode proves the service is reachable, so the user
                    // is offered normal mode; declining ends the method without processing the
                    // reply.
                    if (EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        DialogResult res = MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (res == DialogResult.Cancel)
                        {
                            MessageBox.Show("信息发送失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        else
                        {
                            EnterpriseInfo.CurrentYJMS = "N";
                        }
                    }

                }
                // Reached only with a non-null reply; the stock data is applied only when
                // ProceByReturnTirPack reports success, and each result is logged before it is
                // shown.
                bool isSuccess = OrgPackSrv.ProceByReturnTirPack(addpackreap, out returnCode, out returnMsg);
                if (!isSuccess)
                {
                    LogService.WriteLog(LogType.FP, "有效库存信息同步失败！");
                    MessageBox.Show("有效库存信息同步失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                LogService.WriteLog(LogType.FP, "有效库存信息同步成功！");
                MessageBox.Show("有效库存信息同步成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception during the exchange is logged with its full text and shown with
                // the same failure message as a rejected reply.
                LogService.WriteLog(LogType.FP, "有效库存信息同步失败！" + ex.ToString());
                MessageBox.Show("有效库存信息同步失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        
        /// <summary>
        /// 上传已开发票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSCFP_Click(object sender, EventArgs e) {
            // An empty date from GetWSCFPZXRQ means nothing is waiting to upload, so the upload is
            // not attempted.
            string kjrq = FPManage.GetWSCFPZXRQ();
            if (string.IsNullOrEmpty(kjrq))//没有未上传发票
            {
                MessageBox.Show("当前没有可上传的离线开具发票！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            UpLoadLxfp();//离线发票上传
        }

        private void UpLoadLxfp()
        {
            // Upload is refused in offline mode and when FPKJ.NetTest fails; after that,
            // FPKJ.NetTest is called again before uploading.
            if (EnterpriseInfo.CurrentLXKJBZ.Equals("Y"))
            {
                MessageBox.Show("当前为离线模式，“上传已开发票”功能不可使用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!FPKJ.NetTest())
            {
                MessageBox.Show("服务已中断，请稍候再进行上传已开发票", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (FPKJ.NetTest())
            {
                bool isSuccess = false;
                isSuccess = FPManage.SclxFPS();
                // The list is refreshed only after a successful upload; a failure returns
                // silently, and no message is shown from this method.
                if (isSuccess)
                {
                    initData(FPManage.GetFPZL_MCS());
                }
                else
                {
                    return;
                }
            }
        }

        #region 资源帮定部分
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose(), not from a
            // finalizer, before the base class releases the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.SX = new System.Windows.Forms.ColumnHeader();
            this.HY = new System.Windows.Forms.ColumnHeader();
            this.DM = new System.Windows.Forms.ColumnHeader();
            this.HY_DM = new System.Windows.Forms.ColumnHeader();
            this.HY_MC = new System.Windows.Forms.ColumnHeader();
            this.XE = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSCFP = new System.Windows.Forms.Button();
            this.btnTBKC = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(3, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "请选择要开具的发票：";
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.SystemColors.Window;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.SX,
            this.HY,
            this.DM,
            this.HY_DM,
            this.HY_MC,
            this.XE});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Scrollable = false;
            this.listView1.Size = new System.Drawing.Size(867, 602);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
            this.listView1.SizeChanged += new System.EventHandler(this.listView1_SizeChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // SX
            // 
            this.SX.Text = "国地属性";
            this.SX.Width = 80;
            // 
            // HY
            // 
            this.HY.Text = "发票种类代码";
            this.HY.Width = 120;
            // 
            // DM
            // 
            this.DM.Text = "发票种类名称";
            this.DM.Width = 252;
            // 
            // HY_DM
            // 
            this.HY_DM.Tag = "HYFL_DM";
            this.HY_DM.Text = "行业代码";
            this.HY_DM.Width = 137;
            // 
            // HY_MC
            // 
            this.HY_MC.Text = "行业名称";
            this.HY_MC.Width = 104;
            // 
            // XE
            // 
            this.XE.Text = "发票开具限额";
            this.XE.Width = 171;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnSCFP);
            this.panel1.Controls.Add(this.btnTBKC);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(867, 43);
            this.panel1.TabIndex = 3;
            // 
            // btnSCFP
            // 
            this.btnSCFP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSCFP.Location = new System.Drawing.Point(641, 9);
            this.btnSCFP.Name = "btnSCFP";
            this.btnSCFP.Size = new System.Drawing.Size(90, 23);
            this.btnSCFP.TabIndex = 3;
            this.btnSCFP.Text = "上传已开发票";
            this.btnSCFP.UseVisualStyleBackColor = true;
            this.btnSCFP.Click += new System.EventHandler(this.btnSCFP_Click);
            // 
            // btnTBKC
            // 
            this.btnTBKC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTBKC.Location = new System.Drawing.Point(755, 9);
            this.btnTBKC.Name = "btnTBKC";
            this.btnTBKC.Size = new System.Drawing.Size(90, 23);
            this.btnTBKC.TabIndex = 2;
            this.btnTBKC.Text = "同步库存";
            this.btnTBKC.UseVisualStyleBackColor = true;
            this.btnTBKC.Click += new System.EventHandler(this.btnTBKC_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.listView1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 43);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(867, 602);
            this.panel2.TabIndex = 4;
            // 
            // FPList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "FPList";
            this.Size = new System.Drawing.Size(867, 645);
            this.Load += new System.EventHandler(this.FPList_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


    }
}
