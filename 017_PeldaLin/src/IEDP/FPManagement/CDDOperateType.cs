using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 开票单窗口传值用的类
    /// </summary>
    public enum CDDOperateType
    {
        /// <summary>
        /// 开具
        /// </summary>
        Produce,
        /// <summary>
        /// 查询
        /// </summary>
        Query,
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 打印
        /// </summary>
        Print
    }
}
