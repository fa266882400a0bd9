// Stand-in for the DevExpress component library, written from the project's callers:
// format, alignment and appearance holders shared by the editors, the grid and the reports.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }

        /// <summary>The format specifier: FormatString is one ("N2") or a composite format ("{0:N2}").</summary>
        internal string Specifier
        {
            get { return FormatString.StartsWith("{0:") && FormatString.EndsWith("}") ? FormatString.Substring(3, FormatString.Length - 4) : FormatString; }
        }

        internal string Format(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is IFormattable f)
                return f.ToString(Specifier, null);
            return value.ToString();
        }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        /// <summary>
        /// Setting BackColor or ForeColor here leaves Options.UseBackColor and UseForeColor as they
        /// are, unlike DevExpress, where assigning a colour also turns the matching Use option on.
        /// </summary>
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ProgressAnimationMode { Default, Cycle, PingPong }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { None, Sum, Count }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
