/*
 * A role as a plain pair of role ID and name.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 角色
    /// </summary>
    public class Role
    {
        public string RoleID { get; set; }
        public string RoleName { get; set; }
    }
}
