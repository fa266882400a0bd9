namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票的单据类型
    /// </summary>
    public enum FPBillType
    {
        /// <summary>
        /// 新开
        /// </summary>
        NEW,
        /// <summary>
        /// 冲帐
        /// </summary>
        ChongZhang,
        /// <summary>
        /// 分票(拆分)
        /// </summary>
        FPBL,
        /// <summary>
        /// 分票(拆分)
        /// </summary>
        FPBD,
        /// <summary>
        /// 红冲
        /// </summary>
        CHECK
    }

    /// <summary>
    /// 购方库存状态
    /// </summary>
    public static class kcState
    {
        /// <summary>
        /// 领购库存
        /// </summary>
        public const string LGKC = "01";

        /// <summary>
        /// 代保库存
        /// </summary>
        public const string DBKC = "02";

        /// <summary>
        /// 后台库存
        /// </summary>
        public const string HTKC = "03";

        /// <summary>
        /// 代保缴销
        /// </summary>
        public const string DBJSKC = "04";

        /// <summary>
        /// 后台缴销
        /// </summary>
        public const string HTJSKC = "05";

        /// <summary>
        /// 后台缴销
        /// </summary>
        public const string HTJD = "06";

    }

    /// <summary>
    /// 发票开具状态
    /// </summary>
    public static class kjState
    {
        /// <summary>
        /// 已开票
        /// </summary>
        public const string YKJ = "10";
        /// <summary>
        /// 已作废
        /// </summary>
        public const string YZF = "20";

        /// <summary>
        /// 已冲红
        /// </summary>
        public const string YCH = "10";

    }

    /// <summary>
    /// 预览类型
    /// </summary>
    public enum FPPreviewType
    {
        /// <summary>
        /// 普通发票
        /// </summary>
        Common,
        /// <summary>
        /// 销售不动产统一发票
        /// </summary>
        XSBDCXB,
        /// <summary>
        /// 机动车统一发票
        /// </summary>
        JZYXB,
        /// <summary>
        /// These members have no comment; keep the order, since the numeric values follow position.
        /// </summary>
        BXZJFW,
        BGDL,
        /// <summary>
        /// 高级化妆品
        /// </summary>
        GJHY,
        /// <summary>
        /// gdss高级化妆品带零售价
        /// </summary>
        GJHYDLY,
        GJHWYS,
        TYWJ1,
        TYWJ2,
        TYWJ3,
        TYYJ,
        /// <summary>
        /// 不征增值税
        /// </summary>
        BXZY,
        //GD 国际航空客运
        GJHKLKYS,
        /// <summary>
        /// gdss高级化妆品带零售价
        /// </summary>
        GJHWYSDLY,
        /// <summary>
        /// 全国范围内的通用机打发票
        /// </summary>
        SWDK,
    }
}
