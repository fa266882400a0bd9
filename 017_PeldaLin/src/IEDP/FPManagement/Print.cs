/*
 * Reports a POS printer problem only when creating the POSPrintClass COM object throws. In that
 * case err holds the exception message and the method returns true; otherwise it returns false
 * with an empty err.
 */
using System;
using CTAIS_AUXLib;

namespace PeldaLin.IEDP.FPManagement {
    /// <summary>
    /// POS打印机相关操作
    /// </summary>
    public class Print {
        /// <summary>
        /// 检测POS
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        public static bool IsHasError(out string err) {
            err = string.Empty;
            try {
                POSPrintClass GP5870 = new POSPrintClass();

                err = "";
                bool _flushed = false;
                return _flushed;
            }
            catch (Exception ex) {
                err = ex.Message;
                return true;
            }
        }
    }
}
