/*
 * Downloads files over FTP with FtpWebRequest and turns FTP failures into typed exceptions. When
 * no credentials are cached, a user name and a Base64 TripleDES-encrypted password are read from
 * an XML config file beside the executable, and the password is decrypted. DownLoadFile returns
 * the open response stream, and DownLoadAndSaveFile copies that stream to a local file. The cached
 * credentials and the most recent response live in static fields, so calls share them. CloseFtp
 * closes whichever response the last download left behind.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;

namespace PeldaLin.IEDP.FtpService
{
    /// <summary>
    /// Thrown by DownLoadFile when a WebException carries no FTP response at all, so there is no
    /// status code to map.
    /// </summary>
    public class NetWorkError : Exception
    {
        public NetWorkError(string message): base(message)
        {
        }

        public NetWorkError()
            : base()
        {
        }
    }

    public class UriError : Exception
    {
        public UriError(string message): base(message) { 
        }

        public UriError()
            : base()
        {
        }

    }

    /// <summary>
    /// Each of the following exception types only carries an optional message, and DownLoadFile
    /// raises them according to the FTP status code of a failed request.
    /// </summary>
    public class FileCantOpenError : Exception
    {
        public FileCantOpenError(string message): base(message) { 
        }

        public FileCantOpenError()
            : base() { 
        }
    }

    public class ServerNoValiableError : Exception
    {
        public ServerNoValiableError(string message)
            : base(message) { 
        }

        public ServerNoValiableError()
            : base() { 
        }
    }

    public class ServerTempNoValiableError : Exception
    {
        public ServerTempNoValiableError(string message)
            : base(message) { 
        }

        public ServerTempNoValiableError()
            : base() {
        }
    }

    public class LoginError : Exception
    {
        public LoginError(string message)
            : base(message) { 
        }

        public LoginError()
            : base() { 
        }
    }

    public class CreaDenNotInConfig : Exception
    {
        public CreaDenNotInConfig(string message)
            : base(message) { 
        }

        public CreaDenNotInConfig()
            : base()
        { 
        }
    }

    public class CreaDenIsNull : Exception
    {
        public CreaDenIsNull(string message)
            : base(message) { 
        }

        public CreaDenIsNull()
            : base() { 
        }
    }

    public class CloseError : Exception
    {
        public CloseError(string message)
            : base(message) { 
        }

        public CloseError()
            : base() { 
        }
    }

    public class UndefinError : Exception
    {
        public UndefinError(string message)
            : base(message) { 
        }

        public UndefinError()
            : base() { 
        }
    }

    public class SaveDownFileError : Exception
    {
        public SaveDownFileError(string message)
            : base(message) { 
        }

        public SaveDownFileError()
            : base() { 
        }
    }

    /// <summary>
    /// The static fields below make all callers share one credential cache and one last response,
    /// so concurrent downloads overwrite each other's downloadResponse.
    /// </summary>
    public class FtpFuntions
    {
        /// <summary>
        /// 从配置读取Ftp用户名和密码
        /// </summary>
        private static string[] credenstr = new string[2];
        /// <summary>
        /// 解析下载请求
        /// </summary>
        private static FtpWebRequest downloadRequest;
        /// <summary>
        /// 解析下载请求后的暂时记录响应结果
        /// </summary>
        private static FtpWebResponse downloadResponse = null;

        /// <summary>
        /// 读取配置读取Ftp用户名和密码
        /// </summary>
        private static void GetCreden()
        {
            // Loading happens outside the try, so a missing or malformed config file surfaces as
            // the XML or IO exception itself rather than CreaDenNotInConfig.
            XmlDocument doc = new XmlDocument();
            doc.Load(Application.StartupPath + @"\PeldaLin.IEDP.Config");
            XmlNode node = doc.DocumentElement.SelectSingleNode("NetParamSection");
            // A missing NetParamSection node or a missing attribute yields a null reference here,
            // which the catch turns into CreaDenNotInConfig.
            try
            {
                credenstr[0] = node.Attributes["FtpUserName"].Value;
                credenstr[1] = node.Attributes["FtpUserPass"].Value;
            }
            catch {
                throw new CreaDenNotInConfig();
            }
            // The stored password is Base64 ciphertext, and it is replaced in the cache by its
            // decrypted form.
            credenstr[1] = EncryptString(credenstr[1]);
        }
        
        /// <summary>
        /// 解密
        /// </summary>
        private static string EncryptString(string toDecryptSring)
        {
            // Despite its name, this method decrypts: it Base64-decodes the input and runs it
            // through a TripleDES decryptor built from the fixed key and IV below.
            string toEncryptString = toDecryptSring;
            byte[] key = {  0x01, 0x02, 0x03, 0x04, 0x05, 0x06,
                                0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C,
                                0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12,
                                0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
            byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
            ASCIIEncoding utf8 = new ASCIIEncoding();
            
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();

            string message;
            //由于需求，使用加密版本，改为解密
            ICryptoTransform des_en = DES.CreateDecryptor(key, iv);

            byte[] toEncryptBytes = Convert.FromBase64String(toEncryptString);
            MemoryStream ms = new MemoryStream(toEncryptBytes);

            CryptoStream encryStreem = new CryptoStream(ms, des_en, CryptoStreamMode.Read);

            // The buffer is as long as the ciphertext, which is at least as long as the plaintext
            // left after padding is removed, so only the first readCount bytes are decoded.
            byte[] EncryptByte = new byte[toEncryptBytes.Length];
            int readCount = encryStreem.Read(EncryptByte, 0, EncryptByte.Length);

            // ASCIIEncoding replaces any byte above 127 with '?', whatever the variable is called.
            message = utf8.GetString(EncryptByte, 0, readCount);

            return message;
        }

        //根据配置文件,请求指定ftp路径,一般用于下载
        public static Stream DownLoadFile(string downloadUrl, IWebProxy proxy, params string[] downcreats)
        {
            Stream downloadStream = null;
            try
            {
                // UriError is raised inside the try, but only WebException is caught, so it
                // propagates to the caller unchanged, as does CreaDenNotInConfig from GetCreden.
                if (Uri.IsWellFormedUriString(downloadUrl, UriKind.RelativeOrAbsolute) == false)
                    throw new UriError();
                
                downloadRequest = WebRequest.Create(downloadUrl) as FtpWebRequest;
                
                if (proxy != null)
                    downloadRequest.Proxy = proxy;
 
                // Config credentials are loaded only while either cached value is empty, and
                // afterwards they must be non-empty even if the caller passes its own pair.
                if (String.IsNullOrEmpty(credenstr[0]) || String.IsNullOrEmpty(credenstr[1]))
                {
                    GetCreden();
                }
                if (String.IsNullOrEmpty(credenstr[0]) || String.IsNullOrEmpty(credenstr[1]))
                {
                    throw new CreaDenIsNull();
                }

                // Explicit credentials are used only when exactly two strings are given; any other
                // count falls back to the cached config pair.
                if (downcreats != null && downcreats.Length == 2)
                {
                    downloadRequest.Credentials = new NetworkCredential(downcreats[0], downcreats[1]);
                }
                else
                {
                    downloadRequest.Credentials = new NetworkCredential(credenstr[0], credenstr[1]);
                }

                downloadRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                // The timeout is in milliseconds, so GetResponse waits up to six seconds.
                downloadRequest.Timeout = 6000;
                
                // The response is kept in the static field so CloseFtp can close it later; the
                // returned stream stays open until the caller closes it.
                downloadResponse = downloadRequest.GetResponse() as FtpWebResponse;

                downloadStream = downloadResponse.GetResponseStream();
            }
            catch (WebException ex)
            {
                // An error response is also stored in the static field, so CloseFtp closes it as
                // well.
                downloadResponse = ex.Response as FtpWebResponse;
                if (downloadResponse == null)
                    throw new NetWorkError();
                FtpStatusCode code = downloadResponse.StatusCode;
                switch (code)
                {
                    case FtpStatusCode.CantOpenData:
                        throw new FileCantOpenError();
                    case FtpStatusCode.ServiceNotAvailable:
                        throw new ServerNoValiableError();
                    case FtpStatusCode.ServiceTemporarilyNotAvailable:
                        throw new ServerTempNoValiableError();
                    // AccountNeeded and NotLoggedIn both map to LoginError, and any status not
                    // listed becomes UndefinError.
                    case FtpStatusCode.AccountNeeded:
                        throw new LoginError();
                    case FtpStatusCode.NotLoggedIn:
                        throw new LoginError();
                    case FtpStatusCode.ClosingControl:
                        throw new CloseError();
                    default:
                        throw new UndefinError();
                }
            }
            return downloadStream;
        }

        //下载到文本，FtpWebResponse，FtpWebRequest[,子函数，流函数，stream流转ftpstream]
        public static void DownLoadAndSaveFile(string downloadUrl, IWebProxy proxy, string saveName)
        {
            Stream stream = null;
            
            FileStream file = null;

            // DownLoadFile is called outside the try, so its typed exceptions reach the caller as
            // they are, and only failures while creating or writing the file become
            // SaveDownFileError.
            stream = DownLoadFile(downloadUrl, proxy);
            try{
                // FileMode.Create overwrites any existing file with the same name.
                file = new FileStream(saveName, FileMode.Create);
                
                int i = 0;
                byte[] bytes = new byte[1000];
                do
                {
                    // The loop copies in 1000-byte chunks until Read returns 0; a 2500-byte file
                    // is read as 1000, 1000, 500 and then 0.
                    i = stream.Read(bytes, 0, 1000);

                    if (i>0) file.Write(bytes, 0, i);
                }while (i > 0);

             }catch{
                   throw new SaveDownFileError();
             }
             finally
             {
                // Both streams are closed even on failure, but the FtpWebResponse held in the
                // static field stays open until CloseFtp is called.
                if (stream!=null) stream.Close();
                if (file !=null) file.Close();
             }

        }

        public static void UpLoadFile(string serverUrl, string file)
        { 

        }


        /// <summary>
        /// Only the response from the most recent DownLoadFile call is closed, because each call
        /// overwrites downloadResponse.
        /// </summary>
        public static void CloseFtp()
        {
            if (downloadResponse != null)
                downloadResponse.Close();
        }
    }
}
