/*
 * Abstract base for encoders. Subclasses supply Encode and Decode and may set ErrCode and ErrMsg,
 * which stay empty until set and are handed back by GetProcessState.
 */
namespace RALNEZO.AppLib.PacketService
{
    /// <summary>
    /// 编解码接口
    /// </summary>
    public abstract class DefaultEncode : IParseEncode, IGetState
    {
        public abstract object Encode(object param);

        public abstract object Decode(object param);

        protected string ErrCode = string.Empty;
        protected string ErrMsg = string.Empty;

        /// <summary>
        /// 获取过程调用状态
        /// </summary>
        /// <param name="errorcode"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public virtual bool GetProcessState(out string errorcode, out string errmsg)
        {
            errorcode = this.ErrCode;
            errmsg = this.ErrMsg;

            // This returns true whatever the stored code holds, so only the two out values carry
            // the state.
            return true;
        }
    }
}
