/*
 * Sends byte payloads to a server by HTTP POST and returns the response body decoded as gb2312, or
 * a string starting with "ERROR:" that describes what went wrong. Initialize and GetNetEnv load
 * the server addresses, timeout and proxy settings from the application configuration singleton,
 * and the two NetPost overloads taking isAsync reload them before each post. The synchronous posts
 * call GetResponse and turn a WebException into text through DoWebExceptionStatus, which hands
 * protocol errors to DoHttpStatus. AsyncNetPost instead starts BeginGetResponse and blocks on the
 * static allDone event while ResponseCallback and a chain of ReadCallBack calls fill a
 * RequestState. Across calls the instance reuses one CookieContainer, and the HTTPS paths install
 * static validation callbacks into the process-wide ServicePointManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.UI.WebControls;
using System.Windows.Forms;

using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.Generic.Security;

using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;

namespace PeldaLin.IEDP.Net
{
    /// <summary>
    /// Summary description for NetProvider.
    /// </summary>
    public class HttpNetProvider : NetProvider
    {
        /// <summary>
        /// Default target for NetTest(), the two single-argument post wrappers and both NetPost
        /// overloads that take isAsync; GetNetEnv fills it from DataServer.
        /// </summary>
        private string dataserver="";  
        /// <summary>
        /// Target of SyncNetPost(…, TransType) for any transType other than HTTP; a 301/302
        /// response in that method or in NetPost(string, byte[]) overwrites it with the Location
        /// header, so later posts go to the new address.
        /// </summary>
        private string securitydataserver="";    //安全数据中心
        /// <summary>
        /// Copied from DataBaseSection during Initialize.
        /// </summary>
        private string connectionString;
        private string username;
        private string password;
        /// <summary>
        /// Host part of the configured "host:port" proxy string; stays empty unless GetNetEnv finds
        /// a colon in it.
        /// </summary>
        private string proxyserver="";
        /// <summary>
        /// Port part of the proxy string; stays 0 until one is parsed.
        /// </summary>
        private int proxyport;
        /// <summary>
        /// Checked by the post methods and NetTest() before attaching a WebProxy.
        /// </summary>
        private bool proxyenable;
        /// <summary>
        /// Set only inside the proxy-enabled branch of GetNetEnv, so it is true only together with
        /// proxyenable after a reload.
        /// </summary>
        private bool authenable;     
        /// <summary>
        /// Seconds kept as text; TIME_OUT parses it back, turning 0 into 300.
        /// </summary>
        private string timeout;
        /// <summary>
        /// Path of a certificate file that AsyncNetPost attaches as a client certificate when it is
        /// non-empty.
        /// </summary>
        private string cert="";
        /// <summary>
        /// Created lazily by Cookies and handed to every post, so cookies set by one response go
        /// out with later requests from the same instance.
        /// </summary>
        private CookieContainer cookieContainer;
        /// <summary>
        /// Static and filled on first use, then assigned to the global ServicePointManager
        /// callback, which covers every HTTPS request in the application domain.
        /// </summary>
        private static RemoteCertificateValidationCallback transValidation;
        /// <summary>
        /// Same pattern as transValidation, but NetPost(string, byte[]) installs it; whichever
        /// method ran last decides the global callback.
        /// </summary>
        private static RemoteCertificateValidationCallback securityValidation;
        /// <summary>
        /// Records the transType passed to the most recent SyncNetPost(…, TransType) call.
        /// </summary>
        private TransType _transType = TransType.HTTP;
        /// <summary>
        /// Only the value "2" makes SyncNetPost(…, TransType) attach a second client certificate;
        /// it starts as "1".
        /// </summary>
        private string sslmode = "1";
        //定义Http请求的几种方式
        private const string CONTENT_TYPE = "application/octet-stream";
        /// <summary>
        /// Every post method sends a body, so each one uses POST.
        /// </summary>
        private const string METHOD = "POST";
        /// <summary>
        /// Synchronous paths decode responses with this encoding whatever charset the server
        /// declares; RequestState builds its own gb2312 decoder for the asynchronous path.
        /// </summary>
        private const string CHARSET = "gb2312";
        /// <summary>
        /// Number of bytes asked for by each BeginRead; it must not exceed RequestState.BufferRead,
        /// which is also 1024 bytes.
        /// </summary>
        private const int BUFFER_SIZE = 1024;

        /// <summary>
        /// These ServicePointManager settings are global: 20 connections per host and a 5000 ms
        /// idle limit apply to service points created later anywhere in the application, not just
        /// to this instance.
        /// </summary>
        public HttpNetProvider()
		{
            System.Net.ServicePointManager.DefaultConnectionLimit = 20;
            System.Net.ServicePointManager.MaxServicePointIdleTime = 5000; 
		}

        #region
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string DATA_SERVER
        {
            get { return dataserver; }
            set { dataserver = value; }
        }
        /// <summary>
        /// 服务器用户名
        /// </summary>
        public string HTTP_USER_NAME
        {
            get { return username; }
            set { username = value; }
        }
        /// <summary>
        /// 服务器用户密码
        /// </summary>
        public string HTTP_USER_PASSWORD
        {
            get { return password; }
            set { password = value; }
        }
        

        /// <summary>
        /// 是否开启代理
        /// </summary>
        public bool PROXYENABLE
        {
            get { return proxyenable; }
            set { proxyenable = value; }
        }
        /// <summary>
        /// 是否要进行认证
        /// </summary>
        public bool AUTHENABLE
        {
            get { return authenable; }
            set { authenable = value; }
        }
        /// <summary>
        /// 代理服务器IP
        /// </summary>
        public string PROXY_SERVER
        {
            get { return proxyserver; }
            set { proxyserver = value; }
        }
        /// <summary>
        /// 代理服务器端口
        /// </summary>
        public int PROXY_PORT
        {
            get { return proxyport; } 
            set { proxyport = value; }
        }
        /// <summary>
        /// 通讯超时时间
        /// </summary>
        public int TIME_OUT
        {
            // Converts the stored seconds back to an int, with 0 meaning 300; the callers multiply
            // by 1000, so 0 gives a 300000 ms request timeout.
            get { return int.Parse(timeout) == 0 ? 300 : int.Parse(timeout); }
            set { timeout = value.ToString(); }
        }
        /// <summary>
        /// 用户提供的密钥证书文件
        /// </summary>
        public string Certficate
        {
            get { return cert ; }
            set { cert = value; }
        }
        /// <summary>
        /// The getter creates the container on first read so it is never null for a request;
        /// assigning null makes the next read create a fresh, empty one.
        /// </summary>
        public CookieContainer Cookies
        {
            get {
                if (cookieContainer == null)
                {
                    cookieContainer = new CookieContainer();
                }
                return cookieContainer;
            }
            set { cookieContainer = value; }
        }
        #endregion

        /// <summary>
        /// 初始化NetProvider，从web.config文件读取必要的参数信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="config"></param>
        public override void Initialize(string name, NameValueCollection config)
        {
            // An absent or empty configuration collection stops initialization before anything is
            // read.
            if (config == null || config.Count == 0)
                throw new ArgumentNullException("无效的配置项信息.");

            // Remove then Add replaces an empty description value instead of appending a second
            // value, which is what NameValueCollection.Add would do to an existing key.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", "Put a localized description here.");
            }
            
            // The base class initializes first; then the connection string and network settings
            // are read from the configuration singleton.
            base.Initialize(name, config);
            DataBaseSection database = (DataBaseSection)Singleton<ApplicationCfg>.Instance.GetCustomSection<DataBaseSection>("DataBaseSection");
            connectionString = database.ConnectionString;
            GetNetEnv();
            return ;
        }

        /// <summary>
        /// Rereads NetParamSection on every call, so changes to the configuration take effect at
        /// the next NetPost. When proxying is disabled only the two flags are cleared; the proxy
        /// host, port, user name and password keep whatever values they held.
        /// </summary>
        private void GetNetEnv()
        {
            NetParamSection netconfig = (NetParamSection)Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            dataserver = netconfig.DataServer;
            securitydataserver = netconfig.SecurityDataServer;
            // The configured timeout must be numeric text, or int.Parse throws FormatException out
            // of Initialize or NetPost.
            this.TIME_OUT = int.Parse(netconfig.TimeOut);
            if (netconfig.ProxyEnable)
            {
                proxyenable = true;
                string serverip = netconfig.ProxyServer;
                string[] prostr = null;
                // Expects "host:port"; for example "host:8080" gives PROXY_SERVER "host" and
                // PROXY_PORT 8080. Without a colon both keep their earlier values, and any text
                // after a second colon is ignored.
                if (serverip != "" && serverip.IndexOf(":") != -1)
                {
                    prostr = serverip.Split(':');
                    if (prostr[0] != "" && prostr[0] != null)
                        this.PROXY_SERVER = prostr[0].ToString();

                    if (prostr[1] != "" && prostr[1] != null)
                        this.PROXY_PORT = int.Parse(prostr[1].ToString());
                }
                // Proxy credentials are read only when the proxy is enabled, as "user:password"
                // split on ':'; a value like "u:p:q" yields password "p", because only the first
                // two parts are used.
                if (netconfig.AuthEnable)
                {
                    authenable = true;
                    string auth = netconfig.Auth;
                    string[] authstr = null;
                    if (auth != "" && auth.IndexOf(":") != -1)
                    {
                        authstr = auth.Split(':');
                        this.HTTP_USER_NAME = authstr[0].ToString();
                        this.HTTP_USER_PASSWORD = authstr[1].ToString();
                    }

                }
            }
            else
            {
                // Clearing both flags makes the post methods and NetTest() skip the proxy
                // entirely.
                this.PROXYENABLE = false;
                this.AUTHENABLE = false;
            }
        }


        /// <summary>
        /// Return true if NetTest to web service ok.
        /// </summary>
        /// <param name="serverURI"></param>
        /// <returns></returns>
        public override bool NetTest(string serverURI)
        {
            bool retvalue;
            NetworkCredential myCredential = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverURI);
                if (this.PROXY_SERVER.Length > 0)
                {
                    request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);
                    if (HTTP_USER_NAME != null && HTTP_USER_NAME != ""
                        && HTTP_USER_PASSWORD != null && HTTP_USER_PASSWORD != "")
                    {
                        myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);
                        request.Proxy.Credentials = myCredential;
                    }
                }

                // TIME_OUT is in seconds and Timeout in milliseconds; 300 becomes 300000.
                request.Timeout = this.TIME_OUT * 1000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (HttpStatusCode.OK == response.StatusCode)
                {
                    response.Close();
                    retvalue = true;
                }
                else
                {
                    retvalue = false;
                }
            }
            catch (WebException e)
            {
                retvalue = false;
            }


            return retvalue;
        }

        /// <summary>
        /// Return true if NetTest to web service ok.
        /// </summary>
        /// <returns></returns>
        public override bool NetTest( )
        {
            bool retvalue;
            NetworkCredential myCredential = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(DATA_SERVER);
                if (this.proxyenable)
                {
                    request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);
                    if (this.authenable)
                    {
                        myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);
                        request.Proxy.Credentials = myCredential;
                    }
                }

                request.Timeout = this.TIME_OUT * 1000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (HttpStatusCode.OK == response.StatusCode)
                {
                    response.Close();
                    retvalue = true;
                }
                else
                {
                    retvalue = false;
                }
            }
            catch (WebException e)
            {
                retvalue = false;
            }
            
            
            return retvalue;
        }

        /// <summary>
        /// Returns a fixed text.
        /// </summary>
        public override string DoWork()
        {
            return "Some information here.....";
        }

        /// <summary>
        /// Posts to the address loaded at the last GetNetEnv call without reloading the settings.
        /// </summary>
        public string SyncNetPost(byte[] sendData)
        {
            return SyncNetPost(DATA_SERVER, sendData);
        
        }

        /// <summary>
        /// Like SyncNetPost(byte[]), this uses whatever DATA_SERVER currently holds and blocks
        /// until the asynchronous read chain finishes.
        /// </summary>
        public string AsyncNetPost(byte[] sendData)
        {
             return AsyncNetPost(DATA_SERVER, sendData);
        }
        /// <summary>
        /// 网络通讯
        /// </summary>
        /// <param name="sendData"></param>
        /// <param name="isAsync"></param>
        /// <returns></returns>
        public override string NetPost(byte[] sendData, bool isAsync)
        {
            string ret = string.Empty;
            //重新获取一次环境参数
            GetNetEnv();
            if (isAsync)
            {
                ret = AsyncNetPost(DATA_SERVER, sendData); 
            }
            else
            {
                ret = SyncNetPost(DATA_SERVER, sendData);
            }
            return ret;
        }

        /// <summary>
        /// 网络通讯
        /// </summary>
        /// <param name="sendData">要传输的数据</param>
        /// <param name="isAsync">是否异步方式</param>
        /// <param name="transType">通讯方式----http？https?</param>
        /// <returns>服务端返回数据</returns>
        public override string NetPost(byte[] sendData, bool isAsync,TransType transType)
        {
            string ret = string.Empty;
            //重新获取一次环境参数
            GetNetEnv();
            if (isAsync)
            {
                ret = SyncNetPost(DATA_SERVER,sendData, transType);
            }
            else
            {
                ret = SyncNetPost(DATA_SERVER, sendData, transType);
            }
            return ret;
        }

        /// <summary>
        /// 同步方式网络传输
        /// </summary>
        public override string SyncNetPost(string serverURI, byte[] sendData)
        {

            // Every failure text begins with this prefix and the description is appended to it, so
            // callers can detect an error by the leading "ERROR:".
            string retobj = "ERROR:";
            Regex regex = new Regex("^http://", RegexOptions.IgnoreCase);
            ServicePoint myServicePoint;

            //匹配http协议
            if (!regex.IsMatch(serverURI))
            {
                throw new Exception("无效的申报地址：" + serverURI);
            }

            myServicePoint = ServicePointManager.FindServicePoint(new Uri(serverURI));

            #region 网络通讯过程

            try
            {
                // The request setup below is repeated in the other post methods: redirects
                // allowed, POST with an octet-stream body, the timeout in milliseconds, the shared
                // cookies.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(serverURI));
                request.AllowAutoRedirect = true;
                request.Referer = serverURI;
                request.Method = METHOD;
                request.ContentType = CONTENT_TYPE;
                request.Timeout = 1000 * this.TIME_OUT;
                // With KeepAlive off the connection closes after each response, so every post
                // opens a new connection.
                request.KeepAlive = false;
                request.CookieContainer = Cookies;

                //写入请求数据
                if (sendData != null)
                {
                    // ContentLength has to be set before GetRequestStream and must equal the
                    // number of bytes written next.
                    request.ContentLength = sendData.Length;
                    // The proxy is configured only inside the non-null body branch; a null
                    // sendData request goes out with the default proxy settings.
                    if (PROXYENABLE)
                    {
                        request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);

                        if (this.AUTHENABLE)
                        {
                            NetworkCredential myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);

                            request.Proxy.Credentials = myCredential;
                        }
                    }

                    //写入请求数据
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(sendData, 0, sendData.Length);
                    requestStream.Close();

                }
                else
                {
                    // A POST with no body still declares a zero length.
                    request.ContentLength = 0;
                }

                //获取响应数据
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();

                    Stream responseStream = response.GetResponseStream();

                    // The response is decoded as gb2312 even though the variable is named utf_8.
                    Encoding utf_8 = Encoding.GetEncoding(CHARSET);

                    StreamReader streamReader = new StreamReader(responseStream, utf_8);
                    retobj = streamReader.ReadToEnd();
                    // An empty body is turned into an explanatory message that also starts with
                    // "ERROR:", so callers handle it like a failure.
                    if (retobj.Equals(""))
                    {
                        retobj = "ERROR:不能获取网络返回数据，可能的原因:\r\n1.当前防火墙阻止了网络传输，请关闭防火墙。\r\n2.可能由于网络或局端服务器原因，没有返回任何信息。";
                    }
                    streamReader.Close();
                    responseStream.Close();
                    response.Close();


                }
                catch (WebException ex)
                {
                    // Covers failures in GetResponse and in reading the body; the outer catch
                    // covers failures while writing the request. Both append a description, e.g. a
                    // timeout gives "ERROR:" followed by the Timeout text. Exceptions other than
                    // WebException pass through to the caller.
                    retobj += DoWebExceptionStatus(ex);
                }
            }
            catch (WebException exp)
            {
                retobj += DoWebExceptionStatus(exp); 
            }
            #endregion

            return retobj;
        }

        /// <summary>
        /// 按通讯方式（http或https）进行同步网络传输
        /// </summary>
        /// <param name="serverURI">http方式下的申报地址</param>
        /// <param name="sendData">要传输的数据</param>
        /// <param name="transType">通讯方式</param>
        /// <returns>服务端返回数据</returns>
        public override string SyncNetPost(string serverURI, byte[] sendData, TransType transType)
        {
            string retobj = "ERROR:";
            //https方式使用安全数据中心地址
            string postUri = transType == TransType.HTTP ? serverURI : securitydataserver;
            ServicePoint myServicePoint = ServicePointManager.FindServicePoint(new Uri(postUri));
            _transType = transType;

            #region 网络通讯过程
            try
            {
                // The delegate is created once and reused, then made the global validation
                // callback, replacing whatever NetPost(string, byte[]) installed before.
                if (transValidation == null)
                    transValidation = RemoteSecurity_China;
                ServicePointManager.ServerCertificateValidationCallback = transValidation;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(postUri));
                if (postUri.Substring(0, 5).ToLower().Equals("https"))
                {
                    // Both this check and the certificate lookup below throw exceptions other than
                    // WebException, so the catches here don't handle them and they reach the
                    // caller.
                    if (!CredManager.IsKeyConnected())
                    {
                        throw new Exception("未能从USBKEY中读取到有效的用户证书！");
                    }
                    //取当前用户证书库中有效期内的证书
                    X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadOnly);
                    X509Certificate2Collection validCerts = store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
                    X509Certificate clientCert = validCerts[0];
                    request.ClientCertificates.Add(clientCert);
                    // When sslmode is "2" a second certificate from CredManager joins the one
                    // taken from the store.
                    if (sslmode.Equals("2"))
                        request.ClientCertificates.Add(CredManager.GetLnCertficate());
                }
                request.AllowAutoRedirect = true;
                request.Referer = postUri;
                request.Method = METHOD;
                request.ContentType = CONTENT_TYPE;
                request.Timeout = 1000 * this.TIME_OUT;
                request.KeepAlive = false;
                request.CookieContainer = Cookies;

                //写入请求数据
                if (sendData != null)
                {
                    request.ContentLength = sendData.Length;
                    // As in the plain synchronous post, the proxy and its credentials are set only
                    // when there is a body to send.
                    if (PROXYENABLE)
                    {
                        request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);

                        if (this.AUTHENABLE)
                        {
                            NetworkCredential myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);
                            request.Proxy.Credentials = myCredential;
                        }
                    }
                    // The stream must be closed after the write so the request body is complete
                    // before GetResponse.
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(sendData, 0, sendData.Length);
                    requestStream.Close();
                }
                else
                {
                    request.ContentLength = 0;
                }

                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();

                    //增加对重定向的处理
                    if (response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.MovedPermanently)
                    {
                        // The Location header becomes both the stored security data server and the
                        // serverURI for the repost, so the repost reaches that address whether
                        // transType is HTTP or not.
                        WebHeaderCollection myHeader = response.Headers;
                        /**服务器端返回的重定向地址*/
                        securitydataserver = myHeader["location"];
                        serverURI = myHeader["location"];

                        //远程调用
                        SyncNetPost(serverURI, sendData, transType);
                    }

                    // The body is decoded with the gb2312 encoding and closed in reader, stream,
                    // response order.
                    Stream responseStream = response.GetResponseStream();
                    Encoding utf_8 = Encoding.GetEncoding(CHARSET);
                    StreamReader streamReader = new StreamReader(responseStream, utf_8);
                    retobj = streamReader.ReadToEnd();
                    // An empty body is turned into an "ERROR:" message, as in the other
                    // synchronous post.
                    if (retobj.Equals(""))
                    {
                        retobj = "ERROR:不能获取网络返回数据，可能的原因\r\n1.当前防火墙阻止了网络传输，请关闭防火墙。";
                    }
                    streamReader.Close();
                    responseStream.Close();
                    response.Close();
                }
                catch (WebException ex)
                {
                    retobj += DoWebExceptionStatus(ex);
                    // UpdateProgress.End runs only on the WebException paths, not after a
                    // successful response.
                    UpdateProgress.End();
                }
            }
            catch (WebException exp)
            {
                retobj += DoWebExceptionStatus(exp);
                UpdateProgress.End();
            }
            #endregion

            return retobj;
        }

        /// <summary>
        /// 网络传输过程中异常处理——Status
        /// </summary>
        /// <param name="wex"></param>
        /// <returns></returns>
        public string DoWebExceptionStatus(WebException wex)
        {
            string error = string.Empty;
            switch (wex.Status)
            {
                    //未找到指定的缓存项
                case WebExceptionStatus.CacheEntryNotFound:
                    error = "未找到指定的缓存项";
                    break;
                    //未能连接到远程服务器
                case WebExceptionStatus.ConnectFailure:
                    error = "未能连接到远程服务器";
                    break;
                    //连接被过早关闭
                case WebExceptionStatus.ConnectionClosed:
                    error = "连接被过早关闭";
                    break;
                    //指定 Keep-alive 标头的请求连接被意外关闭
                case WebExceptionStatus.KeepAliveFailure:
                    error = "指定 Keep-alive 标头的请求连接被意外关闭";
                    break;
                    //当发送请求或从服务器接收响应时，会接收到超出指定限制的消息
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    error = "当发送请求或从服务器接收响应时，会接收到超出指定限制的消息";
                    break;
                    //名称解析服务未能解析主机名
                case WebExceptionStatus.NameResolutionFailure:
                    error = "名称解析服务未能解析主机名";
                    break;
                    //内部异步请求挂起
                case WebExceptionStatus.Pending:
                    error = "内部异步请求挂起";
                    break;
                    //该请求是管线请求，并且连接未接收到响应即被关闭
                case WebExceptionStatus.PipelineFailure:
                    error = "该请求是管线请求，并且连接未接收到响应即被关闭";
                    break;
                    //到达的服务器响应是无效的
                case WebExceptionStatus.ProtocolError:
                    // For a protocol error wex.Response carries the server's reply, which
                    // DoHttpStatus casts to HttpWebResponse to read the status code.
                    error = DoHttpStatus(wex);
                    break;
                    //名称解析服务未能解析代理主机名
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    error = "名称解析服务未能解析代理主机名";
                    break;
                    //没有从远程服务器接收到完整响应
                case WebExceptionStatus.ReceiveFailure:
                    error = "没有从远程服务器接收到完整响应";
                    break;
                    //缓存策略不允许该请求
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    error = "缓存策略不允许该请求";
                    break;
                    //代理不允许此请求
                case WebExceptionStatus.RequestProhibitedByProxy:
                    error = "代理不允许此请求";
                    break;
                    //使用 SSL 建立连接时发生错误
                case WebExceptionStatus.SecureChannelFailure:
                    error = "使用 SSL 建立连接时发生错误";
                    break;
                    //未能将完整请求发送到远程服务器
                case WebExceptionStatus.SendFailure:
                    error = "未能将完整请求发送到远程服务器";
                    break;
                    //此服务器响应不是有效的 HTTP 响应
                case WebExceptionStatus.ServerProtocolViolation:
                    error = "此服务器响应不是有效的 HTTP 响应";
                    break;
                    //未遇到任何错误
                case WebExceptionStatus.Success:
                    error = "未遇到任何错误";
                    break;
                    //在请求超时之前未收到响应
                case WebExceptionStatus.Timeout:
                    error = "可能因为网络故障或服务器故障，在请求的超时期限内未收到任何响应";
                    break;
                    //未能验证服务器证书
                case WebExceptionStatus.TrustFailure:
                    error = "未能验证服务器证书";
                    break;
                default:
                    error = "网络通讯过程中发生未知类型的异常";
                    break;
            }
            return error;
        
        }
        /// <summary>
        /// 网络传输过程中异常处理——HttpStatus
        /// </summary>
        /// <param name="wex"></param>
        /// <returns></returns>

        public string DoHttpStatus(WebException wex)
        {
            string error = string.Empty;
            HttpWebResponse hwresponse = (HttpWebResponse)wex.Response;
            HttpStatusCode  myhttpcode = hwresponse.StatusCode;
            switch (myhttpcode)
            {
                //客户端可以继续其请求
                case HttpStatusCode.Continue:
                    error = "客户端可能继续其请求(HTTP状态码100)";
                    break;
                //协议正在更改
                case HttpStatusCode.SwitchingProtocols:
                    error = "SwitchingProtocols 指示正在更改协议版本或协议(HTTP状态码101)";
                    break;
                //请求没有问题并且将提供所请求的信息
                case HttpStatusCode.OK:
                    error = "请求成功，且请求的信息包含在响应中这是最常接收的状态代码(HTTP状态码200)";
                    break;
                    //导致在响应被发送前创建新资源
                case HttpStatusCode.Created:
                    error = "请求导致在响应被发送前创建新资源(HTTP状态码201)";
                    break;
                //请求已被接受待进一步处理
                case HttpStatusCode.Accepted:
                    error = "请求已被接受做进一步处理(HTTP状态码202)";
                    break;
                //返回的元信息不是来自原始服务器，而是来自本地或第三方副本
                case HttpStatusCode.NonAuthoritativeInformation:
                    error = "返回的元信息来自缓存副本而不是原始服务器，因此可能不正确(HTTP状态码203)";
                    break;
                //请求已得到处理，响应已设为无内容
                case HttpStatusCode.NoContent:
                    error = "已成功处理请求并且响应已被设定为无内容(HTTP状态码204)";
                    break;
                //客户端重置文档视图
                case HttpStatusCode.ResetContent:
                    error = "客户端应重置（或重新加载）当前资源(HTTP状态码205)";
                    break;
                //向客户端返回不完整文档
                case HttpStatusCode.PartialContent:
                    error = "响应是包括字节范围的 GET 请求所请求的部分响应(HTTP状态码206)";
                    break;
                //请求的信息在其他地方
                case HttpStatusCode.Ambiguous:
                    // Several names here are .NET aliases of the same enum values: Ambiguous is
                    // 300, Moved is 301 (MovedPermanently), Redirect is 302 (Found),
                    // RedirectMethod is 303 and RedirectKeepVerb is 307, so each code appears once
                    // in the switch.
                    error = "请求的信息有多种表示形式默认操作是将此状态视为重定向，并遵循与此响应关联的 Location 头的内容(HTTP状态码300)";
                    break;
                //请求的信息已迁移
                case HttpStatusCode.Moved:
                    error = "请求的信息已移到 Location 头中指定的 URI 处接收到此状态时的默认操作为遵循与响应关联的 Location 头原始请求方法为 POST 时，重定向的请求将使用 GET 方法(HTTP状态码301)";
                    break;
                //请求的信息位于其他地方
                case HttpStatusCode.Redirect:
                    error = "请求的信息位于 Location 头中指定的 URI 处接收到此状态时的默认操作为遵循与响应关联的 Location 头原始请求方法为 POST 时，重定向的请求将使用 GET 方法(HTTP状态码302)";
                    break;
                //有效请求，建议进行第二次“GET”请求
                case HttpStatusCode.RedirectMethod:
                    error = "作为 POST 的结果，RedirectMethod 将客户端自动重定向到 Location 头中指定的 URI用 GET 生成对 Location 头所指定的资源的请求(HTTP状态码303)";
                    break;
                //请求的资源内容未修改
                case HttpStatusCode.NotModified:
                    error = "客户端的缓存副本是最新的未传输此资源的内容(HTTP状态码304)";
                    break;
                //请求应使用代理
                case HttpStatusCode.UseProxy:
                    error = "请求应使用位于 Location 头中指定的 URI 的代理服务器(HTTP状态码305)";
                    break;
                //未使用的状态码
                case HttpStatusCode.Unused:
                    error = "未完全指定的 HTTP/1.1 规范的建议扩展(HTTP状态码306)";
                    break;
                //方式——重定向
                case HttpStatusCode.RedirectKeepVerb:
                    error = "请求信息位于 Location 头中指定的 URI 处接收到此状态时的默认操作为遵循与响应关联的 Location 头原始请求方法为 POST 时，重定向的请求还将使用 POST 方法(HTTP状态码307)";
                    break;
                //服务器遇到错误
                case HttpStatusCode.InternalServerError:
                    error = "服务器上发生了一般错误(HTTP状态码500)";
                    break;
                //服务器不支持请求的功能
                case HttpStatusCode.NotImplemented:
                    error = "服务器不支持请求的函数(HTTP状态码501)";
                    break;
                //错误网关
                case HttpStatusCode.BadGateway:
                    error = "中间代理服务器从另一代理或原始服务器接收到错误响应(HTTP状态码502)";
                    break;
                //服务器暂时不可用
                case HttpStatusCode.ServiceUnavailable:
                    error = "服务器暂时不可用，通常是由于过多加载或维护(HTTP状态码503)";
                    break;
                //网关超时
                case HttpStatusCode.GatewayTimeout:
                    error = "中间代理服务器在等待来自另一个代理或原始服务器的响应时已超时(HTTP状态码504)";
                    break;
                //HTTP版本不受支持
                case HttpStatusCode.HttpVersionNotSupported:
                    error = "服务器不支持请求的 HTTP 版本(HTTP状态码505)";
                    break;
                //错误请求
                case HttpStatusCode.BadRequest:
                    error = "服务器未能识别请求如果没有其他适用的错误，或者如果不知道准确的错误或错误没有自己的错误代码，则发送 BadRequest(HTTP状态码400)";
                    break;
                //请求的资源要求身份验证
                case HttpStatusCode.Unauthorized:
                    error = "请求的资源要求身份验证WWW-Authenticate 头包含如何执行身份验证的详细信息\t";
                    break;
                //保留以供将来使用
                case HttpStatusCode.PaymentRequired:
                    error = "保留 PaymentRequired 以供将来使用(HTTP状态码402)";
                    break;
                //禁止使用
                case HttpStatusCode.Forbidden:
                    error = "服务器拒绝满足请求(HTTP状态码403)";
                    break;
                //找不到
                case HttpStatusCode.NotFound:
                    error = "请求的资源不在服务器上(HTTP状态码404)";
                    break;
                //方法（POST 或 GET）不被允许
                case HttpStatusCode.MethodNotAllowed:
                    error = "请求的资源上不允许请求方法（POST 或 GET）(HTTP状态码405)";
                    break;
                //无法接受
                case HttpStatusCode.NotAcceptable:
                    error = "客户端已用 Accept 头指示将不接受资源的任何可用表示形式(HTTP状态码406)";
                    break;
                //要求代理进行身份验证
                case HttpStatusCode.ProxyAuthenticationRequired:
                    error = "请求的代理要求身份验证Proxy-authenticate 头包含如何执行身份验证的详细信息(HTTP状态码407)";
                    break;
                //请求超时
                case HttpStatusCode.RequestTimeout:
                    error = "客户端没有在服务器期望请求的时间内发送请求(HTTP状态码408)";
                    break;
                //存在冲突
                case HttpStatusCode.Conflict:
                    error = "由于服务器上的冲突而未能执行请求(HTTP状态码409)";
                    break;
                //不再请求的资源
                case HttpStatusCode.Gone:
                    error = "请求的资源不再可用(HTTP状态码410)";
                    break;
                //必需的长度
                case HttpStatusCode.LengthRequired:
                    error = "缺少必需的 Content-length 头(HTTP状态码411)";
                    break;
                //条件不满足
                case HttpStatusCode.PreconditionFailed:
                    error = "为此请求设置的条件失败，且无法执行此请求条件是用条件请求标头（如 If-Match、If-None-Match 或 If-Unmodified-Since）设置的(HTTP状态码412)";
                    break;
                //请求过长
                case HttpStatusCode.RequestEntityTooLarge:
                    error = "请求太大，服务器无法处理(HTTP状态码413)";
                    break;
                //URI太长
                case HttpStatusCode.RequestUriTooLong:
                    error = " URI 太长(HTTP状态码414)";
                    break;
                //不支持的媒体类型
                case HttpStatusCode.UnsupportedMediaType:
                    error = "请求是不支持的类型(HTTP状态码415)";
                    break;
                //无法满足请求的范围
                case HttpStatusCode.RequestedRangeNotSatisfiable:
                    error = "无法返回从资源请求的数据范围，因为范围的开头在资源的开头之前，或因为范围的结尾在资源的结尾之后(HTTP状态码416)";
                    break;
                //未满足期望值
                case HttpStatusCode.ExpectationFailed:
                    error = "服务器未能符合 Expect 头中给定的预期值(HTTP状态码417)";
                    break;
                default:
                    error = "网络通讯过程中遇到错误";
                    break;
           }
            return error;
        }

        /// <summary>
        /// Return the server response if post to web service ok. Exception raised when error occurs.
        /// </summary>
        /// <param name="serverURI"></param>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public override string AsyncNetPost(string serverURI, byte[] sendData)
        {   
            // Unlike the synchronous posts, failures here are thrown as plain Exception objects
            // whose message starts with "ERROR:", rather than being returned.
            string retobj = "ERROR:";
     
            // A null or empty address throws at once, with message "ERROR:没有指定服务器".
            if ((serverURI == null) || (serverURI == ""))
            {
                retobj = retobj + "没有指定服务器";
                throw new Exception(retobj);
            }

            ServicePoint myServicePoint;
            myServicePoint = ServicePointManager.FindServicePoint(new System.Uri(serverURI));

            // A new state object per call carries the request, read buffer, decoder, text builder
            // and any error between this thread and the callbacks.
            RequestState myRequestState = new RequestState();

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(serverURI));

                //Form证书或指定URI证书
                if (!(Certficate == null) && Certficate != "")
                {
                    request.ClientCertificates.Add(X509Certificate.CreateFromCertFile(Certficate));
                }

                //通讯授权
                if (AUTHENABLE)
                {
                    //需授权的情况
                    NetworkCredential myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);
                    // The user and password are the proxy's (AuthEnable is read only with
                    // ProxyEnable), so they go to the proxy alone and never to the server. The
                    // proxy's credentials only take effect after a first challenge. The explicit
                    // Proxy-Authorization header below makes the very first request carry Basic
                    // credentials.
                    request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);
                    request.Proxy.Credentials = myCredential;
                    Encoding ascii = System.Text.Encoding.ASCII;
                    Byte[] credentialBuffer = new Byte[ascii.GetByteCount(this.HTTP_USER_NAME + ":" + this.HTTP_USER_PASSWORD)];
                    credentialBuffer = ascii.GetBytes(this.HTTP_USER_NAME + ":" + this.HTTP_USER_PASSWORD);
                    // Example: user "u" with password "p" gives the ASCII bytes of "u:p", Base64
                    // "dTpw", and the header value "Basic dTpw". ASCII turns any non-ASCII
                    // character into '?'.
                    request.Headers.Add(HttpRequestHeader.ProxyAuthorization, "Basic " + Convert.ToBase64String(credentialBuffer));
                }
                

                request.AllowAutoRedirect = true;
                request.Referer = serverURI;
                request.Method = METHOD;
                request.ContentType = CONTENT_TYPE;
                request.Timeout = 1000 * this.TIME_OUT;
                request.KeepAlive = false;
                request.CookieContainer = Cookies;

                //写入请求数据
                if (sendData != null)
                {
                    request.ContentLength = sendData.Length;
                    // With a body and PROXYENABLE on, the proxy is replaced by a fresh WebProxy
                    // and credentials are reattached only when both name and password are
                    // non-empty; the Proxy-Authorization header added above stays in
                    // request.Headers.
                    if (PROXYENABLE)
                    {
                        request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT); 
                        //如果需要的网络传输需要使用代理程序的认证
                        if (HTTP_USER_NAME != null && HTTP_USER_NAME != ""
                            && HTTP_USER_PASSWORD != null && HTTP_USER_PASSWORD != "")
                        {
                            NetworkCredential myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);
                            request.Proxy.Credentials = myCredential;
                        }
                    }

                    //写入请求数据
                    Stream requestStream = request.GetRequestStream();
                    // The body is written synchronously; only the response is fetched
                    // asynchronously.
                    requestStream.Write(sendData, 0, sendData.Length);
                    requestStream.Close();

                }
                else
                {
                    request.ContentLength = 0;
                }

                // ResponseCallback needs the request to call EndGetResponse.
                myRequestState.Request = request;


                try
                {
                    // Resetting before BeginGetResponse keeps a Set left over from an earlier call
                    // from releasing the wait at once. allDone is static, so every instance and
                    // call shares this one event.
                    allDone.Reset();
                    IAsyncResult asyncResult = request.BeginGetResponse(new AsyncCallback(ResponseCallback), myRequestState);
                    // Blocks the calling thread until ReadCallBack sets allDone after the last
                    // read, or ResponseCallback sets it on failure. There is no timeout on this
                    // wait, so request.Timeout does not bound it.
                    allDone.WaitOne();
                    // An error stored by ResponseCallback is rethrown here; a WebException lands
                    // in the catch below, any other exception goes straight to the caller.
                    if (myRequestState.Error != null)
                        throw myRequestState.Error;

	                // On success the return value is the text collected chunk by chunk by
	                // ReadCallBack, with no "ERROR:" prefix; it is also written to the console.
	                retobj = myRequestState.RequestData.ToString();
                    Console.WriteLine(myRequestState.RequestData.ToString());
                }
		        catch (WebException exp)
                {
		            // The message gathers the exception text, the response URI and each response
		            // header as "Header n : ...", numbered from 1, then is thrown as a plain
		            // Exception that the outer catch does not catch.
		            retobj = retobj + "\r\n异常信息 : " + exp.Message + "\r\n";
		            retobj = retobj + "资源地址 : " + exp.Response.ResponseUri + "\r\n";

		            if (exp.Response.Headers.Count > 0)
		            {
			            for (int i=0;i < exp.Response.Headers.Count;i++)
			            {
				            retobj = retobj + "Header " + (i+1) + " : " + exp.Response.Headers[i].ToString() + "\r\n";
			            }
		            }
                    throw new Exception(retobj);
                }
            }
            catch (WebException exp)
            {
                // WebExceptions raised while creating the request or writing the body arrive here
                // and are rethrown as a plain Exception with the "ERROR:" prefix.
                retobj = retobj + exp.Message;
                throw new Exception(retobj);
            }

            return retobj;

        }

        //异步响应回调
        private void ResponseCallback(IAsyncResult ar)
        {                
            // The state passed to BeginGetResponse comes back through AsyncState.
            RequestState myRequestState = (RequestState)ar.AsyncState;
            try
            {
                HttpWebRequest myHttpWebRequest = myRequestState.Request;
                // EndGetResponse throws here for failures such as a 4xx/5xx status or a broken
                // connection; the catch below stores the exception for the waiting caller.
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.EndGetResponse(ar);
            
                Stream responseStream = myHttpWebResponse.GetResponseStream();
                // ReadCallBack reads from the stream stored here, so it has to be set before
                // BeginRead.
                myRequestState.ResponseStream = responseStream;
           

                // The callback thread here stops at BeginRead; on success the read chain finishes
                // in ReadCallBack, which sets allDone. If anything here throws, the exception is
                // stored and allDone is set below.
                IAsyncResult iar = responseStream.BeginRead(myRequestState.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), myRequestState);
            }
            catch (Exception ex)
            {
                myRequestState.Error = ex;
                allDone.Set();
            }

        }

        /// <summary>
        /// Runs once per completed read. Each chunk of bytes is decoded and appended to
        /// RequestData, and another read is started on the same buffer until EndRead returns 0.
        /// </summary>
        private void ReadCallBack(IAsyncResult asyncResult)
        {
            RequestState myRequestState = (RequestState)asyncResult.AsyncState;

            Stream responseStream = myRequestState.ResponseStream;

            int read = responseStream.EndRead(asyncResult);

            // EndRead returns 0 only at end of stream, so the else branch runs once per response
            // and is the completion point on success (ResponseCallback sets allDone on failure).
            if (read > 0)
            {
                // Decoding n bytes of gb2312 yields at most n characters, so a buffer of
                // BUFFER_SIZE characters holds any chunk.
                Char[] charBuffer = new Char[BUFFER_SIZE];

                // The stateful Decoder keeps an incomplete double-byte character at the end of one
                // chunk and completes it with the first byte of the next, so characters split
                // across 1024-byte reads come out correctly.
                int len = myRequestState.StreamDecode.GetChars(myRequestState.BufferRead, 0, read, charBuffer, 0);

                String responseString = new String(charBuffer, 0, len);

                myRequestState.RequestData.Append(responseString);

                // The buffer can be reused because its bytes are already decoded into
                // responseString before the next read starts.
                IAsyncResult ar = responseStream.BeginRead(myRequestState.BufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallBack), myRequestState);                
           }
           else
           {
                // Closing the stream before Set means the response is released by the time
                // AsyncNetPost resumes.
                responseStream.Close();
                allDone.Set();
           } 
        }

        /// <summary>
        /// Posts to an explicit address without reloading the settings. https addresses get the
        /// certificate from CredManager, and the security validation callback is installed
        /// globally. Failures come back as "ERROR:" text as in the other synchronous posts.
        /// </summary>
        public override string NetPost(string serverUrl, byte[] sendData)
        {
            string retobj = "ERROR:";
            bool useCert = false;
            Regex regex = new Regex("^https://", RegexOptions.IgnoreCase);
            //匹配https协议
            if (regex.IsMatch(serverUrl))
            {
                useCert = true;
            }
            if (string.IsNullOrEmpty(serverUrl))
                throw new Exception("未能提取申报地址，不能定位申报服务器，请检查后再试！");
            ServicePoint myServicePoint;
            myServicePoint = ServicePointManager.FindServicePoint(new Uri(serverUrl));
            
                #region 网络通讯
            try
            {
                // Created once and then installed globally, replacing the callback SyncNetPost(…,
                // TransType) may have set.
                if (securityValidation == null)
                    securityValidation = RemoteSecurity;
                ServicePointManager.ServerCertificateValidationCallback = securityValidation;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(serverUrl));
                if (useCert)
                {
                    // This exception is not a WebException, so it passes the catches below and
                    // reaches the caller.
                    if (!CredManager.IsKeyConnected())
                    {
                        throw new Exception("未能从USBKEY中读取到有效的用户证书！");
                    }
                    request.ClientCertificates.Add(CredManager.GetLnCertficate());
                }
                request.AllowAutoRedirect = true;
                request.Referer = serverUrl;
                request.Method = METHOD;
                request.ContentType = CONTENT_TYPE;
                request.Timeout = 1000 * this.TIME_OUT;
                request.KeepAlive = false;
                request.CookieContainer = Cookies;

                //写入请求数据
                if (sendData != null)
                {
                    request.ContentLength = sendData.Length;
                    // The proxy and its credentials are applied only when a body is sent, as in
                    // the other posts.
                    if (PROXYENABLE)
                    {
                        request.Proxy = new WebProxy(this.PROXY_SERVER, this.PROXY_PORT);

                        if (this.AUTHENABLE)
                        {
                            NetworkCredential myCredential = new NetworkCredential(this.HTTP_USER_NAME, this.HTTP_USER_PASSWORD);

                            request.Proxy.Credentials = myCredential;                          
                        }
                    }
                    //写入请求数据
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(sendData, 0, sendData.Length);
                    requestStream.Close();

                }
                else
                {
                    request.ContentLength = 0;
                }


                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();

                    //增加对重定向的处理
                    if (response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.MovedPermanently || response.StatusCode == HttpStatusCode.MovedPermanently)
                    {
                        // The Location header updates the stored security data server and becomes
                        // the address for a repost of the same data through this method.
                        WebHeaderCollection myHeader = response.Headers;
                        /**服务器端返回的重定向地址*/
                        securitydataserver = myHeader["location"];
                        //取得请求URI
                        serverUrl = myHeader["location"];

                        //远程调用
                        NetPost(serverUrl, sendData);
                    }


                    Stream responseStream = response.GetResponseStream();

                    // The body is decoded as gb2312 whatever charset the response declares.
                    Encoding utf_8 = Encoding.GetEncoding(CHARSET);

                    StreamReader streamReader = new StreamReader(responseStream, utf_8);
                    retobj = streamReader.ReadToEnd();
                    // An empty reply becomes an "ERROR:" message so callers treat it as a failure.
                    if (retobj.Equals(""))
                    {
                        retobj = "ERROR:不能获取网络返回数据，可能的原因\r\n1.当前防火墙阻止了网络传输，请关闭防火墙。";
                    }
                    streamReader.Close();
                    responseStream.Close();
                    response.Close();


                }
                catch (WebException ex)
                {
                    // Response-side WebExceptions are appended as a description to "ERROR:"; the
                    // outer catch does the same for errors while sending.
                    retobj += DoWebExceptionStatus(ex);
                }
            }
            catch (WebException exp)
            {
                retobj += DoWebExceptionStatus(exp);

            }
            #endregion

            return retobj;
        }

        /// <summary>
        /// Accepts a server certificate only when .NET reports no SSL policy errors, i.e. the name
        /// matches and the chain validates.
        /// </summary>
        private static bool RemoteSecurity(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Applies the same rule as RemoteSecurity: accepted only with no SSL policy errors;
        /// SyncNetPost(…, TransType) installs this one.
        /// </summary>
        private static bool RemoteSecurity_China(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Starts unsignaled; AsyncNetPost resets it and waits, and the callbacks set it on
        /// completion or on failure.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);
        /// <summary>
        /// Per-call carrier for the asynchronous post; the callbacks fill it and AsyncNetPost reads
        /// Error and RequestData after the wait.
        /// </summary>
        public class RequestState
        {
            /// <summary>
            /// Must be at least BUFFER_SIZE, since each BeginRead requests that many bytes into
            /// BufferRead.
            /// </summary>
            private const int BufferSize = 1024;
            public StringBuilder RequestData;
            public byte[] BufferRead;
            public HttpWebRequest Request;
            public Stream ResponseStream;
            /// <summary>
            /// Set by ResponseCallback when getting the response or starting the first read fails;
            /// null means success.
            /// </summary>
            public Exception Error;
            /// <summary>
            /// Each state gets its own decoder because the decoder carries partial characters
            /// between reads.
            /// </summary>
            public Decoder StreamDecode = Encoding.GetEncoding("gb2312").GetDecoder();

            /// <summary>
            /// The buffer and an empty builder are ready before the first read; Request and
            /// ResponseStream are filled in later by AsyncNetPost and ResponseCallback.
            /// </summary>
            public RequestState()
            {
                BufferRead = new byte[BufferSize];
                RequestData = new StringBuilder(string.Empty);
                Request = null;
                ResponseStream = null;
            }
        }
    }

}
