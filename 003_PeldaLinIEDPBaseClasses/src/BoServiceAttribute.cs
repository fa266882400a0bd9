/*
 * An attribute, at most one per class, that keeps the service ID string passed to its constructor
 * and returns it unchanged through BOServiceId.
 */
using System;

namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 标记业务对象（BO）所服务的业务服务ID，供 OrgPackSrv 按服务ID查找
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BoServiceAttribute : Attribute
    {
        private string boServiceId;

        public BoServiceAttribute(string serviceId)
        {
            boServiceId = serviceId;
        }

        /// <summary>
        /// 业务服务ID
        /// </summary>
        public string BOServiceId
        {
            get { return boServiceId; }
        }
    }
}
