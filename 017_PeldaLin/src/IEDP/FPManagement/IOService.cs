/*
 * Writes local log and text files, and reads, writes, lists and deletes files in a USB key's
 * hidden zone through the HiddenZoneLib wrapper. Each hidden-zone method creates its own wrapper
 * object and connects with UKHiddenConnect, so no connection state is shared between calls.
 * Failures are shown to the user in a MessageBox and turned into false, an empty list or an empty
 * string rather than thrown. Local logs are appended under an XML folder in the application base
 * directory. Directory listings come from a find-first and find-next cycle that stops at a record
 * starting with "0||0".
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.GlobalInfo;

namespace PeldaLin.IEDP.FPManagement
{
    public static class IOService
    {
        /// <summary>
        /// 记录stdxml4日志
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteXmlLog(string msg)
        {
            //未启用日记记录 直接返回
            if (Singleton<GetBz>.Instance.GetCfgBz()[0].Equals("Y") == false)
            {
                return;
            }
            //目录不存在则创建目录
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML")) == false)
            {
                // If the folder cannot be created, the message is dropped silently so that logging
                // never interrupts the caller.
                try
                {
                    Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML"));
                }
                catch
                {
                    return;
                }
            }
            try
            {
                // The second argument true opens the file in append mode, so each call adds one
                // line to XML.log.
                StreamWriter sw = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML") + @"\XML.log",
                                                true);
                sw.WriteLine(msg);
                sw.Close();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 记录流程与来往信息bug日志
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteErrorLog(string msg)
        {
            //目录不存在则创建目录
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML")) == false)
            {
                // The error log uses the same XML folder as WriteXmlLog but ignores the
                // configuration flag, so errors are logged even when XML logging is off.
                try
                {
                    Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML"));
                }
                catch
                {
                    return;
                }
            }
            try
            {
                StreamWriter sw = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML") + @"\kjxxError.log",
                                                true);
                sw.WriteLine(msg);
                sw.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 写文本文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="str"></param>
        public static void WriteTextFile(string path, string str)
        {
            // This method appends like the logs but catches nothing, so a bad path or an I/O error
            // reaches the caller.
            StreamWriter sw = new StreamWriter(path, true);
            sw.WriteLine(str);
            sw.Close();
        }
        /// <summary>
        /// 判断ukey盘是否已插入
        /// </summary>
        /// <returns></returns>
        public static bool ukeyConTest()
        {
            // The key counts as present when creating the wrapper, connecting and disconnecting
            // all succeed. The integer that the connect call returns is not checked.
            try
            {
                HiddenZoneLib.OperateHiddenZone hd = new HiddenZoneLib.OperateHiddenZoneClass();
                int qew = hd.UKHiddenConnect("11111111");
                hd.UKHiddenDisConnect();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  写Ukey隐藏区文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="content"></param>
        public static bool writeFile(string file, string content)
        {
            HiddenZoneLib.OperateHiddenZone hd = null;
            int i = 0;
            // A failure here means no connection exists, so the method returns before any
            // disconnect is attempted.
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘正确连接！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            try
            {
                // The steps run in a fixed order: create, open with mode 2, write, close, then
                // disconnect. The handle from the open call is needed by the write and close
                // calls.
                hd.UKHiddenCreateFile(@file);
                uint fd = hd.UKHiddenOpenFile(ref file, 2);
                hd.UKHiddenWriteFile(fd, content);
                hd.UKHiddenCloseFile(fd);
                hd.UKHiddenDisConnect();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ukey盘数据写入失败！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The disconnect runs inside its own try so that a second failure cannot hide the
                // original error, which has already been shown.
                try
                {
                    hd.UKHiddenDisConnect();
                }
                catch
                {

                }
                return false;
            }
        }

        /// <summary>
        /// 读隐藏区数据盘文件
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static ArrayList getlxSCXX(string dir)
        {
            ArrayList myList = new ArrayList();
            HiddenZoneLib.OperateHiddenZone hd = null;
            int i = 0;
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘正确连接！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return myList;
            }
            try
            {
                // Only these five subfolders under \wlfp\scxx are scanned, in this order, and the
                // results are appended to one list.
                string[] sql = { "kjxx", "bdxx", "zfxx", "hcxx", "kbycxx" };
                string st = "";
                string strRcd = "";
                string dir1 = "";
                for (int j = 0; j < sql.Length; j++)
                {
                    // dir1 is the prefix that is added to every returned name. dir overwrites the
                    // caller's argument with a wildcard pattern, so the value passed in is never
                    // used.
                    dir1 = "\\wlfp\\scxx\\" + sql[j] + "\\";
                    dir = "\\wlfp\\scxx\\" + sql[j] + "\\*";
                    try
                    {

                        // The first match comes from the find-first call and each later match from
                        // the find-next call. Matches are joined with ';' to form one string.
                        strRcd = hd.UKHiddenFindFirstFile(ref dir);

                        strRcd += ";";

                        while (true)
                        {
                            st = hd.UKHiddenFindNextFile();

                            // A record that starts with "0||0" ends the listing. A record shorter
                            // than four characters throws here, and the inner catch skips the
                            // whole folder.
                            if (st.Substring(0, 4) == "0||0")
                                break;
                            strRcd += st;
                            strRcd += ";";
                        }

                        // Entries are added only after the loop ends, so an exception during one
                        // folder's scan leaves that folder out but keeps earlier folders' entries.
                        if (!string.IsNullOrEmpty(strRcd))
                        {
                            string[] records = strRcd.Split(';');
                            foreach (string t in records)
                            {
                                if (!string.IsNullOrEmpty(t))
                                {
                                    // The name is field 1 of a '|'-separated record. For example,
                                    // a record "1|a.xml|x" found in kjxx becomes
                                    // "\wlfp\scxx\kjxx\a.xml".
                                    myList.Add(dir1 + t.Split('|')[1]);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                // Disconnecting happens only after all five folders have been tried, because they
                // share one connection.
                hd.UKHiddenDisConnect();
                return myList;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ukey盘数据读取失败！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    hd.UKHiddenDisConnect();
                }
                catch
                {

                }
                return myList;
            }
        }

        /// <summary>
        /// 读取隐藏区文件
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static ArrayList getlxFile(string dir)
        {
            ArrayList myList = new ArrayList();
            string strRcd = string.Empty;
            HiddenZoneLib.OperateHiddenZone hd = null;
            int i = 0;
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘正确连接！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return myList;
            }
            try
            {
                // The caller supplies the full search pattern. Unlike getlxSCXX, the returned
                // names have no directory prefix.
                strRcd = hd.UKHiddenFindFirstFile(ref dir);

                strRcd += ";";

                string st;
                while (true)
                {
                    st = hd.UKHiddenFindNextFile();

                    // The "0||0" record ends the listing, the same way as in getlxSCXX.
                    if (st.Substring(0, 4) == "0||0")
                        break;
                    strRcd += st;
                    strRcd += ";";
                }


                if (!string.IsNullOrEmpty(strRcd))
                {
                    string[] records = strRcd.Split(';');
                    foreach (string t in records)
                    {
                        if (!string.IsNullOrEmpty(t))
                        {
                            myList.Add(t.Split('|')[1]);
                        }
                    }
                }
                hd.UKHiddenDisConnect();
            }
            catch (Exception ex)
            {
                // After an error the list may hold nothing, because entries are added only after
                // the scan loop has finished.
                MessageBox.Show("Ukey盘读写错误！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    hd.UKHiddenDisConnect();
                }
                catch
                {

                }
            }
            return myList;
        }

   
        /// <summary>
        /// 判断隐藏区是否存在上传信息
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static bool isHaveSCXX(string dir)
        {
            HiddenZoneLib.OperateHiddenZone hd = null;
            int i = 0;
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘是否正确连接！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            try
            {
                // These are the same five folders that getlxSCXX scans.
                string[] sql = { "kjxx", "bdxx", "zfxx", "hcxx", "kbycxx" };
                string dir1 = "";
                string strRcd = "";
                for (int j = 0; j < sql.Length; j++)
                {
                    dir1 = "\\wlfp\\scxx\\" + sql[j] + "\\*";
                    try
                    {
                        // A folder counts as holding data when the find-first call on its wildcard
                        // pattern does not throw. The first such folder causes an immediate
                        // disconnect and a true result, and the remaining folders are not checked.
                        strRcd = hd.UKHiddenFindFirstFile(ref dir1);
                        hd.UKHiddenDisConnect();
                        return true;
                    }
                    catch
                    {
                        // An exception from find-first is taken to mean that this folder holds
                        // nothing, and the next folder is tried.
                        continue;
                    }
                }

                hd.UKHiddenDisConnect();
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ukey盘数据读取失败！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    hd.UKHiddenDisConnect();
                }
                catch
                {

                }
                return false;
            }
        }

        /// <summary>
        /// 读取隐藏区文件内容，空文件则删除
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string getBWXX(string filename)
        {
            string returnStr = string.Empty;
            HiddenZoneLib.OperateHiddenZone hd = null;
            int i = 0;
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘是否正确连接！"+ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return returnStr;
            }
            try
            {                                    
                // The file is opened with mode 1 here, while writeFile uses mode 2.
                uint fd = hd.UKHiddenOpenFile(ref filename, 1);
                uint len = hd.UKHiddenGetFileLength(fd);
                // A zero-length file is closed and then deleted, and an empty string is returned.
                // Callers therefore get the same empty result for an empty file as for a read
                // failure.
                if (len == 0)
                {
                    hd.UKHiddenCloseFile(fd);
                    hd.UKHiddenDeleteFile(ref filename);
                    
                }
                else
                {
                    returnStr = hd.UKHiddenReadFile(fd, len);
                    hd.UKHiddenCloseFile(fd);                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ukey盘数据读取失败！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The finally block disconnects after success and after failure alike. It does not
                // run when the connect call fails, because that path has already returned.
                try
                {
                    hd.UKHiddenDisConnect();
                }
                catch
                {

                }
            }          
            return returnStr;
        }



        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="file"></param>
        public static void deleteFile(string file)
        {
            HiddenZoneLib.OperateHiddenZone hd = null;
            // i starts at 1 so that a failed construct or connect leaves it non-zero and the
            // delete is skipped.
            int i = 1;
            try
            {
                hd = new HiddenZoneLib.OperateHiddenZoneClass();
                i = hd.UKHiddenConnect("11111111");
            }
            catch (Exception ex)
            {
                MessageBox.Show("与Ukey连接中断，请确保Ukey盘正确连接！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // The delete runs only when UKHiddenConnect returns 0. Any other return value skips it
            // without a message.
            if (i == 0)
            {
                try
                {
                    
                    int j = hd.UKHiddenDeleteFile(ref file); 
                }
                catch (Exception ex)
                {
                    MessageBox.Show("从Ukey盘删除文件失败！" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The null check guards the disconnect. hd is always set whenever i is 0,
                    // since i can only become 0 through the connect call on that object.
                    if (hd != null)
                        hd.UKHiddenDisConnect();
                }
            }
           
        }
    }
}
