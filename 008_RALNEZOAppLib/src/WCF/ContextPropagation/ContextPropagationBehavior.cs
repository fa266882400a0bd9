/*
 * Sends the values in AppContext.Current with each client request as one message header.
 * ApplyClientBehavior registers the behavior as its own message inspector, and BeforeSendRequest
 * adds the header; the other endpoint and inspector hooks do nothing. ContextPropagationElement
 * lets configuration create the behavior.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace RALNEZO.AppLib.WCF.ContextPropagation
{
    /// <summary>
    /// 客户端终结点行为：每次调用时把当前 AppContext 的内容作为消息头发给服务端。
    /// 代码中用 factory.Endpoint.Behaviors.Add(new ContextPropagationBehavior())，
    /// 配置中用行为扩展 ContextPropagationElement。
    /// </summary>
    public class ContextPropagationBehavior : IEndpointBehavior, IClientMessageInspector
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // A copy is sent, so later changes to the context do not alter this request. Inside a
            // service operation Current is the incoming context, so a call made from there passes
            // on what its own caller sent.
            Dictionary<string, string> items = new Dictionary<string, string>(AppContext.Current);
            request.Headers.Add(MessageHeader.CreateHeader(AppContext.HeaderName, AppContext.HeaderNamespace, items));
            // No correlation state is needed, since AfterReceiveReply does nothing.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }

    /// <summary>
    /// 配置文件中的行为扩展元素
    /// </summary>
    public class ContextPropagationElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(ContextPropagationBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new ContextPropagationBehavior();
        }
    }
}
