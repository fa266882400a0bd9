/*
 * Converts a byte array to Base64 text on Encode and Base64 text back to bytes on Decode, as one
 * step of the packing chain. A failure code and message go into the inherited state fields.
 */
using System;

namespace OrgPackService
{
    public class Base64Encode : DefaultEncode
    {

        public override object Encode(object param)
        {
            string base64string = Convert.ToBase64String((byte[])param);
            // An empty input array yields an empty string, so encoding zero bytes is reported as a
            // failure.
            if (string.IsNullOrEmpty(base64string))
            {
                errcode = "-2";
                error = "Base64编码失败！";
                rtnstate = false;
            }
            return base64string;
        }


        public override object Decode(object param)
        {
            byte[] base64array = Convert.FromBase64String((string)param);
            if (base64array == null)
            {
                errcode = "-2";
                error = "Base64解码失败！";
                rtnstate = false;
            }
            return base64array;
        }
    }
}
