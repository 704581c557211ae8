/*
 * Serves the remoted login calls of the application server and keeps sessions in the shared
 * application-server session manager. Handshake creates a session id and a random 32-byte shared
 * key, encrypts both with the client's RSA public key, and registers the session with its remote
 * host URI and client address. Login expects the session id from that handshake in the credential,
 * authenticates the user, looks the user up by email address, and binds the user id, client type
 * and channel URL to the session. Ping refreshes a session and Logout removes it.
 */
using System.Net;
using System;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Login;
using Belikov.GenuineChannels;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Channel.Encrypted;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Session;

namespace PELDEBEX.ServerCluster.Application
{
    #region Class AppLoginService

    public class AppLoginService : MarshalByRefObject, ILoginService
    {
        #region Constructors

        /// <summary>
        /// One random number generator is created per instance and reused by every GenerateAesKey
        /// call; the session manager is the process-wide singleton shared with Ping, Logout and
        /// Login.
        /// </summary>
        public AppLoginService(IChannelSettings channelSettings)
        {
            m_random = RandomNumberGenerator.Create();

            m_channelSettings = channelSettings;
            m_sessionProvider = AppSrvSessionManager.Instance;
        }

        #endregion Constructors

        #region Public Methods

        #region Method Handshake

        public string Handshake(string publicKey, out string encryptedSharedKey, out bool useEncryptedChannel)
        {
            if (string.IsNullOrEmpty(publicKey))
            {
                // The exception message carries only the parameter name.
                throw new ApplicationException("publicKey");
            }

            s_logger.LogDebug("A request from the client to handshake use key {clientPublicKey}", publicKey);

            // Create session
            var sessionId = Guid.NewGuid();
            // 32 random bytes encode to a 44-character Base64 string, which is both stored in the
            // session and sent to the client.
            var aesKey = GenerateAesKey();
            // The session id is returned only in encrypted form, so only the holder of the
            // matching private key can read it and present it later to Login.
            var encryptedPayload = RSAEncryptionService.Encrypt(sessionId.ToString(), publicKey);
            encryptedSharedKey = RSAEncryptionService.Encrypt(aesKey, publicKey);

            // The client IP address is read from the remoting call context under the key
            // Constants.ClientIpAddress and cast to IPAddress.
            var clientAddress = (IPAddress)System.Runtime.Remoting.Messaging.CallContext.GetData(Constants.ClientIpAddress);
            // The host URI recorded here is what AppSrvChannel later uses to find and drop the
            // session when that host's connection fails.
            var sessionInfo = new SessionInfo(sessionId, aesKey, GenuineUtility.CurrentRemoteHost.Uri, clientAddress.ToString());

            // Save session information.
            m_sessionProvider.AddSession(sessionInfo);
            // Tells the client whether to switch to the encrypted channel, as decided by the
            // injected settings.
            useEncryptedChannel = m_channelSettings.UseEncryptedChannel;
            return encryptedPayload;
        }

        #endregion Method Handshake

        #region Method Ping

        public void Ping(Guid sessionId)
        {
            s_logger.LogDebug("A request to ping a session : {sessionId}", sessionId);
            AppSrvSessionManager.Instance.UpdateSessionStatus(sessionId);
        }

        #endregion Method Ping

        #region Method Logout

        public void Logout(Guid sessionId)
        {
            s_logger.LogInformation("A request to logout a session : {sessionId}", sessionId);
            // Removal runs on a thread-pool thread through BeginInvoke, so Logout returns at once;
            // EndInvoke is never called, so an exception thrown during removal does not reach the
            // caller.
            new Action<Guid>(AppSrvSessionManager.Instance.RemoveSessionBySessionId).BeginInvoke(sessionId, null, null);
        }

        #endregion Method Logout

        #region Method Login

