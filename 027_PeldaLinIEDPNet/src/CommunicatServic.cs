using System;
using System.Text;

namespace PeldaLin.IEDP.CommunicatServic
{
    /// <summary>
    /// Static entry the invoice screens, the setup wizard and the user administration call:
    /// posts a tiripPackage (GB2312 bytes) to NetParamSection.DataServer through
    /// PeldaLin.IEDP.Net.HttpNetProvider and returns the reply as GB2312 bytes, or null when
    /// the post fails.
    /// </summary>
    public static class HttpNetProvider
    {
        public static byte[] SyncNetPost(byte[] sendData)
        {
            string ret;
            try
            {
                ret = new PeldaLin.IEDP.Net.HttpNetProvider().NetPost(sendData, false);
            }
            catch (Exception)
            {
                return null;
            }
            if (ret == null || ret.StartsWith("ERROR:"))
                return null;
            return Encoding.GetEncoding("gb2312").GetBytes(ret);
        }
    }
}
