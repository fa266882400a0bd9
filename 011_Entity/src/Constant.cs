/*
 * Holds compile-time string constants used across the program: registry locations and product IDs,
 * named-mutex names, executable and service names, file and directory names, and two-character
 * message category codes. Because these are const, each value is copied into every assembly that
 * uses it at compile time, so changing one means rebuilding those callers.
 */
namespace Entity
{
    /// <summary>
    /// 常量定义
    /// </summary>
    public static class Constant
    {
        #region;注册表访问
        public const string PRODUCT_ID_TELLAFEN = "{0754D9C4-894C-4C23-ABB8-0D07A4554B04}"; //指证券通主程序     
        public const string PRODUCT_ID_ZQTSERVICE = "{9F1A1ECC-FCCE-4CF6-877E-5E2F69563430}"; //指证券通后台服务          
        /// <summary>
        /// This is a verbatim string, and its trailing backslash lets a subkey name be concatenated
        /// directly to form a full key path.
        /// </summary>
        public const string REGISTRYKEY_PRODUCT_ROOT = @"SOFTWARE\ZQTINSTALLCOMPS\"; //根密钥               
        public const string REGISTRYKEY_PRODUCT_SETUPPATH = "UpdateDestDir"; //安装目录值名(REG_SZ)
        public const string REGISTRYKEY_PRODUCT_LASTUPDATETIME = "LastUpdateTime";  //上次升级时间
        #endregion

        #region;进程名
        /// <summary>
        /// The mutex names are fixed GUID strings, so each process using the same constant opens
        /// the same named mutex.
        /// </summary>
        public const string MUTEX_NAME_TELLAFEN = "{0A747610-F299-400E-8835-298910A09442}"; //证券通程序互斥体名
        public const string MUTEX_NAME_ZQTSERVICE = "{C3AB2EE0-FD2E-42CA-9119-108DD793CAAF}"; //证券通服务互斥体名
        #endregion

        #region;执行程序文件名
        public const string EXE_NAME_ZQTSERVICE = "VelmeNex.exe"; //证券通后台服务执行文件名
        public const string EXE_NAME_TELLAFEN = "TELLAFEN.exe"; //证券通执行文件名
        #endregion

        #region;后台服务名
        public const string UPDATESERVICENAME = "tellafenSWUpdateBcSRV";  //证券通升级服务名
        #endregion

        #region;文件名称
        public const string APPLICATION_MANIFEST = "manifest.config"; //应用程序自动升级配置文件名
        public const string APPLICATION_CONFIGPATH = "ZQTCONF"; //应用程序配置文件目录
        /// <summary>
        /// A relative path with a literal backslash that names no drive or root, so it resolves
        /// against whatever base directory it is combined with.
        /// </summary>
        public const string ADDIN_ROOTPATH = @"Pipeline\addins"; //管线载入项(主系统插件)目录
        #endregion

        #region;Message 时间戳id
        /// <summary>
        /// 消息分类，和客服的交互
        /// </summary>
        public const string TIMESTAMP_USER = "00";

        /// <summary>
        /// 消息分类，向我发布的消息
        /// </summary>
        public const string TIMESTAMP_INFO = "10";

        /// <summary>
        /// 消息分类，他人向我发送的消息
        /// </summary>
        public const string TIMESTAMP_QYZH = "20";

        /// <summary>
        /// 客户端收集的客户反馈意见数据，收集后存储到mgs_Message表中，提供用户查看与客服交互状况
        /// </summary>
        public const string TIMESTAMP_CUSTOMSERVICE_FEEDBACK = "30";

        /// <summary>
        /// 用户第一次下载安装证券通时，系统自动将下载信息存储到DB中，可通过后台Web配置该类型消息的发送，用以统计用户来源
        /// </summary>
        public const string TIMESTAMP_APPUSERROLE_DOWNLOAD = "40";
        #endregion
    }
}
