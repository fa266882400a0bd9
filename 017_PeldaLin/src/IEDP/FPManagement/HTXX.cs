/*
 * Edits one row of IEDP_FP_HTWH in a dialog. Opened with an ID it loads that row into the editors;
 * opened without one it starts blank, and Load fills cmbHYFL from FPManage.GetHYFL_MC and
 * reselects the stored HYFL_DM. On save, CheckValid gates the input; then, when
 * EnterpriseInfo.CurrentLXKJBZ is "Y", the row is inserted or updated locally, otherwise it is
 * packed as a "WP33" message, posted, and followed by a "WP34" message. If the post gets no reply
 * and FPManage.GetYJMSBZ returns "Y", the row is written locally with SCBZ=0, and a later
 * successful post runs Htxxsc to send such pending rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;


using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;

using System.Collections;
using PeldaLin.IEDP.FPManagement;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class HTXX : Form
    {
        /// <summary>
        /// Key of the row being edited; empty means the form creates a new row, and every save
        /// branch tests this to choose between update and insert.
        /// </summary>
        string ID = string.Empty;
        /// <summary>
        /// Value of the row's XH column, read in the edit constructor; it stays empty for new rows
        /// or when the column cannot be read, and then an edit is sent as an "In" entry rather than
        /// an "Up" entry.
        /// </summary>
        string XH = string.Empty;
        /// <summary>
        /// Text of the row's ZFBZ column; save compares its upper-cased form to "TRUE" to choose
        /// the trailing "N"/"Y" flag of the packed entry.
        /// </summary>
        string zfbz = string.Empty;
        /// <summary>
        /// Shared data service instance, used for the local update and insert statements and by
        /// Htxxsc to read pending rows.
        /// </summary>
        DataProviderService dps = Singleton<DataProviderService>.Instance;

        /// <summary>
        /// Creates the form for a new row: ID, XH and zfbz stay empty, so save takes the insert
        /// branches.
        /// </summary>
        public HTXX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the form for editing the row whose ID is given and copies its columns into the
        /// editors; cmbHYFL is not set here because its items only exist after HTXX_Load runs
        /// initHYFL.
        /// </summary>
        public HTXX(string _ID)
        {
            InitializeComponent();
            ID = _ID;
            // ID is placed directly into the query text, so it must be a value the ID column
            // accepts; if no row matches, the editors stay blank while ID is still set, so save
            // will try an update.
            DataSet ds = FPManage.Query("select * from IEDP_FP_HTWH where ID=" + ID);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                txtHTBH.Text = dr["HTBH"].ToString();
                txtHTSM.Text = dr["HTSM"].ToString();
                txtFKDWMC.Text = dr["FKDWMC"].ToString();
                txtFKDWSBH.Text = dr["FKDWSBH"].ToString();
                string qysj = dr["QYSJ"].ToString();
                // A stored date with '-' or '/' and a " 0:00:00" time part is shown without that
                // time part; any other text is shown as read.
                if ((-1!= qysj.IndexOf("-") || -1!=qysj.IndexOf("/")) && -1!= qysj.IndexOf(" 0:00:00"))
                {
                    // Cuts the last eight characters, which is exactly the length of " 0:00:00",
                    // leaving only the date part for the date editor.
                    cmbQYSJ.Text = qysj.Substring(0, qysj.Length - 8);
                }
                else
                {
                    cmbQYSJ.Text = qysj;
                }
                txtHTJE.Text = dr["HTJE"].ToString();
                cmbLYSJ.Text = dr["LYSJ"].ToString();
                // If the result has no XH column, the exception is swallowed and XH stays empty,
                // which later makes save send the row as new.
                try
                {
                    XH = dr["XH"].ToString();
                }
                catch 
                { 
                }
                meBZ.Text = dr["BZ"].ToString();
                // Kept only for save; it is not shown in any editor.
                zfbz = dr["ZFBZ"].ToString();
            }
        }

        /// <summary>
        /// Escapes text for a quoted SQL literal by doubling each single quote, e.g. a'b becomes
        /// a''b; null is returned unchanged. Only some of the values placed in the SQL statements
        /// below pass through it.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Saves the editors' contents. Local mode (CurrentLXKJBZ "Y") writes straight to
        /// IEDP_FP_HTWH. Otherwise the row is sent as a WP33 package and, if that reply is
        /// accepted, a WP34 package follows; the success message appears only after the WP34 reply
        /// is accepted. On a successful save the button is disabled so the same row is not sent
        /// twice.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // CheckValid shows its own message and focuses the bad editor, so a false result just
            // ends the click.
            if (CheckValid())
            {
                string ERR_CODE = "";
                string ERR_MSG = "";
                string MsgNo = "";


                // Value is the HYFL_DM code held by the selected item, not the displayed name.
                string HYFL = cmbHYFL.Value.ToString().Trim();
                string HTBH = txtHTBH.Text.Trim();
                string HTSM = txtHTSM.Text.Trim();
                string FKDWMC = txtFKDWMC.Text.Trim();
                string FKDWSBH = txtFKDWSBH.Text.Trim();
                // Normalised to yyyy-MM-dd before use; CheckValid only checks that the text is
                // non-empty, so text Convert.ToDateTime cannot parse raises an exception here.
                string QYSJ = Convert.ToDateTime(cmbQYSJ.Text.Trim()).ToString("yyyy-MM-dd"); 
                string HTJE = txtHTJE.Text.Trim();
                string LYSJ = cmbLYSJ.Text.Trim();
                string BZ = meBZ.Text.Trim();

                // "Y" selects the branch that never contacts the network and only writes the local
                // table.
                if (EnterpriseInfo.CurrentLXKJBZ.Equals("Y")) 
                {
                    if (!string.IsNullOrEmpty(ID))
                    {
                        string ExecWithTranSql = string.Empty;

                        // LYSJ is written only when given, so an empty LYSJ leaves the stored
                        // value untouched on update and omits the column on insert.
                        if (!string.IsNullOrEmpty(LYSJ))
                        {
                            // SCBZ=0 is set on every local update, which puts the row among those
                            // Htxxsc selects for upload.
                            ExecWithTranSql = "update IEDP_FP_HTWH set HYFL_DM='" + SqlText(HYFL) + "',HTBH='" + SqlText(HTBH) + "',HTSM='" + SqlText(HTSM) + "',FKDWSBH='" + SqlText(FKDWSBH) + "',FKDWMC='" + SqlText(FKDWMC) + "',QYSJ='" + QYSJ + "',HTJE='" + HTJE + "',LYSJ='" + LYSJ + "',SCBZ=0,BZ='" + SqlText(BZ) + "' where ID=" + ID + " ";
                        }
                        else
                        {
                            ExecWithTranSql = "update IEDP_FP_HTWH set HYFL_DM='" + SqlText(HYFL) + "',HTBH='" + SqlText(HTBH) + "',HTSM='" + SqlText(HTSM) + "',FKDWSBH='" + SqlText(FKDWSBH) + "',FKDWMC='" + SqlText(FKDWMC) + "',QYSJ='" + QYSJ + "',HTJE='" + HTJE + "',SCBZ=0,BZ='" + SqlText(BZ) + "' where ID=" + ID + " ";

                        }
                        if (dps.ExcuteCommandWithNonData(ExecWithTranSql))
                        {
                            MessageBox.Show("合同信息修改成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Disabling the button blocks a second click from writing the same row
                            // again; the form must be reopened to save once more.
                            btnSave.Enabled = false;
                        }
                        else
                        {
                            MessageBox.Show("合同信息修改失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        string ExecWithTranSql = string.Empty;

                        if (!string.IsNullOrEmpty(LYSJ))
                        {
                            // New local rows get the current NSRDZDAH and ZFBZ=0, SCBZ=0; with no
                            // XH they are also selected by Htxxsc.
                            ExecWithTranSql = "insert into IEDP_FP_HTWH (NSRDZDAH,HYFL_DM,HTBH,HTSM,FKDWSBH,FKDWMC,QYSJ,HTJE,LYSJ,ZFBZ,SCBZ,BZ) VALUES('" + EnterpriseInfo.CurrentNSRDZDAH + "','" + SqlText(HYFL) + "','" + SqlText(HTBH) + "','" + SqlText(HTSM) + "','" + SqlText(FKDWSBH) + "','" + SqlText(FKDWMC) + "','" + QYSJ + "','" + HTJE + "','" + LYSJ + "',0,0,'" + SqlText(BZ) + "')";
                        }
                        else
                        {
                            ExecWithTranSql = "insert into IEDP_FP_HTWH (NSRDZDAH,HYFL_DM,HTBH,HTSM,FKDWSBH,FKDWMC,QYSJ,HTJE,ZFBZ,SCBZ,BZ) VALUES('" + EnterpriseInfo.CurrentNSRDZDAH + "','" + SqlText(HYFL) + "','" + SqlText(HTBH) + "','" + SqlText(HTSM) + "','" + SqlText(FKDWSBH) + "','" + SqlText(FKDWMC) + "','" + QYSJ + "','" + HTJE + "',0,0,'" + SqlText(BZ) + "')";

                        }

                        if (dps.ExcuteCommandWithNonData(ExecWithTranSql))
                        {
                            MessageBox.Show("合同信息保存成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            btnSave.Enabled = false;
                        }
                        else
                        {
                            MessageBox.Show("合同信息保存失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                else
                {

                    // Non-local edit path: the row is packed for the remote service, with a local
                    // fallback when no reply comes.
                    if (!string.IsNullOrEmpty(ID))
                    {
                        Hashtable myHT = new Hashtable();
                        List<List<string>> lt = new List<List<string>>();
                        List<string> lt1 = new List<string>();

                        // Without an XH the edited row is sent as an "In" entry; with one, XH is
                        // prepended and it goes as "Up".
                        if (string.IsNullOrEmpty(XH))
                        {
                            // Field order in the packed entry is HYFL, HTBH, FKDWSBH, FKDWMC,
                            // QYSJ, HTJE, LYSJ, HTSM, BZ, then the flag; Htxxsc builds its entries
                            // in the same order.
                            lt1.Add(HYFL);
                            lt1.Add(HTBH);
                            lt1.Add(FKDWSBH);
                            lt1.Add(FKDWMC);
                            lt1.Add(QYSJ);
                            lt1.Add(HTJE);
                            lt1.Add(LYSJ);
                            lt1.Add(HTSM);
                            lt1.Add(BZ);
                            // The flag is "N" when zfbz reads as true (for example "True" from a
                            // boolean column) and "Y" otherwise, including when zfbz is empty.
                            if(zfbz.ToUpper().Equals("TRUE"))
                            {
                                lt1.Add("N");
                            }
                            else
                            {
                                lt1.Add("Y");
                            }
                            lt.Add(lt1);
                            myHT.Add("In", lt);

                        }
                        else
                        {
                            lt1.Add(XH);
                            lt1.Add(HYFL);
                            lt1.Add(HTBH);
                            lt1.Add(FKDWSBH);
                            lt1.Add(FKDWMC);
                            lt1.Add(QYSJ);
                            lt1.Add(HTJE);
                            lt1.Add(LYSJ);
                            lt1.Add(HTSM);
                            lt1.Add(BZ);
                            if (zfbz.ToUpper().Equals("TRUE"))
                            {
                                lt1.Add("N");
                            }
                            else
                            {
                                lt1.Add("Y");
                            }
                            lt.Add(lt1);
                            myHT.Add("Up", lt);
                        }

                        

                        

                        // MsgNo and the hashtable go to BuiTirPack; a null package ends the click
                        // with no message.
                        byte[] Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP33", out MsgNo, myHT);
                        if (null == Packbag)
                        {
                            return;
                        }

                        // A null reply is treated as the service being unreachable.
                        byte[] RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);

                        if (RtnBag == null)
                        {
                            // The local fallback happens only when GetYJMSBZ returns "Y";
                            // otherwise control falls through to the reply handling below with
                            // RtnBag still null.
                            if ("Y".Equals(FPManage.GetYJMSBZ()))
                            {
                                //服务中断，是否切换为应急模式？
                                if (PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    // The user is asked only when CurrentYJMS is "N"; the local
                                    // write below runs whether they choose OK or Cancel.
                                    DialogResult result = MessageBox.Show("服务中断，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (result == DialogResult.OK)
                                    {
                                        EnterpriseInfo.CurrentYJMS = "Y";
                                    }
                                }
                                
                                // Same statement as the local-mode update; SCBZ=0 leaves the row
                                // for Htxxsc to send once the service answers again.
                                string ExecWithTranSql = string.Empty;

                                if (!string.IsNullOrEmpty(LYSJ))
                                {
                                    ExecWithTranSql = "update IEDP_FP_HTWH set HYFL_DM='" + SqlText(HYFL) + "',HTBH='" + SqlText(HTBH) + "',HTSM='" + SqlText(HTSM) + "',FKDWSBH='" + SqlText(FKDWSBH) + "',FKDWMC='" + SqlText(FKDWMC) + "',QYSJ='" + QYSJ + "',HTJE='" + HTJE + "',LYSJ='" + LYSJ + "',SCBZ=0,BZ='" + SqlText(BZ) + "' where ID=" + ID + " ";
                                }
                                else
                                {
                                    ExecWithTranSql = "update IEDP_FP_HTWH set HYFL_DM='" + SqlText(HYFL) + "',HTBH='" + SqlText(HTBH) + "',HTSM='" + SqlText(HTSM) + "',FKDWSBH='" + SqlText(FKDWSBH) + "',FKDWMC='" + SqlText(FKDWMC) + "',QYSJ='" + QYSJ + "',HTJE='" + HTJE + "',SCBZ=0,BZ='" + SqlText(BZ) + "' where ID=" + ID + " ";

                                }
                                if (dps.ExcuteCommandWithNonData(ExecWithTranSql))
                                {
                                    MessageBox.Show("合同信息修改成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    btnSave.Enabled = false;
                                    // Returns here so the null reply never reaches the WP33/WP34
                                    // processing below.
                                    return;
                                }
                                else
                                {
                                    MessageBox.Show("合同信息修改失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return;
                                }
                                
                            }
                        }
                        else
                        {
                            // A reply arrived, so a form left in the fallback mode ("Y") is
                            // switched back to "N" with a notice.
                            if (PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                            {
                                MessageBox.Show("服务已经联通，系统将切换到正常在线模式", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                EnterpriseInfo.CurrentYJMS = "N";

                            }
                        }

                        // Before the current reply is processed, Htxxsc sends rows saved earlier
                        // in fallback; because ID is set it leaves out the row being edited.
                        if (RtnBag != null)
                        {
                            //存在上传的数据的话，就先上传数据
                            Htxxsc();
                        }

                        // The WP33 reply must be accepted before the WP34 package is built;
                        // ERR_CODE and ERR_MSG are filled but not shown.
                        if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                        {
                            // The WP34 package carries an empty string as its payload.
                            Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP34", out MsgNo, "");
                            if (null == Packbag)
                            {
                                return;
                            }
                            RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);
                            // If the WP34 post returns null, no message is shown and the button
                            // stays enabled.
                            if (null != RtnBag)
                            {
                                if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                                {
                                    MessageBox.Show("合同信息修改成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    btnSave.Enabled = false;
                                }
                                else
                                {
                                    MessageBox.Show("合同信息修改失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("合同信息修改失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        // Non-local new-row path: same flow as the edit path, always as an "In"
                        // entry.
                        Hashtable myHT = new Hashtable();
                        List<List<string>> lt = new List<List<string>>();
                        List<string> lt1 = new List<string>();

                        
                        lt1.Add(HYFL);
                        lt1.Add(HTBH);
                        lt1.Add(FKDWSBH);
                        lt1.Add(FKDWMC);
                        lt1.Add(QYSJ);
                        lt1.Add(HTJE);
                        lt1.Add(LYSJ);
                        lt1.Add(HTSM);
                        lt1.Add(BZ);
                        // A new row has no stored ZFBZ, so the flag is always "Y".
                        lt1.Add("Y");
                        lt.Add(lt1);
                        myHT.Add("In", lt);
    

                        // Same WP33 packing as in the edit path; a null package ends the click
                        // with no message.
                        byte[] Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP33", out MsgNo, myHT);
                        if (null == Packbag)
                        {
                            return;
                        }

                        byte[] RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);

                        if (RtnBag == null)
                        {
                            // Fallback for a new row: when allowed, it is inserted locally with
                            // SCBZ=0 and no XH, so Htxxsc sends it later as an "In" entry.
                            if ("Y".Equals(FPManage.GetYJMSBZ()))
                            {
                                //服务中断，是否切换为应急模式？
                                if (PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("N"))
                                {
                                    DialogResult result = MessageBox.Show("服务中断，是否切换为应急模式?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (result == DialogResult.OK)
                                    {
                                        EnterpriseInfo.CurrentYJMS = "Y";
                                    }
                                }

                                string ExecWithTranSql = string.Empty;

                                if (!string.IsNullOrEmpty(LYSJ))
                                {
                                    ExecWithTranSql = "insert into IEDP_FP_HTWH (NSRDZDAH,HYFL_DM,HTBH,HTSM,FKDWSBH,FKDWMC,QYSJ,HTJE,LYSJ,ZFBZ,SCBZ,BZ) VALUES('" + EnterpriseInfo.CurrentNSRDZDAH + "','" + SqlText(HYFL) + "','" + SqlText(HTBH) + "','" + SqlText(HTSM) + "','" + SqlText(FKDWSBH) + "','" + SqlText(FKDWMC) + "','" + QYSJ + "','" + HTJE + "','" + LYSJ + "',0,0,'" + SqlText(BZ) + "')";
                                }
                                else
                                {
                                    ExecWithTranSql = "insert into IEDP_FP_HTWH (NSRDZDAH,HYFL_DM,HTBH,HTSM,FKDWSBH,FKDWMC,QYSJ,HTJE,ZFBZ,SCBZ,BZ) VALUES('" + EnterpriseInfo.CurrentNSRDZDAH + "','" + SqlText(HYFL) + "','" + SqlText(HTBH) + "','" + SqlText(HTSM) + "','" + SqlText(FKDWSBH) + "','" + SqlText(FKDWMC) + "','" + QYSJ + "','" + HTJE + "',0,0,'" + SqlText(BZ) + "')";

                                }

                                if (dps.ExcuteCommandWithNonData(ExecWithTranSql))
                                {
                                    MessageBox.Show("合同信息保存成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    btnSave.Enabled = false;
                                    // Returns so the null reply is not processed.
                                    return;
                                }
                                else
                                {
                                    MessageBox.Show("合同信息保存失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return;
                                }  
                                        
                            }
                        }
                        else
                        {
                            if (PeldaLin.IEDP.GlobalInfo.EnterpriseInfo.CurrentYJMS.Equals("Y"))
                            {
                                MessageBox.Show("服务已经联通，系统将切换到正常在线模式", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                EnterpriseInfo.CurrentYJMS = "N";
                                
                            }
                        }

                        // ID is empty here, so Htxxsc sends every pending row.
                        if (RtnBag != null)
                        {
                            //存在上传的数据的话，就先上传数据
                            Htxxsc();
                        }

                        // As in the edit path, only an accepted WP33 reply leads to the WP34
                        // exchange.
                        if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                        {
                            Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP34", out MsgNo, "");
                            if (null == Packbag)
                            {
                                return;
                            }
                            RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);
                            if (null != RtnBag)
                            {
                                if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                                {
                                    MessageBox.Show("合同信息保存成功", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    btnSave.Enabled = false;
                                }
                                else
                                {
                                    MessageBox.Show("合同信息保存失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("合同信息保存失败", "错误信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }

                
                
            }
        }
        /// <summary>
        /// Sends rows that are still pending locally: those with SCBZ=0 or no XH. Rows without XH
        /// go to "In", rows with XH that are marked void (ZFBZ true) go to "De" with only their XH,
        /// and other rows with XH go to "Up" with XH first. The three lists go in one WP33 package,
        /// then a WP34 package follows. Outcomes are not shown to the user.
        /// </summary>
        void Htxxsc()
        {
            string ERR_CODE = "";
            string ERR_MSG = "";
            string MsgNo = "";

            Hashtable myHT = new Hashtable();
            List<List<string>> lt = new List<List<string>>();
            List<List<string>> lt1 = new List<List<string>>();
            List<List<string>> lt2 = new List<List<string>>();

            string sql2 = string.Empty;
            // When editing, the current row is left out because btnSave_Click sends it itself.
            if (!string.IsNullOrEmpty(ID))
            {
                sql2 = "select * from IEDP_FP_HTWH where (SCBZ=0 or XH is NULL) and ID<>" + ID;
            }
            else
            {
                sql2 = "select * from IEDP_FP_HTWH where SCBZ=0 or XH is NULL";
            }
            
            DataSet ds2 = dps.QueryData(sql2);

            // With no pending rows nothing is packed or posted.
            if (ds2.Tables[0].Rows.Count > 0)
            {
                
                for (int i = 0; i < ds2.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds2.Tables[0].Rows[i];
                    string SCBZ = dr["SCBZ"].ToString().ToUpper();
                    string ZFBZ = dr["ZFBZ"].ToString().ToUpper();

                    string strXH = string.Empty;
                    // A missing XH column leaves strXH empty, so the row is treated as never sent.
                    try
                    {
                        strXH = dr["XH"].ToString().ToUpper();
                    }
                    catch
                    {
                    }

                    if (string.IsNullOrEmpty(strXH))
                    {
                        List<string> lt4 = new List<string>();
                        lt4.Add(dr["HYFL_DM"].ToString());
                        lt4.Add(dr["HTBH"].ToString());
                        lt4.Add(dr["FKDWSBH"].ToString());
                        lt4.Add(dr["FKDWMC"].ToString());
                        // The stored date is reformatted to yyyy-MM-dd as in btnSave_Click; a
                        // value DateTime.Parse rejects throws and ends the loop.
                        lt4.Add(DateTime.Parse(dr["QYSJ"].ToString()).ToString("yyyy-MM-dd"));
                        lt4.Add(dr["HTJE"].ToString());
                        lt4.Add(dr["LYSJ"].ToString());
                        lt4.Add(dr["HTSM"].ToString());
                        lt4.Add(dr["BZ"].ToString());
                        if (dr["ZFBZ"].ToString().ToUpper().Equals("TRUE"))
                        {
                            lt4.Add("N");
                        }
                        else
                        {
                            lt4.Add("Y");
                        }
                        lt.Add(lt4);
                    }

                    // The query makes SCBZ=0 true for every row with an XH, but this also requires
                    // its text to read "FALSE", as a boolean column gives.
                    if (!string.IsNullOrEmpty(strXH) && SCBZ.Equals("FALSE"))
                    {
                        // A void row is sent only by XH so the remote side can drop it.
                        if (ZFBZ.Equals("TRUE"))
                        {
                            List<string> lt4 = new List<string>();
                            lt4.Add(dr["XH"].ToString());
                            lt2.Add(lt4);
                        }
                        else
                        {
                            List<string> lt4 = new List<string>();
                            lt4.Add(dr["XH"].ToString());
                            lt4.Add(dr["HYFL_DM"].ToString());
                            lt4.Add(dr["HTBH"].ToString());
                            lt4.Add(dr["FKDWSBH"].ToString());
                            lt4.Add(dr["FKDWMC"].ToString());
                            lt4.Add(DateTime.Parse(dr["QYSJ"].ToString()).ToString("yyyy-MM-dd"));
                            lt4.Add(dr["HTJE"].ToString());
                            lt4.Add(dr["LYSJ"].ToString());
                            lt4.Add(dr["HTSM"].ToString());
                            lt4.Add(dr["BZ"].ToString());
                            if (dr["ZFBZ"].ToString().ToUpper().Equals("TRUE"))
                            {
                                lt4.Add("N");
                            }
                            else
                            {
                                lt4.Add("Y");
                            }
                            lt1.Add(lt4);
                        }
                        
                    }
                }
                // All three keys are always added, even when a list is empty.
                myHT.Add("In", lt);
                myHT.Add("De", lt2);
                myHT.Add("Up", lt1);

                byte[] Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP33", out MsgNo, myHT);
                if (null == Packbag)
                {
                    return;
                }
                byte[] RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);
                if (RtnBag != null)
                {
                    if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                    {
                        Packbag = OrgPackService.OrgPackSrv.BuiTirPack("WP34", out MsgNo, "");
                        if (null == Packbag)
                        {
                            return;
                        }
                        RtnBag = PeldaLin.IEDP.CommunicatServic.HttpNetProvider.SyncNetPost(Packbag);
                        if (null != RtnBag)
                        {
                            // Both replies are processed, but the result is ignored and SCBZ is
                            // not changed by this method.
                            if (OrgPackService.OrgPackSrv.ProceByReturnTirPack(RtnBag, out ERR_CODE, out ERR_MSG))
                            {
 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refills cmbHYFL from FPManage.GetHYFL_MC: each item shows HYFL_MC, holds HYFL_DM as its
        /// value and has no image (-1). When editing, it then selects the item whose value equals
        /// the row's HYFL_DM.
        /// </summary>
        private void initHYFL()
        {
            DataSet ds = FPManage.GetHYFL_MC();
            cmbHYFL.Properties.Items.Clear();
            // With no data the list stays empty and the stored code is not selected either, so
            // CheckValid will reject the save.
            if (ds==null)
                return;
            if (ds.Tables[0].Rows.Count > 0)
            {
                // One slot per row, so an empty table leaves nothing to add.
                DevExpress.XtraEditors.Controls.ImageComboBoxItem[] newcommande = new DevExpress.XtraEditors.Controls.ImageComboBoxItem[ds.Tables[0].Rows.Count];
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = ds.Tables[0].Rows[i];
                    string hyflmc = dr["HYFL_MC"].ToString();
                    string hyfldm = dr["HYFL_DM"].ToString();
                    DevExpress.XtraEditors.Controls.ImageComboBoxItem item = new DevExpress.XtraEditors.Controls.ImageComboBoxItem(hyflmc, hyfldm, -1);
                    newcommande[i] = item;

                }
                if (newcommande.Length > 0)
                {
                    cmbHYFL.Properties.Items.AddRange(newcommande);
                }

            }
            // Starts with no selection; a new row keeps it that way.
            cmbHYFL.SelectedIndex = -1;
            if (!string.IsNullOrEmpty(ID))
            {
                // Re-reads the row to get HYFL_DM, which the constructor did not keep.
                DataSet ds2 = FPManage.Query("select * from IEDP_FP_HTWH where ID=" + ID);
                if (ds2.Tables[0].Rows.Count > 0)
                {
                    string HYFL_DM=ds2.Tables[0].Rows[0]["HYFL_DM"].ToString();
                    DevExpress.XtraEditors.Controls.ImageComboBoxItemCollection comboboxs = cmbHYFL.Properties.Items;
                    // The loop does not stop at the first match, so with duplicate codes the last
                    // matching item is selected; with no match nothing is selected.
                    foreach (DevExpress.XtraEditors.Controls.ImageComboBoxItem item in comboboxs)
                    {
                        if (item.Value.ToString() == HYFL_DM)
                        {
                            cmbHYFL.SelectedItem = item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the editors in the same order as on screen and stops at the first problem,
        /// showing a message and focusing that editor. Six fields are required; HTJE and LYSJ are
        /// optional but must parse as decimal when given.
        /// </summary>
        private bool CheckValid()
        {
            if (string.IsNullOrEmpty(cmbHYFL.Text.Trim()))
            {
                MessageBox.Show("请输入【行业名称】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbHYFL.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtHTBH.Text.Trim()))
            {
                MessageBox.Show("请输入【合同编号】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtHTBH.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtHTSM.Text.Trim()))
            {
                MessageBox.Show("请输入【合同说明】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtHTSM.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtFKDWMC.Text.Trim()))
            {
                MessageBox.Show("请输入【付款单位名称】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFKDWMC.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtFKDWSBH.Text.Trim()))
            {
                MessageBox.Show("请输入【付款单位ID】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFKDWSBH.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(cmbQYSJ.Text.Trim()))
            {
                MessageBox.Show("请输入【签约时间】", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbQYSJ.Focus();
                return false;
            }
            try
            {
                // An empty amount is allowed; otherwise decimal.Parse must succeed, e.g. "12.5"
                // passes and "12a" fails.
                if (!string.IsNullOrEmpty(txtHTJE.Text.Trim()))
                {
                    decimal TempValue = decimal.Parse(txtHTJE.Text.Trim());
                }
            }
            catch
            {
                MessageBox.Show("【合同金额】录入不合法", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtHTJE.Focus();
                return false;
            }
            try
            {
                if (!string.IsNullOrEmpty(cmbLYSJ.Text.Trim()))
                {

                    // The length uses the untrimmed text, so " 123 " (5 characters) is rejected
                    // though it trims to 3.
                    if (cmbLYSJ.Text.Length > 4)
                    {
                        MessageBox.Show("【履约时间】录入不合法", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        cmbLYSJ.Focus();
                        return false;
                    }

                    // Only parsed to prove it is numeric: "12" passes, "1.5x" lands in the catch
                    // and shows the same message.
                    decimal TempValue = decimal.Parse(cmbLYSJ.Text.Trim());
                }
            }
            catch
            {
                MessageBox.Show("【履约时间】录入不合法", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbLYSJ.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The combo list needs the form's controls, so it is filled on Load, after the constructor
        /// has set the other editors.
        /// </summary>
        private void HTXX_Load(object sender, EventArgs e)
        {
            initHYFL();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps HTJE at no more than two decimals as the user types. Text that does not parse,
        /// such as "abc", is left as it is.
        /// </summary>
        private void txtHTJE_TextChanged(object sender, EventArgs e)
        {
            string a = txtHTJE.Text;

            if (!string.IsNullOrEmpty(a))
            {
                try
                {
                    decimal TempValue = decimal.Parse(a);
                    // Math.Round uses banker's rounding: "3.14159" becomes 3.14 and "3.145" also
                    // becomes 3.14, because the midpoint rounds to even.
                    if (Math.Round(TempValue, 2) != TempValue)
                    {
                        // Setting Text raises TextChanged again, but the rounded value then equals
                        // itself, so it stops after one extra call.
                        txtHTJE.Text = Math.Round(TempValue, 2).ToString();
                    }
                }
                catch
                {
                }
            }
        }

    }
}
