namespace OrgPackService
{
    /// <summary>
    /// 针对子包进行业务处理的业务对象接口。
    /// 实现该接口的类，实例化后，它的方法会被
    /// OrgPackSrv类的微内核的代码调用。
    /// </summary>
    public interface ISubPackgeBo
    {
        /// <summary>
        /// 在微内核里面被调用，因此，这里返回的对象，必须
        /// 符合天力内核打包方式的要求。
        /// </summary>
        BasPostMeta.subPackageType[] BDBox(object Param ); //内部调用。Param为业务对象创建时需要的参数

        string ServiceId { get; set; }

        /// <summary>
        /// 该接口是回调接口，在解包模式下被使用。
        /// </summary>
        /// <param name="param">
        /// 以服务插件实现类的DeCode方法返回的对象为参数。
        /// 其实际可能是一个数组，是一组对象。因此业务代码
        /// 需要根据情况作相应的处理。
        /// </param>
        void BizProc(object bizdata, object param);
    }
}
