/*
 * Keeps a string dictionary of context values that travels with WCF calls. Outside a service
 * operation, Current is one static dictionary shared by every caller in the process. Inside an
 * operation, Current is read from the request header, stored as an extension on the
 * OperationContext and returned on later reads in the same call, so changes made during the call
 * stay visible until the call ends.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace RALNEZO.AppLib.WCF.ContextPropagation
{
    /// <summary>
    /// 随 WCF 调用传递的应用上下文（如 UserToken）。
    /// 服务端在操作中读取时，内容取自请求消息的上下文头（每次调用各自一份）；
    /// 不在服务操作中时（客户端或进程内调用）为进程内共享的一份，客户端由 ContextPropagationBehavior 随请求发出。
    /// </summary>
    public class AppContext
    {
        /// <summary>
        /// 消息头名称
        /// </summary>
        public const string HeaderName = "AppContext";

        /// <summary>
        /// 消息头命名空间
        /// </summary>
        public const string HeaderNamespace = "urn:RALNEZO.AppLib.WCF.ContextPropagation";

        private static readonly Dictionary<string, string> local = new Dictionary<string, string>();

        /// <summary>
        /// 当前上下文
        /// </summary>
        public static Dictionary<string, string> Current
        {
            get
            {
                OperationContext oc = OperationContext.Current;
                if (oc == null)
                {
                    return local;
                }

                // Only the first read in a call parses the header; later reads find the cached
                // extension and get the same dictionary object.
                IncomingContext ctx = oc.Extensions.Find<IncomingContext>();
                if (ctx == null)
                {
                    ctx = new IncomingContext(ReadHeader(oc.IncomingMessageHeaders));
                    oc.Extensions.Add(ctx);
                }
                return ctx.Items;
            }
        }

        private static Dictionary<string, string> ReadHeader(MessageHeaders headers)
        {
            // Null headers, or no header with this name and namespace, give an empty dictionary
            // rather than null.
            int index = headers == null ? -1 : headers.FindHeader(HeaderName, HeaderNamespace);
            if (index < 0)
            {
                return new Dictionary<string, string>();
            }
            return headers.GetHeader<Dictionary<string, string>>(index) ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// 服务端一次调用的上下文
        /// </summary>
        private class IncomingContext : IExtension<OperationContext>
        {
            public IncomingContext(Dictionary<string, string> items)
            {
                Items = items;
            }

            public Dictionary<string, string> Items { get; private set; }

            /// <summary>
            /// Nothing to do on attach or detach; the items live as long as the OperationContext
            /// holds the extension.
            /// </summary>
            public void Attach(OperationContext owner)
            {
            }

            public void Detach(OperationContext owner)
            {
            }
        }
    }
}
