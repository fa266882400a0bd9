using System.Windows.Input;

namespace TELLAFEN.AppCode
{
    /// <summary>
    /// 应用区的命令
    /// The command parameter is the app item the button stands for.
    /// </summary>
    public static class AppCommands
    {
        /// <summary>
        /// 打开应用
        /// </summary>
        public static readonly RoutedCommand OpenPlugCommand = new RoutedCommand("OpenPlug", typeof(AppCommands));

        /// <summary>
        /// 安装应用
        /// </summary>
        public static readonly RoutedCommand InstallPlugCommand = new RoutedCommand("InstallPlug", typeof(AppCommands));
    }
}
