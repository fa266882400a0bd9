/*
 * Describes the network settings section: data and security servers, channel credentials, update
 * server, proxy, authentication, timeout and FTP login, each one attribute read and written
 * through the base indexer with no conversion of its own. Unlike DataBaseSection.ConnectionString,
 * the password properties pass their text through unchanged. Every property has a public setter,
 * so ApplicationCfgBase.SetSection copies all of them by reflection into the section it saves.
 */
using System.Configuration;

namespace PeldaLin.IEDP.AppSections
{
    /// <summary>
    /// Not sealed, unlike the other sections; SetSection builds instances through the implicit
    /// public parameterless constructor.
    /// </summary>
    public class NetParamSection : ConfigurationSection
    {
        /// <summary>
        /// The attribute name matches the property name here, as for every property in this class,
        /// so the attribute names in the file can be read off the properties.
        /// </summary>
        [ConfigurationProperty("DataServer")]
        public string DataServer
        {
            get
            {
                return (string)this["DataServer"];
            }
            set
            {
                this["DataServer"] = value;
            }
        }

        [ConfigurationProperty("SecurityDataServer")]
        public string SecurityDataServer
        {
            get
            {
                return (string)this["SecurityDataServer"];
            }
            set
            {
                this["SecurityDataServer"] = value;
            }
        }

        /// <summary>
        /// ChanelID and ChanelPass keep this spelling as attribute names, and the file must use the
        /// same names.
        /// </summary>
        [ConfigurationProperty("ChanelID")]
        public string ChanelID
        {
            get
            {
                return (string)this["ChanelID"];
            }
            set
            {
                this["ChanelID"] = value;
            }
        }

        [ConfigurationProperty("ChanelPass")]
        public string ChanelPass
        {
            get
            {
                return (string)this["ChanelPass"];
            }
            set
            {
                this["ChanelPass"] = value;
            }
        }

        [ConfigurationProperty("Partial")]
        public string Partial
        {
            get
            {
                return (string)this["Partial"];
            }
            set
            {
                this["Partial"] = value;
            }
        }

        [ConfigurationProperty("UpdateServer")]
        public string UpdateServer
        {
            get
            {
                return (string)this["UpdateServer"];
            }
            set
            {
                this["UpdateServer"] = value;
            }
        }

        [ConfigurationProperty("ProxyEnable")]
        public bool ProxyEnable
        {
            // The file value must convert to Boolean, such as true or false.
            get
            {
                return (bool)this["ProxyEnable"];
            }

            set
            {
                this["ProxyEnable"] = value;
            }
        }

        /// <summary>
        /// When the file has no ProxyType attribute, the getter returns HTTP.
        /// </summary>
        [ConfigurationProperty("ProxyType", DefaultValue = "HTTP")]
        public string ProxyType
        {
            get
            {
                return (string)this["ProxyType"];
            }
            set
            {
                this["ProxyType"] = value;
            }
        }

        [ConfigurationProperty("ProxyServer")]
        public string ProxyServer
        {
            get
            {
                return (string)this["ProxyServer"];
            }
            set
            {
                this["ProxyServer"] = value;
            }
        }

        /// <summary>
        /// The port is kept as text, not a number, so no range check happens here.
        /// </summary>
        [ConfigurationProperty("ProxyPort")]
        public string ProxyPort
        {
            get
            {
                return (string)this["ProxyPort"];
            }
            set
            {
                this["ProxyPort"] = value;
            }
        }

        /// <summary>
        /// Like ProxyEnable, the file value must convert to Boolean.
        /// </summary>
        [ConfigurationProperty("AuthEnable")]
        public bool AuthEnable
        {
            get
            {
                return (bool)this["AuthEnable"];
            }


            set
            {
                this["AuthEnable"] = value;
            }
        }

        [ConfigurationProperty("Auth")]
        public string Auth
        {
            get
            {
                return (string)this["Auth"];
            }


            set
            {
                this["Auth"] = value;
            }
        }

        [ConfigurationProperty("AuthPass")]
        public string AuthPass
        {
            get
            {
                return (string)this["AuthPass"];
            }


            set
            {
                this["AuthPass"] = value;
            }
        }

        /// <summary>
        /// The default is the string 0, not a number; the type is string, so callers convert it
        /// themselves.
        /// </summary>
        [ConfigurationProperty("TimeOut", DefaultValue = "0")]
        public string TimeOut
        {
            get
            {
                return (string)this["TimeOut"];
            }
            set
            {
                this["TimeOut"] = value;
            }
        }

        /// <summary>
        /// A missing FtpUserName attribute reads back as down.
        /// </summary>
        [ConfigurationProperty("FtpUserName", DefaultValue = "down")]
        public string FtpUserName
        {
            get
            {
                return (string)this["FtpUserName"];
            }
            set
            {
                this["FtpUserName"] = value;
            }
        }

        /// <summary>
        /// A missing FtpUserPass attribute reads back as the declared default text.
        /// </summary>
        [ConfigurationProperty("FtpUserPass", DefaultValue = "<ftp-password>")]
        public string FtpUserPass
        {
            get
            {
                return (string)this["FtpUserPass"];
            }
            set
            {
                this["FtpUserPass"] = value;
            }
        }
    }
}
