using System;
using System.IO;

namespace InternalServiceManager.Service.Utils
{
    public static class Util
    {
        /// <summary>
        /// Each row pairs a raw character with its entity, and the "&amp;" row is not first, so
        /// replacing in this row order would re-escape entities already produced.
        /// </summary>
        public static string[,] XmlEntites = new string[,] {
            { "<", "&lt;"},
            { ">", "&gt;"},
            { "&", "&amp;"},
            { "'", "&apos;"},
            { "\"", "&quot;"} };
       /// <summary>
       /// Copies in 1024-byte chunks until Read returns 0, and exceptions are passed on to the
       /// caller, so a failed copy is not mistaken for a complete one.
       /// </summary>
       public static void Copyto(Stream sour, Stream destion)
        {
            byte[] buff = new byte[1024];
            int temp = sour.Read(buff, 0, 1024);
            while (temp > 0)
            {
                destion.Write(buff, 0, temp);
                temp = sour.Read(buff, 0, 1024);
            }
        }

       public static string XmlEncoding(string xml)
       {
           if (string.IsNullOrWhiteSpace(xml))
               return xml;

           // "&" must be replaced first, or the "&" inside entities made by the later replacements
           // would be escaped again, e.g. "<" would become "&amp;lt;".
           return xml.Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("'", "&apos;")
                .Replace("\"", "&quot;");
       }

       public static string XmlDecoding(string xml)
       {
           if (string.IsNullOrWhiteSpace(xml))
               return xml;

           // "&amp;" is replaced last so that "&amp;lt;" decodes to "&lt;" and not on to "<".
           return xml.Replace("&lt;", "<")
                .Replace("&gt;", ">")
                .Replace("&apos;", "'")
                .Replace("&quot;", "\"")
                .Replace("&amp;", "&");
       }
    }
}
