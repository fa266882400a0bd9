/*
 * Converts between MsgHelper and the tiripPackage XML text exchanged with the server. boxMsg
 * copies the helper's fields into a tiripPackageType tree and can GZip-compress and Base64-encode
 * each business subpackage. It then serializes the tree with XmlSerializer as gb2312 text and
 * prefixes strHead. unboxMsg goes the other way: it rejects empty input and passes "ERROR" replies
 * through as a returnMessage. Otherwise it deserializes strictly, aborting on any unknown element
 * or attribute, and fills a new MsgHelper, including hashtable views of the parameters and
 * decompressed subpackages.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

using PeldaLin.IEDP.Generic.Compression;


namespace PeldaLin.IEDP.ComManagement.Message
{
    /// <summary>
    /// 报文处理
    /// </summary>
    public class MsgUtils
    {

        /// <summary>
        /// Marker prepended to every boxed message. AddHeader(byte[]) copies exactly its first
        /// three bytes under Encoding.Default, so a shorter value would make that copy throw and a
        /// longer one would be cut.
        /// </summary>
        public string strHead = ":>>";

        /// <summary>
        /// 联机服务器最终地址
        /// </summary>
        private string _remoteuri = "https://203.0.113.10:7002/ieds/control";
        public string RemoteURI
        {
            get
            {
                return _remoteuri;
            }
            set
            {
                _remoteuri = value;
            }
        }

        /// <summary>
        /// 封包，把代码内MsgHelper类型的对象转换为字符串
        /// </summary>
        public string boxMsg(MsgHelper msg)
        {

            // The defaults given to iZ, zT, iE, eT, iC and cT below are overwritten straight away
            // by the helper's own values.
            string v = msg.version;
            string s = msg.serviceId;
            string c = msg.channelId;
            string nsrdzdah = msg.nsrdzdah;
            string globalBusinessId = msg.globalBusinessId;
            string password = msg.password;

            bool iZ = true;
            string zT = "GZip";
            iZ = msg.isZip;
            zT = msg.zipType;
            // zipType is forced to "GZip" whenever compression is on, since GZip is the only
            // compression this method applies.
            if (msg.isZip)
            {
                zT = "GZip";
            }
            bool iE = false;
            string eT = "";
            bool iC = true;
            string cT = "Base64";
            iE = msg.isEncrypt;
            eT = msg.encryptType;
            iC = msg.isCode;
            cT = msg.codeType;

            string rC = msg.returnCode;
            string rM = msg.returnMessage;

            XmlSerializer s1 = new XmlSerializer(typeof(tiripPackageType));



            tiripPackageType tiripPackage = new tiripPackageType();
            tiripPackage.version = v;

            identityType id = new identityType();
            id.serviceId = s;
            id.channelId = c;
            id.nsrdzdah = nsrdzdah;

            // Null and empty values are both left unset on the element rather than sent as empty
            // text.
            if (globalBusinessId != "" && globalBusinessId != null)
                id.globalBusinessId = globalBusinessId;

            if (password != "" && password != null)
                id.password = password;

            tiripPackage.identity = id;

            contentControlType cc = new contentControlType();

            zipType z = new zipType();
            z.isZip = iZ;
            // A null zipType passes this check, because null is not string.Empty, and is assigned
            // as null; only the empty string skips the assignment.
            if (zT != string.Empty)
                z.zipType1 = zT;


            encryptType e = new encryptType();
            e.isEncrypt = iE;
            if (eT != string.Empty)
                e.encryptType1 = eT;


            codeType c1 = new codeType();
            c1.isCode = iC;
            if (cT != string.Empty)
                c1.codeType1 = cT;

            cc.zip = z;
            cc.encrypt = e;
            cc.code = c1;

            tiripPackage.contentControl = cc;

            // Throws NullReferenceException if routerSession is null. Each pair is copied into a
            // new paramListType, so later replacing entries in the helper's array does not change
            // this package.
            paramListType[] pL = new paramListType[msg.routerSession.Length];

            for (int i = 0; i < pL.Length; i++)
            {
                paramListType p = new paramListType();
                p.name = msg.routerSession[i].name;
                p.value = msg.routerSession[i].value;
                pL[i] = p;
            }

            tiripPackage.routerSession = pL;

            subPackageType[] sP = new subPackageType[msg.businessContent.Length];
            for (int i = 0; i < sP.Length; i++)
            {
                subPackageType p = new subPackageType();
                p.id = msg.businessContent[i].id;
                string content = msg.businessContent[i].content;
                // The compression path turns the text into bytes with Encoding.Default,
                // GZip-compresses them, then Base64-encodes the result so it fits in XML text.
                // Example: "abc" becomes its default-encoding bytes, then a gzip block, then that
                // block's Base64 string. With isZip false the content is sent verbatim, while null
                // content makes GetBytes throw on the compression path.
                if (iZ)
                {
                    byte[] bs = Encoding.Default.GetBytes(content);
                    bs = CompressUtils.GZipCompress(bs);
                    content = Convert.ToBase64String(bs);
                }
                p.content = content;
                sP[i] = p;
            }
            tiripPackage.businessContent = sP;

            returnStateType rS = new returnStateType();
            rS.returnCode = rC;
            rS.returnMessage = rM;
            tiripPackage.returnState = rS;



            // Serializer
            MemoryStream stream = new MemoryStream();
            // The writer is created with gb2312 so the XML declaration names that encoding. The
            // bytes are then decoded with the same code page, so the returned string matches the
            // declared one.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.GetEncoding("gb2312"));
            s1.Serialize(writer, tiripPackage);
            byte[] buffers = stream.ToArray();
            string back = Encoding.GetEncoding("gb2312").GetString(buffers);
            stream.Close();
            writer.Close();

            // The string overload of AddHeader is the one used, so the result is ":>>" followed by
            // the XML text.
            return AddHeader(back);
        }

        /// <summary>
        /// 给传输的XML文件加上头，用于服务器绑定相关的SOAP扩展
        /// </summary>
        private byte[] AddHeader(byte[] orgBytes)
        {
            // Byte-level variant: builds a buffer three bytes longer than the input, puts the
            // header bytes first and the original bytes after them. For example, a 100-byte body
            // yields a 103-byte array.
            byte[] b = new byte[orgBytes.Length + 3];
            byte[] h = Encoding.Default.GetBytes(strHead);
            Array.ConstrainedCopy(h, 0, b, 0, 3);
            Array.ConstrainedCopy(orgBytes, 0, b, 3, orgBytes.Length);
            return b;
        }

        /// <summary>
        /// 给传输的XML文件加上头，用于服务器绑定相关的SOAP扩展
        /// </summary>
        private string AddHeader(string orgString)
        {
            return strHead + orgString;
        }


        public MsgHelper unboxMsg(string inStr)
        {
            if (inStr == "") throw new Exception("没有返回任何信息");
            // A null string gets past the empty check and fails here on Length. A reply starting
            // with "ERROR" is not XML; it comes back as returnMessage on an otherwise default
            // helper, so callers can inspect it without a parse failure.
            if (inStr.Length >= 5 && inStr.Substring(0, 5).Equals("ERROR"))
            {
                MsgHelper msgH = new MsgHelper();
                msgH.returnMessage = inStr;
                return msgH;
            }

            // The string is re-encoded as gb2312 bytes to match the encoding the packages declare.
            // Input must begin with the XML itself, because the ":>>" header that boxMsg adds is
            // not stripped here.
            Stream inStream = new MemoryStream(System.Text.Encoding.GetEncoding("gb2312").GetBytes(inStr));
            return unboxMsg(inStream);
        }

        public MsgHelper unboxMsg(Stream inStream)
        {

            MsgHelper mh = new MsgHelper();

            // Every failure inside this block is replaced by one generic exception whose message
            // does not carry the original cause. This covers a missing section such as
            // contentControl, duplicate hashtable keys and unknown XML.
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(tiripPackageType));
                // Both handlers throw, so the schema is enforced strictly: any element or
                // attribute that tiripPackageType does not map aborts deserialization.
                s.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
                s.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);


                tiripPackageType tiripPackage = (tiripPackageType)s.Deserialize(inStream);

                mh.version = tiripPackage.version;

                identityType id = new identityType();
                id = tiripPackage.identity;
                mh.serviceId = id.serviceId;
                mh.channelId = id.channelId;
                mh.globalBusinessId = id.globalBusinessId;
                mh.password = id.password;
                mh.nsrdzdah = id.nsrdzdah;

                contentControlType cc = new contentControlType();
                cc = tiripPackage.contentControl;
                // contentControl is read before businessContent because the received isZip decides
                // below whether subpackages are decompressed.
                mh.isZip = cc.zip.isZip;
                mh.zipType = cc.zip.zipType1;
                mh.isEncrypt = cc.encrypt.isEncrypt;
                mh.encryptType = cc.encrypt.encryptType1;
                mh.isCode = cc.code.isCode;
                mh.codeType = cc.code.codeType1;


                mh.routerSession = tiripPackage.routerSession;

                // A null routerSession throws here and becomes the generic parse error. An empty
                // one leaves BizVal as the helper's initial empty table.
                if (mh.routerSession.Length != 0)
                {
                    paramListType p = new paramListType();
                    paramListType[] pL = new paramListType[tiripPackage.routerSession.Length];
                    pL = tiripPackage.routerSession;
                    Hashtable ht = new Hashtable(pL.Length);
                    foreach (paramListType ptemp in pL)
                    {
                        //反馈文件名
                        if (ptemp.name.Equals("BBSJWJM"))
                        {
                            mh.BBSJWJM = ptemp.value;
                        }
                        ht.Add(ptemp.name, ptemp.value);
                    }

                    mh.BizVal = ht;
                }

                mh.businessContent = tiripPackage.businessContent;

                if (mh.businessContent.Length != 0)
                {

                    subPackageType p = new subPackageType();
                    subPackageType[] sP = new subPackageType[tiripPackage.businessContent.Length];
                    sP = tiripPackage.businessContent;

                    p = sP[0];

                    // content and contents keep the subpackage text as received; only contentsHT
                    // holds the decompressed form.
                    mh.content = p.content;

                    string[] contents = new string[sP.Length];

                    for (int i = 0; i < sP.Length; i++)
                    {
                        contents[i] = sP[i].content;
                    }

                    mh.contents = contents;

                    Hashtable ht = new Hashtable(sP.Length);
                    if (!mh.isZip)
                    {
                        for (int i = 0; i < sP.Length; i++)
                        {
                            ht.Add(sP[i].id, sP[i].content);
                        }
                    }
                    else
                    {
                        // Decompression is delegated to CompressUtils.GZipUnCompress on the
                        // received text, mirroring the compress-then-encode order used by boxMsg.
                        for (int i = 0; i < sP.Length; i++)
                        {
                            ht.Add(sP[i].id, CompressUtils.GZipUnCompress(sP[i].content));
                        }
                    }
                    mh.contentsHT = ht;
                }

                returnStateType rS = new returnStateType();
                rS = tiripPackage.returnState;

                mh.returnCode = rS.returnCode;
                mh.returnMessage = rS.returnMessage;
            }
            catch (Exception)
            {
                throw new Exception("解析反馈数据时遇到错误。");
            }

            return mh;

        }

        /// <summary>
        /// Logs the unknown element to the console and throws to stop deserialization; the outer
        /// catch in unboxMsg replaces this exception.
        /// </summary>
        private void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            Console.WriteLine("Unknown Node:" + e.Name + "\t" + e.Text);
            throw new Exception(e.Text);
        }

        /// <summary>
        /// Works like the node handler but for attributes, logging the attribute's name and value
        /// before throwing.
        /// </summary>
        private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            XmlAttribute attr = e.Attr;
            Console.WriteLine("Unknown attribute " + attr.Name + "='" + attr.Value + "'");
            throw new Exception();
        }

    }
}
