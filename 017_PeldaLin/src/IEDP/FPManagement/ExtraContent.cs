/*
 * Describes one text or image item placed on an invoice face, with a millimetre region, a colour
 * and a print flag.
 */
using System.Drawing;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票面附加内容(文字或图片)，位置单位为毫米
    /// </summary>
    public class ExtraContent
    {
        /// <summary>
        /// 附加内容类别
        /// </summary>
        public enum Type
        {
            Text,
            Image
        }

        /// <summary>
        /// New items print unless turned off.
        /// </summary>
        private bool isPrint = true;
        /// <summary>
        /// Text defaults to black when no colour is set.
        /// </summary>
        private Color color = Color.Black;

        public Type ContentType { get; set; }

        /// <summary>
        /// 文字内容
        /// </summary>
        public string Content { get; set; }

        public Font Font { get; set; }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 图片内容
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// 区域(毫米)
        /// </summary>
        public RectangleF Region { get; set; }

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrint
        {
            get { return isPrint; }
            set { isPrint = value; }
        }
    }
}
