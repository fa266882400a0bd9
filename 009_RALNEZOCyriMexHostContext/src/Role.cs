using System;
using System.Runtime.InteropServices;
namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 角色
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class Role
    {
        /// <summary>
        /// 角色代码
        /// </summary>
        public string RoleID { get; set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
    }
}
