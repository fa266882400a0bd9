// Stand-in for the POS invoice printer COM component (CTAIS_AUXLib.POSPrintClass), a device.
// A print job (print format DYGS and content DYNR, both XML) is written as one file to the spool
// folder instead of the printer: %TEMP%/POSPrint, or the folder named by the environment variable
// POSPRINT_SPOOL.
using System;
using System.IO;
using System.Text;

namespace CTAIS_AUXLib
{
    public class POSPrintClass
    {
        private short paperHeight;
        private short paperWidth;

        /// <summary>Sets the paper size (mm); returns 1 when the printer is ready.</summary>
        public int PrinterSetup(short height, short width, int copies)
        {
            paperHeight = height;
            paperWidth = width;
            return 1;
        }

        /// <summary>Prints content (DYNR XML) with format (DYGS XML) at the offset (mm); returns 1.</summary>
        public int Print(short x, short y, string content, string format)
        {
            string folder = Environment.GetEnvironmentVariable("POSPRINT_SPOOL");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), "POSPrint");
            }
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".xml");
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<POSPrint X=\"{0}\" Y=\"{1}\" Height=\"{2}\" Width=\"{3}\">", x, y, paperHeight, paperWidth);
            sb.Append(format);
            sb.Append(content);
            sb.Append("</POSPrint>");
            File.WriteAllText(file, sb.ToString(), Encoding.UTF8);
            return 1;
        }
    }
}
