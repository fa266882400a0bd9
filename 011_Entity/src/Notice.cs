/*
 * An empty class with no members, adding nothing beyond object.
 */
namespace Entity
{
    public class Notice
    {
        #region 构造函数

        #endregion
    }
}
