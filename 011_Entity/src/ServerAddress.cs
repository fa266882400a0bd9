/*
 * Reads and writes a list of server entries, each a code, name and address, as XML in one config
 * file. The static constructor fixes that file's path once, and Get and Save both use it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Entity
{
    public class ServerAddress
    {
        private static readonly string configFile;

        private int code;
        private string name;
        private string address;

        public int Code { get => code; set => code = value; }
        public string Name { get => name; set => name = value; }
        public string Address { get => address; set => address = value; }

        /// <summary>
        /// Returns null rather than throwing when the file is missing, unreadable or not a
        /// serialized list, because every exception is swallowed.
        /// </summary>
        public static List<ServerAddress> Get()
        {
            List<ServerAddress> result = null;
            XmlSerializer serializer = new XmlSerializer(typeof(List<ServerAddress>));
            try
            {
                using (FileStream fs = new FileStream(configFile, FileMode.Open))
                {
                    result = serializer.Deserialize(fs) as List<ServerAddress>;
                }
            }
            catch { }
            return result;

        }

        public static void Save(List<ServerAddress> serverAddressList)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<ServerAddress>));

            try
            {
                // FileMode.Create overwrites any existing file, and a failed write is ignored, so
                // the caller gets no signal.
                using (FileStream fs = new FileStream(configFile, FileMode.Create))
                {
                    serializer.Serialize(fs, serverAddressList);
                }
            }
            catch { }
        }

        static ServerAddress()
        {
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            // The trailing backslash is trimmed so that GetParent moves up one level. For example,
            // C:\App\bin\ becomes C:\App\ZQTCONF\ServerAddress.cfg.
            configFile = Path.Combine(Path.Combine(Directory.GetParent(basePath.TrimEnd(new char[] { '\\' })).FullName, "ZQTCONF"), "ServerAddress.cfg");
        }
    }
}
