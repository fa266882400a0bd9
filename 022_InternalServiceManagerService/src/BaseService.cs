/*
 * Hosts one shared WCF service object that keeps the login state, the registered client
 * applications and a session token in static tables, and passes most requests on to manager
 * classes. Login checks and trims its input, asks UserManager to verify the user, then stores that
 * user and an MD5 token built from the lowercased name and password. Later calls pass "UserToken"
 * through the propagated AppContext, and CheckPermission compares it with the stored token before
 * the work runs. Each wrapped call logs any exception and rethrows it as
 * FaultException<BaseServiceError>. Static events and properties let the host react to logins,
 * restarts and sync changes, and read copies of the state.
 */
#region using

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Collections;
using System.Threading;
using System.Runtime.Serialization;

using RALNEZO.AppLib.Utility;
using RALNEZO.AppLib.WCF;
using RALNEZO.AppLib.WCF.ContextPropagation;

using InternalServiceManager.Service.BAL;
using InternalServiceManager.Service;
using Entity;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;
using InternalServiceManager.Interface;
using FeedDotNet;
#endregion

namespace InternalServiceManager.Service
{
    /// <summary>
    /// With Single instance mode and Multiple concurrency, one object serves every call and calls
    /// can run at the same time on different threads. All state is therefore static and kept in
    /// synchronized Hashtables, which lock each single operation but not enumeration. KnownType
    /// lets the serializer recognise RegApp and ReturnValue in the exchanged data.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [KnownType(typeof(RegApp))]
    [KnownType(typeof(ReturnValue))]

    public class BaseService : IBaseService
    {
        #region 私有变量定义
        /// <summary>
        /// Taxpayer number from the last successful Login. It is read through QYH as the company
        /// key for user, role and upload calls, and is null until a login succeeds.
        /// </summary>
        static string qyh;
        /// <summary>
        /// Registered client applications keyed by process ID. A second registration for the same
        /// process replaces the first entry.
        /// </summary>
        static Hashtable regApps = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Logged-in users keyed by the trimmed, lowercased user name. Login clears the table
        /// before adding, so it holds at most one entry, which GetCurrentUser and ChangePassword
        /// rely on.
        /// </summary>
        static Hashtable loginedUsers = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Window handles of logged-in systems. In this class the table is only read, as a copy,
        /// through SysHwnd.
        /// </summary>
        static Hashtable sysHwnd = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// MD5 of the user key plus the password, set by Login and ChangePassword. CheckPermission
        /// compares the caller's "UserToken" with it, and it stays null until a login succeeds.
        /// </summary>
        static string userToken;

        #endregion

        #region 事件
        /// <summary>
        /// 重新启动服包事件
        /// </summary>
        public static event EventHandler Restart;

        /// <summary>
        /// 新用户登录事件
        /// </summary>
        public static event EventHandler NewUserLogin;

        /// <summary>
        /// 客服消息同步事件
        /// </summary>
        public static event CSMessageSyncHandler CSMessageSync;

        #endregion

        #region 公共属性
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public static string QYH
        {
            get { return BaseService.qyh; }
        }

        /// <summary>
        /// 已登录的用户
        /// </summary>
        public static List<User> LoginedUsers
        {
            // Returns detached copies for the host. The table and each user are cloned, and
            // Password, RealName, Email and CellPhone are blanked on the clone that is returned.
            get
            {
                List<User> users = new List<User>();
                User u;
                // Enumerates a clone because a Hashtable enumerator throws if the table changes
                // during the loop, and the synchronized wrapper does not lock enumeration while
                // other calls may Login or ClearUser.
                foreach (DictionaryEntry entry in (Hashtable)loginedUsers.Clone())
                {
                    u = (User)((User)entry.Value).Clone();
                    u.Password = string.Empty;
                    u.RealName = string.Empty;
                    u.Email = string.Empty;
                    u.CellPhone = string.Empty;

                    users.Add(u);
                }
                return users;
            }
        }

