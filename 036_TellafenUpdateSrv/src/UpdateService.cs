/*
 * Windows service that owns one PipServer: OnStart reads the install directory from the registry
 * and starts the pipe listener, and OnStop stops it and waits for its thread.
 */
using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace TellafenUpdateSrv
{
    /// <summary>
    /// 升级下载服务 tellafenSRV：启动时打开命名管道，按客户端请求下载并安装组件
    /// </summary>
    public class UpdateService : ServiceBase
    {
        public const string SERVICENAME = "tellafenSRV";

        private PipServer pipServer;

        public UpdateService()
        {
            ServiceName = SERVICENAME;
        }

        protected override void OnStart(string[] args)
        {
            // A missing key or a read error yields an empty directory, and the service still
            // starts.
            pipServer = new PipServer(GetUpdateDestDir());
            pipServer.Start();
        }

        protected override void OnStop()
        {
            if (pipServer != null)
                pipServer.Stop();
        }

        /// <summary>
        /// 读取平台安装目录（组件安装在其下的 Pipeline\addins）
        /// </summary>
        static string GetUpdateDestDir()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS\{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"))
                {
                    // GetValue returns the given default when the value is absent, so ToString is
                    // not called on null for a missing name.
                    if (key != null)
                        return key.GetValue("UpdateDestDir", string.Empty).ToString();
                }
            }
            catch (Exception ex)
            {
                Ultilis.WriteLog("读取安装目录错误", ex.Message);
            }
            return string.Empty;
        }
    }
}
