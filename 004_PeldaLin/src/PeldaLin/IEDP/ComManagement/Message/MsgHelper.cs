/*
 * Holds every value of one tiripPackage message as plain settable properties. MsgUtils.boxMsg
 * reads them into an XML envelope, and MsgUtils.unboxMsg fills a fresh instance from a received
 * one. The header and content-control fields map one to one onto the identity and contentControl
 * elements, while businessContent and routerSession carry the raw subpackage and parameter arrays.
 * The parsed views (content, contents, contentsHT, BizVal, BBSJWJM) are filled only by unboxMsg.
 * No property validates its value, and the defaults below are what a new instance sends unless a
 * caller overrides them.
 */
using System;
using System.Collections;


namespace PeldaLin.IEDP.ComManagement.Message
{
    /// <summary>
    /// 后台代码使用，把代码内的各属性值转换成报文，再传输
    /// 
    /// 把报文转换成代码内的属性值
    /// 
    /// </summary>
    [Serializable]
    public class MsgHelper
    {

        #region 属性

        #region 报文头

        /// <summary>
        /// Sent as the package version by boxMsg and overwritten from the received package by
        /// unboxMsg.
        /// </summary>
        private string _version = "SW-LN-2006"; //报文版本
        public string version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        private string _serviceId;//服务名
        public string serviceId
        {
            get
            {
                return _serviceId;
            }
            set
            {
                _serviceId = value;
            }
        }

        private string _channelId;//渠道号
        public string channelId
        {
            get
            {
                return _channelId;
            }
            set
            {
                _channelId = value;
            }
        }

        private string _nsrdzdah;//纳税人电子档案号
        public string nsrdzdah
        {
            get
            {
                return _nsrdzdah;
            }
            set
            {
                _nsrdzdah = value;
            }
        }

        private string _nsrsbh;//纳税人识别号
        public string nsrsbh
        {
            get
            {
                return _nsrsbh;
            }
            set
            {
                _nsrsbh = value;
            }
        }

        private string _globalBusinessId;//全局业务Id
        public string globalBusinessId
        {
            get
            {
                return _globalBusinessId;
            
            }
            set
            {
                _globalBusinessId = value;
            }
        }

        private string _password;//密码
        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        #endregion

        #region 内容控制

        /// <summary>
        /// Controls compression in both directions. When true, boxMsg GZip-compresses each
        /// businessContent entry and Base64-encodes the bytes. unboxMsg copies this flag from the
        /// received package and, when it is true, runs each content through GZipUnCompress before
        /// storing it in contentsHT.
        /// </summary>
        private bool _isZip=true;//是否被压缩
        public bool isZip
        {
            get
            {
                return _isZip;
            }
            set
            {
                _isZip = value;
            }
        }

        /// <summary>
        /// 压缩方式
        /// </summary>
        private string _zipType = "GZip";
        /// <summary>
        /// Takes effect only when isZip is false, because boxMsg writes "GZip" whenever isZip is
        /// true. An empty string leaves the element's zipType1 unset.
        /// </summary>
        public string zipType
        {
            get
            {
                return _zipType;
            }
            set
            {
                _zipType = value;
            }
        }

        /// <summary>
        /// boxMsg writes this flag and encryptType into the envelope but does not encrypt the
        /// content itself.
        /// </summary>
        private bool _isEncrypt=false;//是否被加密
        public bool isEncrypt
        {
            get
            {
                return _isEncrypt;
            }
            set
            {
                _isEncrypt = value;
            }
        }

        /// <summary>
        /// 加密方式
        /// </summary>
        private string _encryptType = "";
        public string encryptType
        {
            get
            {
                return _encryptType;
            }
            set
            {
                _encryptType = value;
            }
        }

        /// <summary>
        /// Written into the envelope as it is; the Base64 step in boxMsg follows isZip, not this
        /// flag.
        /// </summary>
        private bool _isCode=true;//是否被转码
        public bool isCode
        {
            get
            {
                return _isCode;
            }
            set
            {
                _isCode = value;
            }
        }

        /// <summary>
        /// 编码方式
        /// </summary>
        private string _codeType = "Base64";
        public string codeType
        {
            get
            {
                return _codeType;
            }
            set
            {
                _codeType = value;
            }
        }

