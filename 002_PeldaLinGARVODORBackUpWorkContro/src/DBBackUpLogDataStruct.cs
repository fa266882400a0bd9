using System.Xml.Serialization;

namespace PeldaLin.GARVODOR.BackUpWorkControl
{ 
    [XmlRootAttribute("BACKUPLOG", Namespace = "", IsNullable = false)]
    public class BACKUPLOG
    {
        [XmlElement("DATABASE")]
        public BACKUPLOGDATABASE DATABASE { set; get; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Access")]
    public class BACKUPLOGDATABASE
    {  
        /// <summary>
        /// Each entry is written as a repeated &lt;Access&gt; element directly under
        /// &lt;DATABASE&gt;, with no wrapping element.
        /// </summary>
        [XmlElement("Access")]
        public BACKUPLOGDATABASELOG[] ACCESS { set; get; }
    }
}
