namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票证模版设计信息(对应IEDP_FP_MB_Client的PM_ZDY、GRID_ZDY、MB_ALL、FORMULA)
    /// </summary>
    public class DesignerInfo
    {
        /// <summary>
        /// 自定义票面项(设计器生成的代码)
        /// </summary>
        public string ZdypmItem { get; set; }

        /// <summary>
        /// 自定义表格列(序列化)
        /// </summary>
        public string ZdypmGridItem { get; set; }

        /// <summary>
        /// 合并后的完整模版
        /// </summary>
        public string AllCode { get; set; }

        /// <summary>
        /// 公式(序列化)
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// 原始票证模版(JSON)
        /// </summary>
        public string FPMB { get; set; }
    }
}
