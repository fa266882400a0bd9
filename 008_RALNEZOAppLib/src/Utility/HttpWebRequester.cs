/*
 * Sends one POST with a text/xml UTF-8 content type and returns the whole response body as bytes.
 * Request applies the optional timeout and headers, picks a proxy through CreateProxy, writes the
 * body and copies the response stream into memory. Every call uses a fresh request with keep-alive
 * off.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace RALNEZO.AppLib.Utility
{
    /// <summary>
    /// 以 POST 方式发送字节数据并取回应答字节
    /// </summary>
    public static class HttpWebRequester
    {
        public static byte[] Request(string url, byte[] data, WebProxyInfo proxy, HttpWebRequesterSetting setting)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.KeepAlive = false;

            if (setting != null)
            {
                // A Timeout of 0 or below leaves both timeouts at their defaults; a positive value
                // sets Timeout and ReadWriteTimeout to the same number of milliseconds.
                if (setting.Timeout > 0)
                {
                    request.Timeout = setting.Timeout;
                    request.ReadWriteTimeout = setting.Timeout;
                }
                if (setting.HttpHeaders != null)
                {
                    foreach (KeyValuePair<string, string> header in setting.HttpHeaders)
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }
            }

            // A null proxy here sends the request directly, with no proxy.
            request.Proxy = CreateProxy(proxy);

            if (data == null)
            {
                // A null body is sent as zero bytes with ContentLength 0.
                data = new byte[0];
            }
            request.ContentLength = data.Length;
            using (Stream rs = request.GetRequestStream())
            {
                rs.Write(data, 0, data.Length);
            }

            // GetResponse throws a WebException for error status codes, so the caller gets an
            // exception instead of the error body.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static IWebProxy CreateProxy(WebProxyInfo info)
        {
            // 未启用代理时直接连接
            if (info == null || !info.EnableProxy || info.ProxyType == ProxyType.None)
            {
                return null;
            }

            IWebProxy proxy;
            switch (info.ProxyType)
            {
                case ProxyType.Http:
                    // An Http proxy with no Address yields null, so the request goes direct and
                    // the credentials are skipped.
                    proxy = info.Address == null ? null : new WebProxy(info.Address);
                    break;
                case ProxyType.IE:
                case ProxyType.Browser:
                    proxy = WebRequest.GetSystemWebProxy();
                    break;
                default:
                    // Any other type value falls back to the default proxy.
                    proxy = WebRequest.DefaultWebProxy;
                    break;
            }

            if (proxy != null && info.Credentials != null)
            {
                proxy.Credentials = info.Credentials;
            }
            return proxy;
        }
    }
}
