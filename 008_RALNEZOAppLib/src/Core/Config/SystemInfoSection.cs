/*
 * Holds the system name, release version and release note from a configuration section. Each
 * property reads and writes the base ConfigurationSection indexer under a key equal to its own
 * name, so the indexer key string and the ConfigurationProperty attribute name must stay the same.
 */
using System;
using System.Configuration;

namespace RALNEZO.AppLib.Core.Config
{
    /// <summary>
    /// 系统信息节点
    /// </summary>
    public sealed class SystemInfoSection : ConfigurationSection
    {
        /// <summary>
        /// 系统名称
        /// </summary>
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
        /// 发行版本号
        /// </summary>
        [ConfigurationProperty("Version")]
        public string Version
        {
            get
            {
                // The version is kept as a plain string, so no version format is checked here.
                return (string)this["Version"];
            }
            set
            {
                this["Version"] = value;
            }
        }
        /// <summary>
        /// 发行版本备注
        /// </summary>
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
