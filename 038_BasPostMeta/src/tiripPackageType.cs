using System.Collections;
using System.Xml.Serialization;

/*
 * The tiripPackage envelope exchanged with the tax bureau's server (namespace
 * http://www.chinatax.gov.cn/dataspec), with the members that OrgPackService and the
 * sub-package BOs use. Written for XmlSerializer.
 */
namespace BasPostMeta
{
    [XmlRoot("tiripPackage", Namespace = tiripPackageType.DataSpec)]
    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class tiripPackageType
    {
        public const string DataSpec = "http://www.chinatax.gov.cn/dataspec";

        [XmlAttribute]
        public string version;

        public identityType identity;

        [XmlArrayItem("paramList")]
        public paramListType[] routerSession;

        [XmlArrayItem("control")]
        public controlType[] contentControl;

        [XmlArrayItem("subPackage")]
        public subPackageType[] businessContent;

        public returnStateType returnState;
    }

    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class identityType
    {
        public string serviceId;
        public string password;
        public string channelId;
    }

    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class paramListType
    {
        public string name;
        public string value;
    }

    /// <summary>
    /// A content-control plug: the wire carries id and type; implclass
    /// ("Assembly:Type") comes from the contentControlType section.
    /// </summary>
    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class controlType
    {
        public string id;
        public string type;

        [XmlIgnore]
        public string implclass;
    }

    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class subPackageType
    {
        public int id;

        /// <summary>
        /// The business data before the content-control plugs run; content holds the result.
        /// </summary>
        [XmlIgnore]
        public object plaintext;

        public string content;

        [XmlElement("paramList")]
        public paramListType[] paramList;

        /// <summary>
        /// Appends the option parameters of a plug or BO to paramList.
        /// </summary>
        public void MakeParamsList(Hashtable paramslist)
        {
            ArrayList list = new ArrayList();
            if (paramList != null)
                list.AddRange(paramList);
            foreach (DictionaryEntry entry in paramslist)
            {
                paramListType p = new paramListType();
                p.name = entry.Key.ToString();
                p.value = entry.Value == null ? null : entry.Value.ToString();
                list.Add(p);
            }
            paramList = (paramListType[])list.ToArray(typeof(paramListType));
        }

        /// <summary>
        /// The paramList as name → value.
        /// </summary>
        public Hashtable GetOptionParams()
        {
            Hashtable opts = new Hashtable();
            if (paramList != null)
                foreach (paramListType p in paramList)
                    opts[p.name] = p.value;
            return opts;
        }
    }

    [XmlType(Namespace = tiripPackageType.DataSpec)]
    public class returnStateType
    {
        public string returnCode;
        public string returnMessage;
    }
}
