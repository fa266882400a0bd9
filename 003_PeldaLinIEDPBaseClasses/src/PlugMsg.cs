namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 模块间消息结构
    /// </summary>
    public class PlugMsg
    {
        /// <summary>
        /// Routing and payload fields are public and unchecked, so any may be null; receivers must
        /// check them.
        /// </summary>
        public string MsgCode;//消息代码
        public string ModuleIdFrom;//来源模块ID
        public string ModuleIdTo;//目标模块ID
        public object Msg;//消息数据
    }
}
