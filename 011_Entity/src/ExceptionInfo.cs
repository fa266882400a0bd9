/*
 * Record of one reported exception: a Guid key, creation time, app name, version and message text.
 */
using System;

namespace Entity
{
    /// <summary>
    /// 异常信息
    /// </summary>
    public class ExceptionInfo
    {
        public Guid Guid { get; set; }
        public DateTime CreateTime { get; set; }
        public string AppName { get; set; }
        public string Version { get; set; }
        public string Message { get; set; }
    }
}
