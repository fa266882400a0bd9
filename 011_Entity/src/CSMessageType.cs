namespace Entity
{
    /// <summary>
    /// 与客服交互消息类型
    /// </summary>
    public enum CSMessageType
    {
        /// <summary>
        /// 用户发送消息
        /// </summary>
        User = 0,

        /// <summary>
        /// 客服回复消息
        /// </summary>
        CustomService = 1
    }
}
