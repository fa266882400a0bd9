/*
 * Event data for a row added to an input grid, holding the new row's input controls. The array
 * passed in is kept by reference, not copied.
 */
using System;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 表格添加行事件参数：新行中的输入控件
    /// </summary>
    public class RowAddedEventArgs : EventArgs
    {
        private Control[] controls;

        public RowAddedEventArgs(Control[] controls)
        {
            this.controls = controls;
        }

        /// <summary>
        /// 新行的输入控件
        /// </summary>
        public Control[] Controls
        {
            get { return controls; }
        }
    }
}
