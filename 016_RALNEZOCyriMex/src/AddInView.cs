using System.AddIn.Pipeline;
using System.Windows;
using RALNEZO.CyriMex.HostContext;

namespace RALNEZO.CyriMex
{
    /// <summary>
    /// AddInBase marks this as the add-in side view for the System.AddIn pipeline, so the host
    /// discovers and activates modules through this type and every module must derive from it.
    /// </summary>
    [AddInBase]
    public abstract class AddInView
    {
        /// <summary>
        /// Receives the host context before Run is called, so a module has its context when it
        /// builds its screen.
        /// </summary>
        public abstract ReturnValue Init(IHostContext context);

        /// <summary>
        /// 向宿主应用程序返回加载宿主的Xaml FrameworkElement对象
        /// </summary>
        /// <returns>Xaml FrameworkElement对象</returns>
        public abstract FrameworkElement Run();

        /// <summary>
        /// 获取父窗体的应用程序操作权限
        /// </summary>
        /// <returns>返回应用程序的操作权限 - 模块名称，操作名称，操作类型，操作对象</returns>
        public abstract Role[] GetRoles();

        /// <summary>
        /// 设置用户角色
        /// </summary>
        public abstract ReturnValue SetUserRoles(UserRole[] userRoles);

        /// <summary>
        /// 根据当前用户名，获取对应的待办事项的数量
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <returns>待办事项的数量</returns>
        public abstract int GetNoticeCount(string userName);

        /// <summary>
        /// Returns a ReturnValue so a module can report the outcome of closing to the host.
        /// </summary>
        public abstract ReturnValue Close();

        public abstract ReturnValue Backup();
    }
}
