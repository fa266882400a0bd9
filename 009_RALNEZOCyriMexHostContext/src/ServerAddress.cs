using System;
using System.Runtime.InteropServices;
namespace RALNEZO.CyriMex.HostContext
{
    /// <summary>
    /// 地址
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class ServerAddress
    {
        /// <summary>
        /// 代码
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
    }
}
