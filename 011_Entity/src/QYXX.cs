namespace Entity
{
    /// <summary>
    /// Company record: number, name and a security code held in AQM.
    /// </summary>
    public class QYXX
    {
        /// <summary>
        /// 企业号
        /// </summary>
        public string QYH { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string QYMC { get; set; }

        /// <summary>
        /// 安全码
        /// </summary>
        public string AQM { get; set; }

    }
}
