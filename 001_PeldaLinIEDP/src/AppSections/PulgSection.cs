/*
 * Parses the section by hand into a table from Plug id to path, class name and arguments, which
 * the three lookup methods read by id.
 */
using System.Configuration;
using System.Xml;
using System.Collections;

namespace PeldaLin.IEDP.AppSections
{
    public sealed class PulgSection : ConfigurationSection
    {  
        /// <summary>
        /// Keyed by Plug id; a repeated id makes Hashtable.Add throw while the section loads.
        /// </summary>
        private Hashtable hash = new Hashtable();

        //重载配置节点的反序列化方法
        protected override void DeserializeSection(XmlReader reader)
        {
            // Skips ahead to the first Plug element; the loop then parses every later node that
            // has attributes, whatever its name.
            reader.ReadToFollowing("Plug");
            do
            {
                if (reader.HasAttributes)
                {
                    reader.MoveToFirstAttribute();
                    // Attributes are taken by position, not by name: first id, then path, class
                    // and arguments. With fewer than four, the reader stays on the last one,
                    // repeating its value.
                    string PlugId = reader.Value;
                    reader.MoveToNextAttribute();
                    string PlugPath = reader.Value;
                    reader.MoveToNextAttribute();
                    string PlugClass = reader.Value;
                    reader.MoveToNextAttribute();
                    string PlugArgs = reader.Value;
                    PlugDescript desc = new PlugDescript(PlugPath, PlugClass, PlugArgs);
                    hash.Add(PlugId, desc);
                }
            } while (reader.Read());
        }

        public string GetPulgPath(string moduleid)
        {
            // An unknown id gives null here, so reading the field throws NullReferenceException.
            PlugDescript desc = (PlugDescript)hash[moduleid];
            return desc.PlugPath;
        }

        public string GetPlugClassName(string moduleid)
        {
            PlugDescript desc = (PlugDescript)hash[moduleid];
            return desc.PlugClass;
        }

        public string GetPlugClassArgs(string moduleid)
        {
            PlugDescript desc = (PlugDescript)hash[moduleid];
            return desc.PlugArgs;
        }

        private class PlugDescript
        {
            public string PlugPath;
            public string PlugClass;
            public string PlugArgs;
            public PlugDescript(string PlugPath, string PlugClass, string PlugArgs)
            {
                this.PlugPath = PlugPath;
                this.PlugClass = PlugClass;
                this.PlugArgs = PlugArgs;
            }
        }
    }
}
