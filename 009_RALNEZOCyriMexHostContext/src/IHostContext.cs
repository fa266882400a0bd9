using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 主控接口
    /// </summary>
    [ComVisible(true)]
    public interface IHostContext
    {
        /// <summary>
        /// 认证信息
        /// </summary>
        AuthInfo AuthInfo { get; set; }

        /// <summary>
        /// 网络参数
        /// </summary>
        NetParams NetParams { get; set; }

        /// <summary>
        /// 地址列表
        /// </summary>
        List<ServerAddress> ServerAddressList { get;set; }

        /// <summary>
        /// 退出
        /// </summary>
        void Quit();
    }
}
