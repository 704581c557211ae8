/*
 * Runs the application server's log-in path end to end over .NET Remoting TCP. The constructor
 * works under a static lock and registers the server channel, the login service, UserDB and an
 * encrypted client channel once per test process, on a free loopback port. It stores the base URL
 * in a static field that every helper builds object URLs from. Each test first calls Handshake,
 * which trades the static RSA key for a session id and a shared key and sets both on the client
 * channel; LogIn then sends credentials carrying that session id. One test starts the server as a
 * separate process and points the static URL at it until it finishes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Linq;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Channel.Encrypted;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Login;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Session;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>Handshake, log-in, calls, ping and log-out over TCP through the server's secure channel.</summary>
    [Collection("Server")]
    public class LoginTests
    {
        /// <summary>
        /// The client's key pair, used by every handshake: only the public half goes to the server,
        /// and the private half decrypts what comes back.
        /// </summary>
        private static readonly RSACryptoServiceProvider ClientKey = new RSACryptoServiceProvider(2048);
        private static readonly object ServerLock = new object();
        /// <summary>
        /// Base URL of the server the helpers talk to; it stays null until the first constructor
        /// has registered everything, and the process test swaps it for a while.
        /// </summary>
        private static string _url;

        public LoginTests(ServerFixture fixture)
        {
            lock (ServerLock)
            {
                // Channels and well-known names are registered for the whole process, so this
                // block runs for the first test instance only and later instances reuse _url.
                if (_url == null)
                {
                    var channelSettings = fixture.Context.GetObject<IChannelSettings>();
                    // The chosen port lands in Constants.AppTcpPort, which the log-in test also
                    // expects back inside the resource-host profile value.
                    Constants.AppTcpPort = FreePort();
                    AppSrvChannel.RegisterApplicationServerChannel(channelSettings);
                    RemotingServices.Marshal(new AppLoginService(channelSettings), "AppLoginService", typeof(ILoginService));
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserDB), "UserDB", WellKnownObjectMode.Singleton);
                    // Client side of the encrypted channel; Handshake later sets the session and
                    // shared key on it.
                    EncryptedClientChannel.RegisterEncryptedTcpChannel("LoginTestsClientChannel", 60000, 600000);
                    _url = "tcp://127.0.0.1:" + Constants.AppTcpPort + "/";
                }
            }
        }

        /// <summary>
        /// Activator.GetObject only builds a proxy, and _url is read on each access, so calls
        /// follow the URL swap made by the process test.
        /// </summary>
        private static ILoginService LoginService => (ILoginService)Activator.GetObject(typeof(ILoginService), _url + "AppLoginService");

        /// <summary>A stored user whose password is set through <see cref="UserDB.ChangePassword"/>.</summary>
        public static User NewUser(string fullName, string password, bool enabled)
        {
            // A new Guid in the address keeps each user unique in the shared database, because the
            // tests log in by address.
            var user = new User
            {
                Name = fullName, FullName = fullName, EmailAddress = Guid.NewGuid().ToString("N") + "@example.com",
                IsEnabled = enabled, SystemContactId = Guid.NewGuid()
            };
            using (var access = Access.NewAccess())
            {
                EntityDao<User>.Insert(access, user);
            }
            // The password is set only after the insert, since ChangePassword takes the stored
            // user's Id.
            new UserDB().ChangePassword(user.Id, password);
            return user;
        }

        [Fact]
        public void HandshakeLoginCallPingAndLogout()
        {
            var user = NewUser("Anna Abel", "s3cret", true);
            var sessionId = Handshake();

            // Sending the address upper-cased shows that log-in matches the address regardless of
            // case.
            Assert.True(LogIn(sessionId, user.EmailAddress.ToUpperInvariant(), "s3cret", out var context));
            Assert.Equal(user.Id.ToString(), context.GetProfile(Constants.CLIENTUSERID));
            // The resource host combines the "apphost" value that LogIn sends as CLIENTAPPHOST
            // with the server's port.
            Assert.Equal("tcp://apphost:" + Constants.AppTcpPort, context.GetProfile(Constants.CLIENTRESOURCEHOST));
            using (var access = Access.NewAccess())
            {
                Assert.Equal(user.Id, SessionOps.ReadFromSessionId(access, sessionId).UserId);
            }

            var userDb = (IUserDB)Activator.GetObject(typeof(IUserDB), _url + "UserDB");
            Assert.Equal("Anna Abel", userDb.UserFromUserId(user.Id).FullName);

            LoginService.Ping(sessionId);
            // The first ping clears IsFirstPing on the server-side session.
            Assert.False(AppSrvSessionManager.Instance.GetSessionBySessionId(sessionId).IsFirstPing);

            LoginService.Logout(sessionId);
            // The session does not disappear at once after Logout, so this polls for up to five
            // seconds.
            Assert.True(SpinWait.SpinUntil(() => AppSrvSessionManager.Instance.GetSessionBySessionId(sessionId) == null, 5000));
            // With the session gone, calls over the channel fail as remoting errors.
            Assert.Throws<RemotingException>(() => userDb.UserFromUserId(user.Id));
        }

        [Fact]
        public void ProgramStartsTheServerThatServesLoggedInClientsAndStopsOnEnter()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // The whole bin folder is copied to a fresh temp folder so the started server runs
            // with a config of its own without touching the test's files.
            var folder = Path.Combine(Path.GetTempPath(), "peldebex-start-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
            {
                // Cutting off the bin prefix leaves a relative path; TrimStart removes a leading
                // '/' so Path.Combine does not treat the rest as rooted.
                var target = Path.Combine(folder, file.Substring(bin.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            int port = FreePort();
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The test's own config gets an AppTcpPort entry and is saved as the server's config,
            // so the separate process listens on a port other than the in-process server's.
            config.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "AppTcpPort"), new XAttribute("value", port)));
            config.Save(Path.Combine(folder, "PELDEBEX.AppServer.exe.config"));
            var start = new ProcessStartInfo("mono", Path.Combine(folder, "PELDEBEX.AppServer.exe"))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = folder
            };
            // TMPDIR points inside the copied folder, so temp files the server writes are deleted
            // with it.
            start.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(folder, "tmp")).FullName;
            var user = NewUser("Eva Eck", "pw", true);
            var tax = new Tax { Name = "VAT" };
            using (var access = Access.NewAccess())
            {
                EntityDao<Tax>.Insert(access, tax);
            }
            // Kept so the finally block can restore the in-process URL, since the helpers read the
            // static _url.
            var url = _url;
            using (var server = Process.Start(start))
            {
                try
                {
                    string line;
                    // Reads output until the ready line; a null line means the output ended before
                    // the server said it was running.
                    while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("Application server running"))
                    {
                        Assert.DoesNotContain("could not start", line);
                    }
                    Assert.NotNull(line);
                    // From here on Handshake, LogIn and LoginService talk to the separate process.
                    _url = "tcp://127.0.0.1:" + port + "/";
                    var sessionId = Handshake();
                    Assert.True(LogIn(sessionId, user.EmailAddress, "pw", out _));
                    var taxDb = (ITaxDB)Activator.GetObject(typeof(ITaxDB), _url + "TaxDB");
                    Assert.Contains(taxDb.LoadAll(), stored => stored.Id == tax.Id && stored.Name == "VAT");
                    LoginService.Logout(sessionId);

                    // An empty line on standard input asks the server to stop; the test then waits
                    // up to 30 seconds for it to exit.
                    server.StandardInput.WriteLine();
                    Assert.True(server.WaitForExit(30000));
                    Assert.Contains("Application server stopped.", server.StandardOutput.ReadToEnd());
                }
                finally
                {
                    // The URL is restored first so later tests reach the in-process server even
                    // after a failed assertion, and a still-running process is killed before its
                    // folder is deleted.
                    _url = url;
                    if (!server.HasExited)
                    {
                        server.Kill();
                    }
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void SecondLoginOfAUserEndsTheFirstSession()
        {
            var user = NewUser("Bob Berg", "pw", true);
            var first = Handshake();
            Assert.True(LogIn(first, user.EmailAddress, "pw", out _));

            var second = Handshake();
            Assert.True(LogIn(second, user.EmailAddress, "pw", out _));

            // Logging the same user in again removes the first session on the server.
            Assert.Null(AppSrvSessionManager.Instance.GetSessionBySessionId(first));
            Assert.Equal(user.Id, AppSrvSessionManager.Instance.GetSessionBySessionId(second).UserId);
        }

        [Fact]
        public void LoginIsRefusedWithoutSessionAndForUnknownDisabledOrWrongCredentials()
        {
            var enabled = NewUser("Cleo Cole", "right", true);
            var disabled = NewUser("Dan Dorn", "right", false);
            Handshake();
            // Guid.Empty makes LogIn send a null session id; that is refused with an exception,
            // not with a false result.
            Assert.Throws<ApplicationException>(() => LogIn(Guid.Empty, enabled.EmailAddress, "right", out _));

            // Each case holds the address, the password and the text expected in the refusal
            // message.
            foreach (var (name, password, reason) in new[]
                     {
                         ("nobody@example.com", "right", "wrong"), (enabled.EmailAddress, "wrong", "wrong"),
                         (disabled.EmailAddress, "right", "locked out")
                     })
            {
                // A new handshake per case is needed because a refused log-in closes its session.
                var sessionId = Handshake();
                Assert.False(LogIn(sessionId, name, password, out var context));
                Assert.Contains(reason, context.Message);
                // The session of a refused log-in is closed: its encrypted calls are refused.
                Assert.Contains("unknown", Assert.Throws<RemotingException>(() => LoginService.Ping(sessionId)).Message);
            }
        }

        internal static Guid Handshake()
        {
            // Drops the session left on the client channel by an earlier handshake before this one
            // starts.
            EncryptedClientChannel.ClearSession();
            // The server returns the session id and the shared key encrypted with the public key
            // sent here; only the private key below can read them.
            string encryptedSessionId = LoginService.Handshake(ClientKey.ToXmlString(false), out string sharedKey, out bool encrypted);
            var sessionId = Guid.Parse(RSAEncryptionService.Decrypt(encryptedSessionId, ClientKey.ToXmlString(true)));
            EncryptedClientChannel.SetSession(sessionId, RSAEncryptionService.Decrypt(sharedKey, ClientKey.ToXmlString(true)), encrypted);
            // The server must have chosen encryption for the session.
            Assert.True(encrypted);
            return sessionId;
        }

        private static bool LogIn(Guid sessionId, string userName, string password, out ClientContext context)
        {
            var credential = new ClientCredential(userName, password);
            // Guid.Empty stands for "no session" and is sent as a null value.
            credential.AddCredential(Constants.SessionId, sessionId == Guid.Empty ? null : sessionId.ToString());
            credential.AddCredential(Constants.ClientIpAddress, "127.0.0.1");
            credential.AddCredential(Constants.CLIENTAPPHOST, "apphost");
            return LoginService.Login(credential, out context);
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system pick a free port, which is read back and released
            // for the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
