/*
 * Two WPF value converters for one-way bindings. StarsCountConverter turns a rating into five star
 * items whose IsActive flags light the first N stars. SizeConvert formats a byte count as
 * megabytes. Neither supports converting back.
 */
using System;
using System.Windows.Data;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 星级数转换成视图模型的转换器
    /// </summary>
    public class StarsCountConverter : IValueConverter
    {


        /// <summary>
        /// Holds one star's state, so a template can bind to IsActive.
        /// </summary>
        class StarViewModel
        {
            private bool m_IsActive;

            public bool IsActive
            {
                get { return m_IsActive; }
                set { m_IsActive = value; }
            }
        }
        

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert.ToByte throws on values below 0 or above 255, so the clamp below only
            // handles 0 and 6..255.
            var arg = System.Convert.ToByte(value);
            if (arg < 1)
                arg = 1;
            if (arg > 5)
                arg = 5;

            // There are always five items. For a value of 3, items 0–2 are active and items 3–4
            // are inactive. A value of 0 is clamped to 1, so at least one star is always lit.
            var result = new StarViewModel[5];

            for (int i = 0; i < 5; i++)
            {
                result[i] = new StarViewModel { IsActive = arg > i };
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 将以字节为单位的产品大小转换成以MB为单位的文字
    /// </summary>
    public class SizeConvert : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is parsed from its string form. For example, 1572864 bytes divided by 1024
            // twice gives "1.500MB".
            var val = decimal.Parse(value.ToString());
            return string.Format("{0}MB", (val / 1024 / 1024).ToString("F3"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
