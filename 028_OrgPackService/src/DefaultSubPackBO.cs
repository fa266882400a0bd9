/*
 * Base class for the business objects that build sub-packages and take back decoded data.
 * Subclasses implement BDBox for packing and BizProc for unpacking, and report the outcome of
 * either call by setting the protected error fields, which GetProcessState returns. The caller
 * assigns ServiceId before BDBox runs. A static helper loads an XML string into a DataSet,
 * starting at a named element.
 */
using System.Text;
using System.Data;
using System.IO;
using System.Xml;
using BasPostMeta;

namespace OrgPackService
{
    /// <summary>
    /// 子包创建插件的基类
    /// </summary>
    public abstract class DefaultSubPackBO : ISubPackgeBo, IGetState
    {
        #region ISubPackgeBo 成员
        //服务号
        private string serviceid;
        /// <summary>
        /// 服务编号
        /// </summary>
        public string ServiceId
        {
            get
            {
                return serviceid;
            }
            set
            {
                serviceid = value;
            }
        }

        /// <summary>
        /// 包内容生成对象接口
        /// </summary>
        /// <param name="Param">参数</param>
        /// <returns></returns>
        public abstract subPackageType[] BDBox(object Param);

        /// <summary>
        /// 线协议接收组包业务处理接口
        /// </summary>
        /// <param name="bizdata">业务数据对象</param>
        /// <param name="param">参数</param>
        public abstract void BizProc(object bizdata, object param);

        /// <summary>
        /// Encodes the XML string as UTF-8 bytes and reads it back through an XmlReader that skips
        /// comments and whitespace. The result is null when parsing throws or produces no tables.
        /// </summary>
        public static DataSet GetResponseDS(string xml, string nodename)
        {
            DataSet ds = null;
            byte[] byData = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(xml);
            MemoryStream stream = new MemoryStream(byData);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CloseInput = true;
            XmlReader reader = XmlReader.Create(stream, settings);
            try
            {
                // Positions the reader on the first descendant element named nodename, so that
                // ReadXml loads from there. The returned flag is not used.
                bool isok = reader.ReadToDescendant(nodename);
                ds = new System.Data.DataSet();
                ds.ReadXml(reader);
                if (ds.Tables.Count == 0)
                    ds = null;
            }
            catch
            {
                // Any parse failure, including malformed XML, shows up to the caller only as a
                // null result, with no message.
                ds = null;
            }
            return ds;
        }
        #endregion

        #region IGetState 成员

        /// <summary>
        /// 获取处理状态
        /// </summary>
        /// <param name="errorcode">错误码</param>
        /// <param name="errormes">错误信息</param>
        /// <returns></returns>
        public bool GetProcessState(out string errorcode, out string errormes)
        {
            errorcode = errcode;
            errormes = error;
            return rtnstate;
        }
        //错误码
        protected string errcode = string.Empty;
        //错误信息
        protected string error = string.Empty;
        //处理状态返回码
        protected bool rtnstate = true;
        #endregion
    }
}
