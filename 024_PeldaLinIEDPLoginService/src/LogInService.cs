/*
 * Handles user login, password storage and menu loading, using the IEDP database and the
 * application configuration. GetUserID checks credentials: it reads a user's salt and stored hash
 * and recomputes the hash through Encrypt. Authentication and GetLoginRuleName both rely on it.
 * ChangePass writes a fresh salt from CreateSalt together with a new Encrypt hash, so salt and
 * hash stay in step. Every query goes through the shared DataProviderService singleton, and the
 * last login name is kept in a LoginSection of ApplicationCfg.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.BaseClasses;

using System.Data;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.LoginService
{
    public class LogInService
    {
        /// <summary>
        /// Read by GetLoginRuleName, which re-checks this user's name and password. It must be set
        /// before that call, because a null value makes the property access throw.
        /// </summary>
        public User CurrentUser;
        /// <summary>
        /// Private, so code outside the class cannot create instances with new.
        /// </summary>
        private LogInService()
        {

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// O'Brien becomes O''Brien. Null comes back as null and adds nothing when concatenated.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns 1 when GetUserID finds the user and the password hash matches, otherwise 0.
        /// GetUserID swallows errors, so a failed query also gives 0.
        /// </summary>
        public int Authentication(User user)
        {
            if (GetUserID(user.UserName, user.PassWord) != -1)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 only when exactly one row with this user name has a null Password. No row, a
        /// set password, or two matching rows all give 0.
        /// </summary>
        public  int JudgePwdExit(User user)
        {
            string s = "select count(*) from IEDP_Users where [Password] is null and UserName='" + EscapeSql(user.UserName) + "'";
             DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;
            int Count = int.Parse (pvd.GetScalar(s).ToString());
            if (Count==1)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// user.PassWord carries the new clear-text password. A fresh salt is drawn on every call,
        /// so the same password gives a different stored hash each time. Salt and hash are written
        /// in one statement, so GetUserID finds a matching pair.
        /// </summary>
        public bool ChangePass(User user, ref string returnmsg)
        {
            string salt = CreateSalt();
            string s = Encrypt(user.PassWord, salt);
            // Salt and hash need no escaping, because Base64 text and the hyphenated hex from
            // Encrypt contain no single quotes. The ID condition means a row changes only when
            // SysInfo.CurrentOperatorID equals that user's ID.
            string sql = "update IEDP_Users set [password] = '" + s + "',salt = '"
                + salt + "' where UserName = '" + EscapeSql(user.UserName) + "' and ID='"
                + EscapeSql(SysInfo.CurrentOperatorID) + "'";

             DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;

            bool success = pvd.ExcuteCommandWithNonData(sql);
            // On success returnmsg is left as passed in; it is set to a failure message only when
            // the update reports false.
            if (!success) returnmsg = "更改口令失败";
            return success;
        }

        /// <summary>
        /// Reads SFLXKJ from the first row IEDP_FP_HDXX returns. There is no ORDER BY, so the
        /// database decides which row comes first. An empty table gives an empty string.
        /// </summary>
        public string GetYJMSBZ()
        {
            string sql = "SELECT SFLXKJ FROM IEDP_FP_HDXX";
            DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;
            DataSet ds = pvd.QueryData(sql);
            if (ds.Tables[0].Rows.Count == 0) return "";
            return ds.Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// Returns the stored Password column, which ChangePass fills with an Encrypt hash rather
        /// than clear text. A null value becomes an empty string, and an unknown user gets the
        /// fixed literal below.
        /// </summary>
        public string GetPassWord(User user)
        {
            string sql = "select [Password] from IEDP_Users where UserName = '" + EscapeSql(user.UserName) + "'";

                 DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;
               DataSet ds = pvd.QueryData(sql);

            if (ds.Tables[0].Rows.Count == 0) return "1212312";

            return ds.Tables[0].Rows[0][0].ToString();
        }


        public bool SetLoginStatus(User user, bool isLogin)
        {
            // For isLogin true and user admin this builds: update IEDP_Users set login = 'Y' where
            // UserName = 'admin'. The space before where comes from the later literal, and every
            // row with that name is updated.
            string sql = "update IEDP_Users set login = '";
            if (isLogin)
                sql += "Y'";
            else
                sql += "N'";
            sql += " where UserName = '" + EscapeSql(user.UserName) + "'";

                 DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;

                return pvd.ExcuteCommandWithNonData(sql);
        }

        /// <summary>
        /// Returns the name saved by SaveLoginUser, or an empty string when the configuration has
        /// no LoginSection.
        /// </summary>
        public string GetLastLoginUser()
        {
            ApplicationCfg pagent = Singleton<ApplicationCfg>.Instance;
            LoginSection ls = pagent.GetCustomSection<LoginSection>("LoginSection");

            if (ls != null)
                return ls.LastLoginUser;

            return "";              
        }

        /// <summary>
        /// Updates the existing LoginSection through SetSection, or creates and registers one with
        /// AddSection when none exists, so GetLastLoginUser can read the name back.
        /// </summary>
        public void SaveLoginUser(string userName)
        {
            ApplicationCfg pagent = Singleton<ApplicationCfg>.Instance;
            LoginSection ls = pagent.GetCustomSection<LoginSection>("LoginSection");

            if (ls != null)
            {
                ls.LastLoginUser = userName;
                pagent.SetSection<LoginSection>("LoginSection", ls);
            }
            else
            {
                ls = new LoginSection();
                ls.LastLoginUser = userName;

                pagent.AddSection<LoginSection>("LoginSection", ls);
            }
        }


        /// <summary>
        /// Builds the menu tree for one role. The first query picks the parents (islastlevel=0) of
        /// every module granted to the role. For each parent, a second query picks its granted
        /// children (islastlevel=1). Both are ordered by redenorder, and roleId is treated as a
        /// single ID inside the quoted list.
        /// </summary>
        public List<Module> GetTOPModules(string roleId)
        {
            List<Module> modules = new List<Module>();
            Module module; 

            // 得到一级标题信息
            string sql = "select modulecode,modulename,CataGuid,isdispinnavbar,shortcutformenuitem from iedp_modules where modulecode in( "
                   + "select distinct parentcode from iedp_modules "
                   + " where modulecode in "
                   + "(select distinct modulecode from iedp_rolemodule "
                   + "where roleID in " 
                   + "('" + roleId + "')))"
                   + " and islastlevel=0  order by redenorder";
            
            // Any exception, such as a failed query or an isdispinnavbar value that is not an int,
            // is swallowed at the end. The modules collected so far are returned, so callers can
            // get a partial or empty list instead of an error.
            try
            {
                 DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;

                DataTable dt = pvd.GetTable(sql);

                // 得到菜单图标的存放位置
               string iconFilePath = Singleton<ApplicationCfg>.Instance.GetValue("ModuleIconFilePath");

               // When the configured icon directory does not exist, icons are taken from an Icons
               // folder under the application base directory.
               if (!Directory.Exists(iconFilePath))
                            {
                                iconFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Icons");
                            }

                string path_icoon;
                bool xianshi;
                //循环所有得到的数据行增加一级标题菜单
                foreach (DataRow dr in dt.Rows)
                {

                    // The unboxing cast needs the column to come back as an int. Any other type
                    // throws and ends the whole loop through the outer catch.
                    xianshi =(int)dr["isdispinnavbar"]==1?true:false;
                    // Top-level icon files are named exactly after the module name, with no
                    // extension added. Module swallows load failures and leaves its icon null.
                    path_icoon = iconFilePath + Path.DirectorySeparatorChar + dr["ModuleName"].ToString();
                    module = new Module(dr["ModuleCode"].ToString().Trim(), dr["ModuleName"].ToString(),
                        path_icoon,dr["CataGuid"].ToString(),xianshi,dr["shortcutformenuitem"].ToString());
                    //根据一级菜单代码检索出相应的二级菜单

                   string sqlweb=string.Empty ;
                   // When CurrentDrBZ is N, the child codes 04070000 and 04080000 are left out of
                   // the query. Any other value keeps them.
                   if (EnterpriseInfo.CurrentDrBZ.Equals("N"))
                    {
                           sqlweb = "select modulecode,modulename,CataGuid,isdispinnavbar,shortcutformenuitem from iedp_modules where modulecode in( ";
                           sqlweb += "select distinct modulecode from iedp_rolemodule ";
                           sqlweb += "where RoleID in ('"+roleId+"')) ";
                           sqlweb += "and islastlevel=1 and parentcode = '" + module.ModuleID + "'";
                           sqlweb += "and modulecode <> '04070000' and modulecode <> '04080000' ";
                           sqlweb += "order by redenorder";
                    }else
                    {
                           sqlweb = "select modulecode,modulename,CataGuid,isdispinnavbar,shortcutformenuitem from iedp_modules where modulecode in( ";
                           sqlweb += "select distinct modulecode from iedp_rolemodule ";
                           sqlweb += "where RoleID in ('"+roleId+"')) ";
                           sqlweb += "and islastlevel=1 and parentcode = '" + module.ModuleID + "' ";
                           sqlweb += "order by redenorder";
                    }

                    DataTable dt_child = pvd.GetTable(sqlweb);

                    foreach (DataRow row in dt_child.Rows)
                    {

                        // Children are also filtered in code by CurrentModuleBZ: 1 drops four
                        // codes and 2 drops two others. ModuleCode is trimmed first so trailing
                        // spaces do not block the match.
                        if (EnterpriseInfo.CurrentModuleBZ.Equals("1"))
                        {
                            if (row["ModuleCode"].ToString().Trim().Equals("02050000"))
                                     continue;
                                if (row["ModuleCode"].ToString().Trim().Equals("02060000"))
                                     continue;
                                if (row["ModuleCode"].ToString().Trim().Equals("02070000"))
                                     continue;
                                if (row["ModuleCode"].ToString().Trim().Equals("02080000"))
                                     continue;
                        }

                        if (EnterpriseInfo.CurrentModuleBZ.Equals("2"))
                        {
                            if (row["ModuleCode"].ToString().Trim().Equals("02030000"))
                                     continue;
                                if (row["ModuleCode"].ToString().Trim().Equals("02040000"))
                                     continue;
                        }

                        xianshi=(int)row["isdispinnavbar"]==1?true:false;
                        // Child icon files are the module name plus .ico, in the same folder.
                        path_icoon = iconFilePath + Path.DirectorySeparatorChar + row["ModuleName"].ToString()+".ico";
                    
                        Module submodule = new Module(row["ModuleCode"].ToString().Trim(), row["ModuleName"].ToString(),
                            path_icoon,row["CataGuid"].ToString(),xianshi,row["shortcutformenuitem"].ToString());
                        module.SubModule.Add(submodule);
                    }
                    // The parent is added only after its children, so each returned Module already
                    // carries its full SubModule list.
                    modules.Add(module);
                }
            }
            catch (Exception)
            {

            }
            return modules;
        }

        /// <summary>
        /// 获取所有的用户
        /// </summary>
        public User[] GetAllusers()
        {
            // Each User gets the stored Password column, which is the hash rather than clear text.
            // A null Password becomes an empty string, and an empty UserName trips the
            // Trace.Assert in User.
            string sql = "select UserName,Password from  IEDP_Users";
             DataProviderService pvd = BaseClasses.Singleton<DataProviderService>.Instance;
            DataTable dt = pvd.GetTable(sql);
            List<User> users = new List<User>();
            foreach (DataRow dr in dt.Rows)
            {
                users.Add(new User(dr[0].ToString(),dr[1].ToString()));
            }
            return users.ToArray();
        }
        /// <summary>
        /// 获取当前用户的角色名称
        /// </summary>
        public string GetLoginRuleName()
        {
            // Re-verifies the current credentials. On mismatch, id is -1, and the query then looks
            // for UserID=-1. When a user has several roles, only the first row's role name is
            // returned.
            long id = GetUserID(CurrentUser.UserName, CurrentUser.PassWord);
            string sql = "select IEDP_Roles.RoleName from IEDP_Roles,IEDP_UserRole where IEDP_UserRole.UserID="
                +id+" and IEDP_Roles.ID=IEDP_UserRole.RoleID";

            DataTable dt = Singleton<DataProviderService>.Instance.GetTable(sql);

            if (dt.Rows.Count > 0 && dt.Rows[0]["RoleName"] != DBNull.Value)
            {
                return dt.Rows[0]["RoleName"].ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the user's ID only when the name exists and Encrypt(password, stored salt)
        /// equals the stored hash. An unknown name, a wrong password or any error gives -1. Only
        /// the first row with that name is checked.
        /// </summary>
        public long GetUserID(string username, string password)
        {
            long SysUserID = -1;
            try
            {
                string sql = "select * from IEDP_Users where UserName = '" + EscapeSql(username) + "'";
                string salt = "";
                string pass ="";

                DataSet ds = Singleton<DataProviderService>.Instance.QueryData(sql);
                if (ds.Tables.Count > 0)
            {
                    if (ds.Tables[0].Rows.Count > 0)
                {

                        DataRow dr = ds.Tables[0].Rows[0];
                        SysUserID = Convert.ToInt64(dr["ID"].ToString());
                        salt = dr["salt"].ToString();
                        // A null stored password reads as an empty string. That never equals the
                        // 47-character output of Encrypt, so such a user never gets an ID here.
                        pass = dr["password"].ToString();
                        if (pass != Encrypt(password, salt))
                    {
                            SysUserID = -1;
                    }
                }

            }

            }
            catch
            {
                SysUserID = -1;
            }
            return SysUserID;
        }

        /// <summary>
        /// A one-way hash. The salt is lowercased, trimmed and prepended to the clear text, then
        /// encoded as UTF-16 little-endian ("unicode") and hashed with MD5. The 16 bytes are
        /// written as uppercase hex pairs joined by hyphens, such as 0A-1B-…, 47 characters in all.
        /// ChangePass and GetUserID both depend on this exact format.
        /// </summary>
        public string Encrypt(string cleanString, string salt)
        {
            String encoding = "unicode";
            //首先得到密码的字节，再将它们加入到一个salt string中
            System.Text.Encoding Enc = System.Text.Encoding.GetEncoding(encoding);
            byte[] buffer = Enc.GetBytes(salt.ToLower().Trim() + cleanString);

            //申明一个CryptoConfig类哈稀算法并加密
            HashAlgorithm HashProvider = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");
            byte[] byteHash = HashProvider.ComputeHash(buffer);


            return BitConverter.ToString(byteHash);
        }

        /// <summary>
        /// Takes eight bytes from the cryptographic random generator and Base64-encodes them, which
        /// gives 12 characters ending in one '=' pad.
        /// </summary>
        public static string CreateSalt()
        {

            // 生成加密密码所需的salt
            byte[] SaltByteArray = new byte[8];
            RNGCryptoServiceProvider _rngCrypt = new RNGCryptoServiceProvider();
            _rngCrypt.GetBytes(SaltByteArray);


            return Convert.ToBase64String(SaltByteArray);
        }
    }
}
