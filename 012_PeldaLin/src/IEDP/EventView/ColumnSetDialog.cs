/*
 * Lets the user pick which event-log columns are shown and in what order. The constructor loads
 * the shared column list from the ColumServ singleton into the checked list box, and the toolbar
 * handlers change check states or swap entries. Apply rewrites that same shared list in the
 * on-screen order and messages the host control. OK applies and then closes; Cancel only closes,
 * so changes made by an earlier Apply stay in effect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using PeldaLin.IEDP.BaseClasses;

namespace PeldaLin.IEDP.EventView
{
    public partial class ColumnSetDialog : Form
    {
        /// <summary>
        /// Host control that receives the column-change message. Only Apply reads it.
        /// </summary>
        private UserControl container;
        #region sendmessage
        /// <summary>
        /// 和windows api 交互的函数
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll",
            EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wparam, int lParam);
        #endregion
        public ColumnSetDialog(UserControl container)
        {
            InitializeComponent();
            InitListBox();
            this.container = container;
        }
        #region method
        /// <summary>
        /// Each list item wraps the OrmSet object itself, not a copy of its caption. Apply later
        /// casts item.Value back to OrmSet, so anything added to this list must be an OrmSet.
        /// </summary>
        private void InitListBox()
        {
            listColumns.Items.Clear();
            foreach (OrmSet item in Singleton<ColumServ>.Instance.CurrentColumsSets)
            {
                listColumns.Items.Add(item, item.IsCheck);
            }
        }
        #endregion
        private void btnselAll_ItemClick(object sender, ItemClickEventArgs e)
        { 
            foreach (CheckedListBoxItem item in this.listColumns.Items)
            {
                item.CheckState = CheckState.Checked;
            }
        }

        private void btnMoveUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            int currentIndex = listColumns.SelectedIndex;
            // -1 means no selection. Index 0 is already at the top, so nothing is swapped.
            if (currentIndex == 0 || currentIndex==-1)
            {
                return;
            }
            // Swaps the selected entry with the one above it. Reselecting it afterwards lets
            // repeated clicks keep moving the same column, for example from index 3 to 2 and then
            // 1.
            CheckedListBoxItem tempitem=listColumns.Items[listColumns.SelectedIndex];
            listColumns.Items[currentIndex] = listColumns.Items[currentIndex - 1];
            listColumns.Items[currentIndex-1]= tempitem;
            listColumns.SelectedIndex = currentIndex - 1;

        }

        private void btnMoveDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            int currentIndex = listColumns.SelectedIndex;
            // The last index cannot move down. -1 means no selection.
            if (currentIndex == this.listColumns.Items.Count-1 || currentIndex == -1)
            {
                return;
            }
            CheckedListBoxItem tempitem = listColumns.Items[listColumns.SelectedIndex];
            listColumns.Items[currentIndex] = listColumns.Items[currentIndex + 1];
            listColumns.Items[currentIndex + 1] = tempitem;
            listColumns.SelectedIndex = currentIndex + 1;

        }

        private void btnApply_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            List<OrmSet> list = Singleton<ColumServ>.Instance.CurrentColumsSets;
            // The list is cleared and refilled in on-screen order. Without the clear, every Apply
            // would append duplicates after the old entries.
            list.Clear();
            foreach (CheckedListBoxItem item in listColumns.Items)
            {
                OrmSet ormSet = (OrmSet)item.Value;
                if (item.CheckState == CheckState.Checked)
                {
                    ormSet.IsCheck = true;
                }
                else
                    ormSet.IsCheck = false;
                list.Add(ormSet);
            }
            // SendMessage blocks until the host's window procedure has handled WM_COLUMNSET. The
            // host view must handle that message to redraw its columns from the shared list.
            SendMessage(this.container.Handle, LogView.WM_COLUMNSET, 0, 0);
        }

        private void btnOk_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Runs the same write-back and message as Apply before closing the dialog.
            btnApply_ItemClick_1(null, null);
            DialogResult = DialogResult.OK;
        }

        private void btnreversSel_ItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (CheckedListBoxItem item in this.listColumns.Items)
            {
                if (item.CheckState == CheckState.Checked)
                    item.CheckState = CheckState.Unchecked;
                else
                    item.CheckState = CheckState.Checked;
            }
        }

        private void btnRest_ItemClick(object sender, ItemClickEventArgs e)
        {
            listColumns.Items.Clear();
            // Builds fresh OrmSet objects with every column checked. The shared list is not
            // touched until Apply or OK replaces its contents with these new objects.
            listColumns.Items.Add(new OrmSet("ID", "事件编号", true),true);
            listColumns.Items.Add(new OrmSet("Ticket", "操作用户", true),true);
            listColumns.Items.Add(new OrmSet("Type", "事件类型", true),true);
            listColumns.Items.Add(new OrmSet("Descript", "事件描述", true),true);
            listColumns.Items.Add(new OrmSet("OprDate", "事件时间", true),true);
        }

        private void btnUnSelAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            foreach (CheckedListBoxItem item in this.listColumns.Items)
            {
                item.CheckState = CheckState.Unchecked;
            }
            // After everything is unchecked, the first entry is checked again, so it is the only
            // column left selected.
            this.listColumns.Items[0].CheckState = CheckState.Checked;
        }

        private void btnCanel_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
