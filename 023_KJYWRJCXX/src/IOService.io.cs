/*
 * Appends text lines to files. WriteTextFile writes to a path the caller gives. WriteXmlLog writes
 * message logs to XML\XML.log under the application base directory, but only while a configuration
 * flag is on.
 */
namespace KJYWRJCXX
{
    using System;
    using System.IO;
    using System.Runtime;
    using PeldaLin.IEDP.BaseClasses;
    using PeldaLin.IEDP.GlobalInfo;


    public static class IOService
    {
        /// <summary>
        /// 写文本文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="str"></param>
        public static void WriteTextFile(string path, string str)
        {
            // The writer opens in append mode, so each call adds one line at the end and creates
            // the file if it is missing. Exceptions from opening or writing reach the caller.
            StreamWriter writer = new StreamWriter(path, true);
            writer.WriteLine(str);
            writer.Close();
        }

        /// <summary>
        /// 写xml日志
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteXmlLog(string msg)
        {
            // Logging is on only when the first config flag equals "Y" exactly; the comparison is
            // ordinal and case-sensitive, so "y" turns it off.
            if (!string.Equals(Singleton<GetBz>.Instance.GetCfgBz()[0], "Y"))
            {
                return;
            }
            else
            {
                if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    "XML")))
                {
                    try
                    {
                        Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            "XML"));
                    }
                    catch
                    {
                        // If the folder cannot be created, the message is dropped and no error is
                        // raised.
                        return;
                    }
                }
                try
                {
                    // Any failure while opening or writing the log is swallowed, so a failed write
                    // does not reach the caller.
                    StreamWriter writer = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    "XML") + "\\XML.log", true);
                    writer.WriteLine(msg);
                    writer.Close();
                }
                catch { }
            }
        }
    }
}
