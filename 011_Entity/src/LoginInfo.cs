using System.Collections.Generic;

namespace Entity
{
    /// <summary>
    /// 登录结果
    /// </summary>
    public class LoginInfo
    {
        /// <summary>
        /// 是否登录成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 登录用户
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// 远程服务器返回的会话信息
        /// </summary>
        public Dictionary<string, string> Session { get; set; }

        /// <summary>
        /// 是否在线登录
        /// </summary>
        public bool Online { get; set; }
    }
}
