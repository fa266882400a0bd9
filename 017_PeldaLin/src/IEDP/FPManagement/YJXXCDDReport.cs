/*
 * Fills the 验旧传递单 report from the first row of the first table in the given DataSet, plus the
 * current taxpayer's id and name from EnterpriseInfo. Both constructors end in BindData. BindData
 * copies the header fields, formats the date range and fills five count/amount/tax lines through
 * SetLine. Unless the report is for printing, it also shows a state text from StateText.
 */
using System;
using System.Data;
using DevExpress.XtraReports.UI;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票验旧传递单：一张传递单(IEDP_FP_YJHZXX 的一行)的号段、开票日期与各类发票的份数、金额、税额
    /// </summary>
    public partial class YJXXCDDReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// 打印用：不带传递单状态
        /// </summary>
        public YJXXCDDReport(DataSet ds)
            : this(ds, CDDOperateType.Print)
        {
        }

        /// <summary>
        /// 窗口中预览用：打印以外的操作显示传递单状态
        /// </summary>
        public YJXXCDDReport(DataSet ds, CDDOperateType opetype)
        {
            InitializeComponent();
            // Only Rows[0] of Tables[0] is read. The DataSet needs at least one table with one
            // row, and that row needs every column BindData and SetLine name, or the indexers
            // throw.
            BindData(ds.Tables[0].Rows[0], opetype);
        }

        /// <summary>
        /// 报表标题
        /// </summary>
        protected string Title
        {
            set { this.xrLabel1.Text = value; }
        }

        //绑定数据
        private void BindData(DataRow dr, CDDOperateType opetype)
        {
            this.txtNSRSBH.Text = EnterpriseInfo.CurrentNSRSBH;
            this.txtNSRMC.Text = EnterpriseInfo.CurrentKJYWRMC;
            this.txtHZBH.Text = dr["HZBH"].ToString();
            this.txtFP_DM.Text = dr["FP_DM"].ToString();
            this.txtFPHM.Text = dr["FPQH"] + " — " + dr["FPZH"];
            this.txtKPRQ.Text = DateText(dr["KPRQ_Q"]) + " — " + DateText(dr["KPRQ_Z"]);
            SetLine(dr, "ZCKJ", this.txtZCKJ_FS, this.txtZCKJ_JE, this.txtZCKJ_SE);
            SetLine(dr, "TKZF", this.txtTKZF_FS, this.txtTKZF_JE, this.txtTKZF_SE);
            SetLine(dr, "HZFP", this.txtHZFP_FS, this.txtHZFP_JE, this.txtHZFP_SE);
            SetLine(dr, "JJFP", this.txtJJFP_FS, this.txtJJFP_JE, this.txtJJFP_SE);
            SetLine(dr, "HJ", this.txtHJ_FS, this.txtHJ_JE, this.txtHJ_SE);
            // For CDDOperateType.Print the state cell is left blank, so the printed form carries
            // no state. Any other type shows the state, e.g. ZTDM "01" becomes 状态：已提交.
            this.txtZT.Text = opetype == CDDOperateType.Print ? "" : "状态：" + StateText(dr["ZTDM"].ToString());
        }

        private static void SetLine(DataRow dr, string lx, XRTableCell fs, XRTableCell je, XRTableCell se)
        {
            // Column names come from the prefix, e.g. "HJ" reads HJ_FS, HJ_JE and HJ_SE. A DBNull
            // count shows "0" and a DBNull amount or tax shows "0.00"; an amount of 1234.5 shows
            // "1234.50".
            fs.Text = dr[lx + "_FS"] == DBNull.Value ? "0" : dr[lx + "_FS"].ToString();
            je.Text = dr[lx + "_JE"] == DBNull.Value ? "0.00" : Convert.ToDecimal(dr[lx + "_JE"]).ToString("0.00");
            se.Text = dr[lx + "_SE"] == DBNull.Value ? "0.00" : Convert.ToDecimal(dr[lx + "_SE"]).ToString("0.00");
        }

        private static string DateText(object value)
        {
            // A DBNull date gives an empty string, so a row with neither date shows only the dash
            // between them.
            return value == DBNull.Value ? "" : Convert.ToDateTime(value).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// ZTDM：00 已生成，01 已提交，02 处理失败，03 税务机关退回
        /// </summary>
        private static string StateText(string ztdm)
        {
            switch (ztdm)
            {
                case "00": return "已生成，未提交";
                case "01": return "已提交";
                case "02": return "处理失败";
                case "03": return "税务机关已退回";
                // Codes outside 00 to 03 are shown as they are.
                default: return ztdm;
            }
        }
    }
}
