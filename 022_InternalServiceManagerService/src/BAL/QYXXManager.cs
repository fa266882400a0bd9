/*
 * Reads and saves company records through the SqliteDataProvider singleton. Saving a company also
 * writes its QYH value to a text file under the parent of the application's base directory.
 */
using System;
using System.IO;

using Entity;
using RALNEZO.AppLib.Utility;
using PeldaLin.IEDP.BaseClasses;
using DataAccess;

namespace InternalServiceManager.Service.BAL
{
    public class QYXXManager
    {

        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        public static QYXX GetQYXX()
        {
            SqliteDataProvider dataProvider = Singleton<SqliteDataProvider>.Instance;
            return dataProvider.GetQYXX();
        }

        public static bool SaveQyxx(QYXX qyxx)
        {
            // Trimming the trailing backslash makes GetParent return the real parent: a base
            // directory of C:\App\bin\ gives C:\App\ZQTCONF\qyh.txt.
            var path = Path.Combine(Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new char[] { '\\' })).FullName, "ZQTCONF"), "qyh.txt");
            // A blank AQM is stored as an empty string. A blank QYH or QYMC makes the save return
            // false before anything is written.
            if (string.IsNullOrWhiteSpace(qyxx.AQM))
            {
                qyxx.AQM = string.Empty;
            }
            if (string.IsNullOrWhiteSpace(qyxx.QYH))
            {
                return false;
            }
            else if (string.IsNullOrWhiteSpace(qyxx.QYMC))
            {
                return false;
            }
            else
            {
                qyxx.QYH = qyxx.QYH.Trim();
                qyxx.QYMC = qyxx.QYMC.Trim();
                // The file is written only for a company that passes the checks, with the trimmed number.
                File.WriteAllText(path, qyxx.QYH);
                SqliteDataProvider dataProvider = Singleton<SqliteDataProvider>.Instance;
                // The return value is the provider's own success flag.
                return dataProvider.SaveQyxx(qyxx);
            }


        }

        /// <summary>
        /// 保存企业账户
        /// </summary>
        /// <param name="qyzhxx"></param>
        public static void SaveQYZH(QYZHXX qyzhxx)
        {
            SqliteDataProvider dataProvider = Singleton<SqliteDataProvider>.Instance;
            dataProvider.SaveQYZH(qyzhxx);
        }
    }
}
