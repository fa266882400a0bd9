namespace OrgPackService
{
    /// <summary>
    /// 包内容控制层服务插件的接口。
    /// </summary>
    public interface IParsEncode
    {
        /// <summary>
        /// 对数据表或控制层属性中的数据进行封包处理
        /// </summary>
        /// <param name="param">需要封包的数据</param>
        /// <returns></returns>
        object Encode(object param ); //内部调用

        /// <summary>
        /// 对数据表或控制层属性中的数据进行解包处理
        /// </summary>
        /// <param name="param">需要解包的数据</param>
        /// <returns></returns>
        object Decode(object param ); //内部调用
    }
}