        #endregion

        #region 子包內

        /// <summary>
        /// Neither boxMsg nor unboxMsg reads or writes id; subpackage ids travel inside
        /// businessContent.
        /// </summary>
        private string _id;//唯一ID号
        public string id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Set by unboxMsg to the first subpackage's content as received, so it is still compressed
        /// text when isZip is true. boxMsg ignores it.
        /// </summary>
        private string _content;//内容
        public string content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }

        /// <summary>
        /// Set by unboxMsg to every subpackage content in received order, also without
        /// decompression.
        /// </summary>
        private string[] _contents;//内容
        public string[] contents
        {
            get
            {
                return _contents;
            }
            set
            {
                _contents = value;
            }
        }

        /// <summary>
        /// Maps subpackage id to content after unboxMsg, decompressed when isZip is true. It starts
        /// empty and stays empty when the received businessContent is empty. A repeated or null id
        /// makes Hashtable.Add throw, which unboxMsg reports as its generic parse error.
        /// </summary>
        private Hashtable _contentHT = new Hashtable();
        public Hashtable contentsHT
        {
            get
            {
                return _contentHT;
            }
            set
            {
                _contentHT = value;
            }
        }

        #endregion

        #region 返回状态

        private string _returnCode;
        public string returnCode
        {
            get
            {
                return _returnCode;
            }
            set
            {
                _returnCode = value;
            }
        }

        private string _returnMessage;
        public string returnMessage
        {
            get
            {
                return _returnMessage;
            }
            set
            {
                _returnMessage = value;
            }
        }

        #endregion

        #region 业务内容类型

        /// <summary>
        /// Outgoing subpackages. boxMsg reads its Length, so it must be non-null before boxing,
        /// though an empty array is allowed. On receipt it is the deserialized array unchanged.
        /// </summary>
        private subPackageType[] _businessContent;
        public subPackageType[] businessContent
        {
            get
            {
                return _businessContent;
            }
            set
            {
                _businessContent = value;
            }
        }

        /// <summary>
        /// Outgoing name/value pairs, copied element by element by boxMsg, which also needs this to
        /// be non-null. unboxMsg assigns the received array and indexes it into BizVal.
        /// </summary>
        private paramListType[] _routerSession;
        public paramListType[] routerSession
        {
            get
            {
                return _routerSession;
            }
            set
            {
                _routerSession = value;
            }
        }

        /// <summary>
        /// Name-to-value view of routerSession built by unboxMsg. A received package with no
        /// routerSession entries leaves the initial empty table. Duplicate names throw during Add.
        /// </summary>
        private Hashtable _bizVal = new Hashtable();
        public Hashtable BizVal
        {
            get
            {
                return _bizVal;
            }
            set
            {
                _bizVal = value;
            }
        }
        #endregion

        #region 额外扩展

        #region 传送到后台服务需要的参数属性(以后建议走业务数据内容，不要走通讯控制部分)
        /// <summary>
        /// boxMsg does not read IEDP_VERSION or IEDP_ID. Instead, the request built by
        /// TransferSetting.GetRequestMsg carries the version as an IEDP_VERSION entry in
        /// routerSession.
        /// </summary>
        private string _iedp_Version;
        /// <summary>
        /// 客户端版本号(xml小节，放到业务数据里面去)
        /// </summary>
        public string IEDP_VERSION
        {
            get
            {
                return _iedp_Version;
            }
            set
            {
                _iedp_Version = value;
            }
        }

        private string _iedp_Id;

        public string IEDP_ID
        {
            get
            {
                return _iedp_Id;
            }
            set
            {
                _iedp_Id = value;
            }
        }

        private string _iedp_sb_sbm;
        #endregion


        /// <summary>
        /// Filled by unboxMsg from the routerSession entry whose name equals "BBSJWJM" exactly
        /// (case-sensitive). It stays null when no entry matches.
        /// </summary>
        private string _bbsjwjm;//报表数据文件名
        /// <summary>
        /// 报表数据文件名
        /// </summary>
        public string BBSJWJM
        {
            get
            {

                return _bbsjwjm;

            }
            set
            {
                _bbsjwjm = value;
            }
        }
        
        #endregion

        #endregion

    }
}
