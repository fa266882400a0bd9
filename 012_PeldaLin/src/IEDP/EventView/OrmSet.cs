/*
 * Holds one field and label pair with a check flag, shown as its label wherever it is turned into
 * text.
 */
namespace PeldaLin.IEDP.EventView
{
    public class OrmSet
    {
        /// <summary>
        /// Field and label are set only by the constructors and cannot change afterwards; only
        /// IsCheck is writable.
        /// </summary>
        private string field;
        /// <summary>
        /// 字段面
        /// </summary>
        public string Field
        {
            get { return field; }
        }
        private string label;
        /// <summary>
        /// 字段名
        /// </summary>
        public string Label
        {
            get { return label; }
        }
        /// <summary>
        /// Defaults to true, so an entry built with the two-argument constructor starts checked.
        /// </summary>
        private bool ischeck = true;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck
        {
            set { ischeck = value; }
            get { return ischeck; }
        }

        #region 构造函数，2个
        public OrmSet(string field, string label)
        {
            this.field = field;
            this.label = label;
        }
        public OrmSet(string field, string label,bool ischeck)
        {
            this.field = field;
            this.label = label;
            this.ischeck = ischeck;
        }
        #endregion

        /// <summary>
        /// 重写显示的字符
        /// </summary>
        public override string ToString()
        {
            // Returns the label rather than the field, so two entries with equal labels look the
            // same as text.
            return label;
        }
     }
}
