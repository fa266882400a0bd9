/*
 * Builds the invoice request XML from a hashtable of header fields and a list of line items, then
 * appends the template code and its highest version number. GetXml stores the template code,
 * reversal data and CXH value in static fields, and XML reads them later. So XML called on its own
 * uses whatever the last GetXml call left there. Header and line item values are entity-escaped
 * for &, < and >, but keys are written as element names as they stand. The result is reparsed with
 * XmlDocument before it is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 报文辅助类
    /// </summary>
    public static class BizMsgUtil
    {
        /// <summary>
        /// Static state shared by every caller: GetXml sets it and XML reads it.
        /// </summary>
        private static string fpdmCZ = string.Empty;
        private static string fphmCZ = string.Empty;
        private static string czyy = string.Empty;
        private static string mbdm = string.Empty;
        private static string cxh = string.Empty;
        public static string GetXml(Hashtable _htb, string mb_dm, string _fpdmCZ, string _fphmCZ, string _czyy, string _cxh,FPBillType _type)
        {
        	//红冲,填充赋值 
            mbdm = mb_dm;
            fpdmCZ = _fpdmCZ;
            fphmCZ = _fphmCZ;
            czyy = _czyy;
            cxh = _cxh;
          
            
            string xml = XML(_htb,_type);
            return xml;
        }

        public static string XML(Hashtable htb, FPBillType type)
        {
            // Hashtable enumeration order is unspecified, so header elements come out in hash
            // order, not insertion order.
            IDictionaryEnumerator idt = htb.GetEnumerator();
            string xmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            xmlString += "<KJXX>";
            //遍历业务信息头，电子发票为主
            while (idt.MoveNext())
            {
                string key = idt.Key.ToString();

                if (!key.Equals("XMMXs"))
                {
                    string s = idt.Value.ToString();
                    
                  // For the CXH key the hashtable value is ignored and the cxh field stored by
                  // GetXml is written instead.
                  if(key.Equals("CXH"))
        				xmlString += "<" + key + ">" + cxh + "</" + key + ">";
                   else
                   {
                       // & is replaced first so the &lt; and &gt; entities made next are not
                       // escaped a second time.
                       if(s.IndexOf('&')!=-1) s = s.Replace("&","&amp;"); 
        		 	   if(s.IndexOf('<')!=-1) s = s.Replace("<","&lt;"); 
        			   if(s.IndexOf('>')!=-1) s = s.Replace(">","&gt;");
        			   // Example: "A<B&C" first becomes "A<B&amp;C", then "A&lt;B&amp;C"; the >
        			   // step leaves it unchanged.
        			   xmlString += "<" + key + ">" + s + "</" + key + ">";
                   }

                }
               
                    
                else
                {
                    //添加业务信息详情
                    xmlString += "<XMXX>";
                    // The XMXs value must be a List<Hashtable> or this cast throws. Each hashtable
                    // becomes one <item> whose child elements are named by its keys.
                    List<Hashtable> list = (List<Hashtable>)idt.Value;
                    for (int i = 0; i < list.Count; i++)
                    {
                        Hashtable xmMX = new Hashtable();
                        IDictionaryEnumerator temp = list[i].GetEnumerator();
                        xmlString += "<item>";
                        while (temp.MoveNext())
                        {
                            string s = temp.Value.ToString();
                            if(s.IndexOf('&')!=-1) s = s.Replace("&","&amp;"); 
            			    if(s.IndexOf('<')!=-1) s = s.Replace("<","&lt;"); 
            				if(s.IndexOf('>')!=-1) s = s.Replace(">","&gt;");
            				
                            xmlString += "<" + temp.Key + ">" + s + "</" + temp.Key + ">";
                        }
                        xmlString += "</item>";
                    }
                    xmlString += "</XMXX>";
                }
            }
            
            //红冲 冲账原因信息
            if(type == FPBillType.ChongZhang)
                        {
                        	xmlString +="<SFHZFP>Y</SFHZFP>";
            				xmlString +="<DYLZFPDM>" + fpdmCZ + "</DYLZFPDM>";
            			    xmlString +="<DYLZFPHM>" + fphmCZ + "</DYLZFPHM>";
            			    xmlString +="<KJHZYY>" + czyy.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "</KJHZYY>";
                        }
                        else
                           	xmlString +="<SFHZFP>N</SFHZFP>"; 
            
            
                        xmlString += "</KJXX>";
                        
                        //添加模版代码
                        System.Xml.XmlDocument document = new XmlDocument();
                        // Reparsing throws an XmlException if any key is not a valid element name.
                        document.LoadXml(xmlString);
                        XmlNode node = document.DocumentElement;
                        // XT_MBDM and XT_BBH are appended last in the root, and InnerText escapes
                        // their text.
                        XmlElement mbdmElem = document.CreateElement("XT_MBDM");
                        mbdmElem.InnerText = mbdm;
                        node.AppendChild(mbdmElem);
                        
                        //添加模版版本号
                        XmlElement bbh = document.CreateElement("XT_BBH");
                        bbh.InnerText =FPManage.GetMaxBBH(mbdm);
                        node.AppendChild(bbh);
                        
            
                        // OuterXml includes the declaration node loaded from the string above.
                        xmlString = document.OuterXml;
                        
                        
            return xmlString;
        }
    }
}
