namespace InternalServiceManager.Interface
{
    /// <summary>
    /// 已注册的应用程序
    /// </summary>
    public class RegApp
    {
        /// <summary>
        /// 进程ID
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// 应用名称
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// 应用标题
        /// </summary>
        public string ApplicationTitle { get; set; }

        /// <summary>
        /// 应用程序路径
        /// </summary>
        public string ApplicationPath { get; set; }
    }
}
