/*
 * Reuses the YJXXCDDReport layout and data unchanged for the cancellation transfer form, and the
 * one-argument constructor defaults to print mode.
 */
using System.Data;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票缴销传递单：与验旧传递单同样的内容，标题不同
    /// </summary>
    public class JXXXCDDReport : YJXXCDDReport
    {
        public JXXXCDDReport(DataSet ds)
            : this(ds, CDDOperateType.Print)
        {
        }

        public JXXXCDDReport(DataSet ds, CDDOperateType opetype)
            : base(ds, opetype)
        {
            // This runs after the base constructor, so it replaces any title the base class set.
            this.Title = "发票缴销传递单";
        }
    }
}
