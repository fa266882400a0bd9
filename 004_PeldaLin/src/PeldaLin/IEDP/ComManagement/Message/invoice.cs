/*
 * Builds invoice-related request messages, posts them or writes them to encrypted files, and turns
 * the responses into DataSets plus error codes. Most public methods fill a TransferSetting with
 * the service name, sub-package id, response service name, response node name and transfer type.
 * They then pass a request-builder delegate to one of the Net* helpers, which build the bytes,
 * post them to the static TransferSetting.URL, write the raw response to a file on c:\, unpack it
 * with GetfpResponse and store the result in setting.mshReturn. Callers convert exceptions into
 * errorCode/errorMessage, preferring the server's code from mshReturn when it was set. The static
 * TransferSetting.transType, the static table and the EnterpriseInfo current values are shared by
 * every call.
 */
using System;
using System.Collections;
using System.Text;
using PeldaLin.IEDP.ComManagement.Xml;
using System.Xml;
using System.IO;
using System.Data;
using PeldaLin.IEDP.IOService;
using PeldaLin.IEDP.Net;
using PeldaLin.IEDP.MessageService;
using PeldaLin.IEDP.LogServices;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.ComManagement.Message.Xml;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.ComManagement.Compress;
using System.Data.SqlClient;
using System.Windows.Forms;
using PeldaLin.IEDP.DataProveder.Service;

namespace PeldaLin.IEDP.ComManagement.Message
{
    public class invoice
    {
        //// 私有字段
        private static string CHARSET = "gb2312";//指定字符集
        /// <summary>
        /// Only fphyMediaResponse reads this table, looking up the "fphyreturn" entry; when that
        /// key is absent it returns null instead of parsing anything.
        /// </summary>
        private static Hashtable table = new Hashtable();  //用于存储响应的报文
        /// <summary>
        /// A static field initializer, so the client ID is read once when the class is first
        /// touched and is not refreshed afterwards.
        /// </summary>
        public static string selectClientID = EnterpriseInfo.GetClientID();

        /// <summary>
        /// 获取网络/介质发票响应XML的方法，后需附加相应的处理
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="nodename"></param>
        /// <returns></returns>
        private static DataSet GetResponseDS(string xml, string nodename)
        {
            // Parses response XML into a DataSet starting at the element named nodename. The
            // caller gets null both when parsing throws and when no table comes out, so callers
            // check for null rather than for an empty DataSet.
            DataSet ds = null;
            // The string is turned back into bytes with CHARSET so that XmlReader reads a byte
            // stream in the same charset the messages are built with.
            byte[] b = Encoding.GetEncoding(CHARSET).GetBytes(xml);
            MemoryStream ms = new MemoryStream(b);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CloseInput = true;
            XmlReader xmlReader = XmlReader.Create(ms, settings);
            try
            {
                // The result of the search is not checked here; the zero-table test below is what
                // turns a response without the expected element into null.
                bool flag = xmlReader.ReadToDescendant(nodename);//根元素
                ds = new DataSet();
                // ReadXml infers the schema from the element the reader is positioned on, so
                // repeated child elements under nodename become rows of the inferred tables.
                ds.ReadXml(xmlReader);
                if (ds.Tables.Count == 0)
                    ds = null;
            }
            catch
            {
                // Any parse failure is swallowed, so malformed XML and a missing node look the
                // same to callers: a null result.
                ds = null;
            }
            return ds;
        }

        private static string GetCredit(string nardzdah)
        {
            // Looks up the stored credit for one NSRDZDAH with a scalar query and decrypts it with
            // DecryptRC2. A DBNull column yields an empty string instead of a decrypted value.
            DataProviderService dataSrv =Singleton<DataProviderService>.Instance;
            PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils cu = new PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils();
            string csql = "select credit from IEDP_KJYWRJCXX WHERE NSRDZDAH=" + nardzdah + "";
            object obj = dataSrv.GetScalar(csql);
            return obj == DBNull.Value ? "" : cu.DecryptRC2(obj.ToString());
        }

        private static byte[] EncrpytBytes(byte[] bytes)
        {
            // The key comes from the credit stored for the current NSRDZDAH, via GetKey.
            // DecrpytBytes derives it the same way, so a file can only be decrypted when the
            // current record has the same credit as the one used to encrypt it.
            String nsrdzdah = EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string credit = GetCredit(nsrdzdah);
            PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils cu = new PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils();
            byte[] keys = cu.GetKey(credit);
            byte[] reByte = cu.EncryptRC2(bytes, keys);
            return reByte;
        }

        private static byte[] DecrpytBytes(byte[] bytes)
        {
            // Mirror of EncrpytBytes. fpyjMediaResponse uses it to open response files read from
            // media before decoding them with CHARSET.
            String nsrdzdah = EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string credit = GetCredit(nsrdzdah);
            PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils cu = new PeldaLin.IEDP.Generic.Security.Cryptography.CryptoUtils();
            byte[] keys = cu.GetKey(credit);
            byte[] reByte = cu.DecryptRC2(bytes, keys);
            return reByte;
        }

        /// <summary>
        /// Shared signature of the four request builders, so NetRequest and its siblings can post
        /// any of them. Each builder also stores its MsgHelper header in setting.msh as a side
        /// effect.
        /// </summary>
        private delegate byte[] GetRequestMsgFun(TransferSetting setting);

        private static byte[] GetzcRequest(TransferSetting setting)
        {
            // Builds a request with blank taxpayer identity fields and a fixed IEDP_VERSION of
            // "1.00". nsrkhxx uses it, so that request does not depend on the current
            // EnterpriseInfo values.
            byte[] b = null;
            BizMsgHelper bmh = new BizMsgHelper();
            string letterDZDAH = "";//默认值为空
            bmh.Nsrsbh = "";
            bmh.Nsrdzdah = "";

            /////////////////////////////////
            MsgHelper msh = new MsgHelper();
            msh.password = "pass";
            msh.nsrdzdah = "";
            msh.nsrsbh = "";
            msh.IEDP_ID = "";
            msh.BizVal.Add("IEDP_ID", "");
            msh.BizVal.Add("IEDP_VERSION", "1.00");
            /////////////////////////
            bmh.Setting = setting;
            string Bybiulder = "";
            // transferType picks the packing: "a001" uses BoxMsgForNet, "a002" uses
            // BoxMsgForMedia. Any other value leaves the text empty, and the method returns a
            // zero-length byte array.
            if (setting.transferType.Equals("a001"))
                Bybiulder = BizMsgUtils.BoxMsgForNet(msh, bmh, setting.serviceIDType);//构建报文,业务
            if (setting.transferType.Equals("a002"))
                Bybiulder = BizMsgUtils.BoxMsgForMedia(msh, bmh, setting.serviceIDType);//构建报文,业务
            b = Encoding.GetEncoding(CHARSET).GetBytes(Bybiulder);
            // Keeping the header on the setting lets code that holds the TransferSetting inspect
            // what was sent after the call returns.
            setting.msh = msh;
            return b;
        }

