/*
 * Supplies the green plus and red minus icons for grid row add and remove buttons. Each 16×16
 * bitmap is drawn on first access and cached in a static field.
 */
using System.Drawing;

namespace PeldaLin.IEDP.FPManagement.Properties
{
    /// <summary>
    /// 图像资源：表格行添加(+)、删除(-)按钮图标，按需绘制
    /// </summary>
    internal static class Resources
    {
        private static Bitmap glyphAdd;
        private static Bitmap glyphRemove;

        internal static Bitmap Glyph_Add1
        {
            get
            {
                // After the first call the same Bitmap object is returned every time, so callers
                // must not dispose it.
                if (glyphAdd == null)
                {
                    glyphAdd = DrawGlyph(true);
                }
                return glyphAdd;
            }
        }

        internal static Bitmap Glyph_Remove1
        {
            get
            {
                if (glyphRemove == null)
                {
                    glyphRemove = DrawGlyph(false);
                }
                return glyphRemove;
            }
        }

        /// <summary>
        /// Draws a 3-pixel horizontal stroke from (3,8) to (13,8) on a transparent background. For
        /// add it also draws the vertical stroke from (8,3) to (8,13), which gives a plus.
        /// </summary>
        private static Bitmap DrawGlyph(bool add)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(add ? Color.Green : Color.Red, 3))
            {
                g.Clear(Color.Transparent);
                g.DrawLine(pen, 3, 8, 13, 8);
                if (add)
                {
                    g.DrawLine(pen, 8, 3, 8, 13);
                }
            }
            return bmp;
        }
    }
}
