using System;
using System.IO;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    /// <summary>
    /// 备份全局信息
    /// </summary>
    internal class DBFileOpeGlobalInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        private DBFileOpeGlobalInfo()
        { }

        /// <summary>
        /// 获取当前目录
        /// </summary>
        public static string GetCurrentDir
        {
            get
            {
                string currentDir = AppDomain.CurrentDomain.BaseDirectory;

                //当从自定义时，当前目录在Exe.目录内，所以需要往上层目录找

                string dir = currentDir.TrimEnd('\\', '/');

                // BaseDirectory ends in a separator. Trimming it and cutting at the last separator
                // gives the parent folder, for example "C:\App\bin\" gives "C:\App" (and
                // "/opt/App/bin/" gives "/opt/App" under Mono).
                return dir.Substring(0, dir.LastIndexOfAny(new char[] { '\\', '/' }));
            }
        }

        /// <summary>
        /// 获取当前数据库备份文件(包括路径)
        /// </summary>
        public static string GetDBBackupFile
        {
            get
            {
                
                // This is relative to BaseDirectory itself, not to the parent folder used by
                // GetCurrentDir. It is the SQLite file of 001 DataBaseSection, spelled the same.
                return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,"Data\\IDP.DB");
            }
        }

        /// <summary>
        /// 获取数据库备份日志文件
        /// </summary>
        public static string GetDBBackupLogFile
        {
            get
            {
                // For example "C:\App\DataBackup\DBBackupLog.xml".
                return GetCurrentDir + "\\" + GetBackupDir + "\\" + "DBBackupLog.xml";
            }
        }

        /// <summary>
        /// 获取当前日期
        /// </summary>
        public static string GetNowTime
        {
            get
            {
                DateTime now = DateTime.Now;
                string strTime;
                // Produces a 14-digit timestamp, year then month, day, hour, minute, second. For
                // example hour 9 and minute 5 give "0905".
                strTime = DTime(now.Year) + DTime(now.Month) + DTime(now.Day) + DTime(now.Hour) + DTime(now.Minute) + DTime(now.Second);
                return strTime;
            }
        }

        /// <summary>
        /// 数据备份目录名称
        /// </summary>
        public static string GetBackupDir
        {
            get
            {
                
                return "DataBackup";
            }
        }

        /// <summary>
        /// 备份文件名前缀
        /// </summary>
        public static string GetPreName
        {
            get
            {
                return "发票数据备份_";
            }
        }

        /// <summary>
        /// 备份文件夹扩展名
        /// </summary>
        public static string GetFileExtendName
        {
            get
            {
                return ".bak";
            }
        }

        /// <summary>
        /// 日期类型集合
        /// </summary>
        public static string[] GetDateType
        {
            get
            {
                // The order must match the case indexes in combDateType_SelectedIndexChanged.
                string[] arrType = new string[] { "今天", "昨天", "本月", "上月", "本年", "去年", "自定义" };

                return arrType;
            }
        }

        /// <summary>
        /// 创建备份文件夹
        /// </summary>
        public static void CreateBackupDir()
        {
            try
            {
                string BackupDir = GetCurrentDir + "\\" + GetBackupDir;
                if (!Directory.Exists(BackupDir))
                {
                    // Any failure is only written to the console. Callers are not told.
                    Directory.CreateDirectory(BackupDir);
                }
            }
            catch (Exception exp)
            {
                Console.Write(exp.Message);
            }
        }

        /// <summary>
        /// 获取当前文件时间
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DateTime GetTime(string fileName)
        {
            FileInfo getFileInfo = new FileInfo(fileName);
            if (getFileInfo.Exists)
            {
                return getFileInfo.CreationTime;
            }
            else
            {
                // A missing file yields the current time rather than an error.
                return DateTime.Now;
            }

        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFileSize(string filePath)
        {
            FileInfo getFileInfo = new FileInfo(filePath);

            double size = 0.00;
            string Ssize = string.Empty;

            if (getFileInfo.Exists)
            {
                size = (Convert.ToDouble(getFileInfo.Length)) / (1024 * 1024);
                // For example 1572864 bytes gives 1.5, shown as "1.5 M". Trailing zeros are not
                // padded.
                Ssize = Math.Round(size, 2, MidpointRounding.AwayFromZero).ToString();//四舍五入保留两位小数
                Ssize += " M";
            }
            else
            {
                Ssize = "0 M";
            }

            return Ssize;
        }

        private static string DTime(int dTime)
        {
            // Pads to two digits only. Larger values pass through unchanged.
            string iTime = dTime < 10 ? "0" + dTime.ToString() : dTime.ToString();
            return iTime;
        }

    }


}
