/*
 * Encrypts and decrypts whole message streams with AES-256 in CBC mode, using a key decoded from
 * Base64. Encrypt writes a freshly generated 16-byte IV and then the ciphertext into a read-only
 * buffer. Decrypt reads those 16 bytes back as the IV and decrypts the rest into a new stream
 * positioned at its start. A stream only round-trips when both sides hold the same key.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// AES-256-CBC (PKCS7) with a session's shared key; an encrypted stream starts with its random IV.
    /// </summary>
    public class EncryptionProvider
    {
        private const int IvLength = 16;

        private readonly byte[] _key;

        public EncryptionProvider(string sharedKey)
        {
            _key = Convert.FromBase64String(sharedKey);
            // A key that decodes to any other length is rejected here, at construction, rather
            // than at the first encryption.
            if (_key.Length != 32)
            {
                throw new ArgumentException("The shared key must be 32 bytes (AES-256).", nameof(sharedKey));
            }
        }

        public Stream Encrypt(Stream plain)
        {
            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                var result = new MemoryStream();
                result.Write(aes.IV, 0, aes.IV.Length);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                using (var crypto = new CryptoStream(result, encryptor, CryptoStreamMode.Write))
                {
                    plain.CopyTo(crypto);
                    // This writes the final padded block; without it the last partial block would
                    // be missing. Example: 20 bytes of plain text become 32 bytes of ciphertext,
                    // or 48 with the IV.
                    crypto.FlushFinalBlock();
                    byte[] bytes = result.ToArray();
                    return new MemoryStream(bytes, 0, bytes.Length, false, true);
                }
            }
        }

        public Stream Decrypt(Stream encrypted)
        {
            var iv = new byte[IvLength];
            int read = 0;
            // Read may return fewer bytes than asked for, so this loops until all 16 IV bytes have
            // arrived.
            while (read < IvLength)
            {
                int n = encrypted.Read(iv, read, IvLength - read);
                if (n <= 0)
                {
                    throw new CryptographicException("The encrypted stream is too short.");
                }

                read += n;
            }

            using (Aes aes = CreateAes())
            {
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                using (var crypto = new CryptoStream(encrypted, decryptor, CryptoStreamMode.Read))
                {
                    var result = new MemoryStream();
                    crypto.CopyTo(result);
                    result.Position = 0;
                    return result;
                }
            }
        }

        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.KeySize = 256;
            aes.Key = _key;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
