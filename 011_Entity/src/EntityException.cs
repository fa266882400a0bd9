using System;

namespace Entity
{
    /// <summary>
    /// 实体异常类
    /// </summary>
    public class EntityException : Exception
    {
        #region 构造函数
        #endregion
    }
}
