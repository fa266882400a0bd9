/*
 * Base class for the Encode/Decode plugins. Subclasses supply the two conversions and record any
 * failure in shared protected fields, which GetProcessState hands back to the caller after the
 * call.
 */
namespace OrgPackService
{
    public abstract class DefaultEncode : IParsEncode, IGetState
    {

        #region IParsEncode 成员

        public abstract object Encode(object param);

        public abstract object Decode(object param);

        #endregion

        #region IGetState 成员

        public bool GetProcessState(out string errorcode, out string errormes)
        {
            errorcode = errcode;
            errormes = error;
            return rtnstate;
        }

        /// <summary>
        /// By default these report success with an empty code and message, so a plugin that never
        /// sets them always reports true.
        /// </summary>
        protected string errcode = string.Empty;
        protected string error = string.Empty;
        protected bool rtnstate = true;
        #endregion
    }
}
