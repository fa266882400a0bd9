/*
 * Converts amounts to Chinese capital numerals and back. ToUpper splits the rounded amount into
 * yuan, jiao and fen and writes the yuan part in four-digit groups through IntegerToUpper.
 * DecodeMoneyCn reads the characters left to right, building a section below ten thousand and
 * folding it into the total at each 万, 亿 or 元.
 */
using System;
using System.Text;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 金额大小写转换：小写金额转中文大写(如 250.50 → 贰佰伍拾元伍角)，以及中文大写金额转回数值
    /// </summary>
    public static class DecimalToUpper
    {
        private const string DIGITS = "零壹贰叁肆伍陆柒捌玖";
        private static readonly string[] UNITS = { "", "拾", "佰", "仟" };
        private static readonly string[] GROUPS = { "", "万", "亿", "万亿" };

        /// <summary>
        /// 小写金额转中文大写，保留到分
        /// </summary>
        public static string ToUpper(decimal num)
        {
            StringBuilder sb = new StringBuilder();
            if (num < 0)
            {
                sb.Append("负");
                num = -num;
            }
            // Rounding happens after the sign is taken, so halves round up in size. For example,
            // 1.005 becomes 1.01.
            num = Math.Round(num, 2, MidpointRounding.AwayFromZero);
            long yuan = (long)Math.Truncate(num);
            // After rounding to two places the fraction times 100 is exact. For example, 250.50
            // gives fen 50, then jiao 5 and fen 0.
            int fen = (int)((num - yuan) * 100);
            int jiao = fen / 10;
            fen = fen % 10;

            if (yuan > 0)
            {
                sb.Append(IntegerToUpper(yuan));
                sb.Append("元");
            }
            if (jiao == 0 && fen == 0)
            {
                if (yuan == 0)
                {
                    sb.Append("零元");
                }
                sb.Append("整");
                return sb.ToString();
            }
            if (jiao > 0)
            {
                sb.Append(DIGITS[jiao]).Append("角");
            }
            else if (yuan > 0)
            {
                sb.Append("零");
            }
            if (fen > 0)
            {
                sb.Append(DIGITS[fen]).Append("分");
            }
            return sb.ToString();
        }

        private static string IntegerToUpper(long value)
        {
            StringBuilder sb = new StringBuilder();
            string text = value.ToString();
            int len = text.Length;
            bool zero = false;
            // pos counts digits from the right, so pos % 4 picks the unit within a group and pos /
            // 4 the group. For 1005 this gives 壹仟零伍, because the zeros only set a flag that writes
            // one 零 before the next non-zero digit.
            for (int i = 0; i < len; i++)
            {
                int d = text[i] - '0';
                int pos = len - 1 - i;
                if (d == 0)
                {
                    zero = true;
                }
                else
                {
                    if (zero && sb.Length > 0)
                    {
                        sb.Append("零");
                    }
                    zero = false;
                    sb.Append(DIGITS[d]).Append(UNITS[pos % 4]);
                }
                if (pos % 4 == 0 && pos > 0)
                {
                    string group = GROUPS[pos / 4];
                    //本组全为零时不写组单位
                    int start = Math.Max(0, i - 3);
                    if (long.Parse(text.Substring(start, i - start + 1)) > 0)
                    {
                        sb.Append(group);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 中文大写金额转数值(不认识的字符忽略)
        /// </summary>
        public static decimal DecodeMoneyCn(string upper)
        {
            if (string.IsNullOrEmpty(upper))
            {
                return 0;
            }
            decimal total = 0;   //已结束的亿、万段
            decimal section = 0; //当前万以内的数
            decimal digit = 0;
            foreach (char c in upper)
            {
                // A digit is only held until a unit, a group mark or the end consumes it. A second
                // digit in a row replaces the first.
                int d = DIGITS.IndexOf(c);
                if (d >= 0)
                {
                    digit = d;
                    continue;
                }
                switch (c)
                {
                    case '拾':
                        // A bare 拾 with no digit before it counts as ten. For example, 拾伍 gives
                        // 15.
                        section += (digit == 0 ? 1 : digit) * 10;
                        digit = 0;
                        break;
                    case '佰':
                        section += digit * 100;
                        digit = 0;
                        break;
                    case '仟':
                        section += digit * 1000;
                        digit = 0;
                        break;
                    case '万':
                        total += (section + digit) * 10000;
                        section = 0;
                        digit = 0;
                        break;
                    case '亿':
                        // Everything so far is multiplied, so a preceding 万 scales too. For
                        // example, 壹万亿 gives 10000 × 100000000.
                        total = (total + section + digit) * 100000000;
                        section = 0;
                        digit = 0;
                        break;
                    case '元':
                    case '圆':
                        total += section + digit;
                        section = 0;
                        digit = 0;
                        break;
                    case '角':
                        // For example, 贰佰伍拾元伍角 ends with total 250 plus 5 / 10, which is 250.5.
                        total += digit / 10;
                        digit = 0;
                        break;
                    case '分':
                        total += digit / 100;
                        digit = 0;
                        break;
                }
            }
            // Characters outside the digits and the listed units, such as 整, fall through the
            // switch and change nothing.
            return total + section + digit;
        }
    }
}
