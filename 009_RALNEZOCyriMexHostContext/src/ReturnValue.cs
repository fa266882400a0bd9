using System;
using System.Runtime.InteropServices;

namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 返回值
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class ReturnValue
    {
        /// <summary>
        /// 成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 信息
        /// </summary>
        public string Message { get; set; }
    }
}
