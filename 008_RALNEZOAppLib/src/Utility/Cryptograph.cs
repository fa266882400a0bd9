/*
 * Provides an MD5 hex digest and DES encryption of strings, using the fixed key and IV in the
 * static fields. Every method turns text into UTF-8 bytes, and DES output is carried as Base64.
 * DesDecrypt therefore expects Base64 text made with the same key and IV. The methods keep no
 * state between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RALNEZO.AppLib.Utility
{
    /// <summary>
    /// 加解密工具：MD5 摘要（口令、令牌、去重键）与配置项（如数据库连接串）的 DES 加解密
    /// </summary>
    public static class Cryptograph
    {
        // 配置保护用的 DES 密钥与向量（8 字节）
        private static readonly byte[] DesKey = Encoding.ASCII.GetBytes("RALNEZO!");
        private static readonly byte[] DesIV = Encoding.ASCII.GetBytes("AppLib#1");

        /// <summary>
        /// 取字符串 UTF-8 字节的 MD5，返回 32 位小写十六进制串
        /// </summary>
        public static string GetMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null input is hashed as the empty string, so null and "" give the same digest.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // Each of the 16 hash bytes becomes two lowercase hex digits (0x0A gives
                    // "0a"), for a 32-character result.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// DES 加密，返回 Base64 串
        /// </summary>
        public static string DesEncrypt(string plainText)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(DesKey, DesIV), CryptoStreamMode.Write))
                {
                    // A null plainText makes GetBytes throw. With the provider's default PKCS7
                    // padding, 5 bytes of text encrypt to 8 bytes, which Base64 turns into 12
                    // characters.
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(data, 0, data.Length);
                }
                // ToArray is read only after the CryptoStream is disposed, because disposing
                // writes the final padded block.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// DES 解密 Base64 串
        /// </summary>
        public static string DesDecrypt(string cipherText)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(DesKey, DesIV), CryptoStreamMode.Write))
                {
                    byte[] data = Convert.FromBase64String(cipherText);
                    cs.Write(data, 0, data.Length);
                }
                // As in DesEncrypt, disposing the CryptoStream first processes the last block and
                // strips the padding before the bytes are decoded.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
