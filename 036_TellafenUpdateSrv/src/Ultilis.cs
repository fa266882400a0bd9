/*
 * Static helpers for an update service. ZIP extraction either pulls one named entry into memory or
 * unpacks the whole archive under a root folder, skipping entries that resolve outside it.
 * Recursive folder copy and clearing share the rule that files are handled before subfolders.
 * Installed-product records are stored as one registry subkey per product and mapped to
 * SetupedProductDiscript properties by name through reflection. Small XML serialization, daily
 * log, MD5 and random-interval helpers round it out, and the registry writer reports its failures
 * through WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Serialization;
namespace TellafenUpdateSrv
{
    class Ultilis
    {
        #region IO操作
        /// <summary>
        ///  解压zip数据包指定zip文件到内存
        /// </summary>
        /// <param name="zipFile">文件路径</param>
        public static byte[] ExtractZipFile(string zipFile, string extrctfilename)
        {
            // Entries are matched by file name only, ignoring their folder and letter case. The
            // first match is copied in 2048-byte chunks and the scan stops there; if nothing
            // matches, an empty array is returned.
            MemoryStream memstrem = new MemoryStream();
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (fileName.ToLower() == extrctfilename.ToLower())
                    {
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                memstrem.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }

                        }

                        break;
                    }


                }

            }



            return memstrem.ToArray();

        }


        /// <summary>
        /// 解压zip文件
        /// </summary>
        public static void ExtractZip(string zipFile, string rootPath)
        {

            // Entries are read in archive order. Folder entries, whose file name is empty, only
            // create directories, and file entries overwrite any existing file at their target
            // path.
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry theEntry;

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // A null result means the entry would land outside rootPath, so the entry is
                    // skipped entirely, before any directory or file is created for it.
                    string entryPath = GetEntryTargetPath(rootPath, theEntry.Name);
                    if (entryPath == null)
                        continue;

                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);

                    // create directory
                    if (directoryName.Length > 0)
                    {

                        // Folders are built from rootPath plus the entry's own folder part, so
                        // nested entries like "bin/x.dll" get "rootPath/bin" created before the
                        // file is opened.
                        string dirName = Path.Combine(rootPath, directoryName);
                        if (!Directory.Exists(dirName))
                            Directory.CreateDirectory(dirName);
                    }

                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(entryPath))
                        {

                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 取得压缩包条目在根目录下的完整路径，不在根目录内时返回null
        /// </summary>
        private static string GetEntryTargetPath(string rootPath, string entryName)
        {
            // An empty or null root falls back to the current directory, and GetFullPath resolves
            // any ".." segments so the prefix test below compares real locations.
            string root = Path.GetFullPath(string.IsNullOrEmpty(rootPath) ? "." : rootPath);
            // The trailing separator stops a sibling folder from passing the prefix test: with
            // root "C:\app\", a path "C:\app2\x" does not match, whereas a bare "C:\app" would.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(root, entryName));
            // Example: root "C:\app\" with entry "sub\a.dll" gives "C:\app\sub\a.dll", which is
            // kept; entry "..\a.dll" gives "C:\a.dll", which fails the test, so null is returned.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return null;
            return fullPath;
        }

        #endregion
        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        public static bool XCopy(string soureceDir, string destPath)
        {
            // Both folders must already exist, otherwise nothing is copied and false comes back.
            // Subfolders are created under destPath as the recursion reaches them.
            if (Directory.Exists(soureceDir) && Directory.Exists(destPath))
            {
                string[] fileList = Directory.GetFiles(soureceDir, "*.*", SearchOption.TopDirectoryOnly);
                foreach (var fileName in fileList)
                {
                    // A failed delete is ignored here because the copy below overwrites anyway;
                    // only a failed copy stops the whole operation.
                    if (File.Exists(Path.Combine(destPath, Path.GetFileName(fileName))))
                    {
                        try
                        {
                            File.Delete(Path.Combine(destPath, Path.GetFileName(fileName)));
                        }
                        catch
                        { }
                    }

                    try
                    {
                        File.Copy(fileName, Path.Combine(destPath, Path.GetFileName(fileName)), true);

                    }
                    catch
                    {
                        // Returning at the first failing file leaves files already copied in
                        // place, so a false result can mean a partly copied tree.
                        return false;
                    }
                }

                fileList = Directory.GetDirectories(soureceDir, "*.*", SearchOption.TopDirectoryOnly);
                foreach (var fileName in fileList)
                {
                    try
                    {
                        // The last path segment is the subfolder's own name, for example
                        // "C:\src\lib" gives "lib", which is then recreated under destPath before
                        // recursing into it.
                        string[] temparr = fileName.Split(new char[] { Path.DirectorySeparatorChar });
                        string subDir = Path.Combine(destPath, temparr[temparr.Length - 1]);
                        if (!Directory.Exists(subDir))
                        {
                            Directory.CreateDirectory(subDir);
                        }
                        if (!XCopy(fileName, subDir))
                            return false;
                    }
                    catch
                    {
                        return false;
                    }

                }



                return true;

            }

            return false;
        }

        /// <summary>
        /// 删除指目录 在默认是删除空目录用
        /// </summary>
        private static bool DeleteDir(string dirName)
        {
            // A folder that does not exist counts as success. Subfolders are removed depth-first
            // because Directory.Delete without recursion only removes empty folders.
            if (Directory.Exists(dirName))
            {
                string[] dirArr = null;
                try
                {
                    dirArr = Directory.GetDirectories(dirName, "*.*", SearchOption.TopDirectoryOnly);
                }
                catch (Exception)
                {
                    return false;
                }

                if (dirArr != null && dirArr.Length > 0)
                {
                    foreach (var sub in dirArr)
                    {
                        if (!DeleteDir(sub))
                            return false;
                    }
                }

                try
                {
                    // This fails if any file is still inside, which makes the method return false;
                    // ClearDir relies on having deleted every file first.
                    Directory.Delete(dirName);
                }
                catch (Exception)
                {
                    return false;
                }


            }

            return true;
        }

        /// <summary>
        /// 清空文件夹
        /// </summary>
        /// <param name="dirctory">文件夹目录</param>
        public static void ClearDir(string dirctory)
        {
            // Files are cleared across all levels first, then the emptied subfolder tree is
            // removed. The folder itself is kept, and the method stops silently at the first file
            // or folder it cannot delete.
            if (Directory.Exists(dirctory))
            {



                string[] fileList = null;

                try
                {
                    fileList = Directory.GetFiles(dirctory, "*.*", System.IO.SearchOption.AllDirectories);
                }
                catch (Exception)
                {
                    return;
                }

                if (fileList != null && fileList.Length > 0)
                {
                    foreach (var fileName in fileList)
                    {
                        try
                        {
                            // Replacing the attributes drops read-only, which would otherwise make
                            // File.Delete fail; a failure here is ignored and the delete is still
                            // attempted.
                            File.SetAttributes(fileName, FileAttributes.Archive | FileAttributes.Normal);
                        }
                        catch
                        { }

                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }

                }

                // 在清理目录中文件夹
                string[] dirArr = Directory.GetDirectories(dirctory, "*.*", SearchOption.TopDirectoryOnly);
                foreach (var dir2 in dirArr)
                {
                    if (!DeleteDir(dir2))
                        return;
                }
            }
        }


        /// <summary>
        /// 写入产品安装结果信息
        /// </summary>
        public static bool WriteInstallProcuctInfos(SetupedProductDiscript setupedProductDiscript)
        {
            //状态查看路径
            RegistryKey rgKey = null;


            try
            {
                // The key is opened writable. If it does not exist, rgKey is null and the next
                // call throws, which the catch turns into a logged false result.
                rgKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS", true);
                string[] subKeyNames = rgKey.GetSubKeyNames();

                // 查看是否有子目录
                string strKeyName = Array.Find<string>(subKeyNames, s =>
                {
                    // Product IDs are matched with exact, case-sensitive string equality against
                    // existing subkey names; with no match, a new subkey is created.
                    return s == setupedProductDiscript.ProductID;
                });


                RegistryKey compKey = null;
                if (string.IsNullOrEmpty(strKeyName))
                {
                    compKey = rgKey.CreateSubKey(setupedProductDiscript.ProductID);

                }
                else
                {
                    compKey = rgKey.OpenSubKey(strKeyName, true);
                }

                // Every public property with a non-null value is stored as a string value named
                // after the property, and null properties leave any older value untouched.
                // GetInstallProcuctInfos reads these names back.
                PropertyInfo[] proInfoArr = typeof(SetupedProductDiscript).GetProperties();
                foreach (var proInfo in proInfoArr)
                {
                    object o = proInfo.GetValue(setupedProductDiscript, null);
                    if (o != null)
                        compKey.SetValue(proInfo.Name, o.ToString());
                }


                compKey.Close();
            }
            catch (Exception ex)
            {

                WriteLog("更新产品注册信息错误", ex.Message);
                return false;
            }
            finally
            {
                if (rgKey != null)
                    rgKey.Close();
            }
            return true;

        }


        /// <summary>
        /// 读取已经安装的产品信息信息
        /// </summary>
        public static SetupedProductDiscript[] GetInstallProcuctInfos()
        {
            List<SetupedProductDiscript> setedupProct = new List<SetupedProductDiscript>();
            RegistryKey rgKey = null;
            //打开自定义子项

            try
            {
                // Opened read-only; a missing key, or any failure while mapping values, ends in
                // the catch and the whole call returns null rather than a partial list.
                rgKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ZQTINSTALLCOMPS");
                string[] subKeyNames = rgKey.GetSubKeyNames();

                foreach (var skey in subKeyNames)
                {
                    RegistryKey curSubKey = rgKey.OpenSubKey(skey);
                    SetupedProductDiscript setupedProduct = new SetupedProductDiscript();
                    string[] subKeyNames2 = curSubKey.GetValueNames();
                    foreach (var skey2 in subKeyNames2)
                    {
                        if (!string.IsNullOrEmpty(skey2))
                        {

                            object o = curSubKey.GetValue(skey2);
                            // A null value ends the scan at once: the product being built is
                            // dropped and only the products already collected are returned.
                            if (o == null)
                            {
                                curSubKey.Close();
                                return setedupProct.ToArray();
                            }

                            // Each value name is treated as a property name of
                            // SetupedProductDiscript, so a value with no matching settable
                            // property throws and sends the call to the catch.
                            typeof(SetupedProductDiscript).InvokeMember(skey2,
                                BindingFlags.SetProperty, null, setupedProduct,
                                new object[]
                                    {
                                        curSubKey.GetValue(skey2)
                                    });
                        }
                    }

                    if (curSubKey != null)
                        curSubKey.Close();

                    // Products are added in the order the registry reports subkey names, one entry
                    // per subkey.
                    setedupProct.Add(setupedProduct);
                }

            }

            catch
            {
                return null;
            }
            finally
            {
                if (rgKey != null)
                    rgKey.Close();

            }



            return setedupProct.ToArray();


        }

        public static byte[] SerizeObj(object o)
        {
            MemoryStream memStream = new MemoryStream();
            // 设置一些写入参数
            XmlWriterSettings settings = new XmlWriterSettings();
            // The XML declaration is written as UTF-8 with indentation, and the empty namespace
            // pair below suppresses the default xsi and xsd declarations on the root element.
            settings.Encoding = Encoding.GetEncoding("utf-8");
            settings.Indent = true;
            // 写入xmlwrite
            XmlWriter writer = XmlWriter.Create(memStream, settings);
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            // 序列化对象
            XmlSerializer formmater = new XmlSerializer(o.GetType());
            // Serialization errors are swallowed, so a failure yields whatever bytes were already
            // in the stream, possibly none, instead of an exception.
            try
            {
                formmater.Serialize(writer, o, namespaces);
            }
            catch { }
            return memStream.ToArray();

        }




        /// <summary>
        /// 合并路径产生一个新的路径
        /// </summary>
        public static string CombinPath(params string[] paths)
        {
            // Segments are joined left to right from an empty start, for example ("C:\a", "b",
            // "c.txt") gives "C:\a\b\c.txt". Path.Combine lets a rooted later segment replace
            // everything before it.
            string s = string.Empty;
            foreach (var p in paths)
            {
                s = Path.Combine(s, p);
            }

            return s;

        }





        /// <summary>
        /// 反序列化还原对象
        /// </summary>
        public static T GetObjFromFile<T>(byte[] filebuff) where T : class
        {
            // Any failure, including a null buffer or XML that does not match T, returns null;
            // callers must check for it.
            T t = default(T);
            try
            {
                XmlSerializer formater = new XmlSerializer(typeof(T));
                MemoryStream memStream = new MemoryStream(filebuff, 0, filebuff.Length);
                t = formater.Deserialize(memStream) as T;

            }
            catch
            {
            }
            return t;

        }

        public static int GetRandomIntrev()
        {
            // A 4-byte window at a random offset from 0 to 11 of the 16 GUID bytes seeds a second
            // generator. If that read fails, the seed falls back to a plain random number.
            Guid guid = Guid.NewGuid();
            byte[] guAt = guid.ToByteArray();
            Random ran = new Random((int)DateTime.Now.Ticks);
            // 获取位置
            int lo = ran.Next(0, 12);
            int theran = ran.Next();
            try
            {
                theran = BitConverter.ToInt32(guAt, lo);

            }
            catch
            { }

            Random ran2 = new Random(theran);
            // The result is always between 20 and 59 inclusive, since the upper bound of Next is
            // exclusive.
            int lastrn = ran2.Next(20, 60);
            return lastrn;

        }



        /// <summary>
        /// 写入日志
        /// </summary>
        public static void WriteLog(string logmsg, string msgdetail)
        {
            try
            {

                // Logs go to a "Log" folder beside the executable, one file per day named with the
                // yyyyMMdd date. FileShare.Read lets ReadLogData read while writing, and any error
                // is dropped so logging never throws.
                string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);
                string fName = Path.Combine(logDir, "zqtupdate_log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                using (FileStream fs = new FileStream(fName, FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.AutoFlush = true;
                        sw.WriteLine(string.Format("政企通更新--------时间:{0}, 信息： {1},详细描述: {2}", DateTime.Now.ToString(),
                         logmsg, msgdetail));
                    }
                }

            }
            catch
            {
                return;
            }
        }


        /// <summary>
        /// 读取日志数据
        /// </summary>
        public static byte[] ReadLogData()
        {
            byte[] data = null;
            try
            {
                // Only today's log file is read, with the same name rule as WriteLog; if it is
                // missing or unreadable, null is returned.
                string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                string fName = Path.Combine(logDir, "zqtupdate_log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                byte[] tempbuff = new byte[1024];
                MemoryStream mem = new MemoryStream();
                using (FileStream fs = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    int i = fs.Read(tempbuff, 0, 1024);
                    while (i > 0)
                    {
                        mem.Write(tempbuff, 0, i);
                        i = fs.Read(tempbuff, 0, 1024);
                    }
                }

                data = mem.ToArray();



            }
            catch
            {
            }


            return data;

        }

        /// <summary>
        /// 文件MD5校验
        /// </summary>
        public static bool Md5Check(string filePath, string Md5code)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The digest is compared as Base64 text, so Md5code must be the Base64 form,
                    // not hex, and the comparison is case-sensitive. A missing or unreadable file
                    // gives false.
                    System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
                    byte[] md5buff = md5.ComputeHash(fs);
                    return (Convert.ToBase64String(md5buff) == Md5code);
                }
            }
            catch
            {
            }
            return false;

        }








    }
}
