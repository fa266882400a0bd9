/*
 * Describes the system information section: system name, version and version memo, each a string
 * attribute read and written through the base indexer.
 */
using System;
using System.Configuration;

namespace PeldaLin.IEDP.AppSections
{
    public sealed class SystemInfoSection : ConfigurationSection
    {
        [ConfigurationProperty("SysName")]
        public string SysName
        {
            get
            {
                return (string)this["SysName"];
            }
            set
            {
                this["SysName"] = value;
            }
        }

        /// <summary>
        /// Version is kept as plain text; nothing here parses or compares it as a version number.
        /// </summary>
        [ConfigurationProperty("Version")]
        public string Version
        {
            get
            {
                return (string)this["Version"];
            }
            set
            {
                this["Version"] = value;
            }
        }

        [ConfigurationProperty("VersionMemo")]
        public string VersionMemo
        {
            get
            {
                return (string)this["VersionMemo"];
            }

            set
            {
                this["VersionMemo"] = value;
            }
        }
    }
}
