/*
 * Helpers for error reporting and proxy setup. FormatException flattens an exception chain into
 * text. LogException sends a message, tagged with the application's product name and version, to
 * the base service, and writes a trace entry when that fails. ToWebProxyInfo turns stored network
 * settings into a proxy description. The three methods share no state, so a caller can format an
 * exception into a StringBuilder and pass the resulting text to LogException.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Automation;
using System.Windows;
using System.Windows.Interop;
using System.Diagnostics.Eventing;
using InternalServiceManager.Interface;
using Entity;
using System.Net;
using RALNEZO.AppLib.WCF;
using RALNEZO.AppLib.Utility;
using RALNEZO.CyriMex;
using System.Reflection;
using System.Linq;
using System.Security.Policy;
using System.Security.Permissions;
using System.Security;
using TELLAFEN.ViewModel;
using System.Security.Cryptography;
using RALNEZO.AppLib.WPF.MVVM;
using System.ServiceModel;

namespace TELLAFEN.AppCode
{
    internal static class Utils
    {
        /// <summary>
        /// 格式化异常信息
        /// </summary>
        public static void FormatException(Exception e, StringBuilder sb)
        {
            // Appends without clearing, so text the caller already wrote is kept. Each exception
            // adds its message, type and stack trace, then a dashed separator.
            sb.Append("错误信息：");
            sb.AppendLine(e.Message);
            sb.Append("异常类型：");
            sb.AppendLine(e.GetType().ToString());
            sb.Append("堆栈跟踪：");
            sb.AppendLine(e.StackTrace);
            sb.AppendLine("-------------------------------------------------------------------------------------------------");
            // Recursion makes the output run from outermost to innermost exception: a chain A -> B
            // -> C gives three blocks in that order, each ending in the separator.
            if (e.InnerException != null)
                FormatException(e.InnerException, sb);
        }

        /// <summary>
        /// 记录异常
        /// </summary>
        public static void LogException(string errMsg)
        {
            // Created before the try so the finally block can call CloseBaseService whether
            // logging succeeded or failed.
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService service = sr.GetBaseService();
                ExceptionInfo exInfo = new ExceptionInfo();
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var attributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                // The product name comes from the AssemblyProduct attribute; the fixed name below
                // is used only when that attribute is absent.
                if (attributes.Length > 0)
                {
                    var productAttribute = (AssemblyProductAttribute)attributes[0];
                    exInfo.AppName = productAttribute.Product;
                }
                else
                {
                    exInfo.AppName = "示例机构应税服务业普通发票开具系统";
                }
                attributes = assembly.GetCustomAttributes(typeof(AssemblyVersionAttribute), true);
                if (attributes.Length > 0)
                {
                    var vAttribute = (AssemblyVersionAttribute)attributes[0];
                    exInfo.Version = vAttribute.Version;
                }
                // Falls back to the file version whenever the AssemblyVersion lookup left Version
                // null or empty.
                if (string.IsNullOrEmpty(exInfo.Version))
                {
                    attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                    if (attributes.Length > 0)
                    {
                        var vAttribute = (AssemblyFileVersionAttribute)attributes[0];
                        exInfo.Version = vAttribute.Version;
                    }
                }
                // Guarantees Version is sent as an empty string, never null, when neither
                // attribute supplied a value.
                if (exInfo.Version == null)
                    exInfo.Version = string.Empty;
                exInfo.Message = errMsg;
                service.LogException(exInfo);
            }
            catch
            {
                // Any failure ends here, whether getting the service, reading attributes or the
                // remote call. The message goes to the trace listeners with a timestamp and sits
                // between two newlines.
                Trace.TraceError("（{0}）：{1}{2}{1}", DateTime.Now, Environment.NewLine, errMsg);
            }
            finally
            {
                sr.CloseBaseService();
            }
        }
        /// <summary>
        /// 转化为代理信息类
        /// </summary>
        public static WebProxyInfo ToWebProxyInfo(NetParams netParams)
        {
            // Null means "no proxy" for both missing settings and a disabled proxy, so callers
            // need only one check.
            if (netParams == null || !netParams.ProxyEnable)
                return null;
            WebProxyInfo proxy = new WebProxyInfo();
            proxy.EnableProxy = netParams.ProxyEnable;
            string type = netParams.ProxyType;
            if (string.IsNullOrEmpty(type))
                proxy.ProxyType = ProxyType.None;
            else
            {
                // Lowercasing lets the HTTP label match regardless of the case of its Latin
                // letters. Any label matching neither case maps to ProxyType.None.
                switch (type.ToLower())
                {
                    case "http代理":
                        proxy.ProxyType = ProxyType.Http;
                        // A malformed server or port makes the whole conversion return null, not a
                        // proxy without an address. When ProxyServer is empty, Address is simply
                        // left unset.
                        try
                        {
                            if (!string.IsNullOrEmpty(netParams.ProxyServer))
                            {
                                // When a port is given, one trailing slash is trimmed from the
                                // server before it is appended: a server ending in '/' with port
                                // 8080 becomes the server without the slash plus ":8080".
                                if (string.IsNullOrEmpty(netParams.ProxyPort))
                                    proxy.Address = new Uri(netParams.ProxyServer);
                                else
                                    proxy.Address = new Uri(netParams.ProxyServer.TrimEnd('/') + ":" + netParams.ProxyPort);
                            }
                        }
                        catch (UriFormatException) { return null; }
                        break;
                    case "使用浏览器代理":
                        proxy.ProxyType = ProxyType.IE;
                        break;
                    default:
                        proxy.ProxyType = ProxyType.None;
                        break;
                }
            }
            // Credentials are attached whenever a user name is set, whatever the proxy type,
            // including the browser and None cases.
            if (!string.IsNullOrEmpty(netParams.Auth))
            {
                NetworkCredential nc = new NetworkCredential();
                nc.UserName = netParams.Auth;
                nc.Password = netParams.AuthPass;
                nc.Domain = netParams.Domain;
                proxy.Credentials = nc;
            }
            return proxy;
        }

    }
}
