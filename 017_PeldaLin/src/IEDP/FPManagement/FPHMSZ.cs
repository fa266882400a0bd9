/*
 * Lets the user pick a code and type a number, then splits or marks the stored range rows that
 * hold that number. The constructor keeps three strings. Load fills the combo box and the text box
 * from them. Save passes the stored fpzl_dm, with whatever the combo box and text box hold at that
 * moment, to SetFPKC and reports the result in a message box. SetFPKC finds the row whose FPQH to
 * FPZH range holds the number. It sends a delete statement and a copy of all rows in one
 * UpdateDataComplix call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;
using System.Data;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPHMSZ : Form
    {
        /// <summary>
        /// Set only by the constructor. fpzl_dm also filters the combo box list and is the kind
        /// passed to SetFPKC, since the user cannot change it here.
        /// </summary>
        private string fp_dm = string.Empty;
        private string fphm = string.Empty;
        private string fpzl_dm = string.Empty; 
        
        public FPHMSZ(string _fpzl_dm,string _fp_dm,string _fphm)
        {
            InitializeComponent();
            fpzl_dm = _fpzl_dm;
            fp_dm = _fp_dm;
            fphm = _fphm;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
       
        private void btnSave_Click(object sender, EventArgs e)
        {          
            if (SetFPKC(fpzl_dm,this.cmbFP_DM.Text,this.txtFPHM.Text))
            {
                System.Windows.Forms.MessageBox.Show("设置当期开具号码成功！", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("设置当期开具号码失败！", "提示信息！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. Load passes the field, so the code given
        /// to the constructor is listed first and selected.
        /// </summary>
        private void initFP_DM(string fp_dm) 
        {
            System.Data.DataSet ds = FPManage.GetFP_DMS(fp_dm, fpzl_dm);
            cmbFP_DM.Properties.Items.Clear();
            cmbFP_DM.Properties.Items.BeginUpdate();
            try
            {
                // The code passed in is added first, so the list is never empty when that code is
                // selected below.
                cmbFP_DM.Properties.Items.Add(fp_dm);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    System.Data.DataRow dr = ds.Tables[0].Rows[i];
                    string _fp_dm = dr["FP_DM"].ToString();
                    cmbFP_DM.Properties.Items.Add(_fp_dm);
                }
            }
            finally
            {
                cmbFP_DM.Properties.Items.EndUpdate();
            }
            this.cmbFP_DM.SelectedItem = fp_dm;
        }
        private void FPHMSZ_Load(object sender, EventArgs e)
        {
            initFP_DM(fp_dm);
            this.txtFPHM.Text = fphm;
        }

        /// <summary>
        /// Doubles each single quote, so O'B becomes O''B inside the quoted SQL literal. A null
        /// value stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when some row's range holds the number and the update call succeeds.
        /// Empty input shows a prompt before returning false.
        /// </summary>
        public bool SetFPKC(string fpzl_dm,string fp_dm,string fphm)
        {
            if (string.IsNullOrEmpty(fphm).Equals(true))
            {
                System.Windows.Forms.MessageBox.Show("请输入发票起号！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // Non-numeric text returns false.
            int _fphm;//当前开具号码
            if (!int.TryParse(fphm, out _fphm))
                return false;

            // The delete statement is built once and is used by both branches below.
            DataSet FP_KC = FPManage.GetKCByZLAndDm(fpzl_dm, fp_dm);//获取库存数据
            string strupt_sql = "delete from IEDP_FP_KC  where FPZL_DM='" + SqlText(fpzl_dm) + "' and FP_DM='" + SqlText(fp_dm) + "' and NSRDZDAH='" + SqlText(EnterpriseInfo.CurrentNSRDZDAH) + "'";
            DataProviderService DataProviderServ = Singleton<DataProviderService>.Instance;
            // The first row whose range holds the number decides the outcome. Any later rows are
            // not looked at.
            for (int i = 0; i < FP_KC.Tables[0].Rows.Count; i++)
            {
                DataRow drx = FP_KC.Tables[0].Rows[i];
                int newfphm = int.Parse(drx["FPQH"].ToString());
                int zh = int.Parse(drx["FPZH"].ToString());
                // If the number is the range start, the whole row is marked CFBZ = Y and nothing
                // is split.
                if (_fphm == newfphm) 
                {
                    drx["CFBZ"] = "Y";
                    // The "where 1=0" query returns no rows, only the iedp_fp_kc columns, giving
                    // an empty table to copy rows into.
                    DataSet data=DataProviderServ.QueryData("select * from iedp_fp_kc where 1=0");
                    // Every row is copied, not only the changed one, because the delete covers all
                    // rows for this kind, code and NSRDZDAH.
                    foreach (DataRow dr in FP_KC.Tables[0].Rows)//把数据填充到一个专门专门存储数据的dataset中
                    {
                        DataRow dr1 = data.Tables[0].NewRow();
                        dr1.ItemArray = dr.ItemArray;
                        data.Tables[0].Rows.Add(dr1);
                    }
                    List<object> items = new List<object>();//用于update语句以及数据集
                    items.Add(strupt_sql);
                    items.Add(data);
                    if (FPManage.UpdateDataComplix(items, new string[] { "IEDP_FP_KC" }))//如果更新成功，返回成功
                        return true;
                    return false;
                }
                else if ((_fphm > newfphm && _fphm < zh) || _fphm == zh)
                {
                    // The copy is taken before drx is changed, so new_dr keeps the original FPZH
                    // as its end.
                    DataRow new_dr = FP_KC.Tables[0].NewRow();
                    new_dr.ItemArray = drx.ItemArray;
                    // Written as eight digits with leading zeros, the same form used for FPQH
                    // below.
                    drx["FPZH"] = (_fphm - 1).ToString("00000000");
                    drx["FS"] = Convert.ToInt32(drx["FPZH"]) - Convert.ToInt32(drx["FPQH"]) + 1;
                    drx["CFBZ"] = System.DBNull.Value;

                    new_dr["FPQH"] = _fphm.ToString("00000000");
                    new_dr["FS"] = Convert.ToInt32(new_dr["FPZH"]) - Convert.ToInt32(new_dr["FPQH"]) + 1;
                    new_dr["CFBZ"] = "Y";
                    FP_KC.Tables[0].Rows.Add(new_dr);
                    DataSet data = DataProviderServ.QueryData("select * from iedp_fp_kc where 1=0");
                    foreach (DataRow dr in FP_KC.Tables[0].Rows)//把数据填充到一个专门专门存储数据的dataset中
                    {
                        DataRow dr1 = data.Tables[0].NewRow();
                        dr1.ItemArray = dr.ItemArray;
                        data.Tables[0].Rows.Add(dr1);
                    }
                    List<object> items = new List<object>();//用于update语句以及数据集
                    items.Add(strupt_sql);
                    items.Add(data);
                    if (FPManage.UpdateDataComplix(items, new string[] { "IEDP_FP_KC" }))//如果更新成功，返回成功
                        return true;
                    return false;
                }
            }
            // Reached when no row's range holds the number, so nothing is written.
            return false;
        }
       
    }
}
