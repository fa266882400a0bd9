using System;
using System.Runtime.InteropServices;

namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 用户角色
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class UserRole
    {
        /// <summary>
        /// 用户
        /// </summary>
        public User User { get; set; }
        /// <summary>
        /// 角色集合
        /// </summary>
        public Role[] Roles { get; set; }
    }
}