        public bool Login(ClientCredential credential, out ClientContext context)
        {
            bool authenticationOK = false;
            context = new ClientContext();
            string errorMsg = string.Empty;

            string userName = credential.UserName;
            string password = credential.Password;
            // A non-empty session id that is not a valid GUID makes Guid.Parse throw
            // FormatException before any of the checks below.
            var sessionId = string.IsNullOrEmpty(credential.GetCredential(Constants.SessionId)) ? Guid.Empty : Guid.Parse(credential.GetCredential(Constants.SessionId));
            string clientAddress = credential.GetCredential(Constants.ClientIpAddress);
            string appSrvHostName = credential.GetCredential(Constants.CLIENTAPPHOST);

            // Each missing item is logged on its own, but the client receives the same generic
            // error message in every case.
            if (sessionId == Guid.Empty)
            {
                s_logger.LogError("Refuse a log in attempt without sessionId.");
                throw new ApplicationException(Constants.ErrorOfRetrievingData);
            }
            if (clientAddress == null)
            {
                s_logger.LogError("Refuse a log in attempt without Ip address.");
                throw new ApplicationException(Constants.ErrorOfRetrievingData);
            }
            if (appSrvHostName == null)
            {
                s_logger.LogError("Refuse a log in attempt without application server host name.");
                throw new ApplicationException(Constants.ErrorOfRetrievingData);
            }

            s_logger.LogInformation("Login {userName} SessionId {sessionId}", userName, sessionId);

            IAuthenticator authenticator = new PELDEBEXAuthenticator();
            try
            {
                // If authenticate throws, the exception is logged and authenticationOK stays
                // false, so the call is treated as a failed login; errorMsg may then still be
                // empty.
                authenticationOK = authenticator.authenticate(userName, password, ref errorMsg);
            }
            catch (System.Exception error)
            {
                s_logger.LogError(error, "Login {userName} SessionId {sessionId}", userName, sessionId);
            }

            if (!authenticationOK)
            {
                context.Message = errorMsg;
                // A failed login discards the handshake session, so the client must handshake
                // again before retrying.
                AppSrvSessionManager.Instance.RemoveSessionBySessionId(sessionId);
                return false;
            }

            // VerifyUser throws when the user is unknown or disabled, and that exception
            // propagates out of Login.
            Guid logonUid = VerifyUser(userName);

            // Prepare to return session information.
            context.AddProfile(Constants.CLIENTUSERID, Convert.ToString(logonUid));
            var channelPrefix = EncryptedClientChannel.GetChannelPrefix(ServerType.ApplicationServer);
            var channel = $"{channelPrefix}://{Dns.GetHostName()}:{Constants.AppTcpPort}";
            channel = channel.Replace("://" + Dns.GetHostName(), "://" + appSrvHostName);
            context.AddProfile(Constants.CLIENTRESOURCEHOST, channel);

            s_logger.LogInformation("Create new session sessionId: {sessionId}, app server host name: {appSrvHostName}, channel url: {channelUrl}", sessionId, appSrvHostName, channel);
            var sessionType = ClientType.Standard.ToString();
            m_sessionProvider.StoreSession(sessionId, logonUid, sessionType, channel);

            s_logger.LogInformation("The user [{userName}] passed to log on the server with sessionId : [{sessionId}]", userName, sessionId);

            return true;
        }

        #endregion Method Login

        /// <summary>
        /// Returning null gives the remoted object no lease, so it is never collected for lease
        /// expiry.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion Public Methods

        #region Private Methods

        private string GenerateAesKey()
        {
            var data = new byte[32];
            m_random.GetBytes(data);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// The user name is looked up as an email address; the database access is disposed even
        /// when an exception is thrown.
        /// </summary>
        private static Guid VerifyUser(String userName)
        {
            using (var access = PELDEBEX.ServerCluster.Database.Access.NewAccess("AppLoginService verify user"))
            {
                var shortUser = UserOps.UserFromEmailAddress(access, userName);
                if (shortUser == null) throw new ApplicationException(Constants.ErrorUserCannotBeFound + userName);
                if (!shortUser.IsEnabled)
                    throw new ApplicationException(Constants.ErrorUserIsLockedOut + userName +
                        Constants.ContactSystemAdmin);
                return shortUser.Id;
            }
        }

        #endregion Private Methods

        #region Attributes

        private readonly RandomNumberGenerator m_random;
        private readonly IChannelSettings m_channelSettings;
        private readonly IServerSessionManager m_sessionProvider;
        private static readonly ILogger s_logger = AppLogger.CreateLogger(MethodInfo.GetCurrentMethod()?.DeclaringType);

        #endregion Attributes
    }

    #endregion Class AppLoginService
}
