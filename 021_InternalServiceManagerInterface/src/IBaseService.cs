using System;
using System.Collections.Generic;
using System.ServiceModel;
using Entity;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;

namespace InternalServiceManager.Interface
{
    /// <summary>
    /// WCF service contract for the local desktop service. Operations marked with FaultContract may
    /// return a BaseServiceError fault, which clients can catch as FaultException of
    /// BaseServiceError. Operations without that attribute declare no typed fault, so a
    /// service-side exception reaches the client only as a generic fault, or as a faulted channel
    /// depending on the binding. Adding or removing a FaultContract changes the published contract,
    /// so generated client proxies must be refreshed. This interface declares no callback contract
    /// itself. IBaseServiceCallback only becomes usable once some ServiceContract names it as its
    /// CallbackContract over a duplex binding.
    /// </summary>
    [ServiceContract]
    public interface IBaseService
    {
        /// <summary>
        /// 获取对应编码列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<Code> GetCodeListByType(string type);

        /// <summary>
        /// 注册应用程序
        /// </summary>
        /// <param name="regApp"></param>
        /// <returns></returns>
        [OperationContract]
        ReturnValue RegApp(RegApp regApp);

        /// <summary>
        /// 注销应用程序
        /// </summary>
        /// <param name="processId"></param>
        [OperationContract]
        void UnRegApp(int processId);

        /// <summary>
        /// Unlike the other lookups, this operation declares no FaultContract, so a failure reaches
        /// the client only as an untyped fault. It takes no filter and returns every registered app
        /// known to the service. RegApp adds entries to that set, and UnRegApp removes them by
        /// process id.
        /// </summary>
        [OperationContract]
        List<RegApp> GetRegApps();

        #region 用户管理
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="user"></param>
        /// <param name="cuid">创建用户ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue RegistUser(User user, long cuid);

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="user"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        void UpdateUser(User user);

        /// <summary>
        /// 删除用户（虚删除）
        /// </summary>
        /// <param name="userID"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue DeleteUser(long userID);

        /// <summary>
        /// 验证是否登录成功
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        ReturnValue IsLogin();

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="qyh">企业号</param>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        LoginInfo Login(string qyh, string userName, string pwd);

        /// <summary>
        /// 获取当前登录用户
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        User GetCurrentUser();

        /// <summary>
        /// 退出登录
        /// </summary>
        [OperationContract]
        void Logout();

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="oldPwd">原密码</param>
        /// <param name="newPwd">新密码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue ChangePassword(long userID, string oldPwd, string newPwd);

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="adminPwd">管理员密码</param>
        /// <param name="userID">待重置密码用户的ID</param>
        /// <param name="newPwd">新密码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue ResetPassword(long adminID, string adminPwd, long userID, string newPwd);

        /// <summary>
        /// 获取所有用户列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<User> GetUserList();

        /// <summary>
        /// 获取具有具体角色的应用程序的用户
        /// </summary>
        /// <param name="appId">应用程序ID</param>
        /// <param name="roleID">角色ID</param>
        /// <returns>具有指定角色的用户</returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<User> GetUserByAppRole(string appId, string roleID);

        /// <summary>
        /// 获取具体用户对应具体应用程序的角色列表
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        Role[] GetUserAppRoles(string appID, long userID);

        /// <summary>
        /// 指派应用程序角色（应用程序角色为指定的具体应用程序的角色）
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="userIDs"></param>
        /// <param name="roleID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue AssignAppRole(string appID, List<long> userIDs, string roleID);
        #endregion

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        QYXX GetQyxx();

        /// <summary>
        /// 保存企业信息
        /// </summary>
        /// <param name="qyxx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        bool SaveQyxx(Entity.QYXX qyxx);

        /// <summary>
        /// 获取该企业下所有的账户
        /// </summary>
        /// <param name="qyh">企业编码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<ZHXX> GetZhxxList(string qyh);

