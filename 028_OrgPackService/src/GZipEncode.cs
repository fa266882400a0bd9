/*
 * Gzip-compresses a byte array on Encode and inflates it back on Decode, so it can sit as one step
 * of the packing chain. Neither method touches the error fields, so GetProcessState always reports
 * success for this plugin.
 */
using System.Linq;
using System.IO;

namespace OrgPackService
{
    /// <summary>
    /// GZIP 封包插件
    /// </summary>
    public class GZipEncode : DefaultEncode
    {

        public override object Encode(object param)
        {
            byte[] plaintext = (byte[])param;

            MemoryStream zipstream = new MemoryStream();
            // leaveOpen is true so that closing the gzip stream writes out the compressed trailer
            // while zipstream itself stays usable for ToArray.
            System.IO.Compression.GZipStream gzipstream = new System.IO.Compression.GZipStream(zipstream, System.IO.Compression.CompressionMode.Compress, true);
            gzipstream.Write(plaintext, 0, plaintext.Length);
            gzipstream.Close();
            zipstream.Seek(0, SeekOrigin.Begin);

            return zipstream.ToArray();
        }

        #region IParsEncode 成员

        public override object Decode(object param)
        {

            byte[] zipdata = (byte[])param;
            MemoryStream ms = new MemoryStream();
            ms.Write(zipdata, 0, zipdata.Length);
            ms.Seek(0, SeekOrigin.Begin);

            MemoryStream msplaintext = new MemoryStream();
            byte[] buffer = new byte[512];

            System.IO.Compression.GZipStream gzipinstream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress
                , true);
            // The decompressed size is not known in advance, so the loop reads 512-byte chunks
            // until Read returns 0.
            while (true)
            {
                int read = gzipinstream.Read(buffer, 0, buffer.Length);
                if (read == 0)
                {
                    break;
                }
                msplaintext.Write(buffer, 0, read);
            }
            return msplaintext.ToArray();
        }

        #endregion
    }
}
