using System.AddIn.Hosting;
using System.Collections.Generic;
using Entity;
using InternalServiceManager.Interface;
using TELLAFEN.UserControls;

namespace TELLAFEN.AppCode
{
    /// <summary>
    /// 客户端全局上下文
    /// What the login sets and the windows read: the signed-in user, the company, the login result,
    /// the add-in tokens and the open chat window.
    /// </summary>
    internal static class TELLAFENContext
    {
        private static List<RALNEZO.CyriMex.HostContext.ServerAddress> hostServerAddressList;

        // Held as object, so this class (and ServiceRetriever, which reads CurrentUser) loads
        // where WPF and System.AddIn are absent, e.g. under Mono.
        private static object customServiceView;
        private static object addInTokens;

        /// <summary>
        /// 当前登录用户
        /// ServiceRetriever sends this user's token with every call.
        /// </summary>
        public static User CurrentUser { get; set; }

        /// <summary>
        /// 企业信息
        /// </summary>
        public static QYXX QYXX { get; set; }

        /// <summary>
        /// 登录信息
        /// </summary>
        public static LoginInfo LoginInfo { get; set; }

        /// <summary>
        /// 当前打开的在线客服窗口
        /// </summary>
        public static CustomServiceView CustomServiceView
        {
            get { return (CustomServiceView)customServiceView; }
            set { customServiceView = value; }
        }

        /// <summary>
        /// 已找到的插件
        /// </summary>
        public static IList<AddInToken> AddInTokens
        {
            get { return (IList<AddInToken>)addInTokens; }
            set { addInTokens = value; }
        }

        /// <summary>
        /// 服务器地址集（传给插件）
        /// Read from BaseService on first use after login and kept; null while it can't be read.
        /// </summary>
        public static List<RALNEZO.CyriMex.HostContext.ServerAddress> HostServerAddressList
        {
            get
            {
                if (hostServerAddressList == null)
                {
                    ServiceRetriever sr = new ServiceRetriever();
                    try
                    {
                        List<ServerAddress> list = sr.GetBaseService().GetServerAddressList();
                        if (list != null)
                        {
                            var result = new List<RALNEZO.CyriMex.HostContext.ServerAddress>();
                            foreach (ServerAddress address in list)
                            {
                                result.Add(new RALNEZO.CyriMex.HostContext.ServerAddress()
                                {
                                    Code = address.Code,
                                    Name = address.Name,
                                    Address = address.Address
                                });
                            }
                            hostServerAddressList = result;
                        }
                    }
                    finally
                    {
                        sr.CloseBaseService();
                    }
                }
                return hostServerAddressList;
            }
        }
    }
}
