/*
 * Serializable, COM-visible user record holding login name, password, real name, email and cell
 * phone, all as plain strings.
 */
using System;
using System.Runtime.InteropServices;
namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 用户
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RealName { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
    }
}
