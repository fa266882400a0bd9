namespace PeldaLin.IEDP.Net
{
	/// <summary>
    /// 网络连接类型
	/// </summary>
	public enum TransType
	{
        /// <summary>
        /// 使用HTTP连接
        /// </summary>
        HTTP,
        /// <summary>
        /// 使用HTTPS连接
        /// </summary>
        HTTPS,
        /// <summary>
        /// 使用TCP连接
        /// </summary>
        TCP,
        /// <summary>
        /// 由系统判断连接方式
        /// </summary>
        AUTO,
    }
}