        private static byte[] GetfpRequest(TransferSetting setting)
        {
            byte[] b = null;
            BizMsgHelper bmh = new BizMsgHelper();
            // Fills the identity from the current EnterpriseInfo values (NSRDZDAH as both nsrdzdah
            // and IEDP_ID, NSRSBH as nsrsbh). Most network and media calls in this class use this
            // builder.
            string letterDZDAH = EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string sbh = EnterpriseInfo.CurrentNSRSBH;
            string sjcj = EnterpriseInfo.CurrentKJYWRMC;
            string credit = GetCredit(EnterpriseInfo.CurrentNSRDZDAH.ToString());
            bmh.Nsrsbh = sbh;
            bmh.Nsrdzdah = letterDZDAH;

            /////////////////////////////////
            MsgHelper msh = new MsgHelper();
            msh.password = "pass";
            msh.nsrdzdah = letterDZDAH;
            msh.nsrsbh = sbh;
            msh.IEDP_ID = letterDZDAH;
            // fpyj and fpjx requests need a global business id. An empty id throws, but only for
            // non-"a002" transfers. Because the assignment sits after the throw on the same line,
            // it runs for every fpyj/fpjx request that gets past the check. For example,
            // fpyjMediaRequest ("a002", no id set) passes and copies whatever id the setting
            // holds.
            if (setting.requestServiceName == "fpyj" || setting.requestServiceName == "fpjx")
            {
                if (string.IsNullOrEmpty(setting.globalbusinessid) && setting.transferType!="a002")
                    throw new Exception("全局申报编号不能为空，请与服务公司联系"); msh.globalBusinessId = setting.globalbusinessid;
            }//全局申报编号
            // BizVal repeats IEDP_ID and a fixed version "1.00"; NB_fpResponse sends a different
            // version string built from SysInfo.
            msh.BizVal.Add("IEDP_ID", letterDZDAH);
            msh.BizVal.Add("IEDP_VERSION", "1.00");
            /////////////////////////
            bmh.Setting = setting;
            string Bybiulder = "";
            if (setting.transferType.Equals("a001"))
                Bybiulder = BizMsgUtils.BoxMsgForNet(msh, bmh, setting.serviceIDType);//构建报文,业务
            if (setting.transferType.Equals("a002"))
                Bybiulder = BizMsgUtils.BoxMsgForMedia(msh, bmh, setting.serviceIDType);//构建报文,业务

            b = Encoding.GetEncoding(CHARSET).GetBytes(Bybiulder);
            setting.msh = msh;
            return b;
        }

        private static byte[] GetwthfxxRequest(TransferSetting setting)
        {
            // Same identity fill as GetfpRequest, but the global business id is copied without any
            // check and the message is always packed for the network, whatever transferType says.
            // wthfjs is its only caller here.
            byte[] b = null;
            BizMsgHelper bmh = new BizMsgHelper();
            string letterDZDAH = EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string sbh = EnterpriseInfo.CurrentNSRSBH;
            string sjcj = EnterpriseInfo.CurrentKJYWRMC;
            string credit = GetCredit(EnterpriseInfo.CurrentNSRDZDAH.ToString());
            bmh.Nsrsbh = sbh;
            bmh.Nsrdzdah = letterDZDAH;

            /////////////////////////////////
            MsgHelper msh = new MsgHelper();
            msh.password = "pass";
            msh.nsrdzdah = letterDZDAH;
            msh.nsrsbh = sbh;
            msh.IEDP_ID = letterDZDAH;
            msh.globalBusinessId = setting.globalbusinessid;
            msh.BizVal.Add("IEDP_ID", letterDZDAH);
            msh.BizVal.Add("IEDP_VERSION", "1.00");
            /////////////////////////
            bmh.Setting = setting;
            string Bybiulder = "";
            Bybiulder = BizMsgUtils.BoxMsgForNet(msh, bmh, setting.serviceIDType);//构建报文,业务
            b = Encoding.GetEncoding(CHARSET).GetBytes(Bybiulder);
            setting.msh = msh;
            return b;
        }

        private static byte[] GetMesRequest(TransferSetting setting)
        {
            // Like GetfpRequest without any global business id handling, and always packed with
            // BoxMsgForNet. scMessage and scTsjyMessage use it.
            byte[] b = null;
            BizMsgHelper bmh = new BizMsgHelper();
            string letterDZDAH = EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string sbh = EnterpriseInfo.CurrentNSRSBH;
            string sjcj = EnterpriseInfo.CurrentKJYWRMC;
            string credit = GetCredit(EnterpriseInfo.CurrentNSRDZDAH.ToString());
            bmh.Nsrsbh = sbh;
            bmh.Nsrdzdah = letterDZDAH;

            /////////////////////////////////
            MsgHelper msh = new MsgHelper();
            msh.password = "pass";
            msh.nsrdzdah = letterDZDAH;
            msh.nsrsbh = sbh;
            msh.IEDP_ID = letterDZDAH;
            msh.BizVal.Add("IEDP_ID", letterDZDAH);
            msh.BizVal.Add("IEDP_VERSION", "1.00");
            /////////////////////////
            bmh.Setting = setting;
            string Bybiulder = "";
            Bybiulder = BizMsgUtils.BoxMsgForNet(msh, bmh, setting.serviceIDType);//构建报文,业务
            b = Encoding.GetEncoding(CHARSET).GetBytes(Bybiulder);
            setting.msh = msh;
            return b;
        }