        #region 应用超市
        /// <summary>
        /// 获取已安装应用程序
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<InstalledApp> GetInstalledApps();

        /// <summary>
        /// 获取推荐的应用程序
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<RecommendedApp> GetRecommendedApps();

        /// <summary>
        /// 卸载应用程序
        /// </summary>
        /// <param name="appID"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        void UninstallApp(string appID);

        /// <summary>
        /// 从应用超市获取对应用户所有的应用
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<AppBase> GetAppFromAppStore(long userID);
        #endregion

        #region 通知公告
        /// <summary>
        /// 获取所有公告
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<Infomation> GetAllAnnoucements(long userID, int currentPage, int pageSize, out long itemCount);

        /// <summary>
        /// 获取最新的公告
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<Infomation> GetLatestAnnoucements(long userID, long latestID, int pageSize);

        /// <summary>
        /// 获取所有通知
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<Infomation> GetAllNotices(long userID, int currentPage, int pageSize, out long itemCount);

        /// <summary>
        /// 获取最新的通知
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<Infomation> GetLatestNotices(long userID, long latestID, int pageSize);

        /// <summary>
        /// 获取具体的信息或者通知
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        Infomation GetInfo(long id);

        /// <summary>
        /// 设置信息已读
        /// </summary>
        /// <param name="id"></param>
        /// <param name="read"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        void SetInfoRead(long id, char read);
        #endregion

        /// <summary>
        /// 获取所有的最新动态
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="itemCount"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<News> GetAllNews(long userID, int currentPage, int pageSize, out long itemCount);

        /// <summary>
        /// 获取最新的动态
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="latestID"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<News> GetLatestNews(long userID, long latestID, int pageSize);

        #region 系统参数设置
        /// <summary>
        /// 记录异常
        /// </summary>
        /// <param name="ei"></param>
        [OperationContract]
        void LogException(ExceptionInfo ei);

        /// <summary>
        /// 保存网络参数设置
        /// </summary>
        /// <param name="wlcs"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        bool SaveNetParams(NetParams wlcs);

        /// <summary>
        /// 获取网络参数设置
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        NetParams GetNetParams();

        /// <summary>
        /// 对服务器地址进行网络连接测试
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool NetworkTest();

        /// <summary>
        /// 带参数的服务器地址网络连接测试
        /// </summary>
        /// <param name="netParams"></param>
        /// <returns></returns>
        [OperationContract]
        bool NetworkTestWithParam(NetParams netParams);

        /// <summary>
        /// 获取服务器地址集
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<ServerAddress> GetServerAddressList();
        #endregion

        #region 在线客服
        /// <summary>
        /// 获取所有的在线客服
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<CustomService> GetCustomServices();

        /// <summary>
        /// 发送消息给客服
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        ReturnValue SendKFMessage(CSMessage msg);

        /// <summary>
        /// 获取与客服之间最新的消息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        /// <param name="lastMsgTime"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        List<CSMessage> GetCSMessages(long userID, long csID, DateTime lastMsgTime);

        /// <summary>
        /// 设置最新消息已读
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        void SetCSMsgRead(long userID, long csID);

        /// <summary>
        /// 获取与指定客服的未读消息数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="csID"></param>
        [OperationContract]
        [FaultContract(typeof(BaseServiceError))]
        long GetUnreadCSMsgCount(long userID, long csID);

        /// <summary>
        /// Takes a single flag with no return value or declared fault, so the caller gets no
        /// confirmation that the new sync frequency took effect. Unlike the other chat operations
        /// it carries no user or support-agent id. The setting therefore applies to whatever scope
        /// the service keeps for it, not to one conversation. Since it is not marked IsOneWay, the
        /// call still blocks until the service replies or the call times out.
        /// </summary>
        [OperationContract]
        void ChangeCSMsgSyncFreq(bool isImmediate);
        #endregion
    }
}