        /// <summary>
        /// 已注册的应用
        /// </summary>
        public static Hashtable RegApps
        {
            // Hashtable.Clone is shallow: callers get their own table to enumerate, but the RegApp
            // objects in it are the stored ones.
            get { return (Hashtable)regApps.Clone(); }
        }

        /// <summary>
        /// 已登录的系统窗体句柄
        /// </summary>
        public static Hashtable SysHwnd
        {
            // Same shallow copy as RegApps, so callers can enumerate while the shared table keeps
            // changing.
            get { return (Hashtable)sysHwnd.Clone(); }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void Quit()
        {
        }

        /// <summary>
        /// 清除已登录的用户
        /// </summary>
        public static void ClearUser()
        {
            // After this, IsLogin reports false and GetCurrentUser returns null. userToken is not
            // reset here.
            loginedUsers.Clear();
        }

        /// <summary>
        /// 移除已注册的应用
        /// </summary>
        /// <param name="processId">进程ID</param>
        public static void RemoveApp(int processId)
        {
            // Host-side counterpart of UnRegApp. Removing a process ID that is not registered does
            // nothing.
            regApps.Remove(processId);
        }

        #endregion

        #region IBaseService Members

        /// <summary>
        /// 根据类型获取代码表
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>代码表集合</returns>
        public List<Code> GetCodeListByType(string type)
        {
            // The permission check sits outside the try, so its "no permission" fault reaches the
            // client as it is, instead of being replaced by the generic failure fault below. The
            // other checked methods follow the same order.
            CheckPermission("GetCodeListByType");

            try
            {
                return CodeManager.GetListByType(type);
            }
            catch (Exception ex)
            {
                // Logs the full exception on the service side. The client receives only the
                // operation name and a short message in BaseServiceError.
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetCodeListByType", string.Empty, "获取代码表失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 注册应用
        /// </summary>
        /// <param name="regApp">应用信息，包括：进程ID、应用名称、应用安装路径等</param>
        /// <returns>操作结果</returns>
        public ReturnValue RegApp(RegApp regApp)
        {
            // Starts as success so that valid input falls straight through to the store.
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            // Bad input is reported through Success=false and a message, not through a fault.
            // ProcessId itself is not checked, and there is no permission check, so clients can
            // register before logging in.
            if (regApp == null
                || string.IsNullOrEmpty(regApp.ApplicationName)
                || string.IsNullOrEmpty(regApp.ApplicationPath))
            {
                rv.Success = false;
                rv.Message = "参数错误";
                return rv;
            }
            // The indexer adds or overwrites, so registering the same process again updates its
            // entry; Add would throw on a duplicate key.
            regApps[regApp.ProcessId] = regApp;

            return rv;

        }

        /// <summary>
        /// 注销应用
        /// </summary>
        /// <param name="processId">进程ID</param>
        public void UnRegApp(int processId)
        {
            // No permission check. A missing key is ignored by Hashtable.Remove.
            regApps.Remove((int)processId);
        }

        /// <summary>
        /// 获取已注册的应用
        /// </summary>
        /// <returns>已注册应用的集合</returns>
        public List<RegApp> GetRegApps()
        {
            // Builds a new list from the shared table directly. The list holds the stored RegApp
            // objects themselves, not copies.
            List<RegApp> apps = new List<RegApp>();
            foreach (DictionaryEntry entry in regApps)
            {
                apps.Add((RegApp)entry.Value);
            }
            return apps;
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="user">用户信息</param>
        /// <returns>操作结果</returns>
        public ReturnValue RegistUser(User user, long cuid)
        {
            CheckPermission("RegistUser");

            try
            {
                // cuid is passed through unchanged. Any exception becomes the "add user failed"
                // fault below.
                return UserManager.Regist(user, cuid);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("RegistUser", string.Empty, "添加用户失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="user">用户信息</param>
        public void UpdateUser(User user)
        {
            CheckPermission("UpdateUser");

            try
            {
                // The save runs first. If it throws, the fault is raised and the upload thread
                // below never starts.
                UserManager.UpdateUser(user);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("UpdateUser", string.Empty, "修改用户信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }

            // After a successful save, uploads every logged-in user's record under QYH on a
            // separate thread, so UpdateUser returns without waiting. It uploads the logged-in
            // users, not necessarily the user that was just updated.
            Thread t = new Thread(() =>
            {
                User u;
                foreach (DictionaryEntry entry in (Hashtable)loginedUsers.Clone())
                {
                    u = (User)entry.Value;
                    // Upload failures are swallowed per user, so one failing upload does not stop
                    // the rest and nothing reaches the caller.
                    try
                    {
                        PacketManager.UploadUsers(QYH, u.UserID);
                    }
                    catch
                    {

                    }
                }
            });
            // A background thread does not keep the process alive if the host shuts down
            // mid-upload.
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>操作结果</returns>
        public ReturnValue DeleteUser(long userID)
        {
            CheckPermission("DeleteUser");
            ReturnValue rv = new ReturnValue();
            rv.Success = true;

            // The operator is the logged-in user. GetCurrentUser runs the permission check a
            // second time, and a null result means nobody is logged in.
            User user = GetCurrentUser();
            if (user == null)
            {
                rv.Success = false;
                rv.Message = "没有登录";
                return rv;
            }

            try
            {
                // The logged-in user's ID is passed as the operator and userID as the user to
                // delete. The manager's ReturnValue is returned as is.
                return UserManager.DeleteUser(QYH, user.UserID, userID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("DeleteUser", string.Empty, "删除用户失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 是否已登录
        /// </summary>
        /// <returns>是否已经登录</returns>
        public ReturnValue IsLogin()
        {
            // No permission check. The result is true whenever the logged-in table has any entry.
            return new ReturnValue()
            {
                Success = loginedUsers.Count > 0
            };
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="qyh">纳税人识别号</param>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">密码</param>
        /// <returns>操作结果</returns>
        public LoginInfo Login(string qyh, string userName, string pwd)
        {
            // A null taxpayer number becomes empty and any other value is trimmed, so "  " ends up
            // as "" and faults below before any state changes.
            if (qyh != null)
            {
                qyh = qyh.Trim();
            }
            else
            {
                qyh = string.Empty;
            }
            if (qyh.Length == 0)
            {
                BaseServiceError se0 = new BaseServiceError("Login", string.Empty, "纳税人识别号错误");
                throw new FaultException<BaseServiceError>(se0, se0.Message);
            }

            // The user name gets the same handling: null becomes empty, otherwise trimmed, and
            // empty faults immediately.
            if (userName != null)
            {
                userName = userName.Trim();
            }
            else
            {
                userName = string.Empty;
            }

            if (userName.Length == 0)
            {
                BaseServiceError se0 = new BaseServiceError("Login", string.Empty, "用户名不能为空");
                throw new FaultException<BaseServiceError>(se0, se0.Message);
            }


            User user = null;
            LoginInfo loginInfo = null;
            // Lowercasing makes the lookup case-insensitive, so "Admin" and "admin" share one
            // entry and one token.
            string key = userName.ToLower();
            // Fast path: same company, a cached user and an exactly equal password return the
            // cached user without calling UserManager. The token is left unchanged and
            // NewUserLogin is not raised.
            if (BaseService.qyh == qyh && loginedUsers.ContainsKey(key))
            {
                user = loginedUsers[key] as User;
                if (user != null && user.Password == pwd)
                {
                    loginInfo = new LoginInfo();
                    loginInfo.User = user;
                    // The session comes from PacketManager.ValidationInfo, and Online is true when
                    // it holds at least one item.
                    loginInfo.Session = PacketManager.ValidationInfo;
                    loginInfo.Success = true;
                    loginInfo.Online = loginInfo.Session.Count > 0;
                    return loginInfo;
                }
            }
            // Every other case, including a wrong password or a different company, clears the
            // table first. A failed or erroring login therefore leaves nobody logged in, and at
            // most one user is ever cached.
            loginedUsers.Clear();

            try
            {
                // If Success is false, the manager's LoginInfo is returned as is, and the table
                // stays empty.
                loginInfo = UserManager.Login(qyh, userName, pwd);
                if (loginInfo.Success)
                {
                    user = loginInfo.User;
                    // The company and the plain password are kept on the cached user so that the
                    // fast path above can compare them on the next Login.
                    user.QYH = qyh;
                    user.Password = pwd;
                    // The static company number changes only on success, so QYH always belongs to
                    // the cached user.
                    BaseService.qyh = qyh;

                    loginedUsers[key] = user;
                    // For example, user " Admin " with password "123" gives key "admin" and a
                    // token of MD5("admin123"). Clients must send the same value as "UserToken" to
                    // pass CheckPermission.
                    userToken = Cryptograph.GetMD5((key + pwd));

                    // Raised on the calling thread with null sender and arguments. A handler
                    // exception is caught below and turned into the login fault, even though the
                    // user is already stored.
                    if (NewUserLogin != null)
                    {
                        NewUserLogin(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("Login", string.Empty, "登录时发生错误");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }

            return loginInfo;
        }

        /// <summary>
        /// 获取当前用户的信息
        /// </summary>
        /// <returns>当前用户信息</returns>
        public User GetCurrentUser()
        {
            // Faults when the caller's token does not match, even though the method only reads the
            // cache.
            CheckPermission("GetCurrentUser");

            // Returns the first enumerated entry, or null when the table is empty. Because Login
            // keeps at most one entry, this is the single logged-in user.
            if (loginedUsers.Count > 0)
            {
                foreach (DictionaryEntry item in loginedUsers)
                {
                    return (User)item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 注销
        /// </summary>
        public void Logout()
        {
            // Does not clear the cached user or the token itself. It only raises Restart when
            // handlers are attached.
            if (Restart != null)
            {
                // Handlers run on a background thread, so the client's call returns before they
                // finish. Their exceptions are swallowed.
                ThreadStart ts = new ThreadStart(() =>
                    {
                        try
                        {
                            Restart(null, null);
                        }
                        catch
                        {
                        }
                    });
                Thread thread = new Thread(ts);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="oldPwd">原密码</param>
        /// <param name="newPwd">新密码</param>
        /// <returns>操作结果</returns>
        public ReturnValue ChangePassword(long userID, string oldPwd, string newPwd)
        {
            CheckPermission("ChangePassword");

            try
            {
                // The cached password and token are updated only when the manager reports success.
                ReturnValue rv = UserManager.ChangePassword(userID, oldPwd, newPwd);
                if (rv.Success)
                {
                    User user;
                    // Only the first entry is examined because break follows the check. With at
                    // most one cached user, the cache changes only when that user's own password
                    // was changed; changing another user's password leaves it alone.
                    foreach (DictionaryEntry entry in loginedUsers)
                    {
                        user = (User)entry.Value;
                        if (user.UserID == userID)
                        {
                            user.Password = newPwd;
                            // The token is rebuilt from the same lowercased key plus the new
                            // password, the same value Login would produce. From then on the
                            // client must send this new token.
                            userToken = Cryptograph.GetMD5(((string)entry.Key) + newPwd);

                        }
                        break;
                    }
                }
                return rv;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("ChangePassword", string.Empty, "密码修改失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }

        }

        /// <summary>
        /// 重置用户密码
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="adminPwd">管理员密码</param>
        /// <param name="userID">用户ID</param>
        /// <param name="newPwd">新密码</param>
        /// <returns>操作结果</returns>
        public ReturnValue ResetPassword(long adminID, string adminPwd, long userID, string newPwd)
        {
            CheckPermission("ResetPassword");

            try
            {
                // The admin credentials and the target user are passed through. Verifying them is
                // left to UserManager.
                return UserManager.ResetPassword(adminID, adminPwd, userID, newPwd);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("ResetPassword", string.Empty, "重置密码失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }

        }

        /// <summary>
        /// 获取所有用户的信息
        /// </summary>
        /// <returns>用户列表</returns>
        public List<User> GetUserList()
        {
            CheckPermission("GetUserList");

            try
            {
                // QYH limits the list to the company of the last login. Before any login it is
                // null.
                return UserManager.GetUserList(QYH);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetUserList", string.Empty, "获取所有用户信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 取得有应用访问权限的用户
        /// </summary>
        /// <param name="appId">应用ID</param>
        /// <param name="roleID">角色ID</param>
        /// <returns>用户列表</returns>
        public List<User> GetUserByAppRole(string appId, string roleID)
        {
            CheckPermission("GetUserByAppRole");

            try
            {
                // The role lookup is also limited to the logged-in company through QYH.
                return UserManager.GetUserByAppRole(QYH, appId, roleID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetUserByAppRole", string.Empty, "获取用户失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 取得用户在应用里面的角色
        /// </summary>
        /// <param name="appID">应用ID</param>
        /// <param name="userID">用户ID</param>
        /// <returns>角色列表</returns>
        public Role[] GetUserAppRoles(string appID, long userID)
        {
            CheckPermission("GetUserAppRoles");

            try
            {
                return UserManager.GetUserAppRoles(appID, userID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetUserAppRoles", string.Empty, "获取用户角色失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 分配应用角色
        /// </summary>
        /// <param name="appID">应用ID</param>
        /// <param name="userIDs">用户ID列表</param>
        /// <param name="roleID">角色ID</param>
        /// <returns>操作结果</returns>
        public ReturnValue AssignAppRole(string appID, List<long> userIDs, string roleID)
        {
            CheckPermission("AssignAppRole");
            ReturnValue rv = new ReturnValue();
            rv.Success = true;
            // Role assignment needs a logged-in operator, whose ID is sent with the upload.
            User user = GetCurrentUser();
            if (user == null)
            {
                rv.Success = false;
                rv.Message = "没有登录";
                return rv;
            }

            try
            {
                // The remote upload comes first. The local assignment below runs only after the
                // upload reports success, so a refused upload changes nothing locally.
                rv = PacketManager.UploadAppRoleUsers(QYH, user.UserID, appID, userIDs, roleID);
                if (!rv.Success)
                {
                    return rv;
                }
                // The local assignment's own result is ignored. The caller gets the upload's
                // ReturnValue.
                UserManager.AssignAppRole(QYH, appID, userIDs, roleID);
                return rv;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("AssignAppRole", string.Empty, "角色分配失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }

        }

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns>企业信息</returns>
        public QYXX GetQyxx()
        {
            // No permission check, so company information can be read, and saved by SaveQyxx,
            // without a token.
            try
            {
                return QYXXManager.GetQYXX();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetQyxx", string.Empty, "获取企业信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 保存企业信息
        /// </summary>
        /// <param name="qyxx">企业信息</param>
        /// <returns>操作结果</returns>
        public bool SaveQyxx(QYXX qyxx)
        {
            try
            {
                return QYXXManager.SaveQyxx(qyxx);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("SaveQyxx", string.Empty, "保存企业信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <param name="qyh">企业号</param>
        /// <returns></returns>
        public List<ZHXX> GetZhxxList(string qyh)
        {
            try
            {
                // Uses the qyh argument, not the stored QYH, so any company's accounts can be
                // requested. There is no permission check.
                return ZhxxManager.GetZhxxList(qyh);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetZhxxList", string.Empty, "获取企业账号信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取所有已安装的应用
        /// </summary>
        /// <returns>应用集合</returns>
        public List<InstalledApp> GetInstalledApps()
        {
            CheckPermission("GetInstalledApps");

            try
            {
                // Any exception from the app query becomes the "get installed apps failed" fault
                // below.
                return AppManager.GetInstalledApps();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetInstalledApps", string.Empty, "获取安装的应用失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取推荐的应用
        /// </summary>
        /// <returns>应用集合</returns>
        public List<RecommendedApp> GetRecommendedApps()
        {
            // No permission check, unlike GetInstalledApps.
            try
            {
                return AppManager.GetRecommendApps();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetRecommendedApps", string.Empty, "获取推荐的应用失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 卸载应用
        /// </summary>
        /// <param name="appID">应用ID</param>
        public void UninstallApp(string appID)
        {
            CheckPermission("UninstallApp");
            try
            {
                // Removing the app record is done by AppManager. Any exception becomes the
                // uninstall fault below.
                AppManager.DeleteApp(appID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("UninstallApp", string.Empty, "卸载应用失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// No permission check. The userID is passed to PacketManager as given.
        /// </summary>
        public List<AppBase> GetAppFromAppStore(long userID)
        {
            try
            {
                return PacketManager.GetAppFromAppStore(userID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetAppFromAppStore", string.Empty, "从应用商店中获取应用失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取所有公告信息
        /// </summary>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageSize">一页中记录的数量</param>
        /// <param name="itemCount">记录总数量</param>
        /// <returns></returns>
        public List<Infomation> GetAllAnnoucements(long userID, int currentPage, int pageSize, out long itemCount)
        {
            CheckPermission("GetAllAnnoucements");
            try
            {
                // Paging values are passed through without range checks here, and itemCount is
                // filled by the manager with the total record count.
                return InfomationManager.GetAllAnnoucements(userID, currentPage, pageSize, out itemCount);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetAllAnnoucements", string.Empty, "获取公告失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取极新的指定数目的公告信息
        /// </summary>
        /// <param name="pageSize">数量</param>
        /// <returns></returns>
        public List<Infomation> GetLatestAnnoucements(long userID, long latestID, int pageSize)
        {
            CheckPermission("GetLatestAnnoucements");
            try
            {
                // latestID is handed to the manager unchanged, so which items count as newer is
                // decided there.
                return InfomationManager.GetLatestAnnoucements(userID, latestID, pageSize);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetLatestAnnoucements", string.Empty, "获取最新公告失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取所有通知信息
        /// </summary>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageSize">一页中记录的数量</param>
        /// <param name="itemCount">记录总数量</param>
        /// <returns></returns>
        public List<Infomation> GetAllNotices(long userID, int currentPage, int pageSize, out long itemCount)
        {
            CheckPermission("GetAllNotices");
            try
            {
                // Same paging pass-through as the announcements, for notices.
                return InfomationManager.GetAllNotices(userID, currentPage, pageSize, out itemCount);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetAllNotices", string.Empty, "获取通知失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取极新的指定数目的通知信息
        /// </summary>
        /// <param name="pageSize">数量</param>
        /// <returns></returns>
        public List<Infomation> GetLatestNotices(long userID, long latestID, int pageSize)
        {
            CheckPermission("GetLatestNotices");
            try
            {
                // Same latest-items query as the announcements, for notices.
                return InfomationManager.GetLatestNotices(userID, latestID, pageSize);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetLatestNotices", string.Empty, "获取最新通知失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 根据消息ID获取信息详情
        /// </summary>
        /// <param name="id">消息ID</param>
        /// <returns>信息详情</returns>
        public Infomation GetInfo(long id)
        {
            CheckPermission("GetInfo");
            try
            {
                // The id is passed straight to the manager, so what happens for an unknown id is
                // decided there.
                return InfomationManager.GetInfo(id);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetInfo", string.Empty, "获取信息详情失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 设置信息已读标志
        /// </summary>
        /// <param name="id">消息ID</param>
        /// <param name="read">已读标志</param>
        public void SetInfoRead(long id, char read)
        {
            CheckPermission("SetInfoRead");
            try
            {
                // The read flag is passed as a char without validation.
                InfomationManager.SetRead(id, read);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("SetInfoRead", string.Empty, "设置已读标志失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取所有已订阅的新闻
        /// </summary>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageSize">一页中记录的数量</param>
        /// <param name="itemCount">记录总数量</param>
        /// <returns></returns>
        public List<News> GetAllNews(long userID, int currentPage, int pageSize, out long itemCount)
        {
            CheckPermission("GetAllNews");
            try
            {
                // Same paging pass-through, for subscribed news.
                return InfomationManager.GetAllNews(userID, currentPage, pageSize, out itemCount);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetAllNews", string.Empty, "获取订阅的新闻失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取极新的指定数目的已订阅的新闻
        /// </summary>
        /// <param name="pageSize">数量</param>
        /// <returns></returns>
        public List<News> GetLatestNews(long userID, long latestID, int pageSize)
        {
            CheckPermission("GetLatestNews");
            try
            {
                // Same latest-items query as the announcements, for subscribed news.
                return InfomationManager.GetLatestNews(userID, latestID, pageSize);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetLatestNews", string.Empty, "获取最新订阅的新闻失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 记录异常信息
        /// </summary>
        /// <param name="ei"></param>
        public void LogException(ExceptionInfo ei)
        {
            // No permission check. Any failure while logging is swallowed, so reporting an
            // exception never raises a fault back to the client.
            try
            {
                ExceptionManager.LogException(ei);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保存网络设置
        /// </summary>
        /// <param name="netParams">网络设置</param>
        /// <returns>操作结果</returns>
        public bool SaveNetParams(NetParams netParams)
        {
            try
            {
                // No permission check. The save result is returned, and exceptions become the save
                // fault.
                return NetParamsMananger.Save(netParams);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("SaveNetParams", string.Empty, "保存网络设置失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取网络设置
        /// </summary>
        /// <returns>网络设置</returns>
        public NetParams GetNetParams()
        {
            try
            {
                // The property is read inside the try, so an exception while loading the settings
                // becomes a fault instead of propagating raw.
                return NetParamsMananger.NetParams;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetNetParams", string.Empty, "获取网络设置失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 检查网络状态
        /// </summary>
        /// <returns>网络状态</returns>
        public bool NetworkTest()
        {
            // No try here, so any exception propagates without BaseServiceError wrapping. There is
            // no permission check.
            return PacketManager.NetworkTest();
        }

        /// <summary>
        /// 检查网络状态
        /// </summary>
        /// <param name="netParams">待测试的网络设置</param>
        /// <returns>网络状态</returns>
        public bool NetworkTestWithParam(NetParams netParams)
        {
            // Tests the given settings without saving them, using their server and the proxy built
            // by ToWebProxyInfo. A null netParams throws NullReferenceException, which is not
            // wrapped.
            return PacketManager.NetworkTest(netParams.ZTQServer, NetParamsMananger.ToWebProxyInfo(netParams));
        }

        /// <summary>
        /// 获取服务器地址列
        /// </summary>
        /// <returns></returns>
        public List<ServerAddress> GetServerAddressList()
        {
            CheckPermission("GetServerAddressList");
            try
            {
                // The list comes from the static ServerAddress.Get, and its exceptions become the
                // list fault.
                return ServerAddress.Get();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetServerAddressList", string.Empty, "获取服务器地址列表失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取客服人员列表
        /// </summary>
        /// <returns>客服人员列表</returns>
        public List<CustomService> GetCustomServices()
        {
            CheckPermission("GetCustomServices");
            try
            {
                // Any exception while loading the list becomes the customer-service list fault
                // below.
                return CustomServiceManager.GetCustomServices();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetCustomServices", string.Empty, "获取客服人员列表失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 发送信息给客服
        /// </summary>
        /// <param name="msg">客服信息</param>
        /// <returns>操作结果</returns>
        public ReturnValue SendKFMessage(CSMessage msg)
        {
            CheckPermission("SendKFMessage");
            try
            {
                // Sending goes through PacketManager, while the message reads below go through
                // CustomServiceManager.
                return PacketManager.SendKFMessage(msg);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("SendKFMessage", string.Empty, "信息发送失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取客服信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="csID">客服人员ID</param>
        /// <param name="lastMsgTime">最晚的客服信息的时间</param>
        /// <returns>客服信息集合</returns>
        public List<CSMessage> GetCSMessages(long userID, long csID, DateTime lastMsgTime)
        {
            CheckPermission("GetCSMessages");
            try
            {
                // Messages are selected by user, customer-service person and lastMsgTime, as
                // passed in.
                return CustomServiceManager.GetCSMessages(userID, csID, lastMsgTime);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetCSMessages", string.Empty, "获取客服信息失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 设置客服信息已读标志
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="csID">客服人员ID</param>
        public void SetCSMsgRead(long userID, long csID)
        {
            CheckPermission("SetCSMsgRead");
            try
            {
                // Marks the messages between this user and this customer-service person as read.
                CustomServiceManager.SetCSMsgRead(userID, csID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("SetCSMsgRead", string.Empty, "设置客服信息已读标志失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 获取未读的客服信息的数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="csID">客服人员ID</param>
        /// <returns>未读的客服信息的数量</returns>
        public long GetUnreadCSMsgCount(long userID, long csID)
        {
            CheckPermission("GetUnreadCSMsgCount");
            try
            {
                // The count comes from CustomServiceManager for the same user and customer-service
                // pair.
                return CustomServiceManager.GetUnreadCSMsgCount(userID, csID);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                BaseServiceError se = new BaseServiceError("GetUnreadCSMsgCount", string.Empty, "获取未读的客服信息数量失败");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        /// <summary>
        /// 改变客户端客服信息同步的频率
        /// </summary>
        /// <param name="isImmediate">是否立即</param>
        public void ChangeCSMsgSyncFreq(bool isImmediate)
        {
            CheckPermission("ChangeCSMsgSyncFreq");

            // After the permission check, the call does nothing when no handler is attached.
            if (CSMessageSync != null)
            {
                // Handlers get isImmediate through CSMessageSyncArgs.
                CSMessageSyncArgs args = new CSMessageSyncArgs(isImmediate);
                try
                {
                    // Raised on the calling thread. Handler exceptions are ignored, so the client
                    // never sees a fault from a handler.
                    CSMessageSync(null, args);
                }
                catch
                {
                }
            }
        }
        #endregion
        #region 私有方法

        /// <summary>
        /// 检查用户权限
        /// </summary>
        /// <param name="op">操作名称</param>
        private void CheckPermission(string op)
        {
            // Here ok = true means the check failed. The call is refused when the AppContext has
            // no "UserToken" entry, or when its value differs from the stored token.
            bool ok = false;
            if (!RALNEZO.AppLib.WCF.ContextPropagation.AppContext.Current.ContainsKey("UserToken"))
            {
                ok = true;
            }
            if (!ok)
            {
                // The context value is turned into a string and compared with the case-sensitive,
                // ordinal string ==. For example, after logging in as "admin" with "123", only the
                // exact text of MD5("admin123") passes.
                string userToken = RALNEZO.AppLib.WCF.ContextPropagation.AppContext.Current["UserToken"].ToString();
                if (BaseService.userToken != userToken)
                {
                    ok = true;
                }
            }
            if (ok)
            {
                // The fault carries the operation name, so the client and the log can tell which
                // call was refused.
                BaseServiceError se = new BaseServiceError(op, string.Empty, "您没有权限，请尝试重新登录");
                throw new FaultException<BaseServiceError>(se, se.Message);
            }
        }

        #endregion
    }
}