        private static MsgHelper GetfpResponse(string resp)
        {
            // Unpacks a raw response into a MsgHelper, mapping local failures to codes instead of
            // throwing. A text starting with "ERROR" gives returnCode "-2" and the rest as
            // message; for example, "ERROR:timeout" yields message "timeout", because Substring(6)
            // also drops one separator character.
            MsgHelper msh = new MsgHelper();

            /////////////////////////
            try
            {
                // Substring(0, 5) throws for a null response or one shorter than five characters.
                // The catch below turns that into returnCode "-1" with a fixed message, so an
                // empty post result never reaches unboxMsg.
                if (resp.Substring(0, 5).Equals("ERROR"))
                {
                    msh.returnCode = "-2";
                    msh.returnMessage = resp.Substring(6);
                    return msh;
                }
            }
            catch (Exception)
            {
                msh.returnCode = "-1";
                msh.returnMessage = "由于反馈数据有问题，在处理反馈信息时遇到错误，请与技术支持联系！";
                return msh;
            }
            // Everything not starting with "ERROR" is handed to MsgUtils.unboxMsg. Exceptions
            // raised there are not caught in this method and travel to the caller's catch block.
            MsgUtils mu = new MsgUtils();
            msh = mu.unboxMsg(resp);
            return msh;
        }

        private static DataSet NetRequest(TransferSetting setting, GetRequestMsgFun fun)
        {
            // Posts one request and parses a single response sub-package. The builder runs first
            // because it also sets setting.msh, and the post goes to the static
            // TransferSetting.URL shared by all requests.
            DataSet ds = null;
            MsgHelper msh = null;
            //发送报文到税局
			byte[] reqByte =fun(setting);

            string response = NetManager.NetPost(TransferSetting.URL, reqByte);
            string filename = "c:\\a.xml";
            // The dump file name depends only on the response service name; for example,
            // "fpyjreturn" gives c:\rtnMsgfpyjreturn_js.xml. A later call for the same service
            // overwrites it.
            filename = "c:\\rtnMsg" + setting.responseServiceName + "_js.xml";
            IOSrvice.WriteTextFile(filename, response);
            //解包响应报文
            msh = GetfpResponse(response);
            // mshReturn is stored before the code is checked, so the catch blocks in the public
            // methods can report the server's returnCode and returnMessage even when this method
            // throws.
            setting.mshReturn = msh;
            string nsrlyxx = "";
            if (msh.returnCode == "1")//响应包成功
            {
                // On returnCode "1", the payload is looked up in contentsHT under
                // responseServiceName and parsed at responseNodeName. The result can still be null
                // if that payload does not parse.
                nsrlyxx = msh.contentsHT[setting.responseServiceName].ToString();
                ds = GetResponseDS(nsrlyxx, setting.responseNodeName);
            }
            else//管理端处理出现错误
            {
                // Any other code, such as "-2" from an ERROR reply, becomes an InvoiceException.
                // Callers read the details from setting.mshReturn; DataValue carries ds, which has
                // not been assigned on this path.
                InvoiceException e = new InvoiceException();
                e.DataValue = ds;
                throw e;
            }
            return ds;
        }

        /// <summary>
        /// 请求响应，发票初始化
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="fun"></param>
        /// <param name="subpackageid"></param>
        /// <param name="nodename"></param>
        /// <returns></returns>
        private static DataSet[] NetRequestForMoreSubPackage(TransferSetting setting, GetRequestMsgFun fun, String[] subpackageid, String[] nodename)
        {
            // Result slots line up with subpackageid by index, so nodename must have at least as
            // many entries. A sub-package missing from the response leaves its slot null rather
            // than failing the whole call.
            DataSet[] dss = new DataSet[subpackageid.Length];
            MsgHelper msh = null;
            //发送报文到税局
            byte[] reqByte =fun(setting);
           
            string response = NetManager.NetPost(TransferSetting.URL, reqByte);
            string filename = "c:\\a.xml";
            // Only responseServiceName names the dump file here; the sub-packages themselves are
            // looked up by the ids in subpackageid.
            filename = "c:\\rtnMsg" + setting.responseServiceName + "_js.xml";
            IOSrvice.WriteTextFile(filename, response);
            //解包响应报文
            msh = GetfpResponse(response);
            setting.mshReturn = msh;
            string nsrlyxx = "";
            if (msh.returnCode == "1")//响应包成功
            {
                // Example with fpkc: slot 0 reads "zgfpkcreturn" and slot 1 reads "fpkcreturn",
                // both parsed at node "nsrfpkc". If only the second is present, the result is
                // {null, DataSet}.
                for (int i = 0; i < subpackageid.Length; i++)
                {
                    //不存在的子包返回 null
                    if (msh.contentsHT[subpackageid[i]] != null)
                    {
                        nsrlyxx = msh.contentsHT[subpackageid[i]].ToString();
                        dss[i] = GetResponseDS(nsrlyxx, nodename[i]);
                    }
                }
            }
            else//管理端处理出现错误
            {
                // On a non-"1" code the array is attached to the exception; no slot has been
                // filled at this point.
                InvoiceException e = new InvoiceException();
                e.DataValue = dss;
                throw e;
            }
            return dss;
        }

        /// <summary>
        /// 解析客户端标识
        /// </summary>
        /// <returns>返回HASH表NSRSBH表示老的纳税人识别号,CLIENTID表示新的clientid </returns>
        public static Hashtable GetfpClientID(string xmlstr)
        {
            // Reads the direct children of the taxML root and collects nsrsbh, clientid and
            // new_version. A repeated child overwrites the earlier value, so the last one wins.
            XmlDocument xmldoc = new XmlDocument();
            XmlNodeList nodes = null;
            string nsrsbh = "";
            string clientid = "";
            string new_version = "";
            Hashtable result = new Hashtable();
            try
            {
                xmldoc.LoadXml(xmlstr);
                nodes = xmldoc.SelectNodes("/taxML/*");
                foreach (XmlNode node in nodes)
                {
                    if (node.Name == "nsrsbh")
                        nsrsbh = node.InnerText;
                    if (node.Name == "clientid")
                        clientid = node.InnerText;
                    if (node.Name == "new_version")
                        new_version = node.InnerText;
                }
                // Entries are added only when both nsrsbh and clientid are non-empty. For example,
                // XML with clientid but no nsrsbh returns an empty table, and new_version is then
                // dropped even when present.
                if (!string.IsNullOrEmpty(nsrsbh) && !string.IsNullOrEmpty(clientid))
                {
                    result.Add("nsrsbh", nsrsbh);
                    result.Add("clientid", clientid);
                    if (!string.IsNullOrEmpty(new_version))
                        result.Add("new_version", new_version);
                }
            }
            catch (Exception)
            {
            }
            // Invalid XML is swallowed by the empty catch, so callers always get a table and must
            // test for the keys rather than for null.
            return result;
        }

