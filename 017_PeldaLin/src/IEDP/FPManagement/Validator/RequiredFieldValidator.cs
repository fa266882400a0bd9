/*
 * Rejects a Windows Forms control whose Text is null, empty or only whitespace, reporting the
 * fixed default message unless a custom one is passed to the constructor.
 */
using System;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement.Validator
{
    /// <summary>
    /// 必填字段校验器。
    /// </summary>
    public class RequiredFieldValidator:AValidator
    {
        /// <summary>
        /// 缺省的校验错误信息串
        /// </summary>
        private const string default_errmsg = "内容不能为空";

        /// <summary>
        /// 实例化<see cref="AValidator"/>类的新实例
        /// </summary>
        public RequiredFieldValidator() : base(default_errmsg) { }

        /// <summary>
        /// 实例化<see cref="AValidator"/>类的新实例
        /// </summary>
        /// <param name="errmsg">自定义的校验错误信息串</param>
        public RequiredFieldValidator(string errmsg) : base(errmsg) { }

        /// <summary>
        /// 校验指定控件中的内容是否符合自定义的规则
        /// </summary>
        /// <param name="controlToValid">待校验的控件</param>
        /// <returns>校验是否通过。真表示通过，否表示未通过。</returns>
        public override bool Validate(Control controlToValid)
        {
            // A null control throws instead of returning false, so callers must pass a real
            // control.
            if (controlToValid == null)
            {
                throw new ArgumentNullException("controlToValid");
            }
            
            string strTemp = controlToValid.Text;
            // Whitespace counts as empty, so "   " fails while " a " passes.
            if (string.IsNullOrWhiteSpace(strTemp))
            {
                return false;
            }
            return true;
        }

    }
}
