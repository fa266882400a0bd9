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

    /// <summary>
    /// One backup: its time and the path of the backup file. DATETIME is written only when
    /// DATETIMESpecified is set.
    /// </summary>
    public class BACKUPLOGDATABASELOG
    {
        public System.DateTime DATETIME { set; get; }

        [XmlIgnore]
        public bool DATETIMESpecified { set; get; }

        public string PATH { set; get; }
    }
}
