/*
 * Encrypts and decrypts byte arrays with the symmetric algorithm named in configuration. The key
 * is derived from a password read from the database for the current enterprise. The constructor
 * creates the algorithm, sets a fixed IV and derives the key once. Encode and Decode reuse that
 * key, and when no password was found they report a key error through the shared state fields and
 * return null. As an option-supplying plugin, it also hands the algorithm name, hash name and key
 * length to the package.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using PeldaLin.IEDP.BaseClasses;
using PeldaLin.IEDP.DataProveder.Service;
using PeldaLin.IEDP.GlobalInfo;

/* 
 * 对称加密封包插件。
 * apptest1001_1.0.0.wsdl.xml文件里封包部分加密方式
 * 传这个微内核的代码考虑了配置性。
 * 天力可以加入另外的加密插件，而无需修改微内核代码。
 */

namespace OrgPackService
{
    public class SymmetricAlgEncode : DefaultEncode
        , IMadOptionParam
    {
        //对称加密使用的加密算法对象
        private SymmetricAlgorithm algorithm = null;

        //应用配置文件中的算法相关配置
        private AlgorithmConf algoconf = null;

        //从数据库查找企业的“受理企业密码”
        //查找到企业密码时 keydata 由企业密码派生
        //否则 keydata = null;
        private byte[] keydata = null;

        public SymmetricAlgEncode()
        {
            algoconf = Singleton<SystemCfg>.Instance
                        .GetCustomSection<AlgorithmConf>();
            // The IV setter requires exactly one block, so the configured algorithm must use
            // 8-byte blocks, as DES and TripleDES do. A 16-byte-block algorithm throws here.
            algorithm = SymmetricAlgorithm.Create(algoconf.SymmetricAlgoName);
            //这个向量硬编码在这里。接收方用到这个向量时，用这个相同的单机版程序反解密
            algorithm.IV = new byte[] { 
                0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 };

            DataProviderService db = Singleton<DataProviderService>.Instance;

            // Single quotes in the enterprise id are doubled before the id is placed inside the
            // quoted SQL literal.
            string nsrsbh = string.Concat(EnterpriseInfo.CurrentNSRSBH).Replace("'", "''");
            object objret = db.GetScalar("select SBMM from iedp_kjywr_zc where nsrsbh='"
                + nsrsbh + "'");

            // A missing row or a NULL column leaves keydata null, and then every Encode and Decode
            // on this instance fails with the key error.
            if ((objret != null) && (objret != DBNull.Value))
            {
                string pswd = objret.ToString();
                keydata = CryptDeriveKey(pswd, algorithm, algoconf.SymmetricKeyLength);
            }
           
        }

        // PasswordDeriveBytes(pswd, salt).CryptDeriveKey(alg, "SHA1", keyLength, IV) as CAPI does it
        // (Mono lacks it): SHA1 of the UTF-8 password (salt and IV take no part), for 3DES expanded
        // to SHA1(0x36-pad ^ hash) + SHA1(0x5C-pad ^ hash), cut to the key length; DES keys get odd parity.
        private static byte[] CryptDeriveKey(string pswd, SymmetricAlgorithm alg, int keyLength)
        {
            SHA1 sha1 = SHA1.Create();
            byte[] hash = sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pswd));
            if (alg is TripleDES)
            {
                byte[] ipad = new byte[64], opad = new byte[64];
                for (int i = 0; i < 64; i++)
                {
                    ipad[i] = (byte)(0x36 ^ (i < hash.Length ? hash[i] : 0));
                    opad[i] = (byte)(0x5C ^ (i < hash.Length ? hash[i] : 0));
                }
                hash = sha1.ComputeHash(ipad).Concat(sha1.ComputeHash(opad)).ToArray();
            }
            // keyLength is in bits. For example, 192 for TripleDES takes 24 of the 40 bytes of the
            // doubled hash, and 64 for DES takes 8 of SHA1's 20 bytes. Any other algorithm gets at
            // most 20 bytes, whatever length is asked for.
            byte[] key = hash.Take(keyLength / 8).ToArray();
            if (alg is DES || alg is TripleDES)
                for (int i = 0; i < key.Length; i++)
                {
                    int bits = 0;
                    // Counts the ones among the top seven bits and sets the low bit so the byte
                    // has an odd total. For example, 0x00 has none and becomes 0x01, while 0x03
                    // already has one above bit 0 and becomes 0x02.
                    for (int b = 1; b < 8; b++) bits += (key[i] >> b) & 1;
                    key[i] = (byte)((key[i] & 0xFE) | (bits % 2 == 0 ? 1 : 0));
                }
            return key;
        }

        #region IMadOptionParam 成员

        /// <summary>
        /// The table describes only the configured algorithm, the hash name and the key length; the
        /// key itself is not included.
        /// </summary>
        public Hashtable MakeOptionParams()
        {
            Hashtable opts = new Hashtable();
            opts.Add("EntryptAlgoName", algoconf.SymmetricAlgoName);
            opts.Add("SHAAlgoName", @"SHA1");
            opts.Add("KeyLength", algoconf.SymmetricKeyLength);

            return opts;
        }

        #endregion

        public override object Encode(object param)
        {
            if (keydata == null)
            {
                errcode = "-2";
                error = "产生密钥错误";
                rtnstate = false;
                return null;
            }
            
            // The Key setter throws CryptographicException if the derived length does not suit the
            // algorithm, for example 20 bytes for TripleDES when keyLength is 160.
            algorithm.Key = keydata;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, algorithm.CreateEncryptor(),
                CryptoStreamMode.Write);

            cs.Write( (byte[])param, 0, ((byte[])param).Length ) ;

            // Closing the CryptoStream writes the final padded block and closes ms as well.
            // ToArray still works on a closed MemoryStream, and the result includes that last
            // block.
            cs.Close();

            return ms.ToArray();
        }

        #region IParsEncode 成员

        public override object Decode(object param)
        {
            if (keydata == null)
            {
                errcode = "-2";
                error = "产生密钥错误";
                rtnstate = false;
                return null;
            }

            algorithm.Key = keydata;
            MemoryStream ms = new MemoryStream((byte[])param);
            CryptoStream cs = new CryptoStream(ms, algorithm.CreateDecryptor(),
                CryptoStreamMode.Read);
            
            // The chunk buffer is as large as the ciphertext, and reading repeats until Read
            // returns 0. Padding is removed at the end, so the output can be shorter than the
            // input. A wrong key typically surfaces as a CryptographicException rather than as a
            // state error.
            byte[] rdchunk = new byte[((byte[])param).Length];
            MemoryStream rdms = new MemoryStream();
            int rdlen = 0;
            do
            {
                rdlen = cs.Read(rdchunk, 0, rdchunk.Length);
                if (rdlen > 0)
                    rdms.Write(rdchunk, 0, rdlen);
            } while (rdlen != 0);
            return rdms.ToArray();
        }

        #endregion
    }
}
