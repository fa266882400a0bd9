/*
 * Converts an XML string into a DataSet, starting from the first element that has a given name.
 */
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using System.Windows.Forms;
namespace PeldaLin.IEDP.FPManagement
{
   public static class TransformXmlToDs
    {
        public static DataSet GetResponseDS(string xml, string nodename)
        {
            DataSet ds = null;
            // The string is re-encoded as UTF-8 bytes so that XmlReader can read it from a stream.
            byte[] data = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(xml);
            MemoryStream ms = new MemoryStream(data);
            XmlReaderSettings xmlSetting = new XmlReaderSettings()
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                CloseInput = true,
            };
            XmlReader xmlreader = XmlReader.Create(ms, xmlSetting);
            try
            {
                // Moves the reader to the first descendant with that name; if none exists the
                // reader ends, ReadXml builds no tables, and the method returns null.
                bool tag = xmlreader.ReadToDescendant(nodename);
                ds = new DataSet();
                ds.ReadXml(xmlreader);
                if (ds.Tables.Count == 0)
                {
                    ds = null;
                }
            }
            catch
            {
                // Any parse or read failure also gives null, so callers only need to check for
                // null.
                ds = null;
            }
            return ds;
        }
    }
}
