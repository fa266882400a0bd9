using System.Windows.Controls;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 图片按钮
    /// A button whose content is set in the markup.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
