/*
 * Manages user accounts by pairing a remote server, reached through PacketManager, with a local
 * SQLite copy. Registering, deleting and changing or resetting a password first test the network,
 * fail with a message if it is down, and write locally only after the remote call succeeds. Login
 * validates remotely when the network is up and otherwise compares an MD5 hash against the local
 * record. Remote calls receive plain passwords, while local rows hold MD5 hashes.
 */
using System;
using System.Collections.Generic;
using InternalServiceManager.Interface;
using Entity;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;
using DataAccess;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;

namespace InternalServiceManager.Service.BAL
{
    public  static class UserManager
    {
        /// <summary>
        /// Example: a name of "  bob " is trimmed to "bob" before the duplicate check, so it
        /// collides with an existing "bob" under the same QYH; the trim also changes the caller's
        /// object.
        /// </summary>
        public static ReturnValue Regist(User user,long cuid)
        {
            ReturnValue value = new ReturnValue();
            value.Success = true;
            if (string.IsNullOrEmpty(user.UserName))
            {
                value.Success = false;
                value.Message = "用户名不能为空";
                return value;
            }
            user.UserName = user.UserName.Trim();
            
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            User existedUser = DB.GetUser(user.QYH, user.UserName);
            if(existedUser != null)
            {
                value.Success = false;
                value.Message = "用户"+user.UserName+"已存在";
                return value;
            }
            else
            {
                if (!PacketManager.NetworkTest())
                {
                    value.Success = false;
                    value.Message = "不能连接到远程服务器，请检查网络是否连通";
                    return value;
                }

                // The remote ReturnValue replaces the local one, so its Success and Message are
                // what the caller sees.
                value = PacketManager.AddUser(user,cuid);
                if(value.Success)
                {
                    // Hashing comes after the remote add, so the server gets the plain password
                    // and only the local row holds the hash; the caller's Password field is
                    // overwritten.
                    user.Password = Cryptograph.GetMD5(user.Password);
                    DB.AddUser(user);
                }
                return value;
            }
        }

        /// <summary>
        /// Inserts when no row matches QYH and user name and otherwise updates from the given
        /// object; the password is stored as given, without hashing.
        /// </summary>
        public static void AddUser(User user)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            User existedUser = DB.GetUser(user.QYH, user.UserName);
            if (null == existedUser)
            {
                DB.AddUser(user);
            }
            else
                UpdateUser(user);
        }

        public static void UpdateUser(User user)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            DB.UpdateUser(user);
        }

        public static ReturnValue DeleteUser(string qyh, long userID, long deletedUserID)
        {
            ReturnValue retVal = new ReturnValue();
            if (!PacketManager.NetworkTest())
            {
                retVal.Success = false;
                retVal.Message = "不能连接到远程服务器，请检查网络是否连通";
                return retVal;
            }

            // The remote delete takes the IDs as a string, here only the one deleted user's ID.
            retVal = PacketManager.DeleteUsers(qyh, userID, deletedUserID.ToString());
            if (retVal.Success)
            {
                SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
                DB.DeleteUser(deletedUserID);
            }
            return retVal;
        }

        /// <summary>
        /// Success is false whenever no user is resolved: a remote rejection, no local row after
        /// the download, or an offline hash mismatch.
        /// </summary>
        public static LoginInfo Login(string qyh, string userName, string pwd)
        {
            User user = null;
            string pwdMd5=Cryptograph.GetMD5(pwd);
            LoginInfo info = new LoginInfo();
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            
            info.Success = true;
            if (PacketManager.NetworkTest())
            {
                user = PacketManager.ValidateUser(qyh, userName, pwd, string.Empty);
                if (user != null)
                {
                    User userDB = DB.GetUser(qyh, userName);
                    // A user valid remotely but unknown locally triggers a download for this QYH,
                    // then the local row is re-read after its hash is written.
                    if (userDB == null)
                    {
                        PacketManager.DownloadUsers(qyh, user.UserID);
                        UpdatePassword(user.UserID, pwd);
                        userDB = DB.GetUser(qyh, userName);

                    }
                    else
                    {
                        UpdatePassword(user.UserID, pwd);
                        // Syncs the local role with the remote one and patches the in-memory copy,
                        // so the returned local record matches what was stored.
                        DB.UpdateRole(user.UserID, user.RoleID);
                        userDB.RoleID = user.RoleID;
                        userDB.Password = pwdMd5;
                    }
                    user = userDB;
                }
                info.User = user;
                info.Online = true;
                // Session data is set only on the online path.
                info.Session = PacketManager.ValidationInfo;
            }
            else
            {
                user = DB.GetUser(qyh, userName);
                // Offline, the stored hash must equal the MD5 of the entered password.
                if (user != null && (user.Password != pwdMd5 || user.QYH != qyh))
                {
                    user = null;
                }

                info.User = user;
                info.Online = false;
            }

            if(user == null)
            {
                info.Success = false;
            }

            return info;
        }

        public static User GetUser(string qyh, string userName)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetUser(qyh, userName);
        }

        public static ReturnValue ChangePassword(long userID, string oldPwd, string newPwd)
        {
            ReturnValue retVal = new ReturnValue();
            if (!PacketManager.NetworkTest())
            {
                retVal.Success = false;
                retVal.Message = "不能连接到远程服务器，请检查网络是否连通";
                return retVal;
            }

            // The local hash changes only after the server accepts the change, so a failed remote
            // call leaves the local password untouched.
            retVal = PacketManager.ChangePassword(userID, oldPwd, newPwd);
            if (retVal.Success)
            {
                UpdatePassword(userID, newPwd);
            }

            return retVal;
        }

        public static ReturnValue ResetPassword(long adminID, string adminPwd,long userID,string newPwd)
        {
            ReturnValue retVal = new ReturnValue();
            if (!PacketManager.NetworkTest())
            {
                retVal.Success = false;
                retVal.Message = "不能连接到远程服务器，请检查网络是否连通";
                return retVal;
            }

            retVal = PacketManager.ResetPassword(adminID,adminPwd,userID, newPwd);
            if (retVal.Success)
            {
                UpdatePassword(userID, newPwd);
            }

            return retVal;
        }

        /// <summary>
        /// Login and both password-change paths go through here, so their local hashes are produced
        /// the same way.
        /// </summary>
        private static void UpdatePassword(long userID, string newPwd)
        {

            string pwdMd5 = Cryptograph.GetMD5(newPwd);
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            DB.ChangePwd(userID, pwdMd5);
            
        }

        public static List<User> GetUserList(string qyh)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetUserList(qyh);
        }

        public static Role[] GetUserAppRoles(string appID, long userID)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetUserAppRoles(appID,userID);
        }

        public static List<User> GetUpdatedUser()
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetUpdatedUser();
        }

        public static List<User> GetUserByAppRole(string qyh,string appId, string roleID)
        {
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            return DB.GetUserByAppRole(qyh,appId,roleID);
        }

        public static void AssignAppRole(string qyh, string appID, List<long> userIDs, string roleID)
        {            
            SqliteDataProvider DB = Singleton<SqliteDataProvider>.Instance;
            // Single quotes in appID and roleID are doubled before reaching the provider; qyh and
            // the user IDs pass unchanged.
            DB.AssignAppRole(qyh,appID.Replace("'","''"), userIDs, roleID.Replace("'","''"));
            
        }
    }
}
