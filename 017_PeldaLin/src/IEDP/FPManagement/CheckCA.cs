/*
 * Asks for a password, unlocks the certificate through a hidden ActiveX control, and sets isOK
 * only when the certificate's issuer string matches and the current time falls inside its start
 * and end dates. On success the password, taxpayer number and a second certificate field are
 * copied into static members of FPManage for later use. Pressing Enter in the password box runs
 * the same check as the OK button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class CheckCA : Form
    {
        /// <summary>
        /// Becomes true only after every check passes. The form can also close after a wrong issuer
        /// or date, so callers must test this flag rather than rely on the form closing.
        /// </summary>
        public bool isOK = false;
        public string errmsg = string.Empty;
        public CheckCA()
        {
            InitializeComponent();
            
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string pwd = txtpwd.Text.Trim();
            try
            {
                // A new control is created on each attempt and added to the form before use,
                // because an AxHost wrapper only creates its ActiveX object once it is sited and
                // has a handle.
                AxCMSCOMLib.AxCMSCOM axCMSCOM = new AxCMSCOMLib.AxCMSCOM();
                axCMSCOM.BeginInit();
                this.Controls.Add(axCMSCOM);
                axCMSCOM.Visible = false;
                axCMSCOM.EndInit();

                if (axCMSCOM.SetPasswd("P11", pwd, 1))
                {
                    // Stored as soon as the password is accepted, so it stays set even if the
                    // issuer or date checks below then fail.
                    FPManage.CA_PWD = pwd;
                    string cer = axCMSCOM.GetCertEx(2);
                    if (!string.IsNullOrEmpty(cer))
                    {
                        string issuer = axCMSCOM.GetCertInfo(cer, 2007, "");
                        if (!issuer.Equals("AHCA"))
                        {
                            MessageBox.Show("证书颁发机构不匹配!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            FPManage.CA_NSRSBH = axCMSCOM.GetCertInfo(cer, 3005, "");//纳税人识别号
                            FPManage.CA_KPDID = axCMSCOM.GetCertInfo(cer, 3003, "");
                            string ksrq = axCMSCOM.GetCertInfo(cer, 3041, "");//证书有效起始日期
                            string jzrq = axCMSCOM.GetCertInfo(cer, 3042, "");//证书有效截至日期
                            DateTime tksrq;
                            // A date that can't be parsed becomes MinValue. For the start date
                            // this removes the lower bound; for the end date it makes the check
                            // below fail, because Now is always later than MinValue.
                            if (!DateTime.TryParse(ksrq, out tksrq))
                            {
                                tksrq = DateTime.MinValue;
                            }
                            DateTime tjzrq;
                            if (!DateTime.TryParse(jzrq, out tjzrq))
                            {
                                tjzrq = DateTime.MinValue;
                            }
                            if (DateTime.Now >= tksrq && DateTime.Now <= tjzrq)
                            {
                                isOK = true;
                            }
                            else
                            {
                                MessageBox.Show("当前时间不在证书有效期内!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("获取证书信息失败!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Every path after an accepted password clears it on the control, disposes the
                    // control and closes the form, whatever the result.
                    axCMSCOM.ClearPasswd();

                    this.Controls.Remove(axCMSCOM);
                    axCMSCOM.Dispose();
                    Close();
                }
                else
                {
                    // On a rejected password the form stays open so the user can retry, and the
                    // control is discarded so the next click builds a fresh one.
                    int errCode = axCMSCOM.ErrorCode;
                    MessageBox.Show(axCMSCOM.GetLastErrorInfo(errCode), "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    this.Controls.Remove(axCMSCOM);
                    axCMSCOM.Dispose();
                }
               

            }
            catch (Exception)
            {
                // Any exception, including failure to create the control, lands here. The form
                // stays open.
                MessageBox.Show("加载失败，请确认是否正确安装了CA驱动！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CheckCA_Load(object sender, EventArgs e)
        {
            txtpwd.Text = "";
            txtpwd.Focus();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void txtpwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The handler never reads its arguments, so passing nulls is harmless.
                btnOK_Click(null, null);
            }
        }

    }
}
