/*
 * Declares the configuration section that holds login settings as four attributes, read and
 * written by section name through ApplicationCfg. LogInService uses only LastLoginUser; SYGZSFQZDY
 * is the one value stored as a bool.
 */
using System.Configuration;

namespace PeldaLin.IEDP.LoginService
{
    public class LoginSection : ConfigurationSection
    {
        public LoginSection()
        {

        }

        /// <summary>
        /// Each property goes through the base ConfigurationSection indexer, so the name in the
        /// attribute and the indexer key must match.
        /// </summary>
        [ConfigurationProperty("LastLoginUser")]
        public string LastLoginUser
        {
            get { return (string)this["LastLoginUser"]; }
            set { this["LastLoginUser"] = value; }
        }

        [ConfigurationProperty("LastLogin_NSRSBH")]
        public string LastLogin_NSRSBH
        {
            get { return (string)this["LastLogin_NSRSBH"]; }
            set { this["LastLogin_NSRSBH"] = value; }
        }

        [ConfigurationProperty("FPClientID")]
        public string FPClientID
        {
            //获取要赋的值
            get { return (string)this["FPClientID"]; }
            //设置要的值
            set { this["FPClientID"] = value; }
        }

        [ConfigurationProperty("SYGZSFQZDY")]
        public bool SYGZSFQZDY
        {
            //获取要赋的值
            get { return (bool)this["SYGZSFQZDY"]; }
            //设置要的值
            set { this["SYGZSFQZDY"] = value; }
        }

            
    }
}
