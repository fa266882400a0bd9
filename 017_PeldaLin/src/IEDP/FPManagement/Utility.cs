/*
 * Static helpers that escape text before it goes into SQL literals or XML, and that turn
 * serializable objects into Base64 text and back. Both escape methods pass null through as null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 通用工具：SQL/XML文本转义、对象二进制序列化(Base64文本)
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// SQL字符串常量转义(单引号加倍)
        /// </summary>
        public static string SQLEncoding(string value)
        {
            // For example, a'b becomes a''b, which stays a single literal inside quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// XML文本转义
        /// </summary>
        public static string XmlEncoding(string value)
        {
            // SecurityElement.Escape replaces <, >, &, " and ' with entities; for example, a<b
            // becomes a&lt;b.
            return value == null ? null : SecurityElement.Escape(value);
        }

        /// <summary>
        /// 对象序列化为Base64文本
        /// </summary>
        public static string BinarySerialize(object obj)
        {
            // Null maps to an empty string, and BinaryDeserialize maps that back to null, so null
            // round-trips.
            if (obj == null)
            {
                return string.Empty;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                // Every object in the graph must be marked [Serializable], as ItemFormula is;
                // otherwise Serialize throws.
                new BinaryFormatter().Serialize(ms, obj);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Base64文本反序列化为对象
        /// </summary>
        public static object BinaryDeserialize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // Text that is not valid Base64 makes FromBase64String throw a FormatException.
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(text)))
            {
                return new BinaryFormatter().Deserialize(ms);
            }
        }
    }
}
