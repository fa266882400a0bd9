namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 插件消息处理器接口
    /// </summary>
    interface IPlusControlMsgHandler
    {
        /// <summary>
        /// 插件消息处理器方法
        /// </summary>
        /// <param name="msg"></param>
        void Handler(PlugMsg msg);
    }
}
