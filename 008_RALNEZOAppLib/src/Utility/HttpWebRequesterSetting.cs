using System.Collections.Generic;

namespace RALNEZO.AppLib.Utility
{
    /// <summary>
    /// HTTP 请求设置
    /// </summary>
    public class HttpWebRequesterSetting
    {
        /// <summary>
        /// 随请求发送的 HTTP 头
        /// </summary>
        public Dictionary<string, string> HttpHeaders { get; set; }

        /// <summary>
        /// 超时时间（毫秒），0 表示使用默认值
        /// </summary>
        public int Timeout { get; set; }
    }
}
