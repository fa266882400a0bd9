/*
 * Shows one transfer sheet of type "YJ" or "JX" from a DataSet as a rendered report, and lets the
 * user print it, submit it or delete it over the network. The constructor stores its arguments in
 * static fields and sets which buttons are visible from the operation type. The Load handler then
 * builds the matching report, and ShowReport renders it into the preview control. Submit and
 * delete each build a packet for Hzbh, post it, may switch the global emergency-mode flag, parse
 * the reply and then update or delete the local record. Two sub-package business objects build
 * GB2312 XML request bodies and read their replies: one fills an item list from a DataSet, and the
 * other writes query fields from a Hashtable and keeps a returned count.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTabbedMdi;
using DevExpress.XtraNavBar;
using DevExpress.XtraBars;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraPrinting;

namespace PeldaLin.IEDP.FPManagement
{
    
    /// <summary>
    /// All state set by the constructor lives in static fields, so every instance shares it, and
    /// the most recently constructed form's values are the ones every open instance's handlers
    /// read.
    /// </summary>
    public class FPSCYJJXCDDDetail : Form
    {
        //<summary>传递单类型为验旧传递单或缴销传递单</summary>
        public static String cddLX = String.Empty;
        /// <summary>
        /// Key passed both to the packet builder and to the local status update and delete calls.
        /// </summary>
        public static String Hzbh = String.Empty;
        /// <summary>
        /// Callers must supply at least one table with at least one row: row 0's ZTDM, FPQH and
        /// FPZH are read, and an empty table throws on Rows[0].
        /// </summary>
        public static DataSet ds = null;
        /// <summary>
        /// Passed to the report constructors on Load; the print path builds its reports without it.
        /// </summary>
        public static CDDOperateType opeTYPE = CDDOperateType.Print;
        /// <summary>
        /// Prefix for the submit and delete result messages; any type other than "YJ" gets the 缴销
        /// wording.
        /// </summary>
        public static String messages = String.Empty;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Label labHTTS;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Shows the pages of whichever report ShowReport last attached.
        /// </summary>
        private DevExpress.XtraPrinting.Control.PrintControl printControl1;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.labHTTS = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.printControl1 = new DevExpress.XtraPrinting.Control.PrintControl();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labHTTS);
            this.panel2.Controls.Add(this.btnDelete);
            this.panel2.Controls.Add(this.btnExit);
            this.panel2.Controls.Add(this.btnPrint);
            this.panel2.Controls.Add(this.btnSubmit);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 406);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(942, 60);
            this.panel2.TabIndex = 1;
            // 
            // labHTTS
            // 
            this.labHTTS.AutoSize = true;
            this.labHTTS.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labHTTS.ForeColor = System.Drawing.Color.Red;
            this.labHTTS.Location = new System.Drawing.Point(117, 23);
            this.labHTTS.Name = "labHTTS";
            this.labHTTS.Size = new System.Drawing.Size(385, 14);
            this.labHTTS.TabIndex = 4;
            this.labHTTS.Text = "本传递单已由税务机关退回，可通过删除按钮进行删除操作。";
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(579, 18);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(822, 18);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "退出(&E)";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(741, 18);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 1;
            this.btnPrint.Text = "打印(&P)";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(660, 18);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "提交(&S)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.printControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(942, 406);
            this.panel1.TabIndex = 2;
            // 
            // printControl1
            // 
            this.printControl1.AutoScroll = true;
            this.printControl1.AutoSize = true;
            this.printControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.printControl1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.printControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printControl1.IsMetric = true;
            this.printControl1.Location = new System.Drawing.Point(0, 0);
            this.printControl1.Name = "printControl1";
            this.printControl1.ShowPageMargins = false;
            this.printControl1.ShowToolTips = false;
            this.printControl1.Size = new System.Drawing.Size(942, 406);
            this.printControl1.TabIndex = 0;
            // 
            // FPSCYJJXCDDDetail
            //  
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(942, 466);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(950, 500);
            this.MinimumSize = new System.Drawing.Size(950, 500);
            this.Name = "FPSCYJJXCDDDetail";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "验旧缴销传递单信息";
            this.Load += new System.EventHandler(this.FPSCYJCDDDetail_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Keeps the report last passed to ShowReport.
        /// </summary>
        DevExpress.XtraReports.UI.XtraReport report = null;

        public FPSCYJJXCDDDetail(DataSet dss, String lx, String hzbh, CDDOperateType opetype)
        {
            InitializeComponent();
            // lx must not be null, since Equals is called on it here and again in Load and print.
            cddLX = lx;
            messages = cddLX.Equals("YJ") ? "发票验旧传递单" : "发票缴销传递单";
            this.Text = cddLX.Equals("YJ") ? "发票验旧传递单信息" : "发票缴销传递单信息";
            ds = dss;
            Hzbh = hzbh;
            opeTYPE = opetype;
            // Query hides submit and delete, Produce shows only submit, and Delete shows both.
            // Print, or any other value, falls to default, which shows an error box before the
            // form appears and hides all three action buttons, leaving only Exit.
            switch (opetype)
            {
                case CDDOperateType.Query://直接打印传递单
                    btnSubmit.Visible = false;
                    btnDelete.Visible = false;
                    break;
                case CDDOperateType.Produce://生成传递单
                    btnSubmit.Visible = true;
                    btnDelete.Visible = false;
                    break;
                case CDDOperateType.Delete: //删除传递单
                    btnSubmit.Visible = true;
                    btnDelete.Visible = true;
                    break;
                default:
                    System.Windows.Forms.MessageBox.Show("您对传递单进行了错误操作！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    btnSubmit.Visible = false;
                    btnDelete.Visible = false;
                    btnPrint.Visible = false;
                    break;
            }
            // Only the first row decides whether the red notice is shown: it is visible when ZTDM
            // is "03" and hidden for any other value.
            if (ds.Tables[0].Rows[0]["ZTDM"].ToString().Equals("03"))
            {
                labHTTS.Visible = true;
            }
            else
            {
                labHTTS.Visible = false;
            }
        }

        //窗体加载时初始化数据
        private void FPSCYJCDDDetail_Load(object sender, EventArgs e)
        {
            // The two checks are independent. A type that is neither "YJ" nor "JX" attaches no
            // report, so the preview stays empty.
            if (cddLX.Equals("YJ"))
            {
                YJXXCDDReport yjCDDReport = new YJXXCDDReport(ds, opeTYPE);
                ShowReport(yjCDDReport);
            }
            if (cddLX.Equals("JX"))
            {
                JXXXCDDReport jxCDDReport = new JXXXCDDReport(ds, opeTYPE);
                ShowReport(jxCDDReport);
            }
        }
        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Builds a fresh report with the one-argument constructor rather than reusing the
            // displayed one, then blocks in a modal preview; any other type prints nothing.
            if (cddLX.Equals("YJ"))
            {
                YJXXCDDReport yjCDDReport = new YJXXCDDReport(ds);
                printPreview preview = new printPreview(yjCDDReport);
                preview.ShowDialog();
            }
            if (cddLX.Equals("JX"))
            {
                JXXXCDDReport jxCDDReport = new JXXXCDDReport(ds);
                printPreview preview = new printPreview(jxCDDReport);
                preview.ShowDialog();
            }
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="report"></param>
        public void ShowReport(DevExpress.XtraReports.UI.XtraReport report)
        {
            // CreateDocument must run before the PrintingSystem is handed to the control;
            // otherwise the control would be bound to a system with no generated pages.
            this.report = report;
            report.CreateDocument();
            printControl1.PrintingSystem = report.PrintingSystem;
        }
                
        /// <summary>
        /// 传递单定版及提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            String rtnCode = "";
            String rtnMsg = "";
            String outBizDataString = "";
            // Any answer other than Yes leaves the handler without sending anything.
            if (MessageBox.Show("请确认是否提交传递单？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                //组织传递单提交报文
                byte[] bizPacks = OrgPackService.OrgPackSrv.BuiTirPack("WP24", out outBizDataString, Hzbh);

                // A null packet ends the handler without any message from this method.
                if (bizPacks == null) return;

                //传递单定版发送
                byte[] rtnMsgBz = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(bizPacks);

                // A null reply is treated as a failed send. If GetYJMSBZ returns "Y" and the
                // current mode is "N", the user is offered emergency mode: Cancel shows the
                // failure and returns, and OK sets the mode to "Y". Either way the failure message
                // at the end of this branch is still shown.
                if (rtnMsgBz == null)
                {
                    if ("Y".Equals(FPManage.GetYJMSBZ()))
                    {
                        if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                        {
                            DialogResult result = System.Windows.Forms.MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                            if (result == System.Windows.Forms.DialogResult.Cancel)
                            {
                                System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                return;
                            }
                            //发送失败置标志为应急模式
                            GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                        }
                    }
                    System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    // A reply that arrives while the mode is "Y" offers a return to online mode.
                    // Cancel reports a send failure and returns without processing the reply, and
                    // OK sets the mode to "N" and continues.
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        DialogResult result = System.Windows.Forms.MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            return;
                        }
                        //发送成功置标志为正常模式
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                    }
                    // The reply is parsed by the packet service; false means the server did not
                    // accept the submission.
                    bool bResult = OrgPackService.OrgPackSrv.ProceByReturnTirPack(rtnMsgBz, out rtnCode, out rtnMsg);
                    if (!bResult)
                    {
                        System.Windows.Forms.MessageBox.Show(messages + "提交失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                    }
                    else
                    {
                        // The local status for Hzbh is set to "01" only after the server accepted.
                        // If that local update returns false, no message is shown and the buttons
                        // stay enabled.
                        if (FPManage.UpdateCDDHZZT(Hzbh, "01"))
                        {
                            System.Windows.Forms.MessageBox.Show(messages + "提交成功！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            // Disabling both buttons stops the same sheet from being submitted or
                            // deleted again from this form.
                            btnSubmit.Enabled = false;
                            btnDelete.Enabled = false;
                            btnSubmit.Text = "提交成功！";
                        }
                    }
                }
            }     
        }

        /// <summary>
        /// 传递单删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            String rtnCode = "";
            String rtnMsg = "";
            string outBizDataString = "";
            // Follows the same confirm, build, post and mode-switch flow as submit, but with the
            // "WP39" packet, and it removes the local record instead of updating its status.
            if (MessageBox.Show("请确认是否删除传递单？", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                //组织传递单删除报文
                byte[] bizPacks = OrgPackService.OrgPackSrv.BuiTirPack("WP39", out outBizDataString, Hzbh);

                if (bizPacks == null) return;

                //传递单删除发送
                byte[] rtnMsgBz = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(bizPacks);


                if (rtnMsgBz == null)
                {
                    if ("Y".Equals(FPManage.GetYJMSBZ()))
                    {
                        if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                        {
                            DialogResult result = System.Windows.Forms.MessageBox.Show("服务已中断，该功能不可使用! 若使用发票开具等功能可切换为应急模式，是否切换为应急模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                            if (result == System.Windows.Forms.DialogResult.Cancel)
                            {
                                System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                return;
                            }
                            //发送失败置标志为应急模式
                            GlobalInfo.EnterpriseInfo.CurrentYJMS = "Y";
                        }
                    }
                    System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                    {
                        DialogResult result = System.Windows.Forms.MessageBox.Show("服务已联通，是否切换为正常在线模式?", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                        if (result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            System.Windows.Forms.MessageBox.Show("信息发送失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            return;
                        }
                        //发送成功置标志为正常模式
                        GlobalInfo.EnterpriseInfo.CurrentYJMS = "N";
                    }
                    bool bResult = OrgPackService.OrgPackSrv.ProceByReturnTirPack(rtnMsgBz, out rtnCode, out rtnMsg);
                    if (!bResult)
                    {
                        System.Windows.Forms.MessageBox.Show(messages + "删除失败！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                    }
                    else
                    {
                        // The local delete uses the first row's FPQH and FPZH together with Hzbh.
                        // The form closes only when that returns true; otherwise it stays open
                        // with no message.
                        if (FPManage.DeleteCDD(Hzbh,ds.Tables[0].Rows[0]["FPQH"].ToString(),ds.Tables[0].Rows[0]["FPZH"].ToString()))
                        {
                            System.Windows.Forms.MessageBox.Show(messages + "删除成功！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            this.Close();
                        }
                    }
                }
            }     
        }
    }

    /// <summary>
    /// Sub-package object for a request built from a DataSet: BDBox produces the request XML, and
    /// BizProc checks the reply's RtnCode and records failures in the inherited error fields.
    /// </summary>
    public class FphtServerPackBO : OrgPackService.DefaultSubPackBO
    {
        public FphtServerPackBO()
        {

    }
    #region 组建业务报文
    /// <summary>
    /// 组织业务报文
    /// </summary>
    /// <param name="Param"></param>
    /// <returns></returns>

    //业务包头调用该子包方法
    public override BasPostMeta.subPackageType[] BDBox(object Param)
    {
        // Param must be a DataSet, or the cast throws. Row 0 of its first table supplies the FROMS
        // and TOS header values.
        DataSet dsTbh = (DataSet)Param;

        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Xml.XmlWriterSettings writerSetting = new System.Xml.XmlWriterSettings();
        writerSetting.CloseOutput = true;
        writerSetting.Encoding = System.Text.Encoding.GetEncoding("gb2312");
        writerSetting.Indent = true;
        writerSetting.IndentChars = "\t";
        writerSetting.NewLineOnAttributes = true;
        // The writer encodes the XML as GB2312 into the in-memory stream, which is later returned
        // as the packet body.
        System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.GetEncoding("gb2312"));
        writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

        // Layout: taxXML holds NSRDZDAH, CZR_DM, LY and MB, followed by FPXX with one item element
        // per row.
        writer.WriteStartElement("taxXML");
        writer.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);//当前纳税人电子档案号
        writer.WriteElementString("CZR_DM", GlobalInfo.SysInfo.CurrentOperatorID);//操作员代码
        writer.WriteElementString("LY", dsTbh.Tables[0].Rows[0]["FROMS"].ToString());
        writer.WriteElementString("MB", dsTbh.Tables[0].Rows[0]["TOS"].ToString());
        

        writer.WriteStartElement("FPXX");
        // The row-0 reads above already throw on an empty table, so FPXX always has at least one
        // item whenever this loop is reached.
        for (int i = 0; i < dsTbh.Tables[0].Rows.Count; i++)
        {
            DataRow drd = dsTbh.Tables[0].Rows[i];
            writer.WriteStartElement("item");
            writer.WriteElementString("SWJGLX", drd["SWJGLX"].ToString());//机器类型
            writer.WriteElementString("FPZL_DM", drd["FPZL_DM"].ToString());//发票种类代码
            writer.WriteElementString("FP_DM", drd["FP_DM"].ToString());//发票代码
            writer.WriteElementString("FPQH", drd["FPQH"].ToString());//发票起号
            writer.WriteElementString("FPZH", drd["FPZH"].ToString());//发票至号
            writer.WriteElementString("FS", drd["FS"].ToString());//份数
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Flush pushes buffered output into the stream before ToArray copies it; the copy is taken
        // before Close releases the writer and its stream.
        writer.Flush();
        byte[] fileContents = stream.ToArray();
        writer.Close();
        // The decoded text is used only for the log entry.
        String packedStr = System.Text.Encoding.GetEncoding("gb2312").GetString(fileContents);

        IOService.WriteXmlLog(String.Format("{0}   库存回退请求业务报文:\r\n{1}", DateTime.Now, packedStr));

        // Returns a single sub-package with sort number 1 whose plaintext is the raw XML bytes.
        System.Collections.Generic.List<BasPostMeta.subPackageType> subList = new System.Collections.Generic.List<BasPostMeta.subPackageType>();
        BasPostMeta.subPackageType spt = new BasPostMeta.subPackageType();
        spt.id = 1;		//排序编号
        spt.plaintext = fileContents;		//明文
        subList.Add(spt);
        return subList.ToArray();
    }
    #endregion
    #region 处理业务返回
    //业务包头调用该子包方法
    public override void BizProc(object bizdata, object param)
    {
        // bizdata must be a byte array, which is decoded as GB2312 before it is logged and parsed.
        string result = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);

        IOService.WriteXmlLog(String.Format("{0}   库存回退返回业务报文:\r\n{1}", DateTime.Now, result));

        DataSet DsQryReturn = GetResponseDS(result, "taxXML");

        // Any RtnCode other than "00" copies RtnMsg into error, sets errcode to "-3" and clears
        // rtnstate. A "00" reply leaves those inherited fields as they were.
        if (!DsQryReturn.Tables[0].Rows[0]["RtnCode"].ToString().Equals("00"))
        {
            string msg = DsQryReturn.Tables[0].Rows[0]["RtnMsg"].ToString();
            error = msg;
            errcode = "-3";
            rtnstate = false;
            return;
        }

        return;
    }
    #endregion
}
    /// <summary>
    /// Sub-package object for a count query. Its request fields come from a Hashtable, and the
    /// count parsed from the reply is exposed through GetAddtionState.
    /// </summary>
    public class FpOnlineQryCountPackBO : OrgPackService.DefaultSubPackBO, OrgPackService.IGetStateEntend
    {
        /// <summary>
        /// Stays 0 until a reply with a COUNT element is processed, and keeps its last value across
        /// calls on the same instance.
        /// </summary>
        private int returnrccount = 0;
        public FpOnlineQryCountPackBO()
        {

        }
        #region 组建业务报文
        /// <summary>
        /// 组织业务报文
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>

        //业务包头调用该子包方法
        public override global::BasPostMeta.subPackageType[] BDBox(object Param)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Xml.XmlWriterSettings writerSetting = new System.Xml.XmlWriterSettings();
            writerSetting.CloseOutput = true;
            writerSetting.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            writerSetting.Indent = true;
            writerSetting.IndentChars = "\t";
            writerSetting.NewLineOnAttributes = true;
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.GetEncoding("gb2312"));
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            // A Param that is not a Hashtable yields null, and the GetEnumerator call then throws.
            // Each entry becomes one element named by its key and holding its value's text, so key
            // "X" with value 5 becomes <X>5</X>. Entries appear in the Hashtable's own enumeration
            // order.
            var ht = Param as System.Collections.Hashtable;
            writer.WriteStartElement("taxXML");
            writer.WriteStartElement("QUERY");
            writer.WriteElementString("NSRDZDAH", GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH);
            var ek = ht.GetEnumerator();
            while (ek.MoveNext())
            {
                writer.WriteElementString(ek.Key.ToString(), ek.Value.ToString());
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            byte[] fileContents = stream.ToArray();
            writer.Close();
            String packedStr = System.Text.Encoding.GetEncoding("gb2312").GetString(fileContents);
            IOService.WriteXmlLog(String.Format("{0}   开票点开具情况查询请求业务报文:\r\n{1}", DateTime.Now, packedStr));

            System.Collections.Generic.List<global::BasPostMeta.subPackageType> subList = new System.Collections.Generic.List<global::BasPostMeta.subPackageType>();
            global::BasPostMeta.subPackageType spt = new global::BasPostMeta.subPackageType();
            spt.id = 1;		//排序编号
            spt.plaintext = fileContents;		//明文
            subList.Add(spt);
            return subList.ToArray();
        }
        #endregion
        #region 处理业务返回
        //业务包头调用该子包方法
        public override void BizProc(object bizdata, object param)
        {
            string result = System.Text.Encoding.GetEncoding("gb2312").GetString((byte[])bizdata);
            IOService.WriteXmlLog(String.Format("{0}   开票点开具情况查询总数量返回业务报文:\r\n{1}", DateTime.Now, result));

            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(result);
            // Only a direct child of the root named COUNT is read. If it is missing, the previous
            // count is kept; if its text is not numeric, TryParse stores 0, so "12" gives 12 and
            // "abc" gives 0.
            var RCCONUT = doc.DocumentElement.SelectSingleNode("COUNT");
            if (RCCONUT != null)
                int.TryParse(RCCONUT.InnerText, out returnrccount);
        }
        #endregion

        #region IGetStateEntend 成员

        /// <summary>
        /// Returns the count boxed as an int, or 0 when no reply has set it.
        /// </summary>
        public object GetAddtionState()
        {
            return returnrccount;
        }

        #endregion
    }
}
