using System;

namespace Entity
{
    /// <summary>
    /// 开通用户应用信息实体类
    /// </summary>
    public class InstalledApp : AppBase
    {
        #region 属性
        /// <summary>   
        /// 获取或设置 InstallPath   
        /// </summary>
        public string InstallPath { get; set; }

        /// <summary>   
        /// 获取或设置 InstallTime   
        /// </summary>
        public DateTime InstallTime { get; set; }

        /// <summary>   
        /// 获取或设置 UpdateTime   
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>   
        /// 获取或设置 MessageCount   
        /// </summary>
        public int MessageCount { get; set; }

        #endregion
    }
}