        #region 上海平台必须开发的
        public static bool NB_fpResponse(TransferSetting  setting, 
            string clientId,//在企业端本地维护，转换和拼装 
            out string errorCode,out string errorMessage,out string resStr)
        {
            // Builds the request text and returns it in resStr without posting anything. The
            // returned errorCode and errorMessage come from msh, a MsgHelper created here and
            // never filled, so they carry its initial values.
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";      
            resStr = string.Empty;
            try
            {
                BizMsgHelper bmh = new BizMsgHelper();
                string letterDZDAH = EnterpriseInfo.CurrentNSRDZDAH.ToString();
                string sbh = EnterpriseInfo.CurrentNSRSBH;
                string sjcj = EnterpriseInfo.CurrentKJYWRMC;
                string credit = "";
                bmh.Nsrsbh = sbh;
                bmh.Nsrdzdah = letterDZDAH;

                /////////////////////////////////
                MsgHelper reqMsh = new MsgHelper();
                // The password concatenates credit (left empty above) with the product serial
                // SysInfo.CPXLH and SysInfo.VersionNo. The same two SysInfo values, joined by "#",
                // form IEDP_VERSION below.
                reqMsh.password = credit + SysInfo.CPXLH + SysInfo.VersionNo;
                reqMsh.nsrdzdah = letterDZDAH;
                reqMsh.nsrsbh = sbh;
                reqMsh.IEDP_ID = letterDZDAH;
                // For "fpyjsc" an empty global business id throws regardless of transferType,
                // unlike GetfpRequest, which exempts "a002". The indented assignment on the next
                // line is outside the inner if and runs whenever no exception occurs.
                if (setting.requestServiceName == "fpyjsc")
                {
                    if (string.IsNullOrEmpty(setting.globalbusinessid))
                        throw new Exception("全局申报编号不能为空，请与服务公司联系"); 
                        reqMsh.globalBusinessId = setting.globalbusinessid;
                }//全局申报编号

                reqMsh.BizVal.Add("IEDP_ID", letterDZDAH);
                reqMsh.BizVal.Add("IEDP_VERSION", SysInfo.CPXLH + "#" + SysInfo.VersionNo);
                /////////////////////////
                bmh.Setting = setting;
                if (setting.transferType.Equals("a001"))
                    resStr = BizMsgUtils.BoxMsgForNet(reqMsh, bmh, setting.serviceIDType);//构建报文,业务
                if (setting.transferType.Equals("a002"))
                    resStr = BizMsgUtils.BoxMsgForMedia(reqMsh, bmh, setting.serviceIDType);//构建报文,业务

                // bmh, the request header and the unfilled reply helper are all handed back on the
                // setting, so the caller can reuse them when it sends resStr itself.
                setting.bmh = bmh;
                setting.msh = reqMsh;
                setting.mshReturn = msh;
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                LogService.WriteLog(LogType.AccessNetwork, "发票服务端响应报文业务:" + errorMessage);
                rtn = true;
            }
            catch (Exception ex)
            {
                // A TransferSetting passed in by the caller may already carry a mshReturn from an
                // earlier call. In that case its code and message are reported instead of the
                // exception text.
                if (setting.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = setting.mshReturn.returnCode;
                    errorMessage = setting.mshReturn.returnMessage;
                }
                LogService.WriteLog(LogType.AccessNetwork, "发票服务端响应报文业务:" + errorMessage);
                rtn = false;
            }
            finally
            {
            }
            return rtn;
        }
        #endregion

        #region 此部分代码为 开票。
        private static MsgHelper NetRequestFPKP(TransferSetting setting, GetRequestMsgFun fun)
        {
            // Same build, post, dump and unpack sequence as NetRequest, but it returns the
            // unpacked MsgHelper without checking returnCode. Callers such as sbhscDev and fpyjKP
            // decide what each code means, and exceptions from the builder or the post still
            // propagate.
            DataSet ds = null;
            MsgHelper msh = null;
            //发送报文到税局
            byte[] reqByte =fun(setting);

            string response = NetManager.NetPost(TransferSetting.URL, reqByte);
            string filename = "c:\\a.xml";
            filename = "c:\\rtnMsg" + setting.responseServiceName + "_js.xml";
            IOSrvice.WriteTextFile(filename, response);
            //解包响应报文
            msh = GetfpResponse(response);
            setting.mshReturn = msh;
            return msh;
        }
        #endregion

        #region 此部分代码为网络反馈信息
        private static MsgHelper NetRequestMes(TransferSetting setting, GetRequestMsgFun fun)
        {
            // Same sequence as NetRequestFPKP, used by the customer-message uploads scMessage and
            // scTsjyMessage; it also leaves returnCode interpretation to the caller.
            DataSet ds = null;
            MsgHelper msh = null;
            //发送报文到税局
            byte[] reqByte = fun(setting);

            string response = NetManager.NetPost(TransferSetting.URL, reqByte);
            string filename = "c:\\a.xml";
            filename = "c:\\rtnMsg" + setting.responseServiceName + "_js.xml";
            IOSrvice.WriteTextFile(filename, response);
            //解包响应报文
            msh = GetfpResponse(response);
            setting.mshReturn = msh;
            return msh;
        }
        #endregion

        /// <summary>
        /// 3.5.4 辅导期发票供应
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static DataSet fpkg(out string errorCode, out string errorMessage)
        {
            // Defaults report success ("1" and an empty message) and are overwritten only in the
            // catch. A null DataSet with errorCode "1" therefore means the server answered "1" but
            // the payload did not parse.
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                ts.requestServiceName = "fpkg";
                ts.requestSubPackageId = "fpkgxxReq";
                ts.responseServiceName = "fpkgreturn";
                ts.serviceIDType = ServiceIDType.fpkg;
                ts.responseNodeName = "kgfpmc";
                ts.transferType = "a001";
                // transType is a static member of TransferSetting, so this assignment affects
                // every later request, not just this one.
                TransferSetting.transType = TransType.text; ;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                // A null mshReturn means the failure happened before a response was unpacked, for
                // example while building or posting, and is reported as local code "-1".
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                // This method never calls UpdateProgress.Begin, and it calls End only on the
                // failure path.
                UpdateProgress.End();
            }
            finally
            {
            }
            return ds;
        }

