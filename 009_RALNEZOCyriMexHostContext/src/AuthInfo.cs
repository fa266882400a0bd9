using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 认证信息
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class AuthInfo
    {
        /// <summary>
        /// 企业标识
        /// </summary>
        public string EnterpriseID { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string EnterpriseName { get; set; }

        /// <summary>
        /// 角色集合
        /// </summary>
        public Role[] Role { get; set; }

        /// <summary>
        /// 用户宿主对象
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// 会话信息
        /// </summary>
        public Dictionary<string, string> Session { get; set; }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool Online { get; set; }
    }
}
