/*
 * Manages the users of an enterprise across QX_USER, DJ_USER for real names and QX_QY_USER for
 * enterprise membership, plus per-app role assignments in QX_APP_ROLE. Writes that span tables are
 * sent as one multi-statement command with shared parameters. UpdateUser records each edited user
 * in TEMP_UPDATEDDATA with type '01'; GetUpdatedUser reads that set back, and DeleteTempData with
 * '01' clears it. AssignAppRole replaces the holders of one app role within an enterprise, and
 * GetUserByAppRole and GetUserAppRoles read those assignments from either side.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Entity;

namespace DataAccess
{
    public partial class SqliteDataProvider
    {

        #region User

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="qyh"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User GetUser(string qyh, string userName)
        {
            User user = null;

            // Users are matched by enterprise and login name. DJ_USER is left-joined, so a user
            // without a real-name row still matches, with ZSXM null.
            const string sql = @"SELECT [QU].[USERID], [QU].[NAME], [QU].[ROLEID], [QU].[PASSWORD], [QU].[EMAIL], [QU].[SJHM], [QQU].[QYH], [DU].[ZSXM]
                                 FROM [QX_USER] [QU] INNER JOIN [QX_QY_USER] [QQU] ON [QQU].[USERID] = [QU].[USERID] LEFT JOIN [DJ_USER] [DU] ON [QU].[USERID] = [DU].[USERID]
                                 WHERE [QQU].[QYH] = @qyh AND [QU].[NAME] = @name";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyh);
            database.AddInParameter(cmd, "@name", DbType.String, userName);

            using (var reader = database.ExecuteReader(cmd))
            {
                // The loop does not stop after the first row, so if several rows match, the last
                // one read is returned; no match returns null.
                while (reader.Read())
                {
                    user = new User();
                    user.UserID = (long)reader["USERID"];
                    user.UserName = reader["NAME"].ToString();
                    // The password is read as stored, with no conversion; ChangePwd writes
                    // whatever string it is given.
                    user.Password = reader["Password"].ToString();

                    if (reader["EMAIL"] != DBNull.Value)
                    {
                        user.Email = reader["EMAIL"].ToString();
                    }

                    if (reader["SJHM"] != DBNull.Value)
                    {
                        user.CellPhone = reader["SJHM"].ToString();
                    }

                    if (reader["QYH"] != DBNull.Value)
                    {
                        user.QYH = reader["QYH"].ToString();
                    }

                    if (reader["ZSXM"] != DBNull.Value)
                    {
                        user.RealName = reader["ZSXM"].ToString();
                    }

                    user.RoleID = reader["ROLEID"].ToString();
                }

                reader.Close();
            }

            return user;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pwd"></param>
        public void ChangePwd(long userID, string pwd)
        {
            // Overwrites PASSWORD for the user id; an unknown id changes nothing.
            const string sql = "UPDATE [QX_USER] SET [PASSWORD] = @pwd WHERE [USERID] = @UserID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@pwd", DbType.String, pwd);
            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 跟新角色
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="roleID"></param>
        public void UpdateRole(long userID, string roleID)
        {
            // Sets the user's general ROLEID in QX_USER, which is separate from the per-app roles
            // in QX_APP_ROLE.
            const string sql = "UPDATE [QX_USER] SET [ROLEID] = @RoleID WHERE [USERID] = @UserID";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.AddInParameter(cmd, "@RoleID", DbType.String, roleID);
            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="qyh"></param>
        /// <returns></returns>
        public List<User> GetUserList(string qyh)
        {
            var userList = new List<User>();

            // Returns every user linked to the enterprise through QX_QY_USER, in no set order;
            // optional columns are copied only when not null.
            const string sql = "SELECT [QU].[USERID], [NAME], [ROLEID], [DU].[ZSXM], [EMAIL], [SJHM], [QQU].[QYH] FROM [QX_USER] [QU] left join [DJ_USER] [DU] ON [QU].[USERID] = [DU].[USERID] INNER JOIN [QX_QY_USER] [QQU] ON [QQU].[USERID] = [QU].[USERID] WHERE [QQU].[QYH] = @qyh";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyh);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var user = new User();
                    user.UserID = (long)reader["USERID"];
                    user.UserName = reader["NAME"].ToString();

                    if (reader["EMAIL"] != DBNull.Value)
                    {
                        user.Email = reader["EMAIL"].ToString();
                    }

                    if (reader["SJHM"] != DBNull.Value)
                    {
                        user.CellPhone = reader["SJHM"].ToString();
                    }

                    if (reader["QYH"] != DBNull.Value)
                    {
                        user.QYH = reader["QYH"].ToString();
                    }

                    if (reader["ZSXM"] != DBNull.Value)
                    {
                        user.RealName = reader["ZSXM"].ToString();
                    }

                    // ROLEID is read with ToString, so a null role becomes an empty string.
                    user.RoleID = reader["ROLEID"].ToString();
                    userList.Add(user);
                }

                reader.Close();
            }

            return userList;
        }

        /// <summary>
        /// 获取已更新的用户
        /// </summary>
        /// <returns></returns>
        public List<User> GetUpdatedUser()
        {
            var userList = new List<User>();

            // Users are joined to their '01' markers in TEMP_UPDATEDDATA. GROUP BY on all selected
            // columns collapses several markers for one user into a single row.
            const string sql = @"SELECT [QU].[USERID], [NAME], [ROLEID], [DU].[ZSXM], [EMAIL], [SJHM]
                                 FROM [QX_USER] [QU] INNER JOIN [TEMP_UPDATEDDATA] [TD] ON [QU].[USERID] = [TD].[DATA_ID] 
                                     LEFT JOIN [DJ_USER] [DU] ON [QU].[USERID] = [DU].[USERID] WHERE [TD].[TYPE] = '01'
                                 GROUP BY [QU].[USERID], [NAME], [ROLEID], [DU].[ZSXM], [EMAIL], [SJHM]";
            var cmd = database.GetSqlStringCommand(sql);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var user = new User();
                    user.UserID = (long)reader["USERID"];
                    user.UserName = reader["NAME"].ToString();

                    if (reader["EMAIL"] != DBNull.Value)
                    {
                        user.Email = reader["EMAIL"].ToString();
                    }

                    if (reader["SJHM"] != DBNull.Value)
                    {
                        user.CellPhone = reader["SJHM"].ToString();
                    }

                    if (reader["ZSXM"] != DBNull.Value)
                    {
                        user.RealName = reader["ZSXM"].ToString();
                    }

                    user.RoleID = reader["ROLEID"].ToString();
                    userList.Add(user);
                }

                reader.Close();
            }

            return userList;
        }

        /// <summary>
        /// 根据应用及角色获取用户
        /// </summary>
        /// <param name="qyh"></param>
        /// <param name="appId"></param>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public List<User> GetUserByAppRole(string qyh, string appId, string roleID)
        {
            var userList = new List<User>();

            // Returns only users in this enterprise who hold the given role for the given app.
            const string sql = "SELECT [QU].[USERID], [NAME], [ROLEID], [EMAIL], [SJHM] FROM [QX_USER] [QU] INNER JOIN [QX_APP_ROLE] [QAR] ON [QU].[USERID] = [QAR].[USERID] INNER JOIN [QX_QY_USER] [QQU] ON [QQU].[USERID] = [QU].[USERID] WHERE [QQU].[QYH] = @qyh AND [CPH] = @AppID AND [APP_JSID] = @RoleID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyh);
            database.AddInParameter(cmd, "@AppID", DbType.String, appId);
            database.AddInParameter(cmd, "@RoleID", DbType.String, roleID);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var user = new User();
                    user.UserID = (long)reader["USERID"];
                    user.UserName = reader["NAME"].ToString();
                    // EMAIL and SJHM are copied without a null check; a null column becomes an
                    // empty string, since DBNull.ToString returns String.Empty.
                    user.Email = reader["EMAIL"].ToString();
                    user.CellPhone = reader["SJHM"].ToString();
                    user.RoleID = reader["ROLEID"].ToString();
                    userList.Add(user);
                }

                reader.Close();
            }

            return userList;
        }

        /// <summary>
        /// 获取用户应用角色
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Role[] GetUserAppRoles(string appID, long userID)
        {
            var roleList = new List<Role>();

            // Returns the role ids this user holds for one app, as an array that is empty when
            // there are none; each Role carries only its RoleID.
            const string sql = "SELECT [APP_JSID] FROM [QX_APP_ROLE] WHERE [CPH] = @AppID AND [USERID] = @UserID";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@AppID", DbType.String, appID);
            database.AddInParameter(cmd, "@UserID", DbType.String, userID);

            using (var reader = database.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    var role = new Role();
                    role.RoleID = reader["APP_JSID"].ToString();
                    roleList.Add(role);
                }

                reader.Close();
            }

            return roleList.ToArray();
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="user"></param>
        public void AddUser(User user)
        {
            // A missing RoleID defaults to "10" before the insert, and the default is also written
            // back onto the passed user object.
            if (user.RoleID == null)
            {
                user.RoleID = "10";
            }

            // One command writes three rows: the account in QX_USER, marked active with YXBZ 'Y';
            // the real name in DJ_USER; and the enterprise link in QX_QY_USER that GetUser and
            // GetUserList join on. USERID comes from the caller.
            const string sql = @"INSERT INTO QX_USER([USERID], [NAME], [PASSWORD], [EMAIL], [SJHM], [CJRQ], [YXBZ], [ROLEID]) VALUES(@UserID, @UserName, @Password, @Email, @CellPhone, @CreateTime, 'Y', @RoleID);
                                 INSERT INTO DJ_USER([USERID], [ZSXM]) VALUES(@UserID, @RealName);
                                 INSERT INTO QX_QY_USER([QYH], [USERID]) VALUES(@QYH, @UserID)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, user.UserID);
            database.AddInParameter(cmd, "@UserName", DbType.String, user.UserName);
            database.AddInParameter(cmd, "@Password", DbType.String, user.Password);
            database.AddInParameter(cmd, "@CreateTime", DbType.DateTime, user.CreateTime);
            database.AddInParameter(cmd, "@RoleID", DbType.String, user.RoleID);
            database.AddInParameter(cmd, "@Email", DbType.String, user.Email);
            database.AddInParameter(cmd, "@CellPhone", DbType.String, user.CellPhone);
            database.AddInParameter(cmd, "@RealName", DbType.String, user.RealName);
            database.AddInParameter(cmd, "@QYH", DbType.String, user.QYH);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        /// <param name="user"></param>
        public void UpdateUser(User user)
        {
            // Deleting before inserting keeps at most one '01' marker per user from this method,
            // stamped with the time of the latest edit. Only email, phone and real name change;
            // name, password and role are left alone.
            const string sql = @"DELETE FROM TEMP_UPDATEDDATA WHERE [TYPE] = '01' AND DATA_ID = @UserID;
                                 UPDATE QX_USER SET [EMAIL] = @Email, [SJHM] = @CellPhone WHERE [USERID] = @UserID;
                                 UPDATE DJ_USER SET [ZSXM] = @RealName WHERE [USERID] = @UserID;
                                 INSERT INTO TEMP_UPDATEDDATA (DATA_ID, [TYPE], UPDATETIME) VALUES (@UserID, '01', @Now)";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, user.UserID);
            database.AddInParameter(cmd, "@Email", DbType.String, user.Email);
            database.AddInParameter(cmd, "@CellPhone", DbType.String, user.CellPhone);
            database.AddInParameter(cmd, "@RealName", DbType.String, user.RealName);
            // The marker time is the local clock at call time.
            database.AddInParameter(cmd, "@Now", DbType.DateTime, DateTime.Now);

            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userID"></param>
        public void DeleteUser(long userID)
        {
            // Removes every row keyed by this USERID in the listed tables: account, real name, app
            // and role links, enterprise link, inbox, subscriptions, news links and sync
            // timestamps. News items in ZX_DY_DATA are kept.
            const string sql = @"DELETE FROM QX_USER WHERE [USERID] = @UserID;
                                 DELETE FROM DJ_USER WHERE [USERID] = @UserID;
                                 DELETE FROM QX_APP_USER WHERE [USERID] = @UserID;
                                 DELETE FROM QX_APP_ROLE WHERE [USERID] = @UserID;
                                 DELETE FROM QX_QY_USER WHERE [USERID] = @UserID;
                                 DELETE FROM ZX_ZXXX WHERE [USERID] = @UserID;
                                 DELETE FROM ZX_DY_USER WHERE [USERID] = @UserID;
                                 DELETE FROM ZX_DY_DATA_USER WHERE [USERID] = @UserID;
                                 DELETE FROM XT_SJC WHERE [USERID] = @UserID;";

            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@UserID", DbType.Int64, userID);
            database.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 给应用分配角色
        /// </summary>
        /// <param name="qyh"></param>
        /// <param name="appID"></param>
        /// <param name="userIDs"></param>
        /// <param name="roleID"></param>
        public void AssignAppRole(string qyh, string appID, List<long> userIDs, string roleID)
        {
            // First drops this app role from all current members of the enterprise, so after the
            // call the role's holders in the enterprise are the users passed in. Users of other
            // enterprises are untouched.
            var sql = "DELETE FROM [QX_APP_ROLE] WHERE [CPH] = @APPID AND [APP_JSID] = @RoleID AND [USERID] IN (SELECT [USERID] FROM [QX_QY_USER] WHERE [QYH] = @qyh);";
            var cmd = database.GetSqlStringCommand(sql);
            database.AddInParameter(cmd, "@qyh", DbType.String, qyh);
            database.AddInParameter(cmd, "@APPID", DbType.String, appID);
            database.AddInParameter(cmd, "@RoleID", DbType.String, roleID);
            database.ExecuteNonQuery(cmd);

            // An empty list ends here, leaving the role with no holders in this enterprise.
            if (userIDs.Count == 0)
            {
                return;
            }

            var sb = new StringBuilder();
            foreach (var userID in userIDs)
            {
                // Each id is written into the SQL text as a number, one INSERT per id. For ids 5
                // and 9 the command holds two INSERT statements that share @APPID and @RoleID.
                sb.AppendFormat("INSERT INTO [QX_APP_ROLE] ([CPH], [USERID], [APP_JSID]) VALUES (@APPID, {0}, @RoleID);", userID);
            }

            cmd = database.GetSqlStringCommand(sb.ToString());
            database.AddInParameter(cmd, "@APPID", DbType.String, appID);
            database.AddInParameter(cmd, "@RoleID", DbType.String, roleID);
            database.ExecuteNonQuery(cmd);
        }

        #endregion
    }
}
