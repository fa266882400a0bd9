using System.Drawing;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 打印信息：纸张、打印格式(DYGS)与打印内容(DYNR)
    /// </summary>
    public class PrinterInfo
    {
        /// <summary>
        /// 纸张类型(如A4)
        /// </summary>
        public string PaperType { get; set; }

        /// <summary>
        /// 纸张尺寸(毫米)
        /// </summary>
        public SizeF PaperSize { get; set; }

        /// <summary>
        /// 打印格式XML(DYGS)
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 打印内容XML(DYNR)
        /// </summary>
        public string Content { get; set; }
    }
}
