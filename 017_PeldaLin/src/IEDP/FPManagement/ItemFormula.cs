/*
 * Describes one bill element that carries a formula, either a face element or a grid column, by
 * its code, name and formula text. It is marked serializable and can be copied, so it can pass
 * through Utility.BinarySerialize or be duplicated before editing.
 */
using System;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票据元素公式(票面元素或表格列)
    /// </summary>
    [Serializable]
    public class ItemFormula : ICloneable
    {
        /// <summary>
        /// 元素类别
        /// </summary>
        public enum Type
        {
            PM,
            Grid
        }

        /// <summary>
        /// 数据元代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 数据元名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 公式
        /// </summary>
        public string Formula { get; set; }

        public Type ItemType { get; set; }

        public object Clone()
        {
            // A memberwise copy is enough here because every member is a string or an enum, so
            // changing the copy's properties leaves the original as it was.
            return MemberwiseClone();
        }

        public override string ToString()
        {
            // List and combo controls show the Name; a null Name gives a null display string.
            return Name;
        }
    }
}
