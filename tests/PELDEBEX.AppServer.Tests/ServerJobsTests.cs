/*
 * Tests server jobs and settings facades against the fixture's database and Spring context, each
 * test building its objects, calling them and asserting on the results or on what they stored.
 * Private members of the temp cleaner and the throughput limiter are reached through reflection,
 * and local servers such as a license server and a UDP receiver are started inside using blocks so
 * they close when the test ends. Several tests touch process-wide singletons, the session manager,
 * the limiter, CleanUp and the cluster queue, so they rely on xUnit not running tests of one
 * collection in parallel.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using PELDEBEX.Library.Broadcast;
using PELDEBEX.Library.Version;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Application.BandwidthTest;
using PELDEBEX.ServerCluster.Application.Catalog;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Session;
using PELDEBEX.Utils.Common;
using Spring.Context;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>
    /// Joining the "Server" collection hands this class the shared ServerFixture and keeps it from
    /// running in parallel with the other classes that share the database and singletons.
    /// </summary>
    [Collection("Server")]
    public class ServerJobsTests
    {
        private readonly IApplicationContext _context;

        public ServerJobsTests(ServerFixture fixture)
        {
            _context = fixture.Context;
        }

        [Fact]
        public void CatalogStoreKeepsRetrievesReplacesAndDeletes()
        {
            var store = new CatalogStore();
            var key = Guid.NewGuid();
            var value = Guid.NewGuid();

            // Storing twice under one key checks that the second value replaces the first instead
            // of adding another entry.
            store.Store(CatalogType.None, key, Guid.NewGuid());
            store.Store(CatalogType.None, key, value);

            Assert.Equal(value, store.Retrieve(CatalogType.None, key));
            // An unknown key must yield null rather than throw.
            Assert.Null(store.Retrieve(CatalogType.None, Guid.NewGuid()));
            store.Delete(CatalogType.None, key);
            Assert.Null(store.Retrieve(CatalogType.None, key));
        }

        [Fact]
        public void BandwidthTestSendsRandomDataUpToOneMegabyte()
        {
            var test = new BandwidthTest();

            var data = test.DownloadTest(4096);

            Assert.Equal(4096, data.Length);
            // Randomness is checked only loosely: 4096 all-zero bytes would fail, any other
            // content passes.
            Assert.Contains(data, b => b != 0);
            // 1048577 is one byte over 1 MiB (1048576), so both download and upload must refuse a
            // size just past the limit.
            Assert.Throws<ApplicationException>(() => test.DownloadTest(1048577));
            Assert.Throws<ApplicationException>(() => test.UploadTest(new byte[1048577]));
        }
    
        [Fact]
        public void ClientLicenseOfAUserHasNoLicenceAndHasExpiredAsTheLicenceServerRefuses()
        {
            var userId = Guid.NewGuid();
            ((UserLicenseService)_context.GetObject<IUserLicenseService>()).Save(new UserLicense
            {
                UserId = userId,
                ClientLicense = new ClientLicense { ClientFeatureTypes = { ClientFeatureType.Backup, ClientFeatureType.QBOSync } }
            });
            // The manager gets its license service and proxy from the context, the same objects
            // whose save call stored the license above.
            var manager = new ClientLicenseManager(_context.GetObject<IUserLicenseService>(), _context.GetObject<ILicenseProxy>());

            using (new LicenseServer.LicenseServer(ConfigurationManager.AppSettings["LicenseServerUrl"]))
            {
                // The asserts require the saved record to be trimmed while the license server
                // refuses: the license is marked expired and, of Backup and QBOSync, only Backup
                // is kept.
                var license = manager.GetUserLicense(userId);

                Assert.True(license.Expried);
                Assert.Equal(ClientFeatureType.Backup, Assert.Single(license.ClientFeatureTypes));
                Assert.False(license.HasMobileLicense);
                Assert.Null(license.SerialNumber);
                // A user with no saved license must give an empty feature list, not null.
                Assert.Empty(manager.GetUserLicense(Guid.NewGuid()).ClientFeatureTypes);
                // With no license file granted, the user upper limit reads 0.
                Assert.Equal(0, manager.GetLicenseFileItem().UserUpperLimit);
            }
        }

        [Fact]
        public void AvailableBroadcastSendsTheServerAvailableXmlToTheConfiguredAddress()
        {
            // The receiver is bound before Start so no early datagram is lost; the 10-second
            // timeout makes Receive throw rather than hang the run if nothing arrives.
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 8083)))
            {
                receiver.Client.ReceiveTimeout = 10000;
                var config = ((IConfigurationManager)_context.GetObject("LocalAppSettingsDao")).ApplicationServerDB.Config;
                var broadcast = new AvailableBroadcast(config);
                broadcast.Start();
                var sender = new IPEndPoint(IPAddress.Any, 0);
                string xml;
                ServerAvailable announced;
                // Each datagram is decoded twice, as UTF-8 text for comparing with ToXml and as
                // XML for its fields, until one carries this application's TCP port.
                do
                {
                    // Another server running on this machine may announce itself on the same port.
                    var datagram = receiver.Receive(ref sender);
                    xml = Encoding.UTF8.GetString(datagram);
                    // Loaded from the bytes, as a receiver does: the declaration must state the encoding sent.
                    announced = (ServerAvailable)new System.Xml.Serialization.XmlSerializer(typeof(ServerAvailable)).Deserialize(new MemoryStream(datagram));
                } while (announced.TcpPort != PELDEBEX.ServerCluster.Application.Constants.AppTcpPort);
                broadcast.Stop();

                Assert.Equal(Dns.GetHostName(), announced.Hostname);
                // The raw text must equal ToXml of the parsed object, so the bytes sent are
                // exactly that serialization.
                Assert.Equal(announced.ToXml(), xml);
            }
        }

        /// <summary>The clean-up works on the server's temp folder; one of fewer than 100 folders and files it keeps.</summary>
        [Fact]
        public void AutoCleanTempKeepsATempFolderOfTheServerWithFewerThanAHundredEntries()
        {
            // The root path is private, so reflection reads it to check the default is the system
            // temp path and later redirects it to a scratch folder.
            var rootField = typeof(AutoCleanTemp).GetField("_tempRootPath", BindingFlags.Instance | BindingFlags.NonPublic);
            var cleaner = new AutoCleanTemp();
            Assert.Equal(Path.GetTempPath(), rootField.GetValue(cleaner));
            // The test fails here unless the process temp path carries this marker, so the
            // clean-up never runs on a temp folder outside the test area.
            Assert.Contains("peldebex-tests-tmp", Path.GetTempPath());
            // A GUID in "N" format (32 hex digits, no dashes) gives each run its own scratch
            // folder.
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "clean-" + Guid.NewGuid().ToString("N"))).FullName;
            string folder = Directory.CreateDirectory(Path.Combine(root, "upload", "part")).FullName;
            string file = Path.Combine(root, "download.tmp");
            File.WriteAllText(file, "data");
            rootField.SetValue(cleaner, root);

            // The private CleanTempFilesNow takes no arguments and is invoked directly, so the
            // test does not depend on when the cleaner would run by itself.
            typeof(AutoCleanTemp).GetMethod("CleanTempFilesNow", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(cleaner, null);

            // The scratch root holds only a nested folder and a file, well under a hundred
            // entries, so both must survive.
            Assert.True(Directory.Exists(folder) && File.Exists(file));
            // The scratch folder is removed recursively, since the clean-up is expected to leave
            // it in place.
            Directory.Delete(root, true);
        }

        /// <summary>Limiting on and the total throughput over the threshold: a session that sent nothing yet waits nothing.</summary>
        [Fact]
        public void ThroughputLimitingLetsASessionWithoutAnalyzerRespondAtOnce()
        {
            // The limiter and analyzer types are looked up by name in the assembly that holds
            // AutoCleanTemp, and every member is then reached through reflection.
            Assembly server = typeof(AutoCleanTemp).Assembly;
            Type limiterType = server.GetType("ThroughputLimiting.ClientThroughputLimiter");
            object limiter = limiterType.GetProperty("Instance").GetValue(null);
            // These steps build the busy state the summary names: an analyzer under a random id
            // gets a 100000000-byte response, which is ended twice 10 ms apart.
            string busy = Guid.NewGuid().ToString();
            limiterType.GetMethod("AddClientAnalyzeItem").Invoke(limiter, new[] { Activator.CreateInstance(server.GetType("ClientAnalysis.ClientAnalyzeItem"), busy) });
            limiterType.GetMethod("SetResponseLength", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(limiter, new object[] { busy, 100000000 });
            limiterType.GetMethod("EndResponse").Invoke(limiter, new object[] { busy });
            System.Threading.Thread.Sleep(10);
            limiterType.GetMethod("EndResponse").Invoke(limiter, new object[] { busy });
            limiterType.GetProperty("IsEnabled").SetValue(limiter, true);
            try
            {
                // The call is made for a fresh id with no analyzer registered; the test passes
                // when it returns without throwing.
                limiterType.GetMethod("LimitThroughput").Invoke(limiter, new object[] { Guid.NewGuid().ToString() });
            }
            finally
            {
                limiterType.GetProperty("IsEnabled").SetValue(limiter, false);
                limiterType.GetMethod("RemoveClientAnalyzeItem").Invoke(limiter, new object[] { busy });
            }
        }

        [Fact]
        public void CleanUpRemovesTheStoredSessionsThatAreNoLongerActive()
        {
            var active = Guid.NewGuid();
            // The active session is both held by the in-memory manager and stored; the stale one
            // is only inserted into the database under this host's name.
            AppSrvSessionManager.Instance.AddSession(new SessionInfo(active, null, "tcp://127.0.0.1:1", "127.0.0.1"));
            AppSrvSessionManager.Instance.StoreSession(active, Guid.NewGuid(), "Standard", "tcp://apphost:1");
            var stale = new Session { SessionId = Guid.NewGuid(), ServerName = Dns.GetHostName(), LoginTime = DateTime.UtcNow };
            using (var access = Access.NewAccess())
            {
                SessionOps.Insert(access, stale);
            }

            // The asserts require Run to delete stored sessions of this host that the manager no
            // longer holds while keeping the one it still does.
            CleanUp.InstanceOf().Run();

            using (var access = Access.NewAccess())
            {
                Assert.Null(SessionOps.ReadFromSessionId(access, stale.SessionId));
                Assert.NotNull(SessionOps.ReadFromSessionId(access, active));
            }
        }

        [Fact]
        public void AutoUpdateOffersTheShippedVersionToOlderClients()
        {
            var update = new AutoUpdateDB();

            var shipped = update.CheckVersionInfo(new VersionInfo { Version = "0.9" });

            Assert.Equal("1.0.0.0", shipped.Version);
            Assert.Null(update.CheckVersionInfo(shipped));
            // The package must lie in the folder that also holds Version.xml.
            string package = update.GetPackagePath(shipped.PackageName);
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(package), "Version.xml")));
        }

        [Fact]
        public void LocalSettingsAndPbxSettingsComeFromTheConfiguration()
        {
            // Both facades read the configuration loaded with the Spring context, so the expected
            // values below must match it.
            var local = new LocalSettingDB(_context.GetObject<ILocalAppSettingsDao>());
            var pbx = new AudioVisualServerDB((IConfigurationManager)_context.GetObject("LocalAppSettingsDao"))
                .GetAudioVisualConfiguration();

            Assert.True(local.IsShowInternalPhoneCalls());
            Assert.Equal(0.2, local.GetClientMessageMaxCachedTime());
            Assert.Equal(2.5, local.GetClientMessageTimeCheckInterval());
            Assert.Equal(("PELDEBEX", "1", "011"), (pbx.CompanyName, pbx.CurrentCountryCode, pbx.InternationalDirectDialingPrefix));
        }

        [Fact]
        public void ServerSettingChangesAreStoredAndBroadcastToAllUsers()
        {
            // The user is created before any change so that each broadcast is expected to list it
            // among the recipients.
            var user = LoginTests.NewUser("Eve Ernst", "pw", true);
            var db = new ServerSettingDB(_context.GetObject<IPermissionService>());

            // Two saves under one key and one delete make three changes, and the second save must
            // overwrite the first value.
            db.SaveOrUpdate(new ServerSetting { Key = ServerSettingKey.ReportMultipleSelectSeparator, Value = ";" });
            db.SaveOrUpdate(new ServerSetting { Key = ServerSettingKey.ReportMultipleSelectSeparator, Value = "|" });
            Assert.Equal("|", db.Get(ServerSettingKey.ReportMultipleSelectSeparator).Value);
            db.Delete(ServerSettingKey.ReportMultipleSelectSeparator);
            Assert.Null(db.Get(ServerSettingKey.ReportMultipleSelectSeparator));

            // The queue is the one named by the ClusterName setting; three messages are taken,
            // waiting at most five seconds for each.
            var queue = ProcessMessage.QueueFactory.GetQueue(ConfigurationManager.AppSettings["ClusterName"]);
            var sent = Enumerable.Range(0, 3).Select(i => (MessageEventArgs)queue.Receive(TimeSpan.FromSeconds(5)).Body).ToList();
            Assert.All(sent, message => Assert.Contains(user.Id, message.ToUserIds));
            // Messages must arrive in the order of the calls that produced them.
            Assert.Equal("SaveOrUpdate SaveOrUpdate Delete",
                string.Join(" ", sent.Select(message => ((ServerSettingMessage)message.Record).MessageType)));
        }

        [Fact]
        public void UserSettingsAreKeptOnePerUserAndKey()
        {
            var db = new UserSettingDB();
            var userId = Guid.NewGuid();

            Guid id = db.SaveOrUpdate(new UserSetting { UserId = userId, Key = "Theme", Value = "dark" });
            // Saving again for the same user and key must return the first id, so the row is
            // updated in place, not duplicated.
            Assert.Equal(id, db.SaveOrUpdate(new UserSetting { UserId = userId, Key = "Theme", Value = "light" }));
            db.SaveOrUpdate(new UserSetting { UserId = userId, Key = "Zoom", Value = "2" });

            Assert.Equal("light", db.Get(userId, "Theme").Value);
            db.Remove(userId, "Zoom");
            // After Zoom is removed only Theme is left for this user.
            Assert.Equal(new[] { "Theme" }, db.LoadAll(userId).Select(setting => setting.Key));
        }

        [Fact]
        public void UserExtensionsAreAddedUpdatedAndRead()
        {
            var db = new UserExtensionDB();
            var extension = new UserExtension { Id = Guid.NewGuid(), UserId = Guid.NewGuid(), Name = "Phone", Value = "100" };

            // Update serves for the first write too, so it must insert an unknown id; the second
            // call with the same id must replace the value, leaving one row.
            db.Update(extension);
            extension.Value = "200";
            db.Update(extension);

            Assert.Equal("200", db.Read(extension.UserId).Single().Value);
        }

        [Fact]
        public void ClientAndFormConfigsAreReadFromTheStore()
        {
            var form = new FormConfig { Name = "ContactForm", Value = "<layout/>" };
            using (var access = Access.NewAccess())
            {
                // Rows are inserted directly through EntityDao, so the read facades are tested
                // apart from any save path of their own.
                EntityDao<ClientConfig>.Insert(access, new ClientConfig { ConfigType = ClientConfigType.General, Value = "<general/>" });
                EntityDao<FormConfig>.Insert(access, form);
            }

            Assert.Equal("<general/>", new ClientConfigDB().GetConfig(ClientConfigType.General));
            Assert.Contains(new FormConfigDB().LoadAll(), config => config.Id == form.Id && config.Value == "<layout/>");
        }

        [Fact]
        public void UsersAreReadUpdatedListedLookedUpAndTheirPasswordsChecked()
        {
            var user = LoginTests.NewUser("Finn Fox", "old", true);
            var disabled = LoginTests.NewUser("Gil Grey", "pw", false);
            var db = new UserDB();

            var read = db.Read(user.Id);
            read.FullName = "Finn Fuchs";
            db.Update(read);
            // The old password still works here, so Update leaves the password unchanged.
            Assert.Equal("Finn Fuchs", db.UserFromEmailAddressPassword(user.EmailAddress, "old").FullName);
            db.ChangePassword(user.Id, "new");

            Assert.Null(db.UserFromEmailAddressPassword(user.EmailAddress, "old"));
            // Upper-casing the address checks that the e-mail lookup ignores case.
            Assert.Equal("Finn Fuchs", db.UserFromEmailAddressPassword(user.EmailAddress.ToUpperInvariant(), "new").FullName);
            Assert.Equal(user.Id, db.UserFromEmailAddress(user.EmailAddress).Id);
            Assert.Equal(user.Id, db.UserFromContactId(user.SystemContactId).Id);
            // A disabled user is not found by id, yet ReadAll still lists it and LoadAll(false)
            // must leave it out.
            Assert.Null(db.UserFromUserId(disabled.Id));
            Assert.Contains(db.ReadAll(), shortUser => shortUser.Id == disabled.Id);
            Assert.DoesNotContain(_context.GetObject<PELDEBEX.ServerCluster.Client.IUserService>().LoadAll(false), enabled => enabled.Id == disabled.Id);
            // Changing the password of an unknown id must throw instead of doing nothing.
            Assert.Throws<PELDEBEXApplicationException>(() => db.ChangePassword(Guid.NewGuid(), "pw"));
        }

        [Fact]
        public void UserSmsNumbersAreReadPerUser()
        {
            var service = _context.GetObject<IUserSMSNumberService>("UserSMSNumberService");
            var number = service.Save(new UserSMSNumber { UserId = Guid.NewGuid(), Number = "+15550100" });
            // The facade wraps the same service that saved the number, so it reads back what Save
            // wrote.
            var db = new UserSMSNumberDB(service);

            Assert.Equal("+15550100", db.Read(number.UserId).Single().Number);
            Assert.Contains(db.LoadAll(), stored => stored.Id == number.Id);
        }
    }
}