        /// <summary>
        /// 3.6.9 发票库存查询
        /// </summary>
        /// <returns></returns>
        public static DataSet[] fpkc( out string errorCode, out string errorMessage)
        {
            // Returns one DataSet per sub-package in the order of subpackageid, or null for the
            // whole array when the call fails.
            DataSet[] ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            // These two arrays are parallel: entry i of subpackageid is parsed at entry i of
            // nodename.
            string[] subpackageid = { "zgfpkcreturn", "fpkcreturn" };
            string[] nodename = { "nsrfpkc", "nsrfpkc" };
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人发票信息同步......");
                ts.requestServiceName = "fpkc";
                ts.requestSubPackageId = "fpkccxReq";
                // responseServiceName here only names the dump file; the results are read from the
                // two sub-package ids above.
                ts.responseServiceName = "zgfpkcreturn";
                ts.serviceIDType = ServiceIDType.fpkc;
                ts.responseNodeName = "nsrfpkc";
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequestForMoreSubPackage(ts, fun, subpackageid, nodename);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                // UpdateProgress.End sits in finally, so the progress display started above is
                // closed on both success and failure.
                UpdateProgress.End();
            }
            return ds;
        }

        /// <summary>
        /// 获取子用户开票信息
        /// </summary>
        /// <returns></returns>
        public static DataSet zyhkpxxcx(string[] arrCxtj, out string errorCode, out string errorMessage)
        {
            // Sends the query conditions in arrCxtj as the setting's value; GetfpRequest passes
            // the setting to BoxMsgForNet through bmh.Setting. Results are parsed at node "fpxx".
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("获取子用户开票信息......");
                ts.requestServiceName = "zyhkpxxcx";
                ts.requestSubPackageId = "zyhkpxxcxReq";
                ts.responseServiceName = "zyhkpxxcxreturn";
                ts.serviceIDType = ServiceIDType.zyhkpxxcx;
                ts.responseNodeName = "fpxx";
                ts.transferType = "a001";
                // The string array goes into the same value slot other calls fill with a DataSet,
                // so the message builder receives different types depending on the service.
                ts.value = arrCxtj;
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }
        /// <summary>
        /// 3.6.10 发票作废待比较数据接收
        /// </summary>
        /// <returns></returns>
        public static DataSet fpzcdbjs(out string errorCode, out string errorMessage)
        {
            // Same pattern as fpkc but with a single sub-package "fpzcdbjsreturn" parsed at node
            // "nsrfpzcdbjs".
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人发票信息同步......");
                ts.requestServiceName = "fpzcdbjs";
                ts.requestSubPackageId = "fpzcdbjsReq";
                ts.responseServiceName = "fpzcdbjsreturn";
                ts.serviceIDType = ServiceIDType.fpzcdbjs;
                ts.responseNodeName = "nsrfpzcdbjs";
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }
        /// <summary>
        /// 3.6.11 问题回复信息接收
        /// </summary>
        /// <returns></returns>
        public static DataSet wthfjs(out string errorCode, out string errorMessage)
        {
            // Uses GetwthfxxRequest, so the request carries ts.globalbusinessid unchecked; this
            // method never sets it, so it sends whatever TransferSetting starts with.
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人问题回复信息同步......");
                ts.requestServiceName = "kf_lyhfjs";
                ts.requestSubPackageId = "kf_lyhfjsReq";
                ts.responseServiceName = "kf_lyhfjsreturn";
                ts.serviceIDType = ServiceIDType.kf_lyhfjs;
                // The response node name equals the response service name, so parsing starts at an
                // element named kf_lyhfjsreturn inside that payload.
                ts.responseNodeName = "kf_lyhfjsreturn";
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetwthfxxRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }
        /// <summary>
        /// 3.6.11发票回调接收
        /// </summary>
        /// <returns></returns>
        public static DataSet fphdjs(out string errorCode, out string errorMessage)
        {
            // Same single-sub-package pattern with GetfpRequest; the result is parsed at node
            // "nsrfphdjs".
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人发票回调接收......");
                ts.requestServiceName = "fphdjs";
                ts.requestSubPackageId = "fphdjsReq";
                ts.responseServiceName = "fphdjsreturn";
                ts.serviceIDType = ServiceIDType.fphdjs;
                ts.responseNodeName = "nsrfphdjs";
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }
        /// <summary>
        /// 3.6.12纳税人开户信息同步
        /// </summary>
        /// <returns></returns>
        public static DataSet nsrkhxx(string zcm, out string errorCode, out string errorMessage)
        {
            // Uses GetzcRequest, so the request is sent with blank taxpayer identity; the
            // registration code zcm travels in ts.value. Results are parsed at node "root".
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("同步纳税人开户信息......");
                ts.requestServiceName = "yzxx";
                ts.requestSubPackageId = "yzxxReq";
                ts.responseServiceName = "yzxxreturn";
                ts.serviceIDType = ServiceIDType.yzxxcx;
                ts.responseNodeName = "root";
                ts.value = zcm;
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetzcRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }
        /// <summary>
        /// 3.6.13 发票回校请求
        /// </summary>
        /// <returns></returns>
        public static DataSet fphy(out string errorCode, out string errorMessage)
        {
            // Like fpkg, this method does not begin a progress display and ends it only on
            // failure. The result is parsed at node "FPHYJE".
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            try
            {
                ts.requestServiceName = "fphy";
                ts.requestSubPackageId = "fphyxxReq";
                ts.responseServiceName = "fphyreturn";
                ts.serviceIDType = ServiceIDType.fphy;
                ts.responseNodeName = "FPHYJE";
                ts.transferType = "a001";
                TransferSetting.transType = TransType.text;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                UpdateProgress.End();
            }
            finally
            {
            }
            return ds;
        }

        /// <summary>
        /// 3.6.14 发票验旧数据上传 网络
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static DataSet fpyj(DataSet ds, out string errorCode, out string errorMessage)
        {
            // On an InvoiceException with a server reply, the code and message come from
            // mshReturn. If the exception carries a DataSet with at least one table, the call is
            // treated as success ("1", empty message) and that DataSet is returned.
            DataSet _ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人发票信息同步......");
                ts.requestServiceName = "fpyj";
                ts.requestSubPackageId = "fpyjxxReq";
                ts.responseServiceName = "fpyjreturn";
                ts.serviceIDType = ServiceIDType.fpyj;
                ts.responseNodeName = "sbxx";
                ts.transferType = "a001";
                ts.value = dsRequest;
                // No globalbusinessid is set here, so GetfpRequest's fpyj check applies to
                // whatever value TransferSetting starts with. A plain Exception from that check
                // skips the InvoiceException handler and lands in the general catch, which returns
                // "-1" with the exception text.
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                _ds = NetRequest(ts, fun);
            }
            catch (InvoiceException ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                    _ds = (DataSet)ex.DataValue;
                    if (_ds != null)
                    {
                        if (_ds.Tables.Count > 0)
                        {
                            errorCode = "1";
                            errorMessage = "";
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                errorCode = "-1";
                errorMessage = ex.Message;
            }
            finally
            {
                UpdateProgress.End();
            }
            return _ds;
        }

        /// <summary>
        /// 3.6.14 发票验旧数据上传 网络
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="sbid"></param>
        /// <returns></returns>
        public static DataSet fpyj(DataSet ds, string sbid, out string errorCode, out string errorMessage)
        {
            // Same as the other fpyj overload, but sbid fills globalbusinessid, so a non-empty
            // sbid passes GetfpRequest's check for "a001".
            DataSet _ds = null;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("纳税人发票信息同步......");
                ts.requestServiceName = "fpyj";
                ts.requestSubPackageId = "fpyjxxReq";
                ts.responseServiceName = "fpyjreturn";
                ts.serviceIDType = ServiceIDType.fpyj;
                ts.responseNodeName = "sbxx";
                ts.transferType = "a001";
                ts.globalbusinessid = sbid;
                ts.value = dsRequest;
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                _ds = NetRequest(ts, fun);
            }
            catch (InvoiceException ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                    _ds = (DataSet)ex.DataValue;
                    if (_ds != null)
                    {
                        if (_ds.Tables.Count > 0)
                        {
                            errorCode = "1";
                            errorMessage = "";
                        }
                    }

                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return _ds;
        }

        /// <summary>
        /// 3.6.15 扫描数据上传 网络
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="dsRet"></param>
        /// <returns></returns>
        public static bool sbhscDev(DataSet ds, out string errorCode, out string errorMessage, out DataSet dsRet)
        {
            // Uploads through NetRequestFPKP, which does not throw on server errors. The bool is
            // false only for returnCode "-2" or an exception; for example, a response under five
            // characters gives code "-1" from GetfpResponse and still returns true. Callers
            // therefore check errorCode as well.
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            dsRet = null;
            try
            {
                GetRequestMsgFun fun;
                ts.requestServiceName = "sbhsc";
                ts.requestSubPackageId = "sbhscRequest";
                ts.responseServiceName = "sbhscreturn";
                ts.serviceIDType = ServiceIDType.sbhsc;
                ts.responseNodeName = "root";
                ts.transferType = "a001";
                ts.value = dsRequest;
                TransferSetting.transType = TransType.text;
                fun = new GetRequestMsgFun(GetfpRequest);
                msh = NetRequestFPKP(ts, fun);
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                // dsRet is filled only for code "1", and can still be null when the payload under
                // "sbhscreturn" does not parse at "root".
                if (msh.returnCode == "1")
                {
                    string responseXml = "";

                    responseXml = msh.contentsHT[ts.responseServiceName].ToString();
                    dsRet = GetResponseDS(responseXml, ts.responseNodeName);
                }
                if (msh.returnCode == "-2")
                    rtn = false;
                else
                    rtn = true;

            }
            catch (Exception ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                // Only the failure path is logged here, under the SBSCSend log type.
                LogService.WriteLog(LogType.SBSCSend, "[发票开票上传]信息:" + errorMessage);
                rtn = false;
            }
            finally
            {
                UpdateProgress.End();
            }
            return rtn;
        }

        /// <summary>
        /// 3.6.15 发票客服消息上传 网络   
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="dsRet"></param>
        /// <returns></returns>
        public static bool scMessage(DataSet ds, out string errorCode, out string errorMessage, out DataSet dsRet)
        {
            // Customer-message upload: same control flow as sbhscDev, but built by GetMesRequest
            // and posted through NetRequestMes. The reply is parsed at the "kf_nsrlyreturn"
            // element.
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            dsRet = null;
            try
            {
                GetRequestMsgFun fun;
                ts.requestServiceName = "kf_nsrly";
                ts.requestSubPackageId = "kf_nsrlyReq";
                ts.responseServiceName = "kf_nsrlyreturn";
                ts.serviceIDType = ServiceIDType.kf_nsrly;
                ts.responseNodeName = "kf_nsrlyreturn";
                ts.transferType = "a001";
                ts.value = dsRequest; ;
                TransferSetting.transType = TransType.text;
                fun = new GetRequestMsgFun(GetMesRequest);
                msh = NetRequestMes(ts, fun);
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                if (msh.returnCode == "1")
                {
                    string responseXml = "";

                    responseXml = msh.contentsHT[ts.responseServiceName].ToString();
                    dsRet = GetResponseDS(responseXml, ts.responseNodeName);
                }
                // As in sbhscDev, only "-2" maps to false; any other server code, including "-1",
                // returns true, with the code left in errorCode.
                if (msh.returnCode == "-2")
                    rtn = false;
                else
                    rtn = true;

            }
            catch (Exception ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                LogService.WriteLog(LogType.SBSCSend, "[客服问题上传]信息:" + errorMessage);
                rtn = false;
            }
            finally
            {
                UpdateProgress.End();
            }
            return rtn;
        }

        /// <summary>
        /// 3.6.15 发票客服消息上传 网络   
        /// sctsjymessage
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="dsRet"></param>
        /// <returns></returns>
        public static bool scTsjyMessage(DataSet ds, out string errorCode, out string errorMessage, out DataSet dsRet)
        {
            // Same flow as scMessage for the "sctsjymessage" service; its reply is parsed at
            // "root".
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            dsRet = null;
            try
            {
                GetRequestMsgFun fun;
                ts.requestServiceName = "sctsjymessage";
                ts.requestSubPackageId = "sctsjymessageRequest";
                ts.responseServiceName = "sctsjymessagereturn";
                ts.serviceIDType = ServiceIDType.sctsjymessage;
                ts.responseNodeName = "root";
                ts.transferType = "a001";
                ts.value = dsRequest; ;
                TransferSetting.transType = TransType.text;
                fun = new GetRequestMsgFun(GetMesRequest);
                msh = NetRequestMes(ts, fun);
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                if (msh.returnCode == "1")
                {
                    string responseXml = "";

                    responseXml = msh.contentsHT[ts.responseServiceName].ToString();
                    dsRet = GetResponseDS(responseXml, ts.responseNodeName);
                }
                // Only "-2" is treated as failure; callers need errorCode to tell "1" apart from
                // other codes.
                if (msh.returnCode == "-2")
                    rtn = false;
                else
                    rtn = true;

            }
            catch (Exception ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                LogService.WriteLog(LogType.SBSCSend, "[客服问题上传]信息:" + errorMessage);
                rtn = false;
            }
            finally
            {
                UpdateProgress.End();
            }
            return rtn;
        }

        /// <summary>
        /// 3.6.15 发票开票上传 网络
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="sbid"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="dsRet"></param>
        /// <returns></returns>
        public static bool fpyjKP(DataSet ds, string sbid, out string errorCode, out string errorMessage, out DataSet dsRet)
        {
            // Invoice upload under service "fpyj" with sbid as the global business id. An empty
            // sbid makes GetfpRequest throw before anything is posted; the catch then reports "-1"
            // with that message when mshReturn is null.
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            dsRet = null;
            try
            {
                GetRequestMsgFun fun;
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("网络上传发票信息......");
                ts.requestServiceName = "fpyj";
                ts.requestSubPackageId = "fpyjxxReq";
                ts.responseServiceName = "fpyjreturn";
                ts.serviceIDType = ServiceIDType.fpyj;
                ts.responseNodeName = "sbxx";
                ts.transferType = "a001";
                ts.value = dsRequest;
                ts.globalbusinessid = sbid;
                TransferSetting.transType = TransType.text;
                fun = new GetRequestMsgFun(GetfpRequest);
                msh = NetRequestFPKP(ts, fun);
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                // The batch id and server message are logged on every unpacked reply, successful
                // or not, before the code is examined.
                LogService.WriteLog(LogType.SBSCSend, "[发票开票上传]批次：" + sbid + ",信息:" + errorMessage);
                if (msh.returnCode == "1")
                {
                    string responseXml = "";

                    responseXml = msh.contentsHT[ts.responseServiceName].ToString();
                    dsRet = GetResponseDS(responseXml, ts.responseNodeName);
                }
                // true does not mean success: only "-2" or an exception gives false, so errorCode
                // "1" is the real success signal.
                if (msh.returnCode == "-2")
                    rtn = false;
                else
                    rtn = true;

            }
            catch (Exception ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                LogService.WriteLog(LogType.SBSCSend, "[发票开票上传]信息:" + errorMessage);
                rtn = false;
            }
            finally
            {
                UpdateProgress.End();
            }
            return rtn;
        }

        /// <summary>
        /// 3.6.15 发票核销上传 网络
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="sbid"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="dsRet"></param>
        /// <returns></returns>
        public static bool fpjxKP(DataSet ds, string sbid, out string errorCode, out string errorMessage, out DataSet dsRet)
        {
            // Same flow as fpyjKP for service "fpjx". The request sub-package id equals the
            // service name, and the reply is parsed at an element named like its sub-package,
            // "fpjxreturn".
            MsgHelper msh = new MsgHelper();
            bool rtn = false;
            errorCode = "1";
            errorMessage = "";
            TransferSetting ts = new TransferSetting();
            DataSet dsRequest = ds;
            dsRet = null;
            try
            {
                GetRequestMsgFun fun;
                UpdateProgress.Begin();
                UpdateProgress.SetMessage("上传发票核销信息......");
                ts.requestServiceName = "fpjx";
                ts.requestSubPackageId = "fpjx";
                ts.responseServiceName = "fpjxreturn";
                ts.serviceIDType = ServiceIDType.fpjx;
                ts.responseNodeName = "fpjxreturn";
                ts.transferType = "a001";
                ts.value = dsRequest;
                ts.globalbusinessid = sbid;
                TransferSetting.transType = TransType.text;
                fun = new GetRequestMsgFun(GetfpRequest);
                msh = NetRequestFPKP(ts, fun);
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
                // Logged for every unpacked reply together with the batch id; the failure path
                // below logs again without it.
                LogService.WriteLog(LogType.SBSCSend, "[发票核销上传]批次：" + sbid + ",信息:" + errorMessage);
                if (msh.returnCode == "1")
                {
                    string responseXml = "";

                    responseXml = msh.contentsHT[ts.responseServiceName].ToString();
                    dsRet = GetResponseDS(responseXml, ts.responseNodeName);
                }
                if (msh.returnCode == "-2")
                    rtn = false;
                else
                    rtn = true;

            }
            catch (Exception ex)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = ex.Message;
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }
                LogService.WriteLog(LogType.SBSCSend, "[发票核销上传]信息:" + errorMessage);
                rtn = false;
            }
            finally
            {
                UpdateProgress.End();
            }
            return rtn;
        }

        #region 介质

        /// <summary>
        /// 介质 发票版张购领请求
        /// </summary>
        /// <returns></returns>
        public static bool fpkgMediaRequest()
        {
            // The file name joins "fpkg", the current NSRDZDAH and DateTime.Now.Ticks, so each
            // call produces a new ".syc" name. Transfer type "a002" makes GetfpRequest pack the
            // message for media, and the bytes are encrypted before saving.
            bool rst = false;
            string fileName = "fpkg" + EnterpriseInfo.CurrentNSRDZDAH.ToString() + "_" + System.DateTime.Now.Ticks + ".syc";
            byte[] bytes = null;
            TransferSetting ts = new TransferSetting();
            ts.requestServiceName = "fpkg";
            ts.requestSubPackageId = "fpkgxxReq";
            ts.responseServiceName = "fpkgreturn";
            ts.serviceIDType = ServiceIDType.fpkg;
            ts.responseNodeName = "kgfpmc";
            ts.transferType = "a002";
            try
            {
                bytes = GetfpRequest(ts);
                byte[] bytes2 = EncrpytBytes(bytes);
                IOSrvice.SaveFile(bytes2, fileName);
                rst = true;
            }
            catch (Exception)
            {
                // Any failure while building, encrypting or saving is reported in a message box
                // and as false; no error code is returned to the caller.
                MessageBox.Show("未能成功将数据保存到介质！", "发票管理", MessageBoxButtons.OK, MessageBoxIcon.Error);
                rst = false;
            }

            return rst;
        }

        /// <summary>
        /// 介质 发票回校返回
        /// </summary>
        /// <returns></returns>
        public static DataSet fphyMediaResponse()
        {
            // Reads the reply from the static table rather than from a file, parsing the
            // "fphyreturn" entry at node "FPHYJE". The result is null when the entry is missing or
            // does not parse.
            DataSet ds = null;
            if (table.ContainsKey("fphyreturn"))
            {
                ds = GetResponseDS(table["fphyreturn"].ToString(), "FPHYJE");
            }
            return ds;
        }

        /// <summary>
        /// 发票介质 发票验旧数据请求
        /// </summary>
        /// <param name="dsRequest">请求数据</param>
        /// <param name="errorCode">反馈错误编码</param>
        /// <param name="errorMessage">反馈错误信息</param>
        /// <returns></returns>
        public static bool fpyjMediaRequest(DataSet dsRequest, out string errorCode, out string errorMessage)
        {
            bool rtn = false;
            //filter读取文件
            string filter = "开票信息数据 (*.fpyj)|*.fpyj|所有文件 (*.*)|*.*";
            string defext = ".fpyj";
            // The name combines NSRDZDAH, JTKHID and a timestamp with second resolution; for
            // example, a call at 2:03:04 PM yields ..._yyyyMMdd140304.fpyj. Two calls within the
            // same second produce the same name.
            string fileName = EnterpriseInfo.CurrentNSRDZDAH.ToString() + "_" + EnterpriseInfo.JTKHID + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".fpyj";
            byte[] bytes = null;
            TransferSetting ts = new TransferSetting();
            ts.requestServiceName = "fpyj";
            ts.requestSubPackageId = "fpyjxxReq";
            ts.responseServiceName = "fpyjreturn";
            ts.serviceIDType = ServiceIDType.fpyj;
            ts.responseNodeName = "sbxx";
            // With "a002", GetfpRequest skips its empty global business id check for fpyj, so this
            // request builds without an id.
            ts.transferType = "a002";
            ts.value = dsRequest;
            try
            {
                bytes = GetfpRequest(ts);
                byte[] bytes2 = EncrpytBytes(bytes);
                // SaveFilebytes returns an int; -1 is treated as failure and any other value as
                // success, and the value itself becomes errorCode.
                int rst = IOSrvice.SaveFilebytes(bytes2, fileName, filter, defext);
                errorCode = rst.ToString();
                if (rst == -1)
                {
                    rtn = false;
                    errorMessage = "未能成功将数据保存到介质！";
                }
                else
                {
                    rtn = true;
                    errorMessage = "";
                }

            }
            catch (Exception)
            {
                MessageBox.Show("未能成功将数据保存到介质！", "发票管理", MessageBoxButtons.OK, MessageBoxIcon.Error);
                errorCode = "-1";
                errorMessage = "未能成功将数据保存到介质！";
                rtn = false;
            }

            return rtn;
        }

        /// <summary>
        /// 发票介质 发票验旧数据反馈
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static DataSet fpyjMediaResponse(out string errorCode, out string errorMessage)
        {
            // Codes returned: "0" when no file was chosen, "1" with a message for an empty file,
            // "1" with a DataSet on success, "-1" when the reply does not parse, or the server's
            // code from the unpacked reply.
            errorCode = "-1";
            errorMessage = "";
            DataSet ds = null;

            string filter = "开票信息数据 (*.fpyjr)|*.fpyjr|所有文件 (*.*)|*.*";
            string defext = ".fpyjr";
            string fileName = null;
            MsgHelper msh = null;
            byte[] bytes = IOSrvice.OpenFilebytes(out fileName, filter, defext);
            // Only an empty file name counts as a cancelled choice; a null name falls through to
            // the byte checks below.
            if (fileName == "")
            {
                errorCode = "0";
                return null;
            }
            if (bytes == null || bytes.Length <= 0)
            {
                // An empty file returns errorCode "1", the same code as success, so callers tell
                // the two cases apart by the null DataSet and the non-empty message.
                errorCode = "1";
                errorMessage = "文件为空，介质文件导入失败！";
                return ds;
            }
            byte[] bytes2 = DecrpytBytes(bytes);
            // After decryption the text is cleaned before unpacking: NUL characters become spaces,
            // every ":>>" is removed and the ends are trimmed. Without this, GetfpResponse and the
            // XML parser would see the extra characters.
            string resp = Encoding.GetEncoding(CHARSET).GetString(bytes2).Replace('\x0000', ' ').Replace(":>>", "").Trim();
            // The cleaned text is dumped to the same c:\ file name NetRequest uses for fpyjreturn,
            // so a media import overwrites the last network dump of that service.
            IOSrvice.WriteTextFile("c:\\\\rtnMsgfpyjreturn_js.xml", resp);
            //解包响应报文
            msh = GetfpResponse(resp);
            if (msh.returnCode == "1")//响应包成功
            {
                string nsrlyxx = "";
                // The sub-package and node names are hard-coded to match the response names
                // fpyjMediaRequest sets for its request.
                nsrlyxx = msh.contentsHT["fpyjreturn"].ToString();
                ds = GetResponseDS(nsrlyxx, "sbxx");
                if (ds != null)
                {
                    errorCode = "1";
                }
                else
                {
                    errorCode = "-1";
                    errorMessage = "由于反馈数据有问题，在处理反馈信息时遇到错误，请与技术支持联系！";
                }
            }
            else
            {
                LogService.WriteLog(LogType.Media, "[介质]发票信息:失败");
                errorCode = msh.returnCode;
                errorMessage = msh.returnMessage;
            }
            return ds;
        }


        #endregion

        /// <summary>
        /// 通用网络请求接口
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="settings"></param>
        /// <param name="serviceId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataSet publicNetRequest(out string errorCode, out string errorMessage, string[] settings, ServiceIDType serviceId, DataSet[] value)
        {
            // Generic network query driven by a five-entry settings array: [0] request service
            // name, [1] request sub-package id, [2] response service name, [3] progress message,
            // [4] response node name.
            DataSet ds = null;
            errorCode = "1";
            errorMessage = "";
            // A wrong array length returns null while errorCode stays "1", so callers recognise
            // this case by the null result together with the message.
            if (settings.Length != 5)
            {
                errorMessage = "网络同步公共请求参数错误";
                return null;
            }
            TransferSetting ts = new TransferSetting();
            try
            {
                UpdateProgress.Begin();
                UpdateProgress.SetMessage(settings[3]);
                ts.requestServiceName = settings[0];
                ts.requestSubPackageId = settings[1];
                ts.responseServiceName = settings[2];
                ts.serviceIDType = serviceId;
                ts.responseNodeName = settings[4];
                ts.transferType = "a001";
                ts.value = value;
                TransferSetting.transType = TransType.text;
                // Builds with GetfpRequest. If settings[0] is "fpyj" or "fpjx", its global
                // business id check applies, because this method sets no globalbusinessid.
                GetRequestMsgFun fun = new GetRequestMsgFun(GetfpRequest);
                ds = NetRequest(ts, fun);
            }
            catch (Exception)
            {
                if (ts.mshReturn == null)
                {
                    errorCode = "-1";
                    errorMessage = "企业端传输错误";
                }
                else
                {
                    errorCode = ts.mshReturn.returnCode;
                    errorMessage = ts.mshReturn.returnMessage;
                }

            }
            finally
            {
                UpdateProgress.End();
            }
            return ds;
        }


    }
}
