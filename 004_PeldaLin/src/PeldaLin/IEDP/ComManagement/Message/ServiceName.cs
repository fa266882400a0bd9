using System.Resources;

namespace PeldaLin.IEDP.ComManagement.Message
{
    public enum MsgCodeType
    {
        LocalErr = -2
    }

    /// <summary>
    /// 服务名称
    /// </summary>
    public enum ServiceIDType
    { 
        /// <summary>
        /// 同行报备信息查询
        /// </summary>
        kjywrxxcx,
        /// <summary>
        /// T+数据交换
        /// </summary>
        datasync,
        /// <summary>
        /// 税控发票下载
        /// </summary>
        fpkg,
        /// <summary>
        /// 发票口令
        /// </summary>
        fpkc,
        /// <summary>
        /// 发票回右
        /// </summary>
        fphy,
        /// <summary>
        /// 发票预警
        /// </summary>
        fpyj,
        /// <summary>
        /// Values are implicit and sequential from kjywrxxcx = 0, so fpkgc is 6 and fpclientinit is
        /// 14. Inserting or reordering members shifts every later value wherever the number is
        /// stored.
        /// </summary>
        fpkgc,
        fpkcc,
        fphyc,
        fpyjc,

        fpkgcreturn,
        fpkccreturn,
        fphycreturn,
        fpyjcreturn,

        fpclientinit,


        /// <summary>
        /// 发票作废短信
        /// </summary>
        fpzcdb,

        /// <summary>
        /// 发票红单
        /// </summary>
        fphd,
        /// <summary>
        /// 发票团保文件接收
        /// </summary>
        fptbResp,
        /// <summary>
        /// 发票开具统计
        /// </summary>
        fpjx,
        /// <summary>
        /// 验证信息查询
        /// </summary>
        yzxxcx,
        /// <summary>
        /// 发票作废短信urlconnect方式
        /// </summary>
        fpzcdbjs,
        /// <summary>
        /// 发票红单urlconnect方式
        /// </summary>
        fphdjs,
        /// <summary>
        /// 申报缓冲池
        /// </summary>
        sbhsc,
        /// <summary>
        /// 增加质云后开票信息查询
        /// </summary>
        zyhkpxxcx,
        /// <summary>
        /// 纳税人临语
        /// </summary>
        kf_nsrly,
        /// <summary>
        /// 失初化数据同步
        /// </summary>
        sctsjymessage,
        /// <summary>
        /// 临语回复静声
        /// </summary>
        kf_lyhfjs
    }

  

}
