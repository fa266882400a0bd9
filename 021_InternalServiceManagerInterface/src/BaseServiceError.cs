/*
 * Describes a failed service operation as a data contract, so its operation name, code and message
 * travel with a fault to the client. The constructor fills all three DataMember properties in that
 * order.
 */
using System.Runtime.Serialization;

namespace InternalServiceManager.Interface
{
    /// <summary>
    /// 服务操作错误（FaultContract 的详细信息）
    /// </summary>
    [DataContract]
    public class BaseServiceError
    {
        public BaseServiceError(string operation, string code, string message)
        {
            Operation = operation;
            Code = code;
            Message = message;
        }

        /// <summary>
        /// 操作名称
        /// </summary>
        [DataMember]
        public string Operation { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
