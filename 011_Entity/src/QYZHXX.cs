namespace Entity
{
    /// <summary>
    /// Account entry keyed by company number QYH; YXBZ is the validity flag as a string.
    /// </summary>
    public class QYZHXX
    {
        /// <summary>
        /// 企业号
        /// </summary>
        public string QYH { get; set; }

        /// <summary>
        /// 业务编号代码
        /// </summary>
        public string YWBH_DM { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string BM { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string MC { get; set; }

        /// <summary>
        /// 有效标志
        /// </summary>
        public string YXBZ { get; set; }
    }
}
