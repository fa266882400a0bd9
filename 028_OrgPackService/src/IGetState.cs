namespace OrgPackService
{
    /// <summary>
    /// 获取处理过程结果，通过输入输出参数返回。
    /// 实现该接口类的类的实例对象，其方法能够被
    /// 天力微内核调用，以获取组包过程的相关数据。
    /// </summary>
    public interface IGetState
    {
        /// <summary>
        /// 获取组包过程的结果状态
        /// </summary>
        /// <param name="errcode">错误代码</param>
        /// <param name="errormes">错误信息(输出)</param>
        /// <returns>成功返回true，失败返回false（错误信息在输出参数errormes中）</returns>
        bool GetProcessState( out string errcode, out string errormes);
    }
}
