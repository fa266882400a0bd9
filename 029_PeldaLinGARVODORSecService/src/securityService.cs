/*
 * Stores ID lines in a file in the system directory, keyed by each line's first 12 characters, and
 * reads an accreditation file next to the executable. writeFPID creates the store if needed, then
 * replaces or adds a line; readBeforFPID looks a key up. A separate class checks today's date
 * against a list.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PeldaLin.GARVODOR.SecService
{
    public class ExceptDate
    {
        private static string[] dateStr = new string[0];
        public static bool checkDate()
        {
            bool isOverdue = false;
            String todayTime = DateTime.Now.ToString("yyyy-MM-dd");
            // With the array empty as declared, the loop never runs and false is returned.
            foreach (string except in dateStr)
                if (except.Equals(todayTime))
                {
                    isOverdue = true;
                    break;
                }
            return isOverdue;

        }
    }
    public class dbSecService
    {
        public static string savePath = Environment.SystemDirectory;
        public static string savefile = savePath + "\\dbSecurity.gx";
        public static string startPath = Application.StartupPath + "\\accredit" + ".ac";

        public static bool isFileExist()
        {
            if (!File.Exists(savefile)) return false;
            else return true;
        }

        public static bool isAccFileExist()
        {
            if (!File.Exists(startPath)) return false;
            else return true;
        }
        public static void createFile()
        {
            if (!isFileExist())
                File.Create(savefile).Close();
        }
        public static string readBeforFPID(string fpid)
        {
            string[] arryLines = File.ReadAllLines(savefile);
            string getLine = "";
            foreach (string line in arryLines)
            {
                // Matching uses only the first 12 characters, and a later match overwrites an
                // earlier one. A line shorter than 12 characters makes Substring throw.
                if (fpid.Substring(0, 12).Equals(line.Substring(0, 12)))
                {
                    getLine = line.Substring(12).ToString().Trim();
                }
            }
            return getLine;
        }
        public static void writeFPID(string fpid)
        {
            createFile();
            string[] arryLines = File.ReadAllLines(savefile);
            bool isAppend = false;
            for (int i = 0; i < arryLines.Length; i++)
            {

                // Only the first line with the same 12-character key is replaced.
                if (fpid.Substring(0, 12).Equals(arryLines[i].Substring(0, 12)))
                {
                    arryLines[i] = fpid;
                    isAppend = true;
                    break;
                }
            }
            File.WriteAllLines(savefile, arryLines);
            // The file is rewritten first, so an unmatched ID is added after the existing lines.
            if (!isAppend) File.AppendAllText(savefile, fpid);
        }

        public static string readAccredit()
        {
            string result = "0";
            // File.ReadAllText throws when the file is missing, so isAccFileExist can be checked
            // first.
            result = File.ReadAllText(startPath).Trim();
            return result;
        }
    }
}
