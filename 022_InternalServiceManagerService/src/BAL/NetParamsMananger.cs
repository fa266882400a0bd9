/*
 * Loads network and proxy settings from an XML file in a ZQTCONF folder under the parent of the
 * application's base directory, and writes edited settings back to it. The static constructor
 * fixes the file path and calls Reset. Reset deserializes the file under a lock, then derives the
 * proxy description through ToWebProxyInfo. Save overwrites the file and calls Reset, so both
 * static fields reflect what was written. Load and save failures are logged rather than thrown.
 */
using System;
using System.Net;
using System.IO;
using System.Xml.Serialization;

using RALNEZO.AppLib.Utility;
using Entity;

namespace InternalServiceManager.Service.BAL
{
    public static class NetParamsMananger
    {
        /// <summary>
        /// Guards Reset so concurrent reloads do not interleave the settings and proxy updates.
        /// </summary>
        static object syncRoot = new object();
        static NetParams netParams = new NetParams();
        /// <summary>
        /// Stays null when no settings were loaded or the proxy is disabled.
        /// </summary>
        static WebProxyInfo webProxyInfo;
        static string configFile;

        /// <summary>
        /// 业务单例属性
        /// </summary>
        public static NetParams NetParams
        {
            get { return netParams; }
            set { netParams = value; }
        }

        /// <summary>
        /// 代理设置信息，从配置文件中读取
        /// </summary>
        public static WebProxyInfo WebProxyInfo
        {
            get { return webProxyInfo; }
        }
        static NetParamsMananger()
        {
            // The trailing backslash is trimmed because GetParent of "C:\App\bin\" returns
            // "C:\App\bin" itself; trimmed, it gives "C:\App", so the file becomes
            // "C:\App\ZQTCONF\NetConf.cfg".
            configFile = Path.Combine(Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new char[] { '\\' })).FullName, "ZQTCONF"), "NetConf.cfg");
            Reset();
        }

        /// <summary>
        /// 重置配置
        /// </summary>
        public static void Reset()
        {
            XmlSerializer xs;
            FileStream fs;
            lock (syncRoot)
            {
                xs = new XmlSerializer(typeof(NetParams));
                try
                {
                    using (fs = new FileStream(configFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        netParams = xs.Deserialize(fs) as NetParams;
                        fs.Close();
                    }
                }
                catch (Exception ex)
                {
                    // On a missing or unreadable file the previous NetParams and WebProxyInfo are
                    // kept, so after a failed first load NetParams is still the default instance.
                    ExceptionManager.LogException(ex);
                    return;
                }
                //构造代理信息
                webProxyInfo = ToWebProxyInfo(netParams);
            }
        }

        /// <summary>
        /// 保存配置属性到
        /// </summary>
        /// <param name="netParams"></param>
        /// <returns>返回保存结果。true代表保存成功，false代表保存失败</returns>
        public static bool Save(NetParams netParams)
        {
            bool success = true;
            XmlSerializer xs = new XmlSerializer(typeof(NetParams));
            try
            {
                // FileMode.Create truncates an existing file, so the whole configuration is
                // replaced.
                using (FileStream fs = new FileStream(configFile, FileMode.Create))
                {
                    xs.Serialize(fs, netParams);
                    fs.Close();
                }
                // Reloads from disk so both static fields match the saved file; Reset logs its own
                // failures, so they do not make Save return false.
                Reset();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 构建WebProxyInfo实体
        /// </summary>
        /// <param name="netParams"></param>
        /// <returns></returns>
        public static WebProxyInfo ToWebProxyInfo(NetParams netParams)
        {
            if (netParams == null || !netParams.ProxyEnable)
                return null;

            // Assigns the shared field directly, so any call replaces WebProxyInfo, not only the
            // call made by Reset.
            webProxyInfo = new WebProxyInfo();
            webProxyInfo.EnableProxy = netParams.ProxyEnable;

            //代理类型
            string proxytype = netParams.ProxyType;
            if (string.IsNullOrEmpty(proxytype))
                webProxyInfo.ProxyType = ProxyType.System; //默认为系统设置
            else
            {
                // Matching is on the lowercased value, so "HTTP代理" also selects Http; any
                // unrecognised text falls back to the system proxy.
                switch (proxytype.ToLower())
                {
                    case "http代理":
                        webProxyInfo.ProxyType = ProxyType.Http;

                        //服务器地址
                        try
                        {
                            string proxyServer = netParams.ProxyServer == null ? null : netParams.ProxyServer.Trim();
                            //验证有效性
                            if (!string.IsNullOrEmpty(proxyServer))
                            {
                                if (string.IsNullOrEmpty(netParams.ProxyPort))
                                    webProxyInfo.Address = new Uri(proxyServer);
                                else
                                    webProxyInfo.Address = new Uri(netParams.ProxyServer.Trim().TrimEnd(new char[] { '/' }) + ":" + netParams.ProxyPort.Trim());
                            }
                        }
                        catch (UriFormatException)
                        {
                            return null;
                        }
                        break;
                    case "使用浏览器代理":
                        webProxyInfo.ProxyType = ProxyType.Browser;
                        break;
                    default:
                        webProxyInfo.ProxyType = ProxyType.System; //设置为系统设置
                        break;
                }
            }

            //代理认证
            if (!string.IsNullOrEmpty(netParams.Auth))
            {
                //构造凭据
                NetworkCredential nc = new NetworkCredential();
                nc.UserName = netParams.Auth;
                nc.Password = netParams.AuthPass;
                nc.Domain = netParams.Domain;
                webProxyInfo.Credentials = nc;
            }
            return webProxyInfo;
        }
    }
}
