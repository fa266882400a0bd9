/*
 * Declares a WCF contract with a single operation, Logout.
 */
using System.ServiceModel;

namespace InternalServiceManager.Interface
{
    [ServiceContract]
    public interface IBaseServiceCallback
    {
        /// <summary>
        /// One-way, so the caller gets no reply or fault.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Logout();
    }
}
