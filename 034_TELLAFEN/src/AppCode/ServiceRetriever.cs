using System;
using System.ServiceModel;
using InternalServiceManager.Interface;
using RALNEZO.AppLib.Utility;
using RALNEZO.AppLib.WCF.ContextPropagation;
using AppContext = RALNEZO.AppLib.WCF.ContextPropagation.AppContext;

namespace TELLAFEN.AppCode
{
    /// <summary>
    /// 后台服务（BaseService）客户端
    /// Each GetBaseService opens a channel over the "BaseService" endpoint of the program's config
    /// (the local service VelmeNex hosts); CloseBaseService closes it. Once a user is signed in,
    /// every call carries the UserToken that BaseService checks: MD5 of the lower-case user name
    /// followed by the password.
    /// </summary>
    public class ServiceRetriever
    {
        /// <summary>
        /// 配置文件中的终结点名
        /// </summary>
        public const string ENDPOINT_NAME = "BaseService";

        private ChannelFactory<IBaseService> factory;
        private IBaseService service;

        /// <summary>
        /// 获取后台服务
        /// </summary>
        public IBaseService GetBaseService()
        {
            CloseBaseService();

            // The context is shared by every thread of the client, so it is only written when the
            // token changes (sign-in, password change, sign-out).
            Entity.User user = TELLAFENContext.CurrentUser;
            string token = (user == null || user.UserName == null) ? null : Cryptograph.GetMD5(user.UserName.Trim().ToLower() + user.Password);
            lock (AppContext.Current)
            {
                string current;
                AppContext.Current.TryGetValue("UserToken", out current);
                if (token == null && current != null)
                {
                    AppContext.Current.Remove("UserToken");
                }
                else if (token != null && token != current)
                {
                    AppContext.Current["UserToken"] = token;
                }
            }

            factory = new ChannelFactory<IBaseService>(ENDPOINT_NAME);
            factory.Endpoint.Behaviors.Add(new ContextPropagationBehavior());
            service = factory.CreateChannel();
            return service;
        }

        /// <summary>
        /// 关闭后台服务
        /// A faulted channel is aborted instead of closed; nothing here throws.
        /// </summary>
        public void CloseBaseService()
        {
            ICommunicationObject channel = service as ICommunicationObject;
            service = null;
            if (channel != null)
            {
                try
                {
                    if (channel.State == CommunicationState.Faulted)
                        channel.Abort();
                    else
                        channel.Close();
                }
                catch
                {
                    channel.Abort();
                }
            }
            if (factory != null)
            {
                try
                {
                    if (factory.State == CommunicationState.Faulted)
                        factory.Abort();
                    else
                        factory.Close();
                }
                catch
                {
                    factory.Abort();
                }
                factory = null;
            }
        }
    }
}
