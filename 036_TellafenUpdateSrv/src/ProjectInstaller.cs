/*
 * Registers the update service so that it runs as LocalSystem and starts automatically with
 * Windows, using the same name that UpdateService sets on itself.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace TellafenUpdateSrv
{
    /// <summary>
    /// 服务安装程序（installutil 或 InitFl.FixService 的 AssemblyInstaller 调用）
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
            processInstaller.Account = ServiceAccount.LocalSystem;

            ServiceInstaller serviceInstaller = new ServiceInstaller();
            // Sharing the constant keeps the installed name and ServiceBase.ServiceName in step;
            // if they differed, the service control manager could not match them.
            serviceInstaller.ServiceName = UpdateService.SERVICENAME;
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(processInstaller);
            Installers.Add(serviceInstaller);
        }
    }
}
