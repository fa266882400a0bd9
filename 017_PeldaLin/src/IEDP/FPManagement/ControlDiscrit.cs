/*
 * Holds one control's identity, type, position, size and any further template attributes.
 */
using System.Collections;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票面控件描述：由模版mxdata节点得到
    /// </summary>
    public class ControlDiscrit
    {
        /// <summary>
        /// OptionParams has only a getter, so callers add extra attributes to this same table
        /// instead of replacing it.
        /// </summary>
        private Hashtable optionParams = new Hashtable();

        /// <summary>
        /// 控件标识
        /// </summary>
        public string ControlID { get; set; }

        /// <summary>
        /// 模版类型(clazz，如label、input、grid)
        /// </summary>
        public string JType { get; set; }

        /// <summary>
        /// 控件类型全名
        /// </summary>
        public string ControlType { get; set; }

        public int XPos { get; set; }

        public int YPos { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// 模版节点的其余属性
        /// </summary>
        public Hashtable OptionParams
        {
            get { return optionParams; }
        }
    }
}
