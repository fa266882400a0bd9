/*
 * An empty class whose constructor region holds no code at all.
 */
namespace Entity
{
    public class AppSettings
    {
        #region 构造函数

        #endregion
    }
}
