using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml;
using PeldaLin.IEDP.GlobalInfo;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.Net;
using PeldaLin.IEDP.IOService;
using PeldaLin.IEDP.Generic.Security.Cryptography;




namespace PeldaLin.IEDP.ComManagement.Message
{
	/// 业务数据转换工具
	public class BizMsgUtils
	{
		/// 将响应消息XML存到以serviceId为键的HashTable中
		/// 返回包
		/// HashTable
		public static Hashtable GetResponseMsgList(string msgXml)
		{
            // A null response shows a message dialog and returns null, so callers must check for
            // null before reading keys.
            if(msgXml!=null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, DTDs and external entities referenced by the response are
                // not fetched.
                xmlDoc.XmlResolver=null;
                // Removing "dat:" lets the unprefixed XPath below match the response elements. The
                // replace works on the raw text, so the same four characters are also dropped from
                // element text and attribute values.
                msgXml=msgXml.Replace("dat:","");
                xmlDoc.LoadXml(msgXml);
                
                Hashtable htResponse = new Hashtable();
                // Only direct children of the root are read. A child with nested elements is
                // stored as the concatenated text of all its descendants.
                XmlNodeList nodeList = xmlDoc.SelectNodes("/taxML/*");
                foreach (XmlNode node in nodeList)
                {
                    // Debug.WriteLine is compiled only into DEBUG builds.
                    System.Diagnostics.Debug.WriteLine(node.Name+"|"+node.InnerText);
                    // Hashtable.Add throws ArgumentException when two children share a name, so a
                    // response with a repeated element fails here rather than keeping one value.
                    htResponse.Add(node.Name,node.InnerText);
                }
                return htResponse;
            }
            else
            {
                MsgService.MessageDialog.Show(1090106);
                return null;
            }
		}

        
		private Hashtable _ht;
        private string _version;
        private NetParamSection netparam;


		private static int steps=1000;
		/// 构造函数
		public BizMsgUtils()
		{
            // Reads the NetParamSection custom section from application configuration each time an
            // instance is constructed.
            netparam=Singleton<ApplicationCfg>.Instance.GetCustomSection<NetParamSection>("NetParamSection");
            _ht = new Hashtable();
            // _version becomes the version attribute of every taxML root, except in
            // NB_BizMsgFpyjcSyc, which writes no attributes.
            this._version = "SW-LN-2006";
		}
		

		public string MStreamToString(MemoryStream stream)
		{
			byte[] byteQueryMsg =stream.ToArray();
			// The stream must hold gb2312 bytes; bytes in any other encoding decode to wrong
			// characters.
			String sMsg = Encoding.GetEncoding(CHARSET).GetString(byteQueryMsg);
			return sMsg;
		}

		//报文的头尾数据内容
		public static string ServiceIDMedia="SingleMultiSb";

		//报文内容默认时间
		public static string DefaultDate="1975-01-01 00:00:00";

		//table的节点名
		private const string TABLENAME="row";

		//使用的字符集
		private const string CHARSET="gb2312";



		/// 打包业务消息返回消息
		/// 头消息对象
		/// 业务消息对象
		/// 服务名
		public static string BoxMsgForNet(MsgHelper msh,BizMsgHelper bmh,ServiceIDType serviceId)
		{
			// Each call builds a new instance, so the constructor reads NetParamSection from
			// configuration on every message.
			BizMsgUtils mutl = new BizMsgUtils();
			string requestName = string.Empty;
			string bizMsgContent = string.Empty;
			MsgUtils msgUtils = new MsgUtils();
			MsgHelper mh = new MsgHelper();
			mh.channelId = "a001";
			mh.nsrdzdah = bmh.Nsrdzdah;
			mh.nsrsbh = bmh.Nsrsbh;
			mh.password = msh.password;
			mh.globalBusinessId=msh.globalBusinessId;

			//消息头消息实体
			paramListType header;
			// routerSession is sized from BizVal and filled in Hashtable enumeration order, which
			// is not insertion order. A null value in BizVal throws NullReferenceException at
			// ToString.
			paramListType[] routerSession = new paramListType[msh.BizVal.Count];
			int ii=0;
			foreach(DictionaryEntry dc in msh.BizVal)
			{
				header= new paramListType();
				header.name=dc.Key.ToString();
				header.value=dc.Value.ToString();
				routerSession[ii++]=header;
			}
			mh.routerSession = routerSession;
			subPackageType[] sub = new subPackageType[1];
			subPackageType st = new subPackageType();

			// A serviceId with no case here is still boxed, with an empty sub-package id, empty
			// content and mh.serviceId left at its default.
			switch (serviceId)
			{
				case ServiceIDType.kjywrxxcx:
					// kjywrxxcx sends its body under an empty sub-package id.
					requestName="";
					mh.serviceId="kjywrxxcx";
					bizMsgContent = mutl.BizMsgDjnsrxx(bmh);
					// Each case writes the business body to a fixed file on drive C with a _yw
					// suffix. In DEBUG builds the boxed envelope is written after boxMsg with a _js suffix.
					IOSrvice.WriteTextFile("c:\\\\kjywrxxcx.xml",bizMsgContent);
					break;
				case ServiceIDType.fpkg:
					mh.serviceId="fpkg";
					requestName="fpkgxxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpkgxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpkc:
					mh.serviceId="fpkc";
					requestName="fpkccxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpkccxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fphy:
					mh.serviceId="fphy";
					requestName="fphyxxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fphyxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpyj:
					mh.serviceId="fpyj";
					requestName="fpyjxxReq";
					bizMsgContent = mutl.BizMsgfpyjRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpzcdb:
					mh.serviceId="fpzcdb";
					requestName="fpzcdbReq";
					bizMsgContent = mutl.BizMsgfpzcdbRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpzcdbjs:
					mh.serviceId="fpzcdbjs";
					requestName="fpzcdbjsReq";
					bizMsgContent = mutl.BizMsgfpzcdbjsRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpzcdbjsReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fphdjs:
					mh.serviceId="fphdjs";
					requestName="fphdjsReq";
					bizMsgContent = mutl.BizMsgfphdjsRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fphdjsReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fphd:
					mh.serviceId="fphd";
					requestName="fphdReq";
					bizMsgContent = mutl.BizMsgfphdRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.sbhsc:
					mh.serviceId="sbhsc";
					requestName="sbhscRequest";
					bizMsgContent = mutl.BizMsgsbhscRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\sbhscRequest_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.zyhkpxxcx:
					mh.serviceId="zyhkpxxcx";
					requestName="zyhkpxxcxRequest";
					bizMsgContent = mutl.BizMsgzyhkpxxcxRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\zyhkpxxcxRequest_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpjx:
					mh.serviceId="fpjx";
					requestName="fpjxReq";
					bizMsgContent = mutl.BizMsgFpjxRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpjxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.yzxxcx:
					mh.serviceId="yzxxcx";
					requestName="yzxxcxReq";
					bizMsgContent = mutl.BizMsgYzxxcxRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\yzxxcxReq_yw.xml",bizMsgContent);
					break;
			}

			st.id=requestName;
			st.content=bizMsgContent;
			sub[0]=st;
			System.Diagnostics.Debug.WriteLine(bizMsgContent);
			paramListType[] paramList = new paramListType[1];
			paramListType signature = new paramListType();
			signature.name="signature";
			signature.value="";
			paramList[0]=signature;
			// 组装报文信息 
			mh.businessContent=sub;
			mh.returnCode ="";
			mh.returnMessage="";
			// boxMsg combines the header fields, router session and sub-packages into the envelope
			// string that is returned.
			string info=msgUtils.boxMsg(mh);
#if DEBUG
			switch (serviceId)
			{
				case ServiceIDType.kjywrxxcx:
					IOSrvice.WriteTextFile("c:\\\\kjywrxxcx_msg.xml",info);
					break;
				case ServiceIDType.fpkg:                 
					IOSrvice.WriteTextFile("c:\\\\fpkgxxReq_js.xml",info);
					break;
				case ServiceIDType.fpkc:
					IOSrvice.WriteTextFile("c:\\\\fpkccxReq_js.xml",info);
					break;
				case ServiceIDType.fphy:
					IOSrvice.WriteTextFile("c:\\\\fphyxxReq_js.xml",info);
					break;
				case ServiceIDType.fpyj:
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_js.xml",info);
					break;
				case ServiceIDType.zyhkpxxcx:
					IOSrvice.WriteTextFile("c:\\\\zyhkpxxcxReq_js.xml",info);
					break;
				case ServiceIDType.datasync:
					break;
			}
#endif
			return info;
		}

