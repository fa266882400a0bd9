/*
 * Backup log contract: write an array of records, build such an array from a list, and read all
 * records or those in a time range.
 */
using System;
using System.Collections;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    /// <summary>
    /// 备份日志操作接口(LogOperation 实现)
    /// </summary>
    interface ILogOperation
    {
        bool WriteLog(BACKUPLOGDATABASELOG[] arrLog);

        BACKUPLOGDATABASELOG[] GetNewAndOldLog(ArrayList lst);

        ArrayList ReadLog(DateTime bTime, DateTime eTime);

        BACKUPLOG ReadLog();
    }
}
