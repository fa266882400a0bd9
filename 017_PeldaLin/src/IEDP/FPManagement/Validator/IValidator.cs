using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement.Validator
{
    /// <summary>
    /// Checks a control's value and exposes the message to show when the check fails.
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// 获取或设置提示文本。
        /// </summary>
        string ErrorMessage { get; set; }
        /// <summary>
        /// 验证。
        /// </summary>
        /// <returns>验证是否通过</returns>
        bool Validate(Control controlToValid);
    }
}