		/// 打包业务消息返回消息,信赖性能判断
		/// 头消息对象
		/// 业务消息对象
		/// 服务名
		public static string BoxMsgForMedia(MsgHelper msh,BizMsgHelper bmh,ServiceIDType serviceId)
		{
			
			BizMsgUtils mutl = new BizMsgUtils();
			string requestName = string.Empty;
			string bizMsgContent = string.Empty;
			MsgUtils msgUtils = new MsgUtils();
			MsgHelper mh = new MsgHelper();
			// Media messages use channel a002 and take taxpayer ids from the current enterprise.
			// BoxMsgForNet uses channel a001 and takes them from bmh.
			mh.channelId = "a002";
			mh.nsrdzdah = GlobalInfo.EnterpriseInfo.CurrentNSRDZDAH.ToString();
			mh.nsrsbh = GlobalInfo.EnterpriseInfo.CurrentNSRSBH;
			mh.password = msh.password;

			//消息头消息实体
			paramListType header;
			// Same router session rule as BoxMsgForNet: the order follows Hashtable enumeration,
			// and a null value throws.
			paramListType[] routerSession = new paramListType[msh.BizVal.Count];
			int ii=0;
			foreach(DictionaryEntry dc in msh.BizVal)
			{
				header= new paramListType();
				header.name=dc.Key.ToString();
				header.value=dc.Value.ToString();
				routerSession[ii++]=header;
			}
			mh.routerSession = routerSession;
			subPackageType[] sub = new subPackageType[1];
			subPackageType st = new subPackageType();

			switch (serviceId)
			{
				case ServiceIDType.fpkg:
					mh.serviceId="fpkg";
					requestName="fpkgxxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpkgxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpkc:
					mh.serviceId="fpkc";
					requestName="fpkccxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpkccxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fphy:
					mh.serviceId="fphy";
					requestName="fphyxxReq";
					bizMsgContent = mutl.BizMsgfpRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fphyxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fpyj:
					mh.serviceId="fpyj";
					requestName="fpyjxxReq";
					bizMsgContent = mutl.BizMsgfpyjRequest(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_yw.xml",bizMsgContent);
					break;
				case ServiceIDType.fptbResp: 
					mh.serviceId="fptbResp";//服务名称
					// fptbResp carries five sub-packages in a fixed order. Each is built from one
					// slot of the DataSet[] in bmh.Setting.value: client init from slot 0, kgfpmc
					// from slot 1, fphyje from slot 2, nsrfpkc from slot 3 and taxpayer data from
					// slot 4. The array must hold at least five DataSets, or a builder throws
					// IndexOutOfRangeException.
					sub = new subPackageType[5];//,因为该业务消息为多消息结构==5
					st = new subPackageType();
					st.id="fpclientinit";
					bizMsgContent=mutl.BizMsgFpClientInit(bmh);
					// A builder that returns null is sent as empty content.
					st.content=(bizMsgContent==null?"":bizMsgContent);
					IOSrvice.WriteTextFile("c:\\\\fpclientinit_yw.xml",bizMsgContent);
					sub[0]=st;
					st = new subPackageType();
					st.id = "fpkgxx";
					bizMsgContent=mutl.BizMsgFpkgCRtn(bmh);
					st.content=(bizMsgContent==null?"":bizMsgContent);
					IOSrvice.WriteTextFile("c:\\\\fpkgxx_yw.xml",bizMsgContent);
					sub[1]=st;
					st = new subPackageType();
					st.id="fphyxx";
					bizMsgContent=mutl.BizMsgFphyCRtn(bmh);
					st.content=(bizMsgContent==null?"":bizMsgContent);
					IOSrvice.WriteTextFile("c:\\\\fphyxx_yw.xml",bizMsgContent);
					sub[2]=st;
					st = new subPackageType();
					st.id="fpkcxx";
					bizMsgContent=mutl.BizMsgFpkcCRtnResp(bmh);
					st.content=(bizMsgContent==null?"":bizMsgContent);
					IOSrvice.WriteTextFile("c:\\\\fpkcxx_yw.xml",bizMsgContent);
					sub[3]=st;
					st = new subPackageType();
					st.id = "nsrjcxx";
					bizMsgContent=mutl.BizMsgNsrjcxxCRtn(bmh);
					st.content=(bizMsgContent==null?"":bizMsgContent);
					IOSrvice.WriteTextFile("c:\\\\nsrjcxx_yw.xml",bizMsgContent);
					sub[4]=st;
					break;
                case ServiceIDType.fpkccreturn:
					mh.serviceId="fpkccreturn";
					requestName="fpkccreturn";
					bizMsgContent = mutl.BizMsgFpkcCRtn(bmh);
					IOSrvice.WriteTextFile("c:\\\\fpkccreturn.xml",bizMsgContent);
					mh.returnCode="1"; 
					mh.returnMessage="生成成功！";
					break;
                case ServiceIDType.fpjx:
                    mh.serviceId = "fpjx";
                    requestName = "fpjxReq";
                    bizMsgContent = mutl.BizMsgFpjxRequest(bmh);
                    IOSrvice.WriteTextFile("c:\\\\fpjxReq_yw.xml", bizMsgContent);
                    break;
			}
			// Every service except fptbResp sends exactly one sub-package, at index 0. The guard
			// keeps slot 0 of the five fptbResp packages from being overwritten by the last
			// package built, which is still held in st.
			if (serviceId!= ServiceIDType.fptbResp)
			{
				st.id=requestName;
				st.content=bizMsgContent;
				sub[0]=st;
			}
			 
			paramListType[] paramList = new paramListType[1];
			paramListType signature = new paramListType();//签名信息
			signature.name="signature";
			signature.value="";
			paramList[0]=signature;
			// The signature parameter is attached only to the single sub-package. The five
			// fptbResp packages go out without a paramList.
			if (serviceId!= ServiceIDType.fptbResp)
			{
				st.paramList=paramList;
				sub[0]=st;
			}
			// 组装报文信息 
			mh.businessContent=sub;
			// Return code and message are cleared after the switch, so values set inside a case do
			// not survive. Only fptbResp, set just below, reaches boxMsg with a non-empty code.
			mh.returnCode ="";
			mh.returnMessage="";
			if (serviceId==ServiceIDType.fptbResp)
			{
				mh.returnCode="1";
				mh.returnMessage="反馈成功";
			}
			string info=msgUtils.boxMsg(mh);

#if DEBUG
			switch (serviceId)
			{
				case ServiceIDType.fpkg:                 
					IOSrvice.WriteTextFile("c:\\\\fpkgxxReq_js.xml",info);
					break;
				case ServiceIDType.fpkc:
					IOSrvice.WriteTextFile("c:\\\\fpkccxReq_js.xml",info);
					break;
				case ServiceIDType.fphy:
					IOSrvice.WriteTextFile("c:\\\\fphyxxReq_js.xml",info);
					break;
				case ServiceIDType.fpyj:
					IOSrvice.WriteTextFile("c:\\\\fpyjxxReq_js.xml",info);
					break;
			}
#endif
			return info;
		}

		private string BizMsgFpClientInit(BizMsgHelper bmh)
		{

			// Client init reads the first row of slot 0, and an empty table throws. The row's
			// Notes column is sent as the Note element.
			DataRow dr = ((DataSet[])bmh.Setting.value)[0].Tables[0].Rows[0];
			MemoryStream ms = new MemoryStream();
			
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			// Because the writer encodes as gb2312, the declaration names gb2312. The bytes are
			// decoded back with the same charset, so the returned string and its declaration
			// agree.
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ClientID",dr["ClientID"].ToString());
			xmlWriter.WriteElementString("ClientName",dr["ClientName"].ToString());
			xmlWriter.WriteElementString("IsValid",dr["IsValid"].ToString());
			xmlWriter.WriteElementString("Note",dr["Notes"].ToString());
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			// Flush moves buffered output into ms. ToArray still works after Close, because
			// MemoryStream.ToArray is allowed on a closed stream.
			xmlWriter.Flush();
			xmlWriter.Close();

			byte[] queryMsgList = ms.ToArray();	
			string queryMsgString
				= Encoding.GetEncoding(CHARSET).GetString(queryMsgList);
			return queryMsgString;
		}

		private string BizMsgFpc(BizMsgHelper bmh)
		{
			// ssqq, ssqz and rq all receive the same local date as a ten-character yyyy-MM-dd
			// string.
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", EnterpriseInfo.GetClientID());
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			// ToArray must follow Flush, or output still buffered in the writer is missing from
			// the bytes.
			byte[] nsrfpkcList = ms.ToArray();	
			xmlWriter.Close();
			string nsrfpkcString = Encoding.GetEncoding(CHARSET).GetString(nsrfpkcList);
			return nsrfpkcString;
		}

		private string BizMsgFpyjc(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", EnterpriseInfo.GetClientID());

			xmlWriter.WriteStartElement("fplist");
			DataTable dt = ((DataSet)bmh.Setting.value).Tables[0];
			int count = dt.Rows.Count;
			for (int i=0;i<count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("fpinfo");
				// Source columns carry a trailing 1 that the element names drop, for example
				// ysfpdm from ysfpdm1.
				xmlWriter.WriteElementString("ysfpdm",dr["ysfpdm1"].ToString());
				xmlWriter.WriteElementString("bzfpdm",dr["bzfpdm1"].ToString());
				xmlWriter.WriteElementString("fpdmkz",dr["fpdmkz1"].ToString());
				xmlWriter.WriteElementString("fphm",dr["fphm1"].ToString());
				xmlWriter.WriteElementString("zfbz",dr["zfbz1"].ToString());
				xmlWriter.WriteElementString("kprq",dr["kprq1"].ToString());
				xmlWriter.WriteElementString("kpje",dr["kpje1"].ToString());
				xmlWriter.WriteElementString("kpr",dr["kpr1"].ToString());

				// Payer and payee fields are grouped under fkf and skf here; BizMsgFpyjcSyc writes
				// them flat inside fpinfo.
				xmlWriter.WriteStartElement("fkf");
				xmlWriter.WriteElementString("fkfnsrsbh",dr["fkfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("fkfmc",dr["fkfmc1"].ToString());
				xmlWriter.WriteElementString("fkfdz",dr["fkfdz1"].ToString());
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement("skf");
				xmlWriter.WriteElementString("skfnsrsbh",dr["skfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("skfmc",dr["skfmc1"].ToString());
				xmlWriter.WriteElementString("skr",dr["skr1"].ToString());
				xmlWriter.WriteEndElement();

				// Each invoice gets one fpmxlist holding a single fpmxitem with an empty
				// extmxinfo. No detail lines are read from the row.
				xmlWriter.WriteStartElement("fpmxlist");
				xmlWriter.WriteStartElement("fpmxitem");
				xmlWriter.WriteElementString("extmxinfo","");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();	
			}
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		private string BizMsgFpyjcSyc(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", EnterpriseInfo.GetClientID());

			xmlWriter.WriteStartElement("fplist");
			DataTable dt = ((DataSet)bmh.Setting.value).Tables[0];
			int count = dt.Rows.Count;
			for (int i=0;i<count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("fpinfo");
				// Unlike BizMsgFpyjc, each fpinfo also carries the invoice type, void reason and
				// the two fphy codes, all taken from upper-case 1-suffixed columns.
				xmlWriter.WriteElementString("fpzl_dm",dr["FPZL_DM1"].ToString());
				xmlWriter.WriteElementString("zfyy",dr["ZFYY1"].ToString());
				xmlWriter.WriteElementString("fphy_dm",dr["FPHY_DM1"].ToString());
				xmlWriter.WriteElementString("fphymx_dm",dr["FPHYMX_DM1"].ToString());
				xmlWriter.WriteElementString("ysfpdm",dr["ysfpdm1"].ToString());
				xmlWriter.WriteElementString("bzfpdm",dr["bzfpdm1"].ToString());
				xmlWriter.WriteElementString("fpdmkz",dr["fpdmkz1"].ToString());
				xmlWriter.WriteElementString("fphm",dr["fphm1"].ToString());
				xmlWriter.WriteElementString("zfbz",dr["zfbz1"].ToString());
				xmlWriter.WriteElementString("kprq",dr["kprq1"].ToString());
				xmlWriter.WriteElementString("kpje",dr["kpje1"].ToString());
				xmlWriter.WriteElementString("kpr",dr["kpr1"].ToString());
				xmlWriter.WriteElementString("fkfnsrsbh",dr["fkfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("fkfmc",dr["fkfmc1"].ToString());
				xmlWriter.WriteElementString("fkfdz",dr["fkfdz1"].ToString());
				xmlWriter.WriteElementString("skfnsrsbh",dr["skfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("skfmc",dr["skfmc1"].ToString());
				xmlWriter.WriteElementString("skr",dr["skr1"].ToString());
				xmlWriter.WriteEndElement();	
			}
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		private string NB_BizMsgFpyjcSyc(BizMsgHelper bmh)
		{
			// With no data this builder returns null, not the empty string the public request
			// builders return.
			if(bmh.Setting.value==null)return null;
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			// The root here carries no name, cnName or version attribute, unlike the other
			// builders.
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", EnterpriseInfo.GetClientID());

			// Setting.value must be a DataSet[] of at least three entries: invoices in slot 0,
			// detail lines in slot 1 and titles in slot 2.
			DataSet[] dsFpList = (DataSet[])bmh.Setting.value;
			DataTable dtFp = dsFpList[0].Tables[0];
			DataTable dtFpmx = dsFpList[1].Tables[0];
			DataTable dtFptitle = dsFpList[2].Tables[0];
			DataRow dr = null;

			xmlWriter.WriteStartElement("fplist");
			int count = dtFp.Rows.Count;
			for (int i=0;i<count;i++)
			{
				dr=dtFp.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("id",dr["id"].ToString());
				xmlWriter.WriteElementString("ysfpdm",dr["ysfpdm1"].ToString());
				xmlWriter.WriteElementString("bzfpdm",dr["bzfpdm1"].ToString());
				xmlWriter.WriteElementString("fpdmkz",dr["fpdmkz1"].ToString());
				xmlWriter.WriteElementString("fphm",dr["fphm1"].ToString());
				xmlWriter.WriteElementString("zfbz",dr["zfbz1"].ToString());
				xmlWriter.WriteElementString("kprq",dr["kprq1"].ToString());
				xmlWriter.WriteElementString("kpje",dr["kpje1"].ToString());
				xmlWriter.WriteElementString("kpr",dr["kpr1"].ToString());
				xmlWriter.WriteElementString("bz",dr["bz1"].ToString());
				xmlWriter.WriteElementString("fpzl_dm",dr["FPZL_DM1"].ToString());
				xmlWriter.WriteElementString("zfyy",dr["ZFYY1"].ToString());
				xmlWriter.WriteElementString("fphy_dm",dr["FPHY_DM1"].ToString());
				xmlWriter.WriteElementString("fphymx_dm",dr["FPHYMX_DM1"].ToString());
				xmlWriter.WriteElementString("zfrq",dr["zfrq1"].ToString());
				xmlWriter.WriteElementString("scbz",dr["scbz1"].ToString());
				xmlWriter.WriteElementString("scsj",dr["scsj1"].ToString());
				xmlWriter.WriteElementString("sbyy",dr["sbyy1"].ToString());
				xmlWriter.WriteElementString("fphymx_mc",dr["fphymx_mc1"].ToString());
				xmlWriter.WriteElementString("fphymx_kjmc",dr["fphymx_kjmc1"].ToString());
				xmlWriter.WriteElementString("czbz",dr["czbz1"].ToString());
				xmlWriter.WriteElementString("czyy",dr["czyy1"].ToString());
				xmlWriter.WriteElementString("fkfnsrsbh",dr["fkfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("fkfmc",dr["fkfmc1"].ToString());
				xmlWriter.WriteElementString("fkfdz",dr["fkfdz1"].ToString());
				xmlWriter.WriteElementString("skfnsrsbh",dr["skfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("skfmc",dr["skfmc1"].ToString());
				xmlWriter.WriteElementString("skr",dr["skr1"].ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("fpmxlist");
			int mxCount = dtFpmx.Rows.Count;
			for (int i=0;i<mxCount;i++)
			{
				DataRow row=dtFpmx.Rows[i];
				xmlWriter.WriteStartElement("fpmxitem");
				// Detail values are trimmed; the invoice values written above are sent untrimmed.
				xmlWriter.WriteElementString("id",row["id"].ToString().Trim());
				xmlWriter.WriteElementString("kpid",row["kpid"].ToString().Trim());
				xmlWriter.WriteElementString("xm",row["xm"].ToString().Trim());
				xmlWriter.WriteElementString("dw",row["dw"].ToString().Trim());
				xmlWriter.WriteElementString("sl",row["sl"].ToString().Trim());
				xmlWriter.WriteElementString("dj",row["dj"].ToString().Trim());
				xmlWriter.WriteElementString("je",row["je"].ToString().Trim());
				xmlWriter.WriteElementString("dd",row["dd"].ToString().Trim());
				xmlWriter.WriteElementString("ld",row["ld"].ToString().Trim());
				xmlWriter.WriteElementString("ts",row["ts"].ToString().Trim());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("fptitle");
			int titleCount = dtFptitle.Rows.Count;
			for (int i=0;i<titleCount;i++)
			{
				DataRow row=dtFptitle.Rows[i];
				// Title rows are written as fpmxitem elements inside fptitle, the same element
				// name the detail list uses.
				xmlWriter.WriteStartElement("fpmxitem");
				xmlWriter.WriteElementString("id",row["id"].ToString().Trim());
				xmlWriter.WriteElementString("kpid",row["kpid"].ToString().Trim());
				xmlWriter.WriteElementString("fkfmc",row["fkfmc"].ToString().Trim());
				xmlWriter.WriteElementString("fkfs",row["fkfs"].ToString().Trim());
				// The title table is read as four fixed columns (id, kpid, fkfmc, fkfs) followed
				// by qt1..qtN. Starting j at 1 with the bound Length-3 writes exactly qt1..qtN.
				// With eight columns, Length-3 is 5, so qt1 to qt4 are written. The count holds
				// only while there are exactly four non-qt columns.
				for (int j=1;j<row.ItemArray.Length-3;j++)
				{
					xmlWriter.WriteElementString("qt"+j,row["qt"+j].ToString().Trim());
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			xmlWriter.Close();


			return returnstr;
		}

		private string BizMsgFpkgCRtn(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", invoice.selectClientID);

			xmlWriter.WriteStartElement("kgfpmc");
			// kgfpmc rows come from slot 1 of the DataSet[]. An empty table yields an empty kgfpmc
			// element, not an error.
			DataTable dt = ((DataSet[])bmh.Setting.value)[1].Tables[0];
			for (int i=0;i<dt.Rows.Count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("fpzl_dm",dr["fpzl_dm"].ToString());
				xmlWriter.WriteElementString("fpzl_mc",dr["fpzl_mc"].ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			return returnstr;
		}

		private string BizMsgFpkcCRtn(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", invoice.selectClientID);
			xmlWriter.WriteElementString("new_version", SysInfo.VersionNo);

			xmlWriter.WriteStartElement("nsrfpkc");
			// This variant takes a single DataSet, as passed for fpkccreturn. The fptbResp variant
			// below reads the same columns from slot 3 of a DataSet[]. Passing the other shape
			// throws InvalidCastException.
			DataTable dt = ((DataSet)bmh.Setting.value).Tables[0];
			for (int i=0;i<dt.Rows.Count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("ID",dr["ID"].ToString());
				xmlWriter.WriteElementString("NSRDZDAH",dr["NSRDZDAH"].ToString());
				xmlWriter.WriteElementString("NSRSBH",dr["NSRSBH"].ToString());
				xmlWriter.WriteElementString("FPZL_DM",dr["FPZL_DM"].ToString());
				xmlWriter.WriteElementString("FP_DM",dr["FP_DM"].ToString());
				xmlWriter.WriteElementString("FS",dr["FS"].ToString());
				xmlWriter.WriteElementString("FPQH",dr["FPQH"].ToString());
				xmlWriter.WriteElementString("FPZH",dr["FPZH"].ToString());
				xmlWriter.WriteElementString("FP_KCZT_DM",dr["FP_KCZT_DM"].ToString());
				xmlWriter.WriteElementString("RKRQ",dr["RKRQ"].ToString());
				xmlWriter.WriteElementString("SWJG_DM",dr["SWJG_DM"].ToString());
				xmlWriter.WriteElementString("SWJG_MC",dr["SWJG_MC"].ToString());
				xmlWriter.WriteElementString("SYSL",dr["SYSL"].ToString());
				xmlWriter.WriteElementString("YJQX",dr["yjqx"].ToString());
				xmlWriter.WriteElementString("ClientID",dr["ClientID"].ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			return returnstr;
		}

		private string BizMsgFphyCRtn(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", invoice.selectClientID);

			xmlWriter.WriteStartElement("fphyje");
			// fphyje rows come from slot 2. Only FPZLDM is trimmed; the other columns are sent as
			// stored.
			DataTable dt = ((DataSet[])bmh.Setting.value)[2].Tables[0];
			for (int i=0;i<dt.Rows.Count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("NSRSBH",dr["NSRSBH"].ToString());
				xmlWriter.WriteElementString("NSRMC",dr["NSRMC"].ToString());
				xmlWriter.WriteElementString("KKFPHYDM",dr["KKFPHYDM"].ToString());
				xmlWriter.WriteElementString("KKFPHYMC",dr["KKFPHYMC"].ToString());
				xmlWriter.WriteElementString("KKFPHYMXDM",dr["KKFPHYMXDM"].ToString());
				xmlWriter.WriteElementString("KKFPHYMXMC",dr["KKFPHYMXMC"].ToString());
				xmlWriter.WriteElementString("ZDKKJE",dr["ZDKKJE"].ToString());
				xmlWriter.WriteElementString("SCQX",dr["SCQX"].ToString());
				xmlWriter.WriteElementString("FPZLDM",dr["FPZLDM"].ToString().Trim());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			return returnstr;
		}

		private string BizMsgNsrjcxxCRtn(BizMsgHelper bmh)
		{
			// Taxpayer data is the first row of slot 4. An empty table throws
			// IndexOutOfRangeException.
			DataRow dr = ((DataSet[])bmh.Setting.value)[4].Tables[0].Rows[0];
			CryptoUtils cryptoUtils = new CryptoUtils();
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			// Element names differ from the column names, for example scjydz from DZ, dhhm from
			// LXDH and swdjblx_dm from KJYWRLX_DM.
			xmlWriter.WriteElementString("scjydz",dr["DZ"].ToString());
			xmlWriter.WriteElementString("scjyd_yb",dr["YZBM"].ToString());
			xmlWriter.WriteElementString("dhhm",dr["LXDH"].ToString());
			xmlWriter.WriteElementString("cwfzrmc",dr["CWFZRXM"].ToString());
			xmlWriter.WriteElementString("swdjblx_dm",dr["KJYWRLX_DM"].ToString());
			xmlWriter.WriteElementString("hy_dm",dr["hy_dm"].ToString());
			xmlWriter.WriteElementString("hy_mc",dr["HYMC"].ToString());
			xmlWriter.WriteElementString("djzclx_dm",dr["JJLX_DM"].ToString());
			xmlWriter.WriteElementString("djzclx_mc",dr["JJLXMC"].ToString());
			// fddbrmc, djrq, nsrzt_dm and nsrpwd are always written as empty elements, whatever
			// the row holds.
			xmlWriter.WriteElementString("fddbrmc",string.Empty);
			xmlWriter.WriteElementString("yh_mc",dr["KHYH"].ToString());
			xmlWriter.WriteElementString("yhzh",dr["yhzh"].ToString());
			xmlWriter.WriteElementString("swjg_dm",dr["ZGSWJG_DM"].ToString());
			xmlWriter.WriteElementString("swjg_mc",dr["ZGSWJGMC"].ToString());
			xmlWriter.WriteElementString("djrq",string.Empty);
			xmlWriter.WriteElementString("nsrzt_dm",string.Empty);
			xmlWriter.WriteElementString("nsrpwd",string.Empty);
			xmlWriter.WriteElementString("zj_hm",dr["SWDJZHM"].ToString());
			// The credit column goes through DecryptRC2 before it is written, so the message
			// carries the decrypted text, not the stored value.
			xmlWriter.WriteElementString("credit",cryptoUtils.DecryptRC2(dr["credit"].ToString()));
			// dr["nsrbm"] throws ArgumentException when the table has no such column. The lookup
			// runs before the writer opens the element, so the catch leaves no partial element and
			// nsrbm is simply omitted.
			try
			{
				xmlWriter.WriteElementString("nsrbm",dr["nsrbm"].ToString());
			}
			catch
			{
			}
			xmlWriter.WriteElementString("kjywrlx_mc",dr["kjywrlx_mc"].ToString());
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			xmlWriter.Close();

			byte[] buffer = ms.ToArray();	
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			return returnstr;
		}

		private string BizMsgFpkcCRtnResp(BizMsgHelper bmh)
		{
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("ssqq",queryTime);
			xmlWriter.WriteElementString("ssqz",queryTime);
			xmlWriter.WriteElementString("rq",queryTime);
			xmlWriter.WriteElementString("clientid", invoice.selectClientID);
			xmlWriter.WriteElementString("new_version", SysInfo.VersionNo);

			xmlWriter.WriteStartElement("nsrfpkc");
			// Same item layout as BizMsgFpkcCRtn, but the rows come from slot 3 of the fptbResp
			// DataSet[].
			DataTable dt = ((DataSet[])bmh.Setting.value)[3].Tables[0];
			for (int i=0;i<dt.Rows.Count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("ID",dr["ID"].ToString());
				xmlWriter.WriteElementString("NSRDZDAH",dr["NSRDZDAH"].ToString());
				xmlWriter.WriteElementString("NSRSBH",dr["NSRSBH"].ToString());
				xmlWriter.WriteElementString("FPZL_DM",dr["FPZL_DM"].ToString());
				xmlWriter.WriteElementString("FP_DM",dr["FP_DM"].ToString());
				xmlWriter.WriteElementString("FS",dr["FS"].ToString());
				xmlWriter.WriteElementString("FPQH",dr["FPQH"].ToString());
				xmlWriter.WriteElementString("FPZH",dr["FPZH"].ToString());
				xmlWriter.WriteElementString("FP_KCZT_DM",dr["FP_KCZT_DM"].ToString());
				xmlWriter.WriteElementString("RKRQ",dr["RKRQ"].ToString());
				xmlWriter.WriteElementString("SWJG_DM",dr["SWJG_DM"].ToString());
				xmlWriter.WriteElementString("SWJG_MC",dr["SWJG_MC"].ToString());
				xmlWriter.WriteElementString("SYSL",dr["SYSL"].ToString());
				xmlWriter.WriteElementString("YJQX",dr["yjqx"].ToString());
				xmlWriter.WriteElementString("ClientID",dr["ClientID"].ToString());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();				

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);
			return returnstr;
		}

		/// 将XML字符串转换为DataSet
		/// XML数据
		/// 转换失败时返回null
		public static  DataSet ConvertXMLToDataSet(string xmlData)
		{     
			XmlTextReader xmlReader=null;
			try 
			{
				DataSet dt= new DataSet();
				StringReader stream = null;
				// A null xmlData makes the StringReader constructor throw. That exception is
				// caught and returned as null, the same as any parse failure.
				stream = new StringReader(xmlData);
				xmlReader= new XmlTextReader(stream);
				xmlReader.XmlResolver=null;
				// ReadXml infers the table structure from the elements. Repeated sibling elements
				// become rows of one table, and nested repeated elements become related tables.
				dt.ReadXml(xmlReader);
				return dt ;
			}
			catch
			{
				return null ;
			}
			finally
			{
				// The reader is closed whether parsing succeeded or failed.
				if(xmlReader!=null)xmlReader.Close();
			}

		}


		#region 报文打包
		/// 报文打包(请求数据)
		/// 参数信息
		/// 外层打包的字节流
		public byte[] BoxBizMsgDjnsrxx(BizMsgHelper msgh)
		{
			string xsttype="http://www.w3.org/2001/XMLSchema-instance";
			String requestServiceName ="djnsrxxRequest"; //服务名称
			String clswjg =msgh.Clswjg;
			String nsrmc  =msgh.Nsrmc;
			String nsrdzdah=msgh.Nsrdzdah;

			MemoryStream ms = new MemoryStream();
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));
			xmlWriter.WriteStartDocument(); //文件开始

			xmlWriter.WriteStartElement("taxML"); //根节点开始
            // Writing xmlns:xsi as an attribute declares the XML Schema instance namespace on the
            // root.
            xmlWriter.WriteAttributeString("xmlns:xsi", xsttype);
			xmlWriter.WriteAttributeString("name",requestServiceName); //属性开始
			xmlWriter.WriteAttributeString("version",this._version); //属性开始	

            xmlWriter.WriteElementString("nsrdzdah", nsrdzdah);
            xmlWriter.WriteElementString("nsrmc", nsrmc);
            xmlWriter.WriteElementString("slswjg", clswjg); 
            // WriteEndDocument closes the still-open taxML element, so no explicit WriteEndElement
            // is needed.
            xmlWriter.WriteEndDocument();

			// Closing the writer also closes ms. ToArray below still returns the contents of the
			// closed MemoryStream.
			xmlWriter.Close(); //完成并关闭文件
			byte[] msgList = ms.ToArray();
			ms.Close();
			return msgList;

		}

        /// 报文打包(请求数据)
        /// 参数信息
        /// 外层打包的字符串流
        public string BizMsgDjnsrxx(BizMsgHelper bizMsgHelper)
        {
            // Returns the same document as a gb2312-decoded string, the form used as sub-package
            // content.
            byte[] byteSendMsg = BoxBizMsgDjnsrxx(bizMsgHelper);

            string message = Encoding.GetEncoding(CHARSET).GetString(byteSendMsg);
            return message;
        }

		
		
		/// 报文打包(发票请求)
		/// 参数信息
		/// 业务消息体
		public string BizMsgfpRequest(BizMsgHelper bmh)
		{
			string bizMessage=null;
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);
			if(EnterpriseInfo.IsJTKH=="Y")
			{
				// zyhid is sent only when IsJTKH is "Y", zero-padded to at least three digits. A
				// JTKHID of "7" becomes "007", while "1234" stays "1234". long.Parse throws
				// FormatException on an empty or non-numeric ID.
				long clientId=long.Parse(EnterpriseInfo.JTKHID);
				xmlWriter.WriteElementString("zyhid", clientId.ToString("000"));
			}
			
			xmlWriter.WriteEndElement();	
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			bizMessage = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return bizMessage;
		}

		/// 报文打包(发票请求)
		/// 参数信息
		/// 业务消息体
		public string BizMsgfpzcdbjsRequest(BizMsgHelper bmh)
		{
			string bizMessage=null;
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);
			// Unlike BizMsgfpRequest, the ID is parsed for every caller and sent without padding,
			// so "007" goes out as "7". An empty or non-numeric JTKHID throws FormatException.
			long clientId=long.Parse(EnterpriseInfo.JTKHID);
			xmlWriter.WriteElementString("clientid", clientId.ToString());
			
			xmlWriter.WriteEndElement();	
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			bizMessage = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return bizMessage;
		}

		/// 报文打包(发票缓单交付请求)
		/// 参数信息
		/// 业务消息体
		public string BizMsgfphdjsRequest(BizMsgHelper bmh)
		{
			string bizMessage=null;
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();
			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);
			
			xmlWriter.WriteEndElement();	
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();	
			xmlWriter.Close();
			bizMessage = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return bizMessage;
		}

		public string BizMsgfpyjRequest(BizMsgHelper bmh)
		{
			// A null Setting.value returns an empty body instead of throwing, and BoxMsgForNet
			// still boxes and sends that empty content.
			if(bmh.Setting.value==null)return "";
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);

			xmlWriter.WriteStartElement("fplist");
			DataTable dt = ((DataSet)bmh.Setting.value).Tables[0];
			int count = dt.Rows.Count;
			for (int i=0;i<count;i++)
			{
				DataRow dr=dt.Rows[i];
				xmlWriter.WriteStartElement("fpinfo");
				xmlWriter.WriteElementString("ysfpdm",dr["ysfpdm1"].ToString());
				xmlWriter.WriteElementString("bzfpdm",dr["bzfpdm1"].ToString());
				xmlWriter.WriteElementString("fpdmkz",dr["fpdmkz1"].ToString());
				xmlWriter.WriteElementString("fphm",dr["fphm1"].ToString());
				xmlWriter.WriteElementString("zfbz",dr["zfbz1"].ToString());
				xmlWriter.WriteElementString("kprq",dr["kprq1"].ToString());
				xmlWriter.WriteElementString("kpje",dr["kpje1"].ToString());
				xmlWriter.WriteElementString("kpr",dr["kpr1"].ToString());
				xmlWriter.WriteElementString("bz",dr["bz1"].ToString());

				xmlWriter.WriteElementString("fkfnsrsbh",dr["fkfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("fkfmc",dr["fkfmc1"].ToString());
				xmlWriter.WriteElementString("fkfdz",dr["fkfdz1"].ToString());
				xmlWriter.WriteElementString("skfnsrsbh",dr["skfnsrsbh1"].ToString());
				xmlWriter.WriteElementString("skfmc",dr["skfmc1"].ToString());
				xmlWriter.WriteElementString("skr",dr["skr1"].ToString());

				xmlWriter.WriteElementString("fphy_dm",dr["fphy_dm1"].ToString());
				// kjxm_dm is filled from fphymx_dm1 and kpxm from xm1; these element names do not
				// follow the column names.
				xmlWriter.WriteElementString("kjxm_dm",dr["fphymx_dm1"].ToString());
				xmlWriter.WriteElementString("kpxm",dr["xm1"].ToString());
				// The per-row clientid is padded with D3, the same three-digit form
				// BizMsgfpRequest uses for zyhid, so 5 becomes "005". An empty or non-numeric cell
				// throws FormatException.
				xmlWriter.WriteElementString("zyhid",Convert.ToInt32(dr["clientid"].ToString()).ToString("D3"));
				xmlWriter.WriteEndElement();	
			}
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		public string BizMsgfpzcdbRequest(BizMsgHelper bmh)
		{
			if(bmh.Setting.value==null)return "";
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq",queryTime);

			DataSet[] dsFpList = (DataSet[])bmh.Setting.value;
			xmlWriter.WriteStartElement("FPZCDB");
			DataTable dt = dsFpList[0].Tables[0];
			int count = dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				DataRow row = dt.Rows[i];
				xmlWriter.WriteStartElement("ITEM");
				xmlWriter.WriteElementString("NSRDZDAH", row["NSRDZDAH"].ToString().Trim());
				xmlWriter.WriteElementString("NSRSBH", row["NSRSBH"].ToString().Trim());
				xmlWriter.WriteElementString("FPZL_DM", row["FPZL_DM"].ToString().Trim());
				xmlWriter.WriteElementString("FP_DM", row["FP_DM"].ToString().Trim());
				xmlWriter.WriteElementString("FS", row["FS"].ToString().Trim());
				xmlWriter.WriteElementString("FPQH", row["FPQH"].ToString().Trim());
				xmlWriter.WriteElementString("FPZH", row["FPZH"].ToString().Trim());
				xmlWriter.WriteElementString("FP_KCZT_DM", row["FP_KCZT_DM"].ToString().Trim());
				xmlWriter.WriteElementString("RKRQ", row["RKRQ"].ToString().Trim());
				xmlWriter.WriteElementString("SWJG_DM", row["SWJG_DM"].ToString().Trim());
				xmlWriter.WriteElementString("SWJG_MC", row["SWJG_MC"].ToString().Trim());
				// A SYSL cell that is blank after trimming is replaced by the row's FS value.
				if (row["SYSL"].ToString().Trim() == "")
				{
					xmlWriter.WriteElementString("SYSL", row["FS"].ToString().Trim());
				}
				else
				{
					xmlWriter.WriteElementString("SYSL", row["SYSL"].ToString().Trim());
				}
				xmlWriter.WriteElementString("ClientID", row["ClientID"].ToString().Trim());
				xmlWriter.WriteElementString("YJQX", row["YJQX"].ToString().Trim());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		public string BizMsgFpjxRequest(BizMsgHelper bmh)
		{
			if (bmh.Setting.value == null)return "";
			string queryTime = System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq", queryTime);

			xmlWriter.WriteStartElement("fplist");
			DataTable dt = ((DataSet)bmh.Setting.value).Tables[0];
			int count = dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				DataRow row = dt.Rows[i];
				xmlWriter.WriteStartElement("fpinfo");
				xmlWriter.WriteElementString("fpzl_dm", row["FPZL_DM"].ToString().Trim());
				xmlWriter.WriteElementString("fpdm", row["FP_DM"].ToString().Trim());
				xmlWriter.WriteElementString("rq", row["RKRQ"].ToString().Trim());
				xmlWriter.WriteElementString("fs", row["FS"].ToString().Trim());
				xmlWriter.WriteElementString("fpqh", row["FPQH"].ToString().Trim());
				xmlWriter.WriteElementString("fpzh", row["FPZH"].ToString().Trim());
                //jx添加节点
                xmlWriter.WriteElementString("kprq", "");
                xmlWriter.WriteElementString("je", "0");

				xmlWriter.WriteElementString("swjg_dm", row["SWJG_DM"].ToString().Trim());
				// nsr_swjg_dm is filled from the SWJG_MC column.
				xmlWriter.WriteElementString("nsr_swjg_dm", row["SWJG_MC"].ToString().Trim());
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnStr = Encoding.GetEncoding(CHARSET).GetString(buffer);

			return returnStr;
		}

		public string BizMsgYzxxcxRequest(BizMsgHelper bmh)
		{
			if(bmh.Setting.value==null)return "";
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);	
			// Setting.value must be a string here; any other type throws InvalidCastException.
			string yzm=(string)bmh.Setting.value;
			xmlWriter.WriteElementString("yzm", yzm);	
			
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		public string BizMsgfphdRequest(BizMsgHelper bmh)
		{
			if(bmh.Setting.value==null)return "";
			string queryTime = System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name",bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrsbh", EnterpriseInfo.CurrentNSRSBH);
			xmlWriter.WriteElementString("nsrmc", EnterpriseInfo.CurrentKJYWRMC);
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			xmlWriter.WriteElementString("rq", queryTime);

			DataSet[] dsFpList = (DataSet[])bmh.Setting.value;
			xmlWriter.WriteStartElement("FPHD");
			DataTable dt = dsFpList[0].Tables[0];
			int count = dt.Rows.Count;
			for (int i = 0; i < count; i++)
			{
				DataRow row = dt.Rows[i];
				xmlWriter.WriteStartElement("ITEM");
				xmlWriter.WriteElementString("NSRDZDAH", row["NSRDZDAH"].ToString().Trim());
				xmlWriter.WriteElementString("NSRSBH", row["NSRSBH"].ToString().Trim());
				xmlWriter.WriteElementString("FPZL_DM", row["FPZL_DM"].ToString().Trim().Trim());
				xmlWriter.WriteElementString("FP_DM", row["FP_DM"].ToString().Trim());
				xmlWriter.WriteElementString("FS", row["FS"].ToString().Trim());
				xmlWriter.WriteElementString("FPQH", row["FPQH"].ToString().Trim());
				xmlWriter.WriteElementString("FPZH", row["FPZH"].ToString().Trim());
				xmlWriter.WriteElementString("FP_KCZT_DM", row["FP_KCZT_DM"].ToString().Trim());
				xmlWriter.WriteElementString("RKRQ", row["RKRQ"].ToString().Trim());
				xmlWriter.WriteElementString("SWJG_DM", row["SWJG_DM"].ToString().Trim());
				xmlWriter.WriteElementString("SWJG_MC", row["SWJG_MC"].ToString().Trim());
				if (row["SYSL"].ToString().Trim() == "")
				{
					xmlWriter.WriteElementString("SYSL", row["FS"].ToString().Trim());
				}
				else
				{
					xmlWriter.WriteElementString("SYSL", row["SYSL"].ToString().Trim());
				}
				xmlWriter.WriteElementString("ClientID", row["ClientID"].ToString().Trim());
				// YJQX is always sent empty for fphd, while fpzcdb sends the stored column.
				xmlWriter.WriteElementString("YJQX", "");

				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		public string BizMsgsbhscRequest(BizMsgHelper bmh)
		{
			if(bmh.Setting.value==null)return "";
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			// Here zyhid is JTKHID exactly as stored, with no parsing or padding.
			xmlWriter.WriteElementString("zyhid", EnterpriseInfo.JTKHID);
			DataSet dsFpList = (DataSet)bmh.Setting.value;
			xmlWriter.WriteStartElement("sbhxx");
			DataTable dt = dsFpList.Tables[0];
			int count = dt.Rows.Count;
			for (int i=0;i<count;i++)
			{
				DataRow row=dt.Rows[i];
				xmlWriter.WriteStartElement("item");
				xmlWriter.WriteElementString("made",row["DeviceMade"].ToString().Trim());
				xmlWriter.WriteElementString("serialid",row["DeviceserNo"].ToString().Trim());
				xmlWriter.WriteElementString("optioninfo",row["DeviceDescript"].ToString().Trim().Trim());
				xmlWriter.WriteEndElement();	
			}
			xmlWriter.WriteEndElement();	
			
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		public string BizMsgzyhkpxxcxRequest(BizMsgHelper bmh)
		{
			if(bmh.Setting.value==null)return "";
			string queryTime=System.DateTime.Now.ToString("yyyy-MM-dd");
			MemoryStream ms = new MemoryStream();

			System.Xml.XmlWriterSettings setting = new System.Xml.XmlWriterSettings();
			setting.CloseOutput = true;
			setting.Encoding = System.Text.Encoding.GetEncoding(CHARSET);
			setting.Indent = true;
			setting.IndentChars = "\t";
			setting.NewLineOnAttributes = true;
			XmlTextWriter xmlWriter 
				= new XmlTextWriter(ms, Encoding.GetEncoding(CHARSET));

			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("taxML");
			xmlWriter.WriteAttributeString("name", bmh.Setting.requestServiceName);
			xmlWriter.WriteAttributeString("cnName","");
			xmlWriter.WriteAttributeString("version",this._version);		
			xmlWriter.WriteElementString("nsrdzdah", EnterpriseInfo.CurrentNSRDZDAH.ToString());
			// Setting.value must be a string[] of at least three items, in this order: zyhid, rq_q
			// and rq_z. A shorter array throws IndexOutOfRangeException.
			string[] info=(string[])bmh.Setting.value;
			xmlWriter.WriteElementString("zyhid", info[0]);
			xmlWriter.WriteElementString("rq_q", info[1]);
			xmlWriter.WriteElementString("rq_z", info[2]);
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument(); 	
			xmlWriter.Flush();
			byte[] buffer = ms.ToArray();
			xmlWriter.Close();
			string returnstr = Encoding.GetEncoding(CHARSET).GetString(buffer);


			return returnstr;
		}

		#endregion

	}
}
