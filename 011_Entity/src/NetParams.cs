namespace Entity
{
    /// <summary>
    /// Network settings; TimeOut is in milliseconds, and the port is kept as a string.
    /// </summary>
    public class NetParams
    {
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string ZTQServer { get; set; }
        /// <summary>
        /// 是否使用代理
        /// </summary>
        public bool ProxyEnable { get; set; }
        /// <summary>
        /// 代理类型
        /// </summary>
        public string ProxyType { get; set; }
        /// <summary>
        /// 代理地址
        /// </summary>
        public string ProxyServer { get; set; }
        /// <summary>
        /// 代理端口
        /// </summary>
        public string ProxyPort { get; set; }
        /// <summary>
        /// 域名
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// 是否启用验证
        /// </summary>
        public bool AuthEnable { get; set; }
        /// <summary>
        /// 验证用户名
        /// </summary>
        public string Auth { get; set; }
        /// <summary>
        /// 验证密码
        /// </summary>
        public string AuthPass { get; set; }

        /// <summary>
        /// 超时时间，单位为毫秒
        /// </summary>
        public int TimeOut { get; set; }

        /// <summary>
        /// 是否保存临时升级的文件
        /// </summary>
        public bool IsSaveUpdateHistory { get; set; }

        #region 构造函数

        #endregion
    }
}
