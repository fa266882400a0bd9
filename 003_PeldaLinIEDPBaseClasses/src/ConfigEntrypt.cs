/*
 * Encrypts and decrypts strings with TripleDES, using the fixed key and IV in the static fields,
 * with Base64 for the ciphertext and UTF-8 for the text. Both methods return null or empty input
 * as is, so an empty setting stays empty. Each call creates and disposes its own algorithm and
 * transform, so the methods share no mutable state. Input to DecryptString that is not Base64
 * makes Convert.FromBase64String throw.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// 配置文件敏感项（如数据库连接串）的加密与解密
    /// </summary>
    public static class ConfigEntrypt
    {
        private static readonly byte[] key = Encoding.ASCII.GetBytes("PeldaLin.IEDP.ConfigKey!");
        private static readonly byte[] iv = Encoding.ASCII.GetBytes("IEDP.Cfg");

        public static string EncryptString(string plain)
        {
            if (string.IsNullOrEmpty(plain))
                return plain;
            using (TripleDES des = TripleDES.Create())
            using (ICryptoTransform tr = des.CreateEncryptor(key, iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(tr.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecryptString(string cipher)
        {
            if (string.IsNullOrEmpty(cipher))
                return cipher;
            using (TripleDES des = TripleDES.Create())
            using (ICryptoTransform tr = des.CreateDecryptor(key, iv))
            {
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(tr.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
