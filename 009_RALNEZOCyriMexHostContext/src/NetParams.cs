/*
 * Serializable, COM-visible holder of proxy settings as plain values: an enable flag, the type as
 * text, server and port as separate strings, and user name, password and domain.
 */
using System;
using System.Runtime.InteropServices;
namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 网络参数（代理）
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class NetParams
    {
        public bool ProxyEnable { get; set; }
        /// <summary>
        /// None, Http, IE
        /// </summary>
        public string ProxyType { get; set; }
        public string ProxyServer { get; set; }
        public string ProxyPort { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
