/*
 * Holds a system user's account data (identifiers, login name, role, contact details, password and
 * status) as read-write properties, and can make a shallow copy of itself.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 系统用户
    /// </summary>
    public class User : ICloneable
    {
        /// <summary>
        /// MemberwiseClone copies each field. These are strings, a long and a DateTime, so setting
        /// a property on the copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        private string qyh;
        private long userID;
        private string userName;
        private string roleID;
        private DateTime createTime;
        private string realName;
        private string password;
        private string email;
        private string cellPhone;
        private string status;

        public string QYH { get => qyh; set => qyh = value; }
        public long UserID { get => userID; set => userID = value; }
        public string UserName { get => userName; set => userName = value; }
        public string RoleID { get => roleID; set => roleID = value; }
        public DateTime CreateTime { get => createTime; set => createTime = value; }
        public string RealName { get => realName; set => realName = value; }
        /// <summary>
        /// The value is stored exactly as it is assigned, and this class does no hashing or
        /// checking.
        /// </summary>
        public string Password { get => password; set => password = value; }
        public string Email { get => email; set => email = value; }
        public string CellPhone { get => cellPhone; set => cellPhone = value; }
        public string Status { get => status; set => status = value; }
    }
}
