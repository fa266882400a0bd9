/*
 * Hands one UpdateService instance to the service control manager and blocks until the service
 * stops.
 */
using System.ServiceProcess;

namespace TellafenUpdateSrv
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点，由服务控制管理器启动
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new UpdateService() });
        }
    }
}
