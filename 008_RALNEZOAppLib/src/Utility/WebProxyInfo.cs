using System;
using System.Net;

namespace RALNEZO.AppLib.Utility
{
    /// <summary>
    /// 代理服务器信息
    /// </summary>
    public class WebProxyInfo
    {
        /// <summary>
        /// 是否启用代理
        /// </summary>
        public bool EnableProxy { get; set; }

        /// <summary>
        /// 代理类型
        /// </summary>
        public ProxyType ProxyType { get; set; }

        /// <summary>
        /// 代理地址（Http 代理时使用）
        /// </summary>
        public Uri Address { get; set; }

        /// <summary>
        /// 代理认证凭据
        /// </summary>
        public NetworkCredential Credentials { get; set; }
    }
}
