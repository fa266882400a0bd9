/*
 * Plain data holder that PipServer.Download fills after a package is unpacked and passes to
 * Ultilis.WriteInstallProcuctInfos.
 */
namespace TellafenUpdateSrv
{
    /// <summary>
    /// 已安装产品的注册信息，每个属性对应 SOFTWARE\ZQTINSTALLCOMPS\&lt;ProductID&gt; 下的一个字符串值
    /// </summary>
    public class SetupedProductDiscript
    {
        public string ProductID { get; set; }
        public string UpdateDestDir { get; set; }
        public string LastUpdateTime { get; set; }
    }
}
