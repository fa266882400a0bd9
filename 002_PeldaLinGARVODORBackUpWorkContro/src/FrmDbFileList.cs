/*
 * Dialog for picking a restore point from the backup log. A date-range choice in the combo box
 * fills the two pickers. A query passes that range to ReadLog(begin, end), binds the returned
 * newest-first list to the grid, and AddSerial then numbers the rows. On OK the PATH of the
 * selected row is kept for GetFileName and the dialog returns OK; Cancel returns Cancel without
 * setting it. rowCount and lst hold the result of the last query, and btnOk_Click relies on
 * rowCount to decide whether a row can be chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.MsgService;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    public partial class FrmDbFileList : Form
    {
        #region 变量

        //保存获取的备份路径
        private string _GetFileName;
        /// <summary>
        /// Row count of the last query, from load or from the query button; while it is zero, OK
        /// shows a message instead of reading the grid.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// The list last bound to the grid as DataSource; its items are the BACKUPLOGDATABASELOG
        /// entries returned by ReadLog.
        /// </summary>
        System.Collections.ArrayList lst = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmDbFileList()
        {
            InitializeComponent();

            // Whole-row selection means clicking any cell selects its row, so btnOk_Click can read
            // the path from SelectedRows[0].
            this.dgView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        #endregion

        #region 属性
        /// <summary>
        /// 获取备份文件路径
        /// </summary>
        public string GetFileName
        {
            get
            {
                // Null until OK has been accepted with a row selected; after that it is the PATH
                // value of that row.
                return _GetFileName;
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 根据下拉框状态改变备份日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combDateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index follows the GetDateType order: today, yesterday, this month, last month, this
            // year, last year, custom.
            int i = this.combDateType.SelectedIndex;

            // The index is -1 when nothing is selected; the pickers are then left as they are.
            if (i > -1)
            {
                // Today's date as year-month-day without zero padding, joined below with a
                // start-of-day or end-of-day time so each range covers whole days.
                string y_m_d = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
                string start = " 00:00:00";
                string end = " 23:59:59";

                //自定义时间控件禁用
                this.DateTimePickerState(false);

                switch (i)
                {
                    //今天
                    case 0:
                        this.dPickStart.Value = DateTime.Parse(y_m_d + start);
                        this.dPickEnd.Value = DateTime.Parse(y_m_d + end);
                        break;

                    //昨天
                    case 1:
                        // The shift back one day happens after parsing, so AddDays handles month
                        // and year boundaries.
                        this.dPickStart.Value = DateTime.Parse(y_m_d + start).AddDays(-1);
                        this.dPickEnd.Value = DateTime.Parse(y_m_d + end).AddDays(-1);
                        break;

                    //本月
                    case 2:
                        // Start is day 1 of the month; the end uses DaysInMonth, so a 30-day month
                        // ends on the 30th at 23:59:59 and February follows leap years.
                        this.dPickStart.Value = DateTime.Parse(DateTime.Now.Year + "-" + DateTime.Now.Month + "-1" + start);
                        this.dPickEnd.Value = DateTime.Parse(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) + end);
                        break;

                    //上月
                    case 3:
                        // Stepping back one month before taking the year and month makes January
                        // give December of the previous year.
                        DateTime time = DateTime.Now.AddMonths(-1);
                        this.dPickStart.Value = DateTime.Parse(time.Year + "-" + time.Month + "-1" + start);
                        this.dPickEnd.Value = DateTime.Parse(time.Year + "-" + time.Month + "-" + DateTime.DaysInMonth(time.Year, time.Month) + end);
                        break;

                    //本年
                    case 4:
                        // Covers the whole calendar year, from the first of January to the end of
                        // the thirty-first of December.
                        this.dPickStart.Value = DateTime.Parse(DateTime.Now.Year + "-1-1" + start);
                        this.dPickEnd.Value = DateTime.Parse(DateTime.Now.Year + "-12-31" + end);
                        break;

                    //去年
                    case 5:
                        this.dPickStart.Value = DateTime.Parse(DateTime.Now.AddYears(-1).Year + "-1-1" + start);
                        this.dPickEnd.Value = DateTime.Parse(DateTime.Now.AddYears(-1).Year + "-12-31" + end);
                        break;

                    //自定义
                    case 6:
                        // Custom only enables the pickers; they keep whatever range they last
                        // held.
                        this.DateTimePickerState(true);
                        break;

                    //默认今日
                    default:
                        // Any other index falls back to today's range.
                        this.dPickStart.Value = DateTime.Parse(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + start);
                        this.dPickEnd.Value = DateTime.Parse(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + end);

                        break;
                }

            }
        }

        /// <summary>
        /// 查看备份日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowLog_Click(object sender, EventArgs e)
        {
            // Queries with the picker values as they stand, so a custom range is used exactly as
            // the user set it; both bounds are inclusive.
            lst = Singleton<LogOperation>.Instance.ReadLog(this.dPickStart.Value, this.dPickEnd.Value);
            this.rowCount = lst.Count;

            // With no match the grid is hidden and a message dialog is shown; lst still holds the
            // empty list.
            if (this.rowCount == 0)
            {
                this.dgView.Visible = false;
                MessageDialog.Show(1130028);

            }
            else
            {
                this.dgView.Visible = true;
                this.dgView.DataSource = lst;

                // Serial numbers are written after binding because the rows only exist once
                // DataSource is set; they run from 1 to rowCount.
                this.AddSerial(this.rowCount);
            }
        }

        /// <summary>
        /// 确定，获得备份路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // rowCount reflects the last query, so OK is refused while that query found nothing.
            if (this.rowCount > 0)
            {
                if (this.dgView.SelectedRows.Count > 0)
                {
                    // Reads the cell of the backupPath column, which is bound to PATH; setting
                    // DialogResult closes the dialog when it is shown modally.
                    _GetFileName = this.dgView.SelectedRows[0].Cells["backupPath"].Value.ToString();
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageDialog.Show(1130029);

                }
            }
            else
            {
                MessageDialog.Show(1130030);

            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // GetFileName is left unchanged.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 窗体载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmDbFileList_Load(object sender, EventArgs e)
        {
            //设置固定不能最大化
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            //初始化下拉框
            this.combDateType.Items.AddRange(DBFileOpeGlobalInfo.GetDateType);
            // Setting the index raises SelectedIndexChanged, which fills the pickers with today's
            // range; the ReadLog call below depends on this running first.
            this.combDateType.SelectedIndex = 0;

            // Same query and binding as btnShowLog_Click, but an empty result only hides the grid,
            // without a message.
            lst = Singleton<LogOperation>.Instance.ReadLog(this.dPickStart.Value, this.dPickEnd.Value);
            this.rowCount = lst.Count;
            if (this.rowCount == 0)
            {
                this.dgView.Visible = false;
            }
            else
            {
                this.dgView.Visible = true;
                this.dgView.DataSource = lst;

                this.AddSerial(this.rowCount);
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 自定义时间控件状态
        /// </summary>
        private void DateTimePickerState(bool state)
        {
            this.dPickStart.Enabled = state;
            this.dPickEnd.Enabled = state;
        }
        /// <summary>
        /// 序号列
        /// </summary>
        /// <param name="rows"></param>
        private void AddSerial(int rows)
        {
            for (int i = 0; i < rows; i++)
            {
                // Column found by the name "serial", the one column not bound to data; row i gets
                // i+1.
                this.dgView.Rows[i].Cells["serial"].Value = i+1;
            }
        }

        #endregion

    }
}
