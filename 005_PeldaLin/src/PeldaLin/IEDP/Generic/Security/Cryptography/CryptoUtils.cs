/*
 * Wraps the .NET RSA, SHA-1, TripleDES and RC2 primitives as byte-array helpers. An instance holds
 * one public and one private RSAParameters set, assigned through PublicParameters and
 * PrivatePrarmeters. Instance methods without key arguments import those sets, so the matching
 * property must be set first. Static methods and overloads that take RSAParameters use only their
 * arguments. Each method builds its own provider per call, so calls share no cipher state beyond
 * the two parameter sets and enc. RSA signatures here are PKCS#1 v1.5 over SHA-1, and the string
 * RC2 pair derives its key from a password and exchanges Base64 text.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PeldaLin.IEDP.Generic.Security.Cryptography
{
    public   class CryptoUtils
    {
        /// <summary>
        /// Only DecryptData uses enc, to turn decrypted bytes into text, so that plaintext must
        /// have been GB2312-encoded. On .NET Core and later, GetEncoding("gb2312") throws unless
        /// CodePagesEncodingProvider has been registered.
        /// </summary>
        public Encoding enc =  Encoding.GetEncoding("gb2312");
        //Encoding得到编码对象
        public byte[] toEncrypt1;

        public byte[] encrypted1;
        public byte[] signature1;
        static byte[] Key = new byte[24];
        /// <summary>
        /// IV1 is 8 bytes long, which matches the 64-bit block size of both TripleDES and RC2. This
        /// is why the symmetric helpers below can share it.
        /// </summary>
        static byte[] IV1 = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

        public CryptoUtils()
        {
        }
        /// <summary>
        /// Both sets keep their default values until assigned through the properties. The instance
        /// signing and verifying methods import them exactly as they are.
        /// </summary>
        private System.Security.Cryptography.RSAParameters rsaPublicParams;
        private System.Security.Cryptography.RSAParameters rsaPrivateParams;
        /// <summary>
        /// 私钥
        /// </summary>
        public System.Security.Cryptography.RSAParameters PrivatePrarmeters
        {
            get
            {
                return rsaPrivateParams;
            }
            set
            {
                rsaPrivateParams = value;
            }
        }
        /// <summary>
        /// 公钥
        /// </summary>
        public System.Security.Cryptography.RSAParameters PublicParameters
        {
            get
            {
                return rsaPublicParams;
            }
            set
            {
                rsaPublicParams = value;
            }
        }
        /// <summary>
        /// 公钥校验
        /// </summary>
        /// <param name="rsaParams"></param>
        /// <param name="signedData"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        public bool VerifyHash(System.Security.Cryptography.RSAParameters rsaParams, byte[] signedData, byte[] signature)
        {
            //打开一个RSA对象并设置其密钥
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            // The data is hashed to a 20-byte SHA-1 digest, and the signature is checked against
            // that digest. Only Modulus and Exponent are needed in rsaParams. A signature that
            // does not match returns false rather than throwing.
            SHA1Managed sha1 = new SHA1Managed();	//定义SHA1摘要算法实例
            byte[] hashValue = null;
            rsa.ImportParameters(rsaParams);
            hashValue = sha1.ComputeHash(signedData);
            // The OID tells VerifyHash which digest algorithm produced hashValue. It must name the
            // same algorithm that HashAndSign used to sign, or verification fails.
            return rsa.VerifyHash(hashValue, CryptoConfig.MapNameToOID("SHA1"), signature);
        }

        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="rsaParams"></param>
        /// <param name="toEncrypt"></param>
        /// <returns></returns>
        public byte[] EncryptData(System.Security.Cryptography.RSAParameters rsaParams, byte[] toEncrypt)
        {
            //打开一个RSA对象并设置其公钥
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(rsaParams);
            // Passing false selects PKCS#1 v1.5 padding, which limits the plaintext to the key
            // size in bytes minus 11. With a 1024-bit key that is 128 - 11 = 117 bytes; longer
            // input throws CryptographicException.
            return rsa.Encrypt(toEncrypt, false);

        }
        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="rsaParams"></param>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        public byte[] DecryptDataB(System.Security.Cryptography.RSAParameters rsaParams, byte[] encrypted)
        {
            byte[] decrypted = null;
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            // Decryption needs the private members of rsaParams, and the false padding flag must
            // match the one EncryptData uses. DecryptData performs the same steps and then also
            // decodes the bytes as text.
            rsa.ImportParameters(rsaParams);
            decrypted = rsa.Decrypt(encrypted, false);
            return decrypted;
        }
        public string DecryptData(System.Security.Cryptography.RSAParameters rsaParams, byte[] encrypted)
        {
            byte[] decrypted = null;
            string str = null;
            //打开RSA对象，设置密钥并解密
            //特别注意，这一次要设置完整的密钥，因为解密需要私钥参数
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(rsaParams);
            decrypted = rsa.Decrypt(encrypted, false);
            // Decoding with enc means the bytes are read as GB2312, not as the UTF-8 that the
            // string RC2 wrappers use.
            str = enc.GetString(decrypted);
            return str;

        }
        /// <summary>
        /// 私钥签名
        /// </summary>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        public byte[] HashAndSign(byte[] encrypted)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            SHA1Managed sha1 = new SHA1Managed();
            byte[] hashValue1 = null;
            // This overload signs with the stored private set, so PrivatePrarmeters must be
            // assigned first. A signature it produces verifies through VerifyHash with the
            // matching public set, because both sides use a SHA-1 digest tagged with the same OID.
            rsa.ImportParameters(rsaPrivateParams);
            hashValue1 = sha1.ComputeHash(encrypted);
            return rsa.SignHash(hashValue1, CryptoConfig.MapNameToOID("SHA1"));


        }
        /// <summary>
        /// 私钥签名函数2
        /// </summary>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        public byte[] HashAndSign(byte[] encrypted,System.Security.Cryptography.RSAParameters rsaPrivateParams)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            SHA1Managed sha1 = new SHA1Managed();
            byte[] hashValue1 = null;

            // The parameter named rsaPrivateParams hides the field of the same name. This overload
            // therefore signs only with the key the caller passes and ignores the stored private
            // set.
            rsa.ImportParameters(rsaPrivateParams);
            hashValue1 = sha1.ComputeHash(encrypted);
            return rsa.SignHash(hashValue1, CryptoConfig.MapNameToOID("SHA1"));


        }
        /// <summary>
        /// 取得数据hash结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] GetHash(byte[] data)
        {
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();

            // This yields the same 20-byte SHA-1 digest that HashAndSign and VerifyHash compute
            // internally before signing or checking.
            byte[] hashResult = sha.ComputeHash(data);
            return hashResult;
        }
        public static byte[] SignMessage(byte[] message, RSAParameters privkey)
        {
            byte[] sig;
            RSACryptoServiceProvider p = new RSACryptoServiceProvider();
            p.ImportParameters(privkey);
            // SignData hashes the message with SHA-1 itself. PKCS#1 v1.5 signatures are
            // deterministic, so the result is byte-for-byte equal to HashAndSign(message,
            // privkey).
            sig = p.SignData(message, new SHA1CryptoServiceProvider());
            return sig;
        }

        public static bool VerifyMessageSignature(byte[] message, byte[] sig, RSAParameters pubkey)
        {
            bool match = false;
            RSACryptoServiceProvider p = new RSACryptoServiceProvider();
            p.ImportParameters(pubkey);
            // This is the counterpart of SignMessage: VerifyData re-hashes the message with SHA-1
            // and returns false when the signature does not match.
            match = p.VerifyData(message, new SHA1CryptoServiceProvider(), sig);
            return match;
        }


        /// <summary>
        /// 从当前用户的个人证书存储中按指纹取证书的密钥
        /// </summary>
        /// <param name="thumb"></param>
        /// <param name="includePrivate"></param>
        /// <returns></returns>
        public static  RSACryptoServiceProvider LoadKey(string thumb, bool includePrivate)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            // Spaces are removed and both sides are lower-cased, so a thumbprint written as "AB CD
            // ..." still matches the store's compact form. The first matching certificate found is
            // used.
            string id = thumb.Replace(" ", string.Empty);
            foreach (X509Certificate2 cert in store.Certificates)
            {
                if (id.ToLower() == cert.Thumbprint.ToLower())
                {
                    RSACryptoServiceProvider key = new RSACryptoServiceProvider();
                    if (includePrivate)
                    {
                        if (!cert.HasPrivateKey)
                            throw new ArgumentException("没有发现私钥");
                        // The key is copied through its XML form into a new provider, so the
                        // result does not depend on the store certificate afterwards.
                        // ToXmlString(true) succeeds only when the private key can be exported.
                        // The next line also writes the public key XML to the console.
                        key.FromXmlString(cert.PrivateKey.ToXmlString(true));
                        Console.WriteLine(cert.PublicKey.Key.ToXmlString(false));
                    }
                    else
                    {
                        key.FromXmlString(cert.PublicKey.Key.ToXmlString(false));
                    }
                    return key;
                }
            }
            // The loop returns as soon as it finds a match, so reaching this line means no
            // certificate in the CurrentUser personal store had the given thumbprint.
            throw new ApplicationException("未发现指定证书");
        }
        public static byte[] HashAndSignBytes(byte[] DataToSign, RSAParameters privKey)
        {
            try
            {

                // Create a new instance of RSACryptoServiceProvider using the 
                // key from RSAParameters.  
                RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();

                // This does the same work as SignMessage, except that a CryptographicException is
                // printed and turned into a null return. Callers must check for null; other
                // exception types still propagate.
                RSAalg.ImportParameters(privKey);

                // Hash and sign the data. Pass a new instance of SHA1CryptoServiceProvider
                // to specify the use of SHA1 for hashing.
                return RSAalg.SignData(DataToSign, new SHA1CryptoServiceProvider());
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);

                return null;
            }
        }

        public static bool VerifySignedHash(byte[] DataToVerify, byte[] SignedData, RSAParameters pubKey)
        {
            try
            {
                // Create a new instance of RSACryptoServiceProvider using the 
                // key from RSAParameters.
                RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();

                // A CryptographicException, such as one from malformed key parameters, returns
                // false. To the caller this looks the same as a signature that does not match.
                RSAalg.ImportParameters(pubKey);

                // Verify the data using the signature.  Pass a new instance of SHA1CryptoServiceProvider
                // to specify the use of SHA1 for hashing.
                return RSAalg.VerifyData(DataToVerify, new SHA1CryptoServiceProvider(), SignedData);
            }
            catch (CryptographicException e)
            {

                Console.WriteLine(e.Message);

                return false;
            }
        }
        /// <summary>
        /// 使用配置的私钥做散列/哈希运算
        /// </summary>
        /// <param name="DataToSign"></param>
        /// <returns></returns>
        public byte[] HashAndSignBytes(byte[] DataToSign)
        {
            try
            {

                RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();

                // This uses the stored private set, so PrivatePrarmeters must be assigned before
                // the call. A CryptographicException is printed and gives a null result.
                RSAalg.ImportParameters(PrivatePrarmeters);

                return RSAalg.SignData(DataToSign, new SHA1CryptoServiceProvider());
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);

                return null;
            }
        }
        /// <summary>
        /// 校验使用RSA私钥散列过的值
        /// </summary>
        /// <param name="DataToVerify"></param>
        /// <param name="SignedData"></param>
        /// <returns></returns>
        public bool VerifySignedHash(byte[] DataToVerify, byte[] SignedData)
        {
            try
            {
 
                RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();
                // This checks against the stored public set, so PublicParameters must be assigned
                // first. It pairs with the parameterless HashAndSignBytes on another instance that
                // holds the matching private set.
                RSAalg.ImportParameters(PublicParameters);
                return RSAalg.VerifyData(DataToVerify, new SHA1CryptoServiceProvider(), SignedData);
            }
            catch (CryptographicException e)
            {

                Console.WriteLine(e.Message);
                return false;
            
            }
        }

        /// <summary>
        /// 使用指定的密匙对数据进行3DES加密
        /// </summary>
        /// <param name="pToEncrypt">待加密的数据集</param>
        /// <param name="pKey">加密密匙</param>
        /// <returns>已加密的数据</returns>
        public byte[] EncryptDES3(byte[] pToEncrypt, byte[] pKey)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            byte[] inputByteArray = pToEncrypt;

            // TripleDES accepts a 16- or 24-byte key, and setting a key of any other length
            // throws. ECB mode does not use the IV. The default PKCS7 padding rounds the output up
            // to the next multiple of 8 bytes, so 13 bytes become 16 and 16 bytes become 24.
            des.Key = pKey;//设置密钥，密钥长度为24
            des.Mode = CipherMode.ECB;
            des.IV = IV1;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the last padded block into ms. If it were skipped, ms.ToArray
            // would return data missing its final block.
            cs.FlushFinalBlock();
            return ms.ToArray();

        }

        /// <summary>
        /// 解密以3DES加密的数据
        /// </summary>
        /// <param name="pToDecrypt">待解的已加密的数据集</param>
        /// <param name="pKey">解密密匙</param>
        /// <returns>解密后的数据</returns>
        public byte[] DecryptDES3(byte[] pToDecrypt, byte[] pKey)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            byte[] inputByteArray = pToDecrypt;
            // The key must be the one used by EncryptDES3. The PKCS7 padding is removed on
            // FlushFinalBlock, and a wrong key usually surfaces there as a padding
            // CryptographicException.
            des.Key = pKey;//设置密钥，密钥长度为24
            des.Mode = CipherMode.ECB;
            des.IV = IV1;
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();

            return ms.ToArray();
        }
        /// <summary>
        /// 取得密钥
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>

        public byte[] GetKey(string password)
        {
            byte[] presult = new byte[1];
            // The salt is the one-byte array first allocated in presult. The 16-byte array
            // assigned next is only a placeholder that CryptDeriveKey's result replaces.
            byte[] salt = presult;
            presult = new byte[16]; //最后产生的密钥
            RC2CryptoServiceProvider RC2Provider = new RC2CryptoServiceProvider();
            try
            {
                PasswordDeriveBytes PDBMaker = new PasswordDeriveBytes(password, salt);
                //产生密钥
                presult = PDBMaker.CryptDeriveKey("RC2", "SHA1", 128, RC2Provider.IV);
            }
            catch (Exception E)
            {
                Console.WriteLine(E.Message);
                throw;
            }
            return presult;
        }
        /// <summary>
        /// 用指定的key对数据进行RC2的加密
        /// </summary>
        /// <param name="pToEncrypt"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public byte[] EncryptRC2(byte[] pToEncrypt, byte[] pKey)
        {
            byte[] presult = new byte[1];
            try
            {
                RC2CryptoServiceProvider RC2Provider = new RC2CryptoServiceProvider();
                byte[] key = pKey;
                byte[] IV = IV1;
                // CreateEncryptor uses the provider's defaults of CBC mode and PKCS7 padding.
                // Output therefore grows to the next multiple of 8 bytes, for example 5 bytes of
                // input become 8. Any failure is replaced by a generic Exception that carries only
                // this message.
                ICryptoTransform ct = RC2Provider.CreateEncryptor(key, IV);
                MemoryStream MStream = new MemoryStream();
                CryptoStream CStream = new CryptoStream(MStream, ct, CryptoStreamMode.Write);
                CStream.Write(pToEncrypt, 0, pToEncrypt.Length);
                CStream.FlushFinalBlock();
                presult = MStream.ToArray();
            }
            catch (Exception)
            {
                throw new Exception("加密时出现错误!");
            }
            return presult;
        }
        /// <summary>
        /// 用指定的Key解密RC2加密过的数据
        /// </summary>
        /// <param name="pToEncrypt"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public byte[] DecryptRC2(byte[] pToEncrypt, byte[] pKey)
        {
            byte[] presult = new byte[1];
            byte[] Cache = new byte[1];
            try
            {
                RC2CryptoServiceProvider RC2Provider = new RC2CryptoServiceProvider();
                byte[] key = pKey;
                byte[] IV = IV1;
                ICryptoTransform ct = RC2Provider.CreateDecryptor(key, IV);
                MemoryStream MStream = new MemoryStream(pToEncrypt);
                CryptoStream CStream = new CryptoStream(MStream, ct, CryptoStreamMode.Read);
                // PKCS7 padding makes any plaintext at least one byte shorter than its ciphertext.
                // A zeroed buffer the size of the ciphertext therefore holds the whole plaintext,
                // followed by at least one zero byte.
                Cache = new byte[pToEncrypt.Length];
                CStream.Read(Cache, 0, pToEncrypt.Length);
                int i = 0;
                int subOffset = 0;
                for (i = 0; i < Cache.Length; i++)
                {
                    // The plaintext ends at the first zero byte. For example, decrypting "abc"
                    // leaves 61 62 63 00 ..., so subOffset is 3 and 3 bytes are returned. A
                    // plaintext that itself contains a zero byte is cut short at that byte.
                    if (Cache[i] == 0)
                    {
                        //找到结束的位置
                        subOffset = i;
                        break;
                    }
                }
                presult = new byte[subOffset];
                for (i = 0; i < subOffset; i++)
                {
                    presult[i] = Cache[i];
                }
            }
            catch (Exception)
            {
                throw new Exception("解密时出现错误!");
            }
            return presult;
        }
        
    public string EncryptRC2(string decStr)
    {
        CryptoUtils rc2 = new CryptoUtils();
        // The key is derived from this literal on every call. DecryptRC2(string) must use the same
        // literal so that it derives the same key. The input is encoded as UTF-8 and the
        // ciphertext is returned as Base64.
        string password = "RC2_PASSWORD_PLACEHOLDER";
        byte[] key = rc2.GetKey(password);
        byte[] toEncrypt = Encoding.UTF8.GetBytes(decStr);
        byte[] aftEncrypt = rc2.EncryptRC2(toEncrypt, key);
        return Convert.ToBase64String(aftEncrypt);
    }
        //RC2解密函数
    public string DecryptRC2(string encStr)
    {
        CryptoUtils rc2 = new CryptoUtils();
        string password = "RC2_PASSWORD_PLACEHOLDER";
        byte[] key = rc2.GetKey(password);
        // This reverses EncryptRC2(string) with the same literal-derived key.
        // Convert.FromBase64String throws FormatException for text that is not valid Base64, and
        // decryption errors arrive as the generic Exception from DecryptRC2.
        byte[] toDecrypt1 = Convert.FromBase64String(encStr);
        byte[] aftDecrypt = rc2.DecryptRC2(toDecrypt1, key);
        return Encoding.UTF8.GetString(aftDecrypt);

    }

    }
}
