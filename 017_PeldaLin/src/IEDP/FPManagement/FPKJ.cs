/*
 * Windows form that issues, reverses, back-enters, reprints and shows invoices whose layout comes
 * from a template rendered by FPKJControl. FPKJ_Load splits the template into header keys (pmList)
 * and row-cell keys (gridList), fills dropdown sources, attaches linkage handlers and calls
 * InitForm, which fills the controls from stock, enterprise data or a stored record depending on
 * type. btnKJ_Click runs CheckValid, then SaveData, which writes five tables in one transaction
 * and takes the number out of local stock. It then packs the record and either uploads it online,
 * keeps it locally for a later upload, or writes it to a Ukey file, and it calls FallBack to
 * delete the saved rows when a later step fails. The field htb carries the form's values between
 * these steps, and fpkpID names the stored record that packing, QR code, printing and FallBack all
 * use.
 */
using PeldaLin.IEDP.CommunicatServic;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.LogServices;
using OrgPackService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using PeldaLin.IEDP.BaseClasses;
using CTAIS_AUXLib;
namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票开具界面
    /// </summary>
    public class FPKJ : Form
    {
        /// <summary>
        /// Mode of the form, set by the constructor used. It picks the branch InitForm takes and
        /// whether FPKJ_Load attaches linkage handlers. It also picks which monthly limit
        /// btnKJ_Click checks (CheckZC for NEW, CheckCZ for ChongZhang) and whether CheckValid
        /// stops after the operator and reason checks.
        /// </summary>
        private FPBillType type;
        private System.Windows.Forms.Button btnKJ;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnPrintSet;
        private System.Windows.Forms.Button btnCon;
        private System.Windows.Forms.Button btnSZSPF;
        private System.Windows.Forms.Button btnHM;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Button btnCanHM;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCZYY;
        private System.Windows.Forms.Button btnHWXX;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;

        /// <summary>
        /// Win32 call that makes the named printer the system default. btnPrint_Click uses it after
        /// printing to put back the printer name that frmPrinterSetting reported as the previous
        /// default.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "SetDefaultPrinter")]
        private static extern bool SetDefaultPrinter(string printerName);

        /// <summary>
        /// 单元格及其下拉框联动映射表
        /// 发票开具界面上带自动完成功能的下拉框中，值改变时对本行相应其他单元格赋值，
        /// 采用此映射表快速实现行内联动。
        /// 结构为：{Key:下拉框控件，Value:受其选择变化影响的控件}
        /// </summary>
        Dictionary<Control, List<Control>> cellCtrls = new Dictionary<Control, List<Control>>();

        //发票开具界面的显示控件
        FPKJControl fpKJControl = new FPKJControl();

        //开具界面上值的hashtable
        Hashtable htb = new Hashtable();

        //详情界面上值的hashtable
        Hashtable htbBD = new Hashtable();

        //采用固定明细行结构的发票种类对应的纸质发票种类代码
        string fpzl_dm = String.Empty;

        //行业分类代码
        string hyfl_dm = string.Empty;

        //税务机关类别
        string swjglx = String.Empty;

        /// <summary>
        /// Key of the stored invoice record this form works on. The reversal, reprint and view
        /// constructors set it, and SaveData replaces it with a fresh row ID. From then on packing,
        /// QR lookup, printing, the goods-list dialog and FallBack all use the new value.
        /// </summary>
        string fpkpID = String.Empty;
        /// <summary>
        /// Stock rows for the current invoice kind. InitForm takes the next number, the code and
        /// SWJGLX from its first row, and SetFPKC reloads and edits it so SaveData can write it
        /// back as IEDP_FP_KC.
        /// </summary>
        DataSet dsFPKC = null;
        /// <summary>
        /// Largest total allowed for one invoice of this kind, read in FPKJ_Load from
        /// GetZdjeByZldm. A value of zero turns the range check near the end of CheckValid off.
        /// </summary>
        decimal kjzdje = 0;
        /// <summary>
        /// Template code given to BizMsgUtil.GetXml and FPManage.SetFPXM when SaveData builds the
        /// message text and the item rows.
        /// </summary>
        string mb_dm = String.Empty;

        /// <summary>
        /// 冲红时被冲红发票的代码
        /// </summary>
        string fpdmCZ = String.Empty;

        /// <summary>
        /// 冲红时被冲红发票的号码
        /// </summary>
        string fphmCZ = String.Empty;
        /// <summary>
        /// 冲账原因
        /// </summary>
        string czyy = String.Empty;
        /// <summary>
        /// Default remark: the BZXX text of the last remark row whose YXBZ and MRDC flags are both
        /// true. InitForm puts it into BZ for new invoices, and it stays empty when the template
        /// has no BZ field.
        /// </summary>
        string mrbz = String.Empty;
        ///模板ID
        string mb_id = String.Empty;

        #region //界面再绘制时重绑定的控件列表
        /// <summary>
        /// Header controls found by key in FPKJ_Load. The SelectedIndexChanged handlers read and
        /// write element 0 of these lists, so a handler only runs when its list was filled.
        /// </summary>
        List<Control> lsConSPF_SBH = new List<Control>();
        List<Control> lsConSPF_MC = new List<Control>();
        List<Control> lsConSPF_DZ = new List<Control>();

        List<Control> lsFKF_SFSB = new List<Control>();
        List<Control> lsFKF_MC = new List<Control>();

        /// <summary>
        /// Filled only when the template has these keys. The GHDW handlers check Count before
        /// writing to the partner list.
        /// </summary>
        List<Control> lsGHDW_SBH = new List<Control>();
        List<Control> lsGHDW_MC = new List<Control>();

        /// <summary>
        /// Holds the combos of whichever item column key FPKJ_Load wired last, because each of its
        /// XM, HWYSLW, PM, GCMC and MC branches overwrites the list.
        /// </summary>
        List<Control> lsXM = new List<Control>();
        /// <summary>
        /// HJJE_XX text box. btnKJ_Click reads the total from element 0, so issuing needs a
        /// template with an HJJE_XX header field whose text is a decimal.
        /// </summary>
        List<Control> lsJE = new List<Control>();
        /// <summary>
        /// FP_DM and FPHM boxes. They are looked up only in back-entry mode (FPBL), where their
        /// text is copied into JD_DM and JDFPHM as the user types.
        /// </summary>
        List<Control> lsFpdm = new List<Control>();
        List<Control> lsFphm = new List<Control>();
        #endregion
        private int index = 0;
        /// <summary>
        /// Header keys from template tables that have a DataElement column, in template order. The
        /// list is null until FPKJ_Load runs, so judgePmDataElement and InitForm must not be called
        /// earlier.
        /// </summary>
        List<string> pmList = null;
        /// <summary>
        /// Row-cell keys from template tables that have a DataElement4CELL column. Every detail-row
        /// Hashtable built by InitForm uses exactly these keys.
        /// </summary>
        List<string> gridList = null;
        /// <summary>
        /// Both key lists together, used to lock or unlock every template field at once through
        /// SetEnabled.
        /// </summary>
        List<string> controlList = null;
        /// <summary>
        /// Used by the reversal constructor that receives data instead of a record ID. InitForm
        /// reads the header DataSet from element 0 and the item DataSet from element 1.
        /// </summary>
        List<object> dsList = new List<object>();
        #region //窗体初始化
        /// <summary>
        /// Form with no codes: fpzl_dm, hyfl_dm and mb_dm stay empty and type keeps the enum's
        /// default, so FPKJ_Load looks up templates with empty codes.
        /// </summary>
        public FPKJ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// New-issue form for the given invoice kind, template and industry code. fpkpID stays
        /// empty until SaveData assigns one.
        /// </summary>
        public FPKJ(string _fpzl_dm, string _mb_dm, string _hyfl_dm)
        {
            InitializeComponent();
            this.fpzl_dm = _fpzl_dm;
            this.hyfl_dm = _hyfl_dm;
            this.type = FPBillType.NEW;
            this.mb_dm = _mb_dm;
        }

        /// <summary>
        /// Form over a stored record. fpkpID lets InitForm load KJXX and XMXX through
        /// FPManage.GetKJXX. The title is set to the reversal caption whatever fp_type is, and
        /// InitForm replaces it for FPBD and CHECK.
        /// </summary>
        public FPKJ(string _fpdmCZ, string _fphmCZ, string _fpzl_dm, string _hyfl_dm, string _kpid, FPBillType fp_type, string _mb_dm)
        {
            InitializeComponent();
            this.fpkpID = _kpid;
            this.fpdmCZ = _fpdmCZ;
            this.fphmCZ = _fphmCZ;
            this.Text = "发票冲红";
            this.fpzl_dm = _fpzl_dm;
            this.hyfl_dm = _hyfl_dm;
            this.type = fp_type;
            this.mb_dm = _mb_dm;
        }

        /// <summary>
        /// Reversal form fed with data that is already loaded. fpkpID stays empty, so InitForm
        /// takes the header and items from dsList instead of reading the database.
        /// </summary>
        public FPKJ(string _fpdmCZ, string _fphmCZ, string _fpzl_dm, string _hyfl_dm, List<object> _dsList, FPBillType fp_type, string _mb_dm)
        {
            InitializeComponent();
            this.dsList = _dsList;
            this.fpdmCZ = _fpdmCZ;
            this.fphmCZ = _fphmCZ;
            this.Text = "发票冲红";
            this.fpzl_dm = _fpzl_dm;
            this.hyfl_dm = _hyfl_dm;
            this.type = fp_type;
            this.mb_dm = _mb_dm;
        }

        /// <summary>
        /// Back-entry form with the back-entry caption; the caller's fp_type still decides which
        /// InitForm branch runs.
        /// </summary>
        public FPKJ(string _fpzl_dm, FPBillType fp_type, string _mb_dm, string _hyfl_dm)
        {
            InitializeComponent();
            this.fpzl_dm = _fpzl_dm;
            this.hyfl_dm = _hyfl_dm;
            this.type = fp_type;
            this.Text = "发票补录";
            this.mb_dm = _mb_dm;
        }

        /// <summary>
        /// Form over a stored record without a template code. mb_dm stays empty, and for FPBD and
        /// CHECK FPKJ_Load takes the template from the record itself.
        /// </summary>
        public FPKJ(string _fpzl_dm, string _hyfl_dm, string _kpid, FPBillType fp_type)
        {
            InitializeComponent();
            this.fpzl_dm = _fpzl_dm;
            this.hyfl_dm = _hyfl_dm;
            this.fpkpID = _kpid;
            this.type = fp_type;
        }
        #endregion
        /// <summary>
        /// 此方法用来标定界面上需要更改的控件的联动映射，具体见<seealso cref="cellCtrls"/>
        /// 的说明以便以后的维护。
        /// </summary>
        private void FPKJ_Load(object sender, EventArgs e)
        {
            // Runs on Load and again from btnCon_Click. It rebuilds pmList, gridList and
            // controlList from scratch each time, so the key lists always describe the template
            // that is on screen.
            string pm_dm = string.Empty;
            this.pmList = new List<string>();
            this.gridList = new List<string>();
            this.controlList = new List<string>();
            Hashtable match = new Hashtable();
            Hashtable match4grid = new Hashtable();

            // Viewing and reprinting use the template stored with the record. Every other mode
            // uses the template for the invoice kind and industry, and only those modes set mb_id.
            if (type == FPBillType.CHECK || type == FPBillType.FPBD) { pm_dm = FPManage.GetMbid(fpkpID); }
            else
            {
                pm_dm = FPManage.GetMbAAByFpzl(fpzl_dm, hyfl_dm);
                mb_id = FPManage.GetMbidByFpzl(fpzl_dm, hyfl_dm);
            }
            // Read once per load. kjzdje is the upper bound that CheckValid applies to the total.
            kjzdje = FPManage.GetZdjeByZldm(fpzl_dm);
            // TransformXmlToDs splits the template XML into one table per element. Rows[0] is read
            // below without a check, so every table must have at least one row.
            DataSet mb_ds = TransformXmlToDs.GetResponseDS(pm_dm, "mxdata");
            for (int i = 0; i < mb_ds.Tables.Count; i++)
            {
                DataTable dt = mb_ds.Tables[i];
                DataRow dr = dt.Rows[0];
                // A table with a DataElement column becomes a header field and one with
                // DataElement4CELL a row cell. Tables with neither column are skipped, and both
                // kinds go into controlList.
                if (dt.Columns.Contains("DataElement"))
                {
                    this.pmList.Add(dr["DataElement"].ToString());
                    this.controlList.Add(dr["DataElement"].ToString());
                }
                else if (dt.Columns.Contains("DataElement4CELL"))
                {
                    this.gridList.Add(dr["DataElement4CELL"].ToString());
                    this.controlList.Add(dr["DataElement4CELL"].ToString());
                }
            }
            if (judgePmDataElement("HYFL_DM"))
            { }
            // Each customer-backed dropdown gets its own GetKHXX call and its own list. Identifier
            // keys take KHXX_Number, name keys take KHXX_MC and the address key takes DZ.
            if (judgePmDataElement("SPF_SBH"))
            {
                DataSet SPF_SBHds = FPManage.GetKHXX();
                List<string> SPF_SBHlist = new List<string>();
                for (int i = 0; i < SPF_SBHds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = SPF_SBHds.Tables[0].Rows[i];
                    SPF_SBHlist.Add(dr["KHXX_Number"].ToString());
                }
                match.Add("SPF_SBH", SPF_SBHlist);
            }
            if (judgePmDataElement("SPF_MC"))
            {
                DataSet SPF_MCds = FPManage.GetKHXX();
                List<string> SPF_MClist = new List<string>();
                for (int i = 0; i < SPF_MCds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = SPF_MCds.Tables[0].Rows[i];
                    SPF_MClist.Add(dr["KHXX_MC"].ToString());
                }
                match.Add("SPF_MC", SPF_MClist);
            }
            if (judgePmDataElement("SPF_DZ"))
            {
                DataSet SPF_DZds = FPManage.GetKHXX();
                List<string> SPF_DZlist = new List<string>();
                for (int i = 0; i < SPF_DZds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = SPF_DZds.Tables[0].Rows[i];
                    SPF_DZlist.Add(dr["DZ"].ToString());
                }
                match.Add("SPF_DZ", SPF_DZlist);
            }
            if (judgePmDataElement("FKF_SFSB"))
            {
                DataSet FKF_SFSBds = FPManage.GetKHXX();
                List<string> FKF_SFSBlist = new List<string>();
                for (int i = 0; i < FKF_SFSBds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = FKF_SFSBds.Tables[0].Rows[i];
                    FKF_SFSBlist.Add(dr["KHXX_Number"].ToString());
                }
                match.Add("FKF_SFSB", FKF_SFSBlist);
            }
            if (judgePmDataElement("FKF_MC"))
            {
                DataSet FKF_MCds = FPManage.GetKHXX();
                List<string> FKF_MClist = new List<string>();
                for (int i = 0; i < FKF_MCds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = FKF_MCds.Tables[0].Rows[i];
                    FKF_MClist.Add(dr["KHXX_MC"].ToString());
                }
                match.Add("FKF_MC", FKF_MClist);
            }
            if (judgePmDataElement("GHDW_SBH"))
            {
                DataSet GHDW_SBHds = FPManage.GetKHXX();
                List<string> GHDW_SBHlist = new List<string>();
                for (int i = 0; i < GHDW_SBHds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = GHDW_SBHds.Tables[0].Rows[i];
                    GHDW_SBHlist.Add(dr["KHXX_Number"].ToString());
                }
                match.Add("GHDW_SBH", GHDW_SBHlist);
            }
            if (judgePmDataElement("GHDW_MC"))
            {
                DataSet GHDW_MCds = FPManage.GetKHXX();
                List<string> GHDW_MClist = new List<string>();
                for (int i = 0; i < GHDW_MCds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = GHDW_MCds.Tables[0].Rows[i];
                    GHDW_MClist.Add(dr["KHXX_MC"].ToString());
                }
                match.Add("GHDW_MC", GHDW_MClist);
            }
            // Every BZXX value goes into the remark list. A later row with both flags true
            // overwrites mrbz, so the last such row wins. The (bool) casts throw when either
            // column holds DBNull.
            if (judgePmDataElement("BZ"))
            {
                DataSet bzds = FPManage.GetBZXX();
                List<string> bzlist = new List<string>();
                for (int i = 0; i < bzds.Tables[0].Rows.Count; i++)
                {
                    bzlist.Add(bzds.Tables[0].Rows[i]["BZXX"].ToString());
                    if ((bool)bzds.Tables[0].Rows[i]["YXBZ"] && (bool)bzds.Tables[0].Rows[i]["MRDC"])
                    {
                        this.mrbz = bzds.Tables[0].Rows[i]["BZXX"].ToString();
                    }
                }
                match.Add("BZ", bzlist);
            }
            // Fixed yes/no choices. cmbXM_SelectedIndexChanged later sets SF_ZBR and SF_FBR to
            // opposite values from a GCMC lookup.
            if (judgePmDataElement("SF_ZBR"))
            {
                List<string> ZBRlist = new List<string>();
                ZBRlist.Add("是");
                ZBRlist.Add("否");
                match.Add("SF_ZBR", ZBRlist);
            }
            if (judgePmDataElement("SF_FBR"))
            {
                List<string> FBRlist = new List<string>();
                FBRlist.Add("是");
                FBRlist.Add("否");
                match.Add("SF_FBR", FBRlist);
            }
            // Grid sources: XM and HWYSLW both take the KPXM names for this industry, MC and GCMC
            // come from their own project queries, and KXXZ_DM gets four fixed choices.
            if (judgeGridDataElement("XM"))
            {
                //从IEDP_FP_XMSZ表中获取项目名称信息
                DataSet xmds = FPManage.GetXMXX(this.hyfl_dm);
                List<string> xmlist = new List<string>();
                for (int i = 0; i < xmds.Tables[0].Rows.Count; i++)
                {
                    xmlist.Add(xmds.Tables[0].Rows[i]["KPXM"].ToString());
                }
                match4grid.Add("XM", xmlist);
            }
            if (judgeGridDataElement("MC")) //新：房地产项目
            {
                //从IEDP_FP_FDC_XMXX表中获取项目名称信息
                DataSet xmds = FPManage.GetFdcXmmc();
                List<string> xmlist = new List<string>();
                for (int i = 0; i < xmds.Tables[0].Rows.Count; i++)
                {
                    string kpxm = xmds.Tables[0].Rows[i]["FDC_XMMC"].ToString();
                    xmlist.Add(kpxm);
                }
                match4grid.Add("MC", xmlist);
            }
            if (judgeGridDataElement("GCMC"))
            {
                DataSet xmds = FPManage.GetJaXmmc();
                List<string> xmlist = new List<string>();
                for (int i = 0; i < xmds.Tables[0].Rows.Count; i++)
                {
                    string kpxm = xmds.Tables[0].Rows[i]["GCXMMC"].ToString();
                    xmlist.Add(kpxm);
                }
                match4grid.Add("GCMC", xmlist);
            }
            if (judgeGridDataElement("HWYSLW"))
            {
                //从IEDP_FP_XMSZ表中获取项目名称信息
                DataSet xmds = FPManage.GetXMXX(this.hyfl_dm);
                List<string> xmlist = new List<string>();
                for (int i = 0; i < xmds.Tables[0].Rows.Count; i++)
                {
                    xmlist.Add(xmds.Tables[0].Rows[i]["KPXM"].ToString());
                }
                match4grid.Add("HWYSLW", xmlist);
            }
            if (judgeGridDataElement("KXXZ_DM"))
            {
                List<string> KXXZlist = new List<string>();
                KXXZlist.Add("预售定金");
                KXXZlist.Add("预收购房款");
                KXXZlist.Add("售房款");
                KXXZlist.Add("其他（请注明）");
                match4grid.Add("KXXZ_DM", KXXZlist);
            }
            // Subscribed before LoadXTem, so any RowAdded raised while the template builds rows
            // reaches fpKJControl_RowAdded and registers that row in cellCtrls.
            this.fpKJControl.RowAdded += new RowAddedEventHandler(fpKJControl_RowAdded);
            // match feeds the header dropdowns and match4grid the row-cell dropdowns, both keyed
            // by template key.
            this.fpKJControl.LoadXTem(pm_dm, match, match4grid);
            this.pnlContent.Controls.Add(this.fpKJControl);
            //绑定适当的事件到bindingMap所表的控件上(为了实现行内联动)
            if (this.type == FPBillType.NEW || type == FPBillType.FPBL)
            {
                // Linkage handlers are attached only when the user types new data (NEW or FPBL).
                // Reversal, reprint and view forms get none. Only the first control of each list
                // gets a handler.
                if (judgePmDataElement("SPF_SBH"))
                {
                    lsConSPF_SBH = fpKJControl.GetControls("SPF_SBH");
                    if (lsConSPF_SBH.Count > 0) ((ComboBoxEdit)lsConSPF_SBH[0]).SelectedIndexChanged += new System.EventHandler(cmbSPF_SBH_SelectedIndexChanged);
                }
                //--判断受票方名称是否更改
                if (judgePmDataElement("SPF_MC"))
                {
                    lsConSPF_MC = fpKJControl.GetControls("SPF_MC");
                    if (lsConSPF_MC.Count > 0) ((ComboBoxEdit)lsConSPF_MC[0]).SelectedIndexChanged += new System.EventHandler(cmbSPF_MC_SelectedIndexChanged);
                }
                //--判断受票方地址是否更改
                if (judgePmDataElement("SPF_DZ"))
                {
                    lsConSPF_DZ = fpKJControl.GetControls("SPF_DZ");
                    if (lsConSPF_DZ.Count > 0) ((ComboBoxEdit)lsConSPF_DZ[0]).SelectedIndexChanged += new System.EventHandler(cmbSPF_DZ_SelectedIndexChanged);
                }
                //--判断付款方识别号是否更改
                if (judgePmDataElement("FKF_SFSB"))
                {
                    lsFKF_SFSB = fpKJControl.GetControls("FKF_SFSB");
                    if (lsFKF_SFSB.Count > 0) ((ComboBoxEdit)lsFKF_SFSB[0]).SelectedIndexChanged += new System.EventHandler(cmbFKF_SFSB_SelectedIndexChanged);
                }
                //--判断付款方名称是否更改
                if (judgePmDataElement("FKF_MC"))
                {
                    lsFKF_MC = fpKJControl.GetControls("FKF_MC");
                    if (lsFKF_MC.Count > 0) ((ComboBoxEdit)lsFKF_MC[0]).SelectedIndexChanged += new System.EventHandler(cmbFKF_MC_SelectedIndexChanged);
                }
                //--判断购货单位识别号是否更改
                if (judgePmDataElement("GHDW_SBH"))
                {
                    lsGHDW_SBH = fpKJControl.GetControls("GHDW_SBH");
                    if (lsGHDW_SBH.Count > 0) ((ComboBoxEdit)lsGHDW_SBH[0]).SelectedIndexChanged += new System.EventHandler(cmbGHDW_SBH_SelectedIndexChanged);
                }
                //--判断购货单位名称是否更改
                if (judgePmDataElement("GHDW_MC"))
                {
                    lsGHDW_MC = fpKJControl.GetControls("GHDW_MC");
                    if (lsGHDW_MC.Count > 0) ((ComboBoxEdit)lsGHDW_MC[0]).SelectedIndexChanged += new System.EventHandler(cmbGHDW_MC_SelectedIndexChanged);
                }
                //根据发票清单中应用的单元格查询项目信息
                if (judgeGridDataElement("XM"))
                {
                    // Every existing combo of the column gets the handler. However,
                    // cmbXM_SelectedIndexChanged acts only for combos that fpKJControl_RowAdded
                    // put into cellCtrls.
                    lsXM = fpKJControl.GetControls("XM");
                    for (int i = 0; i < lsXM.Count; i++)
                    {
                        ((ComboBoxEdit)lsXM[i]).SelectedIndexChanged += new EventHandler(cmbXM_SelectedIndexChanged);
                        this.index = i;
                    }
                }
                if (judgeGridDataElement("HWYSLW"))
                {
                    lsXM = fpKJControl.GetControls("HWYSLW");
                    for (int i = 0; i < lsXM.Count; i++)
                    {
                        ((ComboBoxEdit)lsXM[i]).SelectedIndexChanged += new EventHandler(cmbXM_SelectedIndexChanged);
                        this.index = i;
                    }
                }
                if (judgeGridDataElement("PM"))
                {
                    lsXM = fpKJControl.GetControls("PM");
                    for (int i = 0; i < lsXM.Count; i++)
                    {
                        ((ComboBoxEdit)lsXM[i]).SelectedIndexChanged += new EventHandler(cmbXM_SelectedIndexChanged);
                        this.index = i;
                    }
                }
                if (judgeGridDataElement("GCMC"))
                {
                    lsXM = fpKJControl.GetControls("GCMC");
                    for (int i = 0; i < lsXM.Count; i++)
                    {
                        ((ComboBoxEdit)lsXM[i]).SelectedIndexChanged += new EventHandler(cmbXM_SelectedIndexChanged);
                        this.index = i;
                    }
                }
                if (judgeGridDataElement("MC"))
                {
                    lsXM = fpKJControl.GetControls("MC");
                    for (int i = 0; i < lsXM.Count; i++)
                    {
                        ((ComboBoxEdit)lsXM[i]).SelectedIndexChanged += new EventHandler(cmbXM_SelectedIndexChanged);
                        this.index = i;
                    }
                }
            }
            //开票界面-合计金额-添加事件
            if (judgePmDataElement("HJJE_XX"))
            {
                // The total box is wired in every mode. Its handler rounds typed totals to two
                // decimals, and btnKJ_Click later reads the total from lsJE.
                lsJE = fpKJControl.GetControls("HJJE_XX");
                if (lsJE.Count > 0) ((TextEdit)lsJE[0]).TextChanged += new EventHandler(FPKJ_TextChanged);
            }
            //开具发票--发票代码、发票号码-TextChanged事件绑定(为了实现项目清单里的“机打字冠代码、机打发票号码”项的赋值)
            if (type == FPBillType.FPBL)
            {
                // Only back-entry lets the user type FP_DM and FPHM, so only then are they copied
                // into JD_DM and JDFPHM.
                if (judgePmDataElement("FP_DM"))
                {
                    lsFpdm = fpKJControl.GetControls("FP_DM");
                    if (lsFpdm.Count > 0) ((TextEdit)lsFpdm[0]).TextChanged += FPDM_TextChanged;
                }
                if (judgePmDataElement("FPHM"))
                {
                    lsFphm = fpKJControl.GetControls("FPHM");
                    if (lsFphm.Count > 0) ((TextEdit)lsFphm[0]).TextChanged += FPHM_TextChanged;
                }
            }
            // InitForm needs the controls created by LoadXTem and the key lists built above,
            // because it builds its Hashtables from pmList and gridList.
            InitForm();
            //自动调整合适的窗体大小
            this.Width = fpKJControl.Width + SystemInformation.Border3DSize.Width * 2 +
                SystemInformation.VerticalScrollBarWidth + 30;
            this.Height = fpKJControl.Height + SystemInformation.CaptionHeight +
                SystemInformation.Border3DSize.Height + panel1.Height + 30;
            // Sizing example for the lines above: a control 800 wide, 2-pixel 3D borders and a
            // 17-pixel scroll bar give a form 800 + 4 + 17 + 30 = 851 wide. On a 1366-wide screen
            // it sits at left (1366 - 851) / 2 = 257. A form wider than the screen is maximized
            // instead, and left stays 0.
            int left = 0;
            int top = 0;
            Screen screen = Screen.PrimaryScreen;
            if (screen.Bounds.Width > this.Width)
            {
                left = (screen.Bounds.Width - this.Width) / 2;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }
            //控制界面的大小，使之不出现滚动条
            this.MinimumSize = new Size(this.Width, this.Height);
            // Vertical centring works the same way; a form taller than the screen keeps top at 0.
            if (screen.Bounds.Height > this.Height)
            {
                top = (screen.Bounds.Height - this.Height) / 2;
            }

            this.Location = new Point(left, top);
            // left is reused to centre fpKJControl horizontally inside the form, by the same rule
            // as selfformresize.
            left = 0;   //使界面显示完整
            if (this.Width > fpKJControl.Width)
            {
                left = (this.Width - fpKJControl.Width) / 2;
            }
            fpKJControl.Location = new Point(left, fpKJControl.Location.Y);
            fpKJControl.ResetTabIndex();
            // These lines run after InitForm, so btnHM and btnCanHM end up hidden even in the
            // branch where InitForm made them visible.
            this.btnPrintSet.Visible = false;
            this.btnHM.Visible = false;
            this.btnCanHM.Visible = false;
            // Index 2 of the designer's zoom list is "100%", so the form opens at full scale.
            this.comboBoxEdit1.SelectedIndex = 2;
        }

        //加载发票信息
        private void InitForm()
        {
            // Fills the controls for the current mode. Every mode reads stock for the invoice kind
            // first. New and back-entry forms are built from enterprise data, a reversal from the
            // source record with its amounts negated, and reprint or view from the stored record
            // with every field locked.
            string fp_dm = string.Empty;
            // Only the first stock row is used: its FPQH is the number offered and its FP_DM the
            // code. With no rows fpqh stays empty, which the new and reversal branches report as
            // no stock.
            dsFPKC = FPManage.GetKCByZL(fpzl_dm, "");
            string fpqh = string.Empty;
            string kpr = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorName;
            // An operator name that is blank or the literal text null becomes empty, so no
            // placeholder text appears as KPR.
            if (String.IsNullOrEmpty(kpr.Trim()) || kpr.Trim().Equals("null")) kpr = string.Empty;
            if (dsFPKC.Tables[0].Rows.Count > 0)
            {
                swjglx = dsFPKC.Tables[0].Rows[0]["SWJGLX"].ToString();
                fpqh = dsFPKC.Tables[0].Rows[0]["FPQH"].ToString();
                if (String.IsNullOrEmpty(fp_dm))
                {
                    fp_dm = dsFPKC.Tables[0].Rows[0]["FP_DM"].ToString();
                }
            }
            string kprq = String.Empty;
            DateTime servertime = TimerSrv.GetServerTime();
            // A GetServerTime result of DateTime.MinValue means no server time, so the local clock
            // is used both for the age check and for the issue date.
            DateTime curdate = servertime == DateTime.MinValue ? DateTime.Now : servertime;
            if (servertime == DateTime.MinValue)
                kprq = DateTime.Now.ToString("yyyy-MM-dd");
            else
                kprq = servertime.ToString("yyyy-MM-dd");
            // && binds tighter than ||, so this branch covers NEW, plus ChongZhang only when no
            // source code and number were given.
            if (this.type == FPBillType.NEW || this.type == FPBillType.ChongZhang && String.IsNullOrEmpty(this.fpdmCZ) && String.IsNullOrEmpty(this.fphmCZ))
            {
                // Upload deadline: when the date from GetWSCFPZXRQ is more than GetHDSCTS days in
                // the past, the form is not filled. With 10 allowed days, a date 11 days back
                // blocks and one exactly 10 days back passes, because TimeSpan.Days drops the
                // partial day.
                string oldtime = FPManage.GetWSCFPZXRQ();//获取未上传发票离线开具日期
                if (!oldtime.Equals("") && !String.IsNullOrEmpty(oldtime))
                {

                    int num = FPManage.GetHDSCTS();//获取核定上传天数

                    TimeSpan timeblock = curdate - DateTime.Parse(oldtime);//计算时间戳

                    if (timeblock.Days > num)//如果超过核定天数，不允许开具新发票，需要先上传发票
                    {
                        // Answering yes tries SclxFPS only when the session is not offline,
                        // NetTest succeeds and the production attribute code is 01. Either way the
                        // method then returns without filling the form.
                        if (MessageBox.Show("发票离线开具天数已超过税务局核定最大上传天数【" + num + "】，请先进行发票上传再进行发票开具！" + "\r\n是否上传已开发票？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            if (EnterpriseInfo.CurrentLXKJBZ.Equals("Y"))
                            {
                                MessageBox.Show("当前为离线模式，“上传已开发票”功能不可使用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }

                            if (!NetTest())
                            {
                                MessageBox.Show("服务已中断，请稍候再进行上传已开发票", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }

                            if (NetTest())
                            {
                                bool scbz = false;
                                string scsxdm = FPManage.GetSCSXDM();
                                if (scsxdm.Equals("01"))
                                {
                                    scbz = FPManage.SclxFPS();
                                }
                            }
                        }
                        return;
                    }
                }
                if (String.IsNullOrEmpty(fpqh))
                {
                    MessageBox.Show("此发票种类对应的发票代码已无库存", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.Close();
                }
                this.btnSZSPF.Visible = true;
                this.btnHM.Visible = true;
                this.btnCanHM.Visible = true;
                // A reversal without a source record cannot use continue-issuing.
                if (this.type == FPBillType.ChongZhang)
                {
                    this.btnCon.Enabled = false;
                }
                Hashtable kpf = new Hashtable();    //开票方及其开票地址，开户银行及其账号
                string scjyd_dh = FPManage.GetXX("SCJYD_DH");  //生产经营地地址，联系电话
                string scjyd_dz = FPManage.GetXX("SCJYD_DZ");
                string add = string.Empty;
                // The comma goes in only when both parts are present: address A and phone P give
                // "A,P", and an empty phone gives just "A".
                if (!String.IsNullOrEmpty(scjyd_dh) && !String.IsNullOrEmpty(scjyd_dz)) add = ",";
                kpf.Add("KPF_DZDH", scjyd_dz + add + scjyd_dh);
                string yhzh = string.Empty;
                string yhmc = string.Empty;
                string author = string.Empty;
                // The GS bank fields are used whenever YHZH_GS is set, otherwise the DS pair. The
                // comma again appears only when both parts are non-empty.
                if (!String.IsNullOrEmpty(FPManage.GetXX("YHZH_GS")))
                {
                    yhzh = FPManage.GetXX("YH_MC_GS");
                    yhmc = FPManage.GetXX("YHZH_GS");
                }
                else
                {
                    yhzh = FPManage.GetXX("YHZH_DS");
                    yhmc = FPManage.GetXX("YH_MC_DS");
                }
                if (!String.IsNullOrEmpty(yhzh) && !String.IsNullOrEmpty(yhmc))
                {
                    author = ",";
                }
                kpf.Add("KPF_YHZH", yhzh + author + yhmc);
                kpf.Add("KPRQ", kprq);
                kpf.Add("FP_DM", fp_dm);    //发票代码
                kpf.Add("FPHM", fpqh);  //发票号码,8位
                kpf.Add("KPR", kpr);    //开票人(当前登录用户)
                // HYFL_DM shows element 0 of GetHymc for the industry code, not the code itself.
                // CheckValid maps this text back to a code, and SaveData stores hyfl_dm directly.
                kpf.Add("HYFL_DM", FPManage.GetHymc(this.hyfl_dm)[0]);    //行业分类，(行业名称)
                kpf.Add("BZ", mrbz);    //备注列表
                // Currency and rate start as RMB and 1, and the control's currency text is set to
                // match further down.
                kpf.Add("HB", "RMB");  //人民币-RMB
                kpf.Add("HL", "1");    //汇率
                kpf.Add("KPF_MC", EnterpriseInfo.CurrentKJYWRMC);   //纳税人名称
                kpf.Add("KPF_SBH", EnterpriseInfo.CurrentNSRSBH);  //开票方识别号
                kpf.Add("SKF_MC", EnterpriseInfo.CurrentKJYWRMC);   //收款方=开票方        纳税人名称
                kpf.Add("SKF_SFSB", EnterpriseInfo.CurrentNSRSBH);  //收款方识别号=开票方识别号  纳税人识别号
                kpf.Add("XHDW_MC", EnterpriseInfo.CurrentKJYWRMC);  //销货单位名称  纳税人名称
                kpf.Add("XHDW_SBH", EnterpriseInfo.CurrentNSRSBH);  //销货单位识别号   纳税人识别号
                kpf.Add("XHDW_DH", EnterpriseInfo.CurrentLXDH);//销货单位电话
                kpf.Add("XHDW_ZH", EnterpriseInfo.CurrentYHZH);//销售方账户
                kpf.Add("XHDW_DZ", EnterpriseInfo.CurrentKJYWRDZ);  //销货单位地址
                kpf.Add("XHDW_KHYH", EnterpriseInfo.CurrentKHYH);//开户银行
                // The machine-printed number and code repeat FPHM and FP_DM, so templates that use
                // either pair show the same invoice.
                kpf.Add("JDFPHM", fpqh);    //机打发票号码
                kpf.Add("JD_DM", fp_dm);    //机打发票代码
                // GetESCSFLX decides which extra party block is filled with the issuer's own data:
                // 01 or 02 fill the JYPM keys, 03 fills the ESC keys, and any other value fills
                // neither.
                string esclx = FPManage.GetESCSFLX();
                if (esclx.Equals("01") || esclx.Equals("02"))
                {
                    kpf.Add("JYPM_MC", EnterpriseInfo.CurrentKJYWRMC);  //经营平台名称  纳税人名称
                    kpf.Add("JYPM_SBH", EnterpriseInfo.CurrentNSRSBH);//经营平台识别号  纳税人识别号
                    kpf.Add("JYPM_DH", EnterpriseInfo.CurrentLXDH);  //经营平台电话
                    kpf.Add("JYPM_DZ", EnterpriseInfo.CurrentKJYWRDZ);  //经营平台地址
                    kpf.Add("JYPM_YHZH", EnterpriseInfo.CurrentKHYH);//经营平台银行账户
                }
                else if (esclx.Equals("03"))
                {
                    kpf.Add("ESC_MC", EnterpriseInfo.CurrentKJYWRMC);   //代开企业名称  纳税人名称
                    kpf.Add("ESC_SBH", EnterpriseInfo.CurrentNSRSBH);    //代开企业识别号 纳税人识别号
                    kpf.Add("ESC_DH", EnterpriseInfo.CurrentLXDH);   //代开企业电话
                    kpf.Add("ESC_DZ", EnterpriseInfo.CurrentKJYWRDZ);   //代开企业地址
                    kpf.Add("ESC_YHZH", EnterpriseInfo.CurrentKHYH);	//代开企业银行账户
                }
                // The GS tax office code and name are used when the GS code is set; otherwise the
                // DS code and name are joined the same way.
                if (!String.IsNullOrEmpty(EnterpriseInfo.CurrentNSR_SWJG_DM_GS))
                {
                    kpf.Add("ZGSWJG_DM", EnterpriseInfo.CurrentNSR_SWJG_DM_GS + EnterpriseInfo.CurrentNSR_SWJG_MC_GS);   //主管税务机关 税务机关代码_税务机关名称
                }
                else
                {
                    kpf.Add("ZGSWJG_DM", EnterpriseInfo.CurrentNSR_SWJG_DM_DS + EnterpriseInfo.CurrentNSR_SWJG_MC_DS);   //主管税务机关 税务机关代码_税务机关名称
                }
                // One Hashtable per grid row, each with every gridList key mapped to an empty
                // string, so every cell key is present when LoadFpD runs.
                List<Hashtable> detail = new List<Hashtable>();   //行的内容
                for (int i = 0; i < fpKJControl.GridRows; i++)
                {
                    Hashtable sv = new Hashtable();

                    for (int j = 0; j < gridList.Count; j++)
                    {
                        string m_dm = gridList[j];
                        sv.Add(m_dm, "");
                    }
                    detail.Add(sv);
                }
                kpf.Add("XMMXs", detail);
                fpKJControl.CurrencyText = "RMB";
                fpKJControl.LoadFpD(kpf);
                // CXH is filled by btnKJ_Click after a successful issue with the value from
                // generateQueryNum, so its box is locked here.
                string[] ctrs = { "CXH" };
                fpKJControl.SetEnabled(ctrs, false);
            }
            else if (type == FPBillType.ChongZhang && !String.IsNullOrEmpty(fpdmCZ) && !String.IsNullOrEmpty(fphmCZ))
            {

                if (String.IsNullOrEmpty(fpqh))
                {
                    MessageBox.Show("此发票种类对应的发票代码已无库存", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.Close();
                }
                // Reversal with a source record: reasons are loaded into cmbCZYY and shown, and
                // CheckValid refuses to go on while its text is empty.
                this.InitCZYY();
                this.btnCon.Enabled = false;
                this.cmbCZYY.Visible = true;
                this.label1.Visible = true;
                Hashtable zf = new Hashtable();
                DataSet ds = null;
                DataSet ds1 = null;
                // With a record ID the source is read from the stored XML. Without one, dsList
                // must hold the header DataSet at index 0 and the items at index 1.
                if (!String.IsNullOrEmpty(fpkpID))
                {
                    string kjxx = FPManage.GetKJXX(fpkpID);
                    ds = TransformXmlToDs.GetResponseDS(kjxx, "KJXX");
                    ds1 = TransformXmlToDs.GetResponseDS(kjxx, "XMXX");
                }
                else
                {
                    ds = (DataSet)dsList[0];
                    ds1 = (DataSet)dsList[1];
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only header keys that exist as columns are copied, with &lt;, &gt; and &amp;
                    // turned back into characters. HB also sets the control's currency text.
                    for (int i = 0; i < pmList.Count; i++)
                    {
                        string dm = pmList[i];
                        if (dm.Equals("HB")) fpKJControl.CurrencyText = ds.Tables[0].Rows[0][dm].ToString();
                        if (ds.Tables[0].Columns.Contains(dm)) zf.Add(dm, ds.Tables[0].Rows[0][dm].ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&"));
                    }
                    // Issue date, code, number and operator come from the new invoice, not from
                    // the source. The machine-printed pair is updated only when the source already
                    // had those keys.
                    zf["KPRQ"] = kprq;
                    zf["FP_DM"] = fp_dm;
                    zf["FPHM"] = fpqh;
                    zf["KPR"] = kpr;
                    if (zf.Contains("JDFPHM")) zf["JDFPHM"] = fpqh;
                    if (zf.Contains("JD_DM")) zf["JD_DM"] = fp_dm;
                    // Amounts are negated by prefix: figure fields get "-" and the DX fields get
                    // 负, so an HJJE_XX of 100.00 becomes -100.00. Empty source values are left as
                    // they are.
                    if (ds.Tables[0].Columns.Contains("HJJE_XX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["HJJE_XX"].ToString())) zf["HJJE_XX"] = "-" + ds.Tables[0].Rows[0]["HJJE_XX"].ToString();
                    if (ds.Tables[0].Columns.Contains("HJJE_DX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["HJJE_DX"].ToString())) zf["HJJE_DX"] = "负" + ds.Tables[0].Rows[0]["HJJE_DX"].ToString();
                    if (ds.Tables[0].Columns.Contains("CJHJ_XX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["CJHJ_XX"].ToString())) zf["CJHJ_XX"] = "-" + ds.Tables[0].Rows[0]["CJHJ_XX"].ToString();
                    if (ds.Tables[0].Columns.Contains("CJHJ_DX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["CJHJ_DX"].ToString())) zf["CJHJ_DX"] = "负" + ds.Tables[0].Rows[0]["CJHJ_DX"].ToString();
                    if (ds.Tables[0].Columns.Contains("JSHJ_XX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["JSHJ_XX"].ToString())) zf["JSHJ_XX"] = "-" + ds.Tables[0].Rows[0]["JSHJ_XX"].ToString();
                    if (ds.Tables[0].Columns.Contains("JSHJ_DX") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["JSHJ_DX"].ToString())) zf["JSHJ_DX"] = "负" + ds.Tables[0].Rows[0]["JSHJ_DX"].ToString();
                    //备注
                    if (ds.Tables[0].Columns.Contains("BZ"))
                        zf["BZ"] = ds.Tables[0].Rows[0]["BZ"].ToString() + " 对应蓝字代码：" + fpdmCZ + "对应蓝字号码：" + fphmCZ;
                    else
                        zf["BZ"] = "对应蓝字代码：" + fpdmCZ + "对应蓝字号码：" + fphmCZ;

                    // The fee fields are negated the same way when present and non-empty. BZ above
                    // gets the source code and number appended, or holds only those when the
                    // record has no BZ column.
                    if (ds.Tables[0].Columns.Contains("YF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["YF"].ToString())) zf["YF"] = "-" + ds.Tables[0].Rows[0]["YF"].ToString();
                    if (ds.Tables[0].Columns.Contains("XLSBSYF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["XLSBSYF"].ToString())) zf["XLSBSYF"] = "-" + ds.Tables[0].Rows[0]["XLSBSYF"].ToString();
                    if (ds.Tables[0].Columns.Contains("SYF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["SYF"].ToString())) zf["SYF"] = "-" + ds.Tables[0].Rows[0]["SYF"].ToString();
                    if (ds.Tables[0].Columns.Contains("QYF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["QYF"].ToString())) zf["QYF"] = "-" + ds.Tables[0].Rows[0]["QYF"].ToString();
                    if (ds.Tables[0].Columns.Contains("ZCF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["ZCF"].ToString())) zf["ZCF"] = "-" + ds.Tables[0].Rows[0]["ZCF"].ToString();
                    if (ds.Tables[0].Columns.Contains("DBLWF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["DBLWF"].ToString())) zf["DBLWF"] = "-" + ds.Tables[0].Rows[0]["DBLWF"].ToString();
                    if (ds.Tables[0].Columns.Contains("ZXF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["ZXF"].ToString())) zf["ZXF"] = "-" + ds.Tables[0].Rows[0]["ZXF"].ToString();
                    if (ds.Tables[0].Columns.Contains("CLGF") && !String.IsNullOrEmpty(ds.Tables[0].Rows[0]["CLGF"].ToString())) zf["CLGF"] = "-" + ds.Tables[0].Rows[0]["CLGF"].ToString();
                }
                // Each item row copies the cells the source has and negates JE and FPJE. The
                // negation runs inside the column loop but always starts from the source value, so
                // repeats do not stack minus signs.
                if (ds1 != null)
                {
                    List<Hashtable> xmmx = new List<Hashtable>();
                    for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                    {
                        Hashtable sv = new Hashtable();
                        for (int j = 0; j < gridList.Count; j++)
                        {
                            string m_dm = gridList[j];
                            if (ds1.Tables[0].Columns.Contains(m_dm))
                                sv.Add(m_dm, ds1.Tables[0].Rows[i][m_dm].ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&"));
                            if (ds1.Tables[0].Columns.Contains("JE") && sv.Contains("JE") && !String.IsNullOrEmpty(ds1.Tables[0].Rows[i]["JE"].ToString())) sv["JE"] = "-" + ds1.Tables[0].Rows[i]["JE"].ToString();
                            if (ds1.Tables[0].Columns.Contains("FPJE") && sv.Contains("FPJE") && !String.IsNullOrEmpty(ds1.Tables[0].Rows[i]["FPJE"].ToString())) sv["FPJE"] = "-" + ds1.Tables[0].Rows[i]["FPJE"].ToString();
                        }
                        xmmx.Add(sv);
                    }
                    zf.Add("XMMXs", xmmx);
                }
                // LoadFpD throws when the source record does not fit this template; the form then
                // reports a template mismatch and closes. On success every field and the row
                // buttons are locked, so the reversal mirrors the source.
                try
                {
                    fpKJControl.LoadFpD(zf);
                    fpKJControl.SetEnabled(this.controlList.ToArray(), false);
                    fpKJControl.ShowRowOperator(false);
                }
                catch
                {
                    MessageBox.Show("被冲红的蓝字发票的模板与所选发票代码的模板不对应，请重新选择其它发票模板进行冲红！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.Close();
                }
            }
            else if (type == FPBillType.FPBL)
            {
                // Back-entry: checkBox1 decides in SaveData and btnKJ_Click whether the record is
                // marked for upload and sent.
                this.checkBox1.Visible = true;//补录时显示
                // This local htb hides the field of the same name, so the field is left untouched
                // here.
                Hashtable htb = new Hashtable();
                htb.Add("KPRQ", kprq);    //开票日期
                // Back-entry uses the raw operator name, without the blank or null cleanup that
                // kpr got above.
                htb.Add("KPR", PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorName);    //开票人(当前登录用户)
                htb.Add("HYFL_DM", FPManage.GetHymc(this.hyfl_dm)[0]);    //行业分类，(行业名称)
                htb.Add("KPF_MC", EnterpriseInfo.CurrentKJYWRMC);   //纳税人名称
                htb.Add("KPF_SBH", EnterpriseInfo.CurrentNSRSBH);  //开票方识别号
                htb.Add("SKF_MC", EnterpriseInfo.CurrentKJYWRMC);   //收款方=开票方        纳税人名称
                htb.Add("SKF_SFSB", PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH);  //收款方识别号=开票方识别号  纳税人识别号
                htb.Add("XHDW_MC", EnterpriseInfo.CurrentKJYWRMC);  //销货单位名称  纳税人名称
                htb.Add("XHDW_SBH", EnterpriseInfo.CurrentNSRSBH);  //销货单位识别号   纳税人识别号
                htb.Add("XHDW_DH", EnterpriseInfo.CurrentLXDH);//销货单位电话
                htb.Add("XHDW_ZH", EnterpriseInfo.CurrentYHZH);//销售方账户
                htb.Add("XHDW_DZ", EnterpriseInfo.CurrentKJYWRDZ);  //销货单位地址
                htb.Add("XHDW_KHYH", EnterpriseInfo.CurrentKHYH);//开户银行
                string esclx = FPManage.GetESCSFLX();
                if (esclx.Equals("01") || esclx.Equals("02"))
                {
                    htb.Add("JYPM_MC", EnterpriseInfo.CurrentKJYWRMC);  //经营平台名称  纳税人名称
                    htb.Add("JYPM_SBH", EnterpriseInfo.CurrentNSRSBH);//经营平台识别号  纳税人识别号
                    htb.Add("JYPM_DH", EnterpriseInfo.CurrentLXDH);  //经营平台电话
                    htb.Add("JYPM_DZ", EnterpriseInfo.CurrentKJYWRDZ);  //经营平台地址
                    htb.Add("JYPM_YHZH", EnterpriseInfo.CurrentKHYH);//经营平台银行账户
                }
                else if (esclx.Equals("03"))
                {
                    htb.Add("ESC_MC", EnterpriseInfo.CurrentKJYWRMC);   //代开企业名称  纳税人名称
                    htb.Add("ESC_SBH", EnterpriseInfo.CurrentNSRSBH);    //代开企业识别号 纳税人识别号
                    htb.Add("ESC_DH", EnterpriseInfo.CurrentLXDH);   //代开企业电话
                    htb.Add("ESC_DZ", EnterpriseInfo.CurrentKJYWRDZ);   //代开企业地址
                    htb.Add("ESC_YHZH", EnterpriseInfo.CurrentKHYH);	//代开企业银行账户
                }
                if (!String.IsNullOrEmpty(EnterpriseInfo.CurrentNSR_SWJG_DM_GS))
                {
                    htb.Add("ZGSWJG_DM", EnterpriseInfo.CurrentNSR_SWJG_DM_GS + EnterpriseInfo.CurrentNSR_SWJG_MC_GS);   //主管税务机关 税务机关代码_税务机关名称
                }
                else
                {
                    htb.Add("ZGSWJG_DM", EnterpriseInfo.CurrentNSR_SWJG_DM_DS + EnterpriseInfo.CurrentNSR_SWJG_MC_DS);   //主管税务机关 税务机关代码_税务机关名称
                }
                List<Hashtable> detail = new List<Hashtable>();   //行的内容
                for (int i = 0; i < fpKJControl.GridRows; i++)
                {
                    Hashtable sv = new Hashtable();

                    for (int j = 0; j < gridList.Count; j++)
                    {
                        string m_dm = gridList[j];
                        sv.Add(m_dm, "");
                    }
                    detail.Add(sv);
                }
                htb.Add("XMMXs", detail);
                fpKJControl.CurrencyText = "RMB";
                fpKJControl.LoadFpD(htb);
                // Unlike the new-issue branch, code, number, date and the machine-printed pair are
                // opened for typing, because a back-entered invoice already carries its own
                // numbers.
                string[] ctrs = { "FP_DM", "FPHM", "KPRQ", "JDFPHM", "JD_DM" };
                fpKJControl.SetEnabled(ctrs, true);
            }
            else if (this.type == FPBillType.FPBD || type == FPBillType.CHECK)
            {
                // Reprint (FPBD) and view (CHECK) load a stored record read-only. Issuing and
                // continuing are disabled, and view also disables preview and printing.
                this.btnKJ.Enabled = false;
                this.btnCon.Enabled = false;
                if (type == FPBillType.CHECK)
                {
                    this.btnPrintSet.Enabled = false;
                    this.btnPreview.Enabled = false;
                    this.btnPrint.Enabled = false;
                    this.Text = "发票查询";
                }
                else
                {
                    this.btnPreview.Enabled = true;
                    this.btnPrint.Enabled = true;
                    this.Text = "发票补打";
                }
                string kjxx = FPManage.GetKJXX(fpkpID);
                DataSet ds = TransformXmlToDs.GetResponseDS(kjxx, "KJXX");
                DataSet ds1 = TransformXmlToDs.GetResponseDS(kjxx, "XMXX");

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Every header key is read without checking the column, unlike the reversal
                    // branch, so a stored record lacking a template column throws here.
                    for (int i = 0; i < this.pmList.Count; i++)
                    {
                        string dm = this.pmList[i];
                        if (dm.Equals("HB")) fpKJControl.CurrencyText = ds.Tables[0].Rows[0][dm].ToString();
                        this.htbBD.Add(dm, ds.Tables[0].Rows[0][dm].ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&"));
                    }
                }
                if (ds1 != null)
                {
                    List<Hashtable> xmmx = new List<Hashtable>();
                    for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                    {
                        Hashtable sv = new Hashtable();
                        for (int j = 0; j < gridList.Count; j++)
                        {
                            string m_dm = gridList[j];

                            sv.Add(m_dm, ds1.Tables[0].Rows[i][m_dm].ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&"));
                        }
                        xmmx.Add(sv);
                    }
                    this.htbBD.Add("XMMXs", xmmx);
                }
                // The stored QR content is drawn into QRCode.bmp in the application folder, and
                // that path is handed to the control under the key qrcode.
                string ewm = FPManage.GetEwm(this.fpkpID);
                saveQRCode(ewm);
                this.htbBD.Add("qrcode", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QRCode.bmp"));
                this.fpKJControl.LoadFpD(this.htbBD);
                this.fpKJControl.SetEnabled(this.controlList.ToArray(), false);
                this.fpKJControl.ShowRowOperator(false);
            }
        }

        #region//判断界面模板中值是否存在
        /// <summary>
        /// 判断前台界面模板中值是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool judgePmDataElement(string key)
        {
            // Linear, case-sensitive exact match over pmList, which FPKJ_Load must already have
            // built.
            for (int i = 0; i < pmList.Count; i++)
            {
                if (key.Equals(pmList[i].ToString()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断前台界面模板中gird值是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool judgeGridDataElement(string key)
        {
            // Same search over gridList, the row-cell keys.
            for (int i = 0; i < this.gridList.Count; i++)
            {
                if (key.Equals(this.gridList[i].ToString()))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        private void FPDM_TextChanged(object sender, EventArgs e)
        {
            // Copies the typed code into the first JD_DM control on every change. Nothing happens
            // when the template has no JD_DM.
            string dm = ((Control)sender).Text;
            List<Control> lsFpdm = fpKJControl.GetControls("JD_DM");
            if (lsFpdm.Count > 0) ((TextEdit)lsFpdm[0]).Text = dm;
        }

        private void FPHM_TextChanged(object sender, EventArgs e)
        {
            // Copies the typed number into the first JDFPHM control in the same way.
            string hm = ((Control)sender).Text;
            List<Control> lsFphm = fpKJControl.GetControls("JDFPHM");
            if (lsFphm.Count > 0) ((TextEdit)lsFphm[0]).Text = hm;
        }

        /// <summary>
        /// 开具界面--金额-通用事件 规范合计数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FPKJ_TextChanged(object sender, EventArgs e)
        {
            // Rounds the total to two decimals, halves away from zero: 12.345 becomes 12.35 and
            // 12.344 becomes 12.34. Text that is not a decimal stays as typed, because the parse
            // exception is swallowed.
            string hj = ((Control)sender).Text;
            if (!String.IsNullOrEmpty(hj))
            {
                try
                {
                    decimal num = Decimal.Parse(hj);
                    ((Control)sender).Text = Math.Round(num, 2, MidpointRounding.AwayFromZero).ToString("0.00");
                }
                catch { }
            }
        }

        /// <summary>
        /// 新功能：合并计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JE_TextChanged(object sender, EventArgs e)
        {
            // Attached to every JE cell by fpKJControl_RowAdded. It rounds to four places and
            // writes the value back in the two-decimal form; text that is not a decimal is left
            // alone.
            string je = ((Control)sender).Text;
            if (!String.IsNullOrEmpty(je))
            {
                try
                {
                    decimal num = Decimal.Parse(je);
                    ((Control)sender).Text = Math.Round(num, 4, MidpointRounding.AwayFromZero).ToString("0.00");
                }
                catch { }
            }
        }

        /// <summary>
        /// 新功能：合并计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_TextChanged(object sender, EventArgs e)
        {
            // Attached to LostFocus, so a quantity is tidied when the cell loses focus: 2.005
            // becomes 2.01, and any negative value becomes 0.00.
            string sl = ((Control)sender).Text;
            if (!String.IsNullOrEmpty(sl))
            {
                try
                {
                    decimal num = Decimal.Parse(sl);
                    if (num >= 0)
                    {
                        ((Control)sender).Text = Math.Round(num, 2, MidpointRounding.AwayFromZero).ToString("0.00");
                    }
                    else
                    {
                        ((Control)sender).Text = "0.00";
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 新功能：合并计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JZMJ_TextChanged(object sender, EventArgs e)
        {
            // Area cell, tidied on LostFocus to two decimals. Unlike SL, negative values are kept.
            string sl = ((Control)sender).Text;
            if (!String.IsNullOrEmpty(sl))
            {
                try
                {
                    decimal num = Decimal.Parse(sl);
                    ((Control)sender).Text = Math.Round(num, 2, MidpointRounding.AwayFromZero).ToString("0.00");
                }
                catch { }
            }
        }

        /// <summary>
        /// 新功能：合并计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DJ_TextChanged(object sender, EventArgs e)
        {
            // Unit price cell, tidied on LostFocus. Negatives become 0.00, and other values are
            // rounded to four places and written back in the two-decimal form.
            string sl = ((Control)sender).Text;
            if (!String.IsNullOrEmpty(sl))
            {
                try
                {
                    decimal num = Decimal.Parse(sl);
                    if (num >= 0)
                    {
                        ((Control)sender).Text = Math.Round(num, 4, MidpointRounding.AwayFromZero).ToString("0.00");
                    }
                    else
                    {
                        ((Control)sender).Text = "0.00";
                    }
                }
                catch { }
            }
        }

        #region---RowAdded Delegate. 新功能：列表中添加行时实现联动功能,(实现行内和行与行之间的联动业务)
        /// <summary>
        /// 新功能：列表中添加行时实现行内联动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void fpKJControl_RowAdded(object sender, RowAddedEventArgs args)
        {
            //单元格联动添加,为了实现行内联动
            //通过args.Controls[].Tag = 模板文件XTemplate中保留的key值，如果是改变了或更换了模板，就需要改变fpKJControl.tag的值
            //否则就不能实现行内和行与行之间的关系，即联动的关系。
            Control[] newctls = args.Controls;
            // Called once per new row with that row's controls. A tagged combo becomes a key of
            // cellCtrls, with the same-row controls it fills as its value, so linkage never
            // reaches another row. The casts assume the tagged controls are ComboBoxEdit or
            // TextEdit.
            foreach (Control temctl in newctls)
            {
                if (temctl.Tag == null) { continue; }
                // Item-name columns XM, HWYSLW and PM link to the JLDW, DW, GGXH, GG and DJ cells
                // of their row, in the row's control order.
                if (temctl.Tag.ToString() == "XM" || temctl.Tag.ToString() == "HWYSLW" || temctl.Tag.ToString() == "PM")
                {
                    List<Control> relControl = new List<Control>();
                    // 初始化项目名称列下的下拉框
                    ((ComboBoxEdit)temctl).SelectedIndexChanged += new System.EventHandler(cmbXM_SelectedIndexChanged);
                    foreach (Control ctl in newctls)
                    {
                        if (ctl.Tag == null) { continue; }
                        if (ctl.Tag.ToString() == "JLDW") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "DW") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "GGXH") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "GG") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "DJ") relControl.Add(ctl);
                    }
                    this.cellCtrls.Add(temctl, relControl);
                }
                // MC combos are pick-only, with the text editor hidden, and link to BH and LPH.
                // The handler fills BH first and then uses it to reload the LPH list, so BH must
                // come before LPH in the row's control order.
                if (temctl.Tag.ToString() == "MC")//新：房地产项目
                {
                    List<Control> relControl = new List<Control>();
                    // 初始化项目名称列下的下拉框
                    ((ComboBoxEdit)temctl).SelectedIndexChanged += new System.EventHandler(cmbXM_SelectedIndexChanged);
                    ((ComboBoxEdit)temctl).Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                    foreach (Control ctl in newctls)
                    {
                        if (ctl.Tag == null) { continue; }
                        if (ctl.Tag.ToString() == "BH") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "LPH") relControl.Add(ctl);
                    }
                    this.cellCtrls.Add(temctl, relControl);
                }

                // GCMC combos are pick-only and link to the GCBH cell of their row.
                if (temctl.Tag.ToString() == "GCMC")
                {
                    List<Control> relControl = new List<Control>();
                    // 初始化项目名称列下的下拉框
                    ((ComboBoxEdit)temctl).SelectedIndexChanged += new System.EventHandler(cmbXM_SelectedIndexChanged);
                    ((ComboBoxEdit)temctl).Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                    foreach (Control ctl in newctls)
                    {
                        if (ctl.Tag == null) { continue; }
                        if (ctl.Tag.ToString() == "GCBH") relControl.Add(ctl);
                    }
                    this.cellCtrls.Add(temctl, relControl);
                }
                // LPH combos link to JZMJ and BH; picking an LPH reads the BH text and looks up
                // JZMJ.
                if (temctl.Tag.ToString() == "LPH")
                {
                    List<Control> relControl = new List<Control>();
                    ((ComboBoxEdit)temctl).SelectedIndexChanged += new System.EventHandler(cmbXM_SelectedIndexChanged);
                    foreach (Control ctl in newctls)
                    {
                        if (ctl.Tag == null) { continue; }
                        if (ctl.Tag.ToString() == "JZMJ") relControl.Add(ctl);
                        else if (ctl.Tag.ToString() == "BH") relControl.Add(ctl);
                    }
                    this.cellCtrls.Add(temctl, relControl);
                }
                // KXXZ_DM accepts only one of its four fixed choices.
                if (temctl.Tag.ToString() == "KXXZ_DM")
                {
                    ((ComboBoxEdit)temctl).Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                }
                // JE is tidied as the user types, while SL, JZMJ and DJ below are tidied when they
                // lose focus.
                if (temctl.Tag.ToString() == "JE")
                {
                    ((TextEdit)temctl).TextChanged += new System.EventHandler(JE_TextChanged);
                }
                if (temctl.Tag.ToString() == "SL")
                {
                    ((TextEdit)temctl).LostFocus += new System.EventHandler(SL_TextChanged);
                }
                if (temctl.Tag.ToString() == "JZMJ")
                {
                    ((TextEdit)temctl).LostFocus += new System.EventHandler(JZMJ_TextChanged);
                }
                if (temctl.Tag.ToString() == "DJ")
                {
                    ((TextEdit)temctl).LostFocus += new System.EventHandler(DJ_TextChanged);
                }
            }
        }

        private void cmbXM_SelectedIndexChanged(object sender, EventArgs e)
        {
            //项目名称变化时改变行内和行间的联动
            //通过args.Controls[].Tag = 模板文件XTemplate中保留的key值，
            //如果是改变了或更换了模板，就需要改变fpKJControl.tag的值
            //否则就不能实现行内和行与行之间的关系，即联动的关系。
            Control cmb = (Control)sender;
            // Only combos registered by fpKJControl_RowAdded have linked controls; header combos
            // and unregistered ones stop here. The branch is picked by the combo's Tag.
            if (!this.cellCtrls.ContainsKey(cmb))
            {
                return;
            }
            string xm = string.Empty;
            // XM: the first row returned by GetXmxx for the chosen text fills the linked cells. No
            // rows means nothing changes.
            if (cmb.Tag.ToString() == "XM")
            {
                xm = cmb.Text;
                DataSet ds = FPManage.GetXmxx(xm);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return;
                }
                else
                {
                    foreach (Control control in this.cellCtrls[cmb])
                    {
                        if (control.Tag == null) continue;
                        if (control.Tag.ToString() == "JLDW")
                        {
                            control.Text = ds.Tables[0].Rows[0]["JLDW"].ToString();
                        }

                        if (control.Tag.ToString() == "DW")
                        {
                            control.Text = ds.Tables[0].Rows[0]["JLDW"].ToString();
                        }

                        if (control.Tag.ToString() == "GGXH")
                        {
                            control.Text = ds.Tables[0].Rows[0]["GG"].ToString();
                        }

                        if (control.Tag.ToString() == "GG")
                        {
                            control.Text = ds.Tables[0].Rows[0]["GG"].ToString();
                        }

                        // The loop stops after DJ, so a linked control that follows DJ in the
                        // row's control order keeps its value.
                        if (control.Tag.ToString() == "DJ")
                        {
                            control.Text = ds.Tables[0].Rows[0]["DJ"].ToString();
                            break;
                        }
                    }
                }
            }
            else if (cmb.Tag.ToString() == "GCMC")
            {
                // GCMC: GCBH gets XMBM. An SJXMBM of 0 sets SF_ZBR to 是 and SF_FBR to 否, and any
                // other value does the reverse. Both header controls must exist, because element 0
                // is read without a check.
                xm = cmb.Text;
                DataSet ds = FPManage.GetJaXmxx(xm);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return;
                }
                else
                {
                    foreach (Control control in this.cellCtrls[cmb])
                    {
                        if (control.Tag == null) continue;
                        if (control.Tag.ToString() == "GCBH")
                        {
                            control.Text = ds.Tables[0].Rows[0]["XMBM"].ToString();
                        }
                    }
                    string sjxmbm = ds.Tables[0].Rows[0]["SJXMBM"].ToString();
                    List<Control> SF_FBR = fpKJControl.GetControls("SF_FBR");
                    List<Control> SF_ZBR = fpKJControl.GetControls("SF_ZBR");
                    if (sjxmbm.Equals("0"))
                    {
                        SF_ZBR[0].Text = "是";
                        SF_FBR[0].Text = "否";
                    }
                    else
                    {
                        SF_ZBR[0].Text = "否";
                        SF_FBR[0].Text = "是";
                    }
                }
            }
            else if (cmb.Tag.ToString() == "MC")
            {
                // MC: BH gets FDC_XMBH and the LPH list is replaced by the LPH values for that BH.
                // Clear runs before BeginUpdate, so an exception while loading leaves the list
                // empty.
                xm = cmb.Text;
                DataSet ds = FPManage.GetXsXmxx(xm);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return;
                }
                else
                {
                    string bh = string.Empty;
                    foreach (Control control in this.cellCtrls[cmb])//遍历联动的控件列表  cellCtrls 里面有KeyValue,每个Value包含着一个列表   
                    {
                        if (control.Tag == null) continue;
                        if (control.Tag.ToString() == "BH")
                        {
                            bh = ds.Tables[0].Rows[0]["FDC_XMBH"].ToString();
                            control.Text = bh;
                        }
                        if (control.Tag.ToString() == "LPH")
                        {
                            DataSet lph = FPManage.GetLpXmxx(bh);
                            DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = ((ComboBoxEdit)control).Properties.Items;
                            items.Clear();
                            items.BeginUpdate();
                            try
                            {
                                for (int i = 0; i < lph.Tables[0].Rows.Count; i++)
                                {
                                    DataRow dr = lph.Tables[0].Rows[i];
                                    string temp = dr["LPH"].ToString();
                                    items.Add(temp);
                                }
                            }
                            finally
                            {
                                items.EndUpdate();
                            }
                        }
                    }
                }
            }
            else if (cmb.Tag.ToString() == "LPH")
            {
                // LPH: the area is looked up from the BH cell's current text and the chosen LPH.
                // Reading BH in one pass and writing JZMJ in a second keeps this independent of
                // their order in the row.
                string lph = cmb.Text;
                string bh = string.Empty;
                foreach (Control control in this.cellCtrls[cmb])
                {
                    if (control.Tag == null) continue;
                    if (control.Tag.ToString() == "BH")
                    {
                        bh = control.Text;
                    }
                }

                string mj = FPManage.GetJzmj(bh, lph);
                foreach (Control control in this.cellCtrls[cmb])
                {
                    if (control.Tag == null) continue;
                    if (control.Tag.ToString() == "JZMJ")
                    {
                        control.Text = mj;
                    }
                }
            }
        }
        #endregion

        #region
        private void cmbFKF_SFSB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fills FKF_MC from the chosen identifier. A non-empty AutoSearchText means the user
            // is still typing, so nothing is filled, and an empty selection also stops. Only
            // element 0 of GetSPF_MC (the name) is used, and it is written even when empty.
            string ssbh = ((ComboBoxEdit)sender).Text;
            string searchText = ((ComboBoxEdit)lsFKF_SFSB[0]).AutoSearchText;
            if (!String.IsNullOrEmpty(searchText)) return;
            if (String.IsNullOrEmpty(ssbh)) return;

            string MC = FPManage.GetSPF_MC(ssbh)[0];
            if (lsFKF_MC.Count > 0) ((ComboBoxEdit)lsFKF_MC[0]).Text = MC;
        }

        private void cmbFKF_MC_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of the handler above: the chosen name fills FKF_SFSB from element 0 of
            // GetSPF_SBH, with the same guards.
            string MC = ((ComboBoxEdit)sender).Text;
            string searchText = ((ComboBoxEdit)lsFKF_MC[0]).AutoSearchText;
            if (!String.IsNullOrEmpty(searchText)) return;
            if (String.IsNullOrEmpty(MC)) return;

            string ssbh = FPManage.GetSPF_SBH(MC)[0];
            if (lsFKF_SFSB.Count > 0) ((ComboBoxEdit)lsFKF_SFSB[0]).Text = ssbh;
        }

        private void cmbGHDW_SBH_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No AutoSearchText guard here: every selection change with a non-empty identifier
            // fills GHDW_MC.
            string ssbh = ((ComboBoxEdit)sender).Text;
            if (String.IsNullOrEmpty(ssbh)) return;

            string MC = FPManage.GetSPF_MC(ssbh)[0];
            if (lsGHDW_MC.Count > 0) ((ComboBoxEdit)lsGHDW_MC[0]).Text = MC;
        }

        private void cmbGHDW_MC_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror for GHDW names: every non-empty selection fills GHDW_SBH.
            string MC = ((ComboBoxEdit)sender).Text;
            if (String.IsNullOrEmpty(MC)) return;

            string ssbh = FPManage.GetSPF_SBH(MC)[0];
            if (lsGHDW_SBH.Count > 0) ((ComboBoxEdit)lsGHDW_SBH[0]).Text = ssbh;
        }

        private void cmbSPF_SBH_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the first SPF_SBH control rather than sender. It goes on when there is no
            // search text or the search text equals the whole value: text 1234 with search 12
            // stops, while text 12 with search 12 goes on. The name (element 0) and the address
            // (element 1) are written only when non-empty.
            string ssbh = ((ComboBoxEdit)this.lsConSPF_SBH[0]).Text;
            string searchText = ((ComboBoxEdit)this.lsConSPF_SBH[0]).AutoSearchText;
            if (!ssbh.Equals(searchText) && !String.IsNullOrEmpty(searchText)) return;
            if (String.IsNullOrEmpty(ssbh)) return;

            string MC = FPManage.GetSPF_MC(ssbh)[0];
            string DZ = FPManage.GetSPF_MC(ssbh)[1];
            if (lsConSPF_MC.Count > 0) if (!String.IsNullOrEmpty(MC)) ((ComboBoxEdit)lsConSPF_MC[0]).Text = MC;
            if (lsConSPF_DZ.Count > 0) if (!String.IsNullOrEmpty(DZ)) ((ComboBoxEdit)lsConSPF_DZ[0]).Text = DZ;
        }

        private void cmbSPF_MC_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard. GetSPF_SBH gives the identifier at 0 and the address at 1, and empty
            // results never overwrite.
            string MC = ((ComboBoxEdit)this.lsConSPF_MC[0]).Text;
            string searchText = ((ComboBoxEdit)this.lsConSPF_MC[0]).AutoSearchText;
            if (!MC.Equals(searchText) && !String.IsNullOrEmpty(searchText)) return;
            if (String.IsNullOrEmpty(MC)) return;

            string SBH = FPManage.GetSPF_SBH(MC)[0];
            string DZ = FPManage.GetSPF_SBH(MC)[1];
            if (lsConSPF_SBH.Count > 0) if (!String.IsNullOrEmpty(SBH)) ((ComboBoxEdit)lsConSPF_SBH[0]).Text = SBH;
            if (lsConSPF_DZ.Count > 0) if (!String.IsNullOrEmpty(DZ)) ((ComboBoxEdit)lsConSPF_DZ[0]).Text = DZ;
        }

        private void cmbSPF_DZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard. GetSPF_DZ gives the name at 0 and the identifier at 1, the reverse order
            // of the other two lookups.
            string DZ = ((ComboBoxEdit)this.lsConSPF_DZ[0]).Text;
            string searchText = ((ComboBoxEdit)this.lsConSPF_DZ[0]).AutoSearchText;
            if (!DZ.Equals(searchText) && !String.IsNullOrEmpty(searchText)) return;
            if (String.IsNullOrEmpty(DZ)) return;

            string SBH = FPManage.GetSPF_DZ(DZ)[1];
            string MC = FPManage.GetSPF_DZ(DZ)[0];
            if (lsConSPF_SBH.Count > 0) if (!String.IsNullOrEmpty(SBH)) ((ComboBoxEdit)lsConSPF_SBH[0]).Text = SBH;
            if (lsConSPF_MC.Count > 0) if (!String.IsNullOrEmpty(MC)) ((ComboBoxEdit)lsConSPF_MC[0]).Text = MC;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so a value fits inside a quoted literal: a'b becomes
            // a''b, and null becomes an empty string. CheckValid also uses it in DataTable.Select
            // filters, which quote strings the same way.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 开具按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnKJ_Click(object sender, EventArgs e)
        {
            // Issue flow: read the form, drop blank rows, validate, check the monthly limit,
            // compute CXH, save locally, build the pack, then deliver it offline, online or in
            // emergency mode. Each failure after the save calls FallBack to delete the saved rows
            // and return the number to stock.
            this.htb = this.fpKJControl.GetFpD();
            List<int> gridlist = new List<int>();
            // Rows whose values are all empty are taken out of the XMMXs list inside htb, so they
            // are neither saved nor sent. Their indices are kept so fpKJControl skips validating
            // them: five rows with only 0 and 1 filled give 2, 3 and 4. A row holding a null value
            // throws on ToString and stays.
            if (this.htb.Contains("XMMXs"))
            {
                //不开具项目明细表为空时的记录
                List<Hashtable> Grid = (List<Hashtable>)this.htb["XMMXs"];
                List<Hashtable> DeleteGrid = new List<Hashtable>();
                for (int i = 0; i < Grid.Count; i++)
                {
                    try
                    {
                        bool hasValue = false;
                        IDictionaryEnumerator value = Grid[i].GetEnumerator();
                        while (value.MoveNext())
                        {
                            String valuestring = value.Value.ToString();
                            if (!String.IsNullOrEmpty(valuestring))
                            {
                                hasValue = true;
                                break;
                            }
                        }
                        if (!hasValue)
                        {
                            DeleteGrid.Add(Grid[i]);
                            gridlist.Add(i);
                        }
                    }
                    catch { }
                }
                for (int i = 0; i < DeleteGrid.Count; i++)
                {
                    Grid.Remove(DeleteGrid[i]);
                }
                // Validation for these rows is switched back on at the end of the method and on
                // the failure returns that restore it.
                if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), false);
            }

            if (this.CheckValid())
            {
                decimal JE = new decimal();
                // Throws when the template has no HJJE_XX header control or its text is not a
                // decimal. The value is only used for the monthly limits below.
                JE = Convert.ToDecimal(((TextEdit)lsJE[0]).Text);
                // NEW checks the monthly issued total with CheckZC, ChongZhang checks the monthly
                // refund total with CheckCZ, and other modes skip both.
                if (type == FPBillType.NEW)
                {
                    if (!FPManage.CheckZC(JE))
                    {
                        MessageBox.Show("您本月的发票累计开具金额已超过限额，无法开具！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else if (type == FPBillType.ChongZhang)
                {
                    if (!FPManage.CheckCZ(JE))
                    {
                        MessageBox.Show("您本月的退票累计开具金额已超过限额，无法冲账！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                string ErrorCode = "";
                string ErrorMsg = "";
                string responsedata = "";
                // Missing keys become empty strings, so the CXH input and the log lines can still
                // be built.
                string FP_DM = this.htb.Contains("FP_DM") ? this.htb["FP_DM"].ToString() : string.Empty; //用户界面上的发票代码
                string FPHM = this.htb.Contains("FPHM") ? this.htb["FPHM"].ToString() : string.Empty;     //用户界面上的发票号码
                string NSRSBH = this.htb.Contains("KPF_SBH") ? this.htb["KPF_SBH"].ToString() : string.Empty;
                string HJJE = this.htb.Contains("HJJE_XX") ? this.htb["HJJE_XX"].ToString() : string.Empty;
                // An empty figure total is replaced by the decoded HJJE_DX text; with neither key,
                // the literal 零 is decoded.
                if (string.IsNullOrEmpty(HJJE))
                    HJJE = DecimalToUpper.DecodeMoneyCn(this.htb.Contains("HJJE_DX") ? this.htb["HJJE_DX"].ToString() : "零").ToString();
                string privatekey = FPManage.GetXX("MY");
                // CXH input is code, number, issuer identifier and total joined without
                // separators; code 123, number 0001, identifier S1 and total 10.00 give
                // 1230001S110.00. The MY setting is passed in as privatekey.
                string cxh = generateQueryNum(privatekey, FP_DM + FPHM + NSRSBH + HJJE);

                // SaveData gives fpkpID a new row ID, so every step below, including FallBack and
                // the goods-list dialog, works on the record just written.
                if (this.SaveData(cxh))
                {
                    if (type == FPBillType.NEW)
                    {
                        // SetSFKP is called with the form values only for NEW.
                        FPManage.SetSFKP(this.htb);
                    }
                    this.btnKJ.Enabled = false;
                    this.btnPreview.Enabled = true;
                    this.btnPrint.Enabled = true;
                    // Back-entry without the upload box ticked stops here: the record is saved and
                    // the fields locked, but no pack is built or sent.
                    if (this.checkBox1.CheckState == CheckState.Unchecked && type == FPBillType.FPBL)
                    {
                        MessageBox.Show("发票信息保存成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                        return;
                    }
                    // CXH control; it receives the computed value only once issuing succeeds.
                    List<Control> lCon = fpKJControl.GetControls("CXH");
                    byte[] tmp_strKJ = null;
                    // Reversals are packed as WP20 and everything else as WP05. Both take the new
                    // record ID and the status 10, the same value SaveData puts in KJZT_DM.
                    if (this.type == FPBillType.ChongZhang)
                    {
                        List<string[]> args = new List<string[]>();
                        string[] kpid = new string[] { fpkpID, "10" };
                        args.Add(kpid);
                        tmp_strKJ = OrgPackService.OrgPackSrv.BuiTirPack("WP20", out responsedata, args);
                    }
                    else
                    {
                        List<string[]> args = new List<string[]>();
                        string[] kpid = new string[] { fpkpID, "10" };
                        args.Add(kpid);
                        tmp_strKJ = OrgPackService.OrgPackSrv.BuiTirPack("WP05", out responsedata, args);
                    }
                    // A null pack means packing failed; responsedata then carries the message
                    // shown, and the save is undone.
                    if (tmp_strKJ == null)
                    {
                        this.FallBack();
                        MessageBox.Show(responsedata, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), true);
                        return;
                    }
                    string sql = string.Empty;
                    bool fagcg = false;
                    // Offline issuing makes no network call. The QR content is built locally and
                    // the row is marked SCZT=0, which CheckValid treats as not yet uploaded. With
                    // a Ukey the pack is also written as a GB2312 XML file.
                    if ("Y".Equals(EnterpriseInfo.CurrentLXKJBZ))	//开票机为离线开具模式，不需验证密码直接开具
                    {
                        // getCodeContent also replaces htb with a fresh read of the form, which
                        // FallBack and Merge then use.
                        String strewm = this.getCodeContent();
                        if (!this.saveQRCode(strewm))
                        {
                            this.FallBack();
                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具失败");
                            MessageBox.Show("生成二维码失败！", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), true);
                            return;
                        }
                        bool bRet = false;
                        sql = "update IEDP_FP_KJXX set SCZT=0 ,EWM='" + EscapeSql(strewm) + "',CXH='" + EscapeSql(cxh) + "'"
                                    + " where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                    + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                    + "' and KPID='" + EscapeSql(fpkpID) + "'";
                        fagcg = false;
                        // With a Ukey the pack goes under hcxx for reversals or kjxx otherwise,
                        // named code + number + timestamp. Without a Ukey success depends only on
                        // CurrentDrBZ being Y. Here the file comes before the database update, the
                        // reverse of the emergency path.
                        if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y"))//Ukey标志
                        {
                            Encoding ecode = Encoding.GetEncoding("gb2312");
                            if (type == FPBillType.ChongZhang)
                            {
                                //写到Ukey中
                                bRet = IOService.writeFile("\\wlfp\\scxx\\hcxx\\" + FP_DM + FPHM + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", ecode.GetString(tmp_strKJ));
                            }
                            else
                            {
                                bRet = IOService.writeFile("\\wlfp\\scxx\\kjxx\\" + FP_DM + FPHM + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", ecode.GetString(tmp_strKJ));
                            }
                        }
                        else
                        {
                            if (EnterpriseInfo.CurrentDrBZ.Equals("Y")) bRet = true;
                        }
                        // Only a successful write leads to the database update, and a failed write
                        // undoes the save through FallBack.
                        if (bRet)
                        {
                            fagcg = (FPManage.ExcuteCommandWithNonData(sql));
                            if (fagcg)
                            {
                                LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具成功");
                                if (lCon.Count > 0) lCon[0].Text = cxh;
                                //开具完成，去掉Grid操作按钮，防止重复开具
                                this.fpKJControl.ShowRowOperator(false);
                                if (type != FPBillType.ChongZhang)
                                    btnHWXX.Visible = true;
                                MessageBox.Show("发票离线开具成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                // Printing starts straight after a successful issue by calling
                                // btnPrint_Click directly, which still applies its own checks and
                                // prompts.
                                this.btnPrint_Click(null, null);
                            }
                        }
                        else
                        {
                            this.FallBack();
                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具失败");
                            MessageBox.Show("发票离线开具失败,写入Ukey出错！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                        return;
                    }
                    // Online delivery posts the pack only when the production attribute code is
                    // 01. With any other code resdata stays null and the record takes the no-reply
                    // path below.
                    string scsxdm = FPManage.GetSCSXDM();//判断生产属性代码
                    byte[] resdata = null;
                    if (scsxdm.Equals("01"))
                    {
                        resdata = HttpNetProvider.SyncNetPost(tmp_strKJ);
                    }
                    if (resdata == null)
                    {
                        string strewm = this.getCodeContent();

                        // Emergency mode allowed: the record is kept locally with SCZT=0, EWM and
                        // CXH. The session switches to emergency mode when it was online with code
                        // 01.
                        if ("Y".Equals(FPManage.GetYJMSBZ())) //应急模式标志
                        {
                            //网络中断，切换应急模式
                            if (scsxdm.Equals("01") && EnterpriseInfo.CurrentYJMS.Equals("N"))
                            {
                                MessageBox.Show("网络中断，程序将换为应急模式?", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                EnterpriseInfo.CurrentYJMS = "Y";
                            }

                            if (!this.saveQRCode(strewm))
                            {
                                this.FallBack();
                                LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具失败");
                                MessageBox.Show("生成二维码失败！", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), true);
                                return;
                            }
                            sql = "update IEDP_FP_KJXX set SCZT=0 , EWM='" + EscapeSql(strewm) + "',CXH='" + EscapeSql(cxh) + "'"
                                                + " where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                                + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                                + "' and KPID='" + EscapeSql(fpkpID) + "'";

                            // The database update comes first here, then the Ukey file. A failed
                            // update undoes the save and disables preview and printing.
                            fagcg = FPManage.ExcuteCommandWithNonData(sql);
                            bool bRet = false;
                            if (fagcg)
                            {
                                if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y")) //Ukey标志
                                {
                                    //package为正常报文，写到Ukey
                                    Encoding ecode = Encoding.GetEncoding("gb2312");
                                    if (type == FPBillType.ChongZhang)
                                    {
                                        bRet = IOService.writeFile("\\wlfp\\scxx\\hcxx\\" + FP_DM + FPHM + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", ecode.GetString(tmp_strKJ));
                                    }
                                    else
                                    {
                                        bRet = IOService.writeFile("\\wlfp\\scxx\\kjxx\\" + FP_DM + FPHM + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", ecode.GetString(tmp_strKJ));
                                    }
                                }
                                else
                                {
                                    bRet = true;
                                }
                                if (bRet)
                                {
                                    if (lCon.Count > 0) lCon[0].Text = cxh;
                                    LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具成功");
                                    //开具完成，去掉Grid操作按钮，防止重复开具
                                    this.fpKJControl.ShowRowOperator(false);
                                    if (type != FPBillType.ChongZhang)
                                        btnHWXX.Visible = true;
                                    MessageBox.Show("发票离线开具成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    this.btnPrint_Click(null, null);
                                }
                                else
                                {
                                    this.FallBack();
                                    LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "离线开具失败");
                                    MessageBox.Show("发票离线开具失败,写入Ukey出错！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                fpKJControl.SetEnabled(controlList.ToArray(), false);
                            }
                            else
                            {
                                this.FallBack();
                                LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + this.Text + "离线开具时，更新上传状态失败！");
                                MessageBox.Show("发票离线开具失败：更新数据库出错！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                this.btnPreview.Enabled = false;
                                this.btnPrint.Enabled = false;
                                if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), true);
                                return;
                            }
                        }
                        else //非“应急” 在线模式
                        {
                            // No emergency mode: the user may retry any number of times. Yes posts
                            // again and asks again after another null reply; No keeps the record
                            // with SCZT=0 for a later upload. The loop ends after one reply or one
                            // No.
                            while (true)
                            {
                                if (MessageBox.Show("抱歉，网络不稳定，开具信息上传失败，请检查网络，并进行如下操作！" +
                                    "\r\n【是】再次尝试上传；\r\n【否】暂存开具信息，下次开票时进行上传；", "提示信息",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    resdata = HttpNetProvider.SyncNetPost(tmp_strKJ); //重试
                                    if (resdata == null)
                                    {
                                        continue;
                                    }

                                    // An ErrorCode of -3 counts as success here too. The record is
                                    // then marked SCZT=1, and pending records are uploaded through
                                    // SclxFP.
                                    if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(resdata, out ErrorCode, out ErrorMsg)
                                        || ErrorCode == "-3")  //发票已经存在，则进行后续处理
                                    {
                                        saveQRCode(strewm);
                                        sql = "update IEDP_FP_KJXX set SCZT=1, EWM='" + EscapeSql(strewm) + "'"
                                                    + " where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                                    + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                                    + "' and KPID='" + EscapeSql(fpkpID) + "'";
                                        fagcg = FPManage.ExcuteCommandWithNonData(sql);
                                        if (fagcg)
                                        {
                                            if (lCon.Count > 0) lCon[0].Text = cxh;
                                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "应急开具成功，企业端没有接收到返回报文！");
                                            //开具完成，去掉Grid操作按钮，防止重复开具
                                            this.fpKJControl.ShowRowOperator(false);
                                            if (type != FPBillType.ChongZhang)
                                                btnHWXX.Visible = true;
                                            MessageBox.Show("发票开具成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            this.btnPrint_Click(null, null);
                                        }
                                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                                        FPManage.SclxFP();     //应急切在线时直接上传发票
                                    }
                                    else
                                    {
                                        // A rejected reply undoes the save, shows the server
                                        // message or a general one, and locks the fields.
                                        this.FallBack();
                                        LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "应急开具失败，企业端没有接收到返回报文！");
                                        string error = String.IsNullOrEmpty(ErrorMsg) ? "发票开具失败！" : ErrorMsg;
                                        MessageBox.Show(error, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.btnPreview.Enabled = false;
                                        this.btnPrint.Enabled = false;
                                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                                    }
                                }
                                else
                                {
                                    // Choosing No keeps the record locally with SCZT=0 and still
                                    // shows success and prints.
                                    saveQRCode(strewm);
                                    sql = "update IEDP_FP_KJXX set SCZT=0 , EWM='" + EscapeSql(strewm) + "'"
                                                + " where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                                + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                                + "' and KPID='" + EscapeSql(fpkpID) + "'";
                                    fagcg = false;
                                    fagcg = FPManage.ExcuteCommandWithNonData(sql);
                                    if (fagcg)
                                    {
                                        if (lCon.Count > 0) lCon[0].Text = cxh;
                                        LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "应急开具成功，企业端没有接收到返回报文！");
                                        //开具完成，去掉Grid操作按钮，防止重复开具
                                        this.fpKJControl.ShowRowOperator(false);
                                        if (type != FPBillType.ChongZhang)
                                            btnHWXX.Visible = true;
                                        MessageBox.Show("发票应急开具成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        this.btnPrint_Click(null, null);
                                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                                    }
                                }
                                break;
                            }
                        }
                        return;
                    }
                    else if (resdata != null && EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        // Any reply while in emergency mode switches the session back to online
                        // mode.
                        MessageBox.Show("服务已经联通，系统将切换到正常在线模式", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        EnterpriseInfo.CurrentYJMS = "N";
                    }
                    
                    // On success the QR content comes from the reply, element 0 of SessionState,
                    // not from getCodeContent. A QR failure is only reported, and the record is
                    // still marked SCZT=1 with EWM and CXH.
                    if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(resdata, out ErrorCode, out ErrorMsg))
                    {
                        String strewm = ((string[])OrgPackService.OrgPackSrv.SessionState)[0];
                        if (!this.saveQRCode(strewm))
                        {
                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "开具失败");
                            MessageBox.Show("生成二维码失败！", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        //在线模式，添加二维码
                        sql = "update IEDP_FP_KJXX set SCZT=1, EWM='" + EscapeSql(strewm) + "',CXH='" + EscapeSql(cxh) + "'"
                                    + " where NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                    + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                    + "' and KPID='" + EscapeSql(fpkpID) + "'";
                        fagcg = FPManage.ExcuteCommandWithNonData(sql);
                        // A failed update leaves the saved record in place and only changes the
                        // message.
                        if (!fagcg)
                        {
                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "开具失败");
                            MessageBox.Show("开票失败,发票信息已保存！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            if (lCon.Count > 0) lCon[0].Text = cxh;
                            LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "开具成功");
                            //开具完成，去掉Grid操作按钮，防止重复开具
                            this.fpKJControl.ShowRowOperator(false);
                            if (type != FPBillType.ChongZhang)
                                btnHWXX.Visible = true;
                            MessageBox.Show("发票开具成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            this.btnPrint_Click(null, null);
                        }
                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                        // With code 01, pending offline records are uploaded after a successful
                        // issue.
                        if (scsxdm.Equals("01"))
                        {
                            FPManage.SclxFP();
                        }
                    }
                    else
                    {
                        // A rejected pack undoes the save. -3 means the number already exists on
                        // the server, -2 carries the server's message, and other codes show a
                        // general failure.
                        this.FallBack();
                        LogService.WriteLog(LogType.FPSB, "发票代码：" + FP_DM + "，发票号码：" + FPHM + "开具失败");
                        if (ErrorCode == "-3")
                        {
                            MessageBox.Show("发票代码:" + FP_DM + "，发票号码:" + FPHM + "已存在局端！\r\n 请点击【同步库存】获取有效库存。", "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (ErrorCode == "-2")
                            MessageBox.Show(ErrorMsg, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                            MessageBox.Show("发票开具失败！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        fpKJControl.SetEnabled(controlList.ToArray(), false);
                        this.btnPreview.Enabled = false;
                        this.btnPrint.Enabled = false;
                        return;
                    }
                }
                else
                {
                    // SaveData returned false; no FallBack runs here.
                    MessageBox.Show("保存发票信息失败,请联系服务商！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Reached after failed validation, failed saving or the successful online path. It
            // turns validation back on for the rows removed at the start.
            if (gridlist.Count > 0) this.fpKJControl.EnableGridRowValidation(gridlist.ToArray(), true);
        }

        private bool SaveData(String cxh)
        {
            // Builds five DataSets for one invoice and writes them in a single
            // SaveDataWithTransaction call. A builder that returns null makes the method return
            // false before that call.
            string kjtpzw = string.Empty;
            // The previous ID is kept only for GetCZYY, which receives it together with the chosen
            // reason text.
            string oldid = this.fpkpID;
            // fpkpID changes even when saving later fails, so every caller afterwards sees the new
            // ID.
            this.fpkpID = FPManage.GetNewRowID();
            Hashtable alSV = new Hashtable();
            string key = "IEDP_FP_KJXX";

            // SetFPKP builds the header row from htb for the new ID, the invoice kind and SWJGLX.
            DataSet ds = FPManage.SetFPKP(this.htb, this.fpkpID, this.fpzl_dm, this.swjglx);

            if (ds == null) return false;

            // HYFL_DM is set to the industry code, replacing the industry name the form shows
            // there.
            ds.Tables[0].Rows[0]["HYFL_DM"] = this.hyfl_dm;
            if (type == FPBillType.ChongZhang)
            {
                ds.Tables[0].Rows[0]["KJZT_DM"] = "10";
                // A reversal that has only a text total stores HJJE as the negative of the decoded
                // amount.
                if (htb.Contains("HJJE_DX") && !htb.Contains("HJJE_XX"))
                {
                    ds.Tables[0].Rows[0]["HJJE"] = 0 - Convert.ToDecimal(DecimalToUpper.DecodeMoneyCn(htb["HJJE_DX"].ToString()));
                }
            }
            else
            {
                ds.Tables[0].Rows[0]["KJZT_DM"] = "10";
            }
            // BUSCBZ is false only for a back-entered invoice without the upload box ticked; every
            // other save sets it true.
            if (type == FPBillType.FPBL && checkBox1.CheckState == CheckState.Unchecked)
            {
                //生成补录时不标记补录
                ds.Tables[0].Rows[0]["BUSCBZ"] = "false";
            }
            else
            {
                ds.Tables[0].Rows[0]["BUSCBZ"] = "true";
            }
            alSV.Add(key, ds);

            key = "IEDP_FP_KJXX_KZ";
            ds = FPManage.SetFPKPKZ(this.htb, this.fpkpID);
            if (ds == null) return false;
            // LRBZ is true for a reversal entered without a source code and number, and false for
            // one with a source.
            if (this.type == FPBillType.ChongZhang)
            {
                if (String.IsNullOrEmpty(this.fphmCZ) && String.IsNullOrEmpty(this.fpdmCZ))
                    ds.Tables[0].Rows[0]["LRBZ"] = "true";
                else
                    ds.Tables[0].Rows[0]["LRBZ"] = "false";
            }

            OrgPackService.GZipEncode gzipencode = new GZipEncode();
            OrgPackService.Base64Encode base64encode = new Base64Encode();
            // The message from BizMsgUtil.GetXml is encoded as GB2312, gzip-compressed and
            // Base64-encoded into KJXX. A reversal with a source also stores SFHZFP true, the
            // source code and number, and the reason from GetCZYY.
            if (this.type == FPBillType.ChongZhang && !String.IsNullOrEmpty(this.fpdmCZ) && !String.IsNullOrEmpty(this.fphmCZ))
            {
                this.czyy = FPManage.GetCZYY(oldid, this.cmbCZYY.Text.Trim());
                kjtpzw = BizMsgUtil.GetXml(this.htb, this.mb_dm, this.fpdmCZ, this.fphmCZ, this.czyy,cxh,FPBillType.ChongZhang);
                object tmpzip = gzipencode.Encode(Encoding.GetEncoding("gb2312").GetBytes(kjtpzw));
                string zftpzw = base64encode.Encode(tmpzip).ToString();
                ds.Tables[0].Rows[0]["SFHZFP"] = "true";
                ds.Tables[0].Rows[0]["DYLZ_FPDM"] = fpdmCZ;
                ds.Tables[0].Rows[0]["DYLZ_FPHM"] = fphmCZ;
                ds.Tables[0].Rows[0]["KJHZYY"] = czyy;
                ds.Tables[0].Rows[0]["KJXX"] = zftpzw;
            }
            else
            {
                ds.Tables[0].Rows[0]["SFHZFP"] = "false";
                kjtpzw = BizMsgUtil.GetXml(this.htb, this.mb_dm, "", "", "", cxh, FPBillType.NEW);
                object tmpzip = gzipencode.Encode(Encoding.GetEncoding("gb2312").GetBytes(kjtpzw));
                string tpzw = base64encode.Encode(tmpzip).ToString();
                ds.Tables[0].Rows[0]["KJXX"] = tpzw;
            }
            alSV.Add(key, ds);
            key = "IEDP_FP_KC";
            // SetFPKC takes the issued number out of dsFPKC before it is added, so the stock
            // change commits together with the invoice rows.
            SetFPKC();
            if (ds == null) return false;
            alSV.Add(key, dsFPKC);

            key = "IEDP_FP_KJXX_XM";
            // Item rows are built from htb's XMMXs for the new ID and the template code.
            ds = FPManage.SetFPXM(this.htb, this.fpkpID, this.mb_dm);
            if (ds == null) return false;
            alSV.Add(key, ds);

            key = "IEDP_FP_KJXX_MB";
            // The template link row uses mb_id, which FPKJ_Load sets only outside view and reprint
            // modes.
            ds = FPManage.SetFPMB(this.fpkpID, this.mb_id);
            if (ds == null) return false;
            alSV.Add(key, ds);
            DataSet[] dataSets = null;
            string[] tableNames = null;
            // The tables are passed in Hashtable enumeration order, not in the order they were
            // added.
            GenerateSetArray(alSV, out dataSets, out tableNames);
            bool boolresult = FPManage.SaveDataWithTransaction(dataSets, tableNames);
            return boolresult;

        }
		/// <summary>
		/// 流水号上移一位
		/// </summary>
        public void SetFPKC()
        {
            //修改本地库存
            int FPHM = 0;
            // Removes the issued number from local stock. FPHM (or JDFPHM) must parse as int, and
            // the code comes from FP_DM (or JD_DM). Only the first block with the same code that
            // starts at, ends at or strictly contains the number changes; with no such block
            // dsFPKC is reloaded but unchanged.
            string FP_DM = string.Empty;
            if (htb.Contains("FPHM")) { FPHM = int.Parse(htb["FPHM"].ToString()); }
            else { FPHM = int.Parse(htb["JDFPHM"].ToString()); }
            if (htb.Contains("FP_DM")) { FP_DM = htb["FP_DM"].ToString(); }
            else { FP_DM = htb["JD_DM"].ToString(); }
            // The old stock DataSet is cleared before the fresh query replaces it.
            dsFPKC.Clear();
            dsFPKC = FPManage.GetKCByZL_DM(fpzl_dm);
            for (int j = 0; j < dsFPKC.Tables[0].Rows.Count; j++)
            {
                DataRow dr = dsFPKC.Tables[0].Rows[j];
                int FPQH = int.Parse(dr["FPQH"].ToString());
                int FPZH = int.Parse(dr["FPZH"].ToString());
                string fpdm = dr["FP_DM"].ToString();
                if (fpdm.Equals(FP_DM))
                {
                    // Number at the start of the block: FPQH moves up by one with its width kept,
                    // so 00000100 becomes 00000101. FS drops by one, and the row is deleted when
                    // FS reaches 0.
                    if (FPHM == FPQH)   //开具发票号码等于发票起号，发票起号+1,FS-1
                    {
                        string fpqh = dr["FPQH"].ToString();
                        long qh = Convert.ToInt64(fpqh) + 1;
                        dr["FPQH"] = qh.ToString("D" + fpqh.Length);
                        dr["FS"] = Convert.ToInt32(dr["FS"]) - 1;
                        if (Convert.ToInt32(dr["FS"]) == 0) dr.Delete();
                        return;
                    }
                    // Number at the end of the block: FPZH moves down by one the same way.
                    if (FPHM == FPZH)  //开具发票号码等于发票止号，发票止号-1, FS-1
                    {

                        string fpzh = dr["FPZH"].ToString();
                        long zh = Convert.ToInt64(fpzh) - 1;
                        dr["FPZH"] = zh.ToString("D" + fpzh.Length);
                        dr["FS"] = Convert.ToInt32(dr["FS"]) - 1;
                        if (Convert.ToInt32(dr["FS"]) == 0) dr.Delete();
                        return;
                    }
					//这种情况不大可能由本系统操作，只能通过数据库外部修改，
					//这种情况出现，只有想办法重新刷新库存
                    if (FPHM > FPQH && FPHM < FPZH)
                    {
                        //将原记录复制一份，FPHM-1,FPHM+1;分成两组
                        DataRow dr1 = dsFPKC.Tables[0].NewRow();

                        // The block is split around the number: 00000100–00000199 with FS 100 and
                        // number 150 becomes 00000100–00000149 (FS 50) plus 00000151–00000199 (FS
                        // 49). Both new bounds are padded to eight digits.
                        dr1.ItemArray = dr.ItemArray;
                        //存被剪断的前一部分
                        dr["FPZH"] = (FPHM - 1).ToString("D8");
                        dr["FS"] = Convert.ToInt32(dr["FPZH"]) - Convert.ToInt32(dr["FPQH"]) + 1;
                        //存被剪断的后一部分
                        dr1["FPQH"] = (FPHM + 1).ToString("D8");
                        dr1["FS"] = Convert.ToInt32(dr1["FPZH"]) - Convert.ToInt32(dr1["FPQH"]) + 1;
                        dsFPKC.Tables[0].Rows.Add(dr1);
                        return;
                    }
                }
            }
        }
        #region 检验界面
        private bool CheckValid()
        {
            // Pre-issue checks, each showing a message on failure: CA certificate, duplicate
            // number, number in stock, pending uploads and identifier characters. Reversals stop
            // after the operator and reason checks. Other modes go on to field, item, amount and
            // server checks.
            try
            {
                // With CA enabled, a hidden ActiveX control is added to the form and unlocked with
                // CA_PWD. Two certificate values are compared with CA_NSRSBH and CA_KPDID, and the
                // control is removed and disposed on each return path. Any exception is reported
                // as a missing CA driver.
                if (EnterpriseInfo.CurrentCABZ.Equals("Y"))
                {
                    //CA验证
                    AxCMSCOMLib.AxCMSCOM axCMSCOM = new AxCMSCOMLib.AxCMSCOM();
                    axCMSCOM.BeginInit();
                    Controls.Add(axCMSCOM);
                    axCMSCOM.Visible = false;
                    axCMSCOM.EndInit();

                    if (axCMSCOM.SetPasswd("P11", FPManage.CA_PWD, 1))
                    {
                        string str = axCMSCOM.GetCertEx(2);
                        string NSRSBH = axCMSCOM.GetCertInfo(str, 3005, "");
                        string KPDID = axCMSCOM.GetCertInfo(str, 3003, "");
                        axCMSCOM.ClearPasswd();
                        if (!NSRSBH.Equals(FPManage.CA_NSRSBH) || !KPDID.Equals(FPManage.CA_KPDID))
                        {
                            MessageBox.Show("CA证书信息不匹配！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            this.Controls.Remove(axCMSCOM);
                            axCMSCOM.Dispose();
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("CA验证密码错误！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.Controls.Remove(axCMSCOM);
                        axCMSCOM.Dispose();
                        return false;
                    }
                    this.Controls.Remove(axCMSCOM);
                    axCMSCOM.Dispose();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("CA验证错误，请确认是否正确安装了CA驱动！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            string ErrorCode = "";
            string ErrorMsg = "";
            string FP_DM = this.htb.Contains("FP_DM") ? this.htb["FP_DM"].ToString() : string.Empty; //用户界面上的发票代码
            string FPHM = this.htb.Contains("FPHM") ? this.htb["FPHM"].ToString() : string.Empty;     //用户界面上的发票号码
            List<string> args = new List<string>();
            args.Add(FP_DM);
            args.Add(FPHM);
            args.Add(swjglx);
            // args is prepared here for the WP42 server check at the end of the method.
            args.Add("N");
            int result = 0;
            // Without an FP_DM key the machine-printed pair JD_DM and JDFPHM is checked. A
            // non-zero FindFP result means the number was already issued.
            if (this.htb.Contains("FP_DM"))
            {
                result = FPManage.FindFP(this.htb["FP_DM"].ToString(), this.htb["FPHM"].ToString());
            }
            else
            {
                result = FPManage.FindFP(this.htb["JD_DM"].ToString(), this.htb["JDFPHM"].ToString());
            }
            if (result != 0)
            {
                MessageBox.Show("此发票已经开具,不能再次开具！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // Stock membership is checked only when the form has FP_DM.
            if (this.htb.Contains("FP_DM"))
            {
                if (!FPManage.IsExist(this.htb["FP_DM"].ToString(), this.htb["FPHM"].ToString(), fpzl_dm))
                {
                    MessageBox.Show("此发票不在本地库存中，请重新输入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }

            // Outside emergency mode, any row with SCZT=0 must be uploaded through SclxFPS before
            // issuing, and issuing stops if that upload fails.
            if ("N".Equals(FPManage.GetYJMSBZ()))   //非应急模式
            {
                DataSet ds = FPManage.Query("select COUNT(*) FROM IEDP_FP_KJXX where SCZT=0");
                int datacount = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                if (datacount > 0)
                {
                    MessageBox.Show("您为在线开具用户，上次发票开具信息未正常上传，必须先上传，才能正常开具发票！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    if (!FPManage.SclxFPS())
                    {
                        return false;
                    }
                }
            }

            // Identifier fields must use single-byte characters: the character count must equal
            // the byte count in the system's default ANSI encoding. Under a double-byte code page,
            // 12AB passes (4 characters, 4 bytes) and full-width １２ fails (2 characters, 4 bytes).
            if (htb.Contains("SPF_SBH"))
            {
                string SPF_SBH = htb["SPF_SBH"].ToString();
                if (!String.IsNullOrEmpty(SPF_SBH))
                {
                    if (SPF_SBH.Length != Encoding.Default.GetByteCount(SPF_SBH))
                    {
                        MessageBox.Show("受票方识别号不能为中文或者全角状态下的数字！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            if (htb.Contains("FKF_SFSB"))
            {
                string FKF_SFSB = htb["FKF_SFSB"].ToString();
                if (!String.IsNullOrEmpty(FKF_SFSB))
                {
                    if (FKF_SFSB.Length != Encoding.Default.GetByteCount(FKF_SFSB))
                    {
                        MessageBox.Show("受票方识别号不能为中文或者全角状态下的数字！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            if (htb.Contains("GHDW_SBH"))
            {
                string GHDW_SBH = htb["GHDW_SBH"].ToString();
                if (!String.IsNullOrEmpty(GHDW_SBH))
                {
                    if (GHDW_SBH.Length != Encoding.Default.GetByteCount(GHDW_SBH))
                    {
                        MessageBox.Show("受票方识别号不能为中文或者全角状态下的数字！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            // Reversals need only an operator and a reason; every later check, the server check
            // included, is skipped for them.
            if (this.type == FPBillType.ChongZhang)
            {
                string kpr = this.htb.Contains("KPR") ? this.htb["KPR"].ToString() : string.Empty;
                if (String.IsNullOrEmpty(kpr))
                {
                    MessageBox.Show("请输入开票人！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (String.IsNullOrEmpty(this.cmbCZYY.Text.Trim()))
                {
                    MessageBox.Show("请填写冲账原因！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                return true;
            }
            else
            {
                //校验页面所开具内容
                string version = this.fpKJControl.Version;
                if (!String.IsNullOrEmpty(version))
                {
                    Dictionary<Control, string> hashValidate = this.fpKJControl.ValidateData();
                    if (hashValidate.Count > 0)
                    {
                        foreach (KeyValuePair<Control, string> kv in hashValidate)
                        {
                            Control invalidCtrl = kv.Key;
                            invalidCtrl.Focus();
                            string error_message = kv.Value;
                            MessageBox.Show(error_message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    // In this branch, empty header values are allowed, and non-empty NUMBER-typed
                    // ones must parse as decimal.
                    for (int i = 0; i < this.pmList.Count; i++)
                    {
                        string dm = this.pmList[i];
                        if (this.htb.Contains(dm))
                        {
                            string valuehtb = this.htb[dm].ToString().Trim();
                            string strCName = FPManage.GetPmCtrName(dm);
                            if (!String.IsNullOrEmpty(valuehtb))
                            {
                                string constraint = FPManage.PmMatch(dm);
                                if (constraint.StartsWith("NUMBER"))
                                {
                                    if (!(type == FPBillType.ChongZhang))
                                    {
                                        decimal num;
                                        try
                                        {
                                            num = Decimal.Parse(valuehtb);
                                        }
                                        catch
                                        {
                                            String errorinfo = "“" + strCName + "”的值【" + valuehtb + "】录入不合法,请正确输入数值类型！";
                                            MessageBox.Show(errorinfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    /********项目信息校验*******/
                    if (htb.Contains("XMMXs"))
                    {
                        List<Hashtable> XMMXs = (List<Hashtable>)htb["XMMXs"];
                        // btnKJ_Click removed blank rows, so an all-blank grid arrives here as an
                        // empty list and is refused.
                        if (XMMXs.Count == 0)
                        {
                            MessageBox.Show("项目信息不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }

                        // Each row's GCMC or MC value goes to temp_gmb.MC and its GCBH or BH value
                        // to temp_gmb.BH. Distinct pairs are found with List.Contains, so this
                        // depends on how GCMC_BH defines equality. More than one pair is refused.
                        List<GCMC_BH> GCMC_BH = new List<GCMC_BH>();
                        for (int i = 0; i < XMMXs.Count; i++)        //遍历文本记录
                        {
                            GCMC_BH temp_gmb = new GCMC_BH();
                            for (int j = 0; j < this.gridList.Count; j++)   //遍历所有的列
                            {
                                string m_dm = gridList[j];
                                string strCName = FPManage.GetGridCtrName(m_dm);
                                if (XMMXs[i].Contains(m_dm))
                                {
                                    String HTBvalue = XMMXs[i][m_dm].ToString().Trim();
                                    if (!String.IsNullOrEmpty(HTBvalue))
                                    {
                                        string constraint = FPManage.GridMatch(m_dm);
                                        if (constraint.StartsWith("NUMBER"))
                                        {
                                            if (!(type == FPBillType.ChongZhang))
                                            {
                                                decimal num;
                                                try
                                                {
                                                    num = Decimal.Parse(XMMXs[i][m_dm].ToString());
                                                }
                                                catch
                                                {
                                                    String errorinfo = "“" + strCName + "”的值:【" + XMMXs[i][m_dm].ToString() + "】录入不合法,请正确输入数值类型！";
                                                    MessageBox.Show(errorinfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                    if (m_dm.Equals("GCMC") || m_dm.Equals("MC"))
                                    {
                                        temp_gmb.MC = XMMXs[i][m_dm].ToString().Trim();
                                    }
                                    if (m_dm.Equals("GCBH") || m_dm.Equals("BH"))
                                    {
                                        temp_gmb.BH = XMMXs[i][m_dm].ToString().Trim();
                                    }
                                }
                            }
                            if ((XMMXs[i].Contains("MC") && XMMXs[i].Contains("BH")) || (XMMXs[i].Contains("GCMC") && XMMXs[i].Contains("GCBH")))//找到一行都有XM,BH
                            {
                                if (!GCMC_BH.Contains(temp_gmb))//判断，若之前遇到过此项目，不会重复添加
                                {
                                    GCMC_BH.Add(temp_gmb);
                                }
                            }
                        }
                        //项目名称或项目编号不一致
                        if (GCMC_BH.Count > 1)
                        {
                            MessageBox.Show("项目名称或项目编号不一致！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        else if (GCMC_BH.Count == 1) //判断项目名称和项目编号待验证
                        {
                            // A single pair is checked against the database: GCMC templates
                            // through GetJAXM_Exact, and MC templates through GetFDCbyBH and then,
                            // row by row, against GetFdcView.
                            GCMC_BH gb = GCMC_BH[0];
                            Hashtable t_InHtb = XMMXs[0];
                            if (t_InHtb.Contains("GCMC") && t_InHtb.Contains("GCBH"))
                            {
                                DataSet ds = FPManage.GetJAXM_Exact(gb.BH, gb.MC);
                                if (ds == null || ds.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目信息不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                            }
                            else if (t_InHtb.Contains("MC") && t_InHtb.Contains("BH"))
                            {
                                DataSet ds = FPManage.GetFDCbyBH(gb.BH);
                                if (ds == null || ds.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目信息不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                                //通过 项目编号，项目名称，楼牌号，建筑面积 四者来查询项目信息是否存在
                                DataSet dsView = FPManage.GetFdcView(gb.BH);
                                if (dsView == null || dsView.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目下不存在可开票的信息！请确认是否已同步该项目下最新细化或附属房信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                                for (int i = 0; i < XMMXs.Count; i++)
                                {
                                    if (XMMXs[i].Contains("MC") && XMMXs[i].Contains("BH") && XMMXs[i].Contains("LPH") && XMMXs[i].Contains("JZMJ"))
                                    {
                                        DataTable dataView = dsView.Tables[0];
                                        decimal jzmj;
                                        // Filter example: BH A1, MC X, LPH 3-101 and JZMJ 89.5
                                        // give FDC_XMBH='A1' AND FDC_XMMC='X' AND LPH='3-101' AND
                                        // MJ=89.5. The area is written with the invariant culture,
                                        // so the decimal point is always a dot. An area that does
                                        // not parse counts as no match.
                                        int count = !Decimal.TryParse(XMMXs[i]["JZMJ"].ToString().Trim(), out jzmj) ? 0 : dataView.Select("FDC_XMBH='" + EscapeSql(XMMXs[i]["BH"].ToString().Trim()) + "' AND FDC_XMMC='"
                                            + EscapeSql(XMMXs[i]["MC"].ToString().Trim()) + "' AND LPH='" + EscapeSql(XMMXs[i]["LPH"].ToString().Trim())
                                            + "' AND MJ=" + jzmj.ToString(System.Globalization.CultureInfo.InvariantCulture) + "").Length;
                                        if (count == 0)
                                        {
                                            MessageBox.Show("不存在项目编号 " + XMMXs[i]["BH"].ToString().Trim() + ",项目名称 "
                                                        + XMMXs[i]["MC"].ToString().Trim() + "，楼牌号 " + XMMXs[i]["LPH"].ToString().Trim()
                                                        + "，建筑面积 " + XMMXs[i]["JZMJ"].ToString().Trim() + " 的项目信息！"
                                                        , "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    /*****判断行业分类代码与行业分类名称是否对应******/
                    for (int i = 0; i < this.pmList.Count; i++)
                    {
                        // Template without a version: every header value is required except the
                        // keys skipped below.
                        string dm = this.pmList[i];
                        if (this.htb.Contains(dm))
                        {
                            string valuehtb = this.htb[dm].ToString().Trim();
                            string strCName = FPManage.GetPmCtrName(dm);
                            if (String.IsNullOrEmpty(valuehtb))
                            {
                                if (dm.Equals("BZ"))
                                {
                                    continue;
                                }
                                if (dm.Equals("SPF_SBH"))
                                {
                                    continue;
                                }
                                if (dm.Equals("ZDYXM_1"))
                                {
                                    continue;
                                }
                                if (dm.Equals("ZDYXM_2"))
                                {
                                    continue;
                                }
                                if (dm.Equals("ZDYXM_3"))
                                {
                                    continue;
                                }
                                if (dm.Equals("ZDYXM_4"))
                                {
                                    continue;
                                }
                                if (dm.Equals("ZDYXM_5"))
                                {
                                    continue;
                                }
                                if (dm.Equals("SKM"))
                                {
                                    continue;
                                }
                                if (dm.Equals("JQDM"))
                                {
                                    continue;
                                }
                                if (dm.Equals("JD_DM"))
                                {
                                    continue;
                                }
                                if (dm.Equals("JDFPHM"))
                                {
                                    continue;
                                }
                                if (dm.Equals("CXH"))
                                {
                                    continue;
                                }
                                if (dm.Equals("XTQYMC"))
                                {
                                    continue;
                                }
                                string tips = strCName + "不能为空！";
                                MessageBox.Show(tips, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return false;
                            }
                            string constraint = FPManage.PmMatch(dm);
                            if (constraint.StartsWith("NUMBER"))
                            {
                                if (!(type == FPBillType.ChongZhang))
                                {
                                    decimal num;
                                    try
                                    {
                                        num = Decimal.Parse(valuehtb);
                                    }
                                    catch
                                    {
                                        String errorinfo = "“" + strCName + "”的值【" + valuehtb + "】录入不合法,请正确输入数值类型！";
                                        MessageBox.Show(errorinfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        return false;
                                    }
                                }
                            }
                            else if (constraint.StartsWith("VARCHAR"))
                            {
                                // VARCHAR(n) takes n from between the brackets, so VARCHAR(100)
                                // allows 100 characters, counted as .NET characters. HYFL_DM is
                                // exempt from the length check.
                                int tempPost1 = constraint.IndexOf('(') + 1;
                                int tempPost2 = constraint.IndexOf(')');
                                //静态头部支持varchar(100),varchar(200)
                                int maxlength = int.Parse(constraint.Substring(tempPost1, tempPost2 - tempPost1));
                                int strlength = valuehtb.Length;
                                if (strlength > maxlength)
                                {
                                    if (dm.Equals("HYFL_DM")) continue;//获取到的行业分类大于指定长度时不校验
                                    MessageBox.Show("“" + strCName + "”的值【" + valuehtb + "】录入长度超过最大长度【" + maxlength + "】位,请重新输入！"
                                                    , "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                            }
                        }
                    }
                    /********项目信息校验*******/
                    if (htb.Contains("XMMXs"))
                    {
                        List<Hashtable> XMMXs = (List<Hashtable>)htb["XMMXs"];
                        if (XMMXs.Count == 0)
                        {
                            MessageBox.Show("项目信息不能为空！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }

                        List<GCMC_BH> GCMC_BH = new List<GCMC_BH>();
                        for (int i = 0; i < XMMXs.Count; i++)        //遍历文本记录
                        {
                            GCMC_BH temp_gmb = new GCMC_BH();
                            for (int j = 0; j < this.gridList.Count; j++)   //遍历所有的列
                            {
                                string m_dm = gridList[j];
                                string strCName = FPManage.GetGridCtrName(m_dm);
                                if (XMMXs[i].Contains(m_dm))
                                {
                                    String HTBvalue = XMMXs[i][m_dm].ToString().Trim();
                                    // Empty cells are allowed only for ZK, SL, DJ, GGXH and
                                    // ZDYCOL_1 to ZDYCOL_5.
                                    if (String.IsNullOrEmpty(HTBvalue))//注意，必输项一定要判断内容
                                    {
                                        if (m_dm.Equals("ZK"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("SL"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("DJ"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("ZDYCOL_1"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("ZDYCOL_2"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("ZDYCOL_3"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("ZDYCOL_4"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("ZDYCOL_5"))
                                        {
                                            continue;
                                        }
                                        if (m_dm.Equals("GGXH"))
                                        {
                                            continue;
                                        }
                                        string tips = strCName + "不能为空！";
                                        MessageBox.Show(tips, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        return false;
                                    }
                                    string constraint = FPManage.GridMatch(m_dm);
                                    if (constraint.StartsWith("NUMBER"))
                                    {
                                        if (!(type == FPBillType.ChongZhang))
                                        {
                                            decimal num;
                                            try
                                            {
                                                num = Decimal.Parse(XMMXs[i][m_dm].ToString());
                                            }
                                            catch
                                            {
                                                String errorinfo = "“" + strCName + "”的值:【" + XMMXs[i][m_dm].ToString() + "】录入不合法,请正确输入数值类型！";
                                                MessageBox.Show(errorinfo, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                return false;
                                            }
                                        }
                                    }
                                    else if (constraint.StartsWith("VARCHAR"))
                                    {
                                        if (!(type == FPBillType.ChongZhang))
                                        {
                                            int tempPost1 = constraint.IndexOf('(') + 1;
                                            int tempPost2 = constraint.IndexOf(')');
                                            //静态头部支持varchar(100),varchar(200)
                                            int maxlength = int.Parse(constraint.Substring(tempPost1, tempPost2 - tempPost1));
                                            int strlength = XMMXs[i][m_dm].ToString().Length;
                                            if (strlength > maxlength)
                                            {
                                                MessageBox.Show("“" + strCName + "”的值【" + XMMXs[i][m_dm].ToString() + "】录入长度超过最大长度【" + maxlength + "】位,请重新输入！"
                                                                , "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                return false;
                                            }
                                        }
                                    }
                                    //项目信息验证
                                    if (m_dm.Equals("JE"))
                                    {
                                        // For new invoices every JE must be above zero; other
                                        // modes accept any value.
                                        decimal cell_je = Convert.ToDecimal(XMMXs[i]["JE"].ToString());
                                        if (type == FPBillType.NEW && cell_je <= 0)
                                        {
                                            MessageBox.Show("发票金额必须大于零！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                    }
                                    if (m_dm.Equals("GCMC") || m_dm.Equals("MC"))
                                    {
                                        temp_gmb.MC = XMMXs[i][m_dm].ToString().Trim();
                                    }
                                    if (m_dm.Equals("GCBH") || m_dm.Equals("BH"))
                                    {
                                        temp_gmb.BH = XMMXs[i][m_dm].ToString().Trim();
                                    }
                                }
                            }
                            if ((XMMXs[i].Contains("MC") && XMMXs[i].Contains("BH")) || (XMMXs[i].Contains("GCMC") && XMMXs[i].Contains("GCBH")))//找到一行都有XM,BH
                            {
                                if (!GCMC_BH.Contains(temp_gmb))//判断，若之前遇到过此项目，不会重复添加
                                {
                                    GCMC_BH.Add(temp_gmb);
                                }
                            }
                        }
                        //项目名称或项目编号不一致
                        if (GCMC_BH.Count > 1)
                        {
                            MessageBox.Show("项目名称或项目编号不一致！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        else if (GCMC_BH.Count == 1) //判断项目名称和项目编号待验证
                        {
                            GCMC_BH gb = GCMC_BH[0];
                            Hashtable t_InHtb = XMMXs[0];
                            if (t_InHtb.Contains("GCMC") && t_InHtb.Contains("GCBH"))
                            {
                                DataSet ds = FPManage.GetJAXM_Exact(gb.BH, gb.MC);
                                if (ds == null || ds.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目信息不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                            }
                            else if (t_InHtb.Contains("MC") && t_InHtb.Contains("BH"))
                            {
                                DataSet ds = FPManage.GetFDCbyBH(gb.BH);
                                if (ds == null || ds.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目信息不存在！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                                //通过 项目编号，项目名称，楼牌号，建筑面积 四者来查询项目信息是否存在
                                DataSet dsView = FPManage.GetFdcView(gb.BH);
                                if (dsView == null || dsView.Tables[0].Rows.Count == 0)
                                {
                                    MessageBox.Show("该项目下不存在可开票的信息！请确认是否已同步该项目下最新细化或附属房信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                                for (int i = 0; i < XMMXs.Count; i++)
                                {
                                    if (XMMXs[i].Contains("MC") && XMMXs[i].Contains("BH") && XMMXs[i].Contains("LPH") && XMMXs[i].Contains("JZMJ"))
                                    {
                                        DataTable dataView = dsView.Tables[0];
                                        decimal jzmj;
                                        int count = !Decimal.TryParse(XMMXs[i]["JZMJ"].ToString().Trim(), out jzmj) ? 0 : dataView.Select("FDC_XMBH='" + EscapeSql(XMMXs[i]["BH"].ToString().Trim()) + "' AND FDC_XMMC='"
                                            + EscapeSql(XMMXs[i]["MC"].ToString().Trim()) + "' AND LPH='" + EscapeSql(XMMXs[i]["LPH"].ToString().Trim())
                                            + "' AND MJ=" + jzmj.ToString(System.Globalization.CultureInfo.InvariantCulture) + "").Length;
                                        if (count == 0)
                                        {
                                            MessageBox.Show("不存在项目编号 " + XMMXs[i]["BH"].ToString().Trim() + ",项目名称 "
                                                        + XMMXs[i]["MC"].ToString().Trim() + "，楼牌号 " + XMMXs[i]["LPH"].ToString().Trim()
                                                        + "，建筑面积 " + XMMXs[i]["JZMJ"].ToString().Trim() + " 的项目信息！"
                                                        , "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }//end [项目编号/名称的校验]
                    }
                }

                if (this.htb.Contains("HYFL_DM"))
                {
                    // HYFL_DM holds the industry name that InitForm put there, and it must map
                    // back to a code through GetHydmByHymc.
                    string valuehyfldm = this.htb["HYFL_DM"].ToString();
                    string hyfldm = FPManage.GetHydmByHymc(valuehyfldm);
                    if (String.IsNullOrEmpty(hyfldm))
                    {
                        MessageBox.Show("“行业分类”的值【" + valuehyfldm + "】录入不合法！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                }

                //扫描开票内容，校验内容是否含有不合法字符
                IDictionaryEnumerator CheckValid_IDE = this.htb.GetEnumerator();
                // Every header value and every item cell is scanned for the ASCII characters &, <
                // and >. InitForm turns &lt;, &gt; and &amp; back into these characters when it
                // loads stored records.
                while (CheckValid_IDE.MoveNext())
                {
                    string key_temp = CheckValid_IDE.Key.ToString();
                    if (!key_temp.Equals("XMMXs"))//判断是否为项目信息
                    {
                        string value_temp = CheckValid_IDE.Value.ToString();
                        if (value_temp.IndexOf('&') > -1 || value_temp.IndexOf('<') > -1 || value_temp.IndexOf('>') > -1)
                        {
                            MessageBox.Show("开具内容不能录入英语状态下的“&”、“<”和“>”特殊字符！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    else
                    {
                        List<Hashtable> temp = (List<Hashtable>)CheckValid_IDE.Value;
                        for (int i = 0; i < temp.Count; i++)
                        {
                            Hashtable InHashtable = (Hashtable)temp[i];
                            IDictionaryEnumerator InHashtable_IDE = InHashtable.GetEnumerator();
                            while (InHashtable_IDE.MoveNext())
                            {
                                string value_temp = InHashtable_IDE.Value.ToString();
                                if (value_temp.IndexOf('&') > -1 || value_temp.IndexOf('<') > -1 || value_temp.IndexOf('>') > -1)
                                {
                                    MessageBox.Show("开具内容不能录入英语状态下的“&”、“<”和“>”特殊字符！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return false;
                                }
                            }
                        }
                    }

                }

                // The total is HJJE_XX, or the decoded HJJE_DX when the figure is empty or zero.
                // When kjzdje is non-zero the total must be above 0 and at most kjzdje: with
                // 10000, a total of 10000.00 passes while 10000.01 and 0 fail.
                string JE = this.htb.ContainsKey("HJJE_XX") ? this.htb["HJJE_XX"].ToString() : string.Empty;
                if (String.IsNullOrEmpty(JE)) JE = "0";
                decimal yzje = 0;
                try
                {
                    yzje = Convert.ToDecimal(JE);
                    if (yzje == 0) yzje = Convert.ToDecimal(DecimalToUpper.DecodeMoneyCn(this.htb.Contains("HJJE_DX") ? this.htb["HJJE_DX"].ToString() : "零"));
                }
                catch
                {
                    MessageBox.Show("合计金额小写单元格录入不合法，请重新录入！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (kjzdje != 0)
                {
                    if (yzje > this.kjzdje)
                    {
                        MessageBox.Show("发票总金额不能大于可开具的最大金额！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (yzje <= 0)
                    {
                        MessageBox.Show("发票总金额不能小于等于零！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }

                string requestdata = "";
                // WP42 server check with code, number, SWJGLX and N. A reply must report success,
                // and no reply falls back to local rules. If the pack itself cannot be built, the
                // check passes.
                byte[] res = OrgPackService.OrgPackSrv.BuiTirPack("WP42", out requestdata, args);
                if (res != null)
                {
                    byte[] tmp_requestdata = HttpNetProvider.SyncNetPost(res);
                    if (tmp_requestdata != null)
                    {
                        bool success = OrgPackService.OrgPackSrv.ProceByReturnTirPack(tmp_requestdata, out ErrorCode, out ErrorMsg);
                        if (!success)
                        {
                            MessageBox.Show(ErrorMsg, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    else
                    {
                        // No reply: when CheckTYBZ is true, issuing is blocked.
                        if (FPManage.CheckTYBZ())
                        {
                            MessageBox.Show("发票开具已停用,请到税务局启用发票开具！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        else
                        {
                            #region  加开具验证，防止超开具
                            DataSet dsLxkj = FPManage.GetLxkjXx();
                            if (dsLxkj.Tables[0].Rows.Count > 0)
                            {
                                string lxkjBz = dsLxkj.Tables[0].Rows[0]["SFLXKJ"].ToString();
                                if (lxkjBz.Equals("Y"))
                                {
                                    // Offline limits apply when offline issuing is allowed but the
                                    // session is online. The new total plus the HJJE of the
                                    // GetkjXx rows must not exceed LXKJDYZGJE, and the row count
                                    // plus one must not exceed LXKJZDFS. A limit of 10 with 10
                                    // rows blocks; a limit of 5000 with 4800 issued and a new 300
                                    // blocks. Empty limits count as 0.
                                    if (EnterpriseInfo.CurrentLXKJBZ.Equals("N")) //当前为网络开票模式(网络变离线开具时)
                                    {
                                        int zdfs = int.Parse(String.IsNullOrEmpty(dsLxkj.Tables[0].Rows[0]["LXKJZDFS"].ToString()) ? "0" : dsLxkj.Tables[0].Rows[0]["LXKJZDFS"].ToString());
                                        decimal dyzgje = Convert.ToDecimal(String.IsNullOrEmpty(dsLxkj.Tables[0].Rows[0]["LXKJDYZGJE"].ToString()) ? "0" : dsLxkj.Tables[0].Rows[0]["LXKJDYZGJE"].ToString());
                                        DataSet dskj = FPManage.GetkjXx();
                                        int rows = dskj.Tables[0].Rows.Count;
                                        decimal je = yzje;
                                        for (int i = 0; i < rows; i++)
                                        {
                                            je += Convert.ToDecimal(String.IsNullOrEmpty(dskj.Tables[0].Rows[i]["HJJE"].ToString()) ? "0" : dskj.Tables[0].Rows[i]["HJJE"].ToString());
                                        }

                                        if (je > dyzgje)
                                        {
                                            MessageBox.Show("发票开具失败：离线开具单月最高开具金额已超过税务局核定单月最大金额【" + dyzgje + "】!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                        if ((rows + 1) > zdfs)
                                        {
                                            MessageBox.Show("发票开具失败：离线开具份数已超过税务局核定最大开具份数【" + zdfs + "】!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            return false;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        /// <summary>
        /// 生成转换器参数集
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="dataSets"></param>
        /// <param name="tableNames"></param>
        private void GenerateSetArray(Hashtable ht, out DataSet[] dataSets, out string[] tableNames)
        {
            // Copies the Hashtable into two parallel arrays in enumeration order, so table name i
            // matches DataSet i.
            dataSets = new DataSet[ht.Count];
            tableNames = new string[ht.Count];
            System.Collections.IDictionaryEnumerator enumer = ht.GetEnumerator();
            int i = 0;
            while (enumer.MoveNext())
            {
                tableNames[i] = (string)enumer.Key;
                dataSets[i] = (DataSet)enumer.Value;
                i++;
            }
        }

        /// <summary>
        /// 保存发票信息时发生不Commit事务,删除已经成功事务的操作
        /// </summary>
        public void FallBack()
        {
            // Undoes a local save: deletes the rows for fpkpID from the four invoice tables and
            // writes back the stock from Merge. Everything goes to UpdateDataComplix in one list,
            // with IEDP_FP_KC named as the table the DataSet updates.
            DataProviderService dps = Singleton<DataProviderService>.Instance;
            string[] sqlList = new string[4];
            sqlList[0] = "delete from IEDP_FP_KJXX where KPID='" + EscapeSql(this.fpkpID) + "'";
            sqlList[1] = "delete from IEDP_FP_KJXX_KZ where KPID='" + EscapeSql(this.fpkpID) + "'";
            sqlList[2] = "delete from IEDP_FP_KJXX_MB where KPID='" + EscapeSql(this.fpkpID) + "'";
            sqlList[3] = "delete from IEDP_FP_KJXX_XM where KPID='" + EscapeSql(this.fpkpID) + "'";
            // Merge reads htb, so FallBack depends on htb still holding the failed invoice's code
            // and number.
            DataSet ds = Merge();
            List<object> param = new List<object>();
            param.Add(sqlList[0]);
            param.Add(sqlList[1]);
            param.Add(sqlList[2]);
            param.Add(sqlList[3]);
            param.Add(ds);
            dps.UpdateDataComplix(param, new string[] { "IEDP_FP_KC" });
        }

        /// <summary>
        /// 合并库存，即将剪断的发票块合并
        /// </summary>
        /// <returns></returns>
        private DataSet Merge()
        {
            // Returns the issued number to the stock DataSet. The number comes from FPHM, or
            // JDFPHM when there is no FP_DM key, and must parse as int. It joins a block of the
            // same code and kind that starts right after it or ends right before it; otherwise a
            // new one-number block is added.
            DataProviderService dps = Singleton<DataProviderService>.Instance;

            //获得发票库存
            string sql = "select * from IEDP_FP_KC where nsrdzdah='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH) + "' and KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID) + "'  ";
            DataSet ds = dps.QueryData(sql);

            string fs = string.Empty;
            string new_qh = string.Empty;
            string new_zh = string.Empty;
            string fpdm = string.Empty;
            string fpzl = string.Empty;
            string qh = string.Empty;
            string zh = string.Empty;
            string sqlzl = string.Empty;
            string sqldm = string.Empty;
            int rows = ds.Tables[0].Rows.Count;
            // A new block for a number that fits nowhere gets FS 1 and the number as both start
            // and end.
            fs = "1";
            string tmp_FP_DM = String.Empty;
            string tmp_FPHM = String.Empty;
            if (htb.Contains("FP_DM"))
            {
                tmp_FP_DM = htb["FP_DM"].ToString();
                tmp_FPHM = htb.Contains("FPHM") ? htb["FPHM"].ToString() : string.Empty;
            }
            else
            {
                tmp_FP_DM = htb.Contains("JD_DM") ? htb["JD_DM"].ToString() : string.Empty;
                tmp_FPHM = htb.Contains("JDFPHM") ? htb["JDFPHM"].ToString() : string.Empty;
            }
            fpzl = this.fpzl_dm;
            fpdm = tmp_FP_DM;
            new_qh = tmp_FPHM;
            new_zh = tmp_FPHM;
            if (rows > 0)
            {
                bool merged = false;
                for (int i = 0; i < rows; i++)
                {
                    sqlzl = ds.Tables[0].Rows[i]["FPZL_DM"].ToString().Trim();
                    sqldm = ds.Tables[0].Rows[i]["FP_DM"].ToString().Trim();
                    qh = ds.Tables[0].Rows[i]["FPQH"].ToString().Trim();
                    zh = ds.Tables[0].Rows[i]["FPZH"].ToString().Trim();
                    if (sqldm.Equals(fpdm) && sqlzl.Equals(fpzl))
                    {
                        // Example: block 0151–0199 and number 0150 become 0150–0199 with FS 50,
                        // and block 0100–0149 with number 0150 becomes 0100–0150 with FS 51. Only
                        // one neighbour is extended, so a number between two blocks leaves them as
                        // two blocks.
                        if (Int32.Parse(new_zh) + 1 == Int32.Parse(qh))
                        {
                            ds.Tables[0].Rows[i]["FPQH"] = new_qh;
                            ds.Tables[0].Rows[i]["FS"] = Int32.Parse(zh) - Int32.Parse(new_qh) + 1;
                            merged = true;
                            break;
                        }
                        else if (Int32.Parse(zh) + 1 == Int32.Parse(new_qh))
                        {
                            ds.Tables[0].Rows[i]["FPZH"] = new_zh;
                            ds.Tables[0].Rows[i]["FS"] = Int32.Parse(new_zh) - Int32.Parse(qh) + 1;
                            merged = true;
                            break;
                        }
                    }
                }
                if (!merged)
                {
                    DataRow newdr = ds.Tables[0].NewRow();
                    newdr["NSRDZDAH"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH;
                    newdr["FPZL_DM"] = fpzl;
                    newdr["FP_DM"] = fpdm;
                    newdr["FS"] = fs;
                    newdr["FPQH"] = new_qh;
                    newdr["FPZH"] = new_zh;
                    newdr["KPDID"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID;
                    ds.Tables[0].Rows.Add(newdr);
                }
                return ds;
            }
            else
            {
                // With no stock rows at all, the number becomes the only block.
                DataRow newdr = ds.Tables[0].NewRow();
                newdr["NSRDZDAH"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH;
                newdr["FPZL_DM"] = fpzl;
                newdr["FP_DM"] = fpdm;
                newdr["FS"] = fs;
                newdr["FPQH"] = new_qh;
                newdr["FPZH"] = new_zh;
                newdr["KPDID"] = PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKPDID;
                ds.Tables[0].Rows.Add(newdr);
                return ds;
            }
        }

        private void btnCon_Click(object sender, EventArgs e)
        {
            // Continue issuing: the same upload-deadline check as InitForm, then the content
            // control is rebuilt and FPKJ_Load runs again, keeping the zoom text.
            string oldtime = FPManage.GetWSCFPZXRQ();
            DateTime servertime = TimerSrv.GetServerTime();
            DateTime curdate = servertime == DateTime.MinValue ? DateTime.Now : servertime;

            if (!oldtime.Equals("") && !String.IsNullOrEmpty(oldtime))
            {
                int num = FPManage.GetHDSCTS();//获取核定上传天数

                if ((curdate - DateTime.Parse(oldtime)).Days > num)//如果超过核定天数，不允许开具新发票，需要先上传发票
                {
                    if (MessageBox.Show("发票离线开具天数已超过税务局核定最大上传天数【" + num + "】，请先进行发票上传再进行发票开具！" + "\r\n是否上传已开发票？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        if (EnterpriseInfo.CurrentLXKJBZ.Equals("Y"))
                        {
                            MessageBox.Show("当前为离线模式，“上传已开发票”功能不可使用！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        if (!NetTest())
                        {
                            MessageBox.Show("服务已中断，请稍候再进行上传已开发票", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        if (NetTest())
                        {
                            bool scbz = false;
                            string scsxdm = FPManage.GetSCSXDM();
                            if (scsxdm.Equals("01"))
                            {
                                scbz = FPManage.SclxFPS();
                            }
                        }


                    }
                    return;
                }
            }
            //重置界面.
            string cbm = comboBoxEdit1.Text;
            // The old control is removed and disposed before a new one is created. FPKJ_Load then
            // re-reads the template and attaches every handler to the new controls.
            this.pnlContent.Controls.Remove(fpKJControl);
            this.fpKJControl.Dispose();
            this.fpKJControl = null;
            GC.Collect();
            this.fpKJControl = new FPKJControl();
            this.FPKJ_Load(null, null);            
            this.btnKJ.Enabled = true;
            this.btnPreview.Enabled = false;
            this.btnHWXX.Visible = false;
            this.btnPrint.Enabled = false;
            if (this.type == FPBillType.NEW)
            {
                this.btnHM.Visible = true;
                this.btnSZSPF.Visible = true;
                this.btnCanHM.Visible = true;
            }
            this.btnPrintSet.Visible = false;
            this.btnHM.Visible = false;
            this.btnCanHM.Visible = false;
            // Puts back the zoom text that FPKJ_Load reset to 100%.
            this.comboBoxEdit1.Text = cbm;
        }


        #region 打印相关

        /// <summary>
        /// 打印预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Draws the current values into a Bitmap and shows it in PrintMap; nothing is saved or
            // sent.
            Hashtable ht = this.fpKJControl.GetFpD();
            Bitmap img = this.fpKJControl.BuildPrintOut(ht);
            PrintMap pd = new PrintMap(img, img.Width, img.Height);
            pd.ShowDialog();
        }


        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints the current invoice after checking the print components and asking for
            // confirmation, and optionally lets the user pick a printer. When parameter 50007 is Y
            // and GetFPDYZT is true for the record, a WP28 pack is sent or stored before printing.
            // Otherwise it prints and marks the record printed with UpdataDYZT.
            string temp = string.Empty;
            string oldDefaultPrinter = string.Empty;
            bool error = false;
            error = Print.IsHasError(out temp);
            if (error)
            {
                MessageBox.Show("未找到系统打印组件,请退出并重新安装系统!\n" + Environment.NewLine
                        + "重新安装前请不要卸载本系统,使用“修复”选项进行安装。", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // CheckConfirm also refreshes htb from the form before any prompt.
                if (!this.CheckConfirm())
                {
                    return;
                }
                if (this.CheckDYJXZ())  //启用打印机显示
                {
                    if (PrinterSettings.InstalledPrinters.Count != 0)
                    {
                        // The printer dialog runs only when printers are installed; closing it
                        // without confirming stops printing.
                        frmPrinterSetting ps = new frmPrinterSetting();
                        ps.ShowDialog();
                        oldDefaultPrinter = ps.OldDefaultPrintName;
                        if (!ps.BlPrintFlag)
                        {
                            return;
                        }
                    }
                }
                // The query adds the constant 40 as QD_DM plus DZBSM and the operator as BDR,
                // giving one row for this record; no row means nothing prints.
                if (FPManage.GetCSNRByCSXH("50007") == "Y" && FPManage.GetFPDYZT(this.fpkpID))
                {
                    string dzbsm = FPManage.GetDZBSM();                                //获取电子税务局标识码
                    string bdr = PeldaLin.IEDP.GlobalInfo.SysInfo.CurrentOperatorName;  //获取打印员，（当前登录用户）
                    string strsql = "select IEDP_FP_ZL.SWJGLX,FP_DM,FPHM,40 as QD_DM,'" + EscapeSql(dzbsm) + "' as DZBSM,'" + EscapeSql(bdr) + "' as BDR from IEDP_FP_KJXX "
                                        + " ,IEDP_FP_ZL where "
                                        + "   IEDP_FP_KJXX.FPZL_DM=IEDP_FP_ZL.FPZL_DM and   IEDP_FP_KJXX.NSRDZDAH='" + EscapeSql(EnterpriseInfo.CurrentNSRDZDAH)
                                        + "' and IEDP_FP_KJXX.KPDID='" + EscapeSql(EnterpriseInfo.CurrentKPDID)
                                        + "' and IEDP_FP_KJXX.KPID='" + EscapeSql(fpkpID) + "'";
                    DataSet ds = FPManage.Query(strsql);
                    if (ds == null || ds.Tables[0].Rows.Count == 0)
                        return;
                    string resposedata = "";
                    string ErrorCode = "";     //错误代码
                    string ErrorMsg = "";      //出错信息
                    byte[] tmp_strXM = OrgPackService.OrgPackSrv.BuiTirPack("WP28", out resposedata, ds);
                    if (tmp_strXM == null)
                    {
                        MessageBox.Show(resposedata, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // Offline: with a Ukey the pack is written as a GB2312 XML file under bdxx
                        // and recorded with InsertBDxx(ds, false) when the write succeeds. Without
                        // a Ukey it is only recorded with false.
                        if ("Y".Equals(EnterpriseInfo.CurrentLXKJBZ))
                        {
                            if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y"))
                            {
                                if (!IOService.writeFile("\\wlfp\\scxx\\bdxx\\" + ds.Tables[0].Rows[0]["FP_DM"] + ds.Tables[0].Rows[0]["FPHM"]
                                   + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", Encoding.GetEncoding("gb2312").GetString(tmp_strXM)))
                                {
                                    btnPrint.Enabled = true;
                                }
                                else
                                {
                                    FPManage.InsertBDxx(ds, false);
                                }
                            }
                            else
                            {
                                FPManage.InsertBDxx(ds, false);
                            }
                        }
                        else
                        {
                            // Online: one more post is made when the first gets no reply but
                            // NetTest succeeds.
                            byte[] endjson_tmp = HttpNetProvider.SyncNetPost(tmp_strXM);  //同步发送报文到服务器
                            if (endjson_tmp == null && NetTest())
                            {
                                endjson_tmp = HttpNetProvider.SyncNetPost(tmp_strXM);  //同步发送报文到服务器
                            }
                            if (endjson_tmp == null)
                            {
                                // Still no reply and emergency mode allowed: the user may switch
                                // to emergency mode, and Cancel stops without printing. The pack
                                // is then stored as in offline mode.
                                if ("Y".Equals(FPManage.GetYJMSBZ())) //应急模式标志 
                                {
                                    if (EnterpriseInfo.CurrentYJMS.Equals("N")) //处于在线模式
                                    {
                                        DialogResult dialog = MessageBox.Show("服务中断，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                        if (dialog == DialogResult.Cancel)
                                            return;
                                        else
                                            EnterpriseInfo.CurrentYJMS = "Y"; //改为应急模式
                                    }
                                    if (EnterpriseInfo.CurrentUkeyBZ.Equals("Y")) //Ukey标志
                                    {
                                        if (!IOService.writeFile("\\wlfp\\scxx\\bdxx\\" + ds.Tables[0].Rows[0]["FP_DM"] + ds.Tables[0].Rows[0]["FPHM"] + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml", Encoding.GetEncoding("gb2312").GetString(tmp_strXM)))
                                        {
                                            btnPrint.Enabled = true;
                                        }
                                        else
                                        {
                                            FPManage.InsertBDxx(ds, false);
                                        }
                                    }
                                    else
                                    {
                                        FPManage.InsertBDxx(ds, false);
                                    }
                                }
                            }
                            else //在线模式或在线状态下切换到应急模式在线操作
                            {
                                // A reply switches the session back from emergency mode. A
                                // rejected reply shows the error and stops before printing, and an
                                // accepted one is recorded with true.
                                if (endjson_tmp != null && EnterpriseInfo.CurrentYJMS.Equals("Y"))
                                {
                                    MessageBox.Show("服务已经联通，系统将切换到正常在线模式", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    EnterpriseInfo.CurrentYJMS = "N";
                                }
                                if (!OrgPackService.OrgPackSrv.ProceByReturnTirPack(endjson_tmp, out ErrorCode, out ErrorMsg))
                                {
                                    MessageBox.Show(ErrorMsg, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    btnPrint.Enabled = true;
                                    return;
                                }
                                FPManage.InsertBDxx(ds, true);
                            }
                        }
                        // The default printer is restored only when the printer dialog option is
                        // on.
                        this.print();                //开具发票打印
                        if (CheckDYJXZ())   //启用打印机显示
                        {
                            SetDefaultPrinter(oldDefaultPrinter);
                        }
                    }
                }
                else   //发票补打打印
                {
                    this.print();
                    if (CheckDYJXZ())   //启用打印机显示
                    {
                        SetDefaultPrinter(oldDefaultPrinter);
                    }
                    // Only this branch marks the record printed through UpdataDYZT. A failure is
                    // reported and the print button stays available.
                    bool bRet = FPManage.UpdataDYZT(this.fpkpID);
                    if (bRet)
                    {

                    }
                    else
                    {
                        MessageBox.Show("打印成功，更新数据库标志位失败!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.btnPrint.Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否启用打印机显示信息
        /// </summary>
        /// <returns></returns>
        private bool CheckDYJXZ()
        {
            // True only outside view mode and when DYJXZ is 1.
            if (type != FPBillType.CHECK && FPSystemInfo.DYJXZ == "1")
            {
                return true;
            }
            return false;
        }

        //真正打印的业务逻辑
        private void print()
        {
            // Builds a separate FPKJControl from the print template, gets content XML and an XSLT
            // format from it, and hands both to the POS printer component with paper size and
            // offsets. XmlResolver is null on both documents, so no external resources are fetched
            // while loading.
            String XML = String.Empty;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            XmlDocument xslt = new XmlDocument();
            xslt.XmlResolver = null;
            Hashtable htimg = fpKJControl.GetFpD();
            //增加二维码
            string ewm = FPManage.GetEwm(this.fpkpID);
            saveQRCode(ewm);
            htimg.Add("qrcode", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QRCode.bmp"));
            fpKJControl.QRCodePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QRCode.bmp");
            if (htimg.Count != 0)
            {
                string mbDm;
                // Template choice: the print template stored with the record; if that is empty or
                // an empty <root />, the record's template ID; then GetMB.
                mbDm = FPManage.GetMbPrint(this.fpkpID);
                if (String.IsNullOrEmpty(mbDm) || mbDm.Equals("<root />"))
                {
                    mbDm = FPManage.GetMbid(this.fpkpID);
                    if (String.IsNullOrEmpty(mbDm))
                    {
                        mbDm = FPManage.GetMB(this.fpkpID);
                    }
                }

                PrinterInfo prInfo = null;
               
                FPKJControl tempFpKJControl = new FPKJControl();
                tempFpKJControl.CurrencyText = this.fpKJControl.CurrencyText;
                tempFpKJControl.QRCodePath = this.fpKJControl.QRCodePath;
                tempFpKJControl.LoadXTem(mbDm);
                // The current values are laid out with the chosen template rather than with the
                // on-screen control.
                prInfo = tempFpKJControl.GetPrintInfo(htimg, false,null);
                xmldoc.LoadXml(prInfo.Content);
                xslt.LoadXml(prInfo.Format);
                CTAIS_AUXLib.POSPrintClass POS = new CTAIS_AUXLib.POSPrintClass();
                // Paper height and width are passed as Int16, and only a return value of 1 leads
                // to printing.
                int POSRT = POS.PrinterSetup(System.Convert.ToInt16(prInfo.PaperSize.Height), System.Convert.ToInt16(prInfo.PaperSize.Width), 1);
                if (POSRT == 1)
                {
                    POS.PrinterSetup(System.Convert.ToInt16(prInfo.PaperSize.Height), System.Convert.ToInt16(prInfo.PaperSize.Width), 1);
                    //左边距和上边距的微调
                    Int16 ix = Convert.ToInt16(FPSystemInfo.X);
                    Int16 iy = Convert.ToInt16(-4 + FPSystemInfo.Y);
                    string fpdm = htimg.Contains("FP_DM") ? htimg["FP_DM"].ToString() : string.Empty;
                    string fphm = htimg.Contains("FPHM") ? htimg["FPHM"].ToString() : string.Empty;
                    string logInfo = "发票代码：" + fpdm + "，发票号码：" + fphm;
                    // A print exception is reported and logged, and a completed call is logged as
                    // printed.
                    try
                    {
                        int result = POS.Print(ix,iy,xmldoc.InnerXml, xslt.InnerXml);
                        LogService.WriteLog(LogType.FPSB, logInfo + "打印成功");
                    }
                    catch
                    {
                        MessageBox.Show("打印失败！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        LogService.WriteLog(LogType.FPSB, logInfo + "打印失败");
                    }
                }
                else
                {
                    MessageBox.Show("打印机初始化设置失败！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    LogService.WriteLog(LogType.FPSB, "打印机初始化设置失败");
                }
            }
        }
        #endregion

        /// <summary>
        /// 打印是判断是否弹出打印提示
        /// </summary>
        private bool CheckConfirm()
        {
            // Side effect: htb is replaced with the current form values, which FallBack and Merge
            // later read. A prompt appears only outside view mode when DYQR is 1. It shows FP_DM
            // and FPHM, or JD_DM and JDFPHM when there is no FPHM.
            htb = this.fpKJControl.GetFpD();
            string tips = string.Empty;
            if (type != FPBillType.CHECK && FPSystemInfo.DYQR == "1")
            {
                if (htb.Contains("FPHM"))
                {
                    tips = "发票代码：" + htb["FP_DM"].ToString() + "；发票号码：" + htb["FPHM"].ToString() + "\r\n你确定打印吗？";
                }
                else
                {
                    tips = "发票代码：" + htb["JD_DM"].ToString() + "；发票号码：" + htb["JDFPHM"].ToString() + "\r\n你确定打印吗？";
                }
                if (MessageBox.Show(tips, "提示信息",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 生成二维码图片
        /// </summary>
        /// <param name="data">字符串</param>
        /// <returns>成功/失败</returns>
        private bool saveQRCode(String data)
        {
            // Writes QRCode.bmp in the application folder from data. Level and scale come from
            // iedp_fp_location row 1, and L and 3 stay for whatever fails to read. The version is
            // taken from qrvtable.dat for the data's ASCII byte count, with 11 when no capacity
            // fits.
            try
            {
                DataProviderService dps = Singleton<DataProviderService>.Instance;
                DataTable dt = dps.GetTable("select QRCODEQU,QRCODESIZE from iedp_fp_location where id=1");
                string mode = "L";
                int size = 3;
                try
                {
                    mode = dt.Rows[0]["QRCODEQU"].ToString().Trim();
                    size = int.Parse(dt.Rows[0]["QRCODESIZE"].ToString());
                }
                catch
                {
                }

                // Any exception from here on, including a level not starting with L, M, Q or H or
                // a missing qrvtable.dat, shows the error message and returns false.
                int version = GetQrcodeVersion(Encoding.ASCII.GetByteCount(data), mode);
                if (version == 0) version = 11;
                ThoughtWorks.QRCode.Codec.QRCodeEncoder encoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                encoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
                encoder.QRCodeErrorCorrect = (ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION)Enum.Parse(typeof(ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION), mode);
                encoder.QRCodeVersion = version;
                encoder.QRCodeScale = size;
                Image image = encoder.Encode(data, Encoding.ASCII);
                if (image != null)
                {
                    try
                    {
                        string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QRCode.bmp");
                        // An old file is deleted first. Errors while writing the image are ignored
                        // and the method still returns true, as it does when Encode returns null.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        image.Save(path, ImageFormat.Bmp);
                    }
                    catch
                    {
                    }
                }
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("保存二维码图片错误！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// 产生二维码字符串
        /// </summary>
        /// <returns>二维码字符串</returns>
        private string getCodeContent()
        {
            // Builds the QR text: fields joined with |, GB2312-encoded, encrypted with EncryptDES3
            // under a fixed ASCII key, Base64-encoded, then a fixed suffix appended. In view and
            // reprint modes htb is emptied and then made to point at htbBD, so both names share
            // one table.
            if (type == FPBillType.CHECK || type == FPBillType.FPBD)
            {
                htb.Clear();
                htb = htbBD;
            }
            else
            {
                htb = this.fpKJControl.GetFpD();
            }
            string rstr = string.Empty;
            // With FPHM the text is code|number, then the first present of CJHJ_XX, JSHJ_XX or
            // HJJE_XX (empty counts as 0). Next comes the buyer block from the first present of
            // SPF_SBH, FKF_SFSB, GHDW_SBH or GF_SFZHM with its name, then the issuer identifier
            // and name, then KPRQ.
            if (htb.Contains("FPHM"))
            {
                rstr = htb["FP_DM"].ToString() + "|" + htb["FPHM"].ToString();
                if (htb.Contains("CJHJ_XX"))
                {
                    rstr += "|" + (String.IsNullOrEmpty(htb["CJHJ_XX"].ToString()) ? "0" : htb["CJHJ_XX"].ToString());
                }
                else if (htb.Contains("JSHJ_XX"))
                {
                    rstr += "|" + (String.IsNullOrEmpty(htb["JSHJ_XX"].ToString()) ? "0" : htb["JSHJ_XX"].ToString());
                }
                else if (htb.Contains("HJJE_XX"))
                {
                    rstr += "|" + (String.IsNullOrEmpty(htb["HJJE_XX"].ToString()) ? "0" : htb["HJJE_XX"].ToString());
                }
                if (htb.Contains("SPF_SBH"))
                {
                    rstr = rstr + "|" + htb["SPF_SBH"].ToString() + "|"
                        + (htb.Contains("SPF_MC") ? htb["SPF_MC"] : string.Empty) + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;
                }
                else if (htb.Contains("FKF_SFSB"))
                {
                    rstr = rstr + "|" + htb["FKF_SFSB"].ToString() + "|"
                        + (htb.Contains("FKF_MC") ? htb["FKF_MC"] : string.Empty) + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;
                }
                else if (htb.Contains("GHDW_SBH"))
                {
                    rstr = rstr + "|" + htb["GHDW_SBH"].ToString() + "|"
                        + (htb.Contains("GHDW_MC") ? htb["GHDW_MC"] : string.Empty) + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;
                }
                else if (htb.Contains("GF_SFZHM"))
                {
                    rstr = rstr + "|" + htb["GF_SFZHM"].ToString() + "|"
                        + (htb.Contains("GF_GRMC") ? htb["GF_GRMC"] : string.Empty) + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "|"
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC;
                }
                rstr = rstr + "|" + htb["KPRQ"].ToString();
            }
            else
            {
                // Without FPHM the machine-printed pair is used, and JD_DM, JDFPHM, HJJE_XX and
                // GF_SFZHM must all be present. A missing KPRQ falls back to today's local date.
                rstr = htb["JD_DM"].ToString() + "|"
                             + htb["JDFPHM"].ToString() + "|"
                             + (String.IsNullOrEmpty(htb["HJJE_XX"].ToString()) ? "0" : htb["HJJE_XX"].ToString()) + "|"
                             + htb["GF_SFZHM"].ToString() + "|"
                             + (htb.Contains("GF_GRMC") ? htb["GF_GRMC"] : string.Empty) + "|"
                             + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRSBH + "|"
                             + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentKJYWRMC + "|"
                             + (htb.Contains("KPRQ") ? htb["KPRQ"].ToString() : System.DateTime.Now.ToString("yyyy-MM-dd"));
            }
            byte[] temp = System.Text.Encoding.GetEncoding("gb2312").GetBytes(rstr);
            byte[] keyByte = System.Text.Encoding.ASCII.GetBytes("YOUR_3DES_KEY_24_CHARS__");
            byte[] result = this.EncryptDES3(temp, keyByte);
            rstr = Convert.ToBase64String(result);
            // A fixed text suffix follows the Base64 part of every QR string.
            rstr = rstr + "20120101@";
            return rstr;
        }

        public byte[] EncryptDES3(byte[] pToEncrypt, byte[] pKey)
        {
            // Triple DES in CBC mode with the given key and a fixed ASCII IV. The padding is the
            // provider default, PKCS7, so output length is the input rounded up to the next
            // multiple of 8 bytes: 20 bytes give 24 and 24 give 32. The key must be 16 or 24
            // bytes.
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            byte[] inputByteArray = pToEncrypt;

            //建立加密对象的密钥和偏移量
            DES.Key = pKey;
            DES.Mode = CipherMode.CBC;
            string iv = "YOUR_IV_";
            byte[] ivByte = System.Text.Encoding.ASCII.GetBytes(iv);
            DES.IV = ivByte;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the padded last block before the buffer is read.
            cs.FlushFinalBlock();
            return ms.ToArray();
        }

        #region 取当前数据标签加长度的最大版本
        private static int GetQrcodeVersion(int inputsize, string mode)
        {
            // Loads the tables on first use. It then walks the level's table in ascending capacity
            // order and returns the version of the first capacity at least inputsize: with entries
            // 17→1 and 32→2, 20 bytes gives 2. Data larger than every capacity gives 0, which
            // saveQRCode turns into 11.
            if (Qrhash == null) initqrvtab();
            SortedDictionary<int, int>.Enumerator enumerator = ((SortedDictionary<int, int>)Qrhash[mode[0]]).GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key >= inputsize)
                {
                    return enumerator.Current.Value;
                }
            }
            return 0;
        }

        private static void initqrvtab()
        {
            // Qrhash is assigned before the file is read, so a failed or partial read is never
            // retried. Later lookups use whatever loaded, and an empty table gives 0.
            Qrhash = new Hashtable();
            Qrhash.Add('L', new SortedDictionary<int, int>());
            Qrhash.Add('M', new SortedDictionary<int, int>());
            Qrhash.Add('Q', new SortedDictionary<int, int>());
            Qrhash.Add('H', new SortedDictionary<int, int>());
            //读取文件
            String path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qrvtable.dat");
            // A missing file throws from the StreamReader constructor, outside the inner try, and
            // reaches saveQRCode's catch.
            using (StreamReader streamreader = new StreamReader(path))
            {
                try
                {
                    string line = streamreader.ReadLine();
                    while (line != null)
                    {
                        string tmpstring = line;
                        // Each line is trimmed of spaces and commas and split on commas. A token
                        // is capacity, level letter, version, so 25L2 puts 25→2 into the L table.
                        // A token with no level letter, or with a capacity already loaded, throws,
                        // and the catch stops reading the rest of the file.
                        string tmpstring1 = tmpstring.Trim(' ', ',');
                        string[] tmpstring2 = tmpstring1.Split(',');
                        foreach (string tmpstring3 in tmpstring2)
                        {
                            char tmpstring4 = 'L';

                            if (tmpstring3.IndexOf("L") != -1) tmpstring4 = 'L';
                            else if (tmpstring3.IndexOf("M") != -1) tmpstring4 = 'M';
                            else if (tmpstring3.IndexOf("Q") != -1) tmpstring4 = 'Q';
                            else if (tmpstring3.IndexOf("H") != -1) tmpstring4 = 'H';
                            ((SortedDictionary<int, int>)Qrhash[tmpstring4]).Add(int.Parse(tmpstring3.Split(tmpstring4)[0]), int.Parse(tmpstring3.Split(tmpstring4)[1]));
                        }
                        line = streamreader.ReadLine();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Maps each level letter to a SortedDictionary of capacity to version. It is shared by
        /// every form and filled once by initqrvtab.
        /// </summary>
        private static Hashtable Qrhash = null;
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // Exit asks for confirmation first.
            if (MessageBox.Show("你确定要退出吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                this.Close();
        }

        private void btnPrintSet_Click(object sender, EventArgs e)
        {
            // Opens the print-parameter form modally; FPKJ_Load keeps this button hidden.
            frmFpParaSet fpps = new frmFpParaSet();
            fpps.ShowDialog();
        }

        /// <summary>
        /// 网络开关检测
        /// </summary>
        /// <returns></returns>
        public static bool NetTest()
        {
            // Connectivity probe: builds a WP32 pack with an empty argument and posts it. It
            // returns true only when a reply arrives and is processed as success, and each call is
            // a full round trip to the server.
            string errorec = "";      //错误代码
            string errordesc = "";    //出错信息
            string jsonstring = "";
            byte[] indata = OrgPackService.OrgPackSrv.BuiTirPack("WP32", out jsonstring, "");
            if (indata == null)
            {
                return false;
            }
            byte[] endjson_tmp = HttpNetProvider.SyncNetPost(indata);  //同步发送报文到服务器
            if (endjson_tmp == null)
            {
                return false;
            }
            bool success = OrgPackService.OrgPackSrv.ProceByReturnTirPack(endjson_tmp, out errorec, out errordesc);
            return success;
        }


        private void SZSPF_Click(object sender, EventArgs e)
        {
            // Adds the current buyer to IEDP_FP_CYKHXXSZ. Only the first present key of SPF_SBH,
            // SPF_MC, FKF_SFSB, FKF_MC, GHDW_SBH and GHDW_MC is read, so a present but empty
            // SPF_SBH ends the search and gives the not-entered message. SPF_DZ is added as the
            // address when present.
            Hashtable ht = this.fpKJControl.GetFpD();
            string sbh = string.Empty;
            string sname = string.Empty;
            string dz = string.Empty;
            if (ht.Contains("SPF_SBH"))
            {
                sbh = ht["SPF_SBH"].ToString();                
            }
            else if (ht.Contains("SPF_MC"))
            {
                sname = ht["SPF_MC"].ToString();                
            }
            else if (ht.Contains("FKF_SFSB"))
            {
                sbh = ht["FKF_SFSB"].ToString();
            }
            else if (ht.Contains("FKF_MC"))
            {
                sname = ht["FKF_MC"].ToString();
            }
            else if (ht.Contains("GHDW_SBH"))
            {
                sbh = ht["GHDW_SBH"].ToString();
            }
            else if (ht.Contains("GHDW_MC"))
            {
                sname = ht["GHDW_MC"].ToString();
            }
            if (ht.Contains("SPF_DZ"))
            {
                dz = ht["SPF_DZ"].ToString();
            }
            string strsql = "select * from IEDP_FP_CYKHXXSZ  ";
            if (!string.IsNullOrEmpty(sbh) && !string.IsNullOrEmpty(sname))
                strsql = strsql + "where KHXX_Number='" + EscapeSql(sbh) + "' or KHXX_MC='" + EscapeSql(sname) + "'";
            else if (!string.IsNullOrEmpty(sbh))
                strsql = strsql + "where KHXX_Number='" + EscapeSql(sbh) + "'";
            else if (!string.IsNullOrEmpty(sname))
                strsql = strsql + "where KHXX_MC='" + EscapeSql(sname) + "'";
            else
            {               
                    MessageBox.Show("您尚未录入受票方信息！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;               
            }
            // A row that already has the same identifier or name stops the insert.
            DataSet ds = FPManage.Query(strsql);
            if (ds.Tables[0].Rows.Count > 0)
                MessageBox.Show("该客户已经在您的常用客户列表中，无需重新添加", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
            {
                // YXBZ is stored as 1; an exception from the insert is reported as a failed save.
                strsql = "insert into IEDP_FP_CYKHXXSZ (NSRDZDAH,KHXX_Number,KHXX_MC,YXBZ,DZ) values ("
                        + PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH + ",'"
                        + EscapeSql(sbh) + "','" + EscapeSql(sname) + "',1,'" + EscapeSql(dz) + "')";
                try
                {
                    FPManage.ExcuteCommandWithNonData(strsql);
                    MessageBox.Show("保存成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch
                {
                    MessageBox.Show("保存失败！", "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        private void btnHM_Click(object sender, EventArgs e)
        {
            // Opens FPHMSZ with the invoice kind and the form's current code and number; missing
            // keys pass empty strings.
            Hashtable ht = this.fpKJControl.GetFpD();
            string fphm = string.Empty;
            string fpdm = string.Empty;
            if (ht.Contains("FP_DM"))
            {
                fpdm = ht["FP_DM"].ToString();
            }
            if (ht.Contains("FPHM"))
            {
                fphm = ht["FPHM"].ToString();
            }
            FPHMSZ fpsz = new FPHMSZ(this.fpzl_dm, fpdm, fphm);
            fpsz.ShowDialog();
        }

        private void btnCanHM_Click(object sender, EventArgs e)
        {
            // UpdateSetHM receives the invoice kind and the FP_DM value, or an empty string when
            // the form has no FP_DM.
            Hashtable ht = this.fpKJControl.GetFpD();
            string fphm = string.Empty;
            if (ht.Contains("FP_DM"))
            {
                fphm = ht["FP_DM"].ToString();
            }
            if (FPManage.UpdateSetHM(this.fpzl_dm, fphm))
            {
                MessageBox.Show("取消号码成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("取消号码失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 初始化作废原因列表
        /// </summary>
        private void InitCZYY()
        {
            // Appends every YYXX value to cmbCZYY without clearing it first, inside BeginUpdate
            // and EndUpdate.
            DataSet ds = FPManage.GetYYXX();
            DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = cmbCZYY.Properties.Items;
            items.BeginUpdate();
            try
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string temp = dr["YYXX"].ToString();
                    items.Add(temp);
                }
            }
            finally
            {
                items.EndUpdate();
            }
        }

        private void btnHWXX_Click(object sender, EventArgs e)
        {
            // Opens HWQD for fpkpID, which after issuing is the ID SaveData assigned. The button
            // is shown only after a successful issue that is not a reversal.
            HWQD addCommonProducts = new HWQD(fpkpID);
            addCommonProducts.ShowDialog();
        }

        /// <summary>
        /// 生成查验码
        /// </summary>
        /// <param name="privatekey">私钥：企业编码换成自定义数字串</param>
        /// <param name="content"></param>
        /// <returns></returns>
        public string generateQueryNum(string privatekey, string content)
        {
            // MD5 over the UTF-16 bytes of privatekey + content + PUBLIC_KEY. Each byte becomes
            // lowercase hex without padding, so 0x0a gives a and 0xab gives ab. A leading 0 makes
            // BigInteger.Parse with HexNumber read a non-negative value, and the first 12 decimal
            // digits are returned.
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            string inputstr = privatekey + content + PUBLIC_KEY;
            byte[] data = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(inputstr));
            inputstr = "0";
            for (int i = 0; i < data.Length; i++)
            {
                inputstr += data[i].ToString("x");
            }
            // Substring throws if the decimal form has fewer than 12 digits.
            string hash = BigInteger.Parse(inputstr, System.Globalization.NumberStyles.HexNumber).ToString().Substring(0, 12);
            return hash;
        }

        /// <summary>
        /// Fixed text appended to every CXH input, so changing it changes every CXH computed from
        /// then on.
        /// </summary>
        private static string PUBLIC_KEY = "YOUR_PUBLIC_KEY";

        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Zoom: the last character, the % sign, is dropped, so 125% gives Zoom(1.25), and the
            // control is then re-centred. Nothing happens when fpKJControl is null.
            string cbbszValue = this.comboBoxEdit1.Text;
            string size = cbbszValue.Substring(0, cbbszValue.Length - 1);
            if (fpKJControl == null || String.IsNullOrEmpty(size)) return;
            fpKJControl.Zoom(float.Parse(size) / 100);
            selfformresize();
        }

        private void selfformresize()
        {
            // Centres the content control horizontally; when it is as wide as the form or wider it
            // stays at the left edge.
            int left = 0;
            if (this.Width > fpKJControl.Width)
            {
                left = (this.Width - fpKJControl.Width) / 2;
            }
            fpKJControl.Location = new Point(left, fpKJControl.Location.Y);
        }
        private void FPKJ_Resize(object sender, EventArgs e)
        {
            // Keeps the content control centred whenever the form is resized.
            selfformresize();
        }

        /// <summary>
        /// Designer container; InitializeComponent creates none, so Dispose only passes through to
        /// the base form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a bottom panel with the action buttons and a filling pnlContent that
        /// hosts fpKJControl. Preview and print start disabled, and the reason combo, back-entry
        /// check box, buyer, number and goods-list buttons start hidden. The zoom list offers 50%
        /// to 200% and accepts only its own items.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnKJ = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbCZYY = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnSZSPF = new System.Windows.Forms.Button();
            this.btnCon = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHWXX = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnPrintSet = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnCanHM = new System.Windows.Forms.Button();
            this.btnHM = new System.Windows.Forms.Button();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCZYY.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnKJ
            // 
            this.btnKJ.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnKJ.Location = new System.Drawing.Point(516, 36);
            this.btnKJ.Name = "btnKJ";
            this.btnKJ.Size = new System.Drawing.Size(65, 23);
            this.btnKJ.TabIndex = 1004;
            this.btnKJ.Text = "开具(&K)";
            this.btnKJ.UseVisualStyleBackColor = true;
            this.btnKJ.Click += new System.EventHandler(this.btnKJ_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(817, 36);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(65, 23);
            this.button1.TabIndex = 1005;
            this.button1.Text = "退出(&E)";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboBoxEdit1);
            this.panel1.Controls.Add(this.cmbCZYY);
            this.panel1.Controls.Add(this.btnSZSPF);
            this.panel1.Controls.Add(this.btnCon);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnHWXX);
            this.panel1.Controls.Add(this.btnPreview);
            this.panel1.Controls.Add(this.btnPrintSet);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Controls.Add(this.btnCanHM);
            this.panel1.Controls.Add(this.btnHM);
            this.panel1.Controls.Add(this.btnKJ);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 620);
            this.panel1.MinimumSize = new System.Drawing.Size(0, 60);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(891, 76);
            this.panel1.TabIndex = 1006;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(48, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 1013;
            this.label2.Text = "缩放比列：";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Location = new System.Drawing.Point(117, 10);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "50%",
            "75%",
            "100%",
            "125%",
            "150%",
            "175%",
            "200%"});
            this.comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxEdit1.Size = new System.Drawing.Size(165, 21);
            this.comboBoxEdit1.TabIndex = 1012;
            this.comboBoxEdit1.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit1_SelectedIndexChanged);
            // 
            // cmbCZYY
            // 
            this.cmbCZYY.Location = new System.Drawing.Point(76, 37);
            this.cmbCZYY.Name = "cmbCZYY";
            this.cmbCZYY.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbCZYY.Size = new System.Drawing.Size(226, 21);
            this.cmbCZYY.TabIndex = 1012;
            this.cmbCZYY.Visible = false;
            // 
            // btnSZSPF
            // 
            this.btnSZSPF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSZSPF.Location = new System.Drawing.Point(395, 36);
            this.btnSZSPF.Name = "btnSZSPF";
            this.btnSZSPF.Size = new System.Drawing.Size(119, 23);
            this.btnSZSPF.TabIndex = 1011;
            this.btnSZSPF.Text = "设为常用受票方(&S)";
            this.btnSZSPF.UseVisualStyleBackColor = true;
            this.btnSZSPF.Visible = false;
            this.btnSZSPF.Click += new System.EventHandler(this.SZSPF_Click);
            // 
            // btnCon
            // 
            this.btnCon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCon.Location = new System.Drawing.Point(583, 36);
            this.btnCon.Name = "btnCon";
            this.btnCon.Size = new System.Drawing.Size(79, 23);
            this.btnCon.TabIndex = 1010;
            this.btnCon.Text = "连续开具(&C)";
            this.btnCon.UseVisualStyleBackColor = true;
            this.btnCon.Click += new System.EventHandler(this.btnCon_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(60, 40);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(72, 16);
            this.checkBox1.TabIndex = 1009;
            this.checkBox1.Text = "是否上传";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1006;
            this.label1.Text = "冲账原因：";
            this.label1.Visible = false;
            // 
            // btnHWXX
            // 
            this.btnHWXX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHWXX.Location = new System.Drawing.Point(313, 36);
            this.btnHWXX.Name = "btnHWXX";
            this.btnHWXX.Size = new System.Drawing.Size(80, 23);
            this.btnHWXX.TabIndex = 1003;
            this.btnHWXX.Text = "货物清单(&H)";
            this.btnHWXX.UseVisualStyleBackColor = true;
            this.btnHWXX.Visible = false;
            this.btnHWXX.Click += new System.EventHandler(this.btnHWXX_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreview.Enabled = false;
            this.btnPreview.Location = new System.Drawing.Point(665, 36);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(80, 23);
            this.btnPreview.TabIndex = 1003;
            this.btnPreview.Text = "打印预览(&V)";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnPrintSet
            // 
            this.btnPrintSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrintSet.Location = new System.Drawing.Point(244, 36);
            this.btnPrintSet.Name = "btnPrintSet";
            this.btnPrintSet.Size = new System.Drawing.Size(65, 23);
            this.btnPrintSet.TabIndex = 1005;
            this.btnPrintSet.Text = "打印设置";
            this.btnPrintSet.UseVisualStyleBackColor = true;
            this.btnPrintSet.Click += new System.EventHandler(this.btnPrintSet_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Enabled = false;
            this.btnPrint.Location = new System.Drawing.Point(749, 36);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(65, 23);
            this.btnPrint.TabIndex = 1004;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCanHM
            // 
            this.btnCanHM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCanHM.Location = new System.Drawing.Point(58, 36);
            this.btnCanHM.Name = "btnCanHM";
            this.btnCanHM.Size = new System.Drawing.Size(90, 23);
            this.btnCanHM.TabIndex = 1004;
            this.btnCanHM.Text = "取消开具号码";
            this.btnCanHM.UseVisualStyleBackColor = true;
            this.btnCanHM.Visible = false;
            this.btnCanHM.Click += new System.EventHandler(this.btnCanHM_Click);
            // 
            // btnHM
            // 
            this.btnHM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHM.Location = new System.Drawing.Point(151, 36);
            this.btnHM.Name = "btnHM";
            this.btnHM.Size = new System.Drawing.Size(90, 23);
            this.btnHM.TabIndex = 1004;
            this.btnHM.Text = "设置开具号码";
            this.btnHM.UseVisualStyleBackColor = true;
            this.btnHM.Visible = false;
            this.btnHM.Click += new System.EventHandler(this.btnHM_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.AutoScroll = true;
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(891, 620);
            this.pnlContent.TabIndex = 1007;
            // 
            // FPKJ
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(891, 696);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(889, 38);
            this.Name = "FPKJ";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "发票开具";
            this.Load += new System.EventHandler(this.FPKJ_Load);
            this.Resize += new System.EventHandler(this.FPKJ_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCZYY.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
