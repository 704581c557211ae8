using System;

namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// Remote contract of the log-in: handshake (session and shared key), log-in, ping and log-out.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Opens a session: returns the session id and (out) the shared AES key, both encrypted with the
        /// client's RSA public key, and whether the channel is encrypted.
        /// </summary>
        string Handshake(string publicKey, out string encryptedSharedKey, out bool useEncryptedChannel);

        void Ping(Guid sessionId);

        void Logout(Guid sessionId);

        bool Login(ClientCredential credential, out ClientContext context);
    }
}
