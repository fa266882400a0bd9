/*
 * Wraps one design-surface control so a property grid can edit its text, font and input options,
 * then writes it out as a template element with millimetre geometry. The frame location passed in
 * is added to the control's own position, so coordinates are relative to the frame's container,
 * not to the control's parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票证模版设计器中添加到自定义区域的控件(标签或自定义项)，可序列化为模版mxdata子节点
    /// </summary>
    public class ControlProperty
    {
        private Control control;
        private Point frameLocation;

        public ControlProperty(Control control, Point frameLocation)
        {
            this.control = control;
            // Kept as given. Serialize adds it to Left and Top each time, so the control must stay
            // inside a frame at this offset.
            this.frameLocation = frameLocation;
            // A control added on the design surface is named by its site (NameCreationService); Mono's
            // Control.Name, unlike .NET's, does not fall back to the site's name.
            if (string.IsNullOrEmpty(control.Name) && control.Site != null)
            {
                // Serialize uses Name as the element tag, so it must be set before serializing.
                control.Name = control.Site.Name;
            }
        }

        /// <summary>
        /// Hidden from the property grid, because renaming would change the element tag.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get { return control.Name; }
        }

        [DisplayName("文本")]
        public string Text
        {
            get { return control.Text; }
            set { control.Text = value; }
        }

        [DisplayName("字体")]
        public Font Font
        {
            get { return control.Font; }
            set { control.Font = value; }
        }

        [DisplayName("必填")]
        public bool Required { get; set; }

        [DisplayName("最大长度")]
        public int Maxlength { get; set; }

        /// <summary>
        /// 生成模版mxdata子节点(位置为票面毫米坐标)
        /// </summary>
        public string Serialize()
        {
            float dpi = ScreenDpi;
            // Only a TextBox is written as an input with DataElement, required and length; every
            // other control is written as a label with its text as content.
            bool input = control is TextBox;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>", control.Name);
            sb.AppendFormat("<clazz>{0}</clazz>", input ? "input" : "label");
            sb.AppendFormat("<X_mm>{0}</X_mm>", ToMM(frameLocation.X + control.Left, dpi));
            sb.AppendFormat("<Y_mm>{0}</Y_mm>", ToMM(frameLocation.Y + control.Top, dpi));
            sb.AppendFormat("<width_mm>{0}</width_mm>", ToMM(control.Width, dpi));
            sb.AppendFormat("<height_mm>{0}</height_mm>", ToMM(control.Height, dpi));
            sb.AppendFormat("<font>{0}</font>", SecurityElement.Escape(control.Font.FontFamily.Name));
            sb.AppendFormat("<font_size>{0}</font_size>", control.Font.SizeInPoints);
            if (input)
            {
                sb.AppendFormat("<DataElement>{0}</DataElement>", SecurityElement.Escape(control.Name));
                if (Required)
                {
                    sb.Append("<required>true</required>");
                }
                // Zero or a negative value means no limit, and the element is left out.
                if (Maxlength > 0)
                {
                    sb.AppendFormat("<Maxlength>{0}</Maxlength>", Maxlength);
                }
            }
            else
            {
                // Text is escaped for XML, but the tag name written from control.Name is not.
                sb.AppendFormat("<content>{0}</content>", SecurityElement.Escape(control.Text));
            }
            sb.AppendFormat("</{0}>", control.Name);
            return sb.ToString();
        }

        /// <summary>
        /// 屏幕分辨率(每英寸像素)
        /// </summary>
        internal static float ScreenDpi
        {
            get
            {
                // Reads the resolution from a throwaway 1x1 bitmap's graphics. A new bitmap is
                // made on each get, so Serialize reads it once and reuses the value.
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    return g.DpiX;
                }
            }
        }

        /// <summary>
        /// 像素转毫米
        /// </summary>
        internal static string ToMM(int pixels, float dpi)
        {
            // 25.4 mm per inch, rounded to one decimal. At 96 dpi, 100 pixels give 100 × 25.4 / 96
            // = 26.458, which is written as "26.5".
            return Math.Round(pixels * 25.4f / dpi, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
