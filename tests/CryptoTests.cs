/*
 * Round-trips bytes through CryptoUtils' triple-DES with a 24-byte key, then checks that an RSA
 * signature verifies with the public key and fails once a single bit of the data changes.
 */
using System.Security.Cryptography;
using System.Text;
using PeldaLin.IEDP.Generic.Security.Cryptography;
using Xunit;

namespace PeldaLin.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void TripleDesRoundTripAndSignatureCheck()
        {
            var crypto = new CryptoUtils();
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdefghijklmn");
            byte[] plain = crypto.enc.GetBytes("发票数据 0123456789");
            byte[] cipher = crypto.EncryptDES3(plain, key);
            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, crypto.DecryptDES3(cipher, key));

            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                byte[] sig = CryptoUtils.HashAndSignBytes(plain, rsa.ExportParameters(true));
                Assert.True(CryptoUtils.VerifySignedHash(plain, sig, rsa.ExportParameters(false)));
                // Flips the lowest bit of the first byte, so the signed hash no longer matches.
                plain[0] ^= 1;
                Assert.False(CryptoUtils.VerifySignedHash(plain, sig, rsa.ExportParameters(false)));
            }
        }
    }
}
