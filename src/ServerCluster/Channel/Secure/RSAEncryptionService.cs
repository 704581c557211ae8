using System;
using System.Security.Cryptography;
using System.Text;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// RSA (OAEP) encryption of short texts with a key in the XML form of <see cref="RSA.ToXmlString"/>.
    /// </summary>
    public static class RSAEncryptionService
    {
        /// <summary>Encrypts the UTF-8 text with the public key; returns Base64.</summary>
        public static string Encrypt(string data, string publicKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(data), true));
            }
        }

        /// <summary>Decrypts Base64 from <see cref="Encrypt"/> with the private key.</summary>
        public static string Decrypt(string encryptedData, string privateKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(encryptedData), true));
            }
        }
    }
}
