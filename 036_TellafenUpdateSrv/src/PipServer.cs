/*
 * Runs a background listener on a named pipe that takes one request line per connection, then
 * hands each download request to the thread pool so the pipe can accept the next client while the
 * package is fetched. The worker downloads the package to a temp file, checks its MD5, unpacks it
 * under Pipeline\addins of the install directory, records the install and reports the outcome by
 * connecting back to the client's own pipe. Start must be called before any request is served.
 * Stop signals stopEvent and waits for the listener thread to return.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace TellafenUpdateSrv
{
    /// <summary>
    /// 升级下载服务的命名管道：客户端在 tellafenUpdatePipServer 上写入一行
    /// download:&lt;AppID&gt;|&lt;Address&gt;|&lt;MD5&gt;|&lt;Size&gt;，服务下载、校验并解压到 Pipeline\addins，
    /// 然后连接客户端的管道 TELLAFEN 回答 DOWNLOADOK（失败时回答 DOWNLOADERROR）
    /// </summary>
    public class PipServer
    {
        public const string PIPENAME = "tellafenUpdatePipServer";
        public const string CLIENTPIPENAME = "TELLAFEN";
        const string DOWNLOADCMD = "download:";
        // The client opens its answer pipe one second after sending, so the answer waits for it.
        const int REPLYTIMEOUT = 30000;

        /// <summary>
        /// Root under which Pipeline\addins is created; if UpdateService could not read it, it is
        /// empty and Path.Combine yields the relative path Pipeline\addins.
        /// </summary>
        private readonly string updateDestDir;
        /// <summary>
        /// Manual reset, so once Stop sets it, it stays signalled for both the connection wait and
        /// the pause after an error.
        /// </summary>
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread listenThread;

        /// <param name="updateDestDir">平台安装目录，组件解压到其下的 Pipeline\addins</param>
        public PipServer(string updateDestDir)
        {
            this.updateDestDir = updateDestDir;
        }

        public void Start()
        {
            // Cleared first so that a service started again after Stop listens again.
            stopEvent.Reset();
            listenThread = new Thread(Listen);
            listenThread.IsBackground = true;
            listenThread.Start();
        }

        public void Stop()
        {
            // Join returns once the listener sees the event, either while it waits for a
            // connection or while it pauses after an error; a connection already accepted is read
            // before the loop checks again.
            stopEvent.Set();
            if (listenThread != null)
                listenThread.Join();
        }

        void Listen()
        {
            while (true)
            {
                try
                {
                    // A new pipe allowing a single server instance is created for each connection,
                    // so clients are served one at a time.
                    using (NamedPipeServerStream pipe = CreatePipe())
                    {
                        IAsyncResult ar = pipe.BeginWaitForConnection(null, null);
                        // WaitAny returns the index of the first signalled handle, and index 1 is
                        // stopEvent, so a stop while idle ends the loop without waiting for a
                        // client.
                        if (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, stopEvent }) == 1)
                            return;
                        pipe.EndWaitForConnection(ar);

                        // Only the first line is read; a closed stream (null) or a line without
                        // the download: prefix is dropped with no reply.
                        string request = new StreamReader(pipe).ReadLine();
                        if (request != null && request.StartsWith(DOWNLOADCMD))
                        {
                            // Handled apart so the pipe listens again while the download runs.
                            string[] args = request.Substring(DOWNLOADCMD.Length).Split('|');
                            // Reply runs after Download on the same worker, so each accepted
                            // download request gets one answer attempt.
                            ThreadPool.QueueUserWorkItem(o => Reply(Download(args)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Ultilis.WriteLog("升级管道错误", ex.Message);
                    // After an error the loop pauses one second before building a new pipe, so a
                    // lasting failure does not spin; a stop during that pause ends the loop.
                    if (stopEvent.WaitOne(1000))
                        return;
                }
            }
        }

        /// <summary>
        /// 服务以 LocalSystem 运行，默认只给其他用户读权限；客户端以读写方式连接
        /// </summary>
        static NamedPipeServerStream CreatePipe()
        {
            // Off Windows NT the pipe is created without access rules.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return new NamedPipeServerStream(PIPENAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

            PipeSecurity security = new PipeSecurity();
            // Authenticated users get read and write so an ordinary client can send its request;
            // LocalSystem keeps full control for the service itself.
            security.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                PipeAccessRights.ReadWrite, AccessControlType.Allow));
            security.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                PipeAccessRights.FullControl, AccessControlType.Allow));
            // The two zeros leave the in and out buffer sizes to the system.
            return new NamedPipeServerStream(PIPENAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, security);
        }

        /// <summary>
        /// 下载组件包，校验MD5后解压到 Pipeline\addins 并写入安装信息
        /// </summary>
        bool Download(string[] args)
        {
            // Size, the fourth field, is not needed; for example download:A1|addr|hash splits into
            // three fields and passes, while two fields are logged and answered as a failure.
            if (args.Length < 3)
            {
                Ultilis.WriteLog("下载请求格式错误", string.Join("|", args));
                return false;
            }
            string appId = args[0];
            string address = args[1];
            string md5 = args[2];

            // GetTempFileName creates an empty file with a unique name; DownloadFile overwrites
            // it, and the finally block removes it whatever the outcome.
            string zipFile = Path.GetTempFileName();
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(address, zipFile);
                }

                // A hash mismatch returns before anything is written under addins, so the
                // installed add-ins stay as they were.
                if (!Ultilis.Md5Check(zipFile, md5))
                {
                    Ultilis.WriteLog("组件校验失败", appId + " " + address);
                    return false;
                }

                string addinsDir = Path.Combine(updateDestDir, "Pipeline", "addins");
                // CreateDirectory also creates the missing Pipeline parent.
                if (!Directory.Exists(addinsDir))
                    Directory.CreateDirectory(addinsDir);
                Ultilis.ExtractZip(zipFile, addinsDir);

                SetupedProductDiscript product = new SetupedProductDiscript();
                product.ProductID = appId;
                product.UpdateDestDir = addinsDir;
                // The time is stored as text in the current culture's format.
                product.LastUpdateTime = DateTime.Now.ToString();
                Ultilis.WriteInstallProcuctInfos(product);

                Ultilis.WriteLog("组件安装完成", appId);
                return true;
            }
            catch (Exception ex)
            {
                Ultilis.WriteLog("组件安装错误", appId + " " + ex.Message);
                return false;
            }
            finally
            {
                // Delete errors are swallowed so they cannot replace the result already chosen by
                // the try or catch.
                try
                {
                    File.Delete(zipFile);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// 连接客户端管道 TELLAFEN 返回结果
        /// </summary>
        static void Reply(bool success)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", CLIENTPIPENAME, PipeDirection.InOut))
                {
                    // Waits up to REPLYTIMEOUT (30 seconds) for the client's pipe; a timeout is
                    // only logged, and the installed files stay.
                    pipe.Connect(REPLYTIMEOUT);
                    StreamWriter sw = new StreamWriter(pipe);
                    // AutoFlush pushes the line into the pipe at WriteLine, before the using block
                    // disposes the stream.
                    sw.AutoFlush = true;
                    sw.WriteLine(success ? "DOWNLOADOK" : "DOWNLOADERROR");
                }
            }
            catch (Exception ex)
            {
                Ultilis.WriteLog("返回安装结果错误", ex.Message);
            }
        }
    }
}
