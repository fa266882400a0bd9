/*
 * Holds one column of a grid in the template designer: its id, owning grid id, heading, font and
 * pixel width, with the id and parent hidden from the property grid. Serialize writes these as one
 * XML fragment for the template's mxdata. It escapes the text values and converts pixel sizes to
 * millimetres with ControlProperty.ToMM at ControlProperty.ScreenDpi.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Text;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 自定义表格列(票证模版设计器)
    /// </summary>
    [Serializable]
    public class ZDYGridCellProperty : ICloneable
    {
        private string cellID;
        private string text;
        private Font font = new Font("宋体", 9f);
        private int width = 80;

        public ZDYGridCellProperty(string cellID)
        {
            this.cellID = cellID;
            // A new column's heading starts as its id, so it shows the data element code until the
            // heading is renamed.
            this.text = cellID;
        }

        /// <summary>
        /// 列标识(同数据元代码)
        /// </summary>
        [Browsable(false)]
        public string CellID
        {
            get { return cellID; }
            set { cellID = value; }
        }

        /// <summary>
        /// 所属表格
        /// </summary>
        [Browsable(false)]
        public string ParentID { get; set; }

        [DisplayName("列标题")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        [DisplayName("字体")]
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// 列宽(像素)
        /// </summary>
        [DisplayName("列宽")]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the copy shares the same Font object, while the strings
            // and the width are its own values.
            return MemberwiseClone();
        }

        /// <summary>
        /// 生成模版mxdata子节点
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            // The element name is the cell id itself, and the same id is written again as cell_id
            // and DataElement4CELL.
            sb.AppendFormat("<{0}>", cellID);
            sb.Append("<clazz>grid_cell</clazz>");
            sb.AppendFormat("<cell_id>{0}</cell_id>", SecurityElement.Escape(cellID));
            sb.AppendFormat("<parent_id>{0}</parent_id>", SecurityElement.Escape(ParentID));
            sb.AppendFormat("<content>{0}</content>", SecurityElement.Escape(text));
            sb.AppendFormat("<font>{0}</font>", SecurityElement.Escape(font.FontFamily.Name));
            sb.AppendFormat("<font_size>{0}</font_size>", font.SizeInPoints);
            sb.AppendFormat("<width_mm>{0}</width_mm>", ControlProperty.ToMM(width, ControlProperty.ScreenDpi));
            // Row height is not stored. It is the font's height in pixels plus 4, converted to
            // millimetres like the width, so changing Font also changes height_mm.
            sb.AppendFormat("<height_mm>{0}</height_mm>", ControlProperty.ToMM(font.Height + 4, ControlProperty.ScreenDpi));
            sb.AppendFormat("<DataElement4CELL>{0}</DataElement4CELL>", SecurityElement.Escape(cellID));
            sb.AppendFormat("</{0}>", cellID);
            return sb.ToString();
        }

        public override string ToString()
        {
            return cellID;
        }
    }
}
