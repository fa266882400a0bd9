/*
 * Reads and writes the backup log as a single XML file at DBFileOpeGlobalInfo.GetDBBackupLogFile,
 * serialized through BACKUPLOG, its DATABASE and the ACCESS array of entries. WriteLog replaces
 * the whole file, so new entries are kept together with old ones by first merging them with
 * GetNewAndOldLog, which reads the current file. ReadLog with two times filters that file to an
 * inclusive range and sorts it newest first with thisCompare. Read and open failures are rethrown
 * as a plain Exception carrying only the original message, while a failed serialization in
 * WriteLog returns false.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using PeldaLin.IEDP.LogServices;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    /// <summary>
    /// 日志操作类
    /// </summary>
    class LogOperation: ILogOperation
    {
         /// <summary>
         /// Private constructor; the form reaches the instance through
         /// Singleton&lt;LogOperation&gt;.Instance.
         /// </summary>
         private LogOperation()
        { }
        #region 实现ILogOperation的方法


        /// <summary>
        /// 写Xml日志文件
        /// </summary>
        /// <returns></returns>
        public bool WriteLog(BACKUPLOGDATABASELOG[] arrLog)
        {
            // Stays false when serialization fails. A failure to open the writer, for example when
            // the backup directory does not exist yet, throws instead.
            bool complete = false;

            try
            {
                BACKUPLOGDATABASE backupLogDatabase = new BACKUPLOGDATABASE();
                backupLogDatabase.ACCESS = arrLog;

                BACKUPLOG backupLog = new BACKUPLOG();
                backupLog.DATABASE = backupLogDatabase;

                //创建类型XmlSerializer类的新实例
                XmlSerializer xSerializer = new XmlSerializer(typeof(BACKUPLOG));

                //创建序列化XML文件的写入器
                TextWriter textWriter = new StreamWriter(DBFileOpeGlobalInfo.GetDBBackupLogFile);
               

                //序列化对象添加到的XML文件
                try
                {
                    // The StreamWriter on this path truncates any existing file, so arrLog becomes
                    // the complete log; pass the merged array from GetNewAndOldLog to keep earlier
                    // entries.
                    xSerializer.Serialize(textWriter, backupLog);
                    complete = true;
                }
                catch (Exception exp)
                {
                    Console.Write(exp.Message);
                    complete = false;
                }
                finally
                {
                    // Closing the writer in every case flushes and releases the file, even after a
                    // failed serialize.
                    textWriter.Close();//清空已用资源
                }
            }
            catch (Exception exp)
            {
                // Only the message is carried over; the original exception type and stack are not
                // kept.
                throw new Exception(exp.Message);
            }
            return complete;
        }

        /// <summary>
        /// 获取可写入的新需要日志
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public BACKUPLOGDATABASELOG[] GetNewAndOldLog(ArrayList lst)
        {
            BACKUPLOG cate = new BACKUPLOG();

            try
            {
                // A missing log file yields null, which gives lengthOld 0 below.
                cate = this.ReadLog();
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }

            int lengthOld = (cate != null && cate.DATABASE != null && cate.DATABASE.ACCESS!=null) ? cate.DATABASE.ACCESS.Length : 0;
            int lengthNew = lst.Count;

            // Old entries come first, then new ones: with 3 logged and 2 new, the result has 5
            // entries, old at 0-2 and new at 3-4.
            BACKUPLOGDATABASELOG[] items = new BACKUPLOGDATABASELOG[lengthNew + lengthOld];

            if (lengthOld > 0)
            {
                Array.Copy(cate.DATABASE.ACCESS, items, lengthOld);
            }

            if (lengthNew > 0)
            {
                // ToArray gives an object[]; each element must be a BACKUPLOGDATABASELOG, or
                // Array.Copy throws InvalidCastException.
                Array.Copy(lst.ToArray(), 0, items, lengthOld, lengthNew);
            }
            return items;
        }

        /// <summary>
        /// 按时间段读取日志
        /// </summary>
        /// <returns></returns>
        public ArrayList ReadLog(DateTime bTime, DateTime eTime)
        {
            BACKUPLOG cate = null;
            try
            {
                cate = this.ReadLog();
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }

            ArrayList items = new ArrayList();

            try
            {
                // No file, or a log without DATABASE or ACCESS, gives an empty list rather than
                // null.
                if (cate != null && cate.DATABASE != null && cate.DATABASE.ACCESS!=null)
                {
                    BACKUPLOGDATABASELOG[] arrLog = cate.DATABASE.ACCESS;

                    for (int i = 0; i < arrLog.Length; i++)
                    {
                        // Both bounds are inclusive, which is why the form's ranges end at
                        // 23:59:59.
                        if (arrLog[i].DATETIME >= bTime && arrLog[i].DATETIME <= eTime)
                        {
                            BACKUPLOGDATABASELOG item = arrLog[i];
                            items.Add(item);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }

            if (items.Count > 0)
            { 
                thisCompare myCompare=new thisCompare () ;
                // Sorts newest first; ArrayList.Sort is not stable, so entries with equal times
                // may come back in any order.
                items.Sort(myCompare);
            }

            return items;
        }
        /// <summary>
        /// 读取日志
        /// </summary>
        /// <returns></returns>
        public BACKUPLOG ReadLog()
        {
            XmlSerializer xmlSerializer = null;
            FileStream myFileStream = null;
            BACKUPLOG backupLog = null;

            try
            {
                try
                {
                    xmlSerializer = new XmlSerializer(typeof(BACKUPLOG));

                    FileInfo file = new FileInfo(DBFileOpeGlobalInfo.GetDBBackupLogFile);

                    // A missing file is not an error here; backupLog stays null.
                    if (file.Exists)
                    {
                        //打开文件，准备反序列化
                        myFileStream = file.OpenRead();
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // DTDs are skipped and no resolver is set, so no external entities or
                        // references are fetched while reading.
                        settings.DtdProcessing = DtdProcessing.Ignore;
                        settings.XmlResolver = null;
                        using (XmlReader reader = XmlReader.Create(myFileStream, settings))
                        {
                            backupLog = (BACKUPLOG)xmlSerializer.Deserialize(reader);
                        }
                    }
                   
                }
                catch (Exception exp)
                {
                    throw new Exception(exp.Message);
                }
            }
            finally
            {
                if (myFileStream != null)
                {
                    // Closed in finally so the file is released on both success and failure.
                    myFileStream.Close();
                }
            }

            return backupLog;
        }

        #endregion

        #region 静态方法
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="message"></param>
        public static void DoDataBaseLog(string message)
        {
            // Goes to the shared log service under LogType.Sql, not to the backup XML log.
            LogService.WriteLog(LogType.Sql, message);
        }
        #endregion
    }

    /// <summary>
    /// Orders backup entries by DATETIME descending for the sort in ReadLog(bTime, eTime).
    /// </summary>
    public class thisCompare:IComparer
    {

        #region IComparer 成员

        public int Compare(object x, object y)
        {
            // An argument that is not a BACKUPLOGDATABASELOG makes these casts throw
            // InvalidCastException.
            BACKUPLOGDATABASELOG dymX = (BACKUPLOGDATABASELOG)x;
            BACKUPLOGDATABASELOG dymY = (BACKUPLOGDATABASELOG)y;
            // The result is reversed: x at 10:00 and y at 11:00 returns 1, which places y first.
            if (dymX.DATETIME < dymY.DATETIME)
                return 1;
            else if (dymX.DATETIME > dymY.DATETIME)
                return -1;
            else
                return 0;
        }

        #endregion
    }
}
