/*
 * Reads the content-control plug list from its configuration section. Every Control element
 * becomes one controlType in document order, with duplicates kept and a missing attribute left
 * null. GetControlPlugs returns the stored plugs as a new array, so callers cannot add to or
 * remove from the section's list.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace BasPostMeta
{
    /// <summary>
    /// Section of PeldaLin.System.Config listing the content-control plugs:
    /// &lt;Control id="zip" type="zip" implclass="OrgPackService:OrgPackService.GZipEncode"/&gt;
    /// </summary>
    public sealed class contentControlType : ConfigurationSection
    {
        private List<controlType> plugs = new List<controlType>();

        protected override void DeserializeSection(XmlReader reader)
        {
            while (reader.ReadToFollowing("Control"))
            {
                controlType ct = new controlType();
                ct.id = reader.GetAttribute("id");
                ct.type = reader.GetAttribute("type");
                ct.implclass = reader.GetAttribute("implclass");
                plugs.Add(ct);
            }
        }

        public controlType[] GetControlPlugs()
        {
            return plugs.ToArray();
        }
    }
}
