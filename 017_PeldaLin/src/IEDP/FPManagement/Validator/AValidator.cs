/*
 * Validates Windows Forms controls. AValidator keeps the error message exposed through
 * ErrorMessage and leaves Validate to subclasses, and LengthLimitFieldValidator checks text
 * length.
 */
using System;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement.Validator
{
    /// <summary>
    /// Validator基类
    /// </summary>
    public abstract class AValidator : IValidator
    {
        //错误消息
        protected string ErrMsg = null;

        /// <summary>
        /// 验证方法
        /// </summary>
        /// <param name="controlToValid">待验证数据</param>
        /// <returns>bool</returns>
        public abstract bool Validate(Control controlToValid);

        /// <summary>
        /// 错误消息属性
        /// </summary>
        public string ErrorMessage
        {
            get { return ErrMsg; }
            set { ErrMsg = value; }
        }

        public AValidator() { }

        public AValidator(string errmsg)
        {
            ErrMsg = errmsg;
        }
    }

    /// <summary>
    /// 长度限制控件
    /// </summary>
    public class LengthLimitFieldValidator : AValidator
    {
        private const string default_errmsg = "超出长度限制";
        private int maxLen = 0;

        /// <summary>
        /// This form uses the default length message.
        /// </summary>
        public LengthLimitFieldValidator(int maxLen) : base(default_errmsg)
        {
            this.maxLen = maxLen;
        }

        public LengthLimitFieldValidator(int maxLen, string errmsg) : base(errmsg) 
        {
            this.maxLen = maxLen;
        }

        #region 重写父类方法
        /// <summary>
        /// A null control throws. maxLen 0 turns the check off, and blank text always passes.
        /// Otherwise the trimmed text must not exceed maxLen: with maxLen 5, " abcde " passes and
        /// "abcdef" fails. A negative maxLen fails any non-blank text.
        /// </summary>
        public override bool Validate(Control controlToValid)
        {
            if (controlToValid == null)
            {
                throw new ArgumentNullException("controlToValid");
            }
            if (this.maxLen == 0) 
            {
                return true;
            }

            string ctrlValue = controlToValid.Text;
            if (string.IsNullOrWhiteSpace(ctrlValue))
            {
                return true;
            }

            ctrlValue = ctrlValue.Trim();
            if (ctrlValue.Length > maxLen)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
