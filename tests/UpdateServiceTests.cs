/*
 * Runs the update service's pipe server against a temporary folder and drives it the way a client
 * would. Each test sends one "download:" request naming an add-in package, then reads the single
 * answer line the service sends back on a separate pipe. The constructor writes a zip with one
 * entry and starts PipServer rooted at the folder's Platform subfolder. Dispose stops the server
 * and removes the folder. Each test checks the answer text and whether the package's files appear
 * under Platform/Pipeline/addins.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Entity;
using ICSharpCode.SharpZipLib.Zip;
using InternalServiceManager.Service;
using InternalServiceManager.Service.BAL;
using TellafenUpdateSrv;
using Xunit;

namespace PeldaLin.Tests
{
    /// <summary>
    /// The add-in install request of TELLAFEN (034 AppArea) against the update service's pipes.
    /// </summary>
    public class UpdateServiceTests : IDisposable, IClassFixture<PortalFixture>
    {
        /// <summary>
        /// Each instance gets a fresh GUID-named folder, and xUnit makes a new instance for each
        /// test, so tests do not share packages or unpacked add-ins.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "updatesrv-" + Guid.NewGuid().ToString("N"));
        private readonly string zipFile;
        private readonly PipServer server;

        public UpdateServiceTests()
        {
            Directory.CreateDirectory(dir);
            zipFile = Path.Combine(dir, "demoapp.zip");
            // The archive holds one entry, DemoApp/manifest.config, and the first test reads its
            // text back after unpacking.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
            {
                byte[] manifest = Encoding.UTF8.GetBytes("<ProductMenifest/>");
                zip.PutNextEntry(new ZipEntry("DemoApp/manifest.config"));
                zip.Write(manifest, 0, manifest.Length);
            }
            server = new PipServer(Path.Combine(dir, "Platform"));
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            // Deletion failures are swallowed, so a file that is still held open cannot fail the
            // run.
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>
        /// Hashes the whole file with MD5 and Base64-encodes the 16-byte digest, which is the form
        /// the request's hash field takes here.
        /// </summary>
        private string Md5Of(string file)
        {
            using (MD5 md5 = MD5.Create())
                return Convert.ToBase64String(md5.ComputeHash(File.ReadAllBytes(file)));
        }

        /// <summary>
        /// Sends the request the way AppArea does, then listens on "TELLAFEN" for the answer line.
        /// </summary>
        private string Install(string md5)
        {
            return Install("{DEMO-APP}", new Uri(zipFile).AbsoluteUri, md5, new FileInfo(zipFile).Length.ToString());
        }

        private string Install(params string[] entry)
        {
            // The connect throws if no server accepts within 2000 ms. The request is one line:
            // "download:" followed by the fields joined with '|'.
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "tellafenUpdatePipServer", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
            {
                StreamWriter sw = new StreamWriter(pipe);
                pipe.Connect(2000);
                sw.AutoFlush = true;
                sw.WriteLine("download:" + string.Join("|", entry));
            }
            // The answer travels the other way. The test now serves a pipe named TELLAFEN and
            // waits up to 30 s for the service to connect. It returns the first line written, or
            // null if the pipe closes before a line arrives.
            using (NamedPipeServerStream answer = new NamedPipeServerStream("TELLAFEN", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            {
                IAsyncResult ar = answer.BeginWaitForConnection(null, null);
                Assert.True(ar.AsyncWaitHandle.WaitOne(30000), "the service never answered");
                answer.EndWaitForConnection(ar);
                return new StreamReader(answer).ReadLine();
            }
        }

        [Fact]
        public void InstallRequestUnpacksTheAddinAndAnswersDownloadOk()
        {
            Assert.Equal("DOWNLOADOK", Install(Md5Of(zipFile)));
            // The archive's folder layout is kept under Pipeline/addins, so
            // DemoApp/manifest.config lands in addins/DemoApp.
            string manifest = Path.Combine(dir, "Platform", "Pipeline", "addins", "DemoApp", "manifest.config");
            Assert.Equal("<ProductMenifest/>", File.ReadAllText(manifest));
        }

        [Fact]
        public void AppFromThePortalStoreIsDownloadedAndUnpacked()
        {
            // an app VelmeNex registered; the platform folder is not in the registry here
            AppManager.AddInstallApp(new InstalledApp { AppID = "{KEPT-APP}", Name = "KeptApp", InstallPath = "KeptApp", InstallTime = DateTime.Now, UpdateTime = DateTime.Now });
            // Single() fails the test unless store entry 1001 yields exactly one app. Its id,
            // address, hash and size are passed unchanged as the four request fields.
            AppBase app = new BaseService().GetAppFromAppStore(1001).Single();
            Assert.Equal("DOWNLOADOK", Install(app.AppID, app.Address, app.MD5, app.Size.ToString()));
            Assert.True(File.Exists(Path.Combine(dir, "Platform", "Pipeline", "addins", "IEDP", "manifest.config")));
            // the store's listing of installed apps keeps a record it can't check
            Assert.True(AppManager.ExistsInstallApp("{KEPT-APP}"));
        }

        [Fact]
        public void InstallRequestWithWrongMd5IsRefusedAndNothingUnpacked()
        {
            // Every field except the hash matches the real package. The test only requires an
            // answer other than DOWNLOADOK and no DemoApp folder under addins.
            Assert.NotEqual("DOWNLOADOK", Install(Convert.ToBase64String(new byte[16])));
            Assert.False(Directory.Exists(Path.Combine(dir, "Platform", "Pipeline", "addins", "DemoApp")));
        }
    }
}
