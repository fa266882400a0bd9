/*
 * Carries the names and helpers for one request/response exchange and, through static members,
 * decides which server address requests go to. URL picks the address from the static transType.
 * For Normal and Secure_SSL it reads a configured address. For Secure_CA it uses urls or an
 * address fetched from the server with GetUrl. GetUrl hand-builds a bbxxcx query package and posts
 * it, and GetSBDZ pulls the sbdz value out of the CDATA reply.
 */
using System;
using System.Text;

namespace PeldaLin.IEDP.ComManagement.Message
{
    public class TransferSetting
    {
        public ServiceIDType serviceIDType;

        public string requestServiceName = null;//请求报文的serviceName 

        public string responseServiceName = null;//应答报文的serviceName

        public string requestSubPackageId = null;//请求报文里包含的requestNode名(subPackageNode)

        public string responseNodeName = null;//应答报文的responseEntity名

        public string transferType = null;//paramTransfer或者entityTransfer
        
        public string globalbusinessid = string.Empty;//全局业务ID

        public MsgHelper msh = null;

        public BizMsgHelper bmh = null;

        public MsgHelper mshReturn = null;

        public object value = null;

        /// <summary>
        /// Static, so the choice applies to every instance and to every URL read in the process;
        /// defaults to Secure_CA.
        /// </summary>
        public static PeldaLin.IEDP.Net.TransType transType = Net.TransType.Secure_CA;//网络请求方式

        public static string url = null;

        /// <summary>
        /// When non-empty, used as the Secure_CA address, skipping the network lookup in GetUrl.
        /// </summary>
        public static string urls = null;

        private static bool isssl = false;

        /// <summary>
        /// Each read recomputes url for the three listed transport types, so a value written
        /// through the setter survives only when transType is none of them. With Secure_CA and
        /// empty urls, every read posts a fresh request, and the fetched address is not kept in
        /// urls. A failed lookup yields "".
        /// </summary>
        public static string URL
        {
            get
            {
                Net.NetParamSection networkParam = null;

                if (transType == Net.TransType.Secure_CA)
                {
                    if (!string.IsNullOrEmpty(urls)) url = urls;
                    else url = GetUrl();
                }

                if (transType == Net.TransType.Normal)
                {
                    networkParam = AppConfigService.ApplicationCfg.Instance.GetCustomSection<Net.NetParamSection>(Net.NetParamSection.SelfName);
                    url = networkParam.DataServer;
                }

                if (transType == Net.TransType.Secure_SSL)
                {
                    networkParam = AppConfigService.ApplicationCfg.Instance.GetCustomSection<Net.NetParamSection>(Net.NetParamSection.SelfName);
                    url = networkParam.SecurityDataServer;
                }
                return url;
            }
            set
            {
                url = value;
            }
        }

        public static bool SSL
        {
            get
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^https://", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (reg.IsMatch(URL)) isssl = true;
                else isssl = false;
                return isssl;
            }
        }

        /// <summary>
        /// Any failure in building, posting or parsing is swallowed and "" is returned, so callers
        /// see an empty address rather than an exception.
        /// </summary>
        private static string GetUrl()
        {
            string back = "";
            try
            {
                byte[] content = System.Text.Encoding.GetEncoding("gb2312").GetBytes(GetRequestMsg());
                back = GetSBDZ(Net.NetManager.NetPost(content, false)); 
            }
            catch
            {
               
            }
            return back;
        }

        private static string GetRequestMsg()
        {
            // Builds the request as literal text rather than through MsgHelper and boxMsg. The
            // body is a taxML document with the taxpayer file number, an empty nsrmc and the
            // product version, GZip-compressed into the content of one bbxxcx subpackage.
            string serviceId = "bbxxcx";
            string nsrdzdah = GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH.ToString();
            string nsrmc = "";
            string mqbbh = GlobalInfo.SysInfo.ProductVersion;

            string strContent="<?xml version=\"1.0\" encoding=\"gb2312\"?><taxML xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
            " version=\"SW-LN-2006\"><nsrdzdah>" + nsrdzdah + "</nsrdzdah><nsrmc>" + nsrmc + "</nsrmc><mqbbh>" + mqbbh + "</mqbbh></taxML>"; 

            strContent = Generic.Compression.CompressUtils.GZipCompress(strContent);

            // The envelope follows the layout boxMsg produces, including the ":>>" prefix, and
            // also sends the version as an IEDP_VERSION routerSession entry.
            string strRequest = ":>><?xml version=\"1.0\" encoding=\"gb2312\"?><tiripPackage xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" version=\"SW-LN-2006\">" +
                "<identity><serviceId>"+serviceId+"</serviceId><channelId>a001</channelId><nsrdzdah>"+nsrdzdah+"</nsrdzdah><password></password></identity><contentControl><zip><isZip>true</isZip><zipType>GZip</zipType></zip>" +
                "<encrypt><isEncrypt>false</isEncrypt></encrypt><code><isCode>true</isCode><codeType>Base64</codeType></code></contentControl><routerSession><paramList><name>IEDP_VERSION</name><value>" + mqbbh + "</value></paramList></routerSession>" +
                "<businessContent><subPackage><id>bbxxcx</id><content>" + strContent + "</content></subPackage></businessContent><returnState><returnCode/>" +
                "<returnMessage/></returnState></tiripPackage>";

            return strRequest;
        }

        private static string GetSBDZ(string xmlstr)
        {
            string url="";
            // An "ERROR" reply is raised as an exception with the reply as its message, which
            // GetUrl then turns into "".
            if (xmlstr.Length > 5 && xmlstr.Substring(0, 5).Equals("ERROR")) throw new Exception(xmlstr);

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlDocument resp = new System.Xml.XmlDocument();
            // With XmlResolver null, neither document resolves external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            resp.XmlResolver = null;
            doc.LoadXml(xmlstr);
            // The address is expected inside a CDATA section that is the first child of content.
            // If SelectSingleNode finds no content node, this line throws, and an empty content
            // element gives null.
            System.Xml.XmlNode content = doc.DocumentElement.SelectSingleNode("businessContent/subPackage/content").ChildNodes[0];

            if (content == null || content.NodeType != System.Xml.XmlNodeType.CDATA) throw new Exception();

            resp.LoadXml(content.Value);
            System.Xml.XmlNode bboutput = resp.DocumentElement.CloneNode(true);

            // Scans the children of the inner document's root and returns the text of the last one
            // named "sbdz", or "" if none is found. Example: CDATA holding <r><sbdz>X</sbdz></r>
            // yields "X".
            foreach (System.Xml.XmlNode node in bboutput.ChildNodes)
            {
                try
                {
                    if (node.Name.Equals("sbdz")) url = node.InnerText;
                }
                catch { }
            }
            return url;

        }
    }
}
