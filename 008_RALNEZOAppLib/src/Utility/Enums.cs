using RALNEZO.AppLib.PacketService;
namespace RALNEZO.AppLib.Utility
{
    /// <summary>
    /// 插件呈现类型
    /// </summary>
    public enum PlugRenderType
    {
        /// <summary>
        /// 嵌入
        /// </summary>
        Embed,
        /// <summary>
        /// 弹出
        /// </summary>
        PopUp
    }

    /// <summary>
    /// 代理服务器操作使用的代理类型
    /// </summary>
    public enum ProxyType : byte
    {
        /// <summary>
        /// The byte base fixes the size; adding members keeps values below 256.
        /// </summary>
        None, IE, Http,
        /// <summary>
        /// 使用系统代理设置
        /// </summary>
        System,
        /// <summary>
        /// 使用浏览器代理设置
        /// </summary>
        Browser
    }
}
