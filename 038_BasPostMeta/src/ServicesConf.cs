using System.Collections;
using System.Configuration;
using System.Xml;

namespace BasPostMeta
{
    /// <summary>
    /// Section of PeldaLin.System.Config mapping a service id to its content-control plug ids
    /// (in encoding order) and to the BO classes ("AssemblyName:TypeName") that build and read
    /// its sub-packages:
    /// &lt;Service id="WP01" controls="zip,code" boxclass="…" unboxclass="…"/&gt;
    /// </summary>
    public sealed class ServicesConf : ConfigurationSection
    {
        private Hashtable hash = new Hashtable();

        protected override void DeserializeSection(XmlReader reader)
        {
            while (reader.ReadToFollowing("Service"))
            {
                hash[reader.GetAttribute("id")] = new string[] {
                    reader.GetAttribute("controls"), reader.GetAttribute("boxclass"),
                    reader.GetAttribute("unboxclass") };
            }
        }

        public string[] GetControlSortIdsByService(string serviceid)
        {
            string[] desc = (string[])hash[serviceid];
            if (desc == null || string.IsNullOrEmpty(desc[0]))
                return new string[0];
            return desc[0].Split(',');
        }

        public string GetBoxClassByService(string serviceid)
        {
            string[] desc = (string[])hash[serviceid];
            return desc == null ? null : desc[1];
        }

        public string GetUnBoxClassByService(string serviceid)
        {
            string[] desc = (string[])hash[serviceid];
            return desc == null ? null : desc[2];
        }
    }
}
