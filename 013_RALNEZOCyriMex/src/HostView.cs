using System.Windows;

namespace RALNEZO.CyriMex
{
    /// <summary>
    /// 宿主接口
    /// </summary>
    public abstract class HostView
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public abstract HostContext.ReturnValue Init(HostContext.IHostContext context);

        /// <summary>
        /// 执行
        /// </summary>
        public abstract FrameworkElement Run();

        /// <summary>
        /// 获取权限集
        /// </summary>
        public abstract HostContext.Role[] GetRoles();

        /// <summary>
        /// 设置用户角色
        /// </summary>
        public abstract HostContext.ReturnValue SetUserRoles(HostContext.UserRole[] userRoles);

        /// <summary>
        /// 获取未读通知数量
        /// </summary>
        public abstract int GetNoticeCount(string userName);

        /// <summary>
        /// 关闭
        /// </summary>
        public abstract HostContext.ReturnValue Close();

        /// <summary>
        /// Backs up the module's data. Like Init, SetUserRoles and Close, it reports its outcome
        /// through HostContext.ReturnValue rather than a bool, so the host reads every result the
        /// same way.
        /// </summary>
        public abstract HostContext.ReturnValue Backup();
    }
}
